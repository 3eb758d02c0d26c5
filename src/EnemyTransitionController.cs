/*
 * Marks a trigger zone that holds a trigger kind with int and float parameters, plus an enabled
 * and a triggered flag. Calling trigger uses it up and re-arms each linked controller, so zones
 * can be chained one after another. In the scene view it outlines its collider, green while
 * enabled and grey otherwise.
 */
using UnityEngine;

public class EnemyTransitionController : MonoBehaviour{
	public enum TRIGGER_TYPE{
		NONE,
		SHOOT,
		INFINITE_SHOOT,
		WAIT,
		CHANGE_GOAL
	}
	public TRIGGER_TYPE triggerType;
	public EnemyTransitionController[] onTriggerEnableOtherETC;
	// Value storage for in editor use - not used in any code
	private bool hasBeenTriggered = false;
	public int[] intValues;
	public float[] floatValues;
	public bool isEnabled = true;

	void OnDrawGizmos(){
		if (isEnabled) {
			Gizmos.color = Color.green;
		} else {
			Gizmos.color = Color.grey;
		}
		// The gizmo size comes from a BoxCollider2D on the same object.
		BoxCollider2D boxCollider = transform.GetComponent<BoxCollider2D> ();
		Gizmos.DrawWireCube (transform.position, new Vector2 (boxCollider.bounds.size.x, boxCollider.bounds.size.y));
	}
	public void setEnabled(bool enabled){
		isEnabled = enabled;
	}
	public void setTriggered(bool value){
		hasBeenTriggered = value;
	}
	public bool notTriggeredAndEnabled(){
		if (isEnabled && !hasBeenTriggered) {
			return true;
		}
		return false;
	}
	public void trigger(){
		hasBeenTriggered = true;
		isEnabled = false;
		// With a null or empty list, nothing further is re-armed.
		if (onTriggerEnableOtherETC != null && onTriggerEnableOtherETC.Length > 0) {
			foreach (EnemyTransitionController controller in onTriggerEnableOtherETC) {
				controller.setEnabled (true);
				controller.setTriggered (false);
			}
		}
	}
}
