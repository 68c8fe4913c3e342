/*
 * Game module that keeps every unlocked devil in a dictionary keyed by id and persists them
 * through DataManager. On init it either restores the id list saved under "SavedDevils", loading
 * each devil's own record, or, on first run, unlocks every table row whose unlock column is 1 and
 * writes that id list. Learn and ResetStudies save each changed devil individually. The rate and
 * damage queries sum TalentManager-adjusted values over the learned devils whose parsed effect
 * matches.
 */
using CSV;
using System.Collections.Generic;
using System.Linq;
using Debug = LLogger.Debug;
using UnityEngine;

public class DevilManager : GameModule
{
    public const string keyDevilData = "devilData-";
    public const string keySavedDevils = "SavedDevils";
    /// <summary>
    /// Holds only unlocked devils; devils that were never unlocked have no entry, so GetData
    /// returns null for them.
    /// </summary>
    private Dictionary<string, DevilData> m_Devils;

    public DevilManager()
    {
    }

    public int LimitCount
    {
        get
        {
            // Stored under its own key and defaults to 0 when never set.
            return DataManager.GetKey("LimitDevilCount", 0);
        }
        set
        {
            DataManager.SetKey("LimitDevilCount", value);
        }
    }

    public override void OnModuleInit(GameManager mgr)
    {
        m_Devils = new Dictionary<string, DevilData>();
        // The saved id list decides between restoring and first-run seeding, so deleting that key
        // alone makes the next init re-seed from the table.
        if (DataManager.HasKey(keySavedDevils))
        {
            string[] savedIds = JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(keySavedDevils, string.Empty));
            for (int i = 0; i < savedIds.Length; i++)
            {
                DevilData devil = DevilData.Load(savedIds[i]);
                devil.InitCsvData(savedIds[i]);
                m_Devils.AddOrSet(savedIds[i], devil);
            }
        }
        else
        {
            string[] allIds = devils.Instance().Datadic.Keys.ToArray();
            for (int i = 0; i < allIds.Length; i++)
            {
                if (devils.getline(allIds[i]).unlock == 1)
                {
                    UnlockLogic(allIds[i]);
                }
            }
            // Written once after the loop, because UnlockLogic on its own does not update the id
            // list.
            DataManager.SetKey(keySavedDevils, JsonArrayHelper.arrayToJson(m_Devils.Keys.ToArray()));
        }
    }

    public override void OnModuleResetData(GameManager mgr)
    {
        Reset();
    }

    /// <summary>
    /// Builds a fresh record with Learned false and Unlocked true and saves it, so unlocking an id
    /// again stores it as not learned.
    /// </summary>
    private void UnlockLogic(string _id)
    {
        DevilData devil = new DevilData(_id, true, false, true);
        m_Devils.AddOrSet(_id, devil);
        m_Devils[_id].Unlocked = true;
        m_Devils[_id].Save();
    }

    public bool IsLearned(int type)
    {
        // Compares the table's type column, not the id, and only learned devils count.
        return m_Devils.Any(devil => devil.Value.Learned && devil.Value.Data.type == type);
    }

    public void Unlock(string _id)
    {
        UnlockLogic(_id);
        // The id list is rewritten after each unlock so the next init restores the new devil.
        DataManager.SetKey(keySavedDevils, JsonArrayHelper.arrayToJson(m_Devils.Keys.ToArray()));
    }

    public void Learn(string curId)
    {
        m_Devils[curId].Learned = true;
        m_Devils[curId].Save();
    }

    /// <summary>
    /// Sets the limit to 0 and unlearns all devils; unlocked devils and the saved id list stay.
    /// </summary>
    public void Reset()
    {
        LimitCount = 0;
        ResetStudies();
    }

    public void ResetStudies()
    {
        foreach (var pair in m_Devils)
        {
            if (pair.Value.Learned)
            {
                pair.Value.Learned = false;
                pair.Value.Save();
            }
        }
    }

    /// <summary>
    /// True while learned devils are fewer than the limit; e.g. a limit of 3 with 2 learned gives
    /// true, and a limit of 0 always gives false.
    /// </summary>
    public bool CheckLimit()
    {
        return GetLearneds().Length < LimitCount;
    }

    public DevilData GetData(string _id)
    {
        DevilData devil;
        if (m_Devils.TryGetValue(_id, out devil))
        {
            return devil;
        }
        return null;
    }

    public DevilData[] GetLearneds()
    {
        return m_Devils.Where(d => d.Value.Learned).Select(dd => dd.Value).ToArray();
    }

    private DevilData[] GetDatas(DevilTriggerType type)
    {
        return m_Devils.Where(d => d.Value.Learned && d.Value.Data.triggerType == (int)type).Select(dd => dd.Value).ToArray();
    }

    /// <summary>
    /// Only AddBuff effects act here; devils of other effect kinds that match the trigger are
    /// passed over.
    /// </summary>
    public void TryTrigger(DevilTriggerType type)
    {
        foreach (DevilData devil in GetDatas(type))
        {
            if (devil.Data.triggerType == (int)type)
            {
                switch (devil.affectData.type)
                {
                    case DevilAffectType.AddBuff:
                        // The parsed value is truncated to int and handed to TalentManager, which
                        // returns the buff id that is then added to the hero.
                        int buffId = GameUtils.GetModule<TalentManager>().GetTalentData<int>(TalentEffectType.ChangeBuff, (int)devil.affectData.value, devil.Data.talentType, null);
                        GameUtils.Hero.battleBuff.AddBuff(buffId);
                        debug.log("添加Buff ID：" + buffId);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Starts at 0 and adds each matching devil's talent-adjusted value; e.g. two coin devils worth
    /// 0.2 each give 0.4.
    /// </summary>
    public float GetCoinRate()
    {
        DevilData[] learneds = GetLearneds();
        float rate = 0f;
        for (int i = 0; i < learneds.Length; i++)
        {
            if (learneds[i].affectData.sign == DevilSpeciallSign.CoinAddtion)
            {
                rate += GameUtils.GetModule<TalentManager>().GetTalentData<float>(TalentEffectType.Discount, learneds[i].affectData.value, learneds[i].Data.talentType, null);
                debug.log("金币翻倍" + rate);
            }
        }
        return rate;
    }

    public float GetEnegyRate()
    {
        DevilData[] learneds = GetLearneds();
        float rate = 0f;
        for (int i = 0; i < learneds.Length; i++)
        {
            if (learneds[i].affectData.sign == DevilSpeciallSign.EnegyAddtion)
            {
                rate += GameUtils.GetModule<TalentManager>().GetTalentData<float>(TalentEffectType.Discount, learneds[i].affectData.value, learneds[i].Data.talentType, null);
                debug.log("能量翻倍" + rate);
            }
        }
        return rate;
    }

    public float GetDiscountRate()
    {
        DevilData[] learneds = GetLearneds();
        // Starts at 1 rather than 0, so with no matching devils the multiplier is 1 and one devil
        // worth 0.2 gives 1.2.
        float rate = 1f;
        for (int i = 0; i < learneds.Length; i++)
        {
            if (learneds[i].affectData.sign == DevilSpeciallSign.ShopDiscount)
            {
                rate += GameUtils.GetModule<TalentManager>().GetTalentData<float>(TalentEffectType.Discount, learneds[i].affectData.value, learneds[i].Data.talentType, null);
                debug.log("折扣翻倍" + rate);
            }
        }
        return rate;
    }

    public float GetDamageAdd(int monsterType)
    {
        DevilData[] learneds = GetLearneds();
        float damage = 0f;
        for (int i = 0; i < learneds.Length; i++)
        {
            // Matches on the parsed monster type alone, without looking at the effect kind.
            if (learneds[i].affectData.monsterType == monsterType)
            {
                damage += GameUtils.GetModule<TalentManager>().GetTalentData<float>(TalentEffectType.DamageAdd, learneds[i].affectData.value, learneds[i].Data.talentType, null);
                debug.log("怪物类型伤害" + damage);
            }
        }
        return damage;
    }
}
