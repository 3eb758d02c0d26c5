using UnityEngine;

/// <summary>
/// Secret zone: a ninja who stays inside it for waitDuration seconds gets the level's coin, taken
/// the same way CollectableController takes it. A new spawn point or a secret zone can turn it off
/// with setEnabled(false), so the coin can't be had that way.
/// </summary>
public class WaitSecretColliderController : MonoBehaviour {

	public bool isEnabled = true;
	public float waitDuration = 3f;
	public CollectableController collectable;

	private bool hasBeenTriggered = false;
	// Time the ninja's current stay began; negative while nobody is waiting.
	private float waitStartTime = -1f;

	void OnTriggerStay2D(Collider2D col) {
		OnTriggerEnter2D(col);
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.tag != "Player" || !isEnabled || hasBeenTriggered) {
			return;
		}

		Player player = col.GetComponent<Player>();
		// A death restarts the wait.
		if (!player.IsAlive()) {
			waitStartTime = -1f;
			return;
		}

		if (waitStartTime < 0f) {
			waitStartTime = Time.time;
		} else if (Time.time - waitStartTime >= waitDuration) {
			hasBeenTriggered = true;
			giveCollectable(player);
		}
	}

	void OnTriggerExit2D(Collider2D col) {
		if (col.tag == "Player") {
			waitStartTime = -1f;
		}
	}

	/// <summary>
	/// Same steps as a pickup in CollectableController; setting its activatee makes the coin play
	/// its effect and disappear.
	/// </summary>
	void giveCollectable(Player player) {
		player.hasCollectable = true;
		GameMenuManager.Instance.setCollectableImage();
		collectable.GetComponent<ActivateeController>().setActive(true);
	}

	public void setEnabled(bool enabled) {
		isEnabled = enabled;
	}
}
