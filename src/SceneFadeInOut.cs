using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The screen fade between scenes, kept across scene loads. A full-screen UI Image goes to black as
/// a scene ends and back to clear after the next scene has loaded; its alpha changes frame by
/// frame.
/// </summary>
public class SceneFadeInOut : MonoBehaviour {

	public static SceneFadeInOut Instance;

	public delegate void callbackAfterBlack();

	// The full-screen image.
	public Image fadeImage;
	// Alpha per second for a scene ending and for the fade in of a new scene. At 1 the screen is
	// black after 1 s, inside MENU_SWITCH_SCENE_TIME and the game manager's switch times.
	public float fadeSpeed = 1f;

	private float alpha;
	// Every new fade counts up, so a fade still running from before stops at its next frame, and
	// its callback is dropped.
	private int fadeCount;

	void Awake() {
		// The first one is kept across scene loads; copies placed in later scenes remove
		// themselves.
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		SceneManager.sceneLoaded += OnSceneLoaded;

		// The first scene fades in from black as well.
		fadeInFromBlack();
	}

	void OnDestroy() {
		if (Instance == this) {
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		fadeInFromBlack();
	}

	//called as a scene ends - fades to black, the caller switches the scene
	public void StartEndingScene() {
		StartCoroutine(fadeRoutine(fadeSpeed, 0f, null, 0f));
	}

	//fades to black at speed, then after delayAfterBlack seconds runs the callback
	public void FadeOut(float speed, float delayAfterBlack, callbackAfterBlack callback) {
		StartCoroutine(fadeRoutine(speed, delayAfterBlack, callback, 0f));
	}

	//fades to black, waits delayAtBlack, runs the callback, then fades back in
	public void FadeInAndOut(float fadeOutSpeed, float fadeInSpeed, float delayAtBlack, callbackAfterBlack callback) {
		StartCoroutine(fadeRoutine(fadeOutSpeed, delayAtBlack, callback, fadeInSpeed));
	}

	private void fadeInFromBlack() {
		setAlpha(1f);
		StartCoroutine(fadeRoutine(0f, 0f, null, fadeSpeed));
	}

	/// <summary>
	/// Goes to black at fadeOutSpeed (0 skips this part), waits delayAfterBlack, runs the callback,
	/// then goes clear at fadeInSpeed (0 stays black).
	/// </summary>
	private IEnumerator fadeRoutine(float fadeOutSpeed, float delayAfterBlack, callbackAfterBlack callback, float fadeInSpeed) {
		int thisFade = ++fadeCount;

		if (fadeOutSpeed > 0) {
			while (thisFade == fadeCount && !stepAlpha(1f, fadeOutSpeed)) {
				yield return null;
			}
			if (delayAfterBlack > 0) {
				yield return new WaitForSeconds(delayAfterBlack);
			}
			if (thisFade != fadeCount) {
				yield break;
			}
			if (callback != null) {
				callback();
			}
		}

		if (fadeInSpeed > 0) {
			while (thisFade == fadeCount && !stepAlpha(0f, fadeInSpeed)) {
				yield return null;
			}
		}
	}

	// Moves the alpha one frame towards target; true once it is there.
	private bool stepAlpha(float target, float speed) {
		setAlpha(Mathf.MoveTowards(alpha, target, speed * Time.deltaTime));
		return alpha == target;
	}

	private void setAlpha(float newAlpha) {
		alpha = newAlpha;
		Color color = fadeImage.color;
		color.a = alpha;
		fadeImage.color = color;
		// A clear image is switched off so it doesn't cover the menus.
		fadeImage.enabled = alpha > 0;
	}
}
