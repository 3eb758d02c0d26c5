using UnityEngine;

/// <summary>
/// The menu and interaction buttons in one place. Each getter is true on the frame its Input
/// button goes down. The first instance is kept across scene loads.
/// </summary>
//singleton
public class GlobalInputManager : MonoBehaviour {

	public static GlobalInputManager Instance;

	void Awake() {
		// Copies placed in later scenes remove themselves.
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public bool getCancelPressed() {
		return Input.GetButtonDown("Cancel");
	}

	public bool getSubmitPressed() {
		return Input.GetButtonDown("Submit");
	}

	public bool getInteractPressed() {
		return Input.GetButtonDown("Interact");
	}

	public bool getWeaponPressed() {
		return Input.GetButtonDown("Weapon");
	}
}
