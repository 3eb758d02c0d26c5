using UnityEngine;

/// <summary>
/// Fades the alpha of this object's SpriteRenderer towards a target, a little each frame.
/// </summary>
public class SpriteColorAlphaChanger : MonoBehaviour {

	private SpriteRenderer sRenderer;
	private float targetAlpha;
	private float lerpSpeed;
	private bool lerping;

	void Awake() {
		sRenderer = GetComponent<SpriteRenderer>();
	}

	//a new call replaces a fade still running
	public void LerpAlpha(float speed, float newAlpha) {
		lerpSpeed = speed;
		targetAlpha = newAlpha;
		lerping = true;
	}

	void Update() {
		if (!lerping) {
			return;
		}
		Color color = sRenderer.color;
		// Lerp by speed * deltaTime only approaches the target, so it snaps there once within
		// 0.01.
		color.a = Mathf.Lerp(color.a, targetAlpha, lerpSpeed * Time.deltaTime);
		if (Mathf.Abs(color.a - targetAlpha) <= 0.01f) {
			color.a = targetAlpha;
			lerping = false;
		}
		sRenderer.color = color;
	}
}
