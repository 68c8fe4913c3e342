/// <summary>
/// Equipment slots HEAD through ARTIFACT, numbered implicitly 0–4.
/// </summary>
public enum OldEquipType
{
    HEAD,
    WEAPON,
    BODY,
    JEWELRY,
    ARTIFACT
}
