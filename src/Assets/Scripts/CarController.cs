/*
 * Drives the player's car in a Unity scene. Each frame, Update reads InputController and changes
 * currentSpeed through braking, acceleration scaled by gear, and a constant drag. It shifts gears
 * at fixed speed thresholds, tilts and moves the car transform, clamps it to the road, and updates
 * engine pitch, score counters and the dashboard needles. The trigger callbacks use the collider's
 * layer to pick out AI cars and route each contact to an Enter, Stay or Exit handler; these change
 * speed, set GameController.carStatus and mark the AI car as crashed. Start calls prepareForGame,
 * which must run before Update, because it caches the layer ids, the transform, SoundController
 * and the renderers that the later code reads.
 */
using UnityEngine;
using System.Collections;
using System;

public class CarController : MonoBehaviour
{
    /// <summary>
    /// Built lazily on first read from the CarData looked up by model, then kept; changing model
    /// afterwards does not rebuild it.
    /// </summary>
    public CachedCarData cachedCarData
    {
        get
        {
            if (_cachedCarData == null)
            {
                CarData carData = ApplicationController.getCarWithModel(model);
                _cachedCarData = new CachedCarData(carData);
            }
            return _cachedCarData;
        }
    }

    /// <summary>
    /// A second lazy lookup by model, cached apart from cachedCarData; Update reads the cached
    /// wrapper, while setup and reset code read this one.
    /// </summary>
    public CarData carData
    {
        get
        {
            if (_carData == null)
            {
                _carData = ApplicationController.getCarWithModel(model);
            }
            return _carData;
        }
    }

    /// <summary>
    /// Resolved once by searching the scene for the first CarController; Start compares against it,
    /// so only that one component prepares for a game.
    /// </summary>
    public static CarController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<CarController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Nothing is stored on the car: reads and writes go to DataController, keyed by model.
    /// </summary>
    public string plate
    {
        get
        {
            return DataController.instance.getPlateForCar(model);
        }
        set
        {
            DataController.instance.setPlateForCar(model, value);
        }
    }

    /// <summary>
    /// The car's footprint on the ground plane (x, z), matching the box drawn in
    /// OnDrawGizmosSelected. Example: x = 2, halfWidth = 1, offset 0 gives a rect starting at x 1
    /// with width 2.
    /// </summary>
    public Rect rect
    {
        get
        {
            return new Rect(carTransform.position.x - halfWidth + HalfWidthoffset, carTransform.position.z - halfLength + HalfLengthoffset, halfWidth * 2f, halfLength * 2f);
        }
    }

    public void Awake()
    {
        // Caches the id of the "_On" shader property in stopsFloatID.
        stopsFloatID = Shader.PropertyToID("_On");
    }

    /// <summary>
    /// Handles the first contact with one of an AI car's side colliders. It acts only while
    /// carStatus is NORMAL and the game is INGAME, so blinking, crashed or small-hit states ignore
    /// new contacts. The outcome depends on travel direction and on how much faster the player is
    /// going.
    /// </summary>
    public void AIColliderEnter(CollisionType collisionType, AIController aiController)
    {
        float enemySpeed = aiController.speed;
        // Positive when the player is faster. Example: player at 120 and AI at 80 gives 40, which
        // reaches the full-crash threshold of 35.
        float speedDifference = currentSpeed - enemySpeed;
        bool isSameDirection = aiController.isSameDirection;

        if (GameController.carStatus == CarStatus.NORMAL && GameController.gameStatus == GameStatus.INGAME)
        {
            // Because && binds tighter than ||, any contact with an oncoming car is a full crash,
            // even one already crashed; a same-direction car causes one only when the difference
            // is 35 or more and it is not yet crashed.
            if (!isSameDirection || speedDifference >= 35f && !aiController.isCrashed)
            {
                // Full crash: GameController is told, the camera shakes with the current speed,
                // and broken glass is shown with true when the AI car is at a smaller x than the
                // player.
                GameController.instance.playerMadeCrash();
                CameraController.instance.shakeCamera(currentSpeed);

                if (aiController.aiTransform.position.x < carTransform.position.x)
                {
                    InGameController.instance.displayBrokenGlass(true);
                }
                else
                {
                    InGameController.instance.displayBrokenGlass(false);
                }

                // The particle spawns at the touched side, offset by halfWidth, or offset forward
                // by halfLength for both FRONT and BACK contacts.
                if (collisionType == CollisionType.RIGHT)
                    GameController.instance.playCrashParticleAtPos(transform.position + (halfWidth * Vector3.right));
                else if (collisionType == CollisionType.LEFT)
                    GameController.instance.playCrashParticleAtPos(transform.position - (halfWidth * Vector3.right));
                else
                    GameController.instance.playCrashParticleAtPos(transform.position + (halfLength * Vector3.forward));

                this.soundController.playFromPool(AudioType.CRASH);
                // The player takes on the AI car's speed, negated for an oncoming car. Example: an
                // oncoming car at 60 sets currentSpeed to -60, and the crashed branch of Update
                // then moves the car backwards.
                currentSpeed = (!aiController.isSameDirection) ? (-enemySpeed) : (enemySpeed);
                this.soundController.fadeOutCarEngineVolume();

                aiController.isCrashed = true;
                aiController.switchStops(true);

                return;
            }

            // Reaching here means the car travels the same way and either the difference is below
            // 35 or the AI car is already crashed; every branch below needs the difference below
            // 35, so a fast hit on an already crashed car does nothing.
            if (speedDifference < 35f && collisionType == CollisionType.RIGHT)
            {
                // A side scrape knocks the AI car only once: it is flagged crashed, turned with
                // yRotation +1 here or -1 in the LEFT case, and horn and hit sounds play.
                // Continued rubbing is handled by AIColliderStay.
                if (!aiController.isCrashed)
                {
                    CameraController.instance.shakeCamera(this.currentSpeed);
                    aiController.isCrashed = true;
                    aiController.yRotation = 1f;
                    aiController.switchStops(true);
                    this.soundController.playFromPool(aiController.hornType);
                    this.soundController.playFromPool(AudioType.HIT);
                }

                return;
            }
            if (speedDifference < 35f && collisionType == CollisionType.LEFT)
            {
                if (!aiController.isCrashed)
                {
                    CameraController.instance.shakeCamera(currentSpeed);
                    aiController.isCrashed = true;
                    aiController.yRotation = -1f;
                    aiController.switchStops(true);
                    soundController.playFromPool(aiController.hornType);
                    soundController.playFromPool(AudioType.HIT);
                }

                return;
            }
            // FRONT means the player ran into the AI car's back collider. SMALL_HIT is set here
            // and cleared by AIColliderExit. The player's z is clamped so its front stops at the
            // AI car's rear: z is at most ai.z - ai.halfLength - halfLength.
            if (speedDifference < 35f && collisionType == CollisionType.FRONT)
            {
                GameController.carStatus = CarStatus.SMALL_HIT;
                Vector3 position = this.carTransform.position;
                position.z = Mathf.Min(position.z, aiController.aiTransform.position.z - aiController.halfLength - this.halfLength);
                this.carTransform.position = position;

                if (!aiController.isCrashed)
                {
                    // Bounces the player below the AI car's speed by half the closing speed, never
                    // above its current speed and never below 0. Example: player at 100, AI at 80
                    // gives 80 - 10 = 70.
                    this.currentSpeed = Mathf.Max(0f, Mathf.Min(this.currentSpeed, aiController.speed - (this.currentSpeed - aiController.speed) * 0.5f));
                    CameraController.instance.shakeCamera(this.currentSpeed);

                    this.soundController.playFromPool(aiController.hornType);
                    this.soundController.playFromPool(AudioType.HIT);

                    aiController.isCrashed = true;
                    aiController.switchStops(true);

                    // Chooses the AI car's turn from the lateral offset: the player more than 5 to
                    // its right gives yRotation 1, within ±5 gives 0, and more than 5 to its left
                    // gives -1.
                    float xDistance = this.carTransform.position.x - aiController.transform.position.x;

                    if (xDistance > 5f)
                    {
                        aiController.yRotation = 1f;
                        return;
                    }
                    if (xDistance >= -5f)
                    {
                        aiController.yRotation = 0f;
                        return;
                    }

                    aiController.yRotation = -1f;
                }

                return;
            }
            // BACK means an AI car's front collider touched the player from behind. The AI car is
            // slowed to 2 below the player's speed (not below 0) so it falls back, and it turns
            // using a narrower ±1 lateral window.
            if (speedDifference < 35f && collisionType == CollisionType.BACK)
            {
                GameController.carStatus = CarStatus.SMALL_HIT;

                if (!aiController.isCrashed)
                {
                    CameraController.instance.shakeCamera(this.currentSpeed);
                    this.soundController.playFromPool(aiController.hornType);
                    this.soundController.playFromPool(AudioType.HIT);
                    aiController.speed = Mathf.Max(0f, this.currentSpeed - 2f);
                    aiController.isCrashed = true;
                    aiController.switchStops(true);

                    float xDistance = this.carTransform.position.x - aiController.transform.position.x;
                    if (xDistance > 1f)
                    {
                        aiController.yRotation = 1f;
                        return;
                    }
                    if (xDistance < -1f)
                    {
                        aiController.yRotation = -1f;
                        return;
                    }

                    aiController.yRotation = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Restores the normal strafe speed that the side-hit handlers change to 120 or 5. Only
    /// SMALL_HIT drops back to NORMAL; CRASHED and BLINKING are left as they are.
    /// </summary>
    public void AIColliderExit()
    {
        currentStrafeSpeed = carData.upgradedHandling;
        if (GameController.carStatus == CarStatus.SMALL_HIT)
        {
            GameController.carStatus = CarStatus.NORMAL;
        }
    }

    /// <summary>
    /// Runs on every physics step while a contact lasts. Side contacts are handled whatever the
    /// game or car status.
    /// </summary>
    public void AIColliderStay(CollisionType collisionType, AIController aiController)
    {
        if (collisionType == CollisionType.RIGHT)
        {
            this.handleRightSideHit();
            return;
        }
        if (collisionType == CollisionType.LEFT)
        {
            this.handleLeftSideHit();
            return;
        }
        if (collisionType == CollisionType.FRONT && GameController.gameStatus == GameStatus.INGAME && GameController.carStatus != CarStatus.CRASHED && GameController.carStatus != CarStatus.BLINKING)
        {
            // While touching a car ahead, speed is held at least 1 below the AI car's speed (not
            // below 0) and z is clamped again, so the player cannot push through it.
            this.currentSpeed = Mathf.Max(0f, Mathf.Min(this.currentSpeed, aiController.speed - 1f));
            Vector3 position = this.carTransform.position;
            position.z = Mathf.Min(position.z, aiController.aiTransform.position.z - aiController.halfLength - this.halfLength);
            this.carTransform.position = position;
        }
    }

    /// <summary>
    /// Lowers RPM by upgradedAcceleration × 170 per second, stepping once per frame, until it
    /// reaches newRPM. Example: acceleration 10 drops 1700 RPM per second. While isChangingGear is
    /// set, Update skips acceleration, drag and the rpmForSpeed recompute. If RPM is already at or
    /// below newRPM, the routine ends at once.
    /// </summary>
    private IEnumerator changeGear(float newRPM)
    {
        isChangingGear = true;
        while (currentRPM > newRPM)
        {
            currentRPM -= cachedCarData.upgradedAcceleration * Time.deltaTime * 170f;
            yield return new WaitForEndOfFrame();
        }
        isChangingGear = false;
    }

    /// <summary>
    /// Clamps x to ±availableRoadWidth and straightens the car. canHitRoadSide lets the hitRoadSide
    /// penalty fire once per contact; it re-arms only after the car is 0.25 inside the edge.
    /// Example: roadWidth 8 and halfWidth 1 clamp at ±7 and re-arm when |x| &lt; 6.75.
    /// </summary>
    private void checkRoadCollision()
    {
        if (!this.canHitRoadSide && this.carTransform.position.x < this.availableRoadWidth - 0.25f && this.carTransform.position.x > -this.availableRoadWidth + 0.25f)
        {
            this.canHitRoadSide = true;
        }
        if (this.carTransform.position.x > this.availableRoadWidth)
        {
            this.carTransform.position = new Vector3(this.availableRoadWidth, this.carTransform.position.y, this.carTransform.position.z);
            this.carTransform.rotation = Quaternion.identity;
            if (this.canHitRoadSide)
            {
                this.canHitRoadSide = false;
                this.hitRoadSide();
                return;
            }
        }
        else if (this.carTransform.localPosition.x < -this.availableRoadWidth)
        {
            this.carTransform.position = new Vector3(-this.availableRoadWidth, this.carTransform.position.y, this.carTransform.position.z);
            this.carTransform.rotation = Quaternion.identity;
            if (this.canHitRoadSide)
            {
                this.canHitRoadSide = false;
                this.hitRoadSide();
                return;
            }
        }
    }

    public void enterDarkZone()
    {
        
    }

    public void enterLightZone()
    {
        
    }

    public void ExtraTimeColliderEnter()
    {
        GameController.extraTimeRoadStarted();
    }

    public void ExtraTimeColliderExit()
    {
        GameController.extraTimeRoadEnded();
    }

    /// <summary>
    /// The EXTRA_TIME layer is tested first. For AI layers, the AIController is taken from the
    /// collider's parent, which therefore has to carry one.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == layerOfEXTRA_TIME)
            ExtraTimeColliderEnter();
        else if (isAILayer(other.gameObject.layer))
            AIColliderEnter(collisionTypeFor(other.gameObject.layer), other.transform.parent.GetComponent<AIController>());
    }

    private void OnTriggerStay(Collider other)
    {
        if (isAILayer(other.gameObject.layer))
            AIColliderStay(collisionTypeFor(other.gameObject.layer), other.transform.parent.GetComponent<AIController>());
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == layerOfEXTRA_TIME)
            ExtraTimeColliderExit();
        else if (isAILayer(other.gameObject.layer))
            AIColliderExit();
    }

    private bool isAILayer(int layer)
    {
        return layer == layerOfAI_BACK || layer == layerOfAI_FRONT || layer == layerOfAI_LEFT || layer == layerOfAI_RIGHT;
    }

    /// <summary>
    /// Converts the AI collider that was touched into the side of the player that was hit: the AI
    /// car's back means the player's front, and its left side is on the player's right. Any other
    /// layer falls through to LEFT, so callers first filter with isAILayer.
    /// </summary>
    private CollisionType collisionTypeFor(int layer)
    {
        if (layer == layerOfAI_BACK)
            return CollisionType.FRONT;
        if (layer == layerOfAI_FRONT)
            return CollisionType.BACK;
        if (layer == layerOfAI_LEFT)
            return CollisionType.RIGHT;
        return CollisionType.LEFT;
    }

    public Vector3 getPosition()
    {
        return this.carTransform.position;
    }

    /// <summary>
    /// Static shortcut that needs the instance to exist and carTransform to be set by
    /// prepareForGame.
    /// </summary>
    public static float getPositionZ()
    {
        return CarController.instance.carTransform.position.z;
    }

    /// <summary>
    /// Holds SMALL_HIT for half a second and then restores NORMAL, but only if nothing changed the
    /// status in the meantime; a crash or blink set during the wait is not overwritten.
    /// </summary>
    private IEnumerator handleFrontSideHit()
    {
        GameController.carStatus = CarStatus.SMALL_HIT;
        yield return new WaitForSeconds(0.5f);
        if (GameController.carStatus == CarStatus.SMALL_HIT)
        {
            GameController.carStatus = CarStatus.NORMAL;
        }
    }

    /// <summary>
    /// A positive steering angle during a left-side contact sets the strafe speed to 120, and any
    /// other input drops it to 5. Speed also falls by 1.3 per second of contact. handleRightSideHit
    /// mirrors this for a negative angle.
    /// </summary>
    private void handleLeftSideHit()
    {
        if (InputController.steeringAngle > 0f)
        {
            this.currentStrafeSpeed = 120f;
        }
        else
        {
            this.currentStrafeSpeed = 5f;
        }
        this.currentSpeed -= 1.3f * Time.deltaTime;
    }

    private void handleRightSideHit()
    {
        if (InputController.steeringAngle < 0f)
        {
            this.currentStrafeSpeed = 120f;
        }
        else
        {
            this.currentStrafeSpeed = 5f;
        }
        this.currentSpeed -= 1.3f * Time.deltaTime;
    }

    /// <summary>
    /// Decides which skid effects run. Braking at 80 or more turns on all three. Steering past
    /// ±0.94 at 100 or more turns on the trail on one side only. Otherwise everything switches off
    /// once speed falls below 30, the brake is released, or the brake skid was not already on.
    /// Example: a brake skid begun at 85 keeps going at 50 while the brake stays held.
    /// </summary>
    private void handleSkid()
    {
        if (this.currentSpeed >= 80f && InputController.isBrakePressed)
        {
            this.skidRightEnabled = true;
            this.skidLeftEnabled = true;
            this.skidBrakeEnabled = true;
        }
        else if (this.currentSpeed >= 100f && this.steeringAngle > 0.94f)
        {
            this.skidRightEnabled = false;
            this.skidLeftEnabled = true;
            this.skidBrakeEnabled = false;
        }
        else if (this.currentSpeed >= 100f && this.steeringAngle < -0.94f)
        {
            this.skidRightEnabled = true;
            this.skidLeftEnabled = false;
            this.skidBrakeEnabled = false;
        }
        else if (this.currentSpeed < 30f || !this.skidBrakeEnabled || !InputController.isBrakePressed)
        {
            this.skidRightEnabled = false;
            this.skidLeftEnabled = false;
            this.skidBrakeEnabled = false;
        }
        // isSkidding is shared by the brake sound and both trails, so only the first effect to
        // start plays a start sound. It clears only when all three are off.
        if (this.skidBrakeEnabled)
        {
            if (!this.isSkidding)
            {
                this.isSkidding = true;
                this.soundController.startBrakeSound();
            }
        }
        else if (this.isSkidding)
        {
            this.soundController.endBrakeSound();
        }
        if (this.skidLeftEnabled)
        {
            if (!this.isSkidding)
            {
                this.isSkidding = true;
                this.soundController.playFromPool(AudioType.SKID);
            }
            this.skidLeftTrail.enabled = true;
            if (DataController.instance.qualityLevel > 0)
            {
                this.skidLeftSmoke.Play();
            }
            // Keeps the trail just above the ground at 0.02, the same height prepareSkids uses.
            // The trails must already exist, so prepareSkids has to have run.
            this.skidLeftTrail.transform.position = new Vector3(this.skidLeftTrail.transform.position.x, 0.02f, this.skidLeftTrail.transform.position.z);
        }
        else
        {
            this.skidLeftTrail.enabled = false;
        }
        if (this.skidRightEnabled)
        {
            if (!this.isSkidding)
            {
                this.isSkidding = true;
                this.soundController.playFromPool(AudioType.SKID);
            }
            this.skidRightTrail.enabled = true;
            if (DataController.instance.qualityLevel > 0)
            {
                this.skidRightSmoke.Play();
            }
            this.skidRightTrail.transform.position = new Vector3(this.skidRightTrail.transform.position.x, 0.02f, this.skidRightTrail.transform.position.z);
        }
        else
        {
            this.skidRightTrail.enabled = false;
        }
        if (!this.skidLeftEnabled && !this.skidRightEnabled && !this.skidBrakeEnabled)
        {
            this.isSkidding = false;
        }
    }

    /// <summary>
    /// Penalty for hitting the road edge: the gas streak resets and 15 speed is lost, but not below
    /// baseSpeed. Example: 60 becomes 45, and 30 becomes 25.
    /// </summary>
    private void hitRoadSide()
    {
        CameraController.instance.shakeCamera(this.currentSpeed);
        this.totalGasDuration = 0f;
        this.currentSpeed = Mathf.Max(this.baseSpeed, this.currentSpeed - 15f);
        this.soundController.playFromPool(AudioType.HIT);
    }

    /// <summary>
    /// BLINKING makes Update blink the renderers, and it makes AIColliderEnter (which needs NORMAL)
    /// and the FRONT branch of AIColliderStay ignore contacts.
    /// </summary>
    private void makeInvulnerable()
    {
        GameController.carStatus = CarStatus.BLINKING;
        this.turnStopsOff();
        this.colliderEnabled = false;
    }

    /// <summary>
    /// Ends invulnerability. It re-enables every mesh renderer except the named light and stop
    /// objects, which the blink loop also leaves alone, resets both blink timers and returns to
    /// NORMAL.
    /// </summary>
    private void makeVulnerable()
    {
        int i = 0;
        while (i < this.renderers.Length)
        {
            if (this.renderers[i].gameObject.name != "light_ground" && this.renderers[i].gameObject.name != "far_lights"
                && this.renderers[i].gameObject.name != "stop_left" && this.renderers[i].gameObject.name != "stop_right"
                && this.renderers[i].gameObject.name != "stop_middle")
            {
                this.renderers[i].enabled = true;
            }
            i++;
        }
        this.turnStopsOn();
        this.colliderEnabled = true;
        this.currentBlinkDuration = 0f;
        this.totalBlinkDuration = 0f;
        GameController.carStatus = CarStatus.NORMAL;
    }

    /// <summary>
    /// Same footprint as rect, drawn as a box 1.5 high with its base on the car's origin height.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position + new Vector3(HalfWidthoffset, 0.75f, HalfLengthoffset), new Vector3(halfWidth * 2f, 1.5f, halfLength * 2f));
    }

    /// <summary>
    /// Skipped entirely at quality level 0; otherwise one sound plays and then every muzzle
    /// particle system.
    /// </summary>
    private void playMuzzle()
    {
        if (DataController.instance.qualityLevel > 0)
        {
            this.soundController.playFromPool(AudioType.MUZZLE);
            for (int i = 0; i < muzzleParticleSystems.Length; i++)
            {
                muzzleParticleSystems[i].Play();
            }
        }
    }

    /// <summary>
    /// One-time game setup. Layer names are resolved to the ids the trigger handlers compare
    /// against. availableRoadWidth subtracts halfWidth so the car's side, not its centre, stops at
    /// the edge: 8 - 1.2 gives 6.8. GameController is told the car is ready only after all of this.
    /// </summary>
    private void prepareForGame()
    {
        this.inGame = true;
        this.layerOfAI_BACK = LayerMask.NameToLayer("AI_BACK");
        this.layerOfAI_FRONT = LayerMask.NameToLayer("AI_FRONT");
        this.layerOfAI_LEFT = LayerMask.NameToLayer("AI_LEFT");
        this.layerOfAI_RIGHT = LayerMask.NameToLayer("AI_RIGHT");
        this.layerOfEXTRA_TIME = LayerMask.NameToLayer("EXTRA_TIME");
        this.layerOfEXTRA_TILECOLLIDER = LayerMask.NameToLayer("Tiles");
        this.carTransform = transform;
        this.hasExtraLife = carData.hasExtraLife;
        this.gameFlareController = GetComponent<GameFlareController>();
        this.currentStrafeSpeed = carData.upgradedHandling;
        this.soundController = SoundController.instance;
        this.availableRoadWidth = this.roadWidth - this.halfWidth;
        this.soundController.setCarEngineSound(carData.engineSoundID);
        SoundController.instance.startCarEngineSound();
        this.renderers = base.GetComponentsInChildren<MeshRenderer>();
        GameController.instance.carReady();
    }

    /// <summary>
    /// Creates one skid object for each tire container whose name contains back_left or back_right.
    /// Each is placed 0.2 behind its tire at height 0.02 and parented to the car. carTransform must
    /// already be set, and a side with no matching container keeps no trail.
    /// </summary>
    private void prepareSkids()
    {
        for (int i = 0; i < this.tireContainers.Length; i++)
        {
            Transform tireContainer = this.tireContainers[i];
            if (tireContainer.name.Contains("back_left"))
            {
                GameObject skidLeft = UnityEngine.Object.Instantiate(this.skidMark);
                skidLeft.transform.parent = this.carTransform;
                skidLeft.transform.position = new Vector3(tireContainer.position.x, 0.02f, tireContainer.position.z - 0.2f);
                this.skidLeftTrail = skidLeft.GetComponent<TrailRenderer>();
                this.skidLeftSmoke = skidLeft.GetComponent<ParticleSystem>();
            }
            if (tireContainer.name.Contains("back_right"))
            {
                GameObject skidRight = UnityEngine.Object.Instantiate(this.skidMark);
                skidRight.transform.parent = this.carTransform;
                skidRight.transform.position = new Vector3(tireContainer.position.x, 0.02f, tireContainer.position.z - 0.2f);
                this.skidRightTrail = skidRight.GetComponent<TrailRenderer>();
                this.skidRightSmoke = skidRight.GetComponent<ParticleSystem>();
            }
        }
    }

    /// <summary>
    /// Respawn after stalling: blinking invulnerability, then the car is placed ahead of the camera
    /// on x 0, with base speed, normal strafe speed and first gear.
    /// </summary>
    private void realignCar()
    {
        this.makeInvulnerable();
        this.realignPosition();
        this.currentSpeed = this.baseSpeed;
        this.currentStrafeSpeed = carData.upgradedHandling;
        this.currentGear = 1;
        this.turnStopsOff();
        this.soundController.startCarEngineSound();
    }

    /// <summary>
    /// x and y go to 0, and z sits offsetZ ahead of the camera's current settings.
    /// </summary>
    private void realignPosition()
    {
        this.carTransform.position = new Vector3(0f, 0f, CameraController.instance.transform.position.z - CameraController.instance.currentCameraSettings.offsetZ);
    }

    /// <summary>
    /// Restores the starting state for a new run: extra life from carData, position and rotation
    /// zeroed, base speed, gear 1, and cleared gas and steering values.
    /// </summary>
    public void resetCar()
    {
        this.hasExtraLife = carData.hasExtraLife;
        this.carTransform.position = Vector3.zero;
        this.currentSpeed = this.baseSpeed;
        this.currentStrafeSpeed = carData.upgradedHandling;
        this.currentGear = 1;
        this.turnStopsOff();
        this.totalGasDuration = 0f;
        this.maxGasDuration = 0f;
        this.steeringAngle = 0f;
        this.carTransform.localEulerAngles = Vector3.zero;
        this.resetPosition();
        this.soundController.startCarEngineSound();
    }

    private void resetPosition()
    {
        this.carTransform.position = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Piecewise linear RPM for the current gear: the slope is 85 in gear 1 and 70 above it, added
    /// to a base RPM for the gear and measured from the speed where the gear starts. Example: gear
    /// 3 at 90 gives 70 × 15 + 1100 = 2150. Gear 1 at 25 gives 0. A gear outside 1–7 gives 0.
    /// </summary>
    private float rpmForSpeed()
    {
        if (this.currentGear == 1)
        {
            return 85f * (this.currentSpeed - this.speedAtGears[1]);
        }
        if (this.currentGear == 2)
        {
            return 70f * (this.currentSpeed - this.speedAtGears[2]) + 400f;
        }
        if (this.currentGear == 3)
        {
            return 70f * (this.currentSpeed - this.speedAtGears[3]) + 1100f;
        }
        if (this.currentGear == 4)
        {
            return 70f * (this.currentSpeed - this.speedAtGears[4]) + 1600f;
        }
        if (this.currentGear == 5)
        {
            return 70f * (this.currentSpeed - this.speedAtGears[5]) + 2000f;
        }
        if (this.currentGear == 6)
        {
            return 70f * (this.currentSpeed - this.speedAtGears[6]) + 2400f;
        }
        if (this.currentGear == 7)
        {
            return 70f * (this.currentSpeed - this.speedAtGears[7]) + 3150f;
        }
        return 0f;
    }

    /// <summary>
    /// Does nothing when this object has no Renderer. With a LevelController present the color is
    /// passed through its adjustedColor first.
    /// </summary>
    public void setColor(CarColor color)
    {
        if (GetComponent<Renderer>() == null)
        {
            return;
        }
        if (LevelController.instance != null)
        {
            GetComponent<Renderer>().material.color = LevelController.instance.adjustedColor(color.color);
            return;
        }
        GetComponent<Renderer>().material.color = color.color;
    }

    /// <summary>
    /// Folder "0" selects the plain body shader. Any other folder is parsed as an index into
    /// Decals_cartexture, so a non-numeric folder throws from int.Parse.
    /// </summary>
    public void setDecal(CarDecal decal)
    {
        if (GetComponent<Renderer>() == null)
        {
            return;
        }
        if (decal.folder == "0")
        {
            GetComponent<Renderer>().material.shader = this.bodyShader;
            return;
        }
        
        GetComponent<Renderer>().material.shader = this.bodyWithDecalShader;
        GetComponent<Renderer>().material.SetTexture("_DecalTex", CarSelect.Instance.Decals_cartexture[int.Parse(decal.folder)]);
    }

    /// <summary>
    /// Writes through the plate property and then reads it back, so the renderer shows whatever
    /// DataController returns for this model.
    /// </summary>
    public void setPlate(string newPlate)
    {
        plate = newPlate;
        PlateRenderer.instance.changeText(plate);
    }

    /// <summary>
    /// Replaces the wheel model in every tire container. At quality 0 a "lowpoly" tire has its
    /// folder set to "0", and index 0 is used in both cases; any other folder must parse as an
    /// index into Tiers_Prefab.
    /// </summary>
    public void setTires(CarTire tire)
    {
        if (GetComponent<Renderer>() == null)
        {
            return;
        }

        var tirePrefab = "";
        if (DataController.instance.qualityLevel > 0 || !tire.folder.Equals("lowpoly"))
        {
            tirePrefab = "Tires/" + tire.folder + "/model";
        }
        else
        {
            tirePrefab = "Tires/" + tire.folder + "/model_low";
            tire.folder = "0";
        }

        // Sized to 4 and filled in container order; Update indexes exactly four tires, so
        // tireContainers is expected to hold four entries.
        tires = new Transform[4];

        for (int i = 0; i < tireContainers.Length; i++)
        {
            Transform container = tireContainers[i];

            // Walks the children backwards so removing one does not shift the indices still to be
            // visited.
            for (int j = container.childCount - 1; j >= 0; j -= 1)
            {
                UnityEngine.Object.Destroy(container.GetChild(j).gameObject);
            }

            GameObject newWheel = UnityEngine.Object.Instantiate(CarSelect.Instance.Tiers_Prefab[tire.folder.Equals("lowpoly") ? 0 : int.Parse(tire.folder)]);
            tires[i] = newWheel.transform;
            newWheel.transform.parent = container;
            // Scales the wheel from its container's height. Example: a container at y 0.312998 on
            // a car scaled 1 gives 0.312998 / 0.625996 × 2 = 1.
            newWheel.transform.localScale = (container.position.y / (0.625996f * transform.localScale.y) * 2f * Vector3.one);
            newWheel.transform.localPosition = Vector3.zero;
            newWheel.transform.localEulerAngles = Vector3.zero;
            newWheel.GetComponent<Renderer>().useLightProbes = true;
            newWheel.GetComponent<Renderer>().probeAnchor = this.lightProbeAnchor;
            // Overwritten on each pass, so the last wheel's world height is kept; Update pins all
            // four tires to it.
            this.originalTireHeight = newWheel.transform.position.y;
        }
    }

    /// <summary>
    /// Only the scene's singleton continues, and it sets up gameplay only when the menu is already
    /// in game.
    /// </summary>
    private void Start()
    {
        if (!CarController.instance.Equals(this))
        {
            return;
        }
        if (MenuController.menuState == MenuState.INGAME)
        {
            this.prepareForGame();
        }
    }

    private void stopCar()
    {
        this.currentSpeed = 0f;
    }

    public void turnStopsOff()
    {
    }

    public void turnStopsOn()
    {
    }

    /// <summary>
    /// Returns at once when paused, so nothing moves or scores. When crashed, the car only coasts
    /// along z at its current speed, which may be negative after a head-on hit.
    /// </summary>
    private void Update()
    {
        if (GameController.gameStatus == GameStatus.PAUSED)
        {
            return;
        }
        if (MenuController.menuState == MenuState.INGAME)
        {
            if (GameController.carStatus == CarStatus.CRASHED)
            {
                this.totalGasDuration = 0f;
                this.carTransform.Translate(new Vector3(0f, 0f, this.currentSpeed) * Time.deltaTime * this.speedFactor, Space.World);
            }
            else
            {
                // Braking removes upgradedBraking per second. The floor at baseSpeed is lifted
                // during SMALL_HIT, so speed can then fall below 10 and trigger realignCar further
                // down.
                if (InputController.isBrakePressed && GameController.gameStatus == GameStatus.INGAME)
                {
                    this.totalGasDuration = 0f;
                    this.currentSpeed -= this.cachedCarData.upgradedBraking * Time.deltaTime;
                    if (GameController.carStatus != CarStatus.SMALL_HIT)
                    {
                        this.currentSpeed = Mathf.Max(this.currentSpeed, this.baseSpeed);
                    }
                    if (this.currentSpeed >= this.baseSpeed + 1f)
                    {
                        this.xRotationSpeed = 1f;
                    }
                    else
                    {
                        this.xRotationSpeed = 0f;
                    }
                    this.turnStopsOn();
                }
                else if (InputController.isGasPressed && GameController.gameStatus == GameStatus.INGAME)
                {
                    this.totalGasDuration += Time.deltaTime;
                    this.maxGasDuration = Mathf.Max(this.maxGasDuration, this.totalGasDuration);
                    if (!this.isChangingGear)
                    {
                        this.turnStopsOff();
                        if (this.currentGear == 1)
                        {
                            this.currentSpeed += Time.deltaTime * this.cachedCarData.upgradedAcceleration;
                        }
                        else if (this.currentGear == 2)
                        {
                            this.currentSpeed += Time.deltaTime * this.cachedCarData.upgradedAcceleration / 1.9f;
                        }
                        else if (this.currentGear == 3)
                        {
                            this.currentSpeed += Time.deltaTime * this.cachedCarData.upgradedAcceleration / 3.6f;
                        }
                        else if (this.currentGear == 4)
                        {
                            this.currentSpeed += Time.deltaTime * this.cachedCarData.upgradedAcceleration / 6.4f;
                        }
                        else if (this.currentGear == 5)
                        {
                            this.currentSpeed += Time.deltaTime * this.cachedCarData.upgradedAcceleration / 8f;
                        }
                        else if (this.currentGear == 6)
                        {
                            this.currentSpeed += Time.deltaTime * this.cachedCarData.upgradedAcceleration / 11f;
                        }
                        else if (this.currentGear == 7)
                        {
                            this.currentSpeed += Time.deltaTime * this.cachedCarData.upgradedAcceleration / 15f;
                        }
                        if (this.currentSpeed >= this.cachedCarData.upgradedMaxSpeed)
                        {
                            this.currentSpeed = this.cachedCarData.upgradedMaxSpeed;
                        }
                        this.xRotationSpeed = -1f;
                    }
                    else
                    {
                        this.xRotationSpeed = 0f;
                    }
                }
                else
                {
                    this.totalGasDuration = 0f;
                    this.turnStopsOff();
                    this.xRotationSpeed = 0f;
                }
                // Drag of 1.5 per second applies in every branch above baseSpeed. Example:
                // acceleration 20 in gear 7 adds only about 1.33 per second, so the car slowly
                // loses speed.
                if (this.currentSpeed > this.baseSpeed && !this.isChangingGear)
                {
                    this.currentSpeed -= 1.5f * Time.deltaTime;
                }

                // Thresholds match speedAtGears, and the else-if chain allows at most one shift
                // per frame. Only upshifts start changeGear with a target RPM, and the muzzle
                // fires on some shifts only. Exact equality with a threshold keeps the current
                // gear.
                if (currentGear == 1 && currentSpeed > 50f)
                {
                    currentGear = 2;
                    StartCoroutine(changeGear(900f));
                }
                else if (currentGear == 2 && currentSpeed > 75f)
                {
                    currentGear = 3;
                    StartCoroutine(changeGear(1200f));
                    playMuzzle();
                }
                else if (currentGear == 3 && currentSpeed > 102f)
                {
                    currentGear = 4;
                    StartCoroutine(changeGear(1500f));
                    playMuzzle();
                }
                else if (currentGear == 4 && currentSpeed > 130f)
                {
                    currentGear = 5;
                    StartCoroutine(changeGear(1800f));
                    playMuzzle();
                }
                else if (currentGear == 5 && currentSpeed > 150f)
                {
                    currentGear = 6;
                    StartCoroutine(changeGear(2100f));
                }
                else if (currentGear == 6 && currentSpeed > 175f)
                {
                    currentGear = 7;
                    StartCoroutine(changeGear(2400f));
                }
                else if (currentGear == 7 && currentSpeed < 175f)
                {
                    currentGear = 6;
                    playMuzzle();
                }
                else if (currentGear == 6 && currentSpeed < 150f)
                {
                    currentGear = 5;
                    playMuzzle();
                }
                else if (currentGear == 5 && currentSpeed < 130f)
                {
                    currentGear = 4;
                }
                else if (currentGear == 4 && currentSpeed < 102f)
                {
                    currentGear = 3;
                }
                else if (currentGear == 3 && currentSpeed < 75f)
                {
                    currentGear = 2;
                    playMuzzle();
                }
                else if (currentGear == 2 && currentSpeed < 50f)
                {
                    currentGear = 1;
                }
                // RPM follows speed except during a shift, when changeGear controls it.
                if (!isChangingGear)
                {
                    currentRPM = rpmForSpeed();
                }

                // Outside INGAME, steeringAngle keeps its last value and the needles do not move.
                if (GameController.gameStatus == GameStatus.INGAME)
                {
                    steeringAngle = InputController.steeringAngle;
                    updateNeedles();
                }
                // Roll and yaw grow with speed and with steering. Example at speed 100 with
                // defaults and steering 1: z = (4 + 2) / 1.8 ≈ 3.33°, y = (3 + 3.5) / 1.8 ≈ 3.61°.
                // With gas (xRotationSpeed -1): x = (-0.5 - 4) / 1.8 = -2.5°.
                this.zRotationSpeed = zRotationConstant + (this.currentSpeed * zRotationFactor);
                this.yRotationSpeed = yRotationConstant + (this.currentSpeed * yRotationFactor);

                this.zRotationAngle = steeringAngle * this.zRotationSpeed * this.zRotationCameraMultiplier / steeringAngleFactorImpz;
                this.yRotationAngle = steeringAngle * this.yRotationSpeed / steeringAngleFactorImpy;
                this.xRotationAngle = (this.xRotationSpeed * xRotationFactor-4)/ steeringAngleFactorImpx;

                targetRotation = Quaternion.Euler(xRotationAngle, yRotationAngle, zRotationAngle);
                // Eases toward the target tilt rather than snapping; a larger yanaYatmaSmooth
                // makes it follow faster.
                carTransform.rotation = Quaternion.Slerp(carTransform.rotation, targetRotation, Time.deltaTime * yanaYatmaSmooth);
                // Sideways motion uses the z component of the rotation quaternion times the strafe
                // speed, so the lateral drift follows the current roll, and the side-hit values 5
                // and 120 scale it.
                carTransform.Translate(new Vector3(carTransform.rotation.z * this.currentStrafeSpeed * Time.deltaTime / this.zRotationCameraMultiplier, 0, this.currentSpeed * Time.deltaTime * speedFactor), Space.World);

                // Clamping after the move keeps the car inside the edges within the same frame.
                this.checkRoadCollision();
                // Example: 1500 RPM of 3000 with modifier 0 gives pitch 1.5.
                this.soundController.setCarEngineSoundPitch(this.currentRPM / this.maxRPM + 1f + this.cachedCarData.enginePitchModifier);
                // In two-lane free roam, an x below -0.5 counts as the opposite lane. The current
                // streak resets on return, while the final total keeps accumulating.
                if (ApplicationController.gameType == GameType.FREEROAM && ApplicationController.laneType == LaneType.TWOLANES)
                {
                    if (this.carTransform.position.x < -0.5f)
                    {
                        GameController.currentOppositeLaneDuration += Time.deltaTime;
                        GameController.finalWrongLaneDuration += Time.deltaTime;
                    }
                    else
                    {
                        GameController.currentOppositeLaneDuration = 0f;
                    }
                }

                if (this.currentSpeed >= 100f)
                {
                    GameController.finalHighspeedDuration += Time.deltaTime;
                }
                // Pins each tire to its container's x and z at the stored height; tires must have
                // been filled by setTires.
                for (int k = 0; k < 4; k++)
                {
                    if (GetComponent<Renderer>() != null)
                    {
                        tires[k].position = new Vector3(tireContainers[k].position.x, this.originalTireHeight, tireContainers[k].position.z);
                    }
                }
                // While blinking, the renderers toggle every singleblinkDuration (0.1 s), and the
                // stop and light objects are skipped. After invulnerableDuration (1 s) in total,
                // makeVulnerable ends it.
                if (MenuController.menuState == MenuState.INGAME)
                {
                    if (GameController.carStatus == CarStatus.BLINKING)
                    {
                        if (this.currentBlinkDuration > this.singleblinkDuration)
                        {
                            int l = 0;
                            while (l < this.renderers.Length)
                            {
                                if (this.renderers[l].gameObject.name != "light_ground" && this.renderers[l].gameObject.name != "far_lights" 
                                    && this.renderers[l].gameObject.name != "stop_left" && this.renderers[l].gameObject.name != "stop_right" 
                                    && this.renderers[l].gameObject.name != "stop_middle")
                                {
                                    this.renderers[l].enabled = !this.renderers[l].enabled;
                                }
                                l++;
                            }
                            this.currentBlinkDuration = 0f;
                        }
                        this.currentBlinkDuration += Time.deltaTime;
                        this.totalBlinkDuration += Time.deltaTime;
                        if (this.totalBlinkDuration >= this.invulnerableDuration)
                        {
                            this.makeVulnerable();
                        }
                    }
                    // A stall below 10 respawns the car. realignCar sets BLINKING, so this cannot
                    // fire again until blinking ends.
                    if (this.currentSpeed < 10f && GameController.gameStatus != GameStatus.STARTING && GameController.carStatus != CarStatus.CRASHED && GameController.carStatus != CarStatus.BLINKING)
                    {
                        this.realignCar();
                    }
                    // Adds speed cubed × 1e-6 on each frame above 60, scaled by timeScale rather
                    // than deltaTime. Example: at 100 that is 1 point per frame at normal time
                    // scale.
                    if (this.currentSpeed > 60f)
                    {
                        GameController.score += this.currentSpeed * this.currentSpeed * this.currentSpeed * 1E-06f * Time.timeScale;
                    }
                }
            }
        }
        SpecialCar();
    }
    private void SpecialCar()
    {
    }
    /// <summary>
    /// Divisors applied to the x, y and z tilt angles in Update; larger values give less tilt.
    /// </summary>
    public float steeringAngleFactorImpx = 1.8f;
    public float steeringAngleFactorImpy = 1.8f;
    public float steeringAngleFactorImpz = 1.8f;
    /// <summary>
    /// When the gear or speed changes, the needle is placed at the angle of the previous value and
    /// moves toward the new one at 5 (speed) or 2 (gear) units per second. Since speed changes most
    /// frames, the speed needle starts each frame from the previous frame's value. One unit is 20°
    /// of z rotation, plus offsetAngle.
    /// </summary>
    private void updateNeedles()
    {
        if (lastGear != currentGear)
        {
            gearNeedleAngle = TurnAngleGear(lastGear);
            lastGear = currentGear;
            targetGearNeedleAngle = TurnAngleGear(currentGear);
        }
        if (lastSpeed != currentSpeed)
        {
            speedNeedleAngle = TurnAngleSpeed(lastSpeed);
            lastSpeed = currentSpeed;
            targetSpeedNeedleAngle = TurnAngleSpeed(currentSpeed);
        }
        speedNeedleAngle = Mathf.MoveTowards(speedNeedleAngle, targetSpeedNeedleAngle, 5 * Time.deltaTime);
        SpeedInstrument.localEulerAngles = new Vector3(24.971f + offsetAnglex, 0, -20 * speedNeedleAngle + offsetAngle);

        gearNeedleAngle = Mathf.MoveTowards(gearNeedleAngle, targetGearNeedleAngle, 2 * Time.deltaTime);
        GearInstrument.localEulerAngles = new Vector3(24.971f + offsetAnglex, 0, -20 * gearNeedleAngle + offsetAngle);
    }
    /// <summary>
    /// Starts at 0, which TurnAngleGear maps to -1.5, so the first update moves the needle from
    /// there.
    /// </summary>
    public int lastGear;
    /// <summary>
    /// Fixed needle positions for gears 1–8; any other value, including the initial 0, gives -1.5.
    /// </summary>
    private float TurnAngleGear(int now)
    {
        if (now == 1)
            return -0.4f;
        if (now == 2)
            return 1.31f;
        if (now == 3)
            return 3.28f;
        if (now == 4)
            return 4.66f;
        if (now == 5)
            return 6.08f;
        if (now == 6)
            return 7.64f;
        if (now == 7)
            return 8.81f;
        if (now == 8)
            return 10.2f;
        return -1.5f;
    }
    private float lastSpeed;
    /// <summary>
    /// Piecewise linear in bands of 20 speed units, each band adding its own span (1.17 × 10 / 10
    /// is just 1.17). Below 10 the result stays at -1.66. Example: 50 gives -1.66 + 1.17 + 1.2 +
    /// 1.32 × 0.5 = 1.37. From 160 upward the last band keeps rising without limit.
    /// </summary>
    private float TurnAngleSpeed(float now)
    {
        if (now >= 10 && now < 20)
        {
            return -1.66f + 1.17f * now / 20;
        }
        if (now >= 20 && now < 40)
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f * (now - 20) / 20;
        }
        if (now >= 40 && now < 60)
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f + 1.32f * (now - 40) / 20;
        }
        if (now >= 60 && now < 80)
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f + 1.32f + 1.56f * (now - 60) / 20;
        }
        if (now >= 80 && now < 100)
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f + 1.32f + 1.56f + 1.51f * (now - 80) / 20;
        }
        if (now >= 100 && now < 120)
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f + 1.32f + 1.56f + 1.51f + 1.45f * (now - 100) / 20;
        }
        if (now >= 120 && now < 140)
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f + 1.32f + 1.56f + 1.51f + 1.45f + 1.23f * (now - 120) / 20;
        }
        if (now >= 140 && now < 160)
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f + 1.32f + 1.56f + 1.51f + 1.45f + 1.23f + 1.25f * (now - 140) / 20;
        }
        if (now >= 160 )
        {
            return -1.66f + 1.17f * 10 / 10 + 1.2f + 1.32f + 1.56f + 1.51f + 1.45f + 1.23f + 1.25f + 1.59f * (now - 160) / 20;
        }
        return -1.66f;
    }
    private float gearNeedleAngle;
    private float targetGearNeedleAngle;
    private float speedNeedleAngle;
    private float targetSpeedNeedleAngle;

    public Transform GearInstrument;
    public Transform SpeedInstrument;
    public Transform SteerWheel;

    public float offsetAnglex = 0;
    public float offsetAngle=2f;

    [HideInInspector]
    public bool hasExtraLife = true;

    public float zRotationCameraMultiplier = 1f;

    /// <summary>
    /// Starts equal to baseSpeed; it can go negative after a head-on crash.
    /// </summary>
    [NonSerialized]
    public float currentSpeed = 25f;

    [HideInInspector]
    public float speedFactor = 0.52f;

    /// <summary>
    /// Re-armed by checkRoadCollision only once the car is back 0.25 inside the edge.
    /// </summary>
    private bool canHitRoadSide = true;

    private int currentGear = 1;

    /// <summary>
    /// Seconds of blinking before makeVulnerable runs.
    /// </summary>
    private float invulnerableDuration = 1f;

    /// <summary>
    /// Used only to normalise RPM for the engine pitch.
    /// </summary>
    private float maxRPM = 3000f;

    /// <summary>
    /// Distance from the road's centre line to its edge; the car's usable x range subtracts
    /// halfWidth from it.
    /// </summary>
    private float roadWidth = 8f;

    /// <summary>
    /// Indexed by gear: each entry is the speed at which that gear starts, read by rpmForSpeed.
    /// Index 0 is not read.
    /// </summary>
    private float[] speedAtGears = new float[]
    {
        0f,
        25f,
        50f,
        75f,
        102f,
        130f,
        150f,
        175f
    };

    /// <summary>
    /// Seconds between renderer toggles while blinking.
    /// </summary>
    private float singleblinkDuration = 0.1f;

    /// <summary>
    /// Floor for braking, drag and road-edge hits, and the speed set by realignCar and resetCar.
    /// </summary>
    private float baseSpeed = 25f;
    public float WheelcurrentLevel = 20;
    public float WheelTurnLevel = 4;
    public string model;

    public Shader bodyShader;

    public Shader bodyWithDecalShader;

    public Transform[] muzzleContainers;

    public Transform[] tireContainers;

    public Transform[] tires;

    public float originalTireHeight;

    public Transform lightProbeAnchor;

    public GameObject muzzlePrefab;

    public ParticleSystem[] muzzleParticleSystems;

    public Transform plateTransform;

    public Transform shadowGameTransform;

    public Transform shadowGarageTransform;

    /// <summary>
    /// Used for the footprint, the gizmo, the push-back on front contacts, the crash particle
    /// offsets and the road clamp width.
    /// </summary>
    public float halfWidth;

    public float halfLength;

    public float HalfWidthoffset = 0;

    public float HalfLengthoffset = 0;

    public float cameraOffsetZ;

    public float cameraOffsetY;

    /// <summary>
    /// Length of the current unbroken gas press; reset by braking, releasing, crashing or hitting
    /// the road edge.
    /// </summary>
    [HideInInspector]
    public float totalGasDuration;

    [HideInInspector]
    public float maxGasDuration;

    /// <summary>
    /// Scales the lateral drift in Update; side contacts set it to 5 or 120, and AIColliderExit
    /// restores the handling value.
    /// </summary>
    [HideInInspector]
    public float currentStrafeSpeed;

    public Renderer stopsRenderer;

    public GameObject skidMark;

    public float steeringAngle;

    public float xRotationFactor = 0.5f;
    public float yanaYatmaSmooth = 10f;
    public float yRotationConstant = 3f;
    public float yRotationFactor = 0.035f;
    public float zRotationConstant = 4f;
    public float zRotationFactor = 0.02f;

    private Transform carTransform;

    private bool colliderEnabled;

    private float currentBlinkDuration;

    private float currentRPM;

    private GameFlareController gameFlareController;

    private bool inGame;

    private bool skidLeftEnabled;

    private bool isSkidding;

    private int layerOfAI_BACK;

    private int layerOfAI_FRONT;

    private int layerOfAI_LEFT;

    private int layerOfAI_RIGHT;

    private int layerOfEXTRA_TILECOLLIDER;

    private int layerOfEXTRA_TIME;

    private float zRotationSpeed;

    private MeshRenderer[] renderers;

    private float shadowXOffset;

    private Quaternion bodyTargetRotation;

    private float yRotationAngle;

    private static CarController _instance;

    private SoundController soundController;

    private TrailRenderer skidRightTrail;

    private ParticleSystem skidRightSmoke;

    private bool skidRightEnabled;

    private float totalBlinkDuration;

    private int stopsFloatID;

    private Quaternion targetRotation;

    private TrailRenderer skidLeftTrail;

    public float xRotationAngle;

    public float xRotationSpeed;

    /// <summary>
    /// Set once in prepareForGame as roadWidth - halfWidth; the clamp limit used by
    /// checkRoadCollision.
    /// </summary>
    private float availableRoadWidth;

    public float yRotationSpeed;

    public float zRotationAngle;

    private ParticleSystem skidLeftSmoke;

    private CachedCarData _cachedCarData;

    private bool skidBrakeEnabled;

    private CarData _carData;

    /// <summary>
    /// Set by the changeGear coroutine for its whole run; Update uses it to stop acceleration, drag
    /// and the RPM recompute.
    /// </summary>
    private bool isChangingGear;
}
