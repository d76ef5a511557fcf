/*
 * Activates containerGO to show the mode-select container; instance finds the scene's component on
 * first use and caches it for later calls.
 */
using UnityEngine;

public class ModeSelectController : MonoBehaviour
{
    public GameObject containerGO;

    private static ModeSelectController _instance;

    public void display()
    {
        containerGO.SetActive(true);
    }

    public static ModeSelectController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ModeSelectController>();
            }
            return _instance;
        }
    }
}
