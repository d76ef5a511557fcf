/// <summary>
/// Kinds of game; FREEROAM is the only value.
/// </summary>
public enum GameType
{
    FREEROAM
}
