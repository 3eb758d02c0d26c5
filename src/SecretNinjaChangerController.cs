/*
 * Animates a ninja-changer pickup. Start makes it tiny, slow-spinning and humming, and the first
 * Update launches three coroutines that grow it, speed up its spin and raise it. The player can
 * collect it only after it reaches its raised height, and only once. Collecting it silences it,
 * fades its stars and calls the player's gotNinjaChanger.
 */
using UnityEngine;
using System.Collections;

public class SecretNinjaChangerController : MonoBehaviour {

	private RotateController rotateC;

	private bool canCollide = false;

	public Transform[] stars;

	public AudioClip HumClip;
	public AudioClip dieClip;
	private AudioSFXController audioSFXC;

	public float targetScale = 1f;
	public float startScale = 0.01f;
	public float lerpSpeedScale = 0.5f;

	public float lerpUpSpeed = 1f;
	public float moveUpAmount = 4f;

	private float startRotateSpeed = 1f;
	private float endRotateSpeed = 360f;
	private float lerpRotateSpeed = 0.5f;

	const int DIE_STATE = 1;

	// Use this for initialization
	void Start () {
		audioSFXC = GetComponent<AudioSFXController>();
		rotateC = GetComponent<RotateController>();

		foreach (Transform star in stars) {
			// Tints each star's particles to match that star's sprite color.
			star.GetComponentInChildren<ParticleSystem>().startColor = star.GetComponent<SpriteRenderer>().color;
		}

		transform.localScale = new Vector3(startScale, startScale, 1f);
		rotateC.changeRotateSpeed(startRotateSpeed);
		audioSFXC.setLoopingSFX(HumClip, true);
	}

	void OnTriggerStay2D(Collider2D col) {
		// Lets a player who is already inside collect the pickup as soon as it becomes
		// collectable.
		OnTriggerEnter2D(col);
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (canCollide && col.tag == "Player") {
			Player player = col.GetComponent<Player>();
			if (!player.IsAlive ()) {
				return;
			}

			// Cleared at once so that the pickup is handed over only one time.
			canCollide = false;

			audioSFXC.turnOffLoopingAndPlayClip(dieClip);
			foreach (Transform star in stars) {
				ParticleSystem ps = star.GetComponentInChildren<ParticleSystem>();
				ParticleSystem.EmissionModule em = ps.emission;
				em.enabled = false;

				star.GetComponent<Animator>().SetInteger("state", DIE_STATE);
			}

			player.gotNinjaChanger();
		}
	}


	IEnumerator lerpRotateSpeedUp() {
		float currentRotateSpeed = rotateC.rotateSpeed;

		// Each frame covers a share of the remaining gap toward 360, so the speed eases in and
		// snaps to the exact value once within 0.01.
		while (currentRotateSpeed <= endRotateSpeed - 0.01f) {
			currentRotateSpeed = Mathf.Lerp(currentRotateSpeed, endRotateSpeed, lerpRotateSpeed * Time.deltaTime);
			rotateC.changeRotateSpeed(currentRotateSpeed);
			yield return new WaitForEndOfFrame();
		}

		rotateC.changeRotateSpeed(endRotateSpeed);
	}

	IEnumerator lerpPositionUp() {

		float currentY = transform.position.y;
		// Turns the relative rise into an absolute target height and stores it in the field.
		// Example: a y of 2 plus 4 gives 6.
		moveUpAmount = transform.position.y + moveUpAmount;
		while (currentY <= moveUpAmount - 0.01f) {
			currentY = Mathf.Lerp(currentY, moveUpAmount, lerpUpSpeed * Time.deltaTime);
			transform.position = new Vector3(transform.position.x, currentY, 0f);
			yield return new WaitForEndOfFrame();
		}

		transform.position = new Vector3(transform.position.x, moveUpAmount, 0f);
		canCollide = true;
	}

	IEnumerator lerpScaleUp() {
		bool finished = false;
		while (!finished) {
			float newScale = transform.localScale.x;
			// Example: from a scale of 0.01 with speed 0.5 and deltaTime 0.02, the factor is 0.01
			// and the new scale is about 0.0199.
			newScale = Mathf.Lerp(newScale, targetScale, lerpSpeedScale * Time.deltaTime);
			if (newScale >= targetScale - 0.01f) {
				newScale = targetScale;
				finished = true;
			}

			transform.localScale = new Vector3(newScale, newScale, 1f);
			yield return new WaitForEndOfFrame();
		}
	}

	void Update() {
		StartCoroutine(lerpRotateSpeedUp());
		StartCoroutine(lerpPositionUp());
		StartCoroutine(lerpScaleUp());

		// Disabling the component does not stop the coroutines already running, so the three
		// coroutines start only once.
		this.enabled = false;
	}
}
