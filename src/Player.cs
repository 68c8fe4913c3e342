/*
 * Tracks cooldowns for the player's attack skills in SkillInfo entries kept parallel to
 * attackSkills, and decides whether a skill may be used or cast.
 */
using UnityEngine;

public partial class Player : Role
{
    public class SkillInfo
    {
        public int id;
        public float initCd;
        public float timestamp;
        public int type;
        public bool onGoing;

        public float cd
        {
            get
            {
                // Talent reductions apply only to typed skills; e.g. initCd 5 with a talent value
                // of 1 gives 4.
                if (type != SkillType.none)
                {
                    int reduceCd = GameUtils.GetModule<TalentManager>().GetTalentData<int>(TalentEffectType.MultipleSkill, 0, type);
                    return initCd - reduceCd;
                }
                else
                {
                    return initCd;
                }
            }
        }

        public float remainCd 
        {
            get
            {
                // Seconds left until timestamp + cd; e.g. a cast at 10 with cd 4 leaves 2 at time
                // 12, and 0 from 14 on.
                float remain = -(Time.time - (timestamp + cd));
                if (remain < 0)
                    return 0;
                else return remain;
            }
        }
    }

    public AttackSkill[] attackSkills;

    private SkillInfo[] skillInfos;

    public AttackSkill GetSkill(int id)
    {
        if (attackSkills == null) return null;

        return System.Array.Find(attackSkills, (AttackSkill skill) => skill.id == id);
    }

    public T GetSkill<T>(int id) where T: AttackSkill
    {
        return GetSkill(id) as T;
    }

    public bool CanUseSkill(int id, int castingId)
    {
        // The index found in attackSkills is used on skillInfos, which relies on InitSkills
        // building both arrays in the same order.
        int index = System.Array.FindIndex(attackSkills, (AttackSkill skill) => skill.id == id);
        if (index == -1) return false;

        var noCd =  Mathf.Approximately(0, skillInfos[index].remainCd);

        // While another skill is casting, a ready skill may interrupt only if its priority is at
        // least that of the casting one.
        if(noCd && castingId != 0 && id != castingId)
        {
            var skill = attackSkills[index];
            var currCastSkill = System.Array.Find(attackSkills, s => s.id == castingId);
            return skill.priority >= currCastSkill.priority;
        }

        return noCd;
    }

    public bool CastSkill(int id)
    {
        int index = System.Array.FindIndex(skillInfos, (SkillInfo skill) => skill.id == id);
        if (index == -1) return false;


        if (Mathf.Approximately(0, skillInfos[index].remainCd))
        {
            // Restarting the cooldown and adding on-cast buffs happen only when the skill is
            // ready; otherwise nothing changes and false is returned.
            skillInfos[index].timestamp = Time.time;

            var skill = System.Array.Find(attackSkills, a => a.id == id);
            var dynamicSkill = skill as DynamicAttackSkill;

            if (dynamicSkill != null && dynamicSkill.buffs != null)
            {
                for (int i = 0; i < dynamicSkill.buffs.Length; i++)
                {
                    var buff = dynamicSkill.buffs[i];
                    if (buff.triggerType == AffectTriggerType.ON_CAST_SKILL)
                        battleObj.TryAddBuff(buff, null);
                }
            }

            return true;
        }

        return false;
    }
}
