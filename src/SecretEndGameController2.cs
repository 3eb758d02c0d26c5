/*
 * Scripts a final scene around a chest. A console message callback checks how many times the chest
 * has been hit. If the count is below nine, it removes the chest and starts a timed ending that
 * fades to black, records the level and loads the credits menu. The chest's hit and open callbacks
 * write console lines only while that ending has not started.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SecretEndGameController2 : MonoBehaviour {
	private SecretWriteToConsoleIntervals swtci;
	
	public SecretChestController chest;

	public Canvas EndGameCanvas;
	private Player player;

	public string firstText;
	public string secondText;

	public string openText1;
	public string openText2;

	private bool endingGame = false;
	private float endGameDelay = 10f;
	private float fadeToBlackSpeed = 0.5f;
	private float afterFadeToBlackDelay = 2f;

	// Use this for initialization
	void Start () {
		swtci = GetComponent<SecretWriteToConsoleIntervals>();

		swtci.setCallbackForIndex(3, new SecretWriteToConsoleIntervals.callbackPerString(startEndingGame) );

		chest.setCallbackForHit(9, () => {
			if (!endingGame) {
				ConsoleManager.Instance.writeToConsole(firstText, string.Empty);
			}
		});
		chest.setCallbackForHit(14, () => {
			if (!endingGame) {
				ConsoleManager.Instance.writeToConsole(secondText, string.Empty);
			}
		});

		chest.callbkOpen = () => {
			if (!endingGame) {
				StartCoroutine(GameManager.Instance.writeToSecretConsole(0f, openText1));
				StartCoroutine(GameManager.Instance.writeToSecretConsole(3f, openText2));
			}
		};
	}
	
	// Update is called once per frame
	void Update () {
		if (player == null) {
			player = GameManager.Instance.getPlayer();
		}
		if (!player.IsAlive()) {
			swtci.StopWritting();
			Destroy(this.gameObject);
			return;
		}
	}

	void startEndingGame() {
		// Example: with 8 hits the ending begins, and with 9 or more nothing happens here.
		if (chest.getHitCount() < 9) {
			Destroy(chest.gameObject);
			endingGame = true;
			ConsoleManager.Instance.writeToConsole("Ok chest gone... Thanks for listening for once.", string.Empty);
			StartCoroutine(GameManager.Instance.writeToSecretConsole(6f, "I'm glad this ended well."));
			// EndGame runs 10 seconds later. The fade then uses speed 0.5 and a 2 second delay
			// before SwitchToCredits.
			Invoke("EndGame", endGameDelay);
		}
		
	}

	private void EndGame() {
		Instantiate(EndGameCanvas);

		GameManager.Instance.DisablePlayerInputs(true);
		SceneFadeInOut.Instance.FadeOut(fadeToBlackSpeed, afterFadeToBlackDelay, SwitchToCredits);
	}

	private void SwitchToCredits() {
		GameSavedManager.Instance.CompletedLevel("LevelBOSSB", "1337.00", GameManager.Instance.getPlayer().hasCollectable, 
			SpawnManagerLevel.getAttemptCount(SceneManager.GetActiveScene().name), true);
		GameManager.Instance.LoadSpecificLevel("CreditsMenu", false);
	}
}
