/// <summary>
/// Stat identifiers; crtv is pinned at 5 and kill_return_hp at 9, so buff_dur is 13.
/// </summary>
public enum PropType
{
    hp,
    atk,
    def,
    aspd,
    mspd,
    crtv = 5,
    crtr,
    weight,
    suck,
    kill_return_hp=9,
    damage_addtion, // 造成伤害增加
    damage_derate, // 受到伤害减少
    skill_CD, // 技能的冷却时间
    buff_dur // Buff持续的时间
}
