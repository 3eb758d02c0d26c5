/*
 * Moves one block through a timed loop: it stands solid, retracts with its collider off, then pops
 * back out. Each phase is copied into the Animator's "state" integer. A standalone block waits for
 * a positive GameManager.Instance.timeSync and then adds frame time to it. A block marked isSlave
 * ignores its own clock and changes only through changeState.
 */
using UnityEngine;

public class RetractableBlockController : MonoBehaviour {

    private const int IDLE = 0;
    private const int RETRACT = 1;
    private const int POPOUT = 2;
    private const float outAnimationTime = 0.45f;

    public float retractedDuration = 2;
	public float activeDuration = 2;

	public float offsetTime;
	public AudioClip retractPopClip;

	public bool isSlave = false;
	public bool isSlaveAudioMaster = false;

	AudioSFXController audioSFXC;
	bool timeSynced;
	float syncedTimeInitial;
	float syncedTime;
	int retractCount;

	int state;
	float waitForTime;
	float cycleTime;
	float cycleOffset;

	Animator myAnimator;
	BoxCollider2D bBoxCollider;

	// Use this for initialization
	void Start () {
		audioSFXC = GetComponent<AudioSFXController> ();
		myAnimator = GetComponent<Animator> ();
		bBoxCollider = GetComponent<BoxCollider2D> ();

		// This is the full length of one loop; with the defaults, 2 + 0.45 + 2 gives 4.45 seconds.
		cycleTime = retractedDuration + outAnimationTime + activeDuration;
		cycleOffset = offsetTime + retractedDuration + outAnimationTime;
    }
	
	// Update is called once per frame
	void Update () {
		if (!isSlave) {
			if (!timeSynced) {
				if (GameManager.Instance.timeSync > 0) {
					timeSynced = true;
					syncedTimeInitial = GameManager.Instance.timeSync;
					syncedTime = syncedTimeInitial;
					cycleOffset += syncedTimeInitial;

					waitForTime = syncedTime + offsetTime + activeDuration;
					retractCount = 1;
				} else {
					return;
				}
			}

			syncedTime += Time.deltaTime;

			switch (state) {
			case IDLE:
				if (syncedTime >= waitForTime) {
					if (state != RETRACT) {
						audioSFXC.playClip (retractPopClip);
					}
					state = RETRACT;
					waitForTime = syncedTime + retractedDuration;
					bBoxCollider.enabled = false;
				}
				break;
			case RETRACT:
				if (syncedTime >= waitForTime) {
					if (state != POPOUT) {
						audioSFXC.playClip (retractPopClip);
					}
					state = POPOUT;
					waitForTime = syncedTime + outAnimationTime;
				}
				break;
			case POPOUT:
				if (syncedTime >= waitForTime) {
					state = IDLE;
					// The target is an absolute time, so late frames do not add up across loops.
					// For example, with timeSync 1, offset 0 and the defaults, cycleOffset is
					// 3.45, the first retract comes at 3 and the next at 4.45 + 3.45 = 7.9.
					waitForTime = cycleTime * retractCount + cycleOffset;
					retractCount++;
					bBoxCollider.enabled = true;
				}
				break;
			default:
			break;
			}

			myAnimator.SetInteger ("state", state);
		}
	}

	public void changeState(int changedState) {
		if (isSlave) {
			// A repeated call with the current phase returns here, so sound and collider change
			// only on a real change.
			if (state == changedState) {
				return;
			}
			state = changedState;

			switch (state) {
			case IDLE:
				bBoxCollider.enabled = true;
				break;
			case RETRACT:
				// Only the flagged slave plays the clip, which lets one block sound for the whole
				// group.
				if (isSlaveAudioMaster)
					audioSFXC.playClip (retractPopClip);
				bBoxCollider.enabled = false;
				break;
			case POPOUT:
				if (isSlaveAudioMaster)
					audioSFXC.playClip (retractPopClip);
				break;
			}
			myAnimator.SetInteger ("state", state);
		}
	}
}
