/*
 * Holds a LevelData list and an ExtraSceneNum integer for other code, reached through Instance,
 * which finds the scene's component once and caches it.
 */
using System.Collections.Generic;
using UnityEngine;

public class newAbCarMag : MonoBehaviour
{
    public List<LevelData> levels = new List<LevelData>();
    public int ExtraSceneNum;

    private static newAbCarMag _instance;

    public static newAbCarMag Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<newAbCarMag>();
            }
            return _instance;
        }
    }
}
