public enum CampDropType
{
    /// <summary>
    /// None is 0, the default for an unset drop.
    /// </summary>
    None,
    Resource, //资源
    Skill,    //技能
    Armor,    //防具
    Weapon//武器
}
