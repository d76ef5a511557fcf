/// <summary>
/// Per-level load state, stored as an int under "loadState_" keys.
/// </summary>
public enum ABLevelItemState
{
    NoNeedLoad,
    NeedLoad,
    NeedUpdate,
    NeedRelease,
    CanPlay,
    Error
}
