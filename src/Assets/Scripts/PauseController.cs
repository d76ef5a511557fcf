/*
 * Holds a single static isOpen flag that any code can read or set.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
    public static bool isOpen;
}
