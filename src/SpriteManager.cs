using CSV;
using System.Collections.Generic;
using UnityEngine;

public class SpriteManager : GameModule
{
    public const string keyCurSprite = "CurSprite";

    public SpriteData CurrentData { get; private set; }

    public Dictionary<int, SpriteData> SpritePool = new Dictionary<int, SpriteData>();

    public void Clear()
    {
        if (CurrentData != null)
        {
            CurrentData.Discard();
            CurrentData = null;
        }
    }

    public override void OnModuleInit(GameManager mgr)
    {
        if (DataManager.HasKey(keyCurSprite))
        {
            int id = SpriteData.Load();
            CurrentData = GetSprite(id);
        }
    }

    public override void OnModuleResetData(GameManager mgr)
    {
        Clear();
    }

    public void OnCollect(int id)
    {
        // The type is taken from a digit slice of the id, so sprites of one type share those
        // digits.
        int type = StringTool.sub(id, 2, 2);
        if(CurrentData == null)
        {
            CurrentData = GetSprite(id);
        }
        else if(CurrentData.type == type)
        {
            CurrentData.AddLevel();
        }
        else
        {
            // Collecting a different type drops the current sprite as an item at the hero before
            // swapping, so it can be picked back up.
            ItemCollect.DoDrop(new DropInfo(CurrentData.Id, 1), GameUtils.Hero.transform.position);

            CurrentData = GetSprite(id);
        }
        CurrentData.Save();
    }

    /// <summary>
    /// Caches one SpriteData per id, so a sprite that was dropped and collected again keeps its
    /// instance; one that has levelled up since no longer stands for its old id.
    /// </summary>
    public SpriteData GetSprite(int id)
    {
        if(SpritePool.ContainsKey(id) && SpritePool[id].Id == id)
        {
            return SpritePool[id];
        }

        SpriteData data = new SpriteData(id);

        SpritePool.AddOrSet(id, data);

        return data;
    }
}
