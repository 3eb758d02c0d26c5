using UnityEngine;

/// <summary>
/// The secret console of a level: shows its canvas when a line is written and hands the lines on
/// to the ConsoleController on it, which types them out.
/// </summary>
public class ConsoleManager : MonoBehaviour {

	public static ConsoleManager Instance;

	public Canvas consoleCanvas;

	private ConsoleController consoleController;

	void Awake() {
		// Each level has its own console; the last one to wake is the one used.
		Instance = this;
		consoleController = consoleCanvas.GetComponentInChildren<ConsoleController>();
		// Hidden with the canvas, not by deactivating it, so the controller still runs its Start
		// and writes the death text.
		consoleCanvas.enabled = false;
	}

	//shows the console and writes the line; a deathText that isn't empty also becomes the text
	//written when the player dies
	public void writeToConsole(string text, string deathText) {
		// Secrets without a line call this with an empty one, which doesn't open the console.
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		consoleCanvas.enabled = true;
		if (!string.IsNullOrEmpty(deathText)) {
			consoleController.setDeathText(deathText);
		}
		consoleController.writeText(text);
	}

	//text written to the console when the player dies
	public void setDeathTextConsole(string deathText) {
		consoleController.setDeathText(deathText);
	}

	public void clearAndHideConsole() {
		consoleController.clearText();
		consoleCanvas.enabled = false;
	}

	public bool consoleCanvasShowing() {
		return consoleCanvas.enabled;
	}
}
