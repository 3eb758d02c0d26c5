/*
 * A breakable block that shows more damage on every second hit and falls apart on the eighth.
 * After that it steps through its remaining sprites, sinks by 1.3 collider heights over about
 * moveDownTime, then destroys itself.
 */
using UnityEngine;

public class GrassRocketDestroy : MonoBehaviour {

	const float lerpThreshold = 0.05f;
	const float moveDownTime = 0.25f;

	public Sprite[] sprites;

	public Sprite noneSprite;

	private int hitCount;

	private int spriteIndex;

	BoxCollider2D bCollider;
	SpriteRenderer sRenderer;

	private AudioSFXController audioSFXC;
	public AudioClip disintegrateClip;

	private float colliderPositionY;

	private float lerpSpeed;

	private float newY;

	private float waitForTime;
	private float thirdOfMoveDownTime;

	private bool done;

	private bool isShattering;

	void Start () {

		bCollider = GetComponent<BoxCollider2D>();
		sRenderer = GetComponent<SpriteRenderer>();
		audioSFXC = GetComponent<AudioSFXController>();

		// Holds the sink distance for a moment: e.g. height 1 at y 10 gives 1.3, lerpSpeed 5.2 and
		// a target y of 8.7.
		colliderPositionY = bCollider.bounds.size.y * 1.3f;
		newY = transform.position.y;
		lerpSpeed = colliderPositionY / moveDownTime;
		colliderPositionY = newY - colliderPositionY;
		thirdOfMoveDownTime = moveDownTime / 3f;

	}

	public void addHit() {

		hitCount++;

		// Hits 2, 4 and 6 advance through sprites 1 to 3, so the array needs at least four
		// entries; other counts change nothing.
		if (hitCount == 2) {
			spriteIndex++;
			sRenderer.sprite = sprites[spriteIndex];
		} else if (hitCount == 4) {
			spriteIndex++;
			sRenderer.sprite = sprites[spriteIndex];
		} else if (hitCount == 6) {
			spriteIndex++;
			sRenderer.sprite = sprites[spriteIndex];
		} else if (hitCount == 8) {
			isShattering = true;
			waitForTime = Time.time + thirdOfMoveDownTime;
			// Disabling the collider stops further contact while the block breaks.
			bCollider.enabled = false;
		}

	}

	void Update () {

		if (done) {
			return;
		}
		if (isShattering) {

			// Every third of moveDownTime shows the next sprite, falling back to noneSprite once
			// the array runs out.
			if (Time.time > waitForTime) {
				waitForTime = Time.time + thirdOfMoveDownTime;
				spriteIndex++;
				if (spriteIndex < sprites.Length) {
					sRenderer.sprite = sprites[spriteIndex];
				} else {
					sRenderer.sprite = noneSprite;
				}
			}

			audioSFXC.playClipOnceNoRepeat(disintegrateClip);

			// The lerp only approaches the target, so the object is destroyed once it is within
			// lerpThreshold of it.
			if (newY >= colliderPositionY+lerpThreshold) {
				newY = Mathf.Lerp(newY, colliderPositionY, lerpSpeed * Time.deltaTime);
				transform.position = new Vector3(transform.position.x, newY, 0);
			} else {
				Destroy(gameObject);
			}
		}
	}
}
