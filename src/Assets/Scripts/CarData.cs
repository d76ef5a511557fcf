/*
 * Per-model car stats; CachedCarData copies four of them per car.
 */
using System;

[Serializable]
public class CarData
{
    public string model;
    public float upgradedAcceleration;
    public float upgradedBraking;
    public float upgradedMaxSpeed;
    public float upgradedHandling;
    public float enginePitchModifier;
    public int engineSoundID;
    public bool hasExtraLife;
}
