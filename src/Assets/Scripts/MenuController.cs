/*
 * Holds one static MenuState, shared by every instance and caller.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public static MenuState menuState;
}
