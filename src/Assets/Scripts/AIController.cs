/*
 * Moves one traffic car each frame unless the game is paused. It eases its heading toward
 * yRotation × 20 degrees and moves along it at speed, reversed for oncoming cars, scaled by the
 * player car's speedFactor. Lights are toggled by activating their objects.
 */
using UnityEngine;

public class AIController : MonoBehaviour
{
    public float speed;
    public bool isSameDirection = true;
    public bool isCrashed;
    public float yRotation;
    public float halfLength;
    public AudioType hornType = AudioType.HORN;
    public GameObject stopLightsGO;
    public GameObject headLightsGO;

    [HideInInspector]
    public Transform aiTransform;

    void Awake()
    {
        aiTransform = transform;
    }

    void Update()
    {
        if (GameController.gameStatus == GameStatus.PAUSED)
        {
            return;
        }
        // With t = deltaTime, each frame covers only a small share of the remaining turn;
        // yRotation 1 aims at 20°.
        aiTransform.rotation = Quaternion.Slerp(aiTransform.rotation, Quaternion.Euler(0f, yRotation * 20f, 0f), Time.deltaTime);
        aiTransform.Translate(aiTransform.rotation * new Vector3(0f, 0f, isSameDirection ? speed : -speed) * Time.deltaTime * CarController.instance.speedFactor, Space.World);
    }

    public void switchStops(bool on)
    {
        stopLightsGO.SetActive(on);
    }

    public void enterDarkZone()
    {
        headLightsGO.SetActive(true);
    }

    public void enterLightZone()
    {
        headLightsGO.SetActive(false);
    }
}
