/*
 * Drives a patrolling 2D enemy that walks between waypoints, looks for players with a fan of
 * raycasts, turns and fires bullets, missiles or grenades, and plays one of several deaths. Each
 * Update runs IsOwnerUpdate, which dispatches on goalNum to a goal method and then applies
 * gravity, vertical ray collisions and movement. Goals hand control to each other only by setting
 * goalNum and the matching goalAfterWait, goalAfterTurnAround, goalAfterShoot or previousGoal.
 * Firing is split into timed steps through Invoke: a start-up delay before the projectile spawns,
 * then a stop delay before isShooting clears. Transition triggers and the public kill and Damage
 * calls can override the current goal from outside.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour {

	/// <summary>
	/// Seconds after the last targeted shot before the same player can raise the discovered bubble
	/// again.
	/// </summary>
	private const float waitForAnotherDiscover = 4f; // time between bubble showing up
	/// <summary>
	/// Death types are passed to kill and destroyBody; any value not listed in kill's switch just
	/// hides the sprite and disables the collider.
	/// </summary>
	public const int DEATH_TYPE_NORMAL = 1;     // blood spurt
	public const int DEATH_TYPE_FALL = 2;	    // fall off ledge
	public const int DEATH_TYPE_SECRET = 3;
	public const int DEATH_TYPE_EXPLOAD = 4;
	public const int DEATH_TYPE_NORMAL_NO_SOUND = 5;
	public const int DEATH_TYPE_WATER_BLUE = 6;
	public const int DEATH_TYPE_SAW_BLADE = 7;
	public const int DEATH_TYPE_SPIKED = 8;

	/// <summary>
	/// The ammo choice decides which prefab and nozzle are used when firing; the armor choice picks
	/// the health pool and animator in Start.
	/// </summary>
	public enum EnemyAmmo {MISSLE_LOCK_ON, MISSLE_STRAIGHT, BULLET, GRENADE};
	public enum EnemyAmor {NO_ARMOR, ARMOR};
	public enum EnemyTypes {NORMAL, BAZOOKA};

	public EnemyController.EnemyAmmo enemyAmmo = EnemyController.EnemyAmmo.BULLET;

	public EnemyController.EnemyAmor enemyArmor;
	public EnemyController.EnemyTypes enemyType;

	public RuntimeAnimatorController normalAnimatorController;
	public RuntimeAnimatorController bazookaAnimatorController;
	public RuntimeAnimatorController normalArmorAnimatorController;
	public RuntimeAnimatorController bazookaArmorAnimatorController;

	public LayerMask targetLayerMask;
	public LayerMask verticalCollisionMask;
	
	public Vector3[] localWaypoints;

	public GameObject bulletToShoot;

	public GameObject missleToShoot;

	public GameObject grenadeToShoot;
	public Vector2 grenadeVelocity = new Vector2(20f,5f);
		
	public GameObject barrelFlash;

	public GameObject bazookaFlash;

	public GameObject bloodHitDirection;

	public GameObject bloodHit;

	public GameObject bloodExplosion;

	public GameObject waterSplash;

	public GameObject discoverPlayer;
	public float discoverSpawnUpDistance = 1.5f ; // is hacking way of placing the "discovered" bubble right to stop

	/// <summary>
	/// Time of the last targeted shot, compared with waitForAnotherDiscover in AttackPlayerGoal.
	/// </summary>
	private float lastDiscoverTime;
	/// <summary>
	/// Number of the player the bubble was last shown for; 0 means none, so the next targeted shot
	/// shows the bubble again.
	/// </summary>
	private int targetPlayerLastUpdate;
	/// <summary>
	/// Increased on every targeted shot and handed to ResetTargetPlayerLastUpdate, which only
	/// clears the bubble state if no newer shot has happened since.
	/// </summary>
	private int targetedPlayerCtr;

	/// <summary>
	/// Set from healthNormal or healthArmor in Start and lowered by RemoveHealth.
	/// </summary>
	private int Health;
	private bool isRunning;
	private bool isShooting;
	private bool isDying;

	private float shootAnimationStartUpPistol = .2f;
	private float shootAnimationStopPistol = .5f;

	private float shootAnimationStartUpBazooka = .2f;
	private float shootAnimationStopBazooka = .5f;

	/// <summary>
	/// Goal to resume once WaitGoal's time runs out, and once TurnAroundGoalRPC has flipped the
	/// enemy.
	/// </summary>
	private int goalAfterWait;
	private int goalAfterTurnAround;
	private bool isDead;

	/// <summary>
	/// Unreversed copy of the world waypoints; globalWaypoints itself is reversed in place at the
	/// end of each pass.
	/// </summary>
	private Vector3[] globalWaypointsOriginal;
	private Vector3[] globalWaypoints;

	private int fromWaypointIndex;
	public float cooldownShoot = 1.5f;

	/// <summary>
	/// Starts at 1, which is MOVE_FORWARD.
	/// </summary>
	private int goalNum = 1;
	public float moveSpeed = 5f;
	private float accelerationTimeGrounded = .2f;
	private float accelerationTimeAirborne = .1f;
	
	private bool disableGravity = false;
	private Vector2 velocity;
	private float velocityXSmoothing;
	
	public float gravity = -50f;
	public float maxFallSpeed = -20f;

	/// <summary>
	/// Goal codes read by the switch in IsOwnerUpdate; DIE has no handler, so an enemy in it does
	/// nothing more from goal logic.
	/// </summary>
	private const int MOVE_FORWARD = 1;
	private const int TURN_AROUND = 2;
	private const int DIE = 3;
	private const int ATTACK_PLAYER = 4;
	private const int WAIT = 5;
	private const int TURN_AROUND_ATTACK = 6;
	private const int SHOOT = 7;

	public int healthArmor = 20;
	public int healthNormal = 10;

	public float skinWidth = .08f;
	
	public int verticalRayCount = 4;
	
	private int faceDir = 1;

	/// <summary>
	/// Seconds between the start of a death and DisableEnemy setting isDead.
	/// </summary>
	private float deathTime = 3f;

	/// <summary>
	/// Total angle of the vision cone in degrees, split evenly on both sides of the facing
	/// direction in playerInFOV.
	/// </summary>
	[Range(1,360)]
	public int fov = 68;
	/// <summary>
	/// Number of extra rays swept across the cone beside the centre and edge rays.
	/// </summary>
	public int targetRayCount = 4;
	public float waitDuration = 1f;
	public float rayLength = 10f;
	public float rayLengthBehind = 3.5f;

	public float projectileSpeed = 10f;

	private EnemyController.RaycastOrigins raycastOrigins;
	
	private EnemyController.CollisionInfo collisions;

	/// <summary>
	/// Id of the last hit taken in Damage, so a repeated id is ignored.
	/// </summary>
	private int lastKnifeNum = -1;

	/// <summary>
	/// Runs once: caches components, picks an animator copy and health from the type and armor,
	/// finds the child transforms Nozzle, Head and BazookaNozzle, and sets up waypoints. An enemy
	/// with no local waypoints is paused until setWayPoints supplies some.
	/// </summary>
	void Start(){
		
		bCollider = GetComponent<BoxCollider2D> ();
		myAnimator = GetComponent<Animator> ();
		sRenderer = GetComponent<SpriteRenderer> ();
		// set animator controller depending on enemy type/amor
		if (enemyType == EnemyController.EnemyTypes.NORMAL) {
			if(enemyArmor == EnemyController.EnemyAmor.NO_ARMOR){
				myAnimator.runtimeAnimatorController = Instantiate(normalAnimatorController) as RuntimeAnimatorController;
				Health = healthNormal;
			}
			else{
				myAnimator.runtimeAnimatorController = Instantiate(normalArmorAnimatorController) as RuntimeAnimatorController;
				Health = healthArmor;
			}
		} else if (enemyType == EnemyController.EnemyTypes.BAZOOKA) {
			if(enemyArmor == EnemyController.EnemyAmor.NO_ARMOR){
				myAnimator.runtimeAnimatorController = Instantiate(bazookaAnimatorController) as RuntimeAnimatorController;
				Health = healthNormal;
			}
			else{
				myAnimator.runtimeAnimatorController = Instantiate(bazookaArmorAnimatorController) as RuntimeAnimatorController;
				Health = healthArmor;
			}
		}

		// FindChild returns null when the child is missing, so each of the three children must
		// exist on the prefab or the next line throws.
		Transform shooterChildTrans = this.transform.FindChild ("Nozzle"); // pistol/bullet shooting
		Nozzle = shooterChildTrans.gameObject;

		Transform headChild = this.transform.FindChild ("Head"); // base of the head, mainly used for bazooka/rocket/grenade lauch
		Head = headChild.gameObject;

		Transform bazookaNozzleChildTrans = this.transform.FindChild ("BazookaNozzle"); // base of the head, mainly used for bazooka/rocket/grenade lauch
		BazookaNozzle = bazookaNozzleChildTrans.gameObject;

		// Needs bCollider from above, since the spacing comes from the collider's width.
		CalculateRaySpacing ();
		faceDir = 1;

		// check if the level desinger remembered to set the WAY POINTS lol
		if(localWaypoints.Length == 0){
			pauseEnemy = true;
		}else{
			initializeGlobalWayPoints ();
		}
	}

	/// <summary>
	/// Turns the local waypoints into world positions relative to where the enemy stands now, and
	/// unpauses it. With only one waypoint it marks the single-waypoint case that MoveForwardGoal
	/// uses to stand and face one way.
	/// </summary>
	private void initializeGlobalWayPoints(){
		if (localWaypoints.Length == 1) {
			isSingleWayPoint = true;
		}

		globalWaypoints = new Vector3[ localWaypoints.Length ];
		globalWaypointsOriginal = new Vector3[ localWaypoints.Length ];
		for (int i = 0; i < localWaypoints.Length; i ++) {
			globalWaypoints[i] = localWaypoints[i] + transform.position;
			globalWaypointsOriginal [i] = localWaypoints [i] + transform.position;
		}
		pauseEnemy = false;
	}

	/// <summary>
	/// An empty array only logs and returns, so an enemy paused in Start stays paused.
	/// </summary>
	public void setWayPoints(Vector3[] newLocalWayPoints){
		localWaypoints = newLocalWayPoints;
		
		if(localWaypoints.Length == 0){
			Debug.Log("No way points set....");
			return;
		}else{
			initializeGlobalWayPoints ();
		}
	}
	
	/// <summary>
	/// Only stores the values; Start reads type and armor once, so this must run before Start to
	/// affect animator and health.
	/// </summary>
	public void setEnemyType(EnemyController.EnemyTypes newEnemyType, EnemyController.EnemyAmmo newAmmoType, EnemyController.EnemyAmor newEnemyArmor){
		enemyArmor = newEnemyArmor;
		enemyType = newEnemyType;
		enemyAmmo = newAmmoType;
	}

	/// <summary>
	/// Walks the waypoint route until a single waypoint has been reached; after that it only turns
	/// around if needed to keep the direction it had on arrival. Each frame it looks ahead first
	/// and checks behind only if nothing was seen ahead, and either check can switch goalNum.
	/// </summary>
	private void MoveForwardGoal() {
		if (!movedToSingleWayPoint) {
			moveTowardsNextWaypoint (moveSpeed);
		} else {
			if(faceDir != singleWaypointFacingDir){
				goalNum = TURN_AROUND;
				goalAfterTurnAround = MOVE_FORWARD;
				return;
			}
		}
		previousGoal = MOVE_FORWARD;
		if (!playerInFOV (true)) {
			playerInFOV (false);
		}
	}
	
	/// <summary>
	/// Stands still and fires at the targeted player with the same cooldown as ShootNoTarget. While
	/// a turn back is pending it does nothing, so the scheduled TurnBackAround is not queued twice.
	/// </summary>
	private void AttackPlayerGoal() {
		velocity.x = 0f;
		if (turningBackAround) {
			return;
		}

		// When a shot is already running the method carries on without firing, so it can still
		// notice the player has gone.
		bool okayToShoot = false; // Is this the 1st time or okay to shoot again
		if (!isShooting) {
			if (Time.time - shootCooldownTimer >= cooldownShoot) {
				okayToShoot = true;
			} else {
				return;	
			}
		} 

		// shootTargetedPlayer resets targetedPlayer to 0 after each shot, so the enemy checks
		// again before every later shot; a hit in front keeps attacking, a hit behind switches to
		// turning around.
		if (targetedPlayer == 0 && !playerInFOV (true) && !playerInFOV (false)) {
			if(wasTurnedAround){
				turningBackAround = true;
				Invoke("TurnBackAround", shootAnimationStopBazooka);
			}
			else{
				goalNum = previousGoal;
			}

			// Clears the bubble state right away if the last targeted shot is more than 4 seconds
			// old; otherwise a coroutine clears it after 4 seconds unless a newer shot has changed
			// targetedPlayerCtr.
			if(targetPlayerLastUpdate != 0 && Time.time - lastDiscoverTime > waitForAnotherDiscover){
				targetPlayerLastUpdate = 0;
			}else{
				StartCoroutine(ResetTargetPlayerLastUpdate(waitForAnotherDiscover, targetedPlayerCtr));
			}

			return;
		} else {
			if(okayToShoot){
				isShooting = true;
				shootCooldownTimer = Time.time;
				enemyShootTargedPlayer(targetedPlayer);
			}
		}
	}

	/// <summary>
	/// Clears the bubble state after the delay only if targetedPlayerCtr still holds the count
	/// captured when it started, so a later shot cancels the reset.
	/// </summary>
	IEnumerator ResetTargetPlayerLastUpdate(float delay, int targetedPlayerCountLocal){
		yield return new WaitForSeconds(delay);
		if(targetedPlayerCtr == targetedPlayerCountLocal){
			targetPlayerLastUpdate = 0;
		}
	}
	
	/// <summary>
	/// Called by Invoke after shootAnimationStopBazooka; flips the enemy back and resumes the goal
	/// it had before the player was spotted behind it.
	/// </summary>
	private void TurnBackAround() {
		turningBackAround = false;
		wasTurnedAround = false;
		goalNum = TURN_AROUND;
		goalAfterTurnAround = previousGoal;
	}
	
	/// <summary>
	/// Stands still until waitDuration has passed since waitTime, then switches to goalAfterWait;
	/// while waiting it still looks for players.
	/// </summary>
	private void WaitGoal() {
		velocity.x = 0f;
		if (Time.time - waitTime > waitDuration) {
			goalNum = goalAfterWait;
			return;
		}
		
		previousGoal = WAIT;
		if (!playerInFOV (true)) {
			playerInFOV (false);
		}
	}
	float shootCooldownTimer;

	private float waitTime;
	private int goalAfterShoot;

	/// <summary>
	/// Fires untargeted shots for the SHOOT goal set by a transition trigger. With shootAmount 3 it
	/// fires three times, one per cooldown of 1.5 seconds, and leaves as soon as the count reaches
	/// 3, even while the last shot is still animating.
	/// </summary>
	void ShootNoTarget() {
		velocity.x = 0f;
		bool okayToShoot = false; // Is this the 1st time or okay to shoot again
		if (!isShooting) {
			if (Time.time - shootCooldownTimer >= cooldownShoot) {
				okayToShoot = true;
			} else {
				return;	
			}
		} 
		// With infiniteShoot set the count is never checked, so the enemy keeps this goal.
		if (currentShotCount >= shootAmount && !infiniteShoot) {
			goalNum = goalAfterShoot;
			return;
		} else {
			if(okayToShoot){
				currentShotCount ++;
				isShooting = true;
				shootCooldownTimer = Time.time;
				enemyShootTargedPlayer(0);
		}
		}
	}

	private int shootAmount;
	private int currentShotCount;
	
	/// <summary>
	/// Turns in a single frame through TurnAroundGoalRPC.
	/// </summary>
	void TurnAroundGoal() {
		TurnAroundGoalRPC();
	}

	private bool wasTurnedAround = false;
	private bool turningBackAround;
	private int targetedPlayer;
	private int previousGoal;
	
	private bool isSingleWayPoint;
	private bool movedToSingleWayPoint;
	private int singleWaypointFacingDir;
	private bool infiniteShoot;

	private bool pauseEnemy;

	void turnOffShooting(){
		isShooting = false;
	}

	private bool exploadOnDeath;
	private Vector3 deathBulletDir;

	// Update is called once per frame
	void Update () {
		// The enemy does nothing at all while the game's timeSync is negative or while it is
		// paused for lack of waypoints.
		if(GameManager.Instance.timeSync < 0f || pauseEnemy){
			return;
		}
		
		IsOwnerUpdate ();
		if (!isDead) {
			HandleAnimations ();
		}
	}
	
	private bool bodyGone = false;

	/// <summary>
	/// Per-frame order: ray origins from the current collider, the goal logic, collision flags
	/// cleared, facing from the new horizontal speed, gravity, vertical rays that may shorten the
	/// fall, the move, and finally vertical speed zeroed on contact.
	/// </summary>
	void IsOwnerUpdate(){

		UpdateRaycastOrigins ();
		
		// Goals keep running while dying; they stop only when both isDying and isDead are set, and
		// a dying enemy is already in DIE.
		if (!(isDying && isDead)) {
			switch (goalNum) {
			case MOVE_FORWARD:
				MoveForwardGoal ();
				break;
			case TURN_AROUND:
				TurnAroundGoal ();
				break;
			case ATTACK_PLAYER:
				AttackPlayerGoal ();
				break;
			case WAIT:
				WaitGoal ();
				break;
			case SHOOT:
				ShootNoTarget ();
				break;
			case DIE:
				break;
			}
		}
		// Goals read last frame's collision flags; they are cleared only now, before this
		// frame's rays.
		collisions.Reset ();
		// Facing keeps its last value while the enemy stands still, since Sign of zero is never
		// used.
		if (velocity.x != 0) {
			faceDir = (int)Mathf.Sign (velocity.x);
		}

		if (!disableGravity) {
			applyGravity ();
		} else {
			velocity.y = 0;
		}
		// With zero vertical speed no rays are cast, so the collision flags stay cleared for that
		// frame.
		if (velocity.y != 0) {
			VerticalCollisions ();
		}
		
		// Velocity is in units per second, so it is scaled by the frame time here.
		transform.Translate (velocity * Time.deltaTime);
		hitAboveOrBelow ();
	}
	
	// return true if player is in function of enemy
	private bool playerInFOV(bool inFront){
		// isVisible is false when no camera renders the sprite, so enemies off screen never spot
		// players.
		if (!sRenderer.isVisible) {
			return false;
		}
		
		Vector2 angle;
		float length;
		if (faceDir == 1 && inFront) {
			angle = Vector2.right.normalized;
			length = rayLength;
		} else if (faceDir == 1 && !inFront) {
			angle = Vector2.left.normalized;
			length = rayLengthBehind;
		} else if (faceDir != 1 && inFront) {
			angle = Vector2.left.normalized;
			length = rayLength;
		} else {
			angle = Vector2.right.normalized;
			length = rayLengthBehind;
		}
		// check if ray hit player
		if (checkRayHit (angle, length, inFront)) {
			return true;
		}

		// fov/2 and the spacing below use integer division; with fov 68 the edge rays sit at -34
		// and +34 degrees.
		Vector2 negativeRotateValue = RotatePointAroundTransform (angle.normalized, -fov / 2);
		if (checkRayHit (negativeRotateValue, length, inFront)) {
			return true;
		}
		
		Vector2 positiveRotateValue = RotatePointAroundTransform (angle.normalized, fov / 2);
		if (checkRayHit (positiveRotateValue, length, inFront)) {
			return true;
		}

		Vector2 previousAngle = negativeRotateValue;

		// With fov 68 and 4 rays the spacing is 17, so the loop casts at -17, 0, +17 and +34
		// degrees from the facing direction.
		for (int h = 1; h <= targetRayCount; h++) {
			float spacing = fov / targetRayCount;
			Vector2 currAngle = RotatePointAroundTransform (angle.normalized, -fov / 2 + spacing * h);
			
			if (checkRayHit (currAngle, length, inFront)) {
				return true;
			}
			previousAngle = currAngle;
		}
		
		if (checkRayHit (previousAngle, length, inFront)) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Casts from the Head child on targetLayerMask; a hit counts only if the collider is tagged
	/// Player and that player is alive. A hit in front starts the attack; a hit behind schedules a
	/// turn whose next goal is the attack and marks that the enemy must later turn back.
	/// </summary>
	private bool checkRayHit(Vector2 angle, float length, bool inFront){
		RaycastHit2D hit = Physics2D.Raycast (Head.transform.position, angle, length, targetLayerMask);
		if (hit && hit.collider.tag == "Player") {
			Player tempPlayer = hit.collider.gameObject.GetComponent<Player> ();
			int playerNumber = tempPlayer.getPlayerNumber ();
			if (tempPlayer.IsAlive ()) {
				if (inFront) {
					goalNum = ATTACK_PLAYER;
					targetedPlayer = playerNumber;
				} else {
					goalNum = TURN_AROUND;
					goalAfterTurnAround = ATTACK_PLAYER;
					wasTurnedAround = true;
					targetedPlayer = playerNumber;
				}
	
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Rotates p by the given degrees counter-clockwise; for example (1,0) by -34 gives about
	/// (0.83,-0.56).
	/// </summary>
	private Vector2 RotatePointAroundTransform(Vector2 p, float angles) {
		return new Vector2 (
			Mathf.Cos (angles * Mathf.Deg2Rad) * p.x
			- Mathf.Sin (angles * Mathf.Deg2Rad) * p.y,
			
			Mathf.Sin (angles * Mathf.Deg2Rad) * p.x
			+ Mathf.Cos (angles * Mathf.Deg2Rad) * p.y);
	}
	
	/// <summary>
	/// Flips facing and mirrors the x scale so the sprite and the children used as shot and ray
	/// origins swap sides with it.
	/// </summary>
	public void TurnAroundGoalRPC() {
		velocity.x = 0f;
		goalNum = goalAfterTurnAround;
		faceDir = faceDir * -1;
		
		//change ray angle
		Vector3 rayAngle = transform.localScale;
		rayAngle.x *= -1;
		transform.localScale = rayAngle;
	}
	
	/// <summary>
	/// A player number above 0 fires at that player after the start-up delay, and shows the
	/// discovered bubble when it differs from targetPlayerLastUpdate; 0 fires straight ahead after
	/// the same delay. The bubble is parented to the enemy so it moves with it.
	/// </summary>
	public void enemyShootTargedPlayer(int targetedPlayerN){
			if (targetedPlayerN > 0) {
				if(targetPlayerLastUpdate != targetedPlayer){
					GameObject upHead = Instantiate (discoverPlayer, this.bCollider.transform.position + transform.up * discoverSpawnUpDistance, this.transform.rotation) as GameObject;
					upHead.transform.parent = this.transform;
				}
				lastDiscoverTime = Time.time;
				targetPlayerLastUpdate = targetedPlayer;

				targetedPlayerCtr ++;
				
				targetedPlayer = targetedPlayerN;
				if (enemyType == EnemyTypes.NORMAL) {
					Invoke ("shootTargetedPlayer", shootAnimationStartUpPistol);
				} else {
					Invoke ("shootTargetedPlayer", shootAnimationStartUpBazooka);
				}
			} else {
				if (enemyType == EnemyTypes.NORMAL) {
					Invoke ("shootNoTarget", shootAnimationStartUpPistol);
				} else {
					Invoke ("shootNoTarget", shootAnimationStartUpBazooka);
				}
			}

	}

	/// <summary>
	/// Only a drop to zero or below kills; any smaller hit just sprays blood. The kill count for
	/// the player is skipped in replay mode.
	/// </summary>
	public void RemoveHealth(int dmg, Vector3 position){
		Health -= dmg;
		if (Health <= 0) {
			if(!ReplayManager.Instance.isReplayMode){
				GameSavedManager.Instance.incrementEnemiesKilledByYou();
			}
			kill(DEATH_TYPE_NORMAL, position, deathBulletDir);
		}else{
			normalDamage(position);
		}
	}
	
	/// <summary>
	/// Spawns one untargeted projectile from the matching nozzle; a missile flies straight here
	/// even if the ammo is lock-on.
	/// </summary>
	void shootNoTarget(){
		if (IsDead ()) {
			return;
		}

		Quaternion shootRotation;
		// A 180 degree turn about z makes transform.right point left, which the bullet impulse
		// below relies on.
		if(faceDir == 1){
			shootRotation = Quaternion.Euler (new Vector3(0f, 0f, 0f));
		}else{
			shootRotation = Quaternion.Euler (new Vector3(0f, 0f, 180f));
		}
		if(enemyAmmo == EnemyAmmo.BULLET){
			Instantiate (barrelFlash, Nozzle.transform.position, shootRotation);
			GameObject flyBullet = (GameObject)Instantiate (bulletToShoot, Nozzle.transform.position, shootRotation);
			flyBullet.GetComponent<Rigidbody2D>().AddForce(flyBullet.transform.right*projectileSpeed, ForceMode2D.Impulse);
			Invoke ("turnOffShooting", shootAnimationStopPistol);
		}else if(enemyAmmo == EnemyAmmo.MISSLE_STRAIGHT || enemyAmmo == EnemyAmmo.MISSLE_LOCK_ON){
			Instantiate (bazookaFlash, BazookaNozzle.transform.position, shootRotation);
			GameObject flyMissle = (GameObject)Instantiate (missleToShoot, BazookaNozzle.transform.position, shootRotation);
			RocketController missleCon = flyMissle.GetComponent<RocketController>();
			missleCon.setGoStraight(projectileSpeed);
			missleCon.setShooter(this.gameObject);
			Invoke ("turnOffShooting", shootAnimationStopBazooka);
		}else if(enemyAmmo == EnemyAmmo.GRENADE){
			Instantiate (bazookaFlash, BazookaNozzle.transform.position, shootRotation);
			// Grenades spawn with a random spin, and the horizontal part of grenadeVelocity is
			// mirrored when facing left.
			GameObject flyGrenade = (GameObject)Instantiate (grenadeToShoot, BazookaNozzle.transform.position
			                                                 , Quaternion.Euler (new Vector3(0f, 0f, Random.Range(0f, 359f))));
			GrenadeController grenadeCon = flyGrenade.GetComponent<GrenadeController>();
			grenadeCon.setShooter(this.gameObject);
			if(faceDir == 1){
				grenadeCon.setVelocity(grenadeVelocity, 3f);
			}else{
				grenadeCon.setVelocity(new Vector2(-1*grenadeVelocity.x, grenadeVelocity.y), 3f);
			}
			Invoke ("turnOffShooting", shootAnimationStopBazooka);
		}
	}
	
	/// <summary>
	/// Same projectiles as shootNoTarget, except lock-on missiles get the targeted player and
	/// bullets get this enemy as shooter.
	/// </summary>
	void shootTargetedPlayer(){
		if (IsDead ()) {
				return;
		}
		
		Quaternion shootRotation;
		if(faceDir == 1){
			shootRotation = Quaternion.Euler (new Vector3(0f, 0f, 0f));
		}else{
			shootRotation = Quaternion.Euler (new Vector3(0f, 0f, 180f));
		}
		if(enemyAmmo == EnemyAmmo.BULLET){
		Instantiate (barrelFlash, Nozzle.transform.position, shootRotation);
		GameObject flyBullet = (GameObject)Instantiate (bulletToShoot, Nozzle.transform.position, shootRotation);
		flyBullet.GetComponent<Rigidbody2D>().AddForce(flyBullet.transform.right*projectileSpeed, ForceMode2D.Impulse);
		flyBullet.GetComponent<BulletS>().setShooter(this.gameObject);
		Invoke ("turnOffShooting", shootAnimationStopPistol);
		}
		else if (enemyAmmo == EnemyAmmo.MISSLE_LOCK_ON){
			Instantiate (bazookaFlash, BazookaNozzle.transform.position, shootRotation);
			GameObject flyMissle = (GameObject)Instantiate (missleToShoot, BazookaNozzle.transform.position, shootRotation);
			RocketController missleCon = flyMissle.GetComponent<RocketController>();
			missleCon.setTargetPlayerNumber(targetedPlayer, projectileSpeed, 40f);
			missleCon.setShooter(this.gameObject);
			Invoke ("turnOffShooting", shootAnimationStopBazooka);
		}else if (enemyAmmo == EnemyAmmo.MISSLE_STRAIGHT){
			Instantiate (bazookaFlash, BazookaNozzle.transform.position, shootRotation);
			GameObject flyMissle = (GameObject)Instantiate (missleToShoot, BazookaNozzle.transform.position, shootRotation);
			RocketController missleCon = flyMissle.GetComponent<RocketController>();
			missleCon.setGoStraight(projectileSpeed);
			missleCon.setShooter(this.gameObject);
			Invoke ("turnOffShooting", shootAnimationStopBazooka);
		}else if(enemyAmmo == EnemyAmmo.GRENADE){
			Instantiate (bazookaFlash, BazookaNozzle.transform.position, shootRotation);
			GameObject flyGrenade = (GameObject)Instantiate (grenadeToShoot, BazookaNozzle.transform.position
			                                                 , Quaternion.Euler (new Vector3(0f, 0f, Random.Range(0f, 359f))));
			GrenadeController grenadeCon = flyGrenade.GetComponent<GrenadeController>();
			grenadeCon.setShooter(this.gameObject);
			if(faceDir == 1){
				grenadeCon.setVelocity(grenadeVelocity, 3f);
			}else{
				grenadeCon.setVelocity(new Vector2(-1*grenadeVelocity.x, grenadeVelocity.y), 3f);
			}
			Invoke ("turnOffShooting", shootAnimationStopBazooka);
		}	
		// Reset so AttackPlayerGoal looks for the player again before the next shot.
		targetedPlayer = 0;
	}
	
	/// <summary>
	/// Adds gravity each frame and holds the speed at maxFallSpeed once it falls faster; with -50
	/// and a 0.02 second frame the speed drops by 1 per frame.
	/// </summary>
	private void applyGravity(){
		if (velocity.y < maxFallSpeed) {
			velocity.y = maxFallSpeed;
		} else {
			velocity.y += gravity * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Moves toward the next waypoint and, on reaching it within 0.3 units in full 3D distance,
	/// starts a wait. With three waypoints the enemy goes 0 to 1 to 2, then the index resets and
	/// the array is reversed, so it walks 2 to 1 to 0 next.
	/// </summary>
	void moveTowardsNextWaypoint(float targetSpeed){
		fromWaypointIndex %= globalWaypoints.Length;
		int toWaypointIndex = (fromWaypointIndex + 1)% globalWaypoints.Length;
		float distanceBetweenWaypoints = Vector3.Distance(transform.position, globalWaypoints[toWaypointIndex]);
        
		// With one waypoint the next index is that same point, so arriving records the facing
		// direction and marks the single waypoint as reached.
		if (Mathf.Abs (distanceBetweenWaypoints) <= 0.3) {
			if(isSingleWayPoint){
				singleWaypointFacingDir = faceDir;
				movedToSingleWayPoint = true;
			}
			fromWaypointIndex ++;
			if(fromWaypointIndex >= globalWaypoints.Length -1){
				fromWaypointIndex = 0;
				System.Array.Reverse(globalWaypoints);

			}
			goalNum = WAIT;
			goalAfterWait = MOVE_FORWARD;
			waitTime = Time.time;
			velocity.x = 0f;
			return;
		} else {
			// Having passed the target in the facing direction, the enemy stops and turns before
			// moving on.
			if(faceDir == 1){
				if(transform.position.x > globalWaypoints[toWaypointIndex].x){
					goalNum = TURN_AROUND;
					goalAfterTurnAround = MOVE_FORWARD;
					velocity.x = 0f;
					return;
				}
			}
			if(faceDir == -1){
				if(transform.position.x < globalWaypoints[toWaypointIndex].x){
					goalNum = TURN_AROUND;
					goalAfterTurnAround = MOVE_FORWARD;
					velocity.x = 0f;
					return;
				}
			}
		}

		// Speed eases toward moveSpeed in the facing direction rather than jumping to it.
		float targetVelocityX = targetSpeed * faceDir;
		// Acceleration is quicker in the air (0.1 s) than on the ground (0.2 s). collisions.below
		// here still comes from the last VerticalCollisions run, because Reset and the ray check
		// happen after the goal logic.
		velocity.x = Mathf.SmoothDamp (velocity.x, targetVelocityX, ref velocityXSmoothing, (collisions.below)?accelerationTimeGrounded:accelerationTimeAirborne);
	}
	
	void hitAboveOrBelow(){
		if (collisions.above || collisions.below) {
			velocity.y = 0;
		}
	}
	
	/// <summary>
	/// Casts verticalRayCount rays up or down along the shrunk collider edge, shifted by this
	/// frame's horizontal move so they test where the body will be. Each ray reaches this frame's
	/// vertical travel plus skinWidth.
	/// </summary>
	void VerticalCollisions(){
		float directionY = Mathf.Sign (velocity.y);
		// For example a speed of -10 over 0.02 seconds gives 0.2 + 0.08 = 0.28 units.
		float rayLength = Mathf.Abs (velocity.y * Time.deltaTime) + skinWidth;
		float posDelta = velocity.x * Time.deltaTime;
		
		for (int i = 0; i < verticalRayCount; i++) {
			Vector2 rayOrigin = (directionY == -1)?raycastOrigins.bottomLeft:raycastOrigins.topLeft;
			rayOrigin += Vector2.right * (verticalRaySpacing * i + posDelta);
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, verticalCollisionMask);
			
			if (hit) {
				// The hit clamps movement to the gap (over deltaTime, as the move scales velocity by
				// it), and the ray is shortened so later rays only accept nearer hits.
				velocity.y = (hit.distance - skinWidth) * directionY / Time.deltaTime;
				rayLength = hit.distance;
				collisions.below = (directionY == -1);
				collisions.above = (directionY == 1);
			}
		}
	}

	/// <summary>
	/// Each transition collider acts once, checked through notTriggeredAndEnabled, and then changes
	/// the goal: a wait that resumes the current goal, a set number of untargeted shots, or endless
	/// shooting.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col){
		if(col.tag == "EnemyTransitionCollider"){
			EnemyTransitionController currentEnemyTransitionCollider = col.gameObject.GetComponent<EnemyTransitionController>();
			if(currentEnemyTransitionCollider.notTriggeredAndEnabled()){
				currentEnemyTransitionCollider.trigger();
				if(currentEnemyTransitionCollider.triggerType == EnemyTransitionController.TRIGGER_TYPE.WAIT){
					goalAfterWait = goalNum;
					goalNum = WAIT;
					// The trigger's duration replaces waitDuration and stays in effect for later
					// waits at waypoints too.
					waitDuration = currentEnemyTransitionCollider.floatValues[0];
					waitTime = Time.time;
				}else if(currentEnemyTransitionCollider.triggerType == EnemyTransitionController.TRIGGER_TYPE.SHOOT){
					currentShotCount = 0;
					goalAfterShoot = goalNum;
					goalNum = SHOOT;
					shootAmount = currentEnemyTransitionCollider.intValues[0];
				}else if(currentEnemyTransitionCollider.triggerType == EnemyTransitionController.TRIGGER_TYPE.INFINITE_SHOOT){
					goalNum = SHOOT;
					infiniteShoot = true;
				}
			}
		}
	}

	/// <summary>
	/// Copies the state flags to the animator each frame while not dead; dying forces running and
	/// shooting off.
	/// </summary>
	void HandleAnimations(){
		myAnimator.SetBool("isDying", isDying);
		if (!isDying) {
			if(Mathf.Abs(velocity.x) > 0){
				isRunning = true;
			}else{
				isRunning = false;
			}
			myAnimator.SetBool("isRunning", isRunning);
			myAnimator.SetBool("isShooting", isShooting);
		} else {
			myAnimator.SetBool("isRunning", false);
			myAnimator.SetBool("isShooting", false);
		}
	}
	
	/// <summary>
	/// True from the start of a death, not only after DisableEnemy has run.
	/// </summary>
	public bool IsDead(){
		return isDying || isDead;
	}

	/// <summary>
	/// Records the explode flag and hit direction before passing the damage on, so a killing hit
	/// can use them. It returns true only when the enemy was already dying or dead, and false for a
	/// repeated knifeNum or a live hit.
	/// </summary>
	public bool Damage(int dmg, Vector3 position, int knifeNum, bool exploadOnDeath, Vector3 bulletDirection){
		if(knifeNum == lastKnifeNum){
			return false;
		}
		lastKnifeNum = knifeNum;
		this.exploadOnDeath = exploadOnDeath;
		deathBulletDir = bulletDirection;
		if (!IsDead ()) {
			RemoveHealth (dmg, position);
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Removes leftover remains when an already dying enemy gets a fall, explode or water death;
	/// other types leave the body.
	/// </summary>
	void destroyBody(int deathType, Vector3 position){

		switch (deathType) {
		case DEATH_TYPE_FALL:
			bodyGone = true;
			disableGravity = true;
			sRenderer.enabled = false;
			break;
		case DEATH_TYPE_EXPLOAD:
			bodyGone = true;
			exploadDeath(position);
			break;
		case DEATH_TYPE_WATER_BLUE:
			bodyGone = true;
			waterDeath(position);
			break;
		default:
			break;
		}
	}
	
	public void kill(int deathType, Vector3 position){
		kill(deathType, position, Vector3.zero);
	}

	/// <summary>
	/// The first call starts the death and counts the kill unless in replay mode; later calls only
	/// remove the body if it is still there.
	/// </summary>
	public void kill(int deathType, Vector3 position, Vector3 bulletDirection){
		if (isDying || isDead) {
			if(!bodyGone){
				destroyBody(deathType, position);
			}
			return;
		}
		deathBulletDir = bulletDirection;
		// isDead is set 3 seconds later, which stops goals and animation updates.
		Invoke ("DisableEnemy", deathTime);

		// map maker has explode op to default deathtype (e.g. bullet explodes
		if(exploadOnDeath){
			deathType = DEATH_TYPE_EXPLOAD;
		}
		switch(deathType){
			case DEATH_TYPE_NORMAL:
				goalNum = DIE;
				normalDamage(position);
				velocity = Vector2.zero;
				isDying = true;
				isRunning = false;
				isShooting = false;
				break;
			case DEATH_TYPE_NORMAL_NO_SOUND: //	on map set as normal, but played after knife 
				goalNum = DIE;
				velocity = Vector2.zero;
				isDying = true;
				isRunning = false;
				isShooting = false;
				break;
			case DEATH_TYPE_FALL:
				goalNum = DIE;
				isDying = true;
				disableGravity = true;
				velocity = Vector2.zero;
				isRunning = false;
				isShooting = false;
				sRenderer.enabled = false;
				bodyGone = true;
				break;
			case DEATH_TYPE_SECRET:
				goalNum = DIE;
				spiked(position);
				disableGravity = true;
				velocity = Vector2.zero;
				isDying = true;
				isRunning = false;
				isShooting = false;
				break;
			case DEATH_TYPE_SPIKED:
				goalNum = DIE;
				spiked(position);
				disableGravity = true;
				velocity = Vector2.zero;
				isDying = true;
				isRunning = false;
				isShooting = false;
				break;
			case DEATH_TYPE_EXPLOAD:
				goalNum = DIE;
				isDying = true;
				disableGravity = true;
				velocity = Vector2.zero;
				isRunning = false;
				isShooting = false;
				sRenderer.enabled = false;
				bCollider.enabled = false;
				bodyGone = true;
				exploadDeath(position);
				break;
			case DEATH_TYPE_SAW_BLADE:
				goalNum = DIE;
				isDying = true;
				disableGravity = true;
				velocity = Vector2.zero;
				isRunning = false;
				isShooting = false;
				sRenderer.enabled = false;
				bCollider.enabled = false;
				bodyGone = true;
				
				exploadDeath(position, false);
				break;
			case DEATH_TYPE_WATER_BLUE:
				goalNum = DIE;
				isDying = true;
				disableGravity = true;
				velocity = Vector2.zero;
				isRunning = false;
				isShooting = false;
				sRenderer.enabled = false;
				bCollider.enabled = false;
				bodyGone = true;
			
				waterDeath(position);
				break;
			default:
				// remove enemy
				goalNum = DIE;
				sRenderer.enabled = false;
				bCollider.enabled = false;
				break;
		}
		if(!ReplayManager.Instance.isReplayMode){
			GameSavedManager.Instance.incrementEnemiesKilled();
		}
	}
	
	void DisableEnemy(){
		isDead = true;
	}
	
		
	
	public void normalDamage(Vector3 position){
		// With no bullet direction, blood sprays away from the hit position. Otherwise the
		// direction's angle decides: angles nearer 90 (travelling right) than 270 (travelling
		// left) spray to the right of the body.
		if(deathBulletDir == Vector3.zero){
			if (position.x < transform.position.x) {
				Instantiate (bloodHitDirection, new Vector3 (transform.position.x + 0.15f, position.y, 0f), Quaternion.Euler (new Vector3 (190f, -90f, 0f)));
			} else {
				Instantiate (bloodHitDirection, new Vector3 (transform.position.x - 0.15f, position.y, 0f), Quaternion.Euler (new Vector3 (-170f, 90f, 0f)));
			}
		}else{
			// For example an angle of 100 is 10 from 90 and 170 from 270, so blood sprays on the
			// right side.
			float angle = GameModeManager.AngleFromVector2 (deathBulletDir);
			if( Mathf.Abs(angle-90f) < Mathf.Abs(angle-270f) ){
				Instantiate (bloodHitDirection, new Vector3 (transform.position.x + 0.15f, position.y, 0f), Quaternion.Euler (new Vector3 (190f, -90f, 0f)));
			}else{
				Instantiate (bloodHitDirection, new Vector3 (transform.position.x - 0.15f, position.y, 0f), Quaternion.Euler (new Vector3 (-170f, 90f, 0f)));
			}
		}
	}
		
	public void spiked(Vector3 position){
		Instantiate (bloodHit, position, Quaternion.Euler (new Vector3 (0f, 0f, Random.Range (0f, 359f))));
	}
	
	/// <summary>
	/// Spawns the blood explosion at a random rotation; passing false turns off its sound through
	/// AudioSFXController.
	/// </summary>
	public void exploadDeath(Vector3 position, bool sound = true){
		GameObject exploadEffect = Instantiate (bloodExplosion, position, Quaternion.Euler (new Vector3 (0f, 0f, Random.Range (0f, 359f)))) as GameObject;
		if (!sound) {
			exploadEffect.GetComponent<AudioSFXController>().disable = true;
		}
	}
	
	public void waterDeath(Vector3 position){
		Instantiate (waterSplash, position, transform.rotation);
	}
	
	/// <summary>
	/// Contact flags filled by VerticalCollisions and cleared every frame; left and right are only
	/// cleared.
	/// </summary>
	public struct CollisionInfo {
		public bool above, below;
		public bool left, right;
		
		public void Reset(){
			above = below = false;
			left = right = false;
		}
	}

	/// <summary>
	/// Recomputed every frame so the vertical rays follow the moving collider.
	/// </summary>
	public void UpdateRaycastOrigins() {
		
		Bounds bounds = bCollider.bounds;
		// Shrinking by skinWidth on each side keeps ray origins just inside the collider.
		bounds.Expand (skinWidth * -2);
		
		raycastOrigins.bottomLeft = new Vector2 (bounds.min.x, bounds.min.y);
		raycastOrigins.bottomRight = new Vector2 (bounds.max.x, bounds.min.y);
		raycastOrigins.topLeft = new Vector2 (bounds.min.x, bounds.max.y);
		raycastOrigins.topRight = new Vector2 (bounds.max.x, bounds.max.y);
	}
	
	public void CalculateRaySpacing(){
		// sets the collider in bCollider to the whole collider, so it can shoot
		// the rays ACCOURATETLY over the whole collider , i can actually have the ray shoot
		// from where the bullet comes out cause colider is around the body, and bullet
		// can come out from hadn, which is not in rect of collider, but when pixels on srength ray
		// so i used the whole collider
		Bounds bounds = bCollider.bounds;
		bounds.Expand (skinWidth * -2);
		
		// At least two rays are needed, which also keeps the division below from using zero.
		verticalRayCount = Mathf.Clamp (verticalRayCount, 2, int.MaxValue);
		// A collider 1 unit wide shrinks to 0.84, so four rays are spaced 0.28 apart.
		verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
	}
	
	/// <summary>
	/// Draws each waypoint as a red cross, plus the forward sight length in red and the rear sight
	/// length in blue.
	/// </summary>
	void OnDrawGizmos() {
		if (localWaypoints != null) {
			Gizmos.color = Color.red;
			float size = .3f;
			
			for (int i = 0; i < localWaypoints.Length; i ++) {
				// During play the world positions are drawn, which follow the reversed route; in
				// the editor they are computed from the current position.
				Vector3 globalWaypointPos = (Application.isPlaying ) ? globalWaypoints [i] : localWaypoints [i] + transform.position;
				Gizmos.DrawLine (globalWaypointPos - Vector3.up * size, globalWaypointPos + Vector3.up * size);
				Gizmos.DrawLine (globalWaypointPos - Vector3.left * size, globalWaypointPos + Vector3.left * size);
			}
		}
		
		Gizmos.color = Color.red;
		Gizmos.DrawRay (transform.position, transform.right * rayLength);
		Gizmos.color = Color.blue;
		Gizmos.DrawRay (transform.position, transform.right * -rayLengthBehind);
	}
	
	/// <summary>
	/// Corners of the shrunk collider, set in UpdateRaycastOrigins; only the bottom and top left
	/// corners are used as ray starts.
	/// </summary>
	public struct RaycastOrigins {
		public Vector2 topLeft, topRight;
		public Vector2 bottomLeft, bottomRight;
	}
	
	// get COmponent of enteties we reference all the time
	private BoxCollider2D bCollider;
	private Animator myAnimator;
	private SpriteRenderer sRenderer;
	private GameObject Nozzle;
	private GameObject Head;
	private GameObject BazookaNozzle;

	/// <summary>
	/// Horizontal gap between vertical rays, set once in Start from the collider width.
	/// </summary>
	private float verticalRaySpacing;
}
