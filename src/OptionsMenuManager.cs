using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

/// <summary>
/// Options screen: music, SFX and game-speed sliders, the replay toggle, intro replay and deleting
/// the save, with controller navigation kept on the back button.
/// </summary>
public class OptionsMenuManager : MonoBehaviour
{
    public Slider musicVolumeSlider, soundFXSlider, gameSpeedSlider;
    public Button introButton, deleteSavedFileButton, backButton, replayButton;
    public GameObject AudioSFXTester;
    public GameMenu gameMenu;
    public Text replayButtonText, gameSpeedNumText;

    private string nextLevel = string.Empty;
    private GameMenu currentGameMenu;
    private AudioSFXController audioSFXTester;
    private int audioTestCount;
    private bool inGameMenu, switchingScenes;
    private AsyncOperation async;

    private const string REPLAY_ON = "Replays: ON";
    private const string REPLAY_OFF = "Replays: OFF";

    // Use this for initialization
    void Start()
    {
        // The cursor is hidden, so navigation goes through the EventSystem selection.
        Cursor.visible = false;
        if (backButton != null)
        {
            EventSystem.current.SetSelectedGameObject(backButton.gameObject);
        }
        if (musicVolumeSlider != null)
        {
            // The value is set before AddListener, so this initial assignment does not fire
            // ApplySoundChangesMusic.
            musicVolumeSlider.value = GameModeManager.MUSIC_VOLUME;
            musicVolumeSlider.onValueChanged.AddListener(ApplySoundChangesMusic);
        }
        if (soundFXSlider != null)
        {
            soundFXSlider.value = GameModeManager.SFX_VOLUME;
            soundFXSlider.onValueChanged.AddListener(ApplySoundChangesFX);
        }
        if (gameSpeedSlider != null)
        {
            // Called before the listener is added, for the same reason as the volume sliders.
            setDisplayFromCurrentGameSpeed();
            gameSpeedSlider.onValueChanged.AddListener(ApplyGameSpeedChanges);
        }
        if (deleteSavedFileButton != null)
            deleteSavedFileButton.onClick.AddListener(DeleteSavedGame);
        if (introButton != null)
            introButton.onClick.AddListener(introButtonClicked);

        //setup replay button
        if (replayButton != null)
        {
            replayButton.onClick.AddListener(replayButtonClicked);
            // Replaces any Text assigned in the inspector with the button's own child Text.
            replayButtonText = replayButton.GetComponentInChildren<Text>();
            if (!GameModeManager.SHOW_REPLAY)    //initially false
            {
                replayButtonText.text = REPLAY_OFF;
            }
            else
            {
                replayButtonText.text = REPLAY_ON;
            }
        }

        //importance of having back clicker on the bottom of the list of OnCLick - we need all the other selectors to be finished first
        Invoke("addOnClickListeners", 0.5f);
    }

    //because of the invoke - we wait a little and then add the back button listener
    private void addOnClickListeners()
    {
        // Runs 0.5 s after Start through Invoke with the method name as a string, so renaming this
        // method silently stops the listener from being added.
        backButton.onClick.AddListener(backButtonClicked);
    }

    //delete saved game - ask user if wants - call call back to delete the save
    public void DeleteSavedGame()
    {
        // The confirmation dialog is created once and reused. Later clicks only show it again.
        if (currentGameMenu == null)
        {
            currentGameMenu = Instantiate(gameMenu);
            currentGameMenu.Question = "Are you sure you want to Delete your saved file?";
            currentGameMenu.setCallBacks(new GameMenu.yesCallBack(deleteSavedGameCB), new GameMenu.noCallBack(doNothingCallBack));
            currentGameMenu.setReferenceResolution(new Vector2(1024, 768));
        }
        else
        {
            currentGameMenu.showMenu(true);
        }
        SFXManager.sfxManager.PlayButtonClick();
        // Hides the options controls and sets inGameMenu, so Update stops forcing the selection
        // and handling cancel while the dialog is open.
        showMainGUI(false);
    }

    //no callback for the delete file GUI
    private void doNothingCallBack()
    {
        showMainGUI(true);
        SFXManager.sfxManager.PlayButtonClick();
    }

    //yes callback for the delete file GUI
    private void deleteSavedGameCB()
    {
        showMainGUI(true);
        SFXManager.sfxManager.PlayButtonClick();

        //need to keep audio settings through file deletion
        PersistantManager.Instance.setMusicVolumne(musicVolumeSlider.value);
        SFXManager.sfxManager.setSoundFXVolume(soundFXSlider.value);
        setGameSpeedFromDisplay(gameSpeedSlider.value);

        //forced delete 
        GameSavedManager.Instance.deleteSavedGameFile(true);
    }

    //called to set the game speed based on display value - otherwise calculate
    private void setGameSpeedFromDisplay(float value)
    {
        // The slider works in percent: 100 gives a GAME_SPEED of 1.0 and 50 gives 0.5.
        GameModeManager.GAME_SPEED = value/100;
        gameSpeedNumText.text = value.ToString() + '%';
    }

    //set the gamespeed display based on current value
    private void setDisplayFromCurrentGameSpeed()
    {
        // The inverse of setGameSpeedFromDisplay: a GAME_SPEED of 0.75 shows as 75. The slider
        // clamps to its own range, so the text shows the clamped value.
        gameSpeedSlider.value = GameModeManager.GAME_SPEED * 100;
        gameSpeedNumText.text = (gameSpeedSlider.value).ToString() + '%';
    }

    //call back for the back button - save and "Go" back to previous level
    public void backButtonClicked()
    {
        SFXManager.sfxManager.PlayButtonClick();
        GameSavedManager.Instance.SaveDataToFile();
        // StartLoadingNewScene ignores repeat calls, so pressing cancel again while a load is
        // under way does not start a second load.
        StartLoadingNewScene("_StartMenu");
    }

    //call back for intro button - save and switch to intro scene - notification we're from options
    public void introButtonClicked()
    {
        SFXManager.sfxManager.PlayButtonClick();
        GameSavedManager.Instance.SaveDataToFile();
        // Set before the load starts so the flag is already in place when IntroScene runs.
        GameModeManager.INTRO_LAUNCHED_FROM_OPTIONS = true;
        StartLoadingNewScene("IntroScene");
    }

    //flip the SHOW_REPLAY
    public void replayButtonClicked()
    {
        SFXManager.sfxManager.PlayButtonClick();

        if (GameModeManager.SHOW_REPLAY)    //initially false
        {
            GameModeManager.SHOW_REPLAY = false;
            replayButtonText.text = REPLAY_OFF;
        }
        else
        {
            GameModeManager.SHOW_REPLAY = true;
            replayButtonText.text = REPLAY_ON;
        }
    }

    //call back for the music volume, set it on persistance manager
    public void ApplySoundChangesMusic(float value)
    {
        PersistantManager.Instance.setMusicVolumne(value);
    }

    //call back for game speed, set reset the game speed variable
    public void ApplyGameSpeedChanges(float value)
    {
        setGameSpeedFromDisplay(value);
    }

    //to see sound FX - spawn an audio thingy - call back for FX slider so CB slider too fast to spawn many
    public void ApplySoundChangesFX(float value)
    {
        // Debounce: each slider change bumps the counter, and a coroutine acts only if no newer
        // change came within 0.1 s. Three changes inside 0.1 s spawn one tester, using the last
        // value.
        audioTestCount++;
        StartCoroutine(spawnAudioTester(audioTestCount, 0.1f, value));
    }

    private IEnumerator spawnAudioTester(int ctr, float delay, float value)
    {
        yield return new WaitForSeconds(delay);
        if (ctr == audioTestCount) //if not, means that something interrupted
        {
            if (audioSFXTester != null)
            {
                // Only one tester exists at a time. The previous one is removed before the next is
                // spawned.
                Destroy(audioSFXTester.gameObject);
            }
            // The volume is applied only after the debounce settles, together with the tester
            // spawn.
            SFXManager.sfxManager.setSoundFXVolume(value);
            GameObject goTemp = Instantiate(AudioSFXTester) as GameObject;
            audioSFXTester = goTemp.GetComponent<AudioSFXController>();
        }
    }

    //show/hide all the GUI and do the btn clicking
    private void showMainGUI(bool show)
    {
        // Every control must be assigned here. Unlike in Start, nothing is null-checked.
        musicVolumeSlider.gameObject.SetActive(show);
        soundFXSlider.gameObject.SetActive(show);
        gameSpeedSlider.gameObject.SetActive(show);
        deleteSavedFileButton.gameObject.SetActive(show);
        backButton.gameObject.SetActive(show);
        replayButton.gameObject.SetActive(show);
        introButton.gameObject.SetActive(show);
        
        if (show)
        {
            inGameMenu = false;
            EventSystem.current.SetSelectedGameObject(backButton.gameObject);
        }
        else
        {
            inGameMenu = true;
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Disabling takes effect from the next frame, so the rest of this Update still runs.
        if (switchingScenes)
        {
            enabled = false;
        }

        //if no selection (by mouse or something) on the main menu - reset to play button
        if (!inGameMenu)
        {
            // A mouse click on empty space clears the selection. Reselecting the back button keeps
            // controller navigation working.
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(backButton.gameObject);
            }
            if (GlobalInputManager.Instance.getCancelPressed())
            {
                backButtonClicked();
            }
        }
    }

    //set up scene and async to be loaded and activated
    private void StartLoadingNewScene(string sceneToLoad)
    {
        // Only the first request loads a scene. Later ones are dropped.
        if (switchingScenes)
        {
            return;
        }
        switchingScenes = true;
        SFXManager.sfxManager.PlayButtonClick();

        backButton.interactable = false;
        soundFXSlider.interactable = false;
        musicVolumeSlider.interactable = false;
        deleteSavedFileButton.interactable = false;
        introButton.interactable = false;
        nextLevel = sceneToLoad;
        SceneFadeInOut.Instance.StartEndingScene();
        // Started by its name as a string, so the method name must match exactly.
        StartCoroutine("loadNextLevel");
        // Loading starts at once, but activation waits MENU_SWITCH_SCENE_TIME so the fade-out can
        // play.
        StartCoroutine(ActivateScene(GameModeManager.MENU_SWITCH_SCENE_TIME));
    }

    //actual coroutine to load a level via async call
    private IEnumerator loadNextLevel()
    {
        async = SceneManager.LoadSceneAsync(nextLevel);
        // With activation off, the load holds at 90% progress until ActivateScene allows it.
        async.allowSceneActivation = false;
        yield return async;
    }

    //activate the asynch level after waiting
    private IEnumerator ActivateScene(float switchTime)
    {
        yield return new WaitForSeconds(switchTime);
        // If loadNextLevel has not yet assigned async, this waits one more frame for it.
        if (async == null)
        {
            yield return new WaitForEndOfFrame();
        }
        async.allowSceneActivation = true;
    }
}
