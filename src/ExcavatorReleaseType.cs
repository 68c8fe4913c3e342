public enum ExcavatorReleaseType
{
    /// <summary>
    /// The numeric values are written out explicitly.
    /// </summary>
    Continued=0,
    Line=1,
    Sphere=2
}
