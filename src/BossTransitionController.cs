using UnityEngine;

/// <summary>
/// Boss trigger zone (tag BossTransitionCollider): the boss that enters it reads triggerType and
/// the value arrays, and setTriggered makes each zone fire once.
/// </summary>
public class BossTransitionController : MonoBehaviour {
	public enum TRIGGER_TYPE {
		NONE,
		TRIGGER_HELI_SHOOT_GUNS,
		TRIGGER_HELI_SHOOT_GUN1,
		TRIGGER_HELI_DROPBOMB,
		TRIGGER_HELI_STOPGUNS,
		TRIGGER_MECH_SLIDING,
		TRIGGER_MECH_SHOOT_MISSLE,
		TRIGGER_MECH_SLIDING_FINISH,
		TRIGGER_MECH_LAUNCH_GRENADES,
		TRIGGER_MECH_SPAWN_JETPACK,
		BOSS_DEATH
	}
	public enum TRIGGER_COMPLETE_ACTION {
		NONE,
		MECH_CHASE,
		MECH_SLIDE,
		MECH_TURN_AROUND_AND_SLIDE,
		MECH_TURN_AROUND_AND_CHASE
	}
	public TRIGGER_TYPE triggerType;
	public TRIGGER_COMPLETE_ACTION triggerCompletedAction;
	// Per-trigger values; which entries a trigger needs is documented at the boss that reads them.
	public int[] intValues;
	public float[] floatValues;
	public bool[] boolValues;
	public bool isEnabled = true;
	private bool hasBeenTriggered = false;

	public void setTriggered() {
		hasBeenTriggered = true;
	}

	public bool notTriggeredAndEnabled() {
		return isEnabled && !hasBeenTriggered;
	}
}
