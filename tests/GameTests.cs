/*
 * Plays the racing scene frame by frame and checks driving, collisions, scoring, camera, pause,
 * slow motion and car customising against exact numbers. StartGame builds the chosen level and
 * runs just past the start, so each test begins INGAME with an empty sound list. Frames advances
 * time in steps of 1/30 s. Place always sets the player car's speed, whatever object it moves, and
 * then runs one frame. Traffic only moves a traffic car, so the next frame applies both moves
 * together.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameTests : Harness
{
    private CarController car;
    private InputController input;

    private void StartGame(string level = "citynight")
    {
        ApplicationController.selectedLevel = level;
        Scenes.BuildGame();
        car = CarController.instance;
        input = InputController.instance;
        // 92 frames are about 3.07 s of play, after which the game must already be INGAME; restart
        // and resume below wait the same 92 frames.
        Frames(92);
        Assert.Equal(GameStatus.INGAME, GameController.gameStatus);
        // Clearing here leaves only the sounds a test causes itself, so asserts can compare the
        // whole list.
        Engine.sounds.Clear();
    }

    private void Place(Component thing, float x, float z, float speed)
    {
        thing.transform.position = new Vector3(x, 0f, z);
        car.currentSpeed = speed;
        Frames(1);
    }

    private static AIController Traffic(int index, float x, float z)
    {
        AIController ai = Scenes.traffic[index];
        ai.transform.position = new Vector3(x, 0f, z);
        return ai;
    }

    private static void Press(KeyCode key)
    {
        Engine.keysDown.Add(key);
        Frames(1);
    }

    [Fact]
    public void EachControlModeSteersFromItsInputAndSettingsReachIt()
    {
        StartGame();
        DataController data = DataController.instance;
        // The game starts in button mode with the gas already held, so steering is all a button
        // test needs.
        Assert.Equal(ControlMode.BUTTONS, input.controlMode);
        Assert.True(InputController.isGasPressed);
        input.steerLeftPressed(true);
        Frames(3);
        input.steerLeftPressed(false);
        Assert.True(InputController.steeringAngle < 0f);

        data.controlMode = ControlMode.JOYSTICK;
        // Changing the setting swaps the mapping before any frame runs: the joystick layout is
        // current and the first mapping's root is hidden.
        Assert.Equal("JOYSTICK_AUTO", input.currentMapping.rootGO.name);
        Assert.False(input.controlModeMappings[0].rootGO.activeSelf);
        Engine.axes["Horizontal"] = 0.5f;
        Engine.axes["Vertical"] = -1f;
        Frames(1);
        // The Horizontal axis becomes the steering angle unchanged, and a Vertical of −1 counts as
        // braking.
        Assert.Equal(0.5f, InputController.steeringAngle);
        Assert.True(InputController.isBrakePressed);
        // In MANUAL mode the gas follows the Vertical axis: 0 releases it and 1 presses it.
        data.accelerationMode = AccelerationMode.MANUAL;
        Engine.axes["Vertical"] = 0f;
        Frames(1);
        Assert.False(InputController.isGasPressed);
        Engine.axes["Vertical"] = 1f;
        Frames(1);
        Assert.True(InputController.isGasPressed);

        data.controlMode = ControlMode.ACCELEROMETER;
        data.sensitivity = 2f;
        Engine.acceleration = new Vector3(0.3f, 0f, 0f);
        Frames(1);
        // Tilt steering is sideways acceleration times sensitivity: 0.3 × 2 = 0.6.
        Assert.Equal(0.6f, InputController.steeringAngle, 3);
        // 348° is −12° wrapped into 0–360, so for an angle of 0.6 the wheel model turns 12° to the
        // negative side.
        Assert.Equal(348f, car.SteerWheel.localEulerAngles.z, 1);

        data.controlMode = ControlMode.STEERING_WHEEL;
        input.steerPressed(true);
        input.steerDragged(new PointerEventData { delta = new Vector2(-32f, 0f) });
        Frames(1);
        // A drag of 32 pixels to the left gives +0.1, so the sign is opposite to the pointer's;
        // releasing brings the angle back to 0 within one frame.
        Assert.Equal(0.1f, InputController.steeringAngle, 3);
        input.steerPressed(false);
        Frames(1);
        Assert.Equal(0f, InputController.steeringAngle);
    }

    [Fact]
    public void GasAndBrakeButtonsDimWhilePressedAndTheBrakeSounds()
    {
        StartGame();
        DataController.instance.accelerationMode = AccelerationMode.MANUAL;
        input.gasPressed();
        Assert.True(InputController.isGasPressed);
        // A pressed button drops to alpha 0.4 and returns to 1 on release, with no frame needed in
        // between.
        Assert.Equal(0.4f, input.currentMapping.gasSprite.color.a);
        input.gasReleased();
        Assert.Equal(1f, input.currentMapping.gasSprite.color.a);
        input.brakePressed();
        Assert.Equal(0.4f, input.currentMapping.brakeSprite.color.a);
        // The brake sound plays only while the brake is held.
        Assert.True(SoundController.instance.brakeSource.isPlaying);
        input.brakeReleased();
        Assert.False(SoundController.instance.brakeSource.isPlaying);
    }

    [Fact]
    public void GasGainsLessInHigherGearsAndShiftsUpToSeventhWithAnRpmDrop()
    {
        StartGame();
        Place(car, -6.5f, 0f, 25f);
        // The needle angle at speed 25 is kept, so the end can show that the needle has moved at
        // 180.
        float speedNeedle = car.SpeedInstrument.localEulerAngles.z;
        Frames(15);
        // 15 frames are half a second; this first-gear gain is the yardstick for the second-gear
        // gain below.
        float firstGearGain = car.currentSpeed - 25f;
        Assert.Equal(1, car.lastGear);
        Place(car, -6.5f, 0f, 49f);
        float pitch = SoundController.instance.engineSource.pitch;
        Frames(5);
        Assert.Equal(2, car.lastGear);
        // From 49 the car must reach second gear within 5 frames, and the shift must lower the
        // engine pitch by more than 0.1.
        Assert.True(SoundController.instance.engineSource.pitch < pitch - 0.1f);
        Frames(30);
        float start = car.currentSpeed;
        Frames(15);
        // Half a second in second gear must add less than two thirds of the first-gear gain (gain
        // / 1.5).
        Assert.True(car.currentSpeed - start < firstGearGain / 1.5f);
        car.currentSpeed = 180f;
        Frames(6);
        // At 180 the car must reach seventh gear within 6 frames.
        Assert.Equal(7, car.lastGear);
        Assert.NotEqual(speedNeedle, car.SpeedInstrument.localEulerAngles.z);
    }

    [Fact]
    public void BrakingStopsAtBaseSpeedAndCoastingSlowsGently()
    {
        StartGame();
        DataController.instance.accelerationMode = AccelerationMode.MANUAL;
        Place(car, -6.5f, 0f, 45f);
        Frames(30);
        // With no gas in MANUAL mode, the car loses about 1.5 in one second of coasting: 45 →
        // 43.5.
        Assert.Equal(43.5f, car.currentSpeed, 1);
        input.brakePressed();
        Frames(30);
        input.brakeReleased();
        // A second of braking from about 43.5 ends exactly at 25, the speed the car does not brake
        // below.
        Assert.Equal(25f, car.currentSpeed);
    }

    [Fact]
    public void SteeringLeansAndMovesTheCarUntilTheRoadEdgeHitsBack()
    {
        StartGame();
        input.steerRightPressed(true);
        Frames(20);
        Assert.True(car.zRotationAngle > 0f);
        // 20 frames of right steering must both lean the car (positive z rotation) and move it
        // right past x = 0.2.
        Assert.True(car.transform.position.x > 0.2f);
        Place(car, 6.9f, car.transform.position.z, 60f);
        Frames(4);
        input.steerRightPressed(false);
        // From x 6.9 at 60, Place's frame plus four more stop the car exactly at x = 7, take more
        // than 10 off its speed and play HIT.
        Assert.Equal(7f, car.transform.position.x);
        Assert.True(car.currentSpeed < 50f);
        Assert.Contains("HIT", Engine.sounds);
    }

    [Fact]
    public void ScoreHighSpeedAndWrongLaneTimeGrowOnlyWhenEarned()
    {
        StartGame();
        Frames(10);
        // 10 frames at the starting speed earn no score.
        Assert.Equal(0f, GameController.score);
        Place(car, -3f, car.transform.position.z, 100f);
        // Place's frame plus 29 make 30 frames, one second at 100 at x = −3. That second counts as
        // high speed and as wrong lane, and it earns 20 to 40 points.
        Frames(29);
        Assert.InRange(GameController.score, 20f, 40f);
        Assert.Equal(1f, GameController.finalHighspeedDuration, 1);
        Assert.Equal(1f, GameController.finalWrongLaneDuration, 1);
        Place(car, 2f, car.transform.position.z, 100f);
        // Moving to x = 2 resets the running wrong-lane time within Place's one frame.
        Assert.Equal(0f, GameController.currentOppositeLaneDuration);
    }

    [Fact]
    public void TooSlowRealignsTheCarAndBlinksForASecond()
    {
        StartGame();
        Place(car, 3f, car.transform.position.z, 5f);
        // A speed of 5 sets BLINKING within Place's frame, puts the car back on x = 0 and sets its
        // speed to 25 or more.
        Assert.Equal(CarStatus.BLINKING, GameController.carStatus);
        Assert.Equal(0f, car.transform.position.x);
        Assert.True(car.currentSpeed >= 25f);
        bool blinked = false;
        for (int i = 0; i < 25; i++)
        {
            Frames(1);
            // The renderer must be off in at least one of these 25 frames.
            blinked |= !car.GetComponent<Renderer>().enabled;
        }
        Assert.True(blinked);
        Frames(8);
        // After 1 + 25 + 8 = 34 frames, about 1.1 s, the car is NORMAL and shown again.
        Assert.Equal(CarStatus.NORMAL, GameController.carStatus);
        Assert.True(car.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void AFastHitOnTrafficCrashes()
    {
        StartGame();
        AIController ai = Traffic(0, 0f, 80f);
        // Traffic car 0 sits 8 ahead at z 80, and the player is 0.5 to the side at speed 90; the
        // crash and each effect checked below must follow within 10 frames.
        Place(car, 0.5f, 72f, 90f);
        Frames(10);
        Assert.Equal(CarStatus.CRASHED, GameController.carStatus);
        Assert.True(GameOverController.isOpen);
        Assert.True(InGameController.instance.brokenGlassLeftGO.activeSelf);
        Assert.True(GameController.instance.crashParticle.isPlaying);
        Assert.Contains("CRASH", Engine.sounds);
        Assert.True(ai.isCrashed && ai.stopLightsGO.activeSelf);
    }

    [Fact]
    public void SlowHitsOnTrafficFromFrontSideAndBack()
    {
        StartGame();
        AIController ahead = Traffic(0, 0f, 77.5f);
        // At 45, with traffic 5.5 ahead, the hit plays HORN then HIT, in that order and nothing
        // else.
        Place(car, 0f, 72f, 45f);
        Frames(10);
        Assert.True(ahead.isCrashed);
        Assert.Equal(new[] { "HORN", "HIT" }, Engine.sounds);
        Frames(60);
        Assert.Equal(CarStatus.SMALL_HIT, GameController.carStatus);
        // 60 frames later the status is still SMALL_HIT, and the traffic car keeps a gap of 4.4 to
        // 4.8 ahead.
        Assert.InRange(ahead.transform.position.z - car.transform.position.z, 4.4f, 4.8f);
        Place(car, -6f, 72f, 45f);
        // One frame at x = −6 is enough to return to NORMAL.
        Assert.Equal(CarStatus.NORMAL, GameController.carStatus);

        AIController beside = Traffic(1, 4f, 160f);
        Place(car, 2f, 160f, 40f);
        // In a side hit, with the player at x 2 and traffic at x 4 on the same z, the traffic car
        // turns (yRotation 1) and within a second is pushed past x 4.5.
        Assert.Equal(1f, beside.yRotation);
        Assert.True(beside.isCrashed);
        Frames(30);
        Assert.True(beside.transform.position.x > 4.5f);

        AIController behind = Traffic(3, 4f, 420f);
        // Here the player is 4.5 ahead of traffic car 3 in its lane; the rear hit sets SMALL_HIT
        // and slows that car to 38 against the player's 40.
        Place(car, 4f, 424.5f, 40f);
        Assert.Equal(CarStatus.SMALL_HIT, GameController.carStatus);
        Assert.Equal(38f, behind.speed, 1);
        Assert.True(behind.isCrashed);
        float z = behind.transform.position.z;
        Frames(30);
        // In 30 frames, one second, a traffic car moves its speed times speedFactor: here 38 ×
        // speedFactor.
        Assert.Equal(z + 38f * car.speedFactor, behind.transform.position.z, 1);
    }

    [Fact]
    public void TheRoadIsLaidAheadAndRecycledBehindTheCamera()
    {
        StartGame();
        LevelController level = LevelController.instance;
        LevelTile last = level.activeTiles.Last();
        // At the start the laid road must reach at least 250 past the car.
        Assert.True(last.transform.position.z + last.tileLength >= car.transform.position.z + 250f);
        Place(car, 0f, 1000f, 30f);
        Frames(1);
        last = level.activeTiles.Last();
        // After a jump to z 1000 and two frames, the road reaches 1250. The first tile still ends
        // at or past the camera's near limit, and 5 to 10 tiles are active.
        Assert.True(last.transform.position.z + last.tileLength >= 1250f);
        Assert.True(level.activeTiles[0].transform.position.z + level.activeTiles[0].tileLength >= CameraController.instance.cameraNearLimit);
        Assert.InRange(level.activeTiles.Count, 5, 10);
    }

    [Fact]
    public void CKeyCyclesTheCameraWhichFollowsWithThatModesSettings()
    {
        StartGame();
        Press(KeyCode.C);
        // One press moves from TOP to HOOD within the press's own frame.
        Assert.Equal(CameraMode.HOOD, DataController.instance.cameraMode);
        Frames(1);
        Assert.Equal(1.2f, CameraController.instance.transform.position.y, 3);
        // In HOOD the camera sits at height 1.2 and 0.6 ahead of the car; the z check rounds to
        // whole units.
        Assert.Equal(car.transform.position.z + 0.6f, CameraController.instance.transform.position.z, 0);
        Press(KeyCode.C);
        Assert.Equal(CameraMode.BACK, DataController.instance.cameraMode);
        Press(KeyCode.C);
        PlayerPrefs.Reload();
        // The third press wraps from BACK to TOP; the check runs after PlayerPrefs.Reload, so it
        // needs TOP to be the value read after the saved prefs reload.
        Assert.Equal(CameraMode.TOP, DataController.instance.cameraMode);
    }

    [Fact]
    public void EscapePausesResumesClosesATutorialAndGoesHomeFromGameOver()
    {
        StartGame();
        Press(KeyCode.Escape);
        Assert.Equal(GameStatus.PAUSED, GameController.gameStatus);
        Assert.True(PauseController.isOpen);
        Assert.False(input.pauseButtonGO.activeSelf);
        // Pausing calls ShowAd with the tag custom1, which the SDK stub records as this text.
        Assert.Contains("ShowAd custom1", RiseSdk.Instance.calls);
        float z = car.transform.position.z;
        Frames(10);
        // Nothing moves while paused: the car's z is unchanged after 10 frames.
        Assert.Equal(z, car.transform.position.z);
        Press(KeyCode.Escape);
        Assert.False(PauseController.isOpen);
        // Resuming with a second Escape waits the same 92 frames as the start before the game is
        // INGAME again.
        Frames(92);
        Assert.Equal(GameStatus.INGAME, GameController.gameStatus);
        Assert.True(input.pauseButtonGO.activeSelf);

        // With a tutorial open, Escape closes it and does not pause.
        TutorialController.isOpen = true;
        Press(KeyCode.Escape);
        Assert.False(TutorialController.isOpen);
        Assert.Equal(GameStatus.INGAME, GameController.gameStatus);

        // On the game-over screen, Escape closes it and leaves for the menu.
        GameOverController.isOpen = true;
        Press(KeyCode.Escape);
        Assert.False(GameOverController.isOpen);
        AssertMenuIsBack();
    }

    private static void AssertMenuIsBack()
    {
        // The game's controller is gone right after the call, and one frame later the menu lists
        // citynight first.
        Assert.Null(GameController.instance);
        Frames(1);
        Assert.Equal("citynight", LevelMenuController.instance.LevelPanelList.Find("LevelItem0/Name").GetComponent<Text>().text);
    }

    [Fact]
    public void HomeFromPauseLoadsTheMenuSceneAtNormalSpeed()
    {
        StartGame();
        input.slowmotionClicked();
        input.pauseClicked();
        input.homeClicked();
        // Slow motion was on (time scale 0.5), so going home must set the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PauseController.isOpen);
        AssertMenuIsBack();
    }

    [Fact]
    public void TrafficDrivesAtItsSpeedBothWaysAndStopsWhilePaused()
    {
        StartGame();
        AIController ahead = Scenes.traffic[1];
        AIController oncoming = Scenes.traffic[2];
        float aheadZ = ahead.transform.position.z;
        float oncomingZ = oncoming.transform.position.z;
        Frames(30);
        // 30 frames are one second, in which a car moves speed × speedFactor: forward in z for the
        // car ahead, backward for the oncoming one.
        Assert.Equal(aheadZ + ahead.speed * car.speedFactor, ahead.transform.position.z, 1);
        Assert.Equal(oncomingZ - oncoming.speed * car.speedFactor, oncoming.transform.position.z, 1);
        input.pauseClicked();
        aheadZ = ahead.transform.position.z;
        Frames(10);
        // Pausing stops traffic at once: z is unchanged after 10 frames.
        Assert.Equal(aheadZ, ahead.transform.position.z);
    }

    [Fact]
    public void RestartPutsTheCarBackAndStartsAgain()
    {
        StartGame();
        Place(car, 0.5f, 72f, 90f);
        Frames(10);
        input.restartClicked();
        Assert.False(GameOverController.isOpen);
        Assert.Equal(CarStatus.NORMAL, GameController.carStatus);
        // Restart restores the starting values at once (STARTING, z 0, speed 25, score 0), and
        // like the first start it needs 92 frames to reach INGAME.
        Assert.Equal(GameStatus.STARTING, GameController.gameStatus);
        Assert.Equal(0f, car.transform.position.z);
        Assert.Equal(25f, car.currentSpeed);
        Assert.Equal(0f, GameController.score);
        Frames(92);
        Assert.Equal(GameStatus.INGAME, GameController.gameStatus);
    }

    [Fact]
    public void SlowMotionSlowsTimeWhileItsMeterEmpties()
    {
        StartGame();
        Press(KeyCode.Space);
        // Space does not start slow motion; only the button does, and it halves the time scale.
        Assert.Equal(1f, Time.timeScale);
        input.slowmotionClicked();
        Assert.Equal(0.5f, Time.timeScale);
        Frames(30);
        // After a second of frames, 4 s are left on the meter; the expected fill is 0.734 × 0.8 ≈
        // 0.587, compared to two decimals.
        Assert.Equal(4f, GameController.slowmotionTimeLeft, 1);
        Assert.Equal(0.734f * 0.8f, input.currentMapping.slowMotionFGImage.fillAmount, 2);
        Frames(121);
        // The 4 s left are gone within 121 more frames, about 4.03 s of frames even though time
        // runs at half speed. Once empty, the meter brings back normal time and takes the empty
        // colour.
        Assert.Equal(0f, GameController.slowmotionTimeLeft);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(input.slowMotionEmptyColor.r, input.currentMapping.slowMotionFGImage.color.r, 2);
    }

    [Fact]
    public void TheExtraTimeRoadTriggerStartsAndEndsIt()
    {
        StartGame();
        Place(car, 0f, 290f, 30f);
        // The extra-time trigger begins after z 290 and by z 310, and it ends by z 360; each Place
        // runs the frame the trigger needs.
        Assert.False(GameController.isOnExtraTimeRoad);
        Place(car, 0f, 310f, 30f);
        Assert.True(GameController.isOnExtraTimeRoad);
        Place(car, 0f, 360f, 30f);
        Assert.False(GameController.isOnExtraTimeRoad);
    }

    [Fact]
    public void TheCarTakesItsColourDecalPlateAndTyres()
    {
        StartGame();
        Material body = car.GetComponent<Renderer>().material;
        car.setColor(new CarColor { color = new Color(1f, 0f, 0f) });
        // Red has no green part, so the body material's green must be 0 after setColor.
        Assert.Equal(0f, body.color.g);
        car.setDecal(new CarDecal { folder = "1" });
        // Decal folder 1 switches the body to the decal shader with CarSelect's texture 1 as
        // _DecalTex; folder 0 goes back to the plain body shader.
        Assert.Same(car.bodyWithDecalShader, body.shader);
        Assert.Same(CarSelect.Instance.Decals_cartexture[1], body.GetTexture("_DecalTex"));
        car.setDecal(new CarDecal { folder = "0" });
        Assert.Same(car.bodyShader, body.shader);
        car.setPlate("RACE 1");
        Assert.Equal("RACE 1", PlateRenderer.instance.text);
        // The plate is both shown and saved for this car model.
        Assert.Equal("RACE 1", DataController.instance.getPlateForCar(car.model));
        car.setTires(new CarTire { folder = "1" });
        foreach (Transform container in car.tireContainers)
        {
            // Each container holds exactly one tyre, so a new set replaces the old one; the
            // lowpoly folder gives tire0.
            Assert.Equal(1, container.childCount);
            Assert.Equal("tire1(Clone)", container.GetChild(0).name);
        }
        car.setTires(new CarTire { folder = "lowpoly" });
        Assert.All(car.tireContainers, container => Assert.Equal("tire0(Clone)", container.GetChild(0).name));
    }

    [Fact]
    public void NightLightsAndDarkZonesSwitchLights()
    {
        StartGame();
        Assert.True(Scenes.nightLight.light.activeSelf);
        AIController inDark = Traffic(3, 4f, 420f);
        Frames(1);
        // Headlights follow position: on at z 420 and off at z 600, each after one frame.
        Assert.True(inDark.headLightsGO.activeSelf);
        inDark.transform.position = new Vector3(4f, 0f, 600f);
        Frames(1);
        Assert.False(inDark.headLightsGO.activeSelf);
        // The scene is emptied before a second start in the same test, as the harness does between
        // tests.
        Engine.LoadScene();
        StartGame("snow2");
        Assert.False(Scenes.nightLight.light.activeSelf);
    }
}
