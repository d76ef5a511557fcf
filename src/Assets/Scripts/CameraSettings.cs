/*
 * Camera height and z offset relative to the player car.
 */
using System;

[Serializable]
public class CameraSettings
{
    public float offsetY;
    public float offsetZ;
}
