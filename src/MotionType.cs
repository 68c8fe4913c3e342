public enum MotionType
{
    /// <summary>
    /// None is 0, meaning no motion.
    /// </summary>
    None,
    Parabolic,
    Line,
}
