/*
 * Relays a slave wall's hit or destruction to every DestructableWallController found beneath this
 * object in Start, so the group cracks and breaks together.
 */
using UnityEngine;

public class DestructableWallMasterC : MonoBehaviour {

	private DestructableWallController[] wallControllers;

	// Use this for initialization
	void Start () {
		wallControllers = transform.GetComponentsInChildren<DestructableWallController>();
	}

	public void AlertMasterHit() {
		if(wallControllers != null && wallControllers.Length > 0) {
			foreach(DestructableWallController d in wallControllers) {
				d.addHitLocal();
			}
		}
	}

	public void AlertMasterDestroyed() {
		if(wallControllers != null && wallControllers.Length > 0) {
			foreach(DestructableWallController d in wallControllers) {
				d.destroyNow(true);
			}
		}
	}
}
