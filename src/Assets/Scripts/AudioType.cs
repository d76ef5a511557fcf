/// <summary>
/// Sound IDs; Scenes creates one clip per name in this order.
/// </summary>
public enum AudioType
{
    UI_CLICK,
    UI_PURCHASE,
    CRASH,
    HIT,
    SKID,
    MUZZLE,
    HORN
}
