/*
 * Holds the decal textures and tire prefabs, reached through a cached lookup on first use of
 * Instance; Scenes fills two of each.
 */
using UnityEngine;

public class CarSelect : MonoBehaviour
{
    public Texture[] Decals_cartexture;
    public GameObject[] Tiers_Prefab;

    private static CarSelect _instance;

    public static CarSelect Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CarSelect>();
            }
            return _instance;
        }
    }
}
