/// <summary>
/// Monster ranks 1–4; each name's numeric suffix equals its value.
/// </summary>
public enum MonsterType
{
    Ordinary_1=1,
    Elite_2,
    Princes_3,
    Minion_4,
}
