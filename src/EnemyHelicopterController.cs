/*
 * Moves a boss helicopter along editor-placed waypoints and runs its weapons, engine tilt, death
 * and ending sequence. Start turns the local waypoint offsets into world positions once. After
 * that, Update advances one leg at a time through CalculateMovement, Ease and changeWayPoints.
 * Update does nothing while time is rewound, paused or the attached ActivateeController is
 * inactive. Each frame it flips the sprite to match the last movement and asks the child engine to
 * tilt forward or down. The trigger child calls setGunStatus, dropBomb and death from outside;
 * death stops movement and schedules either the normal or the secret ending behind a screen fade.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/*
Behavior:  Helicopterctually a state machine with one Update.  Fly to inbetween waypoints to allow player to kill us (death flies downwards offscreen)
 * Waypoints are present in the scene so the Unity editor can show the waypoints relative to level geography.
 * Other Game Mechanics: The gun can lockon to the player when active and can have a fireing rean modifier.
 * Other Game Mechanics: Engine rotates once direction is changed
 * Other Game Mechanics: There are developer hooks to allow the developer to set the gun to locked on and dropbomb trigger events 
*/

public class EnemyHelicopterController : MonoBehaviour {

	/// <summary>
	/// Activated in both endings, but only the normal ending also calls setCameraTargetVal on its
	/// SpawnAIPlayer.
	/// </summary>
	public GameObject winPlayerAISpawner;
	public ActivateeController[] winActivateesControllers;
	public EndGameCollider endGameCollider;
	public SecretColliderController secretAlternateEndingCollider;
	public SecretWriteToConsoleIntervals secretWriteToConsole;
	private AudioSFXController audioSFXC;
	private HelicopterEngineController engineC;

	//Sound Bytes
	public AudioClip helicopterAudioLoop;
	public AudioClip helicopterCrashClip;

	public GameObject Helibomb;

	//GunController
	private HelicopterGunController heliGunController1, heliGunController2;

	//Projectile Speeds
	public float InitializeTimeToWait = 1.0f;
	public float bulletSpeed = 15f;
	public float rocketSpeed = 20f;
	public float grenadeSpeed = 10f;
	public float rotateSpeed = 120f; //how fast does the gun rotate up and down
	public float engineRotateSpeed = 200f;

	//Explosion and Death
	public GameObject bloodExplosion;
	public GameObject smokeTrail;
	/// <summary>
	/// World units below its position at death that the bomb sprite falls; helicopterDistanceDeath
	/// does the same for the whole helicopter.
	/// </summary>
	public float bombDropDistanceDeath = 1f;
	public float helicopterDistanceDeath = 1f;
	public AudioClip evilLaugh;
	public AudioClip evilLaugh2;
	/// <summary>
	/// Seconds after death before PlayerWin or PlayerWinSecret runs.
	/// </summary>
	public float activateWinControllersDelay = 5f;

	//Helibomb
	public Sprite brokenHelibomb;
	public Sprite brokenGunMount;
	private SpriteRenderer helibombSRenderer;

	//Engine State
	private HelicopterEngineController.STATES engineState = HelicopterEngineController.STATES.DOWN;

	//WayPoints
	public string[] labels;
	/// <summary>
	/// Offsets from the helicopter's starting position. speeds and easeAmounts are read at the
	/// index of the leg's start waypoint, so they need entries up to Length-2.
	/// </summary>
	public Vector3[] localWaypoints;
	public float[] speeds;
	/// <summary>
	/// Read at the index of the waypoint just reached, so the first entry is never read; the first
	/// leg waits InitializeTimeToWait instead.
	/// </summary>
	public float[] waitTimes;
	/// <summary>
	/// Ease uses each value plus one as its exponent, so 0 gives linear motion.
	/// </summary>
	public float[] easeAmounts;

	//Velocity and Movement
	private int fromWaypointIndex;
	/// <summary>
	/// Raw progress from 0 to 1 along the current leg, reset to 0 on each leg change.
	/// </summary>
	private float percentBetweenWaypoints;
	private Vector3[] globalWayPoints;
	/// <summary>
	/// 0 means the first active frame has not happened yet. It becomes Mathf.Infinity after the
	/// last leg.
	/// </summary>
	private float nextMoveTime;
	/// <summary>
	/// Displacement applied in one frame, not a speed per second.
	/// </summary>
	private Vector2 velocity;
	/// <summary>
	/// Seconds spent with no horizontal movement. The engine turns down once this passes 0.5.
	/// </summary>
	private float timeVelocityCloseToZero = 0;
	private int faceDir = 1;
	private int previousFaceDir = -1;

	//Components
	private HelicopterCollisionController heliCollsionC; //for trigger hooks
	private Animator animator;
	private SpriteRenderer gunMount1, gunMount2;
	private Transform headTransform;
	private Transform smokePoint1, smokePoint2;
	private Player player;
	/// <summary>
	/// Besides death, unpauseMovement clears this. While it is true, Update zeroes velocity and the
	/// engine tilt is left alone.
	/// </summary>
	private bool isDead = false;
	private ActivateeController activateeC;

	// Use this for initialization
	void Start () {
		audioSFXC = GetComponent<AudioSFXController>();
		engineC = GetComponentInChildren<HelicopterEngineController>();
		heliCollsionC = GetComponentInChildren<HelicopterCollisionController>();
		// All of these lookups need a child named "EnemyHelicopter" with the named grandchildren;
		// a missing one leaves FindChild returning null and the GetComponent call throws.
		animator = transform.FindChild("EnemyHelicopter").GetComponent<Animator>();
		heliGunController1 = transform.FindChild("EnemyHelicopter").FindChild("Gun1").GetComponent<HelicopterGunController>();
		heliGunController2 = transform.FindChild("EnemyHelicopter").FindChild("Gun2").GetComponent<HelicopterGunController>();
		helibombSRenderer = transform.FindChild("EnemyHelicopter").FindChild("Helibomb").GetComponent<SpriteRenderer>();
		gunMount1 = transform.FindChild("EnemyHelicopter").FindChild("GunMount1").GetComponent<SpriteRenderer>();
		gunMount2 = transform.FindChild("EnemyHelicopter").FindChild("GunMount2").GetComponent<SpriteRenderer>();
		headTransform = transform.FindChild("EnemyHelicopter").FindChild("Head");
		smokePoint1 = transform.FindChild("EnemyHelicopter").FindChild("SmokePoint1");
		smokePoint2 = transform.FindChild("EnemyHelicopter").FindChild("SmokePoint2");
		activateeC = GetComponent<ActivateeController>();

		// Update turns the loop on during the first active frame.
		audioSFXC.setLoopingSFX(helicopterAudioLoop, false);

		velocity = Vector2.zero;
		// World positions are fixed here, so waypoints stay put while the helicopter moves. For
		// example, offset (2,0,0) from start (10,5,0) becomes (12,5,0).
		globalWayPoints = new Vector3[localWaypoints.Length];

		for (int i = 0; i < localWaypoints.Length; i++)
		{
			globalWayPoints[i] = localWaypoints[i] + transform.position;
		}

	}

	public Vector2 getVelocity()
	{
		return velocity;
	}

	public int getFacingDir()
	{
		return faceDir;
	}

    /// <summary>
    /// A gunNumber of 1 picks gun 1 and any other value picks gun 2. Projectile speed comes from
    /// the ammo type, with bulletSpeed for bullets and any other type. Turning a gun off skips
    /// setShootConfiguration and only rotates it without shooting.
    /// </summary>
    public void setGunStatus(int gunNumber, bool gunOn, float fireRate, bool gunLockOn, HelicopterGunController.AMMO_TYPE ammoType, HelicopterGunController.DIRECTION_OF_GUN direction)
    {
		HelicopterGunController tempGunController;

        if (gunNumber == 1)
        {
            tempGunController = heliGunController1;
		}
        else
        {
            tempGunController = heliGunController2;
        }

        float projSpeed = bulletSpeed;

        if (ammoType == HelicopterGunController.AMMO_TYPE.ROCKET)
        {
            projSpeed = rocketSpeed;
        }
        else if (ammoType == HelicopterGunController.AMMO_TYPE.GRENADE)
        {
            projSpeed = grenadeSpeed;
        }

        if (gunOn)
        {
            tempGunController.setShootConfiguration(fireRate, projSpeed, gunLockOn, ammoType);
            tempGunController.rotateAndShoot(direction, true, rotateSpeed);
        }
        else
        {
            tempGunController.rotateAndShoot(direction, false, rotateSpeed);
        }
    }

	public void death()
	{
		isDead = true; //no more movement
		heliCollsionC.disablePlayerDeath();
		animator.SetInteger("state", 1);
        audioSFXC.turnOffLooping();
        audioSFXC.playClip(helicopterCrashClip);
		// The body and the bomb sprite fall at separate lerp rates, 7 and 10.
		StartCoroutine(dropTransformYAtRate(7, transform, transform.position.y - helicopterDistanceDeath));
		StartCoroutine(dropTransformYAtRate(10, helibombSRenderer.transform, helibombSRenderer.transform.position.y - bombDropDistanceDeath));

		//change sprites for destruction

		helibombSRenderer.sprite = brokenHelibomb;
		gunMount1.sprite = brokenGunMount;
		gunMount2.sprite = brokenGunMount;
		// Mirrors the second broken mount so the two mounts face opposite ways.
		gunMount2.flipX = true;

		heliGunController1.Death(1);
		heliGunController2.Death(2);
		engineC.Death();

		//smoke trail - object returned is converted to a GameObject, then its parent is set so it can be destroyed more easily
		var tempGO = Instantiate(smokeTrail, smokePoint1.position, Quaternion.Euler(-90f, 0f, 0f)) as GameObject;
		tempGO.transform.parent = smokePoint1.transform;
		tempGO = Instantiate(smokeTrail, smokePoint2.position, Quaternion.Euler(-90f, 0f, 0f)) as GameObject;
		tempGO.transform.parent = smokePoint2.transform;

		//explosion when dies
		Instantiate(bloodExplosion, headTransform.position, Quaternion.Euler(0f,0f,Random.Range(0,359)));

		//win and end game
		if (player.IsAlive() && secretAlternateEndingCollider.notTriggeredAndEnabled())
		{
			if (!ReplayManager.Instance.isReplayMode)
			{
				GameManager.Instance.stopLevelTimer();
				Invoke("PlayerWin", activateWinControllersDelay);
			}
			else
			{
				player.isJumpCheering = true;
			}
		}
		else
		{
			Invoke("PlayerWinSecret", activateWinControllersDelay);
			endGameCollider.setEnabled(false);
		}
	}

	/// <summary>
	/// Each frame moves the given transform a fraction lerpSpeed*deltaTime of the remaining gap, so
	/// it slows as it nears the target. At speed 7 and 60 fps that is about 11.7% per frame. Once
	/// within 0.01 of the target it snaps there. A target above the start skips the loop and snaps
	/// at once. The two-argument Vector3 also sets z to 0.
	/// </summary>
	IEnumerator dropTransformYAtRate(float lerpSpeed, Transform transform, float destinationY)
	{
		float currentY = transform.position.y;

		while (currentY > (destinationY + 0.01f))
		{
			currentY = Mathf.Lerp(transform.position.y, destinationY, lerpSpeed * Time.deltaTime);
			transform.position = new Vector3(transform.position.x, currentY);
			yield return new WaitForEndOfFrame();
		}

		transform.position = new Vector3(transform.position.x, destinationY);
	}

	/// <summary>
	/// Both guns stop first. The bomb spawns at the bomb sprite and is turned 180 degrees when
	/// facing left. The sprite stays hidden for 3 seconds.
	/// </summary>
	public void dropBomb()
	{

        setGunStatus(1, false, 1, false, HelicopterGunController.AMMO_TYPE.BULLET, HelicopterGunController.DIRECTION_OF_GUN.FORWARD);
        setGunStatus(2, false, 1, false, HelicopterGunController.AMMO_TYPE.BULLET, HelicopterGunController.DIRECTION_OF_GUN.FORWARD);

		if (faceDir == 1)
		{
			Instantiate(Helibomb, helibombSRenderer.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
		}
		else
		{
			Instantiate(Helibomb, helibombSRenderer.transform.position, Quaternion.Euler(new Vector3(0, 0, 180)));
		}
		helibombSRenderer.enabled = false;
		Invoke("reenableHelibombRenderer", 3f);  //re-render and render time do not match up with Helibomb object
	}

	void reenableHelibombRenderer()
	{
		helibombSRenderer.enabled = true;
	}

	void unpauseMovement()
	{
		isDead = false;
	}

	/// <summary>
	/// Runs before Update computes the new velocity, so it reads the previous frame's movement.
	/// Zero horizontal movement keeps the current facing. Negating the x scale mirrors all child
	/// objects too.
	/// </summary>
	private void handleFacingDirection() {
		if (velocity.x != 0) {
			previousFaceDir = faceDir; 
			faceDir = (int) Mathf.Sign(velocity.x);

			if (previousFaceDir != faceDir) {
				var scale = transform.localScale;
				scale.x *= -1;

				transform.localScale = scale;
			}		
		}
	}

	//rotates helicopter engine opening depending on which direction the helicopter is moving
	private void handleEngineDirection() {
		// engineState only changes when engineC.setState accepts the request. A refusal during a
		// rotation is simply retried next frame. The engine turns forward at once on any
		// horizontal motion but waits half a second of stillness before turning down.
		if (isDead) {
			return;
		}

		if (Mathf.Approximately (velocity.x, 0f)) {
			timeVelocityCloseToZero += Time.deltaTime;

			if (engineState == HelicopterEngineController.STATES.FORWARD && timeVelocityCloseToZero > 0.5f) {
				if (engineC.setState(HelicopterEngineController.STATES.DOWN, engineRotateSpeed))
				{
					engineState = HelicopterEngineController.STATES.DOWN;
				}
			}
		} else {
			timeVelocityCloseToZero = 0f;

			if (engineState == HelicopterEngineController.STATES.DOWN) {
				if (engineC.setState(HelicopterEngineController.STATES.FORWARD, engineRotateSpeed))
				{
					engineState = HelicopterEngineController.STATES.FORWARD;
				}
			}
		}
	}

	void Update()
	{
		// Order matters: facing from last frame, then new velocity, then engine tilt based on that
		// velocity, then the move.
		if (GameManager.Instance.timeSync < 0)
		{
			return;	//don't update anything if time is set back
		}

		if (Time.timeScale == 0 || !(activateeC.isActive()))
		{
			return;
		}

		// The 0 check acts as a first-run flag, so the player lookup and sound loop start only
		// once. Movement then waits InitializeTimeToWait seconds.
		if (nextMoveTime == 0)
		{
			player = GameManager.Instance.getPlayer();
			audioSFXC.turnOnLooping();
			nextMoveTime = Time.time + InitializeTimeToWait;
		}

		handleFacingDirection();

		if (isDead) {
			velocity = Vector2.zero;
		} else {
			velocity = CalculateMovement();
		}

		handleEngineDirection();

		// CalculateMovement's Vector3 is stored in a Vector2, so any z change is dropped.
		transform.Translate(velocity);
	}

	/// <summary>
	/// Computes x^a/(x^a+(1-x)^a) with a = ease amount + 1. With an ease amount of 1, x=0.25 gives
	/// 0.0625/(0.0625+0.5625)=0.1. x=0.5 always gives 0.5.
	/// </summary>
	private float Ease(float x)
	{
		float a = easeAmounts[fromWaypointIndex] + 1;
		return Mathf.Pow(x, a) / (Mathf.Pow(x, a) + Mathf.Pow(1 - x, a));
	}

	private void changeWayPoints()
	{
		percentBetweenWaypoints = 0;
		fromWaypointIndex ++;

		// This index means the last leg is starting; with 5 waypoints, arriving at waypoint 3
		// schedules the laugh.
		if (fromWaypointIndex == localWaypoints.Length - 2)
		{
			Invoke("playEvilLaugh", 1f);
		}
		
		if (fromWaypointIndex >= localWaypoints.Length - 1)
		{
			// Past the last leg the helicopter stays parked at the final waypoint for good.
			nextMoveTime = Mathf.Infinity;
		}
		else
		{		
			// The pause happens at the waypoint just reached, before the next leg.
			nextMoveTime = Time.time + waitTimes[fromWaypointIndex];
		}
	}

	private void playEvilLaugh(){
		// Integer Random.Range excludes the upper bound, so this returns 0 or 1 and picks each
		// clip half the time.
		if (Random.Range(0, 2) == 1)
		{
			SFXManager.sfxManager.playGlobalClip(evilLaugh);
		}
		else
		{
			SFXManager.sfxManager.playGlobalClip(evilLaugh2);
		}
	}

	/// <summary>
	/// Progress grows by speed*deltaTime/distance, so speed is in units per second. For example, a
	/// 10-unit leg at speed 5 with 0.02 s frames gains 0.01 per frame and lasts 2 seconds. The
	/// result is the eased target minus the current position, so drift is corrected each frame.
	/// While waiting it returns zero, which also feeds the engine's down timer.
	/// </summary>
	private Vector3 CalculateMovement()
	{
		if (Time.time < nextMoveTime)
		{
			return Vector3.zero;
		}

		int toWaypointIndex = fromWaypointIndex + 1;
		float distanceBetweenWaypoints = Vector3.Distance(globalWayPoints[fromWaypointIndex], globalWayPoints[toWaypointIndex]);
		percentBetweenWaypoints += Time.deltaTime * speeds[fromWaypointIndex] / distanceBetweenWaypoints;
		percentBetweenWaypoints = Mathf.Clamp01(percentBetweenWaypoints);
		float easedPercentBetweenWaypoints = Ease(percentBetweenWaypoints);

		Vector3 newPos = Vector3.Lerp(globalWayPoints[fromWaypointIndex], globalWayPoints[toWaypointIndex], easedPercentBetweenWaypoints);

		// The frame that reaches 1 returns zero and switches legs instead of moving.
		if (percentBetweenWaypoints >= 1)
		{
			changeWayPoints();
			return Vector2.zero;
		}
			
		return newPos - transform.position;
	}
		
	void PlayerWinSecret()
	{
		// The fade calls ActivateWinControllersSecret as its callback.
		SceneFadeInOut.Instance.FadeInAndOut(3f, 3f, 1f, ActivateWinControllersSecret);
	}

	void PlayerWin()
	{
		player.disableAbilityCDSounds(true);
		SceneFadeInOut.Instance.FadeInAndOut(3f, 3f, 1f, ActivateWinControllers);
	}
	/// <summary>
	/// Re-enables the end-game collider that the secret path disables, then enters cinematic mode
	/// and activates the spawner and every listed activatee.
	/// </summary>
	void ActivateWinControllers()
	{
		endGameCollider.setEnabled(true);
		GameManager.Instance.setToCinematicMode();
		GameMenuManager.Instance.hideGameMenus();
		winPlayerAISpawner.GetComponent<SpawnAIPlayer>().setCameraTargetVal();
		winPlayerAISpawner.GetComponent<ActivateeController>().setActive(true);
		foreach (ActivateeController ac in winActivateesControllers)
		{
			ac.setActive(true);
		}
	}

	void ActivateWinControllersSecret()
	{
		secretWriteToConsole.GetComponent<ActivateeController>().setActive(true);
		// The console writer loads the "Pong" level through endLevelSecret when it finishes.
		secretWriteToConsole.setCallbackWhenDone(endLevelSecret);
		winPlayerAISpawner.GetComponent<ActivateeController>().setActive(true);
		foreach (ActivateeController ac in winActivateesControllers)
		{
			ac.setActive(true);
		}
	}

	void endLevelSecret()
	{
		GameManager.Instance.LoadSpecificLevel("Pong", true);
	}

	void OnDrawGizmos()
	{
		if (localWaypoints != null)
		{
			Gizmos.color = Color.red;
			float size = .3f; 

			for (int i = 0; i < localWaypoints.Length; i ++)
			{
				// In play mode this uses the positions fixed at Start, so markers stay put as the
				// helicopter moves. In the editor they follow the object.
				Vector3 globalWaypointPos = (Application.isPlaying)?globalWayPoints[i] : localWaypoints[i] + transform.position;
				// Each waypoint is drawn as a red cross reaching 0.3 units from its center.
				Gizmos.DrawLine(globalWaypointPos - Vector3.up * size, globalWaypointPos + Vector3.up * size);
				Gizmos.DrawLine(globalWaypointPos - Vector3.left * size, globalWaypointPos + Vector3.left * size);
			}
		}
	}
}
