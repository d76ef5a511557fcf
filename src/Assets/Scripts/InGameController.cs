/*
 * Shows a broken-glass overlay on one side of the screen and runs a timed phase. The phase hides
 * both overlays, raises screenTimerBegan at once and raises screenTimerEnded after
 * screenTimerDuration seconds. The static events reach every subscriber, and instance finds the
 * scene's component lazily and caches it.
 */
using System.Collections;
using UnityEngine;

public class InGameController : MonoBehaviour
{
    public delegate void screenTimerBeganHandler();
    public delegate void screenTimerEndedHandler();

    public static event screenTimerBeganHandler screenTimerBegan;
    public static event screenTimerEndedHandler screenTimerEnded;

    public GameObject brokenGlassLeftGO;
    public GameObject brokenGlassRightGO;
    public float screenTimerDuration = 3f;

    private static InGameController _instance;

    public void displayBrokenGlass(bool left)
    {
        // true shows only the left overlay and false shows only the right, so one side is always
        // hidden after the call.
        brokenGlassLeftGO.SetActive(left);
        brokenGlassRightGO.SetActive(!left);
    }

    public void startScreenTimer()
    {
        brokenGlassLeftGO.SetActive(false);
        brokenGlassRightGO.SetActive(false);
        StartCoroutine(screenTimer());
    }

    private IEnumerator screenTimer()
    {
        if (screenTimerBegan != null)
        {
            screenTimerBegan();
        }
        yield return new WaitForSeconds(screenTimerDuration);
        if (screenTimerEnded != null)
        {
            screenTimerEnded();
        }
    }

    public static InGameController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InGameController>();
            }
            return _instance;
        }
    }
}
