/// <summary>
/// Two hit-reaction animation strengths; Ordinary is the zero default.
/// </summary>
public enum BeatenAnimation
{
    Ordinary,
    Strong
}
