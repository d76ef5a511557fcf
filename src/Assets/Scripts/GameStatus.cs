/// <summary>
/// Game phases: a start or restart is STARTING, then INGAME, or PAUSED.
/// </summary>
public enum GameStatus
{
    STARTING,
    INGAME,
    PAUSED
}
