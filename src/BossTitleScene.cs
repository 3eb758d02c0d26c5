using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/** Title */
[RequireComponent(typeof(AudioSFXController))]
public class BossTitleScene : MonoBehaviour {
	public string nextSceneName = "LevelBOSSG";

	/** Data to Initialize with */
	public string stringToWrite="Heli-Chopper";
	private float waitForNextSceneAfterWrite = 1.0f;
	/// <summary>
	/// Seconds per character: the 12-character default takes 1.8 s to type, then 1.0 s more before
	/// switching.
	/// </summary>
	private float writeSpeed = 0.15f;
	public AudioClip introClip;

	/** Private Members */

	/** Start after a certain amount of time */
	private float waitForTime;
	private Text titleText;
	private bool currentlyWritting;
	private bool initialized = false;

	private AudioSFXController audioSFXC;

	private AsyncOperation async;

	void Awake(){
		
		titleText = transform.FindChild ("Title").GetComponent<Text> ();
		titleText.text = string.Empty;
		// WaitForSeconds uses scaled time, so a timeScale of 0 left by an earlier scene would
		// stall the typing.
		Time.timeScale = 1.0f;
		audioSFXC = GetComponent<AudioSFXController> ();

	}

	/** Write to the screen a character at a time */
	IEnumerator writeToScreen(){
		int textPosition = 0;
		currentlyWritting = true;
		while (textPosition < stringToWrite.Length) {
			titleText.text += stringToWrite [textPosition++];
			yield return new WaitForSeconds (writeSpeed);
		}
		waitForTime = Time.time + waitForNextSceneAfterWrite;
		currentlyWritting = false;
	}

	void Update(){

		if (!initialized) {
			initialized = true;
			audioSFXC.playClip (introClip, 0f);

			// Starting the coroutine runs it to its first yield, so currentlyWritting is already
			// true at the check below.
			StartCoroutine(writeToScreen());
			StartCoroutine (loadNextLevel());
		
		}
		//wait for the writing to be done AND the delay to be finished BEFORE loading the next scene.
		if (!currentlyWritting && !audioSFXC.isPlaying() && (Time.time > waitForTime)) {
			StartCoroutine(ActivateScene(0.0f));


		}
	}

	private void StartLoadingNewScene(string sceneName, float switchTime){
		StartCoroutine ("loadNextLevel");
		StartCoroutine (ActivateScene (switchTime));
	}

	IEnumerator loadNextLevel(){
		async = SceneManager.LoadSceneAsync (nextSceneName);
		// Holds the loaded scene back until ActivateScene allows it.
		async.allowSceneActivation = false;

		yield return async;
	}

	IEnumerator ActivateScene(float switchTime){
		
		yield return new WaitForSeconds (switchTime);

		if (async == null) {
			yield return new WaitForEndOfFrame ();
		}

		async.allowSceneActivation = true;
	
	}


}
