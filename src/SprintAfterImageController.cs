using UnityEngine;
using System.Collections;

/// <summary>
/// While the sprint is active, leaves copies of the ninja's current sprite behind him that fade
/// out and are destroyed.
/// </summary>
public class SprintAfterImageController : MonoBehaviour {

	/// <summary>
	/// Prefab holding a SpriteRenderer; it gets the ninja's sprite.
	/// </summary>
	public GameObject afterImage;

	public float spawnInterval = 0.05f;
	public float fadeTime = 0.3f;
	public float startAlpha = 0.5f;

	private SpriteRenderer render;
	private bool isActive = false;
	/// <summary>
	/// Off while the ninja is fully transparent, so an invisible ninja leaves no images.
	/// </summary>
	private bool isEnabled = true;
	private float nextSpawnTime = 0f;

	void Awake() {
		render = GetComponent<SpriteRenderer>();
	}

	public void setActive(bool active) {
		isActive = active;
	}

	public void setEnabled(bool enable) {
		isEnabled = enable;
	}

	void Update() {
		if(!isActive || !isEnabled) {
			return;
		}

		if(Time.time >= nextSpawnTime) {
			nextSpawnTime = Time.time + spawnInterval;
			spawnAfterImage();
		}
	}

	void spawnAfterImage() {
		GameObject image = Instantiate(afterImage, transform.position, transform.rotation) as GameObject;
		image.transform.localScale = transform.localScale;

		SpriteRenderer imageRender = image.GetComponent<SpriteRenderer>();
		imageRender.sprite = render.sprite;
		Color c = render.color;
		imageRender.color = new Color(c.r, c.g, c.b, startAlpha);

		StartCoroutine(fadeOut(imageRender));
		Destroy(image, fadeTime);
	}

	IEnumerator fadeOut(SpriteRenderer imageRender) {
		float timePassed = 0f;

		// The image is destroyed after fadeTime; the check also stops if it goes earlier (a
		// scene change).
		while(timePassed < fadeTime && imageRender != null) {
			timePassed += Time.deltaTime;
			Color c = imageRender.color;
			c.a = Mathf.Lerp(startAlpha, 0f, timePassed / fadeTime);
			imageRender.color = c;
			yield return null;
		}
	}
}
