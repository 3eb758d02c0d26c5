using UnityEngine;

/**
 * This class will be in charge of the logic behind the turrets. 
 */ 
public class TurretController : MonoBehaviour {
	public enum TurretTypes {
		LOCK_ON,
		NORMAL
	}

	public enum TurretAmmo {
		MISSLE_LOCK_ON,
		MISSLE_STRAIGHT,
		BULLET,
		GRENADE
	}

	/**
	 * The time in seconds between two shots 
	 */
	public float rateOfFire = 2f;
	private float timeBeforeShoot;
	/**
	 * The object to shoot from the turret 
	 */ 
	public GameObject bulletToShoot;
	public GameObject missleToShoot;
	public GameObject grenadeToShoot;

	/**
	 * The flash spawned at the nozzle on each shot 
	 */ 
	public GameObject barrelFlash;

	/**
	 * The speed of the projectiles 
	 */ 
	public float projectileSpeed = 20f;
	public float missleSpeed = 15f;
	public float missleRotateSpeed = 40f;

	public TurretTypes turretType = TurretTypes.NORMAL;
	public TurretAmmo turretAmmo = TurretAmmo.BULLET;

	private ActivateeController activateC;

	/**
	 * The offset shift when the turret starts shooting 
	 * Therefore if the offset is 1, the turret will wait 1sec to start shooting 
	 */ 
	public float offset;
	private Vector2 originalDir;
	private Quaternion originalRotation;

	// ------------ FOV ------------ //
	[Range(1,360)]
	public int fov = 45;
	public LayerMask targetLayerMask;
	public float rayLength = 10f;
	public int rayCount;

	private float rotationSpeed = 10f;
	
	private const float waitForAnotherBeepTime = 1f;
	private float beepTimeOutTime = 0f;
		
	private const float shootAnimationTime = 0.75f;

	private Animator animator;

	private GameObject Nozzle;

	private AudioSFXController audioSFXC;

	private int targetedPlayer;
	public AudioClip lockOnBeep;

	// since the trigger to shoot is time based, all turrets will shoot
	// at the same time
	// i.e two turrets will shoot 0.5s, 1.0s, 1.5s .....
	// 
	// to add some randomness, we shift all forward by a random amount
	// this shift will be the amount the turret needs to wait for it to
	// start shooting
	private float syncedTimeInitial;
	private bool timeSynced;
	// this ensures that all subsequent bullets are shot on the correct
	// time
	private int shotCount;

	private int targetPlayerLastUpdate;

	 void Start () {
		animator = GetComponent<Animator> ();
		audioSFXC = GetComponent<AudioSFXController> ();

		originalRotation = transform.rotation;
		originalDir = transform.right;

		activateC = GetComponent<ActivateeController> ();

		// Below 0.6s between shots the animator is frozen, so the shoot animation never plays;
		// isShooting is still set for 0.75s on every shot.
		if (rateOfFire < 0.6f) {
			animator.speed = 0f;		
		}

		Transform nozzleT = this.transform.FindChild("Nozzle");
		Nozzle = nozzleT.gameObject;
	}

	public void targetAquiredTurret(int target)
	{
		targetedPlayer = target;
		pointAtTarget ();
	}

	private void pointAtTarget()
	{
		GameObject playerObj =  GameManager.Instance.getPlayerObject (); 

		Vector3 vectorToTarget = playerObj.transform.position - this.transform.position;
		vectorToTarget	= vectorToTarget.normalized;
		// Shots travel along transform.right, so the Z rotation is set to the angle of the vector
		// to the player, in degrees.
		float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
	}

	private void ShootTurret()
	{
		Instantiate (barrelFlash, Nozzle.transform.position, this.gameObject.transform.rotation);
		animator.SetBool ("isShooting", true);
		// Clears isShooting once the 0.75s shoot animation has had time to play.
		Invoke ("TurnOffShooting", shootAnimationTime);

		if (turretAmmo == TurretAmmo.BULLET) {
			GameObject shotBullet = Instantiate (bulletToShoot, Nozzle.transform.position, this.gameObject.transform.rotation) as GameObject;

			Rigidbody2D shotRigidBody = shotBullet.GetComponent<Rigidbody2D> ();
			shotRigidBody.AddForce (transform.right * projectileSpeed, ForceMode2D.Impulse);
		} else if (turretAmmo == TurretAmmo.MISSLE_LOCK_ON) {
			GameObject shotMissle = Instantiate (missleToShoot, Nozzle.transform.position, this.gameObject.transform.rotation) as GameObject;

			RocketController shotRocketController = shotMissle.GetComponent<RocketController> ();
			shotRocketController.setTargetPlayerNumber(targetedPlayer, missleSpeed, 40f);		
			shotRocketController.rotationSpeed = missleRotateSpeed;

		} else if (turretAmmo == TurretAmmo.MISSLE_STRAIGHT) {
			GameObject shotMissle = Instantiate (missleToShoot, Nozzle.transform.position, this.gameObject.transform.rotation) as GameObject;
			RocketController shotRocketController = shotMissle.GetComponent<RocketController> ();
			shotRocketController.setGoStraight (missleSpeed);
		} else if (turretAmmo == TurretAmmo.GRENADE) {
			// The grenade gets a random spin, but its velocity always follows the turret's facing,
			// not that spin.
			GameObject shotGrenade = Instantiate (grenadeToShoot, Nozzle.transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 359f)))) as GameObject;
			GrenadeController grenderController = shotGrenade.GetComponent<GrenadeController> ();
			grenderController.setVelocity (missleSpeed * transform.right, 3f);
		}
	}

	private void TurnOffShooting()
	{
		animator.SetBool ("isShooting", false);
	}

	void Update () {
		if (!timeSynced) {
			// check if the time is synced yet
			if (GameManager.Instance.timeSync > 0) {
				timeSynced = true;
				syncedTimeInitial = Time.time;
				// The first shot comes rateOfFire + offset after sync. With rateOfFire 2, offset 1
				// and sync at t=10, it fires at 13.
				timeBeforeShoot = Time.time + rateOfFire + offset;
				shotCount = 1;
			} else {
				return;
			}
		}

		if (!activateC.isActive ()) {
			// While inactive, both the next shot time and offset move forward by the elapsed time,
			// so the schedule resumes with the same spacing.
			timeBeforeShoot += Time.deltaTime;
			offset += Time.deltaTime;
			return;

		}


		// check if time to shoot
		if (turretType == TurretTypes.NORMAL) {
			if (Time.time >= timeBeforeShoot) {
				shotCount += 1;
				// The next shot is computed from the sync time, not from now, so late frames cause
				// no drift. Continuing the example, shotCount 2 gives 2*2+10+1 = 15.
				timeBeforeShoot = rateOfFire * shotCount + syncedTimeInitial + offset;
				ShootTurret ();
			}
		} else if (turretType == TurretTypes.LOCK_ON) {
			playerInFOV();
			// 0 means no lock; playerInFOV sets it to 0 when no ray hits.
			if (targetedPlayer != 0) {
				pointAtTarget ();

				// A beep plays only on a new lock. The last target is kept for
				// waitForAnotherBeepTime after losing sight, so a lock regained within 1s stays
				// silent.
				if (targetPlayerLastUpdate != targetedPlayer) {
					audioSFXC.playClip(lockOnBeep, 0f);
					
				}
				beepTimeOutTime = Time.time;

				// update targetPlayerLastUpdate locally 
				targetPlayerLastUpdate = targetedPlayer;

				if (Time.time >= timeBeforeShoot) {
					// Lock-on turrets fire rateOfFire after their last shot and do not follow the
					// shared schedule.
					timeBeforeShoot = Time.time + rateOfFire;
					ShootTurret ();
				}
			} else {
				if (targetPlayerLastUpdate != 0) {
					if (Time.time - beepTimeOutTime > waitForAnotherBeepTime) {
						// lock time out
						targetPlayerLastUpdate = 0;
					}
				}
				transform.rotation = Quaternion.RotateTowards(transform.rotation, originalRotation, rotationSpeed * Time.deltaTime);
			}

		}


	}

	bool playerInFOV()
	{
		// Rays start from the facing at Start, so the field of view does not turn while the turret
		// tracks a player.
		Vector2 startingAngle = originalDir;
		if (checkRayHit (startingAngle, rayLength)) {
			return true;
		}



		// fov is an int, so fov / 2 truncates: 45 gives -22 and 22 degrees.
		Vector2 firstRay = RotatePointAroundTransform (startingAngle.normalized, -fov / 2);
		if (checkRayHit (firstRay, rayLength)) {
			return true;
		}

		Vector2 lastRay = RotatePointAroundTransform (startingAngle.normalized, fov / 2);
		if (checkRayHit (lastRay, rayLength)) {
			return true;
		}

		Vector2 previousRay = firstRay;
		for (int i = 1; i <= rayCount; i++) {
			// The body runs only when rayCount >= 1, so this integer division never divides by
			// zero. With fov 45 and rayCount 5 the step is 9, giving -13, -4, 5, 14 and 23
			// degrees.
			float individualRayAngle = (fov / rayCount);
			Vector2 individualRayDir = RotatePointAroundTransform (startingAngle.normalized, (-fov / 2 ) + individualRayAngle * i);
			if (checkRayHit (individualRayDir, rayLength)) {
				return true;
			}
			previousRay = individualRayDir;
		}

		if (checkRayHit (previousRay, rayLength)) {
			return true;
		}

		targetedPlayer = 0;
		return false;
	}

	bool checkRayHit(Vector2 angle, float length)
	{
		RaycastHit2D hit = Physics2D.Raycast(this.transform.position, angle, length, targetLayerMask);
		// Only a living player locks the turret; a hit on a dead one returns false and the next
		// ray is tried.
		if (hit && hit.collider.tag == "Player") {
			Player playerHit = hit.collider.gameObject.GetComponent<Player>();
			int playerNumber = playerHit.getPlayerNumber();
			if (playerHit.isAlive) {
				targetedPlayer = playerNumber;
				return true;
			}
		}
		return false;
	}

	Vector2 RotatePointAroundTransform(Vector2 p, float angles) {
		// Rotates p counterclockwise by the given number of degrees.
		return new Vector2(Mathf.Cos(angles * Mathf.Deg2Rad) * p.x - Mathf.Sin(angles * Mathf.Deg2Rad) * p.y, Mathf.Sin(angles * Mathf.Deg2Rad) * p.x + Mathf.Cos(angles * Mathf.Deg2Rad) * p.y);
	}		
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawRay(this.transform.position, this.transform.right * rayLength);
	}


}
