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
