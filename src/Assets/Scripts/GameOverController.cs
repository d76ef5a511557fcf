/*
 * Static isOpen marks the game-over screen as shown; Escape clears it.
 */
using UnityEngine;

public class GameOverController : MonoBehaviour
{
    public static bool isOpen;
}
