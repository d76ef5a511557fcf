/// <summary>
/// Side of a collision: front, back, left or right.
/// </summary>
public enum CollisionType
{
    FRONT,
    BACK,
    LEFT,
    RIGHT
}
