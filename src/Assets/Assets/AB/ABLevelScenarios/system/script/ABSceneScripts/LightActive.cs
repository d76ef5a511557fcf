/*
 * At Awake, turns on the assigned light only when the selected level equals "citynight" exactly
 * and GarageController.instance is null.
 */
using UnityEngine;

public class LightActive : MonoBehaviour
{

    public GameObject light;

    // Use this for initialization
    void Awake()
    {
        if (ApplicationController.selectedLevel.Equals("citynight") && GarageController.instance == null)
        {
            light.SetActive(true);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
