/*
 * Holds the cross-scene level selection and game options as static fields, plus a fixed table of
 * two car models.
 */
using System.Collections.Generic;

public static class ApplicationController
{
    public static string selectedLevel = "";
    public static string selectedLevelName = "";
    public static GameType gameType = GameType.FREEROAM;
    public static LaneType laneType = LaneType.TWOLANES;

    private static readonly List<CarData> cars = new List<CarData>
    {
        new CarData { model = "hatchback", upgradedAcceleration = 22f, upgradedBraking = 60f, upgradedMaxSpeed = 200f, upgradedHandling = 60f, enginePitchModifier = 0f, engineSoundID = 0, hasExtraLife = false },
        new CarData { model = "muscle", upgradedAcceleration = 30f, upgradedBraking = 80f, upgradedMaxSpeed = 240f, upgradedHandling = 80f, enginePitchModifier = 0.2f, engineSoundID = 1, hasExtraLife = true }
    };

    public static CarData getCarWithModel(string model)
    {
        // Returns the first exact model match, or null when no entry matches, as List.Find does.
        return cars.Find(car => car.model == model);
    }
}
