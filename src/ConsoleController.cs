/*
 * Types lines of text into a fixed set of UI Text boxes one character at a time. Each line runs in
 * its own coroutine, and a looping keyboard sound plays while any line is typing. Each writeText
 * call takes the next free box. Once all boxes are used, they are cleared; if lines are still
 * typing, the clear and the new line wait until typing ends. If a death text has been set, the
 * player's death sends it to the console manager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ConsoleController : MonoBehaviour {
    

	/** Data to Initialize with */
	public Text[] texts ; 
	public float blinkingCursorRate = 1.0f;
	public float writeSpeed = 0.1f;
	public AudioClip keyboardLoop;



	/** Private Members */

	private string deathText = string.Empty;
	/// <summary>
	/// Holds only one waiting line: a later call that also has to wait replaces it.
	/// </summary>
	private string textToWriteLater = string.Empty;

	private AudioSFXController audioSFXC;
	/// <summary>
	/// Index of the next box to fill; it goes back to 0 whenever the boxes are cleared.
	/// </summary>
	private int textCount = 0;
	// Lines still typing: each line types in its own routine, and several can type at once.
	private int currentlyWritting = 0;

	// Use this for initialization
	void Start () {

		if (GameManager.Instance != null && !GameManager.Instance.isMenuLevel) {
			GameManager.Instance.getPlayer().addPlayerDiedCallback(playerDiedCB);
		}
	}

	void playerDiedCB(){
		if (deathText != string.Empty) {
			ConsoleManager.Instance.writeToConsole(deathText, string.Empty);
		}
	}
    
	public void clearText(){
		textCount = 0;
		// A line still typing stops here, with its keyboard loop.
		StopAllCoroutines();
		if (currentlyWritting > 0) {
			audioSFXC.turnOffLooping();
			currentlyWritting = 0;
		}
		foreach (Text textToClear in texts) {
			textToClear.text = string.Empty;
		}
	}

	IEnumerator waitToFinishThenClear(){
		while (currentlyWritting > 0) {
			yield return null;
		}
		clearTheTextBoxs ();


		if (textToWriteLater != string.Empty) {
			writeText(textToWriteLater);
			textToWriteLater = string.Empty;
		}
	}

	private bool clearTheTextBoxs(){
		if (currentlyWritting == 0) {
			textCount = 0;
			foreach (Text textToClear in texts) {
				textToClear.text = string.Empty;
			}
			return true;
		} else {
			StartCoroutine(waitToFinishThenClear());
			return false;
		}
	}

	public void setDeathText(string deathText){
		this.deathText = deathText;
	}

	public void writeText(string textToWrite){

		if (textCount >= texts.Length && !clearTheTextBoxs())
		{
			textToWriteLater = textToWrite;
			return;
		}

		// The sound controller is fetched, given the keyboard loop and registered on the first
		// write only.
		if (audioSFXC == null) {
			audioSFXC = GetComponent<AudioSFXController> ();
			audioSFXC.setLoopingSFX (keyboardLoop, false);

			SFXManager.sfxManager.addSFXController (audioSFXC);
		}

		StartCoroutine (writeToConsoleRoutine (textToWrite, textCount));

		textCount++;
	}

	private IEnumerator writeToConsoleRoutine(string textToWrite, int textCountLocal){
 		int textPosition = 0;
		currentlyWritting++;
		audioSFXC.turnOnLooping ();
 		while (textPosition < textToWrite.Length) {
 			// The box index was fixed when the routine started, so later writes that move
 			// textCount do not redirect this line.
 			texts[textCountLocal].text += textToWrite [textPosition++];
			yield return new WaitForSeconds (writeSpeed);
		}
		// Only the routine that finds itself the last one typing turns the loop off.
		if (currentlyWritting == 1) {
			audioSFXC.turnOffLooping ();
		}
 		currentlyWritting--;
 	}
}
