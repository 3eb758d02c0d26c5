/*
 * Pushes players, grenades and AI players away from the fan along several parallel rays, kills
 * players who touch its trigger, and drives the matching animation, audio and streak visuals.
 * Start must run its setup in order: ray origins from the box collider, then spacing, then line
 * renderers, which reuse both. Each Update picks a target spin speed and eases the animator toward
 * it. The target follows the ActivateeController when alwaysOn, or otherwise a timed on/off cycle
 * anchored to GameManager.timeSync. Once the speed reaches thresholdOfOn, the fan starts its loop
 * audio, shows the streaks and raycasts for targets. The per-frame hit lists are cleared at the
 * end of Update, so each target is pushed at most once per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(ActivateeController))]
public class FanPropellerController : MonoBehaviour {

	/// <summary>
	/// Values written to the animator's "state" integer parameter by lerpAnimationSpeedToValue.
	/// </summary>
	const int IDLE = 1;
	const int ON = 0;
	
	/// <summary>
	/// Below this speed the animator is set to IDLE, and easing toward zero stops.
	/// </summary>
	const float lerpThresholdOff = 0.05f;
	/// <summary>
	/// Spin speed at which the fan counts as on: it blows, shows streaks, plays audio and kills on
	/// contact.
	/// </summary>
	const float thresholdOfOn = 0.35f;
	const float FADE_CLIP_TIME = 0.5f;

	public int verticalRayCount = 8;

	public float rayLength = 7f;
	public float force = 3f;

	public bool alwaysOn = true;

	public float onDuration = 2f;
	public float offDuration = 2f;

	/// <summary>
	/// Spin speed tracked by the code and mirrored into myAnimator.speed, so it can be restored
	/// after a pause.
	/// </summary>
	private float currentAnimationSpeed = 1f;  
	public float transitionLerpTime = 0.5f;

	public LayerMask layerMask;

	public float offsetTime;

	private float lerpSpeed = 1f;

	private float changeWidthRate = 0.3f;

	public Material material;

	private bool lineRendersEnabled = true;

	public AudioClip fanOnAudioLoop;

	/// <summary>
	/// Starts true so the first frame above thresholdOfOn fades the loop in; the fade-out runs only
	/// after the fan has been on.
	/// </summary>
	private bool justTurnedOn = true;

	private AudioSFXController audioSFXC;

	private BoxCollider2D bCollider;

	private float verticalRaySpacing;

	private RaycastOrigins raycastOrigins;

	private ActivateeController activateeC;
	private Animator myAnimator;

	private bool timeSynced;
	private float syncedTimeInitial;
	private float syncedTime;
	private float waitForTime;
	/// <summary>
	/// offDuration plus onDuration, e.g. 2 + 2 = 4.
	/// </summary>
	private float cycleTime;
	private float initialCycleOffset;
	private int turnedOffCount;

	private LineRenderer[] lineRenders;

	private float changeWidthTime;
	private float[] randomWidths;
	private int randomWidthCount;
	private List<int> playersAppliedThisUpdate;
	private List<int> grenadeAppliedThisUpdate;

	private bool isActive;

	private bool wasPaused;

	private float maxAnimationSpeed;

	private AIPlayerController aiPlayerHit;

	void Start () {

		audioSFXC = GetComponent<AudioSFXController>();
		audioSFXC.setLoopingSFX(fanOnAudioLoop, false);

		bCollider = GetComponent<BoxCollider2D>();

		activateeC = GetComponent<ActivateeController>();

		myAnimator = GetComponent<Animator>();
		// An alwaysOn fan's tracked speed starts at 0, so an inactive one stays still and an active
		// one spins up through the lerp in Update; a timed fan starts on.
		if (alwaysOn) {
			currentAnimationSpeed = 0f;
		}
		if (activateeC.isActive() && alwaysOn) {
			myAnimator.speed = 0f;
		}

		UpdateRaycastOrigins();

		CalculateRaySpacing();

		createLineRenders();

		cycleTime = offDuration + onDuration;
		initialCycleOffset = offDuration + offsetTime;

		playersAppliedThisUpdate = new List<int>();
		grenadeAppliedThisUpdate = new List<int>();

		// Maps force to a top spin speed in steps of two, e.g. force 3 gives 1 and force 9 gives
		// 3.
		if (force >= 12) {
			maxAnimationSpeed = 4f;
		} else if (force >= 10) {
			maxAnimationSpeed = 3.5f;
		} else if (force >= 8) {
			maxAnimationSpeed = 3f;
		} else if (force >= 6) {
			maxAnimationSpeed = 2.5f;
		} else if (force >= 4) {
			maxAnimationSpeed = 2f;
		} else {
			maxAnimationSpeed = 1f;
		}

		// Eases from the off threshold to full speed, e.g. force 3 and a lerp time of 0.5 give (1
		// - 0.05) / 0.5 = 1.9.
		lerpSpeed = (maxAnimationSpeed - lerpThresholdOff) / transitionLerpTime;
	}


	void createLineRenders() {
		
		// A pool of four widths per ray, e.g. 8 rays give 32 values between 0.03 and 0.1; each end
		// of each line picks from it at random.
		randomWidthCount = verticalRayCount*4;
		randomWidths = new float[randomWidthCount];
		for (int i = 0; i < randomWidthCount; i++) {
			randomWidths[i] = UnityEngine.Random.Range(0.03f, 0.1f);
		}
		
		lineRenders = new LineRenderer[verticalRayCount];
		for (int i = 0; i < verticalRayCount; i++) {
			
			GameObject newGameObject = new GameObject();
			newGameObject.transform.SetParent(transform);
			lineRenders[i] = newGameObject.AddComponent<LineRenderer>();
			
			lineRenders[i].material = material;
			lineRenders[i].SetColors(new Color(1f, 1f, 1f, 20f / 255f), new Color(1f, 1f, 1f, 20f / 255f));
			lineRenders[i].SetWidth(randomWidths[UnityEngine.Random.Range(0, randomWidthCount)], randomWidths[UnityEngine.Random.Range(0, randomWidthCount)]);
			lineRenders[i].SetVertexCount(2);
			
			lineRenders[i].useWorldSpace = true;
			
			// Ray i starts i spacings right of the top-left corner, so the last ray lands on the
			// top-right corner, and points along the fan's local up.
			Vector3 startPosition = raycastOrigins.topLeft + transform.right * (verticalRaySpacing * i);
			lineRenders[i].SetPosition(0, startPosition);
			
			Vector3 endPosition = startPosition + transform.up * rayLength;
			lineRenders[i].SetPosition(1, endPosition);
			
		}
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player") {
			killPlayerOnCollision(col);
		}
	}

	void OnTriggerStay2D (Collider2D col) {
		if (col.tag == "Player") {
			killPlayerOnCollision(col);
		}
	}

	private void killPlayerOnCollision(Collider2D col) {

		Player p = col.gameObject.GetComponent<Player>();

		// A fan spinning at or above the on threshold kills for real; a slower one only gives the
		// nonlethal machine result.
		if (currentAnimationSpeed >= thresholdOfOn) {
			if (p.killPlayer(ExplosionType.MACHINE, false, col.transform.position)) {
				setHasBlood();
			}
		} else {
			p.killPlayer(ExplosionType.MACHINE_NONLETHAL, true, col.transform.position);
		}
	}

	public void setHasBlood() {
		myAnimator.SetBool("hasBlood", true);
	}
	
	void Update () {

		// A negative timeSync means paused: the animator is frozen once and restored to the
		// tracked speed on the first unpaused frame.
		if (GameManager.Instance.timeSync < 0) {// paused
			if (!wasPaused) {
				myAnimator.speed = 0f;
				wasPaused = true;
			}
			return;
		} else {
			if (wasPaused) {
				wasPaused = false;
				myAnimator.speed = currentAnimationSpeed;
			}
		}

		if (alwaysOn) {
			alwaysOnUpdate();
		} else {
			durationUpdate();
		}

		if (currentAnimationSpeed >= thresholdOfOn) {

			if (justTurnedOn) {
				audioSFXC.turnOnLoopingFadeIn(FADE_CLIP_TIME);
				justTurnedOn = false;
			}

			enableLineRenders(true);

			checkIfPlayerIsWithinFanRange();

			// Streak widths are reshuffled every changeWidthRate (0.3) seconds rather than every
			// frame.
			if (Time.time > changeWidthTime) {
				changeWidthTime = Time.time + changeWidthRate;
				changeLineWidths();
			}

		} else {

			if (!justTurnedOn) {
				justTurnedOn = true;
				audioSFXC.turnOffLoopingFadeOut(FADE_CLIP_TIME);
			}

			enableLineRenders(false);

		}

		// Resetting these per-frame guards lets each target be pushed again next frame.
		aiPlayerHit = null;

		playersAppliedThisUpdate.Clear();
		grenadeAppliedThisUpdate.Clear();
	}

	private void alwaysOnUpdate() {

		if (activateeC.isActive()) {

			if (myAnimator.speed < maxAnimationSpeed) {
				lerpAnimationSpeedToValue(maxAnimationSpeed);
			}

		} else {

			// Easing down stops once the speed is at or below 0.05, so the speed rests there
			// instead of reaching zero.
			if (myAnimator.speed > lerpThresholdOff) {
				lerpAnimationSpeedToValue(0f);
			}

		}
	}


	private void durationUpdate() {
		
		// The cycle waits until timeSync turns positive, then anchors it there; the first on phase
		// lasts offsetTime + onDuration.
		if (!timeSynced) {
			if (GameManager.Instance.timeSync > 0) {
				timeSynced = true;
				syncedTimeInitial = GameManager.Instance.timeSync;
				syncedTime = syncedTimeInitial;
				waitForTime = syncedTime + offsetTime + onDuration;
				initialCycleOffset += syncedTimeInitial;
				turnedOffCount = 1;
				isActive = true;
			} else {
				return;
			}
		}
		
		syncedTime += Time.deltaTime;
		
		if (isActive) {
			
			if (myAnimator.speed < maxAnimationSpeed) {
				lerpAnimationSpeedToValue(maxAnimationSpeed);
			}
			
			// Each off phase runs offDuration from the frame it begins.
			if (syncedTime > waitForTime) {
				waitForTime = syncedTime + offDuration;
				isActive = false;
			}
		} else {
			
			if (myAnimator.speed > lerpThresholdOff) {
				lerpAnimationSpeedToValue(0f);
			}
			
			if (syncedTime > waitForTime) {
				// The end of each on phase is placed on a fixed grid. With sync T, offset o and 2
				// s phases, on ends at T+o+2, T+o+6, T+o+10.
				waitForTime = (cycleTime) * turnedOffCount + initialCycleOffset;
				turnedOffCount++;
				isActive = true;
			}
		}
	}

	void enableLineRenders(bool enable) {
		// Components are toggled only when the requested state changes; the flag starts true, so
		// the first off frame hides the lines.
		if (lineRendersEnabled != enable) {
			for (int i = 0; i < lineRenders.Length; i++) {
				lineRenders[i].enabled = enable;
			}
			lineRendersEnabled = enable;
		}
	}

	private void changeLineWidths() {
		
		for (int i = 0; i < lineRenders.Length; i++) {
			lineRenders[i].SetWidth(randomWidths[UnityEngine.Random.Range(0, randomWidthCount)], randomWidths[UnityEngine.Random.Range(0, randomWidthCount)]);
		}
		
	}



	private void lerpAnimationSpeedToValue(float value) {
	
		// Mathf.Lerp clamps t to [0,1], so the speed closes a fixed fraction of the gap each
		// frame. From 0 toward 1 with lerpSpeed 1.9 and a 0.02 s frame, it rises to 0.038.
		currentAnimationSpeed = Mathf.Lerp(currentAnimationSpeed, value, lerpSpeed * Time.deltaTime);
		myAnimator.speed = currentAnimationSpeed;

		if (currentAnimationSpeed < lerpThresholdOff) {
			myAnimator.SetInteger("state", IDLE);
		} else {
			myAnimator.SetInteger("state", ON);
		}

	}


	private void checkIfPlayerIsWithinFanRange() {

		for (int i = 0; i < verticalRayCount; i ++) {
			Vector3 startPosition = raycastOrigins.topLeft + transform.right * (verticalRaySpacing * i);
			RaycastHit2D raycastHit = Physics2D.Raycast(startPosition, transform.up, rayLength, layerMask);

			if (raycastHit) {

				// Hits within 0.5 units of the ray origin are skipped. The push scales with force
				// over distance: force 3 at distance 2 gives up * 1.5 and a second value of 6.
				if (raycastHit.distance > 0.5f) {

					if (raycastHit.collider.tag == "Player") {

						Player p = raycastHit.collider.gameObject.GetComponent<Player>();
						int playerNum = p.getPlayerNumber();
						// Several rays can hit the same player, so the player number guards
						// against stacking the push.
						if (!playersAppliedThisUpdate.Contains(playerNum)) {
		
							playersAppliedThisUpdate.Add(p.getPlayerNumber());
			
							p.applyForce(transform.up * force / raycastHit.distance, force / raycastHit.distance * 4f, true, false);
						
							p.DisableDoubleJump(0.1f);
						}

					} else if (raycastHit.collider.tag == "Grenade") {
		
						GrenadeController gC = raycastHit.collider.gameObject.GetComponent<GrenadeController>();
						if (!grenadeAppliedThisUpdate.Contains(gC.getGrenadeNum())) {

							grenadeAppliedThisUpdate.Add(gC.getGrenadeNum());
							
							gC.applyForce(transform.up * force / raycastHit.distance, force / raycastHit.distance * 4f, true, false);

						}

					} else if (raycastHit.collider.tag == "AIPlayer") {

						AIPlayerController aipc = raycastHit.collider.gameObject.GetComponent<AIPlayerController>();
		
						// Only the first AI player hit in a frame is pushed, because a single
						// reference is kept instead of a list.
						if (aiPlayerHit == null) {
							aiPlayerHit = aipc;
							aipc.applyForce(transform.up * force / raycastHit.distance, force / raycastHit.distance * 4f, true, false);
						}
					}

				}
			}
		}
	}	

	/// <summary>
	/// The top corners of the box collider in world space; topRight is used only to measure ray
	/// spacing.
	/// </summary>
	public struct RaycastOrigins {
		public Vector3 topLeft, topRight;
	}

	public void UpdateRaycastOrigins() {
		
		// Offset and size are in collider-local units, and TransformPoint turns them into world
		// points that follow the fan's position, rotation and scale.
		float topOffset = bCollider.offset.y + bCollider.size.y / 2;
		
		float leftOffset = bCollider.offset.x - bCollider.size.x / 2;
		float rightOffset = bCollider.offset.x + bCollider.size.x / 2;
		
		raycastOrigins.topLeft = transform.TransformPoint(new Vector3(leftOffset, topOffset));
		raycastOrigins.topRight = transform.TransformPoint(new Vector3(rightOffset, topOffset));
	}

	public void CalculateRaySpacing() {
		
		// At least two rays keep the divisor (count - 1) above zero; e.g. a collider 4 wide with 8
		// rays gives 4 / 7 ≈ 0.57 spacing.
		verticalRayCount = Mathf.Clamp(verticalRayCount, 2, int.MaxValue);
		verticalRaySpacing = Mathf.Abs(Vector2.Distance(raycastOrigins.topLeft, raycastOrigins.topRight)) / (verticalRayCount - 1);
	}


	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		// Editor-only marker along the fan's up direction from its pivot, matching rayLength.
		Gizmos.DrawRay(transform.position, transform.up * rayLength);
	}

}
