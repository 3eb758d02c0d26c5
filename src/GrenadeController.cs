using UnityEngine;

public class GrenadeController : MonoBehaviour {

	/// <summary>
	/// Share of speed kept after each bounce; 10 units/s becomes 6 units/s.
	/// </summary>
	private const float elasticity = 0.6f;
	private const float velocityYThreshold = 0.5f;
	private const float rotateSpeed = 50f;

	public float gravity = -20f;
	public float maxFallSpeed = -10f;
	public float airResistance = 0.5f; 

	/// <summary>
	/// Collision Layer mask.
	/// </summary>
	public LayerMask collisionMask;

	public float aliveTime = 3f; 			//!< time alive after being activated
	public GameObject explosionEffect;

	private bool shooterSet; 				//!< Shooter of explosive was set.
	private GameObject shooter; 			//!< Object of shooter of the explosive.

	// Grenade Velocity.
	private Vector2 velocity;

	// Force applied to the grenade by some other object. This will decay over time. (ex. wind, explosions, etc..).
	private Vector2 appliedForce = Vector2.zero;

	private bool onGround; // Ground flag is true if the grenade collides with the ground when moving down.
	private bool activated; // wether or not the grenade has been thrown

	/// <summary>
	/// Assigned only in setVelocity, so it stays 0 until the grenade is thrown.
	/// </summary>
	private int grenadeNum; // Non-static value to check which grenade has been hit

	private float appliedStep;

	private bool velocityWasReset = false;

	//!< static var to track spawned grenades
	public static int grenadeCount = 0;
	
	/// <summary>
	/// Set shooter.
	/// </summary>
	/// <param name="gameObj">GameObject of shooter.</param>
	public void setShooter(GameObject gameObj) {
		shooter = gameObj;
		shooterSet = true;
	}

	/// <summary>
	/// Sets the velocity.
	/// </summary>
	public void setVelocity(Vector2 velocity, float timeToLive = 3f) {
		// Post-increment: the first thrown grenade gets 0 and the shared counter becomes 1.
		grenadeNum = grenadeCount++;
		// Timed explosion; any earlier trigger destroys the grenade and cancels it with the
		// object.
		Invoke("DestroyGrenadeTimer", timeToLive);
		activated = true;
		this.velocity = velocity;
	}

	public int getGrenadeNum() {
		return grenadeNum;
	}
	
	/// <summary>
	/// Update pipeline for the grenade
	/// </summary>
	private void Update() {
		if (!activated) {
			return;
		}
		// A negative timeSync pauses all grenade movement.
		if (GameManager.Instance.timeSync < 0) {
			return;
		}
		applyGravity();
		applyAirResistance();
		// Forces are applied after gravity and drag but before collision checks, so the raycast
		// sees the final velocity of the frame.
		if (appliedForce != Vector2.zero)
		{
			HandleAppliedForce();
		}
		checkCollisions();
		if(velocity.x != 0)
			transform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed * -velocity.x);
		transform.Translate(velocity * Time.deltaTime, Space.World);
	}
	
	/// <summary>
	/// Applies the gravity.
	/// </summary>
	private void applyGravity() {
		if (onGround) {
			velocity.y = 0;
		}
		// Once the fall speed goes past maxFallSpeed it is clamped for that frame instead of
		// accelerating further.
		if (velocity.y < maxFallSpeed) {
			velocity.y = maxFallSpeed;
		} else {
			velocity.y += gravity * Time.deltaTime; 
		}
	}
	
	/// <summary>
	/// Applies the force.
	/// </summary>
	/// <param name="force">Force.</param>
	public void applyForce(Vector2 force, float step, bool resetForces, bool resetVelocity)
	{
		if (resetVelocity){
			velocityWasReset = true;
		}
		if (resetForces) {
			// Forces are scaled by 40 and the decay step by 30; force (1, 0) with step 1 gives
			// (40, 0) falling toward zero at 30 per second.
			appliedForce = new Vector2(force.x * 40f, force.y * 40f);
		} else {
			// Only the new push is scaled; the remaining force is already scaled.
			appliedForce = new Vector2(appliedForce.x + force.x * 40f, appliedForce.y + force.y * 40f);
		}
		appliedStep = step * 30;
	}
	
	/// <summary>
	/// Handles the applied force.
	/// </summary>
	private void HandleAppliedForce()
	{
		if (velocityWasReset) {
			velocityWasReset = false;
			// Keeps only the sign of the horizontal velocity so the new force sets the speed from
			// almost zero.
			if (velocity.x > 0) {
				velocity.x = 0.001f;
			}
			else if (velocity.x < 0) {
				velocity.x = -0.001f;
			}
			velocity.y = 0;
		}
		velocity = new Vector2 (velocity.x + appliedForce.x * Time.deltaTime, velocity.y + appliedForce.y * Time.deltaTime);
		appliedForce = Vector2.MoveTowards(appliedForce, Vector2.zero, appliedStep * Time.deltaTime);
	}

	/// <summary>
	/// Applies air resistance.
	/// Slowing the rigidbody gradually over time.
	/// </summary>
	private void applyAirResistance() {
		if (velocity.x != 0) {
			// Lerp by airResistance times deltaTime removes that share each frame; at 0.5 and 60
			// fps about 0.8% per frame.
			velocity.x = Mathf.Lerp(velocity.x, 0, airResistance * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Checks the collisions.
	/// </summary>
	private void checkCollisions() {
		onGround = false;
		float velocityDirection = velocity.y;
		// The ray length uses the larger velocity component; the 0.2 margin catches surfaces just
		// ahead.
		if ((Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y))) {
			velocityDirection = velocity.x;	
		}
		float rayLength = Mathf.Abs(velocityDirection * Time.deltaTime) + 0.2f;
		RaycastHit2D hit = Physics2D.Raycast(transform.position, velocity.normalized, rayLength, collisionMask);
		if (hit) {
			// With deltaTime on both sides this is |velocity.y| < 0.5 while falling, so slow
			// downward contacts settle the grenade.
			if (velocity.y < 0 && Mathf.Abs(velocity.y * Time.deltaTime) < velocityYThreshold * Time.deltaTime) {
				onGround = true;
			}
			// Only the grenade's own raycast bounces it; trigger contacts never change its
			// velocity.
			velocity = Vector2.Reflect(velocity, hit.normal) * elasticity;
		}
	}

	/// <summary>
	/// Check collision with a player.
	/// </summary>
	/// <param name="col">Collision with Player.</param>
	private void OnTriggerEnter2D(Collider2D col) {
		string tag = col.tag;
		if (tag == "Player") {
			Player scr = col.gameObject.GetComponent<Player>();
			// killPlayer must report success before the grenade explodes; otherwise it passes on.
			if (scr.IsAlive() && scr.killPlayer(Player.DEATH_TYPE_EXPLOAD, false, col.transform.position)) {
				explosion();
				Destroy(gameObject);
			}
		}
		// if the collision is on a kunai, destroy the grenade
		else if (tag == "Kunai") {
			Destroy(gameObject);
		} else if (tag == "Enemy") {
			// Enemies are only hit after setShooter, and never the shooter itself.
			if (shooterSet && shooter != col.gameObject) {
				EnemyController scr = col.gameObject.GetComponent<EnemyController>();
				if (!scr.IsDead()) {
					scr.kill(EnemyController.DEATH_TYPE_EXPLOAD, col.transform.position);
					explosion();
					Destroy(gameObject);
				}
			}
		} else if (tag == "EnemySword") {
			EnemySwordController scr = col.gameObject.GetComponent<EnemySwordController>();
			if (!scr.IsDead()) {
				scr.kill(4, col.transform.position, null);
				explosion();
				Destroy(gameObject);
			}
		} else if (tag == "Killzone") {
			KillzoneController.KILLZONE_TYPE type = col.GetComponent<KillzoneController>().type;
			if (type == KillzoneController.KILLZONE_TYPE.WATER_BLUE || type == KillzoneController.KILLZONE_TYPE.LAVA || type == KillzoneController.KILLZONE_TYPE.WATER) {
				explosion();
				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Spawns the explosion effect.
	/// </summary>
	public void explosion() {
		Instantiate(explosionEffect, gameObject.transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 359f)));	
	}
	
	/// <summary>
	/// Explodes and destroys the grenade when its timer runs out.
	/// </summary>
	private void DestroyGrenadeTimer() {
		explosion ();
		Destroy (gameObject);
	}
}
