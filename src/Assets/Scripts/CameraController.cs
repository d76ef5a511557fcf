/*
 * Places the camera each frame at the player car's x and z, plus the height and z offset of the
 * settings chosen by the saved camera mode. It adds random x and y jitter while a shake lasts.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public CameraSettings[] cameraSettings;
    public float shakeDuration = 0.3f;

    private float shakeAmount;
    private float shakeTimeLeft;
    private static CameraController _instance;

    public CameraSettings currentCameraSettings
    {
        // The camera mode's int value indexes the array, so it needs one entry per CameraMode.
        get { return cameraSettings[(int)DataController.instance.cameraMode]; }
    }

    public float cameraNearLimit
    {
        get { return transform.position.z; }
    }

    public void shakeCamera(float speed)
    {
        // Shake strength scales with speed: at 100 it is ±0.5 for shakeDuration seconds, 0.3 by
        // default.
        shakeAmount = speed * 0.005f;
        shakeTimeLeft = shakeDuration;
    }

    void Update()
    {
        Vector3 shake = Vector3.zero;
        if (shakeTimeLeft > 0f)
        {
            shakeTimeLeft -= Time.deltaTime;
            shake = new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
        }
        Vector3 carPosition = CarController.instance.transform.position;
        transform.position = new Vector3(carPosition.x, currentCameraSettings.offsetY, carPosition.z + currentCameraSettings.offsetZ) + shake;
    }

    public static CameraController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CameraController>();
            }
            return _instance;
        }
    }
}
