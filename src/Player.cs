/*
 * Drives a 2D platformer character each frame. It reads axis and button input, or recorded input
 * frames in replay mode, and turns them into a velocity through smoothing, gravity, wall sliding,
 * jumps, special abilities and decaying pushes. That velocity goes to PlayerController2D.Move, and
 * the collision flags it leaves behind feed back into animation, dust and sound. Press flags are
 * set by input and cleared by the handlers that consume them, so the call order inside Update
 * matters. Delayed state changes use Invoke and coroutines, some guarded by counters so only the
 * latest timer acts. Kills go through killPlayer and killPlayerActually, and RespawnPlayer
 * restores the character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Start and nearly every method use the controller without a null check, so the attribute
/// guarantees it is present.
/// </summary>
[RequireComponent(typeof(PlayerController2D))]
public class Player : MonoBehaviour {

	/// <summary>
	/// Type of the one-shot callback handed to AllowAnotherJump; it is called when that airborne
	/// jump is used.
	/// </summary>
	public delegate void JumpCallBack ();
	/// <summary>
	/// Type of the listeners stored by addPlayerDiedCallback; each one is called once per kill that
	/// gets through killPlayerActually.
	/// </summary>
	public delegate void PlayerDiedCallback ();

	private CameraFollow camFollow;
	private PlayerController2D controller;
	private Animator myAnimator;
	private TrailRenderer trailRender;
	private SpriteRenderer render;
	private SpecialAbilityManager saManager;
	private LightSpriteController lightSpriteC;
	private SprintAfterImageController sprintAfterImageC;
	private AudioSFXController audioSFXC;

	/// <summary>
	/// Death codes passed into the kill methods. killPlayerActually and DestroyDeadPlayersBody
	/// switch on them, and setFullyDead forwards the same number to ShadowPlayer.
	/// </summary>
	public const ushort DEATH_TYPE_EXPLOAD = 1 ;
	public const ushort DEATH_TYPE_NORMAL = 2;
	public const ushort DEATH_TYPE_FALL = 3;
	public const ushort DEATH_TYPE_SMASHED = 4;
	public const ushort DEATH_TYPE_SPIKED = 5;
	public const ushort DEATH_TYPE_WATER = 6;
	public const ushort DEATH_TYPE_SAW = 7;
	public const ushort DEATH_TYPE_LAVA = 8;
	public const ushort DEATH_TYPE_FAN_EXPLOAD = 9 ;
	public const ushort DEATH_TYPE_WATER_BLUE = 10;
	public const ushort DEATH_TYPE_EXPLOAD_SPIKED = 11 ;
	
	public float maxJumpHeight = 4;
	public float minJumpHeight = 1;
	/// <summary>
	/// Negative cap on vertical speed, enforced in applyGravity.
	/// </summary>
	public float maxFallSpeed = -20;
	public float timeToJumpApex = .4f;

	/// <summary>
	/// Largest downward speed while wall sliding; HandlePlayerMovement clamps velocity.y to its
	/// negative.
	/// </summary>
	public float wallSlideSpeedMax = 3f;
	/// <summary>
	/// Seconds the player keeps clinging to a wall after input stops pushing into it.
	/// </summary>
	public float wallStickTime = .25f;

	public float throwSpeed = 25;
	public float throwCoolDown = 2.0f;
	public float switchNinjaCoolDown = 0.5f;

	/// <summary>
	/// Falls lasting at least this many seconds spawn landing dust when the player touches ground.
	/// </summary>
	private const float timeFallingThudNose = 0.35f;

	/// <summary>
	/// Values for currentClip. They let handleAnimationSounds start the ability clip once per
	/// activation instead of every frame.
	/// </summary>
	private const int CLIP_NONE = 0;
	private const int CLIP_SPECIAL = 1;

	/// <summary>
	/// Starting speed only. Start calls changeNinjaType with changeMoveSpeed set, which replaces it
	/// with the per-ninja speed.
	/// </summary>
	private float moveSpeed = 8;

	/// <summary>
	/// Extra acceleration from applyForce, in units per second squared. It is added to velocity and
	/// decayed in HandleAppliedForce while it is non-zero.
	/// </summary>
	private Vector2 appliedForce = Vector2.zero;
	private Vector2 ninjaDustThrowOffset = new Vector2(0.6f,0.15f);

	/// <summary>
	/// Used twice: as the drift threshold before a replayed position is snapped, and as the delay
	/// in seconds before the throw dust spawns.
	/// </summary>
	private const float DISTANCE_TO_UPDATE_REPLAY_PLAYER = 0.02f;
	private const float REPLAY_LERP_SPEED = 15f;

	[HideInInspector]
	public Vector2 velocity;

	[HideInInspector]
	public bool isDying = false;

	[HideInInspector]
	public bool isStandingOnPlatform = false;
	/// <summary>
	/// Forces the animator's inAir to false for 0.05 s after an airborne jump, so the jump
	/// animation restarts.
	/// </summary>
	private bool resetJumpAnim = false;

	/// <summary>
	/// Smooth times for the SmoothDamp on horizontal speed; a smaller value reaches the target
	/// speed faster.
	/// </summary>
	float accelerationTimeAirborne = .2f;
	float accelerationTimeGrounded = .1f;

	[HideInInspector]
	public bool isAlive = true;

	[HideInInspector]
	public bool inAir = false;

	[HideInInspector]
	public bool wallSliding = false;

	[HideInInspector]
	public bool isSpecialAbility = false;

	[HideInInspector]
	public bool isThrowingWeapon = false;

	[HideInInspector]
	public bool isRunning = false;

	[HideInInspector]
	public bool isJumpCheering = false;

	[HideInInspector]
	public bool hasCollectable = false;

	[HideInInspector]
	public int facingDir = 1;

	/// <summary>
	/// Cleared by HandleJumpPress on an airborne jump and restored 0.1 s later by
	/// resetAllowDoubleJump.
	/// </summary>
	[HideInInspector]
	public bool allowDoubleJump = true;

	/// <summary>
	/// Cleared for a short time by DisableDoubleJump; the counter below decides which timer may
	/// restore it.
	/// </summary>
	[HideInInspector]
	public bool doubleJumpEnabled = true;

	[HideInInspector]
	public bool ninjaSwitchEnabled = true;

	/// <summary>
	/// Wall jump velocities. The x part is multiplied by minus the wall side, so a positive x
	/// pushes away from the wall.
	/// </summary>
	public Vector2 wallJumpClimb;
	public Vector2 wallJumpOff;
	public Vector2 wallLeap;

	/// <summary>
	/// Each disable call gets a new number. A timer restores its flag only if no newer call has
	/// happened since.
	/// </summary>
	private int disableDoubleJumpCount = 0;
	private int disableNinjaSwitchCount = 0;

	[HideInInspector]
	public NinjaRunDustController ninjaRunDustC;
	private Vector2 ninjaDustThrowDirRight;

	/// <summary>
	/// Remaining cling time, refilled to wallStickTime every frame the player pushes into the wall.
	/// </summary>
	float timeToWallUnstick;

	float gravity;
	float maxJumpVelocity;
	/// <summary>
	/// Set in Start to three times the full jump speed. It bounds the velocity that
	/// HandleAppliedForce can produce.
	/// </summary>
	float maxJumpVelocityAppliedForce;
	float minJumpVelocity ;
	float velocityXSmoothing;
	
	bool playerPaused = false;

	[HideInInspector]
	public float timeInAirStart;

	/// <summary>
	/// True while a fall is being timed. It is set on the first frame of downward movement in the
	/// air and cleared on landing, on wall contact or on hitting a ceiling.
	/// </summary>
	bool timeFallingStart = false;

	[HideInInspector]
	public Vector2 playerInput;

	bool gravityOn = true;
	/// <summary>
	/// Rate per second at which appliedForce shrinks toward zero; applyForce sets it to step times
	/// 30.
	/// </summary>
	float appliedStep;

	float timeAppliedDuration;

	[HideInInspector]
	public bool specialAbilityPressed = false;
	/// <summary>
	/// When set, getPlayerInputs zeroes the axes and reads no buttons.
	/// </summary>
	bool disablePlayerInput = false;

	bool weaponThrowIsOnCoolDown = false;
	bool ninjaSwitchIsOnCoolDown = false;
	bool isSwitchingNinja = false;

	/// <summary>
	/// While set, killPlayer refuses to kill. Dashes, wins, cinematics and replay mode set it.
	/// </summary>
	bool cantDie = false;

	/// <summary>
	/// Becomes true once, on the first Update after GameManager reports a time sync; that is when
	/// the player appears and unpauses.
	/// </summary>
	bool timeSynced = false;

	float throwDuration = 0.3f;
	float ninjaSwitchDuration = 0.3f;

	[HideInInspector]
	public bool speciabilityTrigger = false;

	[HideInInspector]
	public bool specialAbilityIsOnCoolDown = false;

	[HideInInspector]
	public GameModeManager.NINJA_TYPE currentNinjaType = GameModeManager.NINJA_TYPE.PURPLE_NINJA;

	[HideInInspector]
	public bool inCinematicMode = false;

	[HideInInspector]
	public bool jumpPressed = false;
	[HideInInspector]
	public bool jumpReleased = false;
	[HideInInspector]
	public bool weaponThrowPressed = false;
	[HideInInspector]
	public bool switchNinjaPressed = false;
	bool playerJumped = false;
	bool velocityWasReset = false;
	bool jumpNoGround = false;
	bool jumpDisabled = false;
	bool movementDisabled = false;
	/// <summary>
	/// Incremented by every AllowAnotherJump call so only the newest timer clears jumpNoGround.
	/// </summary>
	private int anotherJumpCtr = 0;
	/// <summary>
	/// Multiplier on the next jump made through makePlayerJump. handleJumpNoGround and wall slides
	/// reset it to 1.
	/// </summary>
	private float jumpBoostMultiplier = 1f;
	private bool controllsReversed = false;
	private float targetLerpAlphaSpeed = 0.2f;
	/// <summary>
	/// Copied from ReplayManager in Start. In replay mode Update takes its inputs from
	/// playerReplayerList instead of the devices.
	/// </summary>
	private bool isReplayMode = false;
	private int currentClip = CLIP_NONE;


	protected JumpCallBack jmpNoGroundCallBack;

	List<PlayerDiedCallback> playerDiedCallbacks;

	Transform deathEffectParentObject;

	/// <summary>
	/// Per-frame snapshots for the shadow player, capped at 10000 by handleShadowPlayer.
	/// </summary>
	List<ShadowPlayer.ShadowPlayerFrame> shadowPlayerList;
	/// <summary>
	/// Static, so the list recorded during a normal run is still there for a later player in replay
	/// mode to read. Start only reallocates it outside replay mode, with a cap of 20000.
	/// </summary>
	static List<PlayerFrameController.PlayerInputFrame> playerReplayerList;

	/// <summary>
	/// Index of the next recorded frame to apply during replay.
	/// </summary>
	int currentListIndex;

	[HideInInspector]
	public bool shadowReplayPlayerStopped = false;

	[HideInInspector]
	public bool replayDone = false;

	/// <summary>
	/// Identifies this player to GameManager and is the only field that Equals and GetHashCode use.
	/// </summary>
	int m_playerNumber = 1;

	public GameObject throwWeapon;
	public GameObject waterSplash, waterSplashBlue,lavaSplash;
	public GameObject bloodExplosion;
	public GameObject bloodHitDirection;
	public GameObject bloodHit;
	public GameObject changeNinjaTypeObj;
	public GameObject ninjaThrowDust;

	public AudioClip wallSlideClip;
	public AudioClip runClip;

	public Material GreenTrailMaterial, PurpleTrailMaterial;

	public RuntimeAnimatorController purpleNinjaAnimController;
	public RuntimeAnimatorController greenNinjaAnimController;
	public RuntimeAnimatorController blackNinjaAnimController;

	/// <summary>
	/// Fall time in seconds, and a cap on it set by resetTimeFalling. A cap of 0 means no cap.
	/// </summary>
	[HideInInspector]
	public float timeFallingMax = 0f;
	[HideInInspector]
	public float timeFalling = 0f;

	/// <summary>
	/// Direction of the killing shot, or zero. Zero makes normalDamage place blood from the hit
	/// position instead.
	/// </summary>
	Vector3 deathBulletDir;


	/// <summary>
	/// The components are fetched before changeNinjaType runs, because it uses the animator,
	/// ability manager, trail and dust controller. The player is left paused and invisible until
	/// Update sees the time sync.
	/// </summary>
	void Start() {

		if(ReplayManager.Instance.isReplayMode) {
			isReplayMode = true;
		}
			
		trailRender = gameObject.GetComponent<TrailRenderer>();
		controller = GetComponent<PlayerController2D>();
		myAnimator = GetComponent<Animator>();	
		audioSFXC = GetComponent<AudioSFXController>();

		render = GetComponent<SpriteRenderer>();

		ninjaRunDustC = GetComponent<NinjaRunDustController>();
		sprintAfterImageC = GetComponent<SprintAfterImageController>();
		lightSpriteC = GetComponent<LightSpriteController>();
		saManager = GetComponent<SpecialAbilityManager>();

		playerDiedCallbacks = new List<PlayerDiedCallback>();

		// isAlive starts true, so this first type change is not skipped. changeMoveSpeed true sets
		// the ninja's speed and scales the dust spawn rate against the starting speed of 8.
		changeNinjaType(GameManager.Instance.getPlayerSpawnType(),true,false);
		setupNinjaRunDustController();

		setTargetForCamera();

		// Worked numbers with the defaults maxJumpHeight 4, timeToJumpApex 0.4 and minJumpHeight
		// 1: gravity = -(2·4)/0.16 = -50, maxJumpVelocity = 50·0.4 = 20, the applied-force cap =
		// 60, and minJumpVelocity = √(2·50·1) = 10.
		gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
		maxJumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
		maxJumpVelocityAppliedForce = maxJumpVelocity * 3f;
		minJumpVelocity = Mathf.Sqrt(2 * Mathf.Abs(gravity) * minJumpHeight);

		playerInput = Vector2.zero;

		appliedForce = Vector2.zero;
		// Hidden and frozen here; InitialSpawnPause shows and unpauses him once the game's time
		// sync arrives.
		pausePlayer();
		render.enabled = false;

		// A recording run allocates fresh lists. A replay run keeps the static list recorded
		// earlier, starts reading it from frame 0, and sets cantDie so no hazard can end the
		// playback.
		if(GameModeManager.SHOW_REPLAY) {
			if(!isReplayMode) {
				shadowPlayerList = new List<ShadowPlayer.ShadowPlayerFrame>(10000);
				playerReplayerList = new List<PlayerFrameController.PlayerInputFrame>(20000);
			}else{
				currentListIndex = 0;
				cantDie = true;
			}
		}
	}

	/// <summary>
	/// The list is created in Start, so registration has to come after it. Nothing stops
	/// duplicates, and a delegate added twice is called twice.
	/// </summary>
	public void addPlayerDiedCallback(PlayerDiedCallback pdCB) {
		playerDiedCallbacks.Add(pdCB);
	}

	/// <summary>
	/// Dead or dying players are ignored. Each branch gives the animator its own instantiated copy
	/// of the ninja's controller and sets the matching ability. Any type other than purple or green
	/// ends up black, and the black branch keeps whatever trail material was set last.
	/// </summary>
	public void changeNinjaType(GameModeManager.NINJA_TYPE type, bool changeMoveSpeed, bool spawnAnimation, bool afterGameStart = false) {

		if(!IsAlive())
			return;
		
		float pMoveSpeed = moveSpeed;

		if(type == GameModeManager.NINJA_TYPE.PURPLE_NINJA) {
			
			myAnimator.runtimeAnimatorController = Instantiate(purpleNinjaAnimController) as RuntimeAnimatorController;
			saManager.setAbility(SpecialAbilityManager.ABILITY_TYPE.SPRINT);

			trailRender.material = PurpleTrailMaterial;

			if(changeMoveSpeed) {
				moveSpeed = saManager.purpleNinjaMoveSpeed;
			}
				
			currentNinjaType = GameModeManager.NINJA_TYPE.PURPLE_NINJA;

		}else if(type == GameModeManager.NINJA_TYPE.GREEN_NINJA) {

			myAnimator.runtimeAnimatorController = Instantiate(greenNinjaAnimController) as RuntimeAnimatorController;
			saManager.setAbility(SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP);

			trailRender.material = GreenTrailMaterial;

			if(changeMoveSpeed) {
				moveSpeed = saManager.greenNinjaMoveSpeed;
			}

			currentNinjaType = GameModeManager.NINJA_TYPE.GREEN_NINJA;

		}else {

			myAnimator.runtimeAnimatorController = Instantiate(blackNinjaAnimController) as RuntimeAnimatorController;
			saManager.setAbility(SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD);

			if(changeMoveSpeed) {
				moveSpeed = saManager.blackNinjaMoveSpeed;
			}

			currentNinjaType = GameModeManager.NINJA_TYPE.BLACK_NINJA;
		}

		// Ratio of the new speed to the old one. For example, a ninja speed of 10 after the
		// starting 8 gives 1.25, which the dust controller applies to its spawn rate.
		if(changeMoveSpeed) {
			float speedChange = moveSpeed/pMoveSpeed;
			ninjaRunDustC.modifySpawnRate(speedChange,0);
		}

		// A switch during play cancels the running ability and clears its cooldown state, both
		// here and in GameManager. cantDie is cleared too, except in replay mode, where it has to
		// stay on.
		if(afterGameStart) {
			GameManager.Instance.resetAbilityCooldown();
			GameMenuManager.Instance.setSpecialAbilitySprite(type);
			sprintAfterImageC.setActive(false);
			trailRender.enabled = false;
			isSpecialAbility = false;
			specialAbilityIsOnCoolDown = false;
			specialAbilityPressed = false;
			if(!isReplayMode) {
				cantDie = false;
			}
		}

		if(spawnAnimation) {
			Instantiate(changeNinjaTypeObj, transform.position,transform.rotation);
		}
	}

	/// <summary>
	/// Freezes the player and cycles the three ninja types with shrinking waits: 0.5, 0.4, 0.3 and
	/// 0.2 s, then nine waits of 0.1 s, about 2.3 s in all. It ends on black and then unlocks the
	/// scene's switch. The speed is left unchanged.
	/// </summary>
	public void gotNinjaChanger() {
		pausePlayer();
		StartCoroutine(switchNinjaTypes());
	}

	IEnumerator switchNinjaTypes() {
		yield return new WaitForSeconds(0.5f);
		changeNinjaType(GameModeManager.NINJA_TYPE.GREEN_NINJA,false,false,false);

		yield return new WaitForSeconds(0.4f);
		changeNinjaType(GameModeManager.NINJA_TYPE.PURPLE_NINJA,false,false,false);
		yield return new WaitForSeconds(0.3f);
		changeNinjaType(GameModeManager.NINJA_TYPE.BLACK_NINJA,false,false,false);

		yield return new WaitForSeconds(0.2f);
		changeNinjaType(GameModeManager.NINJA_TYPE.GREEN_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.PURPLE_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.BLACK_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.GREEN_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.PURPLE_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.BLACK_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.GREEN_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.PURPLE_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);
		changeNinjaType(GameModeManager.NINJA_TYPE.BLACK_NINJA,false,false,false);
		yield return new WaitForSeconds(0.1f);

		GameManager.Instance.UnlockSwitchNinja(LevelChooser.secretNinjaUnlockSceneName);
	}

	/// <summary>
	/// Raycast origins are refreshed first so the corners match the current position. The dust
	/// controller receives the offsets from the pivot to the bottom corners for running and to the
	/// top corners for wall sliding, one per facing direction.
	/// </summary>
	private void setupNinjaRunDustController() {
		
		controller.UpdateRaycastOrigins();

		ninjaRunDustC.offsetPosScaleRun = transform.position - new Vector3(controller.raycastOrigins.bottomLeft.x,controller.raycastOrigins.bottomLeft.y,0);
		ninjaRunDustC.offsetNegScaleRun = transform.position - new Vector3(controller.raycastOrigins.bottomRight.x,controller.raycastOrigins.bottomRight.y,0);

		ninjaRunDustC.offsetPosScaleWallSlide = transform.position - new Vector3(controller.raycastOrigins.topLeft.x,controller.raycastOrigins.topLeft.y,0);
		ninjaRunDustC.offsetNegScaleWallSlide = transform.position - new Vector3(controller.raycastOrigins.topRight.x,controller.raycastOrigins.topRight.y,0);
	}

	/// <summary>
	/// Needs a main camera that carries CameraFollow; the camera then follows this player's
	/// controller.
	/// </summary>
	private void setTargetForCamera() {
		GameObject mainCamera = Camera.main.gameObject;
		camFollow = mainCamera.GetComponent<CameraFollow>();
		camFollow.switchTarget(controller);
	}

	public bool IsUsingSpecialDashForward() {
		if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD && isSpecialAbility) {
			return true;
		}else {
			return false;
		}
	}

	public void changeMovementSpeed( float newMovementSpeed) {
		moveSpeed = newMovementSpeed;
	}

	public bool canDie() {
		if(cantDie) {
			return false;
		}else{
			return true;
		}
	}

	public bool isPaused() {
		return playerPaused;
	}

	public void DisablePlayerInput(bool disable) {
		disablePlayerInput = disable;
	}

	public int getPlayerNumber() {
		return m_playerNumber;
	}

	/// <summary>
	/// Flips by negating the scale on each requested axis, so a second identical call restores it.
	/// handleAnimations calls this whenever the controller's facing changes.
	/// </summary>
	public void reversePlayerScale(bool xReverse,bool yReverse) {

		if(!xReverse && !yReverse) {
			return;
		}

		Vector3 newScale = transform.localScale;

		if(xReverse) {
			newScale.x*= -1;
			transform.localScale = newScale;
		}

		if(yReverse) {
			newScale.y*= -1;
			transform.localScale = newScale;
		}

	}

	/// <summary>
	/// Horizontal speed is cut to a tiny value that keeps the current sign, with an exact 0
	/// becoming -0.0001. With input disabled, SmoothDamp then eases it to zero. The cheer animation
	/// waits until the player is grounded.
	/// </summary>
	public void playerWin() {

		if(velocity.x > 0) {
			velocity.x = 0.0001f;
		}else{
			velocity.x = -0.0001f;
		}

		DisablePlayerInput(true);
		cantDie = true;
		isJumpCheering = true;
	}

	/// <summary>
	/// Hides the player, makes him unkillable and stops gravity. The disabled input leaves
	/// playerInput at zero.
	/// </summary>
	public void DisablePlayerForCinematic() {

		DisablePlayerInput(true);
		sprintAfterImageC.setActive(false);
		lightSpriteC.enablePointLight(false);
		render.enabled = false;
		cantDie = true;
		gravityOn = false;
		inCinematicMode = true;

	}

	public void setPlayerNumber(int playerNum) {
		Debug.Log("Player number set for player:"+playerNum);
		m_playerNumber = playerNum;
	}

	/// <summary>
	/// A level that starts facing left mirrors the sprite and the controller's facing before the
	/// player is shown, so handleAnimations sees no change to flip back.
	/// </summary>
	private void InitialSpawnPause() {

		if(GameManager.Instance.startingDirection == GameManager.STARTING_DIRECTION.LEFT) {
			reversePlayerScale(true,false);
			controller.collisions.faceDir = -1;
		}
		
		facingDir = controller.collisions.faceDir;

		lightSpriteC.enablePointLight(true);
		render.enabled = true;

		unPausePlayer();
	}

	/// <summary>
	/// handleAnimationSounds sees playerPaused and stops looping audio right away.
	/// </summary>
	public void pausePlayer() {
		myAnimator.speed = 0;
		audioSFXC.pause();
		playerPaused = true;
		handleAnimationSounds();
	}

	public void unPausePlayer() {
		myAnimator.speed = 1;
		audioSFXC.unPause();
		playerPaused = false;
	}

	public void disablePlayerAnimator(bool disable) {
		if(disable) {
			myAnimator.speed = 0;
		}else {
			myAnimator.speed = 1;
		}
	}

	public void disableAbilityCDSounds(bool disable) {
		saManager.disableCDSounds = disable;
	}

	public void enableNinjaDustRun(bool enable) {
		ninjaRunDustC.enabled = enable;
	}

	/// <summary>
	/// Values outside 0..1 are ignored. The colour is reset to white with the given alpha, so any
	/// earlier tint is lost.
	/// </summary>
	public void setPlayerAlphaValue(float alpha) {
		if(alpha < 0 || alpha > 1) {
			return;
		}

		render.color = new Color(1,1,1,alpha);
	}

	/// <summary>
	/// Target of the newest fade. LerpPlayerAlphaCR compares against it to find out whether a newer
	/// fade has replaced it.
	/// </summary>
	private float targetAlpha = 1;

	public void LerpPlayerAlpha(float lerpSpeed, float newAlpha) {

		// A call with the same target and speed is ignored, so a fade already running is not
		// started twice. A new target starts a new coroutine; the one still running sees that
		// targetAlpha has changed and stops.
		if(targetAlpha == newAlpha && targetLerpAlphaSpeed == lerpSpeed) {
			return;
		}

		targetLerpAlphaSpeed = lerpSpeed;
		targetAlpha = newAlpha;

		StartCoroutine(LerpPlayerAlphaCR(lerpSpeed,targetAlpha));
	}

	IEnumerator LerpPlayerAlphaCR(float lerpSpeed, float newAlpha) {

		float currentAlpha = getPlayerAlpha();

		// Stops within ±0.01 of the target, then snaps to it exactly. Lerp by lerpSpeed*deltaTime
		// only approaches the target and would never land on it. A later call with another target
		// ends this fade and leaves the alpha and after-image to the new one.
		while(currentAlpha < newAlpha - 0.01f || currentAlpha > newAlpha + 0.01f) {

			if(targetAlpha != newAlpha) {
				yield break;
			}

			// Each frame closes the fraction lerpSpeed·deltaTime of the remaining gap. For
			// example, speed 5 at 0.02 s per frame closes 10% of it, so fading 1 to 0 needs about
			// 37 frames to get within 0.01.
			currentAlpha = Mathf.Lerp (getPlayerAlpha (), newAlpha, lerpSpeed * Time.deltaTime);
			setPlayerAlphaValue(currentAlpha);

			yield return new WaitForEndOfFrame();
		}
			
		setPlayerAlphaValue(newAlpha);

		// The after-image is switched off only by a fade that ends fully transparent; any other
		// end alpha switches it back on.
		if(newAlpha == 0) {
			sprintAfterImageC.setEnabled(false);
		}else{
			sprintAfterImageC.setEnabled(true);
		}
	}


	public float getPlayerAlpha() {
		return render.color.a;
	}

	public void disableJump() {
		jumpDisabled = true;
	}

	public void enableJump() {
		jumpDisabled = false;
	}

	/// <summary>
	/// The SmoothDamp state is zeroed along with the speed, so movement resumes from rest. Update
	/// skips HandlePlayerMovement while this flag is set, but gravity still applies.
	/// </summary>
	public void disableMovement() {
		movementDisabled = true;
		velocity = new Vector2(0f, velocity.y);
		velocityXSmoothing = 0;
	}

	public void enableMovement() {
		movementDisabled = false;
	}

	/// <summary>
	/// Grants one jump without ground for jumpDuration seconds. For example, calls at t=0 and
	/// t=0.5, each with 1 s: the first timer fires at t=1, sees that the counter has moved on and
	/// does nothing, and the second clears the flag at t=1.5.
	/// </summary>
	public void AllowAnotherJump(float jumpDuration, JumpCallBack callback, float boostMultipler){
		jmpNoGroundCallBack = callback;
		jumpBoostMultiplier = boostMultipler;
		jumpNoGround = true;
		anotherJumpCtr++;
		StartCoroutine(jumpNoGroundTurnOff(anotherJumpCtr, jumpDuration));
	}

	IEnumerator jumpNoGroundTurnOff (int ctr, float delay) {
		yield return new WaitForSeconds(delay);
		if(ctr == anotherJumpCtr) {
			jumpNoGround = false;
		}
	}

	public void reverseControlls() {
		controllsReversed = true;
	}

	/// <summary>
	/// Live input is read again every frame, so the reversal flips it exactly once per frame. In
	/// replay the recorded input was stored before this flip, so it is flipped the same way again.
	/// </summary>
	void HandlePlayerMovement() {

		if(controllsReversed) {
			//invert input
			playerInput.x *= -1f;
			playerInput.y *= -1f;
		}
		
	 	float targetVelocityX;
		
		// Only an active sprint scales the target. For example, moveSpeed 8, modifier 1.5 and full
		// right input give 12.
		if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
			if(isSpecialAbility) {
				targetVelocityX = playerInput.x * moveSpeed * saManager.abilityModifier;
			}else {
				targetVelocityX = playerInput.x * moveSpeed;
			}
		}else {
			targetVelocityX = playerInput.x * moveSpeed ;
		}
		

		// Eases toward the target over about 0.1 s on the ground and 0.2 s in the air.
		velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below)?accelerationTimeGrounded:accelerationTimeAirborne);

		bool wallSlide = false;
		// Pushing into a wall pins the horizontal speed and refills the cling timer. After the
		// input lets go, the player stays pinned until the timer, 0.25 s by default, runs out.
		if (!controller.collisions.below && controller.collisions.canWallSlide && IsAlive()) {
			if ((controller.collisions.right && playerInput.x > 0) || (controller.collisions.left && playerInput.x < 0)) {
				velocityXSmoothing = 0;
				velocity.x = 0;
				wallSlide = true;
				timeToWallUnstick = wallStickTime;
			} else {
				if (timeToWallUnstick > 0) {
					velocityXSmoothing = 0;
					velocity.x = 0;
					timeToWallUnstick -= Time.deltaTime;
					wallSlide = true;
				}
				else {
					timeToWallUnstick = 0;
				}
			}
		}
		
		// A forward dash never counts as wall sliding, even against a wall.
		if(isDashing()){
			wallSlide = false;
		}

		bool prevInAir = inAir;

		// inAir is left unchanged while sliding; only the downward speed is capped, for example to
		// -3 with the default.
		if(wallSlide) {
			if(velocity.y < - wallSlideSpeedMax) {
				velocity.y = -wallSlideSpeedMax;
			}
		}else if (!controller.collisions.below) {
			inAir = true;
		}else {
			inAir = false;
		}
		
		wallSliding = wallSlide;

		// Touching a wall cancels a pending airborne jump without calling its callback.
		if(jumpNoGround && wallSliding) {
			jmpNoGroundCallBack = null;
			jumpNoGround = false;
			jumpBoostMultiplier = 1;
		}

		if(!prevInAir && inAir) {
			timeInAirStart = Time.time;
		}
		
		// Wall contact ends an active double jump, which also starts its cooldown.
		if(isSpecialAbility && wallSliding && saManager.type == SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
			ResetSpecialAbility();
		}

		// Timing starts on the first frame of falling in the air. A landing after at least
		// timeFallingThudNose seconds spawns dust; for example, a 0.4 s fall spawns it and a 0.3 s
		// fall does not.
		if(inAir && !wallSliding && velocity.y < 0 && !timeFallingStart) {

			timeFallingStart = true;
			timeFalling = Time.deltaTime;

		}else {
			
			if(timeFallingStart && (wallSliding || !inAir)) {//player landed
				if(timeFalling >= timeFallingThudNose && !wallSliding) {
					controller.CalculateMiddles(true);
					ninjaRunDustC.spawnDustLand(new Vector3(controller.raycastOrigins.middleBottom.x,controller.raycastOrigins.middleBottom.y - 0.1f, 0), transform.rotation);
				}
				timeFallingStart = false;
				timeFallingMax = 0;
			}else {

				if(timeFallingStart) {

					if(inAir && !wallSliding) {
						if(controller.collisions.above) {
							timeFallingStart = false;
							timeFallingMax = 0;
						}else if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD) {
							timeFallingStart = false;
							timeFallingMax = 0;
						}else{

							//resetTime
							if(velocity.y >= 0) {
								timeFalling = 0;
							}else if(velocity.y < 0) {
								timeFalling += Time.deltaTime;
								if(timeFallingMax != 0 && timeFalling > timeFallingMax) {
									timeFalling = timeFallingMax;
								}
							}
						}
					}
				}
			}
		}
	}

	//makes sure qtree upward will be calculated with this time falling
	public void resetTimeFalling() {
		// The cap set here is used only if falling continues. Landing, a ceiling hit or a dash
		// resets it to 0.
		timeFallingMax = timeFalling;
		timeFalling = 0;
	}

	/// <summary>
	/// Does nothing in modes that cannot switch. The counter wraps to 0 just before int.MaxValue,
	/// so the increment cannot overflow.
	/// </summary>
	public void DisableNinjaSwitchForDuration(float duration = 0.1f) {

		if(!GameModeManager.CAN_SWITCH_NINJA) {
			return;
		}

		disableNinjaSwitchCount++;

		if(disableNinjaSwitchCount == int.MaxValue) {
			disableNinjaSwitchCount = 0;
		}

		StartCoroutine(DisableNinjaSwitchCoroutine(duration, disableNinjaSwitchCount));
	}

	IEnumerator DisableNinjaSwitchCoroutine(float duration, int disableCount) {
		ninjaSwitchEnabled = false;
		yield return new WaitForSeconds(duration);

		if(disableNinjaSwitchCount == disableCount) {
			ninjaSwitchEnabled = true;
		}
	}

	//so you cant spam double jumps
	public void DisableDoubleJump(float duration = 0.1f) {
		// Only the green ninja has the double jump, so this is a no-op for the others.
		if(currentNinjaType != GameModeManager.NINJA_TYPE.GREEN_NINJA) {
			return;
		}
		disableDoubleJumpCount++;

		if(disableDoubleJumpCount == int.MaxValue) {
			disableDoubleJumpCount = 0;
		}

		StartCoroutine(DisableDoubleJumpCoroutine(duration, disableDoubleJumpCount));
	}

	IEnumerator DisableDoubleJumpCoroutine(float duration, int localCount) {
		doubleJumpEnabled = false;
		yield return new WaitForSeconds(duration);

		if(disableDoubleJumpCount == localCount) {
			doubleJumpEnabled = true;
		}
	}

	public void DoubleJumpReset() {
		if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
			ResetSpecialAbility();
		}
	}

	/// <summary>
	/// The named method clears the flag 0.05 s later; renaming it would silently break the Invoke.
	/// </summary>
	public void ResetJumpAnimation() {
		resetJumpAnim = true;
		Invoke("resetJustDoubleJumped", 0.05f);
	}

	/// <summary>
	/// The cap is checked before gravity is added, so speed can pass it by one frame's step first.
	/// For example, at -19.5 with gravity -50 and 0.02 s frames, one frame reaches -20.5 and the
	/// next is clamped to -20.
	/// </summary>
	void applyGravity() {

		//dash forward has no gravity in air
		if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD && isSpecialAbility) {
			return;
		}

		if(gravityOn) {
			if(velocity.y < maxFallSpeed) {
				velocity.y = maxFallSpeed;
			}else {
				velocity.y += gravity * Time.deltaTime;
			}
		}
	}

	public bool isDashing() {
		if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD && isSpecialAbility) {
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Any wall that is not on the left counts as the right wall. A wall jump and a ground or
	/// airborne jump can both run in the same call, and the later one overwrites the velocity.
	/// </summary>
	void HandleJumpPress() {
		if(jumpDisabled) {
			return;
		}
		int wallDirX = (controller.collisions.left) ? -1 : 1;
		
		if (wallSliding) {
			// Mathf.Sign returns 1 for 0, so zero input is excluded explicitly here. Example: wall
			// on the right (1) and input right (1) is a climb, with x = -wallJumpClimb.x, which
			// pushes away from the wall.
			if (Mathf.Sign(wallDirX) == Mathf.Sign(playerInput.x) && playerInput.x != 0) { //wall climb
				velocity.x = -wallDirX * wallJumpClimb.x;
				velocity.y = wallJumpClimb.y;
			}else if (playerInput.x == 0){ //wall drop
				velocity.x = -wallDirX * wallJumpOff.x;
				velocity.y = wallJumpOff.y;
			}
			else { //wall jumping off
				velocity.x = -wallDirX * wallLeap.x;
				velocity.y = wallLeap.y;
			}
		}

		if(controller.collisions.below) {

			// A ground jump drops any pending airborne jump without running its callback.
			handleJumpNoGround(false, false);

			// Pressing jump during a grounded dash only cancels vertical speed.
			if(isDashing()) {
				velocity.y = 0;
			}else{
				makePlayerJump();
			}
		}else if(jumpNoGround) {
			handleJumpNoGround(true, true);

			DoubleJumpReset();

			allowDoubleJump = false;
			Invoke("resetAllowDoubleJump", 0.1f);

			ResetJumpAnimation();
		}

		jumpPressed = false;
	}

	void resetAllowDoubleJump() {
		allowDoubleJump = true;
	}

	/// <summary>
	/// Always ends the pending airborne jump state, whether or not it jumps or calls the callback.
	/// </summary>
	private void handleJumpNoGround(bool performJump, bool callCB) {

		if(performJump) {
			makePlayerJump();
		}

		if(callCB && jmpNoGroundCallBack != null) {
			jmpNoGroundCallBack();
		}
		
		jumpNoGround = false;
		jumpBoostMultiplier = 1;
		jmpNoGroundCallBack = null;
	}

	/// <summary>
	/// playerJumped lets JumpRelease shorten this jump later. For example, a boost of 1.5 launches
	/// at 20·1.5 = 30 with the defaults.
	/// </summary>
	private void makePlayerJump() {
		playerJumped = true;
		if(jumpBoostMultiplier == 1) {
			velocity.y = maxJumpVelocity;
		}else {
			velocity.y = maxJumpVelocity * jumpBoostMultiplier;
		}
	}

	/// <summary>
	/// Releasing jump while still rising faster than minJumpVelocity cuts the speed to it, 10 by
	/// default, which gives short hops. Wall jumps do not set playerJumped, so releasing does not
	/// cut them.
	/// </summary>
	void JumpRelease() {

		jumpReleased = false;

		if(velocity.y > minJumpVelocity && !controller.collisions.below && playerJumped) {
			velocity.y = minJumpVelocity;
		}
	}

	/// <summary>
	/// Each ability type gets its effect, and isSpecialAbility is raised only at the end. The
	/// dash's applyForce call depends on that order, because applyForce ignores pushes while a dash
	/// is active.
	/// </summary>
	void HandleSpecialAbility () {
		
		if(saManager.checkIfCanUseAbility()) {

			GameManager.Instance.setAbilityActive(m_playerNumber,GameManager.SPECIAL_ABILITY_NUM);
			
			if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
				ResetJumpAnimation();
				if(appliedForce.y == 0) {
					velocity.y = maxJumpVelocity * saManager.abilityModifier;
				}else{
					// One frame's worth of the pending vertical push is added on top of the
					// boosted jump speed.
					velocity.y = maxJumpVelocity * saManager.abilityModifier + appliedForce.y * Time.deltaTime;
				}

			}else if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD) {

				velocity.y = 0;
				cantDie = true;
				// Force = facing·modifier·40 and decay = modifier·90 per second. For example,
				// modifier 2 gives 80 units, fading in about 0.9 s, unless HandleAppliedForce's
				// caps cut it off first.
				applyForce(new Vector2(facingDir * saManager.abilityModifier, 0f), saManager.abilityModifier * 3f, true, false);

			}else if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
				sprintAfterImageC.setActive(true);
				ninjaRunDustC.modifySpawnRate(saManager.abilityModifier,0);
			}

			// A dash ends by timer. A sprint ends when the press flag drops in Update. A double
			// jump ends on landing, wall contact or DoubleJumpReset.
			if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD) {
				Invoke("ResetSpecialAbility",saManager.abilityDuration);
				specialAbilityPressed = false;
			}else if(saManager.type != SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP && saManager.type != SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
				if(saManager.abilityDuration <= 0) {
					ResetSpecialAbility();
				}
			}
			isSpecialAbility = true;
		}

		// Double jump and dash presses are used up at once; a sprint press stays set while it is
		// held.
		if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP || saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD) {
			specialAbilityPressed = false;
		}
	}

	/// <summary>
	/// Does nothing unless an ability is active, so repeated calls are harmless. Cooldowns of 0.1 s
	/// or less end immediately instead of through Invoke.
	/// </summary>
	void ResetSpecialAbility() {

		if(isSpecialAbility) {
			if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD && !isReplayMode){
				cantDie = false;
			}

			if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
				sprintAfterImageC.setActive(false);
				ninjaRunDustC.SetSpawnRateBackToOriginal();
			}

			isSpecialAbility = false;
			trailRender.enabled = false;
			specialAbilityPressed = false;
			specialAbilityIsOnCoolDown = true;

			if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD) {
				GameManager.Instance.startAbilityCooldown(m_playerNumber, saManager.abilityCooldown, GameManager.SPECIAL_ABILITY_NUM, saManager.playDashOffCooldownClip);
			}else {
				GameManager.Instance.startAbilityCooldown(m_playerNumber, saManager.abilityCooldown, GameManager.SPECIAL_ABILITY_NUM, null);
			}

			if(saManager.abilityCooldown > 0.1f) {
				Invoke("ResetSpecialAbilityCooldown",saManager.abilityCooldown);
			}else {
				specialAbilityIsOnCoolDown = false;
			}
		}
	}

	void ResetSpecialAbilityCooldown() {
		specialAbilityIsOnCoolDown = false;
	}

	void resetJustDoubleJumped() {
		resetJumpAnim = false;
	}

	/// <summary>
	/// The facing is captured at throw time, so turning during the delay does not move the dust. It
	/// is parented to the player so it travels with him.
	/// </summary>
	IEnumerator spawnNinjaDustThrow(int localFacingDir, float delay) {

		yield return new WaitForSeconds(delay);

		if(localFacingDir == 1) {//facing right
			GameObject throwObj = Instantiate(ninjaThrowDust, transform.position + new Vector3(ninjaDustThrowOffset.x,-ninjaDustThrowOffset.y,0), Quaternion.Euler(new Vector3(0,0,0))) as GameObject;
			throwObj.transform.parent = transform;
		}else{
			GameObject throwObj = Instantiate(ninjaThrowDust, transform.position + new Vector3(-ninjaDustThrowOffset.x,-ninjaDustThrowOffset.y,0), Quaternion.Euler(new Vector3(0,0,180))) as GameObject;
			throwObj.transform.parent = transform;
		}
	}

	/// <summary>
	/// Runs after Move, so contact above or below zeroes vertical speed and stops JumpRelease from
	/// cutting a jump that has already ended. Landing also ends an active double jump.
	/// </summary>
	void hitAboveOrBelow() {
		if(controller.collisions.above || controller.collisions.below) {
			velocity.y = 0;
			playerJumped = false;

			if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
				if(controller.collisions.below) {
					ResetSpecialAbility();
				}
			}
		}
	}

	/// <summary>
	/// Ignored during a dash. For example, force (0,1) with step 1 and resetForces gives
	/// appliedForce (0,40) and a decay of 30 per second, so it lasts about 1.3 s.
	/// </summary>
	public void applyForce(Vector2 force, float step, bool resetForces, bool resetVelocity) {

		if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD && isSpecialAbility) {
			return;
		}

		if(resetVelocity) {
			velocityWasReset = true;
		}

		if(resetForces) {
			appliedForce = new Vector2(force.x*40, force.y*40);
		}else {
			// Only the new push is scaled by 40 and added to the force that is still decaying.
			appliedForce = new Vector2(appliedForce.x + force.x*40, appliedForce.y + force.y*40);
		}

		appliedStep = step*30;
	}

	/// <summary>
	/// A reset request keeps only a tiny signed horizontal speed and zero vertical speed before the
	/// push is added. playerJumped is cleared so a jump release cannot cut a pushed rise.
	/// </summary>
	void HandleAppliedForce() {

		if(velocityWasReset) {

			velocityWasReset = false;
			if(velocity.x > 0) {
				velocity.x = 0.001f;
			}else if(velocity.x < 0) {
				velocity.x = - 0.001f;
			}

		velocity.y = 0;
		}

		playerJumped = false;
		//get rid of forces that go into walls
		if(Mathf.Sign(appliedForce.x) == 1 && controller.collisions.right)
			appliedForce.x = 0;
		if(Mathf.Sign(appliedForce.x) == -1 && controller.collisions.left)
			appliedForce.x = 0;
		if(Mathf.Sign(appliedForce.y) == 1 && controller.collisions.above)
			appliedForce.y = 0;
		if(Mathf.Sign(appliedForce.y) == -1 && controller.collisions.below)
			appliedForce.y = 0;
		
		// With the defaults the limits are 90 for x and 60 for y. Reaching a limit drops that axis
		// of the force for good.
		Vector2 modifiedVelocity = new Vector2(velocity.x + appliedForce.x*Time.deltaTime,velocity.y + appliedForce.y*Time.deltaTime);

		if(modifiedVelocity.x <= maxJumpVelocityAppliedForce * 1.5f) {
			velocity.x = modifiedVelocity.x;
		}else{
			velocity.x = maxJumpVelocityAppliedForce * 1.5f;
			appliedForce.x = 0;
		}

		if(modifiedVelocity.y <= maxJumpVelocityAppliedForce) {
			velocity.y = modifiedVelocity.y;
		}else{
			velocity.y = maxJumpVelocityAppliedForce;
			appliedForce.y = 0;
		}
		
		
		// The whole vector shrinks by appliedStep·deltaTime along its own direction, so both axes
		// reach zero together.
		appliedForce = Vector2.MoveTowards (appliedForce, Vector2.zero, appliedStep * Time.deltaTime);
	}

	/// <summary>
	/// Acts only on the frame a button goes down and only while the player is alive. Jump doubles
	/// as the ability button for the double jump type, and the Alt button falls through to the same
	/// case.
	/// </summary>
	void handleButtonPress(string keyCode) {

		if(Input.GetButtonDown(keyCode) && IsAlive()) {
			switch(keyCode) {

			case "Jump":
				if(saManager.type == SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
					specialAbilityPressed = true;
				}
				jumpPressed = true;
				jumpReleased = false;
				break;
			case "SpecialAbilityAlt":

			case "SpecialAbility": 
				if(saManager.type != SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
					specialAbilityPressed = true;
				}
				break;

			case "Weapon":
				weaponThrowPressed = true;
				break;

			case "Interact":
				switchNinjaPressed = true;
				break;
			}
		}
	}

	void handleButtonRelease(string keyCode) {
		if(Input.GetButtonUp(keyCode) && IsAlive()) {
			switch(keyCode) {

			case "Jump":
				jumpReleased = true;
				jumpPressed = false;
				break;

			case "SpecialAbilityAlt": 
			case "SpecialAbility":
				specialAbilityPressed = false;
				break;

			case "Weapon":
				weaponThrowPressed = false;
				break;

			case "Interact":
				switchNinjaPressed = false;
				break;
			}
		}
	}

	/// <summary>
	/// Raw axes give -1, 0 or 1 without smoothing. Ability presses are read only when the ability
	/// is ready and idle, and releases only while it is active, so a press during cooldown is not
	/// stored.
	/// </summary>
	void getPlayerInputs() {

		if(!disablePlayerInput) {
			playerInput.x = Input.GetAxisRaw("Horizontal");
			playerInput.y = Input.GetAxisRaw("Vertical");
		}else {
			playerInput = Vector2.zero;
		}

		if(!disablePlayerInput) {
			handleButtonPress("Jump");
			handleButtonRelease("Jump");

			if(saManager.type != SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
				if(!specialAbilityIsOnCoolDown && !isSpecialAbility) {

					// A non-zero trigger counts as a press on every frame it is held, unlike the
					// edge-triggered buttons.
					if(Input.GetAxis("SpecialAbilityTrigger") != 0) {
						specialAbilityPressed = true;
						speciabilityTrigger = true;
					}else{
						handleButtonPress("SpecialAbility");
						handleButtonPress("SpecialAbilityAlt");
					}
				}

				if(!specialAbilityIsOnCoolDown && isSpecialAbility) {

					if(Input.GetAxis("SpecialAbilityTrigger") == 0 && speciabilityTrigger) {
						specialAbilityPressed = false;
						speciabilityTrigger = false;
					}else{
						handleButtonRelease("SpecialAbility");
						handleButtonRelease("SpecialAbilityAlt");
					}
				}
			}

			if(!weaponThrowIsOnCoolDown && !isThrowingWeapon) {
				handleButtonPress("Weapon");
			}

			if(GameModeManager.CAN_SWITCH_NINJA && !ninjaSwitchIsOnCoolDown && !isSwitchingNinja) {
				handleButtonPress("Interact");
			}
		}
	}

	/// <summary>
	/// The press is used up even when a condition blocks the throw. The weapon spawns 0.2 to the
	/// facing side, turned 180° when facing left. The next throw is possible after throwDuration
	/// plus throwCoolDown, 2.3 s with the defaults.
	/// </summary>
	void HandleThrow() {

		if(!isDashing() && !wallSliding && !isThrowingWeapon && !weaponThrowIsOnCoolDown && !isSwitchingNinja) {

			Vector3 pos = transform.position;
			GameObject throwObj;
			isThrowingWeapon = true;

			if(facingDir == 1) {//facing right
				throwObj = (GameObject)Instantiate(throwWeapon, new Vector3(pos.x + 0.2f, pos.y, pos.z),Quaternion.Euler(new Vector3(0,0,0)));
				throwObj.GetComponent<Rigidbody2D>().velocity = new Vector2(throwSpeed,0);
			}else {
				throwObj = (GameObject)Instantiate(throwWeapon, new Vector3(pos.x - 0.2f, pos.y,pos.z),Quaternion.Euler(new Vector3(0,0,180)));
				throwObj.GetComponent<Rigidbody2D>().velocity = new Vector2(-throwSpeed,0);
			}

			throwObj.GetComponent<ThrowWeaponS>().setShooter(gameObject);

			StartCoroutine(spawnNinjaDustThrow(facingDir, DISTANCE_TO_UPDATE_REPLAY_PLAYER));
			GameManager.Instance.setAbilityActive(m_playerNumber, GameManager.THROW_ABILITY_NUM);

			Invoke("ResetThrowing", throwDuration);
		}

		weaponThrowPressed = false; 
	}

	void ResetThrowing() {
		isThrowingWeapon = false;
		weaponThrowPressed = false;
		weaponThrowIsOnCoolDown = true;
		GameManager.Instance.startAbilityCooldown(m_playerNumber, throwCoolDown, GameManager.THROW_ABILITY_NUM, null);
		Invoke("ResetWeaponThrowCooldown", throwCoolDown);
	}

	void ResetWeaponThrowCooldown() {
		weaponThrowIsOnCoolDown = false;
	}

	/// <summary>
	/// Cycles green → purple → black → green and keeps the current speed. The next switch is
	/// possible after ninjaSwitchDuration plus switchNinjaCoolDown, 0.8 s with the defaults.
	/// </summary>
	void HandleNinjaSwitch() {
		if(GameModeManager.CAN_SWITCH_NINJA && !isDashing() && ninjaSwitchEnabled && !wallSliding && !isThrowingWeapon && !isSwitchingNinja) {

			isSwitchingNinja = true;

			if(currentNinjaType == GameModeManager.NINJA_TYPE.GREEN_NINJA) {
				changeNinjaType(GameModeManager.NINJA_TYPE.PURPLE_NINJA,false,true, true);
			}else if(currentNinjaType == GameModeManager.NINJA_TYPE.PURPLE_NINJA) {
				changeNinjaType(GameModeManager.NINJA_TYPE.BLACK_NINJA,false,true, true);
			}else {
				changeNinjaType(GameModeManager.NINJA_TYPE.GREEN_NINJA,false,true, true);
			}

			Invoke("ResetNinjaSwitch", ninjaSwitchDuration);
		}

		switchNinjaPressed = false; 
	}

	void ResetNinjaSwitch() {
		isSwitchingNinja = false;
		switchNinjaPressed = false;
		ninjaSwitchIsOnCoolDown = true;
		Invoke("ResetNinjaSwitchCooldown", switchNinjaCoolDown);
	}

	void ResetNinjaSwitchCooldown() {
		ninjaSwitchIsOnCoolDown = false;
	}

	/// <summary>
	/// Adds one snapshot per Update while alive or dying, until the run is stopped or 10000 frames
	/// are stored.
	/// </summary>
	void handleShadowPlayer() {
		if(GameModeManager.SHOW_REPLAY && !shadowReplayPlayerStopped && shadowPlayerList.Count < 10000) {
			ShadowPlayer.ShadowPlayerFrame spf = ShadowPlayer.CreateShadowPlayerFrame(this);
			shadowPlayerList.Add(spf);
		}
	}
	//the difference between this and stopShadowPlayer is that this freezes him in current frame AS dying. no blood frames.
	public void shadowPlayerDyingFrame() {
		if(!isReplayMode && GameModeManager.SHOW_REPLAY  && !shadowReplayPlayerStopped) {
			ShadowPlayer.setShadowPlayerListDeath(shadowPlayerList,ShadowPlayer.DEATH_TYPE_DYING, false);
			shadowReplayPlayerStopped = true;
		}
	}

	/// <summary>
	/// Closes the shadow run with the secret end type instead of a death effect; the run can be
	/// closed only once.
	/// </summary>
	public void stopShadowPlayerReplay() {
		if(!isReplayMode && GameModeManager.SHOW_REPLAY  && !shadowReplayPlayerStopped) {
			ShadowPlayer.setShadowPlayerListDeath(shadowPlayerList,ShadowPlayer.DEATH_TYPE_SECRET, false);
			shadowReplayPlayerStopped = true;
		}
	}

	/// <summary>
	/// Input is read even while paused, so edge-triggered presses are not lost. The replay branch
	/// runs the same sequence as the live branch, with inputs taken from recorded frames. A dying
	/// player keeps falling with no input, and a dead one only silences looping sounds.
	/// </summary>
	void Update() {

		if(!isReplayMode) {
			getPlayerInputs();
		}

		if(!timeSynced && GameManager.Instance.timeSync > 0) {
			timeSynced = true;
			InitialSpawnPause();

			if(Input.GetAxis("SpecialAbilityTrigger") != 0 && saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
				specialAbilityPressed = true;
				speciabilityTrigger = true;
			}
		}

		if(playerPaused) {
			return;
		}
		
		if(isReplayMode) {

			PlayerFrameController.PlayerInputFrame pif;

			if(!replayDone) {
				pif = playerReplayerList[currentListIndex];
				// A frame holds the position from before its inputs were processed, so the drift is
				// checked before they move the player; after the move it would be one frame behind.
				if(Mathf.Abs(Vector2.Distance(pif.position, transform.position)) > DISTANCE_TO_UPDATE_REPLAY_PLAYER) {
					transform.position = pif.position;
				}
			}else {
				// After the last frame a default frame is used, which gives zero input and no
				// presses.
				pif = new PlayerFrameController.PlayerInputFrame();
			}

			playerInput = pif.input;
			jumpPressed = pif.jumpPressed;
			jumpReleased = pif.jumpReleased;
			specialAbilityPressed = pif.specialAbilityPressed;
			weaponThrowPressed = pif.weaponThrowPressed;
			switchNinjaPressed = pif.switchNinjaPressed;

			//change player movement
			if(!movementDisabled) {
				HandlePlayerMovement();
			}
			applyGravity();
			//when the player presses the jump button
			if(jumpPressed) {
				HandleJumpPress();
			}	
			if(jumpReleased) {
				JumpRelease();
			}
			if(specialAbilityPressed) {
				HandleSpecialAbility();
			}else if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
				ResetSpecialAbility();
			}
			
			if(weaponThrowPressed) {
				HandleThrow();
			}

			if(switchNinjaPressed) {
				HandleNinjaSwitch();
			}

			// Move expects a displacement, so velocity is scaled by the frame time.
			if(appliedForce != Vector2.zero) {
				HandleAppliedForce();
			}
			//move player
			controller.Move(velocity  * Time.deltaTime, false);
			//grounded/above checker
			hitAboveOrBelow();

			//handle animations
			handleAnimations();
			handleAnimationSounds();

			if(!replayDone) {
				currentListIndex++;
				if(currentListIndex >= playerReplayerList.Count) {
					// Stops and cheers as the won run did, so he stays where it ended.
					playerWin();
					replayDone = true;
				}
			}
		}else if(isAlive) {

			// The frame is captured before this frame's inputs move the player. Recording stops
			// when the level completes or after 20000 frames.
			if(GameModeManager.SHOW_REPLAY && !GameManager.Instance.levelCompleted && playerReplayerList.Count < 20000) {
				playerReplayerList.Add(PlayerFrameController.createInputFrame(this));
			}	

			//change player movement
			if(!movementDisabled) {
				HandlePlayerMovement();
			}
			
			applyGravity();
			//when the player presses the jump button
			if(jumpPressed) {
				HandleJumpPress();
			}	
			if(jumpReleased) {
				JumpRelease();
			}
			if(specialAbilityPressed) {
				HandleSpecialAbility();
			}else if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
				ResetSpecialAbility();
			}
			
			if(weaponThrowPressed) {
				HandleThrow();
			}

			if(switchNinjaPressed) {
				HandleNinjaSwitch();
			}

			if(appliedForce != Vector2.zero) {
				HandleAppliedForce();
			}
			//move player
			controller.Move(velocity  * Time.deltaTime, false);
			//grounded/above checker
			hitAboveOrBelow();

			//handle animations
			handleAnimations();
			handleAnimationSounds();

			handleShadowPlayer();
		}else if(isDying) {
			playerInput = Vector2.zero;
			HandlePlayerMovement();
			applyGravity();
			if(appliedForce != Vector2.zero) {
				HandleAppliedForce();
			}
			controller.Move(velocity  * Time.deltaTime, false);
			hitAboveOrBelow();
			
			//handle animations
			handleAnimations();
			handleAnimationSounds();

			handleShadowPlayer();
		}else {
			playerInput = Vector2.zero;
			//handle animations
			handleAnimationSounds();
		}
	}

	/// <summary>
	/// Sets every other animation flag off so that only the cheer plays.
	/// </summary>
	public void setJumpCheering() {
		myAnimator.SetBool("isJumpCheering", true);
		myAnimator.SetFloat("speed", 0f);
		myAnimator.SetBool("isThrowing",false);
		myAnimator.SetBool("isSpecialAbility",false);
		myAnimator.SetBool("isDying", false);
		myAnimator.SetBool("isWallSliding",false);
		myAnimator.SetBool("inAir",false);
	}

	void handleAnimations() {

		if(facingDir != controller.collisions.faceDir) {
			facingDir = controller.collisions.faceDir;
			reversePlayerScale(true,false);
		}

		if(isJumpCheering && controller.collisions.below) {
			setJumpCheering();
		}else{
			myAnimator.SetBool("isDying",isDying);
			
			// Standing on a platform or restarting a jump shows the grounded pose even though
			// inAir is set.
			if(isStandingOnPlatform || resetJumpAnim) {
				myAnimator.SetBool("inAir", false);
			}else{
				myAnimator.SetBool("inAir", inAir);
			}

			myAnimator.SetBool("isWallSliding", wallSliding);

			myAnimator.SetBool("isThrowing",isThrowingWeapon);

			// Faster than 1 unit per second counts as running; this also decides run dust and
			// footstep sounds.
			if(Mathf.Abs(velocity.x) > 1) {
				isRunning = true;
			}else {
				isRunning = false;
			}

			if(isRunning) {
				myAnimator.SetFloat("speed", 1);
			}else{
				myAnimator.SetFloat("speed", 0f);
			}

			if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT	&& isRunning) {
				myAnimator.SetBool("isSpecialAbility", isSpecialAbility);
			}else if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.DOUBLE_JUMP) {
				trailRender.enabled = true;
			}else if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.DASH_FORWARD) {
				myAnimator.SetBool("isSpecialAbility", true);
			}else {
				myAnimator.SetBool("isSpecialAbility", false);
				trailRender.enabled = false;
			}
		}

		if((isRunning && !inAir) || (wallSliding && velocity.y < 0)) {
			ninjaRunDustC.turnOn(true, wallSliding);
		}else{
			ninjaRunDustC.turnOn(false, false);
		}
	}

	/// <summary>
	/// The ability clip starts only when currentClip changes to the special value. Every other
	/// branch resets currentClip, so the next activation plays the clip again. A sprint shortens
	/// the footstep interval from 0.2 to 0.13 s.
	/// </summary>
	void handleAnimationSounds() {

		if(!IsAlive() || isJumpCheering || playerPaused) {
			currentClip = CLIP_NONE;
			audioSFXC.turnOffLooping();
			return;
		}

		if(isSpecialAbility && saManager.type != SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
			if(currentClip != CLIP_SPECIAL) {
				currentClip = CLIP_SPECIAL;
				audioSFXC.playClip(saManager.getAbilityAudioClip(),0);
			}
		}else if(wallSliding) {
			currentClip = CLIP_NONE;
			audioSFXC.setLoopingSFX(wallSlideClip, true);
		}else if(isRunning && controller.collisions.below) {
			currentClip = CLIP_NONE;
			if(isSpecialAbility && saManager.type == SpecialAbilityManager.ABILITY_TYPE.SPRINT) {
				audioSFXC.playClipIntervals(runClip, 0.13f);
			}else{
				audioSFXC.playClipIntervals(runClip, 0.2f);
			}
		}else {
			currentClip = CLIP_NONE;
			audioSFXC.turnOffLooping();
		}
	}

	/// <summary>
	/// Skips the pause and invulnerability checks and does not notify GameManager, but still does
	/// nothing to a player who is already dead or dying.
	/// </summary>
	public void killPlayerSecret(ushort deathType,bool useAnimation){
		killPlayerActually (deathType, useAnimation, transform.position, false);
	}

	public bool killPlayer(ushort deathType,bool useAnimation,Vector3 kposition, Transform parentSpawnObject = null) {
		deathBulletDir = Vector3.zero;
		return killPlayer (deathType, useAnimation, kposition, parentSpawnObject, Vector3.zero);
	}

	/// <summary>
	/// Returns false only while paused or invulnerable. A second hit on a dying body finishes it.
	/// Types that DestroyDeadPlayersBody does not handle, such as NORMAL or SPIKED, leave it dying,
	/// and true is returned anyway.
	/// </summary>
	public bool killPlayer(ushort deathType,bool useAnimation,Vector3 kposition, Transform parentSpawnObject,Vector3 bulletDir) {

		if(playerPaused || cantDie) {
			return false; 
		}

		deathEffectParentObject = parentSpawnObject;
		deathBulletDir = bulletDir;

		if(IsPlayerDying()) {
			DestroyDeadPlayersBody(deathType);
			return true;
		}
			
		killPlayerActually (deathType, useAnimation, kposition);
		return true;
	}

	public bool IsAlive() {
		return isAlive && !isDying;
	}

	public bool IsPlayerDying() {
		return isDying;
	}

	/// <summary>
	/// Hides the player, removes his collider and light, and ends the dying state. The shadow run
	/// gets its death type only if it has not been closed already.
	/// </summary>
	void setFullyDead (int deathType) {

		sprintAfterImageC.setActive(false);

		controller.bCollider.enabled = false;
		lightSpriteC.enablePointLight(false);
		render.enabled = false;
		isDying = false;

		if(!isReplayMode && GameModeManager.SHOW_REPLAY && !shadowReplayPlayerStopped) {
			ShadowPlayer.setShadowPlayerListDeath(shadowPlayerList,deathType, false);
			shadowReplayPlayerStopped = true;
		}
	}

	/// <summary>
	/// Shows the final effect and completes the death for the listed types; its result tells
	/// whether the body was removed.
	/// </summary>
	bool DestroyDeadPlayersBody(int deathType) {

		bool isDead = false;

		switch(deathType) {

		case DEATH_TYPE_EXPLOAD:
		case DEATH_TYPE_SMASHED:
		case DEATH_TYPE_FAN_EXPLOAD:
		case DEATH_TYPE_EXPLOAD_SPIKED:
			camFollow.shakeCamera(0.75f,0.1f);
			bloodExplosionDeath(transform.position, true);
			setFullyDead(deathType);
			isDead = true;
			break;
		case DEATH_TYPE_SAW:
			camFollow.shakeCamera(0.75f,0.1f);
			bloodExplosionDeath(transform.position, false);
			setFullyDead(deathType);
			isDead = true;
			break;
		case DEATH_TYPE_WATER:
			waterDeath(transform.position);
			setFullyDead(deathType);
			isDead = true;
			break;
		case DEATH_TYPE_WATER_BLUE:
			waterDeathBlue(transform.position);
			setFullyDead(deathType);
			isDead = true;
			break;
		case DEATH_TYPE_LAVA:
			lavalDeath(transform.position);
			setFullyDead(deathType);
			isDead = true;
			break;
		case DEATH_TYPE_FALL:
			setFullyDead(deathType);
			isDead = true;
			break;
		}

		return isDead;
	}

	/// <summary>
	/// The order matters. Listeners run while IsAlive is still true, then the state is cleared and
	/// the effect is spawned. A death with animation leaves the player dying, and one without it
	/// finishes the death immediately. Stats and GameManager are updated last.
	/// </summary>
	public void killPlayerActually(int deathType,bool useAnimation,Vector3 kposition, bool alertGameManager = true) {
		
		if(!IsAlive()) {
			return;
		}

		if(!isReplayMode && GameModeManager.SHOW_REPLAY  &&!shadowReplayPlayerStopped) {
			if(!useAnimation) {
				ShadowPlayer.setShadowPlayerListDeath(shadowPlayerList,deathType, false);
				// With an animation, the shadow's dying frame is recorded at the next scene change
				// instead of now.
				shadowReplayPlayerStopped = true;
			}else{
				//so player doesnt die in the middle of a scene change
				GameManager.Instance.addSceneChangCallback(shadowPlayerDyingFrame);
			}
		}

		foreach(PlayerDiedCallback pdC in playerDiedCallbacks) {
			pdC();
		}
	
		sprintAfterImageC.setActive(false);

		isAlive = false;
		inAir = false;
		wallSliding = false;
		isSpecialAbility = false;
		isThrowingWeapon = false;

		switch(deathType) {

		// A fall death spawns no effect; turning gravity off freezes the body where it is.
		case DEATH_TYPE_FALL:
			gravityOn = false;
			break;
		case DEATH_TYPE_NORMAL:
			
			camFollow.shakeCamera(0.2f,0.1f);
			normalDamage(kposition);
			break;
		case DEATH_TYPE_EXPLOAD:
		case DEATH_TYPE_SMASHED:
		case DEATH_TYPE_FAN_EXPLOAD:
		case DEATH_TYPE_EXPLOAD_SPIKED:
			camFollow.shakeCamera(0.75f,0.1f);
			bloodExplosionDeath(transform.position, true);
			break;
		case DEATH_TYPE_SAW:
			camFollow.shakeCamera(0.75f,0.2f);
			bloodExplosionDeath(kposition, false);
			break;
		case DEATH_TYPE_SPIKED:
			camFollow.shakeCamera(0.2f,0.1f);
			SpikedDamage(kposition);
			break;
		case DEATH_TYPE_WATER:
			waterDeath(kposition);
			break;
		case DEATH_TYPE_WATER_BLUE:
			waterDeathBlue(kposition);
			break;
		case DEATH_TYPE_LAVA:
			lavalDeath(kposition);
			break;
		}

		if(!useAnimation) {
			setFullyDead(deathType);
		}else if(useAnimation) {
			isDying = true;
		}

		if(!GameManager.Instance.isLobbyLevel) {
			GameSavedManager.Instance.incrementDeathCount();
			// Only the three explosive kinds listed here add to the explosion count; the fan and
			// spiked explosions count only toward the total.
			if(deathType == DEATH_TYPE_EXPLOAD || deathType == DEATH_TYPE_SAW || deathType == DEATH_TYPE_SMASHED) {
				GameSavedManager.Instance.incrementExploadDeathCount();
			}
		}

		if(alertGameManager) {
			GameManager.Instance.playerDied();
		}
	}

	void disableRender() {
		render.enabled = false;
	}

	/// <summary>
	/// The effect gets a random rotation from 0 to 359°. When sound is off, the effect's own
	/// AudioSFXController is disabled.
	/// </summary>
	public void bloodExplosionDeath(Vector2 pposition, bool sound) {
		GameObject explosion = Instantiate (bloodExplosion, pposition, Quaternion.Euler (0,0,Random.Range (0f,359f))) as GameObject;
		if(deathEffectParentObject != null) {
			explosion.transform.parent = deathEffectParentObject;
		}

		if(!sound) {
			explosion.gameObject.GetComponent<AudioSFXController>().disable = true;
		}
	}

	/// <summary>
	/// Without a shot direction, the side of the collider whose middle is nearest the hit point is
	/// chosen. For example, a hit nearest middleLeft places the blood 0.15 right of centre at the
	/// hit height. With a direction, the nearest of 90, 270, 180 and 360 degrees is chosen. Ties
	/// fall through to the top or bottom case.
	/// </summary>
	public void normalDamage(Vector2 pposition) {

		if(deathBulletDir == Vector3.zero) {

			controller.CalculateMiddles(true);

			float distTop = Mathf.Abs(Vector2.Distance(controller.raycastOrigins.middleTop, pposition));
			float distBottom = Mathf.Abs(Vector2.Distance(controller.raycastOrigins.middleBottom, pposition));
			float distRight = Mathf.Abs(Vector2.Distance(controller.raycastOrigins.middleRight, pposition));
			float distLeft = Mathf.Abs(Vector2.Distance(controller.raycastOrigins.middleLeft, pposition));


			if(distLeft < distTop && distLeft < distBottom && distLeft < distRight) {//left
				Instantiate(bloodHitDirection, new Vector3(transform.position.x+0.15f, pposition.y, 0), Quaternion.Euler(190,-90,0));
			}else if(distRight < distTop && distRight < distBottom && distRight < distLeft) {//right
				Instantiate(bloodHitDirection, new Vector3(transform.position.x-0.15f, pposition.y, 0), Quaternion.Euler(-170,90,0));
			}else if(distTop < distBottom) {
				Instantiate(bloodHitDirection, new Vector3(pposition.x, transform.position.y - 0.2f, 0), Quaternion.Euler(90,-90,0));
			}else{

				Instantiate(bloodHitDirection, new Vector3(pposition.x, transform.position.y + 0.2f, 0), Quaternion.Euler(-90,-90,0));
			}
		}else{


			float dirAngle = GameModeManager.AngleFromVector2(deathBulletDir);

			float angleTo90 = Mathf.Abs(dirAngle - 90);
			float angleTo270 = Mathf.Abs(dirAngle - 270);
			float angleTo180 = Mathf.Abs(dirAngle - 180);
			float angleTo360 = Mathf.Abs(dirAngle - 360);

			if(angleTo90 < angleTo180 && angleTo90 < angleTo360 && angleTo90 < angleTo270) {
				Instantiate(bloodHitDirection, new Vector3(transform.position.x+0.15f, pposition.y, 0), Quaternion.Euler(190,-90,0));
			}else if(angleTo270 < angleTo180 && angleTo270 < angleTo360 && angleTo270 < angleTo90) {
				Instantiate(bloodHitDirection, new Vector3(transform.position.x-0.15f, pposition.y, 0), Quaternion.Euler(-170,90,0));
			}else if(angleTo180 < angleTo360) {
				Instantiate(bloodHitDirection, new Vector3(pposition.x, transform.position.y - 0.2f, 0), Quaternion.Euler(90,-90,0));
			}else{
				
				Instantiate(bloodHitDirection, new Vector3(pposition.x, transform.position.y + 0.2f, 0), Quaternion.Euler(-90,-90,0));
			}
		}
	}

	public void SpikedDamage(Vector2 pposition) {

		GameObject spike =  Instantiate (bloodHit, pposition, Quaternion.Euler (0,0,Random.Range (0f,359f))) as GameObject;
		if(deathEffectParentObject != null) {
			spike.transform.parent = deathEffectParentObject;
		}
	}

	public void waterDeath(Vector2 pposition) {

		GameObject splash = Instantiate (waterSplash, pposition, transform.rotation) as GameObject;
		if(deathEffectParentObject != null) {
			splash.transform.parent = deathEffectParentObject;
		}
	}

	public void waterDeathBlue(Vector2 pposition) {

		GameObject splash = Instantiate (waterSplashBlue, pposition, transform.rotation) as GameObject;
		if(deathEffectParentObject != null) {
			splash.transform.parent = deathEffectParentObject;
		}
	}

	public void lavalDeath(Vector2 pposition) {

		GameObject splash = Instantiate (lavaSplash, pposition, transform.rotation) as GameObject;
		if(deathEffectParentObject != null) {
			splash.transform.parent = deathEffectParentObject;
		}
	}

	/// <summary>
	/// For example, with a delay of 2 the player is hidden at 1 s, respawned at 2 s and visible
	/// again 0.25 s after that.
	/// </summary>
	public void RespawnPlayer(float delay) {

		Invoke("disableRender", delay/2);
		Invoke("SetPlayerAlive", delay);
	}

	void enableRenderer() {
		render.enabled = true;
	}

	/// <summary>
	/// isAlive is restored before changeNinjaType, which ignores players that are not alive. All
	/// presses, input, pushes and velocity are cleared so nothing carries over from the death.
	/// </summary>
	void SetPlayerAlive() {

		gameObject.transform.position = SpawnManagerLevel.Instance.getSpawnPointForPlayer();
		camFollow.switchTarget(GameManager.Instance.getPlayerObject().GetComponent<PlayerController2D>());
		isAlive = true;
		isDying = false;
		gravityOn = true;

		if(currentNinjaType != GameManager.Instance.spawnType) {
			changeNinjaType(GameManager.Instance.spawnType,false,false, true);
		}

		specialAbilityPressed = false;
		weaponThrowPressed = false;
		jumpPressed = false;
		jumpReleased = false;
		playerInput.x = 0;
		playerInput.y = 0;
		appliedForce = Vector2.zero;
		appliedStep = 0;

		velocity = Vector2.zero;
	
		Invoke("enableRenderer", 0.25f);
		controller.bCollider.enabled = true;
		lightSpriteC.enablePointLight(true);
	}

	/// <summary>
	/// Two players are equal when they have the same player number; GetHashCode returns that number
	/// so it agrees with Equals.
	/// </summary>
	public override bool Equals(System.Object obj) {
		if(obj == null) {
			return false;
		}

		Player pobj = obj as Player;
		if((System.Object)pobj == null) {
			return false;
		}

		return m_playerNumber == pobj.m_playerNumber;
	}

	public override int GetHashCode () {
		return m_playerNumber;
	}
}
