/// <summary>
/// Player car state; GameController sets NORMAL on start and CRASHED on a crash.
/// </summary>
public enum CarStatus
{
    NORMAL,
    SMALL_HIT,
    CRASHED,
    BLINKING
}
