using UnityEngine;

/// <summary>
/// Sparks where a laser beam lands: the child particle system emits only while turned on.
/// </summary>
public class LazerHitController : MonoBehaviour {

	private ParticleSystem pS;
	private bool isOn = false;

	// Set up in Awake: the laser calls turnOnLazerHit right after instantiating this object.
	// The sparks start off until a firing beam lands.
	void Awake () {
		pS = GetComponentInChildren<ParticleSystem>();
		ParticleSystem.EmissionModule eM = pS.emission;
		eM.enabled = false;
	}

	public void turnOnLazerHit(bool on) {
		// Only a change touches the emission, as this is called every frame by the laser.
		if (isOn != on) {
			isOn = on;
			ParticleSystem.EmissionModule eM = pS.emission;
			eM.enabled = on;
		}
	}
}
