/// <summary>
/// The two tutorial steps; as values, BEGIN is 0 and SLOWMOTION 1.
/// </summary>
public enum TutorialStep
{
    BEGIN,
    SLOWMOTION
}
