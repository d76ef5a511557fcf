/*
 * Runs the game's state in static fields shared with other scripts. carReady resets the run and
 * starts the screen timer, and that timer's end event moves gameStatus from STARTING to INGAME.
 * Pause, resume, restart, slow-motion and home arrive as InputController events, which are
 * subscribed in OnEnable and removed in OnDisable so a disabled controller stops reacting. Slow
 * motion is a flag on InputController plus Time.timeScale, and Update drains its budget in
 * unscaled time. A crash sets CRASHED, ends slow motion and opens the game-over screen.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static CarStatus carStatus;
    public static GameStatus gameStatus;
    public static float score;
    public static float currentOppositeLaneDuration;
    public static float finalWrongLaneDuration;
    public static float finalHighspeedDuration;
    public static float slowmotionTotalTime = 5f;
    public static float slowmotionTimeLeft = 5f;
    public static bool isOnExtraTimeRoad;

    public ParticleSystem crashParticle;
    public float slowmotionTimeScale = 0.5f;

    private static GameController _instance;

    void Awake()
    {
        // Marks the menu state as in-game as soon as this controller wakes.
        MenuController.menuState = MenuState.INGAME;
    }

    void OnEnable()
    {
        InputController.pausePressed += pausePressed;
        InputController.resumePressed += resumePressed;
        InputController.restartPressed += restartPressed;
        InputController.slowmotionPressed += slowmotionPressed;
        InputController.homePressed += homePressed;
        InGameController.screenTimerEnded += screenTimerEnded;
    }

    void OnDisable()
    {
        InputController.pausePressed -= pausePressed;
        InputController.resumePressed -= resumePressed;
        InputController.restartPressed -= restartPressed;
        InputController.slowmotionPressed -= slowmotionPressed;
        InputController.homePressed -= homePressed;
        InGameController.screenTimerEnded -= screenTimerEnded;
    }

    /// <summary>
    /// Resets all per-run values and returns the slow-motion budget to its full 5 s.
    /// </summary>
    public void carReady()
    {
        carStatus = CarStatus.NORMAL;
        gameStatus = GameStatus.STARTING;
        score = 0f;
        currentOppositeLaneDuration = 0f;
        finalWrongLaneDuration = 0f;
        finalHighspeedDuration = 0f;
        slowmotionTimeLeft = slowmotionTotalTime;
        // Always turns slow motion off here, so each start runs at timeScale 1.
        setSlowmotion(false);
        InGameController.instance.startScreenTimer();
    }

    void screenTimerEnded()
    {
        gameStatus = GameStatus.INGAME;
    }

    public void playerMadeCrash()
    {
        carStatus = CarStatus.CRASHED;
        setSlowmotion(false);
        GameOverController.isOpen = true;
    }

    public void playCrashParticleAtPos(Vector3 pos)
    {
        crashParticle.transform.position = pos;
        crashParticle.Play();
    }

    public static void extraTimeRoadStarted()
    {
        isOnExtraTimeRoad = true;
    }

    public static void extraTimeRoadEnded()
    {
        isOnExtraTimeRoad = false;
    }

    void pausePressed()
    {
        gameStatus = GameStatus.PAUSED;
        PauseController.isOpen = true;
    }

    void resumePressed()
    {
        PauseController.isOpen = false;
        // gameStatus stays PAUSED here, and AI cars stay frozen, until the timer's end event sets
        // INGAME.
        InGameController.instance.startScreenTimer();
    }

    void restartPressed()
    {
        PauseController.isOpen = false;
        GameOverController.isOpen = false;
        // The car and level are reset before carReady, which then zeroes the score and restarts
        // the timer.
        CarController.instance.resetCar();
        LevelController.instance.resetLevel();
        carReady();
    }

    void slowmotionPressed()
    {
        if (gameStatus == GameStatus.INGAME && carStatus != CarStatus.CRASHED)
        {
            // Slow motion toggles: it turns off if active, and turns on only while time is left.
            // Outside INGAME, or after a crash, the press does nothing.
            setSlowmotion(!InputController.isSlowMotionActive && slowmotionTimeLeft > 0f);
        }
    }

    void homePressed()
    {
        // timeScale goes back to 1 before the menu loads, so the menu does not run slowed.
        setSlowmotion(false);
        PauseController.isOpen = false;
        GameOverController.isOpen = false;
        Application.LoadLevel("Menu");
    }

    void setSlowmotion(bool active)
    {
        InputController.isSlowMotionActive = active;
        Time.timeScale = active ? slowmotionTimeScale : 1f;
    }

    void Update()
    {
        if (InputController.isSlowMotionActive && gameStatus == GameStatus.INGAME)
        {
            // Dividing by timeScale counts real time. At scale 0.5 a 1/30 s frame gives deltaTime
            // 1/60, which divided by 0.5 gives 1/30, so the 5 s budget lasts 150 frames. Mathf.Max
            // keeps the value at exactly 0, so the check below matches.
            slowmotionTimeLeft = Mathf.Max(0f, slowmotionTimeLeft - Time.deltaTime / Time.timeScale);
            if (slowmotionTimeLeft == 0f)
            {
                setSlowmotion(false);
            }
        }
    }

    public static GameController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }
}
