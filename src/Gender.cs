/// <summary>
/// Gender values; UNKNOW is 0, so it is the default.
/// </summary>
public enum Gender
{
    UNKNOW,
    MALE,
    FEMALE
}
