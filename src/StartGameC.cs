/*
 * Runs the main menu. It preselects Play, relabels it Continue once the intro has been watched,
 * and routes each button to a scene. Every route goes through StartLoadingNewScene, which accepts
 * only the first request, locks the buttons and starts the fade. It then loads the scene in the
 * background and activates it after a fixed menu switch time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class StartGameC : MonoBehaviour {

	public Button PlayButton;
	public Button OptionsButton;
	public Button QuitGameButton;
	public Button CreditsButton;
    public Button StatsButton;

    private bool switchingScenes = false;
    string nextLevel = string.Empty;
    private AsyncOperation async;

    // Use this for initialization
    public void Start () {
		Cursor.visible = false;

        if (PlayButton != null) {
            EventSystem.current.firstSelectedGameObject = PlayButton.gameObject;
        }

        if (PlayButton != null && GameSavedManager.Instance.hasWatchedIntro()) {
            PlayButton.GetComponentInChildren<Text>().text = "Continue";
        }

		// Listeners are attached half a second after Start, so clicks before then do nothing.
		Invoke("addOnClickListeners", .5f);
	}

    void addOnClickListeners() {
        PlayButton.onClick.AddListener(Play);
        if (QuitGameButton != null) { QuitGameButton.onClick.AddListener (QuitGame); }
        if (OptionsButton != null) { OptionsButton.onClick.AddListener(StartOptions); }
        if (CreditsButton != null) { CreditsButton.onClick.AddListener(CreditsClicked); }
        if (StatsButton != null) { StatsButton.onClick.AddListener(StatsClicked); }			
	}
	
	/// <summary>
	/// Goes to the intro if it has not been watched. Otherwise it goes to the lobby for the last
	/// completed level when that is a real lobby scene, and to ZLevelGLobby in every other case.
	/// Any exception along the way is logged and falls back to the intro.
	/// </summary>
	public void Play () {
        GameSavedData data = GameSavedManager.Instance.getGameSavedData();
        string lastLevelCompleted = data.lastLevelCompleted;

        try {
            if (GameSavedManager.Instance.hasWatchedIntro() == false) {
                StartLoadingNewScene("IntroScene");
            } else if (lastLevelCompleted != null &&  lastLevelCompleted != string.Empty && lastLevelCompleted != GameSavedManager.LAST_LVL_COMPLETED_NONE) {
                string lobby = LevelChooser.getLobbyForScene(lastLevelCompleted);
                if (LevelChooser.isLobbyScene(lobby)) {
                    GameModeManager.continuePressed();
                    StartLoadingNewScene(lobby);
                } else {
                    StartLoadingNewScene("ZLevelGLobby");
                }
            } else {
                StartLoadingNewScene("ZLevelGLobby");
            }
        } catch (System.Exception e) {
            StartLoadingNewScene("IntroScene"); 
            Debug.Log("Exception occured:" + e.ToString());
        }
	}

	public void StartOptions() {
        StartLoadingNewScene("OptionsMenu");
    }

    public void CreditsClicked() {
        StartLoadingNewScene("CreditsMenu");
    }

    public void StatsClicked() {
        StartLoadingNewScene("StatsMenu");
    }

    void Update() {
        // Once a switch has started, the component disables itself. Until then, whenever nothing
        // is selected, selection returns to Play so that keyboard and pad navigation keep working.
        if (switchingScenes) { enabled = false; }

        if (EventSystem.current.currentSelectedGameObject == null) {
            EventSystem.current.SetSelectedGameObject(PlayButton.gameObject);    
        }
    }

    private void StartLoadingNewScene(string sceneToLoad) {
        // Only the first call does anything, so rapid clicks cannot start two loads.
        if (switchingScenes) { return;  }

        switchingScenes = true;
        SFXManager.sfxManager.PlayButtonClick();
        PlayButton.interactable         = false;
        if (CreditsButton != null)  { CreditsButton.interactable  = false; }
        if (OptionsButton != null)  { OptionsButton.interactable  = false; }
        if (QuitGameButton != null) { QuitGameButton.interactable = false; }
        if (StatsButton != null)    { StatsButton.interactable    = false; }
        nextLevel = sceneToLoad;
        SceneFadeInOut.Instance.StartEndingScene();

        StartCoroutine("loadNextLevel");
        // The load runs with activation held off, and the second coroutine releases it after
        // MENU_SWITCH_SCENE_TIME, which gives the fade time to play.
        StartCoroutine(ActivateScene(GameModeManager.MENU_SWITCH_SCENE_TIME));
    }


    IEnumerator loadNextLevel() { 
        async = SceneManager.LoadSceneAsync(nextLevel);
        async.allowSceneActivation = false;
        yield return async;
    }

    IEnumerator ActivateScene(float switchTime) {
        yield return new WaitForSeconds(switchTime);
        // Waits for one more frame end if the load has not been started yet.
        if (async == null) {
            yield return new WaitForEndOfFrame();
        }            
        async.allowSceneActivation = true; // Activates the Scene when loading is completed.
    }

    public void QuitGame () {
		Application.Quit ();	
	}
}
