/*
 * Keeps a static isOpen flag; closeActiveTutorial clears it and, when anyone is subscribed, raises
 * tutorialVisibilityChanged with TutorialStep.BEGIN.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public delegate void tutorialVisibilityChangedHandler(TutorialStep step);

    public static event tutorialVisibilityChangedHandler tutorialVisibilityChanged;

    public static bool isOpen;

    public static void closeActiveTutorial()
    {
        isOpen = false;
        if (tutorialVisibilityChanged != null)
        {
            tutorialVisibilityChanged(TutorialStep.BEGIN);
        }
    }
}
