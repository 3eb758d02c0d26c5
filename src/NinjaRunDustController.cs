using UnityEngine;

/// <summary>
/// Dust puffs at the ninja's trailing foot while he runs, at his top corner while he slides down a
/// wall, and a puff where he lands after a long fall.
/// </summary>
public class NinjaRunDustController : MonoBehaviour {

	public GameObject runDust;
	public GameObject wallSlideDust;
	public GameObject landDust;

	/// <summary>
	/// Puffs per second while running or wall sliding.
	/// </summary>
	public float spawnRate = 8f;

	/// <summary>
	/// Seconds a puff lives before it is removed.
	/// </summary>
	public float dustLifeTime = 1f;

	/// <summary>
	/// Offsets from the transform to the collider corners, set by Player at spawn: a puff appears
	/// at transform.position minus the offset. PosScale ones are used while the x scale is positive.
	/// </summary>
	[HideInInspector]
	public Vector3 offsetPosScaleRun, offsetNegScaleRun;
	[HideInInspector]
	public Vector3 offsetPosScaleWallSlide, offsetNegScaleWallSlide;

	/// <summary>
	/// The rate before the last modifySpawnRate, restored by SetSpawnRateBackToOriginal.
	/// </summary>
	private float originalSpawnRate;
	private float nextSpawnTime = 0f;

	void Awake() {
		originalSpawnRate = spawnRate;
	}

	/// <summary>
	/// Called by Player every frame it animates. Puffs only come while on and while this
	/// component is enabled, so a paused or dead ninja leaves none.
	/// </summary>
	public void turnOn(bool on, bool wallSliding) {
		if(!on || !enabled) {
			return;
		}

		if(Time.time < nextSpawnTime) {
			return;
		}
		nextSpawnTime = Time.time + 1f / spawnRate;

		bool posScale = transform.localScale.x > 0;
		GameObject dust;

		if(wallSliding) {
			Vector3 offset = posScale ? offsetPosScaleWallSlide : offsetNegScaleWallSlide;
			dust = Instantiate(wallSlideDust, transform.position - offset, transform.rotation) as GameObject;
		}else {
			Vector3 offset = posScale ? offsetPosScaleRun : offsetNegScaleRun;
			dust = Instantiate(runDust, transform.position - offset, transform.rotation) as GameObject;
		}

		Destroy(dust, dustLifeTime);
	}

	public void spawnDustLand(Vector3 position, Quaternion rotation) {
		GameObject dust = Instantiate(landDust, position, rotation) as GameObject;
		Destroy(dust, dustLifeTime);
	}

	/// <summary>
	/// Multiplies the rate (e.g. by the speed ratio, or the sprint modifier), then adds addedRate.
	/// </summary>
	public void modifySpawnRate(float multiplier, float addedRate) {
		originalSpawnRate = spawnRate;
		spawnRate = spawnRate * multiplier + addedRate;
	}

	public void SetSpawnRateBackToOriginal() {
		spawnRate = originalSpawnRate;
	}
}
