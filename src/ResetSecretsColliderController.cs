using UnityEngine;

/// <summary>
/// Trigger zone that puts secrets back. It does nothing until a secret enables the reset zones
/// (SecretColliderController.enableResetSecrets); the player then walking into one re-arms its
/// secrets and clears the console, and all reset zones go back to waiting.
/// </summary>
public class ResetSecretsColliderController : MonoBehaviour {

	public bool isEnabled = false;
	public SecretColliderController[] secretsToReset;

	//called by a secret - every reset zone in the scene starts waiting for the player
	public static void EnableResetSecretColliders() {
		foreach (ResetSecretsColliderController resetC in FindObjectsOfType<ResetSecretsColliderController>()) {
			resetC.isEnabled = true;
		}
	}

	public static void clearConsole() {
		ConsoleManager.Instance.clearAndHideConsole();
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (isEnabled && col.tag == "Player") {
			foreach (ResetSecretsColliderController resetC in FindObjectsOfType<ResetSecretsColliderController>()) {
				resetC.isEnabled = false;
			}

			foreach (SecretColliderController secretC in secretsToReset) {
				// Re-armed the same way a secret's enableOtherSecrets does it.
				secretC.setEnabled(true);
				secretC.setTriggered(false);
			}

			clearConsole();
		}
	}
}
