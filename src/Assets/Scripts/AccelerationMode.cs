/// <summary>
/// Acceleration setting that, paired with ControlMode, selects one input mapping.
/// </summary>
public enum AccelerationMode
{
    AUTO,
    MANUAL
}
