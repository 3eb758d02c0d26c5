/*
 * Spins a gear's animation from how far the object moved since the last physics step, or
 * constantly when justSpin is set. It does nothing while the sprite is off screen, and
 * lastPosition is not updated then either, so the first visible step sees the whole displacement
 * since then.
 */
using UnityEngine;

public class GearAnimController : MonoBehaviour {

	public bool justSpin;

	private Animator animator;
	private SpriteRenderer sRenderer;

	private Vector3 lastPosition;

	void Start () {

		animator = GetComponent<Animator>();
		sRenderer = GetComponent<SpriteRenderer>();
		lastPosition = transform.position;

	}


	void FixedUpdate() {
		
		if (!sRenderer.isVisible) {
			return;
		}

		if (justSpin) {
			animator.SetBool("rotateRight", true);
		} else {
			// Last minus current, so a negative x difference means the gear moved toward +x.
			// Horizontal movement takes priority over vertical.
			float xDifference = lastPosition.x - transform.position.x;
			float yDifference = lastPosition.y - transform.position.y;
			if (xDifference < 0) {
				animator.speed = getSpeedFromDifference(xDifference);
				animator.SetBool("rotateRight", false);
			} else if (xDifference > 0) {
				animator.speed = getSpeedFromDifference(xDifference);
				animator.SetBool("rotateRight", true);
			} else if (yDifference < 0) {
				animator.speed = getSpeedFromDifference(yDifference);
				animator.SetBool("rotateRight", true);
			} else if (yDifference > 0) {
				animator.speed = getSpeedFromDifference(yDifference);
				animator.SetBool("rotateRight", false);
			} else {
				animator.speed = 0;
			}
			lastPosition = transform.position;
		}
	}

	private float getSpeedFromDifference(float difference) {

		float absoluteDifference = Mathf.Abs(difference);

		// Buckets the step distance into speeds, e.g. 0.12 per step gives 4; any movement at all
		// gives at least 2.
		if (absoluteDifference > 0.2) {
			return 5f;
		} else if (absoluteDifference > 0.1) {
			return 4f;
		} else if (absoluteDifference > 0.05f) {
			return 3f;
		} else {
			return 2f;
		}
	}
}
