/*
 * Drives a 2D sword enemy as a goal state machine that runs once per frame. Update finds ray
 * origins, runs the handler for the current goalNum, resolves horizontal and vertical collisions
 * with raycasts, adds gravity and any pushed force, then moves the transform by velocity times
 * deltaTime. While patrolling, the enemy walks between world waypoints that ping-pong by reversing
 * the array, and every arrival leads into a WAIT. Ray fans cast from the Head child pick a living
 * Player as the target, and the enemy then chases, turns or lunges, pauses after the attack, and
 * waits out a cooldown before chasing again. Damage and kill put the machine in DIE, spawn effects
 * by death type, count the kill outside replay mode and set isDead after deathTime seconds.
 */
using UnityEngine;

public class EnemySwordController : MonoBehaviour
{

    // Constants

    public const int DEATH_TYPE_NORMAL = 1;
    public const int DEATH_TYPE_FALL = 2;
    public const int DEATH_TYPE_EXPLOAD = 3;
    public const int DEATH_TYPE_NORMAL_NO_SOUND = 4;
    public const int DEATH_TYPE_LAVA = 5;
    public const int DEATH_TYPE_WATER_BLUE = 6;
    public const int DEATH_TYPE_SAW_BLADE = 7;
    public const int DEATH_TYPE_SPIKE = 8;

    private const int MOVE_FORWARD = 1; // goes towards the next waypoint until it reaches it or hits something, then waits

    private const int TURN_AROUND = 2; // flips faceDir then continues with goalAfterTurnAround

    private const int DIE = 3; // does nothing

    private const int ATTACK_PLAYER = 4; // lunges at the player, then keeps running at moveSpeed until the attack ends

    private const int WAIT = 5; // play wait for duration then goes back to the goalAfterWait

    private const int MOVE_TOWARDS_PLAYER = 6; // change velocity.x to speed the chase and wait for a attackDistance

    private const int BLOCK = 7; // hold block position standing still for blockDuration

    /// <summary>
    /// Holds still with the sword still active for afterAttackDuration, then returns to
    /// MOVE_TOWARDS_PLAYER with a cooldown started.
    /// </summary>
    private const int AFTER_ATTACK = 8;

	private const float attackCooldown = 2.0f;

    [Range(1f, 360f)]
    public int fov = 90;

    public float discoverSpawnUpDistance = 1.5f;

    public int targetRayCount = 4;
    //First movement values

    public float waitDuration = 1f;

    public float rayLength = 13f;

    public float rayLengthBehind = 3.5f;

    public int Health = 10;
    public float moveSpeed = 5;
    public float gravity = -50;
    public float maxFallSpeed = -20;
    public float attackDistance = 7f;
    public float attackDuration = 1f;
    public float afterAttackDuration = 0.5f;
    public float blockDuration = 1f;
    public float stopAttackingDistance = 20f;

    public float attackForce = 3f;
    public float attackStep = 6f;

    public LayerMask targetLayerMask;
    public LayerMask collisionMask;

    public Vector3[] localWaypoints;
    private Vector3[] globalWaypointsOriginal;
    private Vector3[] globalWaypoints;
    private int fromWaypointIndex;

    /// <summary>
    /// Starts as MOVE_FORWARD (1). Every handler reads and writes this one value to choose the next
    /// frame's behaviour.
    /// </summary>
    private int goalNum = 1;
    private bool disableGravity;
    private bool velocityWasReset;
    private Vector2 appliedForce = Vector2.zero;
    /// <summary>
    /// Rate, in force units per second, at which appliedForce shrinks toward zero. applyForce sets
    /// it to step * 30.
    /// </summary>
    private float appliedStep;
    private float accelerationTimeGrounded = .2f;
    private float accelerationTimeAirborne = .1f;
    private bool isBlocking;
    private bool isRunning;
    private bool isAttacking;
    private bool isDying;

    private int goalAfterWait;
    private int goalAfterTurnAround;
    /// <summary>
    /// 1 means the enemy faces right and -1 means left. It is kept in step with the sign of
    /// localScale.x by flipping both together.
    /// </summary>
    private int faceDir = 1;
    private bool isDead;
    private float deathTime = 3f;

    public GameObject bloodHit, bloodHitDirection, bloodExplosion, lavaSplash, waterSplash, discoverPlayer;

    public AudioClip swordSwing;

    [HideInInspector]
    public Vector2 velocity;
    private float velocityXSmoothing;
    public float skinWidth = .08f;

    public int verticalRayCount = 4;
    public int horizontalRayCount = 4;
    private int previousFaceDir = 1;
    private BoxCollider2D bCollider;
    private RaycastOrigins raycastOrigins;

    private Animator myAnimator;
    private SpriteRenderer sRenderer;
    private float verticalRaySpacing;
    private float horizontalRaySpacing;
    private CollisionInfo collisions;
    /// <summary>
    /// Time.time at which the current WAIT began. WaitGoal compares the time since then with
    /// waitDuration.
    /// </summary>
    private float waitTime;
    private GameObject Head;
    /// <summary>
    /// Set just before entering ATTACK_PLAYER so that the first attack frame starts the lunge and
    /// later frames only run and time it.
    /// </summary>
    private bool firstAttack;

    private bool isSingleWayPoint;
    private bool movedToSingleWayPoint;
    private int singleWaypointFacingDir;

    private bool pauseEnemy;

    /// <summary>
    /// Shared deadline, in Time.time seconds, for the attack, the after-attack pause, the attack
    /// cooldown and the block. Whichever goal is active reads it.
    /// </summary>
    private float timeToWait;
    private Player targetedPlayer;

    private EnemySwordColliderC swordColliderC;
    private AudioSFXController audioSFXC;
    private TrailRenderer trailRender;

    /// <summary>
    /// Makes sure only one discover marker is spawned per chase. MoveTowardsPlayerGoal clears it
    /// when the target is lost.
    /// </summary>
    private bool spawnedDiscover;

    private Transform deathEffectParentObject;

    private bool exploadOnDeath;

    private Vector3 deathBulletDir;

    // Use this for initialization
    void Start()
    {
        // Start needs a BoxCollider2D, Animator, SpriteRenderer, AudioSFXController and
        // TrailRenderer on this object, a child with EnemySwordColliderC, and a child named Head.
        bCollider = GetComponent<BoxCollider2D>();
        myAnimator = GetComponent<Animator>();
        sRenderer = GetComponent<SpriteRenderer>();
        audioSFXC = GetComponent<AudioSFXController>();
        trailRender = GetComponent<TrailRenderer>();
        swordColliderC = GetComponentInChildren<EnemySwordColliderC>();
        CalculateRaySpacing();
        faceDir = 1;
        Transform tran = transform.FindChild("Head");
        Head = tran.gameObject;
        // With no waypoints, Update returns at once and the enemy stays frozen until setWayPoints
        // supplies points. If setWayPoints already ran before Start, the world points it built are
        // kept.
        if (localWaypoints.Length == 0)
        {
            pauseEnemy = true;
        }
        else if(globalWaypoints == null)
        {
            initializeGlobalWayPoints();
        }
    }

    /// <summary>
    /// Turns each local waypoint into a world position by adding the enemy's position at the time
    /// of the call, so the patrol is anchored where the enemy stood then. For example, local
    /// (3,0,0) from (10,2,0) becomes (13,2,0). It also resumes Update.
    /// </summary>
    void initializeGlobalWayPoints()
    {
        if (localWaypoints.Length == 1)
        {
            isSingleWayPoint = true;
        }
        globalWaypoints = new Vector3[localWaypoints.Length];
        globalWaypointsOriginal = new Vector3[localWaypoints.Length];
        for (int i = 0; i < localWaypoints.Length; i++)
        {
            globalWaypoints[i] = localWaypoints[i] + transform.position;
            globalWaypointsOriginal[i] = localWaypoints[i] + transform.position;
        }

        pauseEnemy = false;
    }

    /// <summary>
    /// An empty array only logs a message and returns, so any earlier waypoints and the paused
    /// state are left as they were.
    /// </summary>
    public void setWayPoints(Vector3[] newLocalWayPoints)
    {
        localWaypoints = newLocalWayPoints;
        if (localWaypoints.Length == 0)
        {
            Debug.Log("No way points set....");
            return;
        }
        initializeGlobalWayPoints();


    }

    void MoveForwardGoal()
    {
        // Touching a wall counts as reaching the waypoint: the index advances and the enemy waits,
        // then heads for the next point.
        if (collisions.right || collisions.left)
        {
            incrementWayPointIndex();
            return;
        }
        // When the only waypoint has been reached, the enemy stays there and just turns back to
        // the facing it had on arrival.
        if (!movedToSingleWayPoint)
        {
            moveTowardsNextWaypoint(moveSpeed);
        }
        else
        {
            if (faceDir != singleWaypointFacingDir)
            {
                goalNum = TURN_AROUND;
                goalAfterTurnAround = MOVE_FORWARD;
                return;
            }
        }
        // Looks ahead first and checks behind only when nothing is seen in front. A hit has
        // already changed goalNum inside checkRayHit.
        if (!playerInFOV(true))
        {
            playerInFOV(false);
        }
    }

	void AttackPlayerGoal(){
		// First frame of the attack: arms the sword and lunges toward the player along the line
		// from Head to the player. targetedPlayer must already be set.
		if (firstAttack) {
			firstAttack = false;
			setAttack (true);

			Vector3 direction = (targetedPlayer.transform.position - Head.transform.position).normalized;
			float angle = Mathf.Atan2(direction.y,direction.x);


			Vector2 attackDirection = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)).normalized;

			Vector2 force = attackDirection * attackForce;
			// Both resets are true, so the lunge replaces any earlier push and starts from zero
			// velocity. For example, attackForce 3 becomes a force of 120 that decays at 6 * 30 =
			// 180 per second, which is gone in about 0.67 s.
			applyForce (force, attackStep, true, true);

			timeToWait = Time.time + attackDuration;
		} else {
			// Keeps running forward unless blocked on the side it faces. It leaves the attack only
			// once attackDuration has passed and the enemy is on the ground, so a lunge in the air
			// lasts until it lands.
			if(!((collisions.right && faceDir == 1) || (collisions.left && faceDir == -1)))
			{
				float targetVelocityX = moveSpeed * faceDir;
				velocity.x = Mathf.SmoothDamp (velocity.x, targetVelocityX, ref velocityXSmoothing, (collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
			}
			if(Time.time>timeToWait){
				if (collisions.below) {
					firstAttack = true;
					goalNum = AFTER_ATTACK;
					timeToWait = Time.time + afterAttackDuration;
				}
			}
		}
	}

	void AfterAttackGoal(){
		// The sword stays active during this pause, because setAttack(false) runs only when the
		// pause ends.
		velocity.x = 0;
		if(Time.time > timeToWait){
			// The 2 s cooldown set here gates the next attack, except at 1 unit or closer.
			goalNum = MOVE_TOWARDS_PLAYER;
			timeToWait = Time.time + attackCooldown;
            setAttack(false);
		}
	}
	
	void spawnDiscoverFunc(){
		if(!spawnedDiscover){
			spawnedDiscover = true;
			// The marker is placed discoverSpawnUpDistance above the collider and parented to the
			// enemy, so it moves with it.
			GameObject refabinstance =  Instantiate(discoverPlayer, bCollider.transform.position + transform.up*discoverSpawnUpDistance, transform.rotation) as GameObject;
			refabinstance.transform.parent = transform;
		}
	}
	
	void MoveTowardsPlayerGoal(){
		// A lost or dead target ends the chase. incrementWayPointIndex then overwrites goalNum
		// with WAIT, so patrol resumes after a waypoint wait.
		if(targetedPlayer == null || !targetedPlayer.IsAlive()){
			targetedPlayer = null;
			spawnedDiscover = false;
			goalNum = MOVE_FORWARD;
			incrementWayPointIndex();
			return;
		}
		float distanceBetween = Mathf.Abs(Vector2.Distance(transform.position,targetedPlayer.transform.position));
		// Gives up when the target is stopAttackingDistance or more away, or when a wall lies
		// between them on the target's side. The null target is then handled on the next frame by
		// the branch above.
		if(distanceBetween >= stopAttackingDistance || (transform.position.x > targetedPlayer.transform.position.x && collisions.left) || (transform.position.x < targetedPlayer.transform.position.x && collisions.right)){
			targetedPlayer = null;
		}else{
			// The && binds before ||. The enemy attacks within attackDistance once the cooldown is
			// over, or at 1 unit or less at any time. With attackDistance 7 it keeps chasing at 5
			// units during the cooldown, but attacks at 0.8.
			if (distanceBetween <= attackDistance && Time.time>timeToWait || distanceBetween <=1f) {
				firstAttack = true;
				goalNum = ATTACK_PLAYER;
			} else {
				// When the target is behind, the enemy turns for one frame and then goes on
				// chasing.
				if (faceDir == 1 && transform.position.x > targetedPlayer.transform.position.x || faceDir == -1 && transform.position.x < targetedPlayer.transform.position.x) {
					goalNum = TURN_AROUND;
					goalAfterTurnAround = MOVE_TOWARDS_PLAYER;
					velocity.x = 0;
				} else {
					float targetVelocityX = moveSpeed * faceDir;
					// Pushing into a wall smooths the speed toward 0 instead of moveSpeed.
					if(collisions.left && faceDir == -1){
						targetVelocityX = 0f;
					}
					else if(collisions.right && faceDir == 1){
						targetVelocityX = 0f;
					}
					velocity.x = Mathf.SmoothDamp (velocity.x, targetVelocityX, ref velocityXSmoothing, (collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
				}
			}
		}
    }

    void BlockGoal()
    {
        // The deadline comes from alertProjectile. When targetedPlayer is null, the chase handler
        // that follows sends the enemy back to patrol.
        isBlocking = true;
        velocity.x = 0f;

        if (Time.time > timeToWait)
        {
            isBlocking = false;
            timeToWait = 0f;
            goalNum = MOVE_TOWARDS_PLAYER;
        }
    }

    void TurnAroundGoal()
    {
        // Takes effect at once and lasts one frame. With velocity.x at 0, Update's facing check
        // does not flip the enemy back in the same frame.
        velocity.x = 0;
        goalNum = goalAfterTurnAround;
        faceDir *= -1;
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }


    void WaitGoal()
    {

        velocity.x = 0;
        // waitDuration is shared by every wait, so a duration set by a transition trigger stays
        // for later waypoint waits.
        if (Time.time - waitTime > waitDuration)
        {
            goalNum = goalAfterWait;
        }
        else
        {
            // While waiting, it checks behind first and then ahead, and stops at the first
            // sighting because that has already changed goalNum.
            if(playerInFOV(false)){
			return;
			}
			if(playerInFOV(true)){
			return;
			}
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A negative timeSync or pauseEnemy skips the whole frame, including gravity and
        // collision, so the enemy hangs in place.
        if(GameManager.Instance.timeSync < 0 || pauseEnemy){
            return;        
        }
        UpdateRaycastOrigins();

        HandleGoals();


        // The reset comes after HandleGoals, so handlers see the collision flags from the previous
        // frame.
        collisions.Reset();
        // Facing follows the sign of velocity. For example, a lunge that pushes velocity.x
        // negative turns the enemy left, and flipping localScale.x mirrors the sprite and its
        // children.
        if (velocity.x != 0)
        {
            previousFaceDir = faceDir;
            faceDir = (int)Mathf.Sign(velocity.x);
            if (previousFaceDir != faceDir)
            {
                Vector3 theScale = transform.localScale;
                theScale.x *= -1;
                transform.localScale = theScale;
            }
            HorizontalCollisions();
        }
        // Kill types that disable gravity keep velocity.y at 0, so the hidden body does not drift.
        if (!disableGravity)
        {
            applyGravity();
        }
        else
        {
            velocity.y = 0;
        }
        if (velocity.y != 0)
        {
            VerticalCollisions();
        }

        // The push is added after the collision rays. It is cut only on axes where a collision
        // flag points the same way.
        if (appliedForce != Vector2.zero)
        {
            HandleAppliedForce();
        }
        transform.Translate(velocity * Time.deltaTime);


        // Clearing velocity.y after any vertical contact makes gravity build up again from 0
        // rather than from the speed that hit the surface.
        hitAboveOrBelow();

        if (!isDead)
        {
            HandleAnimations();
        }
    }

    void HandleGoals()
    {
        // After kill, goalNum is DIE, whose case returns, so no handler runs even before isDead is
        // set.
        if (!isDying || !isDead)
        {
            switch (goalNum)
            {
                case MOVE_FORWARD:
                    MoveForwardGoal();
                    break;
                case TURN_AROUND:
                    TurnAroundGoal();
                    break;
                case ATTACK_PLAYER:
                    AttackPlayerGoal ();
                    break;
                case MOVE_TOWARDS_PLAYER:
                    MoveTowardsPlayerGoal();
                    break;
                case WAIT:
                    WaitGoal();
                    break;
                case BLOCK:
                    BlockGoal();
                    break;
			// Any goalNum that is not listed does nothing, and the enemy coasts under physics.
			case AFTER_ATTACK:
				AfterAttackGoal();
				break;
                case DIE:
                    return;
            }
        }
    }


    void moveTowardsNextWaypoint(float targetSpeed)
    {
        // Wraps the index into range and targets the next point. For example, with three points
        // and from = 2, the target is index 0.
        fromWaypointIndex %= globalWaypoints.Length;
        int toWaypointIndex = (fromWaypointIndex + 1) % globalWaypoints.Length;
        float distanceBetween = Vector3.Distance(transform.position, globalWaypoints[toWaypointIndex]);

        // Arrival is judged by 3D distance, within 0.3 units. On the sole waypoint, the current
        // facing is stored for MoveForwardGoal to hold.
        if (Mathf.Abs(distanceBetween) <= 0.3)
        {
            if (isSingleWayPoint)
            {
                singleWaypointFacingDir = faceDir;
                movedToSingleWayPoint = true;
            }
            incrementWayPointIndex();
            return;
        }
        if (collisions.left || collisions.right)
        {
            goalNum = WAIT;
            waitDuration = 99999;
            waitTime = Time.time;
            return;
        }

        // Passing the waypoint on x, or starting on its far side, turns the enemy around to walk
        // back to it.
        if (
             (faceDir == 1 && transform.position.x > globalWaypoints[toWaypointIndex].x)
         || (faceDir == -1 && transform.position.x < globalWaypoints[toWaypointIndex].x)
        )
        {
            goalNum = TURN_AROUND;
            goalAfterTurnAround = MOVE_FORWARD;
            velocity.x = 0;
            return;
        }


        float targetVelocityX = targetSpeed * faceDir;
        // SmoothDamp eases toward the target speed over about 0.2 s on the ground and 0.1 s in the
        // air. velocityXSmoothing carries its state between frames.
        velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
    }


    /// <summary>
    /// Scales the push by 40 and the decay by 30. For example, force (1,0) with step 2 gives
    /// appliedForce (40,0), which shrinks by 60 per second. resetVelocity makes the next
    /// HandleAppliedForce clear the current velocity first.
    /// </summary>
    public void applyForce(Vector2 force, float step, bool resetForces, bool resetVelocity)
    {
        if (resetVelocity)
        {
            velocityWasReset = true;
        }
        float movementFactor = 40;
        if (resetForces)
        {
            appliedForce = new Vector2(force.x * movementFactor, force.y * movementFactor);
        }
        else
        {
            // Only the new push is scaled; the stored force is already scaled.
            appliedForce = new Vector2(appliedForce.x + force.x * movementFactor, appliedForce.y + force.y * movementFactor);
        }
        appliedStep = step * 30;

    }

    void HandleAppliedForce()
    {
        // The reset happens once, on the next frame after applyForce, and also clears the
        // smoothing state so SmoothDamp does not pull against the push.
        if (velocityWasReset)
        {
            velocityWasReset = false;
            velocity.x = 0;
            velocity.y = 0;
            velocityXSmoothing = 0;
        }
        // A component pushing into a side that is already in contact is dropped for good, not just
        // for this frame.
        if (Mathf.Sign (appliedForce.x) == 1 && collisions.right)
        {						
            appliedForce.x = 0;			
        }
        if (Mathf.Sign (appliedForce.x) == -1 && collisions.left)
        {
            appliedForce.x = 0;
        }
        if (Mathf.Sign (appliedForce.y) == 1 && collisions.above)
        {			
            appliedForce.y = 0;
        }
        if (Mathf.Sign (appliedForce.y) == -1 && collisions.below)
        {
            appliedForce.y = 0;
        }
        // The force acts as an acceleration: each frame adds appliedForce * deltaTime to velocity.
        // At 60 fps, a force of 120 adds 2 units per second.
        velocity = new Vector2 (velocity.x + appliedForce.x * Time.deltaTime, velocity.y + appliedForce.y * Time.deltaTime);

        // The decay is linear. MoveTowards lowers the length by appliedStep * deltaTime and stops
        // at zero without overshooting.
        appliedForce = Vector2.MoveTowards(appliedForce, Vector2.zero, appliedStep * Time.deltaTime);
    }




    public void RemoveHealth(int dmg,Vector3 position)
    {
        // At 0 or less health, the kill is credited to the player outside replay mode. The death
        // uses the bullet direction that Damage stored, or zero if none was stored. Otherwise only
        // a blood spray is shown.
        Health = Health - dmg;
        if (Health <= 0) {
            if (!ReplayManager.Instance.isReplayMode)
            {
                GameSavedManager.Instance.incrementEnemiesKilledByYou();
            }
            kill(DEATH_TYPE_NORMAL, position, null, deathBulletDir);
        }
        else{
            normalDamage(position);
        }
    }


    void applyGravity()
    {
        // Caps fall speed, with one step of overshoot allowed. With gravity -50 at 60 fps each
        // frame adds about -0.83, so -19.5 becomes -20.33 and is set to -20 on the next frame.
        if (velocity.y < maxFallSpeed)
        {
            velocity.y = maxFallSpeed;
        }
        else
        {
            velocity.y += gravity * Time.deltaTime;
        }
    }

    void incrementWayPointIndex()
    {
        fromWaypointIndex++;
        // At the second-to-last index, the array is reversed and the index set to 0, so the walk
        // ping-pongs. For [A,B,C], after reaching C the array becomes [C,B,A] and the next target
        // is B. Every call ends in a waypoint wait.
        if (fromWaypointIndex >= globalWaypoints.Length-1)
        {
            fromWaypointIndex = 0;
            System.Array.Reverse (globalWaypoints);
        }
        goalNum = WAIT;
        goalAfterWait = MOVE_FORWARD;
        waitTime = Time.time;
        velocity.x = 0;
    }


    void hitAboveOrBelow()
    {
        if (collisions.above || collisions.below)
        {
            velocity.y = 0;
        }
    }

    void VerticalCollisions()
    {
        float sign = Mathf.Sign(velocity.y);
        float rayLength = Mathf.Abs(velocity.y * Time.deltaTime) + skinWidth;
        float reducedXVelocity = velocity.x * Time.deltaTime;
        // Rays are spread across the bottom or top edge and shifted by this frame's x movement.
        // Horizontal movement is already resolved, so the rays start where the collider is about
        // to be.
        for (int i = 0; i < verticalRayCount; i++)
        {
            Vector2 origin = (sign == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
            origin += Vector2.right * (verticalRaySpacing * i + reducedXVelocity);
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up * sign, rayLength, collisionMask);

            if (hit)
            {
                // The vertical velocity is shortened to stop exactly at the surface (the gap over
                // deltaTime, as the move scales velocity by it). The ray length is then reduced to
                // the hit, so later rays only accept nearer hits.
                velocity.y = (hit.distance - skinWidth) * sign / Time.deltaTime;
                rayLength = hit.distance;
                collisions.below = sign == -1;
                collisions.above = sign == 1;
            }
        }
    }

    void HorizontalCollisions()
    {
        float sign = Mathf.Sign(velocity.x);
        float rayLength = Mathf.Abs(velocity.x * Time.deltaTime) + skinWidth;
        // For |velocity.x| below skinWidth (0.08 by default), the ray is set to twice skinWidth,
        // so a slow creep still finds a wall just beyond the skin.
        if (Mathf.Abs(velocity.x) < skinWidth)
        {
            rayLength = 2 * skinWidth;
        }
        for (int i = 0; i < horizontalRayCount; i++)
        {
            // Rays start at the bottom corner of the side being moved toward and step upward by
            // horizontalRaySpacing.
            Vector2 origin = (sign == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
            origin += Vector2.up * (horizontalRaySpacing * i);
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.right * sign, rayLength, collisionMask);
            // The first hit stops horizontal motion completely, without moving up to the gap, and
            // ends the loop.
            if (hit)
            {
                collisions.left = sign == -1;
                collisions.right = sign == 1;
                velocity.x = 0;
                break;
            }

        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "EnemyTransitionCollider")
        {
            EnemyTransitionController etc = col.gameObject.GetComponent<EnemyTransitionController>();
            // Each transition collider acts only once. trigger() uses it up before its type is
            // read.
            if (etc.notTriggeredAndEnabled())
            {
                etc.trigger();
                if (etc.triggerType == EnemyTransitionController.TRIGGER_TYPE.WAIT)
                {
                    // The WAIT trigger pauses for floatValues[0] seconds and then resumes the goal
                    // that was active.
                    goalAfterWait = goalNum;
                    goalNum = WAIT;
                    waitDuration = etc.floatValues[0];
                    waitTime = Time.time;
                }
                else if (etc.triggerType == EnemyTransitionController.TRIGGER_TYPE.CHANGE_GOAL)
                {
                    // intValues[0] is used directly as goalNum, so it must match one of the
                    // private goal codes 1 to 8.
                    goalNum = etc.intValues[0];
                }
            }


        }
    }

    void HandleAnimations()
    {
        myAnimator.SetBool("isDying", isDying);
        if (!isDying)
        {
            // Any nonzero horizontal speed counts as running, including the slide of a lunge.
            if (Mathf.Abs(velocity.x) > 0)
            {
                isRunning = true;
            }
            else
            {
                isRunning = false;
            }
            myAnimator.SetBool("isBlocking", isBlocking);
            myAnimator.SetBool("isRunning", isRunning);
            myAnimator.SetBool("isAttacking", isAttacking);
        }else{
            myAnimator.SetBool("isBlocking", false);
            myAnimator.SetBool("isRunning", false);
            myAnimator.SetBool("isAttacking", false); 
        }
    }


    public bool alertProjectile(Vector3 projectilePosition)
    {
        // Reacts only while chasing, blocking or waiting. It turns to face the projectile and
        // blocks for blockDuration. Outside WAIT it also targets the player from GameManager, so
        // the block ends in a chase. The return value tells whether the enemy blocked.
        if (goalNum == MOVE_TOWARDS_PLAYER || goalNum == BLOCK || goalNum == WAIT)
        {
            if (faceDir == 1 && transform.position.x > projectilePosition.x || faceDir == -1 && transform.position.x < projectilePosition.x)
            {
                faceDir *= -1;
                Vector3 theScale = transform.localScale;
                theScale.x *= -1;
                transform.localScale = theScale;
            }
            if (goalNum != WAIT)
            {
                targetedPlayer = GameManager.Instance.getPlayer();
            }
            timeToWait = (Time.time + blockDuration);
            goalNum = BLOCK;
        
            return true;
        }
        return false;
    }



    bool playerInFOV(bool inFront)
    {
        // Nothing is seen while the sprite is not being rendered by any camera.
        if (!sRenderer.isVisible)
        {
            return false;
        }
        Vector2 angle;
        float rayLen;
        // Forward rays use rayLength and rear rays use rayLengthBehind. Both point along the world
        // x axis, set by faceDir.
        if (faceDir == 1 && inFront)
        {
            angle = Vector2.right.normalized;
            rayLen = rayLength;
        }
        else if (faceDir == 1 && !inFront)
        {
            angle = Vector2.left.normalized;
            rayLen = rayLengthBehind;
        }
        else if (faceDir != 1 && inFront)
        {
            angle = Vector2.left.normalized;
            rayLen = rayLength;
        }
        else
        {
            angle = Vector2.right.normalized;
            rayLen = rayLengthBehind;
        }

        if (checkRayHit(angle, rayLen, inFront))
        {
            return true;
        }

        // After the center ray, the fan checks the two edges at ±fov/2 and then the inner rays.
        // fov / 2 and fov / targetRayCount are integer divisions. With fov 90 and 4 rays, the step
        // is 22, and the rays fall at -23, -1, 21 and 43 degrees after the ±45 edges.
        Vector2 p = RotatePointAroundTransform(angle.normalized, -fov / 2);
        if (checkRayHit(p, rayLen, inFront))
        {
            return true;
        }

        Vector2 p2 = RotatePointAroundTransform(angle.normalized, fov / 2);
        if (checkRayHit(p2, rayLen, inFront))
        {
            return true;
        }

        Vector2 lastP = p;
        for (int i = 1; i <= targetRayCount; i++)
        {
            float division = fov / targetRayCount;
            Vector2 pn = RotatePointAroundTransform(angle.normalized, -fov / 2 + division * i);
            if (checkRayHit(pn, rayLen, inFront))
            {
                return true;
            }
            lastP = pn;
        }
        if (checkRayHit(lastP, rayLen, inFront))
        {
            return true;
        }
        return false;
    }

    bool checkRayHit(Vector2 angle, float length, bool inFront)
    {

        // The ray stops at the first collider on targetLayerMask, so anything else on that mask
        // blocks sight of the player.
        RaycastHit2D checkCollision = Physics2D.Raycast(Head.transform.position, angle, length, targetLayerMask);
        if (checkCollision && checkCollision.collider.tag == "Player")
        {
            Player player = checkCollision.collider.gameObject.GetComponent<Player>();
            if (player.IsAlive())
            {
                // Distance is measured from the body's position, not from Head, and is compared
                // with attackDistance to choose between chasing and attacking.
                float distanceBetween = Mathf.Abs(Vector2.Distance(player.transform.position, transform.position));
                targetedPlayer = player;
                spawnDiscoverFunc();
                if (inFront)
                {
                    if (distanceBetween > attackDistance)
                    {
                        goalNum = MOVE_TOWARDS_PLAYER;
                    }
                    else
                    {
                        firstAttack = true;
                        goalNum = ATTACK_PLAYER;
                    }
                }
                else
                {
                    goalNum = TURN_AROUND;
                    if (distanceBetween > attackDistance)
                    {
                        goalAfterTurnAround = MOVE_TOWARDS_PLAYER;
                    }
                    else
                    {
                        firstAttack = true;
                        goalAfterTurnAround = ATTACK_PLAYER;
                    }
                    // Clearing the deadline means a target found behind can be attacked right
                    // after the turn, with no cooldown.
                    timeToWait = 0;
                }

                return true;
            }
        }
        return false;
    }


    Vector2 RotatePointAroundTransform(Vector2 p, float angles)
    {
        // Rotates p counter-clockwise about the origin by the given number of degrees. For
        // example, (1,0) rotated by 90 gives (0,1).
        return new Vector2
            (
            Mathf.Cos(angles * Mathf.Deg2Rad) * p.x - Mathf.Sin(angles * Mathf.Deg2Rad) * p.y,
            Mathf.Sin(angles * Mathf.Deg2Rad) * p.x + Mathf.Cos(angles * Mathf.Deg2Rad) * p.y
            );
    }

    public bool IsDead()
    {
        // True from the moment kill marks the enemy dying, and from the default kill case only
        // once DisableEnemy has set isDead.
        return (isDying || isDead);
    }

    public bool Damage(int dmg, Vector3 position, bool exploadOnDeath, Vector3 bulletDirection)
    {
        // The flag and direction are stored before the death check, so they apply to this hit's
        // death. The return value is true when the enemy was already dead and took no damage.
        this.exploadOnDeath = exploadOnDeath;
        deathBulletDir = bulletDirection;
        if (!IsDead())
        {
            RemoveHealth(dmg, position);
            return false;
        }
        return true;
    }

    void setAttack(bool attacking)
    {
        // The swing sound plays only when the sword is armed. The trail, the attacking flag and
        // the sword collider follow the argument both ways.
        if (attacking)
        {
            audioSFXC.playClip(swordSwing, 0f);
        }
        trailRender.enabled = attacking;
        isAttacking = attacking;
        swordColliderC.setActive(attacking);
    }



    public void kill(int deathType, Vector3 position, Transform deathTransformParent = null)
    {
        // Passes a zero direction, so the blood from a normal death sprays away from the hit side.
        kill(deathType, position, deathTransformParent, Vector3.zero);
    }
    public void kill(int deathType, Vector3 position, Transform deathTransformParent, Vector3 bulletDirection) {
        // This guard makes repeated kills a no-op, so effects and kill counts happen once.
        if (goalNum == DIE)
        {
            return;
        }
        deathBulletDir = bulletDirection;
        deathEffectParentObject = deathTransformParent;
        // Before the death type is handled, sound is paused, any push is cleared and the sword is
        // disarmed.
        audioSFXC.pause();
        appliedForce = Vector2.zero;
        appliedStep = 0;
        setAttack(false);

        // An explosive hit from Damage replaces whatever death type the caller passed.
        if (exploadOnDeath)
        {
            deathType = DEATH_TYPE_EXPLOAD;
        }

        switch (deathType)
        {
            case DEATH_TYPE_NORMAL:
                goalNum = DIE;
                normalDamage(position);
                velocity = Vector2.zero;
                isDying = true;
                isRunning = false;
                isAttacking = false;
                break;
            case DEATH_TYPE_SPIKE:
                goalNum = DIE;
                spiked(position);
                velocity = Vector2.zero;
                isDying = true;
                isRunning = false;
                isAttacking = false;
                break;
            case DEATH_TYPE_NORMAL_NO_SOUND:
                goalNum = DIE;
                velocity = Vector2.zero;
                isDying = true;
                isRunning = false;
                isAttacking = false;
                break;
            // Fall, lava and water deaths hide the sprite and switch off gravity but leave the
            // colliders on. Lava and water add a splash.
            case DEATH_TYPE_FALL:
                goalNum = DIE;
                isDying = true;
                disableGravity = true;
                velocity = Vector2.zero;
                isRunning = false;
                isAttacking = false;
                sRenderer.enabled = false;
                break;
            case DEATH_TYPE_LAVA:
                goalNum = DIE;
                isDying = true;
                disableGravity = true;
                velocity = Vector2.zero;
                isRunning = false;
                isAttacking = false;
                sRenderer.enabled = false;
                lavalDeath(position);
                break;
            case DEATH_TYPE_WATER_BLUE:
                goalNum = DIE;
                isDying = true;
                disableGravity = true;
                velocity = Vector2.zero;
                isRunning = false;
                isAttacking = false;
                sRenderer.enabled = false;
                waterBlueDeath(position);
                break;
            // Saw blade deaths differ from explosions only in that the explosion effect is silent.
            // Both disable the body and sword colliders.
            case DEATH_TYPE_SAW_BLADE:
                goalNum = DIE;
                isDying = true;
                disableGravity = true;
                velocity = Vector2.zero;
                isRunning = false;
                isAttacking = false;
                sRenderer.enabled = false;
                bCollider.enabled = false;
                swordColliderC.GetComponent<BoxCollider2D> ().enabled = false;
                exploadDeath (position, false);
                break;
            case DEATH_TYPE_EXPLOAD:
                goalNum = DIE;
                isDying = true;
                disableGravity = true;
                velocity = Vector2.zero;
                isRunning = false;
                isAttacking = false;
                sRenderer.enabled = false;
                bCollider.enabled = false;
                swordColliderC.GetComponent<BoxCollider2D>().enabled = false;
                exploadDeath(position);
                break;
            default:
                // Any other number only hides the enemy and disables its colliders. isDying stays
                // false.
                goalNum = DIE;
                sRenderer.enabled = false;
                bCollider.enabled = false;
                swordColliderC.GetComponent<BoxCollider2D>().enabled = false;
                break;
        }

        if (!ReplayManager.Instance.isReplayMode)
        {
            GameSavedManager.Instance.incrementEnemiesKilled();
        }
        // Invoke looks the method up by name, so DisableEnemy must keep that name. isDead is set
        // three seconds later.
        Invoke("DisableEnemy", deathTime);
    }

    void DisableEnemy()
    {
        // Once this is set, Update stops driving animations, but physics still runs.
        isDead = true;	
    }

    public void spiked(Vector3 position) {
        // The blood spawns with a random rotation between 0 and 359 degrees about z.
        Instantiate(bloodHit, position, Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(0.0f, 359.0f)));
    }

    public void normalDamage(Vector3 position)
    {
        // Without a bullet direction, blood sprays away from the hit side. With one, an angle
        // nearer 90 (travelling right) than 270 (travelling left) puts the spray on the right,
        // offset 0.15 units from the center.
        if (deathBulletDir == Vector3.zero)
        {
            if (position.x < transform.position.x)
            {
                Instantiate(bloodHitDirection, new Vector3(transform.position.x + 0.15f, position.y, 0.0f), Quaternion.Euler(190.0f, -90.0f, 0.0f));
            }
            else
            {
                Instantiate(bloodHitDirection, new Vector3(transform.position.x - 0.15f, position.y, 0.0f), Quaternion.Euler(-170.0f, 90.0f, 0.0f));
            }
        }
        else
        {
            float ang = GameModeManager.AngleFromVector2(deathBulletDir);
            if (Mathf.Abs(ang - 90f) < Mathf.Abs(ang - 270f))
            {
                Instantiate(bloodHitDirection, new Vector3(transform.position.x + 0.15f, position.y, 0.0f), Quaternion.Euler(190.0f, -90.0f, 0.0f));
            }
            else
            {
                Instantiate(bloodHitDirection, new Vector3(transform.position.x - 0.15f, position.y, 0.0f), Quaternion.Euler(-170.0f, 90.0f, 0.0f));
            }
        }
    }

    public void exploadDeath(Vector3 position, bool sound = true)
    {
        // When sound is false, the spawned explosion must carry an AudioSFXController, whose
        // disable flag is set.
        GameObject refabinstance = Instantiate(bloodExplosion, position, Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(0.0f, 359.0f))) as GameObject;
        if (!sound)
        {
            refabinstance.GetComponent<AudioSFXController>().disable = true;
        }
    }

    void lavalDeath(Vector3 position)
    {
        // The splash takes the enemy's rotation. It is parented under the transform passed to
        // kill, when one was given.
        GameObject refabinstance = Instantiate(lavaSplash, position, transform.rotation) as GameObject;
        if (deathEffectParentObject != null)
        {
            refabinstance.transform.parent = deathEffectParentObject;
        }
    }

    void waterBlueDeath(Vector3 position)
    {
        GameObject refabinstance = Instantiate(waterSplash, position, transform.rotation) as GameObject;
        if (deathEffectParentObject != null)
        {
            refabinstance.transform.parent = deathEffectParentObject;
        }
    }

    public void UpdateRaycastOrigins()
    {
        // Expand(-2 * skin) shrinks each side by skinWidth, so rays start inside the collider. The
        // corners are recomputed every frame because the enemy moves.
        Bounds bounds = bCollider.bounds;
        bounds.Expand(skinWidth * -2);
        raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
        raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
        raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
        raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
    }

    public void CalculateRaySpacing()
    {
        Bounds bounds = bCollider.bounds;
        bounds.Expand(skinWidth * -2);


        // At least two rays are kept so that count - 1 is never zero. For example, a collider 1.0
        // wide with skin 0.08 leaves 0.84, and four rays are then 0.28 apart. Start computes this
        // once.
        verticalRayCount = Mathf.Clamp(verticalRayCount, 2, int.MaxValue);
        verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);


        horizontalRayCount = Mathf.Clamp(horizontalRayCount, 2, int.MaxValue);
        horizontalRaySpacing = bounds.size.y / (horizontalRayCount - 1);
    }

    void OnDrawGizmos()
    {
        if (localWaypoints != null)
        {
            Gizmos.color = Color.red;
            float size = .3f;

            for (int i = 0; i < localWaypoints.Length; i++)
            {
                // In play mode the crosses are drawn at the world waypoints, which reverse during
                // patrol. In the editor they follow the enemy's current position.
                Vector3 globalWaypointPos = (Application.isPlaying) ? globalWaypoints[i] : localWaypoints[i] + transform.position;
                Gizmos.DrawLine(globalWaypointPos - Vector3.up * size, globalWaypointPos + Vector3.up * size);
                Gizmos.DrawLine(globalWaypointPos - Vector3.left * size, globalWaypointPos + Vector3.left * size);
            }
        }

        Gizmos.color = Color.red;
        // Red shows the forward sight length and blue the rear one. Both are drawn along
        // transform.right, whatever the facing.
        Gizmos.DrawRay(transform.position, transform.right * rayLength);
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(transform.position, transform.right * -rayLengthBehind);
    }

    /// <summary>
    /// Corners of the collider bounds shrunk by skinWidth, where the collision rays start.
    /// </summary>
    public struct RaycastOrigins
    {
        public Vector2 topLeft, topRight;
        public Vector2 bottomLeft, bottomRight;
    }

    /// <summary>
    /// Contact flags set by the collision passes and cleared once per frame after the goal handlers
    /// run.
    /// </summary>
    public struct CollisionInfo
    {
        public bool above, below;
        public bool left, right;

        public void Reset()
        {
            above = below = false;
            left = right = false;
        }
    }
}
