/// <summary>
/// UI layers with explicit values 1–4; zero has no member.
/// </summary>
public enum UILayerType
{
    NormalLayer=1,
    MiddleLayer=2,
    TopLayer=3,
    FixLayer=4,
}
