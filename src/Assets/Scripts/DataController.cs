/*
 * Keeps settings and progress in PlayerPrefs rather than in fields, so every getter reads the
 * stored value and every setter writes it at once. The control mode, acceleration mode and
 * sensitivity setters also raise static events for listeners; camera mode is saved without an
 * event. Enums are stored as ints, so an unset key reads as 0, the first member. Level load state
 * and scene version are static and keyed by level ID, so they work without an instance.
 */
using UnityEngine;

public class DataController : MonoBehaviour
{
    public delegate void controlChangedHandler();
    public delegate void accelerationChangedHandler();
    public delegate void sensitivityChangedHandler(float newSensitivity);

    public static event controlChangedHandler controlChanged;
    public static event accelerationChangedHandler accelerationChanged;
    public static event sensitivityChangedHandler sensitivityChanged;

    private static DataController _instance;

    public int coins
    {
        // An unset key reads as 0 coins.
        get { return PlayerPrefs.GetInt("coins"); }
    }

    public void removeCoins(int amount)
    {
        // Reads the current total and writes the difference; for example, 100 coins minus 30
        // stores 70.
        PlayerPrefs.SetInt("coins", coins - amount);
    }

    public void unlockLevel(string levelID)
    {
        PlayerPrefs.SetInt("unlocked_" + levelID, 1);
    }

    public int qualityLevel
    {
        // Defaults to 1 when the key is unset.
        get { return PlayerPrefs.GetInt("qualityLevel", 1); }
    }

    public ControlMode controlMode
    {
        get { return (ControlMode)PlayerPrefs.GetInt("controlMode"); }
        set
        {
            PlayerPrefs.SetInt("controlMode", (int)value);
            // The event fires after saving, so a handler that reads controlMode sees the new
            // value; the null check skips raising it when nobody has subscribed.
            if (controlChanged != null)
            {
                controlChanged();
            }
        }
    }

    public AccelerationMode accelerationMode
    {
        get { return (AccelerationMode)PlayerPrefs.GetInt("accelerationMode"); }
        set
        {
            PlayerPrefs.SetInt("accelerationMode", (int)value);
            if (accelerationChanged != null)
            {
                accelerationChanged();
            }
        }
    }

    public float sensitivity
    {
        // Defaults to 1 when the key is unset; the new value is passed to handlers directly.
        get { return PlayerPrefs.GetFloat("sensitivity", 1f); }
        set
        {
            PlayerPrefs.SetFloat("sensitivity", value);
            if (sensitivityChanged != null)
            {
                sensitivityChanged(value);
            }
        }
    }

    public CameraMode cameraMode
    {
        get { return (CameraMode)PlayerPrefs.GetInt("cameraMode"); }
        set { PlayerPrefs.SetInt("cameraMode", (int)value); }
    }

    public string getPlateForCar(string model)
    {
        return PlayerPrefs.GetString("plate_" + model);
    }

    public void setPlateForCar(string model, string plate)
    {
        PlayerPrefs.SetString("plate_" + model, plate);
    }

    public static ABLevelItemState GetLoadState(string levelID)
    {
        // An unset key reads as Error.
        return (ABLevelItemState)PlayerPrefs.GetInt("loadState_" + levelID, (int)ABLevelItemState.Error);
    }

    public static void SaveLoadState(string levelID, ABLevelItemState state)
    {
        PlayerPrefs.SetInt("loadState_" + levelID, (int)state);
    }

    public static string GetLoadSceneVersion(string levelID)
    {
        // An unset key reads as "error".
        return PlayerPrefs.GetString("sceneVersion_" + levelID, "error");
    }

    public static void SaveLoadSceneVersion(string levelID, string version)
    {
        PlayerPrefs.SetString("sceneVersion_" + levelID, version);
    }

    public static DataController instance
    {
        get
        {
            if (_instance == null)
            {
                // Searched for on first use and cached after that.
                _instance = FindObjectOfType<DataController>();
            }
            return _instance;
        }
    }
}
