/*
 * Builds a magic entry from its id: the CSV row, a map of stat values and, when the row lists
 * debuffs, an array of buff changers.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicData
{
    public string id;

    public MagicData(string _id)
    {
        id = _id;
        Data = CSV.magics.getline(_id);
        Props = new Dictionary<PropType, float>();
        string[] pn = System.Enum.GetNames(typeof(PropType));
        for(int i=0; i < pn.Length; i++)
        {
            float value = CSV.magics.Instance().getfloatById(_id, pn[i]);
            // Values of -1 and 0 both count as absent, so only other values enter Props, keyed by
            // the PropType whose name matched the column.
            if (!Mathf.Approximately(value, -1f) && !Mathf.Approximately(value, 0))
            {
                Props.AddOrSet((PropType)System.Enum.Parse(typeof(PropType), pn[i]), value);
            }
        }
        // A debuff of "-1" leaves buffChangers null. Otherwise '@' separates entries of the form
        // ids/type/value, with ids split by '|', so "a|b/1/20" gives ids a and b, Percent and 20.
        if (Data.debuff.CompareTo("-1") != 0)
        {
            string[] buffs = Data.debuff.Split('@');
            buffChangers = new BuffChanger[buffs.Length];
            for (int i = 0; i < buffs.Length; i++)
            {
                string buff = buffs[i];
                string[] ss = buff.Split('/');
                buffChangers[i] = new BuffChanger
                {
                    buffIds = ss[0].Split('|'),
                    type = (BuffChangeType)int.Parse(ss[1]),
                    value = int.Parse(ss[2])
                };
            }
        }

    }

    public Dictionary<PropType, float> Props
    {
        get;
        private set;
    }

    public CSV.magics.line Data
    {
        get;
        private set;
    }

    public BuffChanger[] buffChangers
    {
        get;
        private set;
    }

    public enum BuffChangeType
    {
        Value,
        Percent
    }

    public struct BuffChanger
    {
        public string[] buffIds;
        public BuffChangeType type;
        public float value;
    }
}
