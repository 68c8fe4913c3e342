/// <summary>
/// Collision side: Note is 0, L is 1 and R is 2.
/// </summary>
public enum Collidedirection
{
    Note,
    L,
    R
}
