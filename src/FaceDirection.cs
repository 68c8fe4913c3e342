/// <summary>
/// Facing directions RIGHT, LEFT, UP, DOWN numbered 0–3, plus Not at 4.
/// </summary>
public enum FaceDirection
{
    RIGHT,
    LEFT,
    UP,
    DOWN,
    Not
}
