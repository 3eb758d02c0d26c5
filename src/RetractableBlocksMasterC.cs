/*
 * Runs the same retract, pop-out and idle timing as a standalone block, but passes each phase to
 * every RetractableBlockController found under it. Its clock waits for a positive
 * GameManager.Instance.timeSync and then advances by frame time. m_slaveState keeps the last phase
 * it sent, and that phase drives the switch.
 */
using UnityEngine;

public class RetractableBlocksMasterC : MonoBehaviour {

    private const int IDLE = 0;
    private const int RETRACT = 1;
    private const int POPOUT = 2;
    private const float outAnimationTime = 0.45f;

    public float retractedDuration = 2;
	public float activeDuration = 2;

	public float offsetTime;

	bool timeSynced;
	float syncedTimeInitial;
	float syncedTime;

	int retractCount;
	int m_slaveState;
	float waitForTime;
	float cycleTime;
	float cycleOffset;

	RetractableBlockController[] rBlockSlaves;

	// Use this for initialization
	void Start () {
		// Children are collected only once, in Start, so blocks added later get no phases.
		rBlockSlaves = GetComponentsInChildren<RetractableBlockController> ();
		cycleTime = retractedDuration + outAnimationTime + activeDuration;
		cycleOffset = offsetTime + retractedDuration + outAnimationTime;
    }
	
	// Update is called once per frame
	void Update () {
		if (!timeSynced) {
			if (GameManager.Instance.timeSync > 0) {
				timeSynced = true;
				syncedTimeInitial = GameManager.Instance.timeSync;
				syncedTime = syncedTimeInitial;
				// This adds retractedDuration on top of what a single block adds. With the
				// defaults, offset 0 and timeSync 1, cycleOffset becomes 5.45, so after a first
				// retract at 3 the next one comes at 4.45 + 5.45 = 9.9.
				cycleOffset += syncedTimeInitial + retractedDuration;

				waitForTime = syncedTime + offsetTime + activeDuration;
				retractCount = 1;
			} else {
				return;
			}
		}

		syncedTime += Time.deltaTime;

		switch (m_slaveState) {
		case IDLE:
			if (syncedTime >= waitForTime) {
				setSlavesState(RETRACT);
				waitForTime = syncedTime + retractedDuration;
			}
			break;
		case RETRACT:
			if (syncedTime >= waitForTime) {
				setSlavesState(POPOUT);
				waitForTime = syncedTime + outAnimationTime;
			}
			break;
		case POPOUT:
			if (syncedTime >= waitForTime) {
				setSlavesState(IDLE);
				waitForTime = cycleTime * retractCount + cycleOffset;
				retractCount++;
			}
			break;
		default:
			break;
		}
    }

	void setSlavesState(int slaveState) {
		m_slaveState = slaveState;
		foreach (RetractableBlockController rBlockSlave in rBlockSlaves) {
			rBlockSlave.changeState (slaveState);
		}
	}
}
