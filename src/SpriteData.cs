/*
 * Holds one sprite configuration row keyed by a numeric id. The constructor and AddLevel load the
 * CSV row for Id, cut type and Level from fixed digit positions of the id, and copy the skin,
 * skill ids and slash-separated skill names. AddLevel rewrites the level digits and switches only
 * if the table has that row. Save, Discard and Load keep the current id under one persistent key.
 * The nested SkillInfo derives the cooldown and remaining time from a start timestamp.
 */
using System;
using UnityEngine;
using CSV;
public class SpriteData
{
    private int id;
    public int Id 
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    public int type { get; set; }
    public int Level { get; set; }
    public global::CSV.sprite.line data;
    public struct LevelInfo
    {
        public string[] skillNames;
        public int[] skillIds;
        public string skin;
    }
    LevelInfo _levels;

    public LevelInfo CurLevel
    {
        get
        {
            return _levels;
        }
    }
    
    public SpriteData(int id)
    {
        this.Id = id;
        InitCsvData();


    }

    public void InitCsvData()
    {
        data = CSV.sprite.getline(StringTool.toString(Id));
        // These offsets and the 6 - lenght offset in AddLevel must agree on where the level digits
        // sit in the id.
        type = StringTool.sub(Id, 2, 2);
        Level = StringTool.sub(Id, 4, 2);
        _levels = new LevelInfo();
        _levels.skin = data.skin;
        _levels.skillIds = StringTool.toIntArr(data.skillId);
        _levels.skillNames = data.skillName.Split('/');
    }

    public void AddLevel()
    {
        int _id = Id;
        int lev = Level + 1;
        int lenght = StringTool.Length(lev);
        // 6 - lenght keeps the end of the written level at the same place for levels of different
        // length. For example, the offset is 5 for a length of 1 and 4 for a length of 2.
        _id = StringTool.setSub(_id, 6 - lenght, lev);
        // If the table has no row for the new id, Id and the loaded data stay unchanged.
        if (CSV.sprite.Instance().Datadic.ContainsKey(StringTool.toString(_id)))
        {
            this.Id = _id;
            InitCsvData();
        }

    }

    public void Save()
    {
        DataManager.SetKey("CurSprite", Id);
    }

    public void Discard()
    {
        // The key is set to 0 before deletion; 0 is also the default that Load passes.
        DataManager.SetKey("CurSprite", 0);
        DataManager.DeleteKey("CurSprite");
    }

    public static int Load()
    {
        return DataManager.GetKey("CurSprite", 0);
    }

    public class SkillInfo
    {
        public int id;
        public float initCd;
        public float timestamp;
        public int type;
        public bool onGoing;
        /// <summary> 实际冷却时间 </summary>
        public float cd
        {
            get
            {
                // type 0 uses initCd unchanged. Any other type subtracts the talent value for that
                // type; for example, initCd 10 with a talent value of 2 gives 8.
                if(type != 0)
                {
                    return initCd - GameUtils.GetModule<TalentManager>().GetTalentData<int>(TalentEffectType.MultipleSkill, 0, type);
                }
                else
                {
                    return initCd;
                }
            }
        }
        /// <summary> 就带你冷却剩余时间 </summary>
        public float remainCd
        {
            get
            {
                // This computes timestamp + cd - Time.time, clamped at 0. Started at 100 s with cd
                // 8, it returns 3 at 105 s and 0 from 108 s on. Because cd is read live, a talent
                // change also alters a cooldown already running.
                float result = -(Time.time - (timestamp + cd));
                if(result < 0)
                {
                    return 0;
                }
                else
                {
                    return result;
                }
            }
        }
    }
}
