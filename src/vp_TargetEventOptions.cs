/// <summary>
/// Receiver options using distinct bit values 0x1, 0x2 and 0x4, so they can be OR-combined.
/// </summary>
public enum vp_TargetEventOptions
{
    DontRequireReceiver = 0x1,
    RequireReceiver = 0x2,
    IncludeInactive = 0x4
}
