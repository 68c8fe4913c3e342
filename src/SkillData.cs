/*
 * Holds one skill's saved state together with its row from the skill table and the material needed
 * to activate it. Save serialises the object through DataManager under keySkillData-{Id}, and Load
 * reads it back and then re-reads the table row, so Data comes from the current table rather than
 * from the save.
 */
using UnityEngine;

public class SkillData
{
    public string Id;
    public bool Activated;
    public bool Unlocked;
    public bool NewGet;
    public int Progress;

    public CSV.skill.line Data;
    public MaterialInfo Material;

    public Sprite Icon { get { return IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Skill, Id); } }

    public SkillData(string _id, bool _allInit = true, bool _activated = false, bool _unLocked = false)
    {
        Id = _id;
        Activated = _activated;
        Unlocked = _unLocked;
        NewGet = false;
        Progress = 0;

        // Passing _allInit as false skips the table lookup, leaving Data and Material at their
        // defaults.
        if (_allInit)
        {
            InitCsvData(_id);
        }
    }

    public void InitCsvData(string _id)
    {
        Data = CSV.skill.getline(_id);

        // An activeMaterial of "-1" means no material and leaves Material unchanged; otherwise it
        // is parsed as id|sub|total, so "5|2|10" gives Id 5, SubNum 2 and TotalNum 10.
        if (string.Compare(Data.activeMaterial, "-1") != 0)
        {
            Material = new MaterialInfo();
            string[] _material = Data.activeMaterial.Split('|');
            Material.Id = int.Parse(_material[0]);
            Material.SubNum = int.Parse(_material[1]);
            Material.TotalNum = int.Parse(_material[2]);
        }
    }

    public void Save()
    {
        DataManager.SetKey("keySkillData-" + Id, this);
    }

    public static SkillData Load(string id)
    {
        SkillData data = DataManager.GetKey<SkillData>("keySkillData-" + id);
        // A missing save returns null without touching the table.
        if (data != null)
        {
            data.InitCsvData(id);
        }
        return data;
    }

    public struct MaterialInfo
    {
        public int Id;
        public int SubNum;
        public int TotalNum;
    }
}
