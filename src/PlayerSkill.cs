using UnityEngine;

/// <summary>
/// 触发技能: skills that equipment effects cast for the hero.
/// </summary>
public static class PlayerSkill
{
    /// <summary>
    /// args is a skill id of the skill table. The hero hits the target once with that skill: the
    /// skill's damage rate times the hero's attack plus its flat damage, then its on-hit buff, as a
    /// skill hit with a fixed damage.
    /// </summary>
    public static void CastTriggerSkill(string args, BattleObject target)
    {
        BattleObject hero = GameUtils.HeroObj;
        if (hero == null || target == null || !CSV.skill.Instance().Datadic.ContainsKey(args))
        {
            return;
        }
        if (target.role != null && !target.role.IsInjured)
        {
            return;
        }
        CSV.skill.line data = CSV.skill.getline(args);
        // The hero's own copy of the skill when it has one, else one made from the table.
        DynamicAttackSkill skill = GameUtils.Hero.GetSkill<DynamicAttackSkill>(data.id);
        if (skill == null)
        {
            skill = ScriptableObject.CreateInstance<DynamicAttackSkill>();
            skill.id = data.id;
            skill.name = data.name;
            if (GameUtils.CsvFieldNotEmpty(data.buffs))
            {
                skill.Initial();
            }
        }
        AttackArgs attack = new AttackArgs();
        attack.damage = Mathf.Max(1, (int)(hero.GetProp(PropType.atk) * data.damageRate) + data.damageAdd);
        int damage = attack.damage;
        bool crit = false;
        bool block = false;
        BattleObject.GetDamages(ref damage, ref crit, target, null, hero, skill, attack, ref block, hero.transform.position.x);
        if (!block)
        {
            // The hit reaction and the damage number, as for a buff's damage.
            target.SendDamage(damage, BeatenType.Skill);
        }
    }
}
