/// <summary>
/// Core stats whose values equal the same-named PropType members, e.g. crtv is 5 in both.
/// </summary>
public enum PropBasic
{
    hp,
    atk,
    def,
    crtv = 5,
    crtr
}
