/*
 * Shows the garage container by activating containerGO; callers reach the scene's one component
 * through instance, which is found on first use and cached.
 */
using UnityEngine;

public class GarageController : MonoBehaviour
{
    public GameObject containerGO;

    private static GarageController _instance;

    public void display()
    {
        containerGO.SetActive(true);
    }

    public static GarageController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GarageController>();
            }
            return _instance;
        }
    }
}
