/*
 * Game module that keeps the list of owned magics and persists only their ids, as a JSON array
 * under "magics". Init rebuilds each MagicData from its id. Add appends, rewrites the whole id
 * list and refreshes the hero's props, and GetBuffValue totals the buff changers that name a given
 * buff id.
 */
using System.Collections.Generic;
using System.Linq;
using CSV;
using UnityEngine;
using Debug = LLogger.Debug;

public class MagicManager : GameModule
{
    List<MagicData> _magics;
    private const string keyMagics = "magics";
    public MagicManager()
    {

    }

    public override void OnModuleInit(GameManager mgr)
    {
        _magics = new List<MagicData>();
        if (DataManager.HasKey(keyMagics))
        {
            string[] ids = JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(keyMagics, string.Empty));
            for (int i = 0; i < ids.Length; i++)
            {
                _magics.Add(new MagicData(ids[i]));
            }
        }
    }

    public override void OnModuleResetData(GameManager mgr)
    {
        Clear();
    }
    public MagicData[] Magics
    {
        get
        {
            return _magics.ToArray();
        }
    }
    public void Add(string _id)
    {
        _magics.Add(new MagicData(_id));
        // The list allows duplicates, so adding the same id twice stores it twice and its buff
        // changers count twice.
        DataManager.SetKey(keyMagics, JsonArrayHelper.arrayToJson(_magics.Select((MagicData m) => { return m.id; }).ToArray()));
        GameUtils.Hero.RefreshProps(false);
    }

    public void Remove(string _id)
    {
    }
    /// <summary>
    /// Value-type changers add to the flat total and Percent-type ones to the percent total; e.g.
    /// flat 5 and 3 plus percent 0.1 give value 8 and percent 0.1.
    /// </summary>
    public void GetBuffValue(string _id, ref float value, ref float percent)
    {
        float flatValue = 0;
        float percentValue = 0;
        for (int i = 0; i < _magics.Count; i++)
        {
            if (_magics[i].buffChangers == null)
            {
                continue;
            }
            for (int j = 0; j < _magics[i].buffChangers.Length; j++)
            {
                if (_magics[i].buffChangers[j].buffIds.Contains(_id))
                {
                    if (_magics[i].buffChangers[j].type == MagicData.BuffChangeType.Value)
                    {
                        flatValue += _magics[i].buffChangers[j].value;
                    }
                    else if (_magics[i].buffChangers[j].type == MagicData.BuffChangeType.Percent)
                    {
                        percentValue += _magics[i].buffChangers[j].value;
                    }
                }

            }
        }
        // Both ref arguments are overwritten, not added to, so callers get only this manager's
        // totals.
        value = flatValue;
        percent = percentValue;
    }
    public MagicData GetData(string _id)
    {
        // Returns a new instance built from the id, not the one held in the owned list.
        return new MagicData(_id);
    }
    public void Clear()
    {
        _magics.Clear();
        DataManager.DeleteKey(keyMagics);
    }
}
