using UnityEngine;

/// <summary>
/// Moves its object back and forth along x between its start and start + moveDistance, waiting
/// waitTime at each end. Listeners hear each change of direction: -1 left, 0 waiting, 1 right.
/// </summary>
public class MoveController : MonoBehaviour {

	public delegate void directionChanged(int direction);

	public float moveDistance = 5f;
	public float moveSpeed = 2f;
	public float waitTime = 0f;

	private directionChanged directionChangedCBs;
	private float startX;
	private bool goingOut = true;
	private int currentDir = 0;
	private float waitForTime;

	void Start () {
		startX = transform.position.x;
	}

	void Update () {
		int newDir = 0;
		if (Time.time >= waitForTime) {
			float targetX = goingOut ? startX + moveDistance : startX;
			newDir = (int)Mathf.Sign(targetX - transform.position.x);
			float x = Mathf.MoveTowards(transform.position.x, targetX, moveSpeed * Time.deltaTime);
			transform.position = new Vector3(x, transform.position.y, transform.position.z);
			if (x == targetX) {
				// Turns at the end; the new direction is reported once the wait is over.
				goingOut = !goingOut;
				waitForTime = Time.time + waitTime;
			}
		}

		if (newDir != currentDir) {
			currentDir = newDir;
			if (directionChangedCBs != null) {
				directionChangedCBs(currentDir);
			}
		}
	}

	public void addDirectionChangeCB(directionChanged cb) {
		directionChangedCBs += cb;
	}
}
