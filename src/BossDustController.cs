using UnityEngine;

/// <summary>
/// Dust under the sliding mech: while turned on, spawns dustObj every spawnRate seconds at the
/// smoke spawn point's offset, mirrored with the mech's facing.
/// </summary>
public class BossDustController : MonoBehaviour {

	public GameObject dustObj;
	public float spawnRate = 0.1f;
	public float dustLifetime = 1f;

	private Vector3 offsetPosScale;
	private Vector3 offsetNegScale;
	private bool isOn = false;
	private float waitForTime;

	/// <summary>
	/// Offsets are taken once from the spawn point relative to this object; the mirrored one is
	/// used while the x scale has the other sign.
	/// </summary>
	public void setOffsets(Transform spawnPoint) {
		Vector3 offset = spawnPoint.position - transform.position;
		if (transform.localScale.x < 0) {
			offset.x = -offset.x;
		}
		offsetPosScale = offset;
		offsetNegScale = new Vector3(-offset.x, offset.y, offset.z);
	}

	public void turnOn(bool on) {
		isOn = on;
	}

	void Update () {
		if (!isOn || Time.time < waitForTime) {
			return;
		}
		waitForTime = Time.time + spawnRate;
		Vector3 offset = (transform.localScale.x < 0) ? offsetNegScale : offsetPosScale;
		GameObject dust = Instantiate(dustObj, transform.position + offset, transform.rotation) as GameObject;
		Destroy(dust, dustLifetime);
	}
}
