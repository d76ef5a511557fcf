/// <summary>
/// Road lane layouts; TWOLANES is the only value.
/// </summary>
public enum LaneType
{
    TWOLANES
}
