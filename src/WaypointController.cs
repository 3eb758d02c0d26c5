using UnityEngine;

/// <summary>
/// Moves its object through its waypoints at speed, waiting waitTime at each, and loops back to
/// the first after the last. Waypoints are local offsets from the start position, fixed once in
/// Start like the enemies' waypoints.
/// </summary>
public class WaypointController : MonoBehaviour {

	public Vector3[] localWaypoints;
	public float speed = 5f;
	public float waitTime = 0f;

	private Vector3[] globalWaypoints;
	private int toWaypointIndex = 0;
	private float waitForTime;

	void Start () {
		globalWaypoints = new Vector3[localWaypoints.Length];
		for (int i = 0; i < localWaypoints.Length; i++) {
			globalWaypoints[i] = localWaypoints[i] + transform.position;
		}
	}

	void Update () {
		// Nothing moves until the level's clock starts, like the enemies on their paths.
		if (GameManager.Instance.timeSync < 0 || globalWaypoints.Length == 0) {
			return;
		}
		if (Time.time < waitForTime) {
			return;
		}

		// MoveTowards lands exactly on each waypoint, so it sits there for at least one frame.
		transform.position = Vector3.MoveTowards(transform.position, globalWaypoints[toWaypointIndex], speed * Time.deltaTime);
		if (transform.position == globalWaypoints[toWaypointIndex]) {
			toWaypointIndex = (toWaypointIndex + 1) % globalWaypoints.Length;
			waitForTime = Time.time + waitTime;
		}
	}

	public Vector3[] getGlobalWayPoints() {
		return globalWaypoints;
	}

	/// <summary>
	/// Moves the object straight to position; it carries on toward the same next waypoint.
	/// </summary>
	public void teleportToPosition(Vector2 position) {
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}
}
