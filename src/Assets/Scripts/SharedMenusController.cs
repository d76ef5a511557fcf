/*
 * Shows and hides a shared center background object and carries a signInActive flag for other
 * code; instance finds the scene's component on first use and caches it.
 */
using UnityEngine;

public class SharedMenusController : MonoBehaviour
{
    public GameObject centerBGGO;
    public bool signInActive;

    private static SharedMenusController _instance;

    public void displayCenterBG()
    {
        centerBGGO.SetActive(true);
    }

    public void hideCenterBG()
    {
        centerBGGO.SetActive(false);
    }

    public static SharedMenusController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SharedMenusController>();
            }
            return _instance;
        }
    }
}
