/*
 * Runs a boss mech as a goal state machine in which goalNum picks one behavior per frame: walking,
 * sliding, missile or grenade volleys, chasing with aimed missiles, turning round or dying.
 * Trigger colliders carrying a BossTransitionController switch goals and set goalAfter, the goal
 * that a finished volley or turn falls back to. Each active frame runs the goal, applies gravity,
 * clips vertical movement with raycasts, translates by velocity, and then sets animator flags and
 * sounds from isSliding, isSlideFinishing, isAttacking and x velocity. Shots are delayed with
 * Invoke, and a later Invoke clears isAttacking, which is what gates the next shot.
 */
using UnityEngine;

public class MechControllerSMB : MonoBehaviour {

    /// <summary>
    /// Inset from the collider edge. Rays start this far inside the box and are lengthened by the
    /// same amount, so a mech resting on the ground still detects it.
    /// </summary>
    public float skinWidth = 0.08f;

    public float moveSpeed = 7f;
    public float slideSpeed = 10f;

    public float gravity = -50;
    public float maxFallSpeed = -20;

    public LayerMask verticalCollisionMask;

    public int verticalRayCount = 10;
    public LayerMask targetMask;
    [Range(1, 360)]
    public int fov = 45;
    public float targetRayLength = 10f;
    public int targetRayCount = 7;

    /// <summary>
    /// Delay between a shot's request and the projectile spawning.
    /// </summary>
    private const float shootAnimationStartup = 0.1f;
    /// <summary>
    /// Time after spawning before isAttacking is cleared, so one attack holds isAttacking for 0.4 s
    /// in all.
    /// </summary>
    private const float shootAnimationStop = 0.3f;
    public float cooldownShoot = 1f;
    public float missleSpeed = 15;

    public float grenadeCooldownShoot = 0.75f;
    private float grenadeSpeedMax = 30;
    private float grenadeSpeedMin = 15;

    /// <summary>
    /// Seconds that SLIDE_FINISH lasts before turnAroundAfterSlide switches to TURN_AROUND.
    /// </summary>
    private const float slideFinishAnimationLength = 1f;

    /// <summary>
    /// Goal ids stored in goalNum and goalAfter and matched in the switch in IsOwnerUpdate.
    /// </summary>
    private const int MOVE_FORWARD = 0;
    private const int SHOOT_MISSLES = 1;
    private const int CHASE_PLAYERS = 2;
    private const int SLIDING = 3;
    private const int SLIDE_FINISH = 4;
    private const int TURN_AROUND = 5;
    private const int LAUNCH_GRENADES = 6;
    private const int DIE = 7;

    public AudioClip rocketClip, slideClip, walkClip, hitWallClip;
    private AudioSFXController audioSFXC;
    private BossDustController bossDustC;
    private Transform slideSmokeSpawn;


    /// <summary>
    /// Shots fired in the current volley. It is compared with maxShotCount, which triggers set from
    /// intValues[0].
    /// </summary>
    private int currentShotCount = 0;
    private int maxShotCount = 0;

    public GameObject barrelFlash;
    public GameObject missleToShoot;

    /// <summary>
    /// Time.time of the last shot. Missile volleys, grenade volleys and chase shots all share it.
    /// </summary>
    private float shootCooldownTimer;

    public GameObject grenade;
    private float grenadeRandomSpeed;

    public bool playEvilLaugh = true;
    public GameObject jetPackBoss;
    public AudioClip evilLaugh1, evilLaugh2;
    private bool isAttacking;
    private bool isSliding = false;
    private bool isSlideFinishing = false;

    /// <summary>
    /// Start overwrites this with MOVE_FORWARD, so the mech begins by walking.
    /// </summary>
    private int goalNum = SHOOT_MISSLES;
    private bool isMoving = false;

    private Vector2 velocity;
    private float horizontalRaySpacing;
    private float verticalRaySpacing;
    private BoxCollider2D bCollider;
    private RaycastOrigins raycastOrigins;
    private CollisionInfo collisions;
    /// <summary>
    /// 1 for right and -1 for left. TurnAroundGoal sets it, and so does the sign of any nonzero x
    /// velocity in each frame.
    /// </summary>
    private int faceDir;
    private Animator myAnimator;
    /// <summary>
    /// Number of the player found by the last FOV scan, or 0 when none was found.
    /// </summary>
    private int targetedPlayer;
    private float accelerationTimeGrounded = 0.2f;
    private float accelerationTimeAirborne = 0.1f;
    private float velocityXSmoothing;
    private Transform gunNozzle, grenadeNozzle;
    private GameObject engineFlame;
    private Animator engineFlameAnimator;
    /// <summary>
    /// Never reset after use, so a trigger that doesn't set it leaves the previous fallback in
    /// place. It starts as MOVE_FORWARD.
    /// </summary>
    private int goalAfter = MOVE_FORWARD;
    private SpriteRenderer sRenderer;
    private GameObject jetPackspawnObj;
    private ActivateeController activateeC;
    private bool engineFlameOn = false;
    /// <summary>
    /// Makes the wall-hit clip play once per slide finish. It is cleared after playing and set
    /// again in any other state.
    /// </summary>
    private bool haventPlayedHitWallClip = true;

    private Player player;
    private bool playedEvilLaugh;

    // Use this for initialization
    void Start () {

        audioSFXC = GetComponent<AudioSFXController>();

        sRenderer = GetComponent<SpriteRenderer>();        
        grenadeNozzle = transform.FindChild("GrenadeNozzle");
        engineFlame = transform.FindChild("EngineFlame").gameObject;
        jetPackspawnObj = transform.FindChild("JetpackSpawn").gameObject;
        engineFlameAnimator = engineFlame.GetComponent<Animator>();
        activateeC = GetComponent<ActivateeController>();
        bossDustC = GetComponent<BossDustController>();
        // Slide dust spawns relative to the SlideSmokeSpawn child.
        bossDustC.setOffsets(transform.FindChild("SlideSmokeSpawn"));
        enableEngineFlame(engineFlameOn);
        bCollider = GetComponent<BoxCollider2D>();
        myAnimator = GetComponent<Animator>();
        goalNum = MOVE_FORWARD;
        gunNozzle = transform.FindChild("GunNozzle");
        // Ray spacing is computed once here, from the collider's bounds at start.
        CalculateRaySpacing();
        faceDir = 1;
    }

    /// <summary>
    /// Stands still and fires maxShotCount missiles. Each shot needs cooldownShoot seconds since
    /// the previous one and a clear isAttacking. The switch to goalAfter comes only one more
    /// cooldown after the last shot. Example: 3 shots with a cooldown of 1 fire near t, t+1 and t+2
    /// and hand over at t+3. A maxShotCount of 0 hands over at the first check that passes the
    /// cooldown.
    /// </summary>
    private void ShootMissleGoal()
    {
        velocity.x = 0;

        bool doAction = false;
        if (!isAttacking)
        {
            if (Time.time - shootCooldownTimer >= cooldownShoot)
            {
                doAction = true;
            }
            else
            {
                return;
            }
        }

        if (currentShotCount < maxShotCount && doAction)
        {
            currentShotCount++;
            isAttacking = true;
            shootCooldownTimer = Time.time;
            shootMissleRPC();
        } else if (currentShotCount >= maxShotCount && doAction)
        {
            currentShotCount = 0;
            maxShotCount = 0;
            goalNum = goalAfter;
        }
    }

    /// <summary>
    /// Follows the same volley pattern as ShootMissleGoal, using grenadeCooldownShoot, and throws
    /// each grenade at a speed picked between grenadeSpeedMin and grenadeSpeedMax.
    /// </summary>
    private void LaunchGrenadesGoal()
    {
        velocity.x = 0;

        bool doAction = false;
        if (!isAttacking)
        {
            if (Time.time - shootCooldownTimer >= grenadeCooldownShoot)
            {
                doAction = true;
            }
            else
            {
                return;
            }
        }

        if (currentShotCount < maxShotCount && doAction)
        {
            currentShotCount++;
            isAttacking = true;
            shootCooldownTimer = Time.time;
            grenadeRandomSpeed = Random.Range(grenadeSpeedMin, grenadeSpeedMax);
            launchGrenadeRPC(grenadeRandomSpeed);
        }
        else if (currentShotCount >= maxShotCount && doAction)
        {
            currentShotCount = 0;
            maxShotCount = 0;
            goalNum = goalAfter;
        }
    }

    private void MoveForwardGoal()
    {
        moveForward(moveSpeed);
    }

    /// <summary>
    /// Walks forward and, when no attack is pending, sweeps the FOV rays. A hit fires an aimed
    /// missile at that player; otherwise the target resets to 0. Scanning pauses while isAttacking
    /// is set, so the target can't change between a shot's request and its spawn.
    /// </summary>
    private void ChasePlayersGoal()
    {
        moveForward(moveSpeed);
        if (!isAttacking && playerInFOV()) {
            shootAtPlayer();
        }
        else if (!isAttacking) {
            targetedPlayer = 0;
        }
    }

    private void SlidingGoal()
    {
        isSliding = true;
        moveForward(slideSpeed);
    }

    private void SlideFinishGoal()
    {
        isSliding = false;
        isSlideFinishing = true;
        velocity.x = 0;
    }

    /// <summary>
    /// Flips the facing and mirrors the sprite by negating x scale, then sets goalAfter to run from
    /// the next frame. When this goal follows SLIDE_FINISH, velocity.x is 0, so the sign-based
    /// facing update in IsOwnerUpdate leaves the new faceDir in place.
    /// </summary>
    private void TurnAroundGoal()
    {
        faceDir = -faceDir;
        Vector3 scaleV = transform.localScale;
        scaleV.x *= -1;
        transform.localScale = scaleV;
        goalNum = goalAfter;
    }

    /// <summary>
    /// Eases x velocity toward zero at 10 units per second squared, and drops the sorting order to
    /// -3 so the sprite draws behind higher orders.
    /// </summary>
    private void DieGoal()
    {
        velocity.x = Mathf.MoveTowards(velocity.x, 0f, Time.deltaTime * 10f);
        sRenderer.sortingOrder = -3;
    }

    void Update () {
        // Nothing runs while timeSync is negative or while the ActivateeController reports the
        // mech inactive.
        if(GameManager.Instance.timeSync < 0f)
        {
            return;
        }
        if (!activateeC.isActive()) {
            return;
        }

        IsOwnerUpdate();
        handleAnimations();
	}

    void IsOwnerUpdate()
    {
        UpdateRaycastOrigins();
        collisions.Reset();

        // The goal runs first, so the x velocity it sets feeds the facing, the collision rays and
        // the move in this same frame.
        switch (goalNum)
        {
            case MOVE_FORWARD:
                MoveForwardGoal();
                break;
            case SHOOT_MISSLES:
                ShootMissleGoal();
                break;
            case CHASE_PLAYERS:
                ChasePlayersGoal();
                break;
            case SLIDING:
                enableEngineFlame(true);
                SlidingGoal();
                break;
            case SLIDE_FINISH:
                enableEngineFlame(false);
                SlideFinishGoal();
                break;
            case TURN_AROUND:
                TurnAroundGoal();
                break;
            case LAUNCH_GRENADES:
                LaunchGrenadesGoal();
                break;
            case DIE:
                DieGoal();
                break;
            default:
                break;
        }
        
        // A zero x velocity keeps the last facing, so goals that stand still never flip the mech.
        if(velocity.x != 0)
        {
            faceDir = (int)Mathf.Sign(velocity.x);
        }

        applyGravity();
        // Vertical rays run only when there is vertical motion. Dust shows only while the engine
        // flame is on and a floor was hit below in this frame.
        if(velocity.y != 0)
        {
            VerticalCollisions();
            if(engineFlameOn && collisions.below)
            {
                bossDustC.turnOn(true);
            }
            else
            {
                bossDustC.turnOn(false);
            }
        }

        // Moves by the collision-clipped velocity, then zeroes y on contact so gravity starts
        // again from rest next frame.
        transform.Translate(velocity * Time.deltaTime);
        hitAboveOrBelow();

        handleEvilLaugh();
    }

    /// <summary>
    /// Looks the player up until it is found. Once that player is dead, a laugh is scheduled 0.5 s
    /// later, and playedEvilLaugh limits it to one per mech.
    /// </summary>
    private void handleEvilLaugh()
    {
        if (player == null)
        {
            player = GameManager.Instance.getPlayer();
        }
        if (player != null)
        {
            if (playEvilLaugh && !player.IsAlive() && !playedEvilLaugh)
            {
                playedEvilLaugh = true;
                Invoke("playEvilLaughDelay", 0.5f);
            }
        }
    }
    private void playEvilLaughDelay()
    {
        // Integer Random.Range excludes the upper bound, so this is an even pick between the two
        // laughs.
        if (Random.Range(0, 2) == 1)
        {
            SFXManager.sfxManager.playGlobalClip(evilLaugh1);
        }
        else
        {
            SFXManager.sfxManager.playGlobalClip(evilLaugh2);
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        // Touching the player kills them: the explode death while sliding or chasing, the normal
        // death otherwise.
        if (col.tag == "Player") {
            Player playerC = col.gameObject.GetComponent<Player>();
            if (goalNum == SLIDING || goalNum == CHASE_PLAYERS) {
                playerC.killPlayer(Player.DEATH_TYPE_EXPLOAD, false, col.transform.position, null);
            }
            else {
                playerC.killPlayer(Player.DEATH_TYPE_NORMAL, true, col.transform.position, null);
            }
        }
        if(col.tag == "BossTransitionCollider")
        {
            BossTransitionController btC = col.gameObject.GetComponent<BossTransitionController>();
            // Each transition collider acts once, because it is marked triggered before its action
            // runs.
            if (btC.notTriggeredAndEnabled())
            {
                btC.setTriggered();
                if (btC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SLIDING)
                {
                    goalNum = SLIDING;
                }
                else if (btC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SHOOT_MISSLE)
                {
                    goalNum = SHOOT_MISSLES;
                    // The volley size comes from the trigger's first int value, and goalAfter
                    // changes only for the chase action.
                    maxShotCount = btC.intValues[0];
                    if (btC.triggerCompletedAction == BossTransitionController.TRIGGER_COMPLETE_ACTION.MECH_CHASE)
                    {
                        goalAfter = CHASE_PLAYERS;
                    }
                }
                else if (btC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SLIDING_FINISH)
                {
                    // The turn-and-slide or turn-and-chase action picks the goal that follows the
                    // turn. SLIDE_FINISH holds still for slideFinishAnimationLength, and then the
                    // Invoke switches to TURN_AROUND.
                    if(btC.triggerCompletedAction == BossTransitionController.TRIGGER_COMPLETE_ACTION.MECH_TURN_AROUND_AND_SLIDE)
                    {
                        goalAfter = SLIDING;
                    }
                    else if (btC.triggerCompletedAction == BossTransitionController.TRIGGER_COMPLETE_ACTION.MECH_TURN_AROUND_AND_CHASE)
                    {
                        goalAfter = CHASE_PLAYERS;
                    }
                    goalNum = SLIDE_FINISH;
                    Invoke("turnAroundAfterSlide", slideFinishAnimationLength);
                }
                else if (btC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_LAUNCH_GRENADES)
                {
                    if (btC.triggerCompletedAction == BossTransitionController.TRIGGER_COMPLETE_ACTION.MECH_SLIDE)
                    {
                        goalAfter = SLIDING;
                    }
                    goalNum = LAUNCH_GRENADES;
                    maxShotCount = btC.intValues[0];
                    // The first float value is the top grenade speed and the second is the bottom.
                    grenadeSpeedMax = btC.floatValues[0];
                    grenadeSpeedMin = btC.floatValues[1];
                }
                else if (btC.triggerType == BossTransitionController.TRIGGER_TYPE.BOSS_DEATH)
                {
                    goalNum = DIE;
                }
                else if(btC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SPAWN_JETPACK)
                {
                    // The mech falls into its dying behavior while a jetpack boss spawns at
                    // JetpackSpawn. The jetpack's x scale is negated when the mech faces left.
                    goalNum = DIE;
                    GameObject jetpackObj = Instantiate(jetPackBoss, jetPackspawnObj.transform.position, transform.rotation) as GameObject;
                    if(faceDir == -1)
                    {
                        Vector3 jScaleV = jetpackObj.transform.localScale;
                        jScaleV.x *= -1;
                        jetpackObj.transform.localScale = jScaleV;
                    }
                }
            }
        }
    }

    private void turnAroundAfterSlide()
    {
        goalNum = TURN_AROUND;
        isSlideFinishing = false;
    }

    /// <summary>
    /// Aimed-shot version of the volley gating: it fires only when no attack is pending and
    /// cooldownShoot has elapsed since the last shot.
    /// </summary>
    private void shootAtPlayer()
    {
        bool doAction = false;
        if (!isAttacking)
        {
            if (Time.time - shootCooldownTimer >= cooldownShoot)
            {
                doAction = true;
            }
            else
            {
                return;
            }
        }
        if(doAction)
        {
            isAttacking = true;
            shootCooldownTimer = Time.time;
                shootTargedPlayerRPC(targetedPlayer);
        }
    }

    /// <summary>
    /// Schedules the missile spawn shootAnimationStartup seconds later.
    /// </summary>
    private void shootMissleRPC()
    {
        Invoke("shootMissle", shootAnimationStartup);
    }
    private void shootMissle()
    {
        GameObject barrelFlashI = Instantiate(barrelFlash, gunNozzle.position, gunNozzle.transform.rotation) as GameObject;
        barrelFlashI.transform.parent = transform;
        // The missile's rotation comes from faceDir alone: 0 degrees facing right, 180 facing
        // left.
        GameObject missileC = (GameObject)Instantiate(missleToShoot, gunNozzle.position, Quaternion.Euler(0f, 0f, faceDir == 1 ? 0f : 180f));
        missileC.GetComponent<RocketController>().setGoStraight(missleSpeed);
        missileC.GetComponentInChildren<AudioSFXController>().setLoopingSFX(rocketClip, true);
        // isAttacking clears shootAnimationStop later, which ends the attack and lets the next
        // cooldown check proceed.
        Invoke("stopShootAnimation", shootAnimationStop);
    }
    private void shootTargedPlayerRPC(int targetedPlayerN)
    {
        Invoke("shootTargetedPlayer", shootAnimationStartup);
        // Assigned after the Invoke is queued but before the delayed spawn runs, so the spawn
        // reads this value.
        targetedPlayer = targetedPlayerN;
    }
    private void shootTargetedPlayer()
    {
        GameObject barrelFlashI = Instantiate(barrelFlash, gunNozzle.position, gunNozzle.transform.rotation) as GameObject;
        barrelFlashI.transform.parent = transform;
        GameObject missileC = (GameObject)Instantiate(missleToShoot, gunNozzle.position, Quaternion.Euler(0f, 0f, faceDir == 1 ? 0f : 180f));
        // Homes on the player found by the FOV scan at missleSpeed, with 40 passed as a third
        // setting.
        missileC.GetComponent<RocketController>().setTargetPlayerNumber(targetedPlayer, missleSpeed, 40);
        missileC.GetComponentInChildren<AudioSFXController>().setLoopingSFX(rocketClip, true);
        Invoke("stopShootAnimation", shootAnimationStop);
    }


    private void launchGrenadeRPC(float grenadeRandomSpeedN)
    {
        Invoke("launchGrenade", shootAnimationStartup);
        grenadeRandomSpeed = grenadeRandomSpeedN;
    }
    private void launchGrenade()
    {
        GameObject barrelFlashI = Instantiate(barrelFlash, grenadeNozzle.position, grenadeNozzle.transform.rotation) as GameObject;
        // Random spin on the grenade itself. Its velocity follows only the nozzle's right
        // direction, with x mirrored by facing (the flipped scale leaves right unchanged), and a 3
        // is passed to setVelocity alongside it.
        GameObject grenadeC = (GameObject)Instantiate(grenade, grenadeNozzle.position, Quaternion.Euler(0.0f, 0.0f, Random.Range(0f, 359f)));
        grenadeC.GetComponent<GrenadeController>().setVelocity(grenadeRandomSpeed * new Vector2(grenadeNozzle.right.x * faceDir, grenadeNozzle.right.y), 3);
        Invoke("stopShootAnimation", shootAnimationStop);
    }


    private void stopShootAnimation()
    {
        isAttacking = false;
    }

    /// <summary>
    /// Clamps once the fall is faster than maxFallSpeed and otherwise adds gravity. The clamp acts
    /// a frame late, so at 60 fps with the defaults, -20 becomes about -20.83 and then returns to
    /// -20 on the next frame. DIE uses a quarter of gravity and an eighth of the cap: -12.5 and
    /// -2.5 with the defaults.
    /// </summary>
    private void applyGravity()
    {
        if (goalNum != DIE)
        {
            if (velocity.y < maxFallSpeed)
                velocity.y = maxFallSpeed;
            else
                velocity.y += gravity * Time.deltaTime;
        }
        else
        {
            if (velocity.y < maxFallSpeed / 8)
                velocity.y = maxFallSpeed / 8;
            else
                velocity.y += gravity / 4 * Time.deltaTime;
        }
    }

    /// <summary>
    /// SmoothDamp eases x velocity toward targetSpeed in the facing direction. The smoothing time
    /// is the grounded or the airborne one, chosen by collisions.below.
    /// </summary>
    void moveForward(float targetSpeed)
    {
        float targetVelocityX = targetSpeed * faceDir;
        velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
    }

    void hitAboveOrBelow()
    {
        if(collisions.above || collisions.below)
        {
            velocity.y = 0;
        }
    }

    /// <summary>
    /// Casts verticalRayCount rays up or down from the inset top or bottom edge. The rays are
    /// shifted by this frame's x move, so they test where the box will be.
    /// </summary>
    void VerticalCollisions() {
        float directionY = Mathf.Sign(velocity.y);

        // Each ray covers this frame's vertical step plus the skin the origins were inset by.
        float rayLength = Mathf.Abs(velocity.y * Time.deltaTime) + skinWidth;

        float moveDistanceX = velocity.x * Time.deltaTime;

        for (int i = 0; i < verticalRayCount; i++) {
            Vector2 rayOriginWithoutSpacing = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
            Vector2 rayOrgin = rayOriginWithoutSpacing + Vector2.right * (verticalRaySpacing * i + moveDistanceX);
            RaycastHit2D hit = Physics2D.Raycast(rayOrgin, Vector2.up * directionY, rayLength, verticalCollisionMask);
            if (hit) {
                // Colliders tagged ObstacleNoCollision or Grenade are passed through.
                if (hit.collider.tag == "ObstacleNoCollision" || hit.collider.tag == "Grenade") {
                    continue;
                }

                // Shrinks the step to stop on the surface: the gap over deltaTime, as the move
                // scales velocity by it. Shortening rayLength makes later rays accept only nearer
                // hits.
                velocity.y = (hit.distance - skinWidth) * directionY / Time.deltaTime;
                rayLength = hit.distance;

                collisions.below = directionY == -1;
                collisions.above = directionY == 1;
            }
        }
    }

    /// <summary>
    /// Scans for a living player with the centre ray, both edges at plus and minus half the FOV,
    /// and then targetRayCount rays stepped from the left edge. fov and the counts are ints, so the
    /// divisions are integer divisions. With fov 45 and 7 rays, the edges sit at -22 and 22 and the
    /// stepped rays at -16, -10, -4, 2, 8, 14 and 20 degrees. The last check repeats the 20 degree
    /// ray.
    /// </summary>
    bool playerInFOV() {
        // transform.right ignores the mirrored scale, so faceDir supplies the left or right aim.
        Vector2 ourAngle = transform.right * faceDir;

        if (checkRayHit(ourAngle, targetRayLength)) {
            return true;
        }

        //left most
        Vector2 leftMostAngle = RotatePointAroundTransform(ourAngle.normalized, -fov / 2);
        if (checkRayHit(leftMostAngle, targetRayLength)) {
            return true;
        }

        //right most
        Vector2 rightMostAngle = RotatePointAroundTransform(ourAngle.normalized, fov / 2);
        if (checkRayHit(rightMostAngle, targetRayLength)) {
            return true;
        }

        Vector2 lastVector2 = leftMostAngle;
        for (int i = 1; i <= targetRayCount; i++) {
            float incrementalValue = fov / (targetRayCount);
            Vector2 incrementalAngle = RotatePointAroundTransform(ourAngle.normalized, -fov / 2 + incrementalValue * (i));
            if (checkRayHit(incrementalAngle, targetRayLength)) {
                return true;
            }
            lastVector2 = incrementalAngle;
        }
        if (checkRayHit(lastVector2, targetRayLength)) {
            return true;
        }

        targetedPlayer = 0;
        return false;
    }

    bool checkRayHit(Vector2 angle, float length) {
        // The first collider on targetMask within range decides the result. Anything else blocks
        // the ray, and a dead player counts as a miss.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, angle, length, targetMask);
        if (hit && hit.collider.tag == "Player") {
            Player playerC = hit.collider.gameObject.GetComponent<Player>();
            int playerToTarget = playerC.getPlayerNumber();
            if (playerC.isAlive) {
                targetedPlayer = playerToTarget;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rotates p counterclockwise by the given number of degrees, using the standard 2D rotation.
    /// </summary>
    Vector2 RotatePointAroundTransform(Vector2 p, float angles) {
        return new Vector2(Mathf.Cos(angles * Mathf.Deg2Rad) * p.x - Mathf.Sin(angles * Mathf.Deg2Rad) * p.y,
                             Mathf.Sin(angles * Mathf.Deg2Rad) * p.x + Mathf.Cos(angles * Mathf.Deg2Rad) * p.y);
    }

    /// <summary>
    /// Sets animator booleans from this frame's state: walking whenever x velocity is nonzero
    /// outside a slide, and the attack pose only while standing still.
    /// </summary>
    private void handleAnimations()
    {
        if(Mathf.Abs(velocity.x) > 0)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }

        if (!isSliding)
        {
            if(isMoving)
            {
                myAnimator.SetBool("isWalking", true);
                myAnimator.SetBool("isAttacking", false);
            }
            else
            {
                myAnimator.SetBool("isAttacking", isAttacking);
                myAnimator.SetBool("isWalking", false);
            }
        }
        else
        {
            myAnimator.SetBool("isWalking", false);
        }
        myAnimator.SetBool("isSliding", isSliding);
        myAnimator.SetBool("isSlideFinishing", isSlideFinishing);

        // Picks the sound in priority order: the slide loop, a single wall hit when the slide
        // ends, walkClip through playClipIntervals with 0.33, and otherwise looping off.
        if (isSliding)
        {
            haventPlayedHitWallClip = true;
            audioSFXC.setLoopingSFX(slideClip, true);
        }
        else if (isSlideFinishing)
        {
            if(haventPlayedHitWallClip)
            {
                audioSFXC.playClip(hitWallClip, 0f);
                haventPlayedHitWallClip = false;
            }
        }
        else if (isMoving)
        {
            haventPlayedHitWallClip = true;
            audioSFXC.playClipIntervals(walkClip, 0.33f);
        }
        else
        {
            haventPlayedHitWallClip = true;
            audioSFXC.turnOffLooping();
        }

    }

    /// <summary>
    /// Sets animator state 0 when on and 1 when off. engineFlameOn also gates the slide dust.
    /// </summary>
    private void enableEngineFlame(bool enable)
    {
        engineFlameOn = enable;
        if (enable)
        {
            engineFlameAnimator.SetInteger("state", 0);
        }
        else
        {
            engineFlameAnimator.SetInteger("state", 1);
        }
    }

    public struct RaycastOrigins {
        public Vector2 topLeft, topRight;
        public Vector2 bottomLeft, bottomRight;
    }

    public struct CollisionInfo {
        public bool above, below;
        public bool left, right;

        /// <summary>
        /// Called at the start of each frame, so the flags describe only this frame's rays.
        /// </summary>
        public void Reset() {
            above = below = false;
            left = right = false;
        }
    }

    public void UpdateRaycastOrigins() {
        Bounds bounds = bCollider.bounds;
        // Shrinks the box by skinWidth on every side, so rays start inside the collider.
        bounds.Expand(skinWidth * -2);

        raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
        raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
        raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
        raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
    }

    public void CalculateRaySpacing() {
        Bounds bounds = bCollider.bounds;
        bounds.Expand(skinWidth * -2);

        // At least two rays keeps the divisor nonzero and puts rays on both edges. Example: a
        // collider 2 units wide gives 2 - 0.16 = 1.84 across 9 gaps, about 0.204 per gap.
        verticalRayCount = Mathf.Clamp(verticalRayCount, 2, int.MaxValue);
        verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
    }

}
