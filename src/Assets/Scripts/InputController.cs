/*
 * Turns driving and menu input into static flags and static events that other controllers read or
 * subscribe to. UI button handlers set the gas, brake and steer flags. Each frame, Update converts
 * the active control mode (input axes, accelerometer tilt, on-screen buttons or drag wheel) into
 * steeringAngle in -1..1, and in every mode except JOYSTICK it also rotates the steering wheel
 * transform. Start and DataController change events pick the ControlModeMapping that matches both
 * modes and make it currentMapping. The visibility handlers and the slow-motion meter then work
 * only through that mapping, and the meter's fill and color are recomputed every frame from
 * GameController's slow-motion time.
 */
using Prime31;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback types, one for each UI action, used by the static events below.
    /// </summary>
    public delegate void slowmotionPressedHandler();
    public delegate void pausePressedHandler();
    public delegate void highScoresPressedHandler();
    public delegate void settingsPressedHandler();
    public delegate void resumePressedHandler();
    public delegate void homePressedHandler();
    public delegate void restartPressedHandler();

    /// <summary>
    /// Static, so subscribers need no reference to this component. Each event is raised only when
    /// it is non-null, so a click with no subscriber does nothing beyond its sound.
    /// </summary>
    public static event slowmotionPressedHandler slowmotionPressed;
    public static event pausePressedHandler pausePressed;
    public static event highScoresPressedHandler highScoresPressed;
    public static event settingsPressedHandler settingsPressed;
    public static event resumePressedHandler resumePressed;
    public static event homePressedHandler homePressed;
    public static event restartPressedHandler restartPressed;

    public Transform carContainerTransform;
    public Transform carBodyTransform;

    public ControlMode controlMode;
    public AccelerationMode accelerationMode;

    public ControlModeMapping[] controlModeMappings;
    public ControlModeMapping currentMapping;
    public GameObject steeringWheelCameraGO;
    public Transform steeringWheelTransform;

    public GameObject pauseButtonGO;
    /// <summary>
    /// Gradient stops for the slow-motion meter: it blends from empty to half below 50% remaining
    /// and from half to full above it.
    /// </summary>
    public Color slowMotionFullColor = new Color(72, 157, 36);
    public Color slowMotionHalfColor = new Color(72, 157, 36);
    public Color slowMotionEmptyColor = new Color(72, 157, 36);

    /// <summary>
    /// Static, so the car and other scripts read input without a reference to this component.
    /// enableSelectedControlGameObject clears gas and brake on every layout change.
    /// </summary>
    public static bool isBrakePressed;
    public static bool isGasPressed;
    public static bool isSlowMotionActive;
    private static bool isSteerLeftPressed;
    private static bool isSteerPressed;
    private static bool isSteerRightPressed;
    /// <summary>
    /// Normalized steering from -1 (left) to 1 (right). The wheel model turns -20 degrees per unit
    /// around z.
    /// </summary>
    public static float steeringAngle;
    /// <summary>
    /// Scales accelerometer tilt and button steering speed. Start overwrites the initial value from
    /// DataController, and sensitivityChanged keeps it current.
    /// </summary>
    private float sensitivity = 0.05f;

    private static InputController _instance;

    private static float steeringStartPositionX;
    /// <summary>
    /// Brake button down: sets the flag, dims the mapping's brake sprite to 40% alpha when it has
    /// one, and starts the brake sound. brakeReleased undoes all three.
    /// </summary>
    public void brakePressed()
    {
        isBrakePressed = true;
        if (currentMapping.brakeSprite != null)
        {
            currentMapping.brakeSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
        }

        SoundController.instance.startBrakeSound();
    }

    public void brakeReleased()
    {
        isBrakePressed = false;
        if (currentMapping.brakeSprite != null)
        {
            currentMapping.brakeSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        SoundController.instance.stopBrakeSound();
    }

    /// <summary>
    /// Shared handler for the control and acceleration change events. Both modes are reread because
    /// the chosen mapping depends on the pair.
    /// </summary>
    private void controlOrAccelerationChanged()
    {
        controlMode = DataController.instance.controlMode;
        accelerationMode = DataController.instance.accelerationMode;

        enableSelectedControlGameObject();
    }

    /// <summary>
    /// Activates each mapping whose control and acceleration modes both match and deactivates the
    /// rest. If several match, the last one becomes currentMapping. If none match, currentMapping
    /// keeps its previous value.
    /// </summary>
    private void enableSelectedControlGameObject()
    {
        // Resets the pedals on every layout switch, so a pedal held in the old layout does not
        // carry over.
        isGasPressed = false;
        isBrakePressed = false;

        foreach (ControlModeMapping mapping in controlModeMappings)
        {
            // Caches the meter Image for every mapping, not just the selected one. Update reads it
            // from currentMapping every frame.
            mapping.slowMotionFGImage = mapping.slowMotionFGGO.GetComponent<Image>();
            if (controlMode == mapping.controlMode && accelerationMode == mapping.accelerationMode)
            {
                currentMapping = mapping;
                mapping.rootGO.SetActive(true);
            }
            else
            {
                mapping.rootGO.SetActive(false);
            }
        }

        if (controlMode == ControlMode.STEERING_WHEEL)
        {
            steeringWheelCameraGO.SetActive(false);
        }
        else
        {
            steeringWheelCameraGO.SetActive(false);
        }
    }

    public void gasPressed()
    {
        isGasPressed = true;
        // Unlike brakePressed there is no null check here, so every selectable mapping needs a
        // gasSprite.
        currentMapping.gasSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
    }

    public void gasReleased()
    {
        isGasPressed = false;
        currentMapping.gasSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public void highScoresClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        if (highScoresPressed != null)
        {
            highScoresPressed();
        }
    }

    public void homeClicked()
    {
        AsyncImageDownload.Instance.DelayShowAD();
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        if (homePressed != null)
        {
            homePressed();
        }
    }

    /// <summary>
    /// Removes exactly the six handlers that OnEnable adds, so the static events never call a
    /// disabled component.
    /// </summary>
    private void OnDisable()
    {
        DataController.controlChanged -= controlOrAccelerationChanged;
        DataController.accelerationChanged -= controlOrAccelerationChanged;
        DataController.sensitivityChanged -= sensitivityChanged;
        TutorialController.tutorialVisibilityChanged -= tutorialVisibilityChanged;
        InGameController.screenTimerBegan -= screenTimerBegan;
        InGameController.screenTimerEnded -= screenTimerEnded;
    }

    private void OnEnable()
    {
        DataController.controlChanged += controlOrAccelerationChanged;
        DataController.accelerationChanged += controlOrAccelerationChanged;
        DataController.sensitivityChanged += sensitivityChanged;
        TutorialController.tutorialVisibilityChanged += tutorialVisibilityChanged;
        InGameController.screenTimerBegan += screenTimerBegan;
        InGameController.screenTimerEnded += screenTimerEnded;
    }

    /// <summary>
    /// ShowAd runs on every call, even while the pause button is hidden. The pause itself happens
    /// only while the pause button is active, so repeated presses, Escape included, are ignored
    /// until something shows the button again.
    /// </summary>
    public void pauseClicked()
    {
        RiseSdk.Instance.ShowAd("custom1");
        if (pauseButtonGO.activeSelf == true)
        {
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            pauseButtonGO.SetActive(false);
            // The slow-motion meter and its click area are hidden together with the pause button
            // while paused.
            currentMapping.slowMotionBGGO.SetActive(false);
            currentMapping.slowMotionFGGO.SetActive(false);
            currentMapping.slowMotionClickArea.SetActive(false);

            if (pausePressed != null)
            {
                pausePressed();
            }
        }
    }
    public void restartClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        if (restartPressed != null)
        {
            restartPressed();
        }
    }

    public void resumeClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        if (resumePressed != null)
        {
            resumePressed();
        }

        if (controlMode != ControlMode.STEERING_WHEEL)
        {

        }
    }
    /// <summary>
    /// Hides pause and slow-motion controls while InGameController's screen timer runs.
    /// screenTimerEnded shows them all again, whatever the tutorial step.
    /// </summary>
    void screenTimerBegan()
    {
        pauseButtonGO.SetActive(false);
        currentMapping.slowMotionBGGO.SetActive(false);
        currentMapping.slowMotionFGGO.SetActive(false);
        currentMapping.slowMotionClickArea.SetActive(false);
    }

    void screenTimerEnded()
    {
        pauseButtonGO.SetActive(true);
        currentMapping.slowMotionBGGO.SetActive(true);
        currentMapping.slowMotionFGGO.SetActive(true);
        currentMapping.slowMotionClickArea.SetActive(true);
    }

    private void sensitivityChanged(float newSensitivity)
    {
        sensitivity = newSensitivity;
    }

    public void settingsClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        if (settingsPressed != null)
        {
            settingsPressed();
        }
    }

    /// <summary>
    /// Raises the event without a click sound, unlike the menu buttons.
    /// </summary>
    public void slowmotionClicked()
    {
        if (slowmotionPressed != null)
        {
            slowmotionPressed();
        }
    }

    /// <summary>
    /// Initial modes and sensitivity come from DataController. The steering wheel transform is
    /// taken from CarController and replaces any Inspector value; Update relies on it being set
    /// here first.
    /// </summary>
    void Start()
    {
        controlMode = DataController.instance.controlMode;
        accelerationMode = DataController.instance.accelerationMode;
        enableSelectedControlGameObject();
        sensitivity = DataController.instance.sensitivity;

        steeringWheelTransform = CarController.instance.SteerWheel;
    }

    /// <summary>
    /// Drag handler for the wheel control. Horizontal pointer movement is divided by screen width
    /// and multiplied by 20, so on a 1000 px wide screen a 25 px drag adds 0.5; the sum is clamped
    /// to -1..1.
    /// </summary>
    public void steerDragged(BaseEventData pData)
    {
        steeringAngle = Mathf.Clamp(steeringAngle + ((PointerEventData)pData).delta.x / Screen.width * 20, -1, 1);
    }

    /// <summary>
    /// Update reads the left and right flags only in BUTTONS mode.
    /// </summary>
    public void steerLeftPressed(bool isPressed)
    {
        isSteerLeftPressed = isPressed;
    }

    /// <summary>
    /// While this is true in STEERING_WHEEL mode, the dragged angle is held instead of easing back
    /// to center.
    /// </summary>
    public void steerPressed(bool isPressed)
    {
        isSteerPressed = isPressed;
    }

    public void steerRightPressed(bool isPressed)
    {
        isSteerRightPressed = isPressed;
    }

    /// <summary>
    /// Cycles TOP to HOOD to BACK and back to TOP. Any other mode also goes to TOP.
    /// </summary>
    public void toggleCamera()
    {
        if (DataController.instance.cameraMode == CameraMode.TOP)
        {
            DataController.instance.cameraMode = CameraMode.HOOD;
        }
        else if (DataController.instance.cameraMode == CameraMode.HOOD)
        {
            DataController.instance.cameraMode = CameraMode.BACK;
        }
        else
        {
            DataController.instance.cameraMode = CameraMode.TOP;
        }
    }

    /// <summary>
    /// BEGIN shows both pause and slow-motion controls. SLOWMOTION only hides pause and leaves the
    /// meter as it was. Every other step hides pause but shows the meter.
    /// </summary>
    private void tutorialVisibilityChanged(TutorialStep step)
    {
        if (step == TutorialStep.BEGIN)
        {
            pauseButtonGO.SetActive(true);
            currentMapping.slowMotionBGGO.SetActive(true);
            currentMapping.slowMotionFGGO.SetActive(true);
            currentMapping.slowMotionClickArea.SetActive(true);
        }

        else if (step == TutorialStep.SLOWMOTION)
        {
            pauseButtonGO.SetActive(false);
            return;
        }

        else
        {
            pauseButtonGO.SetActive(false);
            currentMapping.slowMotionBGGO.SetActive(true);
            currentMapping.slowMotionFGGO.SetActive(true);
            currentMapping.slowMotionClickArea.SetActive(true);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            toggleCamera();
        }

        // Escape acts as a back key in priority order: close the open tutorial, else go home from
        // game over, else resume from pause, else pause.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (TutorialController.isOpen == true)
            {
                TutorialController.closeActiveTutorial();
            }
            else if (GameOverController.isOpen == true)
            {
                homeClicked();
            }
            else if (PauseController.isOpen == true)
            {
                resumeClicked();
            }
            else
            {
                pauseClicked();
            }
        }

        if (controlMode == ControlMode.JOYSTICK)
        {
            // The Horizontal axis is already in -1..1 and is used as is. This mode never rotates
            // the steering wheel.
            steeringAngle = Input.GetAxis("Horizontal");

            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (slowmotionPressed != null)
                {
                    slowmotionPressed();
                }
            }

            // AUTO keeps gas on, otherwise positive Vertical means gas. Brake follows negative
            // Vertical in both cases, so under AUTO gas and brake can both be true.
            if (accelerationMode == AccelerationMode.AUTO)
            {
                isGasPressed = true;
            }
            else if (Input.GetAxis("Vertical") > 0)
            {
                isGasPressed = true;
            }
            else
            {
                isGasPressed = false;
            }

            if (Input.GetAxis("Vertical") < 0)
            {
                isBrakePressed = true;
            }
            else
            {
                isBrakePressed = false;
            }
        }
        else if (controlMode == ControlMode.ACCELEROMETER)
        {
            //accelerometer is the left/right value affected by the tilt ( = acceleration on the x axis) * the sensitivity value;
            steeringAngle = Mathf.Clamp(Input.acceleration.x * sensitivity, -1, 1);

            // In the touch modes AUTO only forces gas on and nothing here clears it. In manual
            // acceleration, gas comes from the on-screen buttons.
            if (accelerationMode == AccelerationMode.AUTO)
            {
                isGasPressed = true;
            }

            // Dead zone for the wheel model only: within ±0.25 the wheel is drawn centered, but
            // steeringAngle keeps the small value. Beyond it, an angle of 0.5 gives z = -10.
            if (steeringAngle > -0.25f && steeringAngle < 0.25f)
            {
                steeringWheelTransform.localEulerAngles = new Vector3(24.971f, 0, 0);
            }
            else
            {
                steeringWheelTransform.localEulerAngles = new Vector3(24.971f, 0, -20 * steeringAngle);
            }
        }
        else if (controlMode == ControlMode.BUTTONS)
        {
            if (isSteerLeftPressed)
            {
                // Held buttons move the angle toward full lock at 2*sensitivity per second, so
                // sensitivity 0.5 takes one second from 0 to -1. Left wins when both are held. On
                // release the angle returns to 0 at 20 per second, so full lock is gone in 0.05 s.
                steeringAngle = Mathf.MoveTowards(steeringAngle, -1.0f, 2 * sensitivity * Time.deltaTime);
            }
            else if (isSteerRightPressed)
            {
                steeringAngle = Mathf.MoveTowards(steeringAngle, 1.0f, 2 * sensitivity * Time.deltaTime);
            }
            else
            {
                steeringAngle = Mathf.MoveTowards(steeringAngle, 0, 20 * Time.deltaTime);
            }

            if (accelerationMode == AccelerationMode.AUTO)
            {
                isGasPressed = true;
            }

            steeringWheelTransform.localEulerAngles = new Vector3(24.971f, 0, -20 * steeringAngle);
        }
        else if (controlMode == ControlMode.STEERING_WHEEL)
        {
            // steerDragged sets the angle. When the wheel is not held, the angle recenters at 5
            // per second, so full lock returns to 0 in 0.2 s.
            if (isSteerPressed == false)
            {
                steeringAngle = Mathf.MoveTowards(steeringAngle, 0, 5 * Time.deltaTime);
            }
            
            steeringWheelTransform.localEulerAngles = new Vector3(24.971f, 0, -20 * steeringAngle);

            if (accelerationMode == AccelerationMode.AUTO)
            {
                isGasPressed = true;
            }
        }

        // The meter update is skipped when the mapping has no Image. Full time gives a fill of
        // 0.734, and half the time left gives 0.367.
        if (currentMapping.slowMotionFGImage == null) {
            return;
        }
        currentMapping.slowMotionFGImage.fillAmount = (0.734f * GameController.slowmotionTimeLeft / GameController.slowmotionTotalTime);

        // The blend is split at 50%: below it, ratio*2 maps 0..0.5 to empty..half; above it,
        // ratio*2-1 maps 0.5..1 to half..full. For example, 75% left gives t = 0.5 between half
        // and full.
        if(GameController.slowmotionTimeLeft / GameController.slowmotionTotalTime < 0.5f)
        {
            currentMapping.slowMotionFGImage.color = Color.Lerp(slowMotionEmptyColor, slowMotionHalfColor, GameController.slowmotionTimeLeft / GameController.slowmotionTotalTime * 2);
        }
        else
        {
            currentMapping.slowMotionFGImage.color = Color.Lerp(slowMotionHalfColor, slowMotionFullColor, (GameController.slowmotionTimeLeft * 2) / GameController.slowmotionTotalTime - 1);
        }
    }

    /// <summary>
    /// Found with FindObjectOfType on first access and cached. A destroyed cached object compares
    /// equal to null in Unity, so it is looked up again.
    /// </summary>
    public static InputController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InputController>();
            }

            return _instance;
        }
    }
}
