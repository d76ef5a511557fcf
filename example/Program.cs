/*
 * Turns lines of text into game input and prints the resulting state after each one. Main sets the
 * invariant culture, builds the menu, runs one frame and reports. Then, for each input line, it
 * echoes the line, hands the words to Run and, if Run accepts them, prints the screen with Show.
 * Both Run and Show split on inGame: menu commands and the menu report apply while no
 * GameController resolves, and game commands and the game report apply while one does. Sounds
 * gathered since the last report are printed once and then cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host: does the engine's part for the game's scripts. Builds the menu scene, reads one command a
// line from standard input, runs the stand-in engine's frames and prints what the screen would show.
public static class Program
{
    /// <summary>
    /// Each engine frame advances 1/30 s, so "frames 30" steps one second of game time.
    /// </summary>
    private const float FrameTime = 1f / 30f;

    /// <summary>
    /// The menu and game branches in Run and Show hinge only on whether GameController.instance
    /// resolves to an object.
    /// </summary>
    private static bool inGame
    {
        get { return GameController.instance != null; }
    }

    public static void Main()
    {
        // With the invariant culture, "0.5" parses and "{0:F1}" prints with a dot whatever the
        // machine locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.BuildMenu();
        // One frame runs before the first report, so the menu components built just above have
        // been ticked once when their state is printed.
        Engine.Frame(FrameTime);
        Show();
        string line;
        // ReadLine returns null at end of input, which ends the loop and the program.
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries drops repeated spaces, so "gas  on" still gives two words. A
            // blank line gives zero words.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Console.WriteLine("> " + line);
            // This is captured before the command runs, so a command that leaves the game, such as
            // "home", can be detected afterwards.
            bool wasInGame = inGame;
            try
            {
                // The length check short-circuits, so an empty line never reaches Run and never
                // indexes w[0].
                if (words.Length == 0 || !Run(words))
                {
                    Console.WriteLine("unknown command (the README lists them)");
                    // Skipping Show means rejected input prints no state.
                    continue;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is NullReferenceException)
            {
                // Only malformed commands reach this handler: a missing word, a non-numeric count,
                // an unknown enum name, or "place" with a traffic name that Find does not match
                // (null, then .transform). Any other exception ends the program.
                Console.WriteLine("bad command: " + e.Message);
                continue;
            }
            // Once the game scene is gone, one extra frame runs so the scene that replaced it is
            // updated before it is reported.
            if (wasInGame && !inGame)
                Engine.Frame(FrameTime);
            Show();
        }
    }

    private static float Number(string word)
    {
        // A bad number throws FormatException, which Main reports as a bad command.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static LevelItem Item(string index)
    {
        // int.Parse normalises the index, so "03" looks up the child "LevelItem3".
        return LevelMenuController.instance.LevelPanelList.Find("LevelItem" + int.Parse(index)).GetComponent<LevelItem>();
    }

    /// <summary>
    /// Run returns true when a command matched and ran, and false otherwise, which makes Main print
    /// "unknown command". Engine commands are tried first in either scene, then only the set for
    /// the current scene, so "gas" in the menu and "level" in the game are both unknown.
    /// </summary>
    private static bool Run(string[] w)
    {
        // These are read up front but used only by the game-scene commands below.
        InputController input = InputController.instance;
        CarController car = CarController.instance;
        // Only the exact word "on" counts as on, so "gas", "gas off" and "gas On" all release.
        bool on = w.Length > 1 && w[1] == "on";
        switch (w[0])
        {
            // A count of zero or less runs no frame at all.
            case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame(FrameTime); return true;
            case "platform": Engine.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), w[1]); return true;
            // The key is added and then one frame runs, so the press is seen during that frame.
            case "key": Engine.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Frame(FrameTime); return true;
            // "axis" and "tilt" only store a value; it takes effect on the next frame that runs.
            case "axis": Engine.axes[w[1]] = Number(w[2]); return true;
            case "tilt": Engine.acceleration = new Vector3(Number(w[1]), 0f, 0f); return true;
        }
        if (!inGame)
        {
            switch (w[0])
            {
                case "level": Item(w[1]).buttonLevelClicked(); return true;
                case "unlock": Item(w[1]).UnLockNewLevel(); return true;
                case "app": Item(w[1]).OnClickItem(); return true;
                case "back": LevelMenuController.instance.buttonBackClicked(); return true;
                case "scroll": LevelMenuController.instance.LevelPanelList.GetComponent<GridAndLoop>().Scroll(int.Parse(w[1])); return true;
                // The scene is swapped first, then the game objects are built and one frame runs
                // before the selected level is printed.
                case "play":
                    Engine.LoadScene();
                    Scenes.BuildGame();
                    Engine.Frame(FrameTime);
                    Console.WriteLine("game scene: " + ApplicationController.selectedLevel);
                    return true;
            }
            return false;
        }
        switch (w[0])
        {
            case "gas": if (on) input.gasPressed(); else input.gasReleased(); return true;
            case "brake": if (on) input.brakePressed(); else input.brakeReleased(); return true;
            case "left": input.steerLeftPressed(on); return true;
            case "right": input.steerRightPressed(on); return true;
            case "wheel": input.steerPressed(on); return true;
            // Only the horizontal drag delta is passed; y stays 0.
            case "drag": input.steerDragged(new PointerEventData { delta = new Vector2(Number(w[1]), 0f) }); return true;
            case "pause": input.pauseClicked(); return true;
            case "resume": input.resumeClicked(); return true;
            case "restart": input.restartClicked(); return true;
            case "home": input.homeClicked(); return true;
            case "slowmo": input.slowmotionClicked(); return true;
            case "camera": input.toggleCamera(); return true;
            // This opens the tutorial flag directly, without going through any controller.
            case "tutorial": TutorialController.isOpen = true; return true;
            // These three go through the DataController setters, which save the value and raise
            // its change event.
            case "control": DataController.instance.controlMode = (ControlMode)Enum.Parse(typeof(ControlMode), w[1]); return true;
            case "gasmode": DataController.instance.accelerationMode = (AccelerationMode)Enum.Parse(typeof(AccelerationMode), w[1]); return true;
            case "sensitivity": DataController.instance.sensitivity = Number(w[1]); return true;
            case "color": car.setColor(new CarColor { color = new Color(Number(w[1]), Number(w[2]), Number(w[3])) }); return true;
            case "decal": car.setDecal(new CarDecal { folder = w[1] }); return true;
            case "plate": car.setPlate(w[1]); return true;
            case "tires": car.setTires(new CarTire { folder = w[1] }); return true;
            // "Car" moves the player; any other name is looked up among the four traffic cars. The
            // height is always set to 0.
            case "place": (w[1] == "Car" ? car.transform : Scenes.traffic.Find(ai => ai.name == w[1]).transform).position = new Vector3(Number(w[2]), 0f, Number(w[3])); return true;
        }
        return false;
    }

    private static string Shown(GameObject go, string name)
    {
        // Returns " name" only for an object that exists and is active in the hierarchy, so an
        // inactive parent hides it too. Otherwise it returns an empty string, so the list reads
        // like "screens: levels".
        return go != null && go.activeInHierarchy ? " " + name : "";
    }

    private static void Show()
    {
        if (!inGame)
        {
            Console.WriteLine("coins " + DataController.instance.coins + " | selected " + ApplicationController.selectedLevel + " (" + ApplicationController.selectedLevelName + ")"
                + " | screens:" + Shown(LevelMenuController.instance.containerGO, "levels") + Shown(ModeSelectController.instance.containerGO, "modeselect")
                + Shown(GarageController.instance.containerGO, "garage") + Shown(SharedMenusController.instance.centerBGGO, "centerbg"));
            // The count of 8 matches the eight LevelItem children created by Scenes.BuildMenu.
            for (int i = 0; i < 8; i++)
            {
                LevelItem item = Item(i.ToString());
                string name = item.transform.Find("Name").GetComponent<Text>().text;
                // An item with an empty name shows "-" and no load state; it is marked locked
                // while its Download child is active.
                Console.WriteLine("  LevelItem" + i + " " + (string.IsNullOrEmpty(name) ? "-" : name) + (item.Download.activeSelf ? " [locked]" : "")
                    + (string.IsNullOrEmpty(name) ? "" : " " + DataController.GetLoadState(name)));
            }
        }
        else
        {
            CarController car = CarController.instance;
            // The rpm figure is worked back from the engine pitch. With pitch 1.5 and modifier 0
            // it gives (1.5 - 1 - 0) * 3000 = 1500.
            float rpm = (SoundController.instance.engineSource.pitch - 1f - car.cachedCarData.enginePitchModifier) * 3000f;
            LevelController level = LevelController.instance;
            // The tile range shows the z of the first and last active tile and is left out when no
            // tiles are active.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "speed {0:F1} gear {1} rpm {2:F0} score {3:F1} x {4:F2} z {5:F1} | car {6} game {7} | camera {8} | tiles {9}{10}",
                car.currentSpeed, car.lastGear, rpm, GameController.score, car.transform.position.x, car.transform.position.z,
                GameController.carStatus, GameController.gameStatus, DataController.instance.cameraMode, level.activeTiles.Count,
                level.activeTiles.Count > 0 ? string.Format(CultureInfo.InvariantCulture, " (z {0:F0}..{1:F0})", level.activeTiles[0].transform.position.z, level.activeTiles[level.activeTiles.Count - 1].transform.position.z) : ""));
            ControlModeMapping mapping = InputController.instance.currentMapping;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "control {0} {1} steer {2:F2} gas {3} brake {4} | highspeed {5:F1}s wronglane {6:F1}s | slowmo {7:F1}s fill {8:F2} timescale {9:F2}",
                InputController.instance.controlMode, InputController.instance.accelerationMode, InputController.steeringAngle, InputController.isGasPressed, InputController.isBrakePressed,
                GameController.finalHighspeedDuration, GameController.finalWrongLaneDuration, GameController.slowmotionTimeLeft, mapping.slowMotionFGImage.fillAmount, Time.timeScale));
            // Needle angles are local z rotations. The ?. operators print an empty field when the
            // shader or the decal texture is missing.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "needles speed {0:F1} gear {1:F1} wheel {2:F1} | look color ({3:F1},{4:F1},{5:F1}) shader {6} decal {7} plate {8} tires {9}",
                car.SpeedInstrument.localEulerAngles.z, car.GearInstrument.localEulerAngles.z, car.SteerWheel.localEulerAngles.z,
                car.GetComponent<Renderer>().material.color.r, car.GetComponent<Renderer>().material.color.g, car.GetComponent<Renderer>().material.color.b,
                car.GetComponent<Renderer>().material.shader?.name, car.GetComponent<Renderer>().material.GetTexture("_DecalTex")?.name, PlateRenderer.instance.text,
                string.Join(",", car.tires.Select(t => t.name))));
            Console.WriteLine("screens:" + Shown(InputController.instance.pauseButtonGO, "pausebutton") + (PauseController.isOpen ? " pause" : "") + (GameOverController.isOpen ? " gameover" : "")
                + (TutorialController.isOpen ? " tutorial" : "") + Shown(InGameController.instance.brokenGlassLeftGO, "glass-left") + Shown(InGameController.instance.brokenGlassRightGO, "glass-right")
                + (GameController.isOnExtraTimeRoad ? " extratime" : "") + Shown(Scenes.nightLight.light, "nightlight"));
            // Each traffic car is listed with its position, plus flags for crashed, stop lights,
            // headlights and a non-zero veer.
            Console.WriteLine("traffic:" + string.Concat(Scenes.traffic.Select(ai => string.Format(CultureInfo.InvariantCulture, " {0} x {1:F1} z {2:F1}", ai.name, ai.transform.position.x, ai.transform.position.z) + (ai.isCrashed ? " hit" : "")
                + (ai.stopLightsGO.activeSelf ? " stops" : "") + (ai.headLightsGO.activeSelf ? " headlights" : "") + (ai.yRotation != 0f ? " veer " + ai.yRotation : "") + ";")));
        }
        // The sounds list is cleared even when nothing is printed, so each report covers only its
        // own command and frames.
        if (Engine.sounds.Count > 0)
            Console.WriteLine("sounds: " + string.Join(", ", Engine.sounds));
        Engine.sounds.Clear();
    }
}
