/// <summary>
/// Elemental attributes numbered 0–4, with None as the zero default.
/// </summary>
public enum ElementType
{
    None,
    Fire,
    Ice,
    Thunder,
    Soil
}
