/*
 * Makes a lamp's point light pulse between minValue and maxIntensity while the sprite is visible.
 * Each lamp starts after a random delay of 0 to 1 s, with a random intensity and direction, so
 * nearby lamps drift out of step.
 */
using System;
using UnityEngine;

public class LampController : MonoBehaviour {

	public float maxIntensity = 8f;
	public float minValue = 5f;

	private Light pointLight;
	
	private SpriteRenderer sRenderer;
	
	private float randomWait;
	
	private float lerpSpeed = 3f;
	
	private bool lerpingDown = true;
	
	
	void Start () {
		pointLight = GetComponentInChildren<Light>();
		sRenderer = GetComponent<SpriteRenderer>();
		// FixedUpdate stays off until setUpdateEnabled runs from the Invoke.
		enabled = false;
		Invoke ("setUpdateEnabled", UnityEngine.Random.Range(0f, 1f));
	}


	void setUpdateEnabled() {
		pointLight.intensity = UnityEngine.Random.Range(minValue, maxIntensity);
		if (UnityEngine.Random.Range(0, 2) == 1) {
			lerpingDown = false;
		} else {
			lerpingDown = true;
		}
		enabled = true;
	}
	
	
	void FixedUpdate() {
		if (!sRenderer.isVisible) {
			return;
		}
		if (lerpingDown) {
			lerpLightIntensity(minValue);
		} else {
			lerpLightIntensity(maxIntensity);
		}
	}
	
	
	void lerpLightIntensity(float toValue) {
		float currentIntensity = pointLight.intensity;
		// Each step covers lerpSpeed * deltaTime of the gap, e.g. 8 toward 5 in a 0.02 s step
		// drops to 7.82.
		currentIntensity = Mathf.Lerp(currentIntensity, toValue, lerpSpeed * Time.deltaTime);
		pointLight.intensity = currentIntensity;
		// Direction flips within 0.01 of the target, which the eased value would otherwise only
		// approach.
		if (lerpingDown && currentIntensity < (toValue+0.01f)) {
			lerpingDown = !lerpingDown;
		} else if (!lerpingDown && currentIntensity > (toValue-0.01f)) {
			lerpingDown = !lerpingDown;
		}
	}


}
