/*
 * Tracks cooldowns for a fixed set of skills. Init must run before Update: it builds skillInfos
 * from each skill's id and cd and subscribes to a cooldown modifier stream. Update counts every
 * remaining cooldown down by frame time. CastSkill succeeds only once a cooldown reaches zero,
 * then restarts it scaled by the current modifier. skills and skillInfos share indexes.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class SkillUpdater : MonoBehaviour
{
    AttackSkill[] skills;
    float cdPercent;

    public struct SkillInfo
    {
        public int id;
        public float remainCd;
    }
    public SkillInfo[] skillInfos { get; private set; }

    public float GetSkillReaminCd(int id)
    {
        // If no entry has that id, Find returns a default SkillInfo, so the result is 0 rather
        // than an error.
        var skill = System.Array.Find(skillInfos, (SkillInfo sk) => { return sk.id == id; });
        return skill.remainCd;
    }

    public SkillUpdater Init(AttackSkill[] skills, IObservable<int> cdObserver)
    {
        this.skills = skills;
        
        skillInfos = new SkillInfo[skills.Length];
        for (int i = 0; i < skillInfos.Length; i++)
        {
            skillInfos[i].id = skills[i].id;
            // Every skill starts on a full cooldown, so none can be cast until cd seconds have
            // passed.
            skillInfos[i].remainCd = skills[i].cd;
        }

        cdPercent = 0;

        cdObserver.Subscribe(OnCdChanged).AddTo(this);

        return this;
    }

    /// <summary> 计算CD加速的比例 </summary>
    void OnCdChanged(int cd)
    {
        // The stream value is in thousandths. For example, 250 becomes 0.25, making later
        // cooldowns 25% longer in CastSkill, while -200 makes them 0.8 times as long.
        cdPercent = cd * 0.001f;
    }

    void Update()
    {
        for (int i = 0; i < skillInfos.Length; i++)
        {
            if (skillInfos[i].remainCd > 0)
            {
                skillInfos[i].remainCd = Mathf.Max(0, skillInfos[i].remainCd - Time.deltaTime);
            }
        }
    }

    public bool CastSkill(int skillId)
    {
        int idx = GetSkillIdx(skillId);
        if (idx == -1)
        {
            return false;
        }

        // Exact comparison with zero works because Update clamps with Mathf.Max(0, …).
        if (skillInfos[idx].remainCd == 0)
        {
            // The index found in skills is valid for skillInfos because Init filled both in the
            // same order. For example, cd 10 with cdPercent -0.2 restarts the cooldown at 8
            // seconds.
            skillInfos[idx].remainCd = skills[idx].cd * (1 + cdPercent);
            return true;
        }
        return false;
    }

    int GetSkillIdx(int skillId)
    {
        return Array.FindIndex(skills, (AttackSkill skill) => { return skill.id == skillId; });
    }
    
}
