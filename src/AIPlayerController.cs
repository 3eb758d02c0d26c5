using UnityEngine;

/// <summary>
/// AI ninja runner (tag AIPlayer) spawned by SpawnAIPlayer. It runs along the ground to each of its
/// waypoints in turn and waits waitTimeDurationAtPoint at each. At the last one it cheers if
/// cheerAtEnd, then either stays there (stopAfterFinishWaypoints) or walks the route back.
/// Lasers kill it and fans push it, as they do the player.
/// </summary>
[RequireComponent(typeof(PlayerController2D))]
public class AIPlayerController : MonoBehaviour {

	// SpawnAIPlayer sets these right after Instantiate; they are only read from Start on.
	public Vector3[] localWaypoints;
	public GameModeManager.NINJA_TYPE ninjaType;
	public bool cheerAtEnd = true;
	public bool stopAfterFinishWaypoints = true;
	public float moveSpeed = 7;
	public float waitTimeDurationAtPoint = 1;

	// Same jump kinematics as Player, so gravity and the applied-force cap match the ninja's.
	public float maxJumpHeight = 4;
	public float timeToJumpApex = .4f;
	public float maxFallSpeed = -20;

	public GameObject bloodExplosion;

	public RuntimeAnimatorController purpleNinjaAnimController;
	public RuntimeAnimatorController greenNinjaAnimController;
	public RuntimeAnimatorController blackNinjaAnimController;

	// A point counts as reached within this x distance; the runner stays on the ground, so y is
	// left to gravity.
	private const float reachedDistance = 0.3f;

	private PlayerController2D controller;
	private Animator myAnimator;
	private SpriteRenderer render;

	private Vector2 velocity;
	private float velocityXSmoothing;
	private float accelerationTimeAirborne = .2f;
	private float accelerationTimeGrounded = .1f;

	private float gravity;
	private float maxVelocityAppliedForce;

	private Vector2 appliedForce = Vector2.zero;
	private float appliedStep;
	private bool velocityWasReset = false;

	private Vector3[] globalWaypoints;
	private int toWaypointIndex = 0;
	private float waitUntil = 0;
	private bool finishedWaypoints = false;

	private bool isCheering = false;
	private bool isDead = false;
	private int facingDir = 1;

	void Start () {
		controller = GetComponent<PlayerController2D>();
		myAnimator = GetComponent<Animator>();
		render = GetComponent<SpriteRenderer>();

		setNinjaType();

		// gravity = -2h/t², -50 with the defaults; the force cap is three times the jump speed
		// (60), as in Player.
		gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
		maxVelocityAppliedForce = Mathf.Abs(gravity) * timeToJumpApex * 3f;

		// Waypoints are turned into world points once, from the spawn position.
		globalWaypoints = new Vector3[localWaypoints.Length];
		for (int i = 0; i < localWaypoints.Length; i++) {
			globalWaypoints[i] = localWaypoints[i] + transform.position;
		}
		if (globalWaypoints.Length == 0) {
			finishedWaypoints = true;
		}
	}

	void setNinjaType() {
		if (ninjaType == GameModeManager.NINJA_TYPE.PURPLE_NINJA) {
			myAnimator.runtimeAnimatorController = Instantiate(purpleNinjaAnimController) as RuntimeAnimatorController;
		} else if (ninjaType == GameModeManager.NINJA_TYPE.GREEN_NINJA) {
			myAnimator.runtimeAnimatorController = Instantiate(greenNinjaAnimController) as RuntimeAnimatorController;
		} else {
			myAnimator.runtimeAnimatorController = Instantiate(blackNinjaAnimController) as RuntimeAnimatorController;
		}
	}

	void Update () {
		// A dead runner stays where it died, hidden. A negative timeSync freezes it like the enemies.
		if (isDead || GameManager.Instance.timeSync < 0) {
			return;
		}

		HandleWaypoints();
		applyGravity();
		if (appliedForce != Vector2.zero) {
			HandleAppliedForce();
		}
		controller.Move(velocity * Time.deltaTime, false);

		if (controller.collisions.above || controller.collisions.below) {
			velocity.y = 0;
		}

		handleAnimations();
	}

	void HandleWaypoints() {
		float targetVelocityX = 0;

		if (!finishedWaypoints && Time.time >= waitUntil) {
			isCheering = false;
			float distanceX = globalWaypoints[toWaypointIndex].x - transform.position.x;
			if (Mathf.Abs(distanceX) <= reachedDistance) {
				reachedWaypoint();
			} else {
				targetVelocityX = Mathf.Sign(distanceX) * moveSpeed;
			}
		}

		velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
	}

	void reachedWaypoint() {
		// Stops on the point, as the enemies do, instead of easing past it.
		velocity.x = 0;
		velocityXSmoothing = 0;
		waitUntil = Time.time + waitTimeDurationAtPoint;

		if (toWaypointIndex < globalWaypoints.Length - 1) {
			toWaypointIndex++;
			return;
		}

		// Last point of the route.
		isCheering = cheerAtEnd;
		if (stopAfterFinishWaypoints) {
			finishedWaypoints = true;
		} else {
			// The route is walked back the same way; the point just reached becomes index 0.
			System.Array.Reverse(globalWaypoints);
			toWaypointIndex = (globalWaypoints.Length > 1) ? 1 : 0;
		}
	}

	void applyGravity() {
		// Same clamp as Player: at or past maxFallSpeed the speed is held there for the frame.
		if (velocity.y < maxFallSpeed) {
			velocity.y = maxFallSpeed;
		} else {
			velocity.y += gravity * Time.deltaTime;
		}
	}

	/// <summary>
	/// Same parameters and maths as Player.applyForce: the force is scaled by 40 and decays by
	/// step * 30 per second; resetForces replaces the force instead of adding to it, and
	/// resetVelocity clears the current speed on the next frame.
	/// </summary>
	public void applyForce(Vector2 force, float step, bool resetForces, bool resetVelocity) {
		if (resetVelocity) {
			velocityWasReset = true;
		}

		if (resetForces) {
			appliedForce = new Vector2(force.x * 40, force.y * 40);
		} else {
			appliedForce = new Vector2((appliedForce.x + force.x) * 40, (appliedForce.y + force.y) * 40);
		}

		appliedStep = step * 30;
	}

	void HandleAppliedForce() {
		if (velocityWasReset) {
			velocityWasReset = false;
			// Only the sign of x is kept, for facing.
			if (velocity.x > 0) {
				velocity.x = 0.001f;
			} else if (velocity.x < 0) {
				velocity.x = -0.001f;
			}
			velocity.y = 0;
		}

		// Forces into walls, ceiling or floor are dropped.
		if (Mathf.Sign(appliedForce.x) == 1 && controller.collisions.right)
			appliedForce.x = 0;
		if (Mathf.Sign(appliedForce.x) == -1 && controller.collisions.left)
			appliedForce.x = 0;
		if (Mathf.Sign(appliedForce.y) == 1 && controller.collisions.above)
			appliedForce.y = 0;
		if (Mathf.Sign(appliedForce.y) == -1 && controller.collisions.below)
			appliedForce.y = 0;

		Vector2 modifiedVelocity = new Vector2(velocity.x + appliedForce.x * Time.deltaTime, velocity.y + appliedForce.y * Time.deltaTime);

		if (modifiedVelocity.x <= maxVelocityAppliedForce * 1.5f) {
			velocity.x = modifiedVelocity.x;
		} else {
			velocity.x = maxVelocityAppliedForce * 1.5f;
			appliedForce.x = 0;
		}

		if (modifiedVelocity.y <= maxVelocityAppliedForce) {
			velocity.y = modifiedVelocity.y;
		} else {
			velocity.y = maxVelocityAppliedForce;
			appliedForce.y = 0;
		}

		appliedForce = Vector2.MoveTowards(appliedForce, Vector2.zero, appliedStep * Time.deltaTime);
	}

	void handleAnimations() {
		if (facingDir != controller.collisions.faceDir) {
			facingDir = controller.collisions.faceDir;
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}

		// The cheer is shown once the runner stands on the ground, as for the player.
		if (isCheering && controller.collisions.below) {
			myAnimator.SetBool("isJumpCheering", true);
			myAnimator.SetFloat("speed", 0f);
			myAnimator.SetBool("inAir", false);
		} else {
			myAnimator.SetBool("isJumpCheering", false);
			myAnimator.SetBool("inAir", !controller.collisions.below);
			if (Mathf.Abs(velocity.x) > 1) {
				myAnimator.SetFloat("speed", 1);
			} else {
				myAnimator.SetFloat("speed", 0f);
			}
		}
	}

	/// <summary>
	/// Killed by a laser beam: explodes like the player does. LaserController calls this every frame
	/// the beam touches it; only the first call counts.
	/// </summary>
	public void LazerDeath() {
		if (isDead) {
			return;
		}
		isDead = true;

		Instantiate(bloodExplosion, transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 359f)));

		// The body is hidden and loses its collider but is kept, so its position can still be read.
		render.enabled = false;
		controller.bCollider.enabled = false;
	}

	public bool IsDead() {
		return isDead;
	}
}
