/*
 * Tracks which skills the player has activated and which element skills are equipped, and saves
 * both under DataManager keys. OnModuleInit must run before anything else. It loads the equipped
 * element skill ids, rebuilds the activated SkillData dictionary from the saved id list, and maps
 * each skill-table blueprint to its skill id. InitSkillDatas and SubmitBlueprint activate skills
 * through OnSkillActive and then rewrite the saved id list. GetAllUsingSkills builds the full
 * skill-slot list from the current weapon plus the element skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CSV;

public class SkillManager : GameModule
{
    private const int elementSkillCount = 2;
    public const string keyUsingSkill = "keyUsingSkill";
    public const string keySkillData = "keySkillData-";
    private const string keySavedSkills = "SavedSkills";

    private int[] m_elementSkills;
    /// <summary>
    /// Keyed by integer skill id. It holds one entry per activated skill and stays null until
    /// OnModuleInit runs.
    /// </summary>
    private Dictionary<int, SkillData> m_SkillDic = null;
    private readonly Dictionary<string, string> m_blueprintDic = new Dictionary<string, string>();

    public SkillData GetSkillData(int id)
    {
        SkillData data;
        if(m_SkillDic.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    public int[] ElementSkills
    {
        get { return m_elementSkills; }
    }

    /// <summary>
    /// Slots are ordered as weapon hit, weapon attack, each element skill, then weapon special.
    /// Without a weapon the three weapon slots are 0. With element skills {3, 5} the list is [hit,
    /// attack, 3, 5, special], so GetSkill(2) and GetSkill(3) return the element skills.
    /// </summary>
    public List<int> GetAllUsingSkills()
    {
        List<int> skilllist = new List<int>();
        EquipData weapon = GameUtils.GetModule<EquipManager>().PlayerEquips[EquipType.Weapon];
        if (weapon != null)
        {
            skilllist.Add(weapon.Data.skill_hit);
            skilllist.Add(weapon.Data.skill_attack);
            for (int i = 0; i < m_elementSkills.Length; i++)
            {
                skilllist.Add(m_elementSkills[i]);
            }
            skilllist.Add(weapon.Data.skill_special);
        }
        else
        {
            skilllist.Add(0);
            skilllist.Add(0);
            for (int i = 0; i < m_elementSkills.Length; i++)
            {
                skilllist.Add(m_elementSkills[i]);
            }
            skilllist.Add(0);
        }

        return skilllist;
    }

    public void InitSkillDatas()
    {
        var skillEnumer = skill.Instance().Datadic.GetEnumerator();
        while(skillEnumer.MoveNext())
        {
            var data = skill.getline(skillEnumer.Current.Key);
            // Rows whose blueprint is "0" are activated here directly. Every other row goes into
            // the blueprint map instead. The skill starts unlocked only when its activeMaterial is
            // "-1".
            if (string.Compare(data.blueprint, "0") == 0)
            {
                OnSkillActive(skillEnumer.Current.Key, data.activeMaterial == "-1");
            }
        }
        SaveSkills();
    }

    public SkillData[] GetAllActivedSkills()
    {
        return m_SkillDic.Values.ToArray();
    }

    public void SaveSkills()
    {
        // Writes only the activated ids; OnModuleInit reloads each SkillData from its id.
        DataManager.SetKey(keySavedSkills, JsonArrayHelper.arrayToJson(m_SkillDic.Keys.ToArray()));
    }

    public override void OnModuleInit(GameManager mgr)
    {
        m_SkillDic = new Dictionary<int, SkillData>();

        if (DataManager.HasKey(keyUsingSkill))
        {
            // When saved data exists, the array length comes from that data rather than from
            // elementSkillCount.
            m_elementSkills = JsonArrayHelper.getJsonArray<int>(DataManager.GetKey(keyUsingSkill, ""));
        }
        else
        {
            m_elementSkills = new int[elementSkillCount];
        }

        if (DataManager.HasKey(keySavedSkills))
        {
            string[] skillDataKeys = JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(keySavedSkills, ""));
            for (int i = 0; i < skillDataKeys.Length; i++)
            {
                SkillData skillData = SkillData.Load(skillDataKeys[i]);
                m_SkillDic.AddOrSet(int.Parse(skillDataKeys[i]), skillData);
            }
        }

        var skillEnumer = skill.Instance().Datadic.GetEnumerator();
        while(skillEnumer.MoveNext())
        {
            var data = skill.getline(skillEnumer.Current.Key);
			if (string.Compare(data.blueprint, "0", System.StringComparison.Ordinal) != 0)
            {
                // Add throws if two skill rows share the same blueprint other than "0".
                m_blueprintDic.Add(data.blueprint, skillEnumer.Current.Key);
            }
        }
    }

    public override void OnModuleResetData(GameManager mgr)
    {
        // Clears every element slot to 0 and clears the matching battle-UI slot, which is shifted
        // by the UI's element-skill offset. The cleared slots are saved afterwards.
        for (int i = 0; i < ElementSkills.Length; i++)
        {
            SetElementSkill(i, 0);
            GameUtils.BattleUi.ResetSkill(i + GameUtils.BattleUi.GetElementSkillOffset(), 0);
        }

        SaveUsingElementSkills();
    }

    public void SetElementSkill(int index, int id)
    {
        if (index >= elementSkillCount)
        {
            UnityEngine.Debug.LogWarning("元素技能下标越界");
            return;
        }

        m_elementSkills[index] = id;
    }

    public int GetSkill(int index)
    {
        return GetAllUsingSkills()[index];
    }

    public void SaveUsingElementSkills()
    {
        DataManager.SetKey(keyUsingSkill, JsonArrayHelper.arrayToJson(ElementSkills));
    }

    public string GetSkillByBlueprint(string blueprintId)
    {
        // The indexer throws KeyNotFoundException for a blueprint that was not mapped in
        // OnModuleInit.
        return m_blueprintDic[blueprintId];
    }

    public void SubmitBlueprint(string id)
    {
        OnSkillActive(id, skill.getline(id).activeMaterial == "-1");
        SaveSkills();
    }

    private void OnSkillActive(string id, bool unlocked)
    {
        SkillData data;
        // A new skill is saved and added. Activating an id twice only logs an error and keeps the
        // existing data.
        if (!m_SkillDic.TryGetValue(int.Parse(id), out data))
        {
            data = new SkillData(id, true, true, unlocked);
            data.Save();
            m_SkillDic.Add(int.Parse(id), data);
        }
        else
        {
            UnityEngine.Debug.LogError("已经提交过蓝图了,检查下为什么会重复提交.");
        }
    }

    /// <summary>
    /// Returns false as soon as any activated skill already uses this blueprint. It returns true
    /// when none does, including when no skills are activated.
    /// </summary>
    public bool NeedBlueprint(string blueprint)
    {
        foreach(SkillData data in m_SkillDic.Values)
        {
            if(data.Data.blueprint == blueprint)
            {
                return false;
            }
        }
        return true;
    }
}
