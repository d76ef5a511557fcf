/// <summary>
/// Steering input method; together with AccelerationMode it selects one input mapping.
/// </summary>
public enum ControlMode
{
    BUTTONS,
    JOYSTICK,
    ACCELEROMETER,
    STEERING_WHEEL
}
