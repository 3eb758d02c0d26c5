using UnityEngine;

/// <summary>
/// Spins its object about z at rotateSpeed degrees per second.
/// </summary>
public class RotateController : MonoBehaviour {

	public float rotateSpeed = 90f;

	void Update () {
		transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
	}

	public void changeRotateSpeed(float newSpeed) {
		rotateSpeed = newSpeed;
	}
}
