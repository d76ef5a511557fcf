/// <summary>
/// Copies four of a CarData's values; since they are floats, later changes to that CarData do not
/// reach this copy.
/// </summary>
public class CachedCarData
{
    public float upgradedAcceleration;
    public float upgradedBraking;
    public float upgradedMaxSpeed;
    public float enginePitchModifier;

    public CachedCarData(CarData carData)
    {
        upgradedAcceleration = carData.upgradedAcceleration;
        upgradedBraking = carData.upgradedBraking;
        upgradedMaxSpeed = carData.upgradedMaxSpeed;
        enginePitchModifier = carData.enginePitchModifier;
    }
}
