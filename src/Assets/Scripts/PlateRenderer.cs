/*
 * Keeps a text string that changeText replaces; instance finds the scene's component on first use
 * and caches it.
 */
using UnityEngine;

public class PlateRenderer : MonoBehaviour
{
    public string text;

    private static PlateRenderer _instance;

    public void changeText(string newText)
    {
        text = newText;
    }

    public static PlateRenderer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlateRenderer>();
            }
            return _instance;
        }
    }
}
