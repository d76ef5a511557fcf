/// <summary>
/// Camera views, which the C key cycles through in this order.
/// </summary>
public enum CameraMode
{
    TOP,
    HOOD,
    BACK
}
