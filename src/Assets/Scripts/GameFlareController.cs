/*
 * An empty MonoBehaviour with no fields, methods or Unity messages.
 */
using UnityEngine;

public class GameFlareController : MonoBehaviour
{
}
