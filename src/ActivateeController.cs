using UnityEngine;

/// <summary>
/// On/off state that switches, plates and timers set and that level parts read. The starting
/// state is the inspector field itself, so it is valid before any Start runs.
/// </summary>
public class ActivateeController : MonoBehaviour {

	public bool active = false;

	public bool isActive() {
		return active;
	}

	public void setActive(bool value) {
		active = value;
	}
}
