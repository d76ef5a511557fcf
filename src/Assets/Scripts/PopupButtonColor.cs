/// <summary>
/// Popup button colours; GRAY is the only value.
/// </summary>
public enum PopupButtonColor
{
    GRAY
}
