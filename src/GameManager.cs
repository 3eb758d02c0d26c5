/*
 * Runs one level scene. It sets the time scale and frame cap, advances the level timer and the two
 * ability cooldowns each frame, and pushes their values to the HUD through GameMenuManager. Wins,
 * losses, restarts, replays and exits funnel into StartLoadingNewScene after most entry points set
 * the shared SceneIsChanging flag, so a second request during a change is ignored.
 * StartLoadingNewScene settles the real destination in nextLevel and starts the fade. It then runs
 * two coroutines: one requests an asynchronous load held back from activation, and the other
 * releases it after the switch time, once the registered callbacks have run. Static
 * GameModeManager flags carry state from one scene's manager to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the manager of the most recently loaded scene.
    /// </summary>
    public static GameManager Instance;

    // Public Variables

    public const int SPECIAL_ABILITY_NUM = 1;
    public const int THROW_ABILITY_NUM = 2;

    public bool isLobbyLevel = false;
    public bool isBossLevel = false;
    public bool isMenuLevel = false;
    /// <summary>
    /// Awake recomputes this as neither lobby nor menu, overwriting any serialized value.
    /// </summary>
    [HideInInspector]
    public bool isTimedLevel = false;

    public GameModeManager.NINJA_TYPE spawnType;

    public GameObject WorldLightning;
    public bool hasLightning = false;

    public float pointLightIntensity = 5;

    public Canvas endDemoCanvas;


    /// <summary>
    /// The -1 start makes Update skip the timer and cooldowns until other code sets this to zero or
    /// more; menu scenes set it to 1 themselves.
    /// </summary>
    [HideInInspector]
    public float timeSync = -1;
    /// <summary>
    /// Speed restored whenever play resumes; outside menus Awake replaces the inspector value with
    /// GameModeManager.GAME_SPEED.
    /// </summary>
    public float m_timeScale = 1.0f;

    private bool timerSetToError = false;
    private bool gamePaused;
    /// <summary>
    /// Seconds StartLoadingNewScene waits before fading, 0 meaning at once; only some paths set it,
    /// and the others reuse the last value.
    /// </summary>
    private float delaySceneFadeout;

    // Private Stuff

    private bool stopTimer = false;
    /// <summary>
    /// SWITCH_SCENE_TIME serves as load delay, fade delay and short switch time; the console
    /// variant is the usual activation delay, which loseGame and restartLevel raise to 3.75 when
    /// the console is showing.
    /// </summary>
    private const float SWITCH_SCENE_TIME = 1.25f;
    private const float SWITCH_SCENE_TIME_CONSOLE_OPEN = 2.5f;

    /// <summary>
    /// Level time in real seconds, shown and saved as a two-decimal string.
    /// </summary>
    private float timer = 0;
    private float abilityCooldown = 0;
    /// <summary>
    /// Total cooldown lengths; Update turns remaining over total into the HUD fill.
    /// </summary>
    private float abilityCooldownDuration = 0;

    private float throwCooldown = 0;
    private float throwCooldownDuration = 0;

    private int m_playerNum;

    private UnityEngine.AsyncOperation async;
    /// <summary>
    /// Destination for levelComplete; StartLoadingNewScene overwrites it with the scene actually
    /// loaded.
    /// </summary>
    [HideInInspector]
    public string nextLevel = "";

    public STARTING_DIRECTION startingDirection = STARTING_DIRECTION.RIGHT;
    public delegate void AfterCooldownCB();

    private const string LOBBY_SCENE = "LOBBY";

    [HideInInspector]
    public bool SceneIsChanging;

    private bool wonWithSecret = false;

    [HideInInspector]
    public bool levelCompleted = false;

    private Player player = null;
    GameObject playerObject = null;



    // Animation Stuff
    private float loadDelay;
    private float fadeToBlackSpeed = 0.5f;
    private float afterFadeToBlackDelay = 2f;

    /// <summary>
    /// Run by ActivateScene just before activation; Awake replaces the list, so registration must
    /// happen after Awake.
    /// </summary>
    private List<SceneChangingCallBack> sceneChangingCallbacks = new List<SceneChangingCallBack>();

    public enum STARTING_DIRECTION
    {
        RIGHT,
        LEFT
    }

    public delegate void SceneChangingCallBack();
    /// <summary>
    /// Lets Update send the ability sprite to the HUD once.
    /// </summary>
    private bool initialSpriteSet = false;

    [HideInInspector]
    public bool justEnabledNinjaSwitch;

    /// <summary>
    /// Same format as the HUD and the saved time, so 12.3456 becomes 12.35.
    /// </summary>
    public string getTimerValue()
    {
        return timer.ToString("0.00");
    }

    public void setToCinematicMode()
    {
        stopTimer = true;
        player.DisablePlayerForCinematic();
    }

    /// <summary>
    /// Nothing in this class sets stopTimer back to false, so the timer stays stopped for the rest
    /// of the scene.
    /// </summary>
    public void stopLevelTimer()
    {
        stopTimer = true;
    }

    public void addSceneChangCallback(SceneChangingCallBack sccb)
    {
        sceneChangingCallbacks.Add(sccb);
    }

    void Awake()
    {
        Instance = gameObject.GetComponent<GameManager>();

        if (!isMenuLevel)
        {
            // Gameplay scenes take the global speed; menu scenes keep the inspector value.
            m_timeScale = GameModeManager.GAME_SPEED;
            Time.timeScale = m_timeScale;
        }

        else
        {
            Time.timeScale = m_timeScale;
        }


        // Lobby and menu scenes stop the timer from the start.
        isTimedLevel = !isLobbyLevel && !isMenuLevel;

        if (!isTimedLevel)
        {
            stopTimer = true;
        }

        if(hasLightning)
        {
            Instantiate(WorldLightning, new Vector2(0, 0), transform.rotation);
        }

        // Unity ignores targetFrameRate while vSync is on.
        QualitySettings.vSyncCount = 0;

        // The cap scales with speed: at 1.5 it is 105, at 1.25 the int cast truncates 87.5 to 87.
        Application.targetFrameRate = (int)(70 * m_timeScale);


        sceneChangingCallbacks = new List<SceneChangingCallBack>();

        if (!isMenuLevel)
        {
            // Caches the player and its number; cooldown calls act only for this number.
            addPlayer(getPlayerObject(), GameModeManager.PLAYER_NUM);

        }

        // The flag is consumed once here; levelComplete may set it again to carry the switcher
        // into a replay.
        if (GameModeManager.JUST_UNLOCKED_NINJA_SWITCHER == true)
        {
            GameModeManager.JUST_UNLOCKED_NINJA_SWITCHER = false;
            spawnType = GameModeManager.NINJA_TYPE.BLACK_NINJA;
            justEnabledNinjaSwitch = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        PersistantManager.Instance.pauseMusic(false);
        Cursor.visible = false;


        timer = 0;


        // write console text
        if (!isMenuLevel)
        {
            // The flag comes from crashGameSecret in the previous scene and is cleared at once so
            // the messages show only once.
            if (GameSavedManager.Instance.getGameSavedData().gameCrashed)
            {
                GameSavedManager.Instance.setGameCrashed(false);
                // Delays count from now, not from the previous message: messages at 0 and 4
                // seconds, console cleared at 8, all in scaled time.
                StartCoroutine(writeToSecretConsole(0, "Wow! That was a close one."));
                StartCoroutine(writeToSecretConsole(4, "Uhh.. level complete. Yay!"));
                Invoke("clearConsoleSecret", 8);
            }

            if (justEnabledNinjaSwitch && !ReplayManager.Instance.isReplayMode)
            {

                StartCoroutine(writeToSecretConsole(0, "Uhmm.. you weren't suppose to get that.."));
                StartCoroutine(writeToSecretConsole(3.3f, "Now you can just switch to any ninja you want..."));
                StartCoroutine(writeToSecretConsole(6.6f, "All you have to do is press the interact button.."));
                Invoke("clearConsoleSecret", 14);
            }
        }
    }

    /// <summary>
    /// While set, Update stops advancing the timer, so the HUD keeps showing ERROR.
    /// </summary>
    public void setTimerToError(bool setToError)
    {
        timerSetToError = setToError;

        if (timerSetToError && GameMenuManager.Instance != null)
        {
            GameMenuManager.Instance.setTimeText("ERROR");
        }
    }

    public GameModeManager.NINJA_TYPE getPlayerSpawnType()
    {
        return spawnType;
    }

    public int getPlayerNumber()
    {
        return m_playerNum;
    }

    public void ChangeClientScene(float delay)
    {
        Invoke("ChangeClientSceneFromServer", delay);
    }

    /// <summary>
    /// Counts Player-tagged objects at call time, independent of the cached player.
    /// </summary>
    public int getSpawnedPlayerCount()
    {
        return GameObject.FindGameObjectsWithTag("Player").Length;
    }

    /// <summary>
    /// Finds and caches the Player on first use; returns null if no object or component is found.
    /// </summary>
    public Player getPlayer()
    {
        if (player == null)
        {
            GameObject playerObj = getPlayerObject();

            if (playerObj == null)
            {
                return null;
            }

            player = playerObj.GetComponent<Player>();

            if (player == null)
            {
                return null;
            }
        }

        return player;
    }

    public GameObject getPlayerObject()
    {
        // Menu scenes have no player, so callers get null.
        if (isMenuLevel)
        {
            return null;
        }

        if (playerObject == null)
        {
            playerObject = FindObjectOfType<Player>().gameObject;
        }
        if (playerObject == null)
        {
            Debug.Log("No player object could be found");
            return null;
        }
        return playerObject;
    }

    public void addPlayer(GameObject player, int num)
    {
        this.player = player.GetComponent<Player>();
        m_playerNum = num;
    }

    /// <summary>
    /// Subtracts scaled frame time in place and clamps at 0: 0.95 minus 0.02 leaves 0.93 and
    /// returns "0.9". Update relies only on the updated value.
    /// </summary>
    string countdownTimer(ref float time)
    {
        time = time - Time.deltaTime;
        string timerValue = "0";
        if (time < 0)
        {
            time = 0;
            return timerValue;
        }
        timerValue = time.ToString("0.0");
        return timerValue;
    }
    /// <summary>
    /// Zeroing halts Update's countdown without filling the HUD or running the callback.
    /// </summary>
    public void resetAbilityCooldown()
    {
        abilityCooldown = 0;
    }

    public void resetThrowCooldown()
    {
        throwCooldown = 0;
    }

    /// <summary>
    /// Only the local player number is honoured. The special ability also stores a callback that
    /// Update runs when the countdown reaches zero; a value of 0 or less never starts a countdown.
    /// </summary>
    public void startAbilityCooldown(int playerNumber, float value, int abilityNum, AfterCooldownCB aAbilityCD = null)
    {
        if (m_playerNum == playerNumber)
        {
            switch (abilityNum)
            {
                case SPECIAL_ABILITY_NUM:
                    abilityCooldown = value;
                    abilityCooldownDuration = value;
                    afterAbilityCD = aAbilityCD;
                    break;
                case THROW_ABILITY_NUM:
                    throwCooldown = value;
                    throwCooldownDuration = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Empties the HUD fill while the ability is in use; a later startAbilityCooldown refills it
    /// over time.
    /// </summary>
    public void setAbilityActive(int playerNumber, int abilityNum)
    {

        if (m_playerNum == playerNumber)
        {
            switch (abilityNum)
            {
                case SPECIAL_ABILITY_NUM:
                    GameMenuManager.Instance.setAbilityCooldownFillValue(0f);
                    break;
                case THROW_ABILITY_NUM:
                    GameMenuManager.Instance.setThrowCooldownFillValue(0f);
                    break;
            }
        }
    }
    AfterCooldownCB afterAbilityCD;

    private delegate void AfterSavedGame();

    void Update()
    {
        // Runs before the timeSync gate, so the sprite is set on the first frame.
        if (!initialSpriteSet && !isMenuLevel)
        {
            initialSpriteSet = true;
            GameMenuManager.Instance.setSpecialAbilitySprite(spawnType);
        }
        if (timeSync < 0 && !isMenuLevel)
        {
            return;
        }

        // Menu scenes need no per-frame work, so the component disables itself.
        if (isMenuLevel)
        {
            timeSync = 1;
            this.enabled = false;
            return;
        }

        if (!stopTimer && !levelCompleted && !timerSetToError && !ReplayManager.Instance.isReplayMode)
        {


            // deltaTime is already scaled; dividing by m_timeScale yields real time, e.g. at speed
            // 2 a 0.01 s frame gives deltaTime 0.02 and adds 0.01.
            timer += Time.deltaTime / m_timeScale;
            GameMenuManager.Instance.setTimeText(timer.ToString("0.00"));
        }
        // With a 2 s cooldown and 1.5 s left the fill is 0.25; reaching 0 sets it to exactly 1.
        if (throwCooldown > 0)
        {
            countdownTimer(ref throwCooldown);
            float fillValue;
            if (throwCooldown <= 0)
            {
                fillValue = 1;
            }

            else
            {
                fillValue = 1 - throwCooldown / throwCooldownDuration;
            }

            GameMenuManager.Instance.setThrowCooldownFillValue(fillValue);
        }

        // On reaching zero the callback runs once; later frames skip this branch because the
        // remaining time stays 0 until the next start.
        if (abilityCooldown > 0)
        {
            countdownTimer(ref abilityCooldown);
            float fillValue;
            if (abilityCooldown <= 0)
            {
                if (afterAbilityCD != null)
                {
                    afterAbilityCD();
                }
                fillValue = 1;
            }

            else
            {
                fillValue = 1 - abilityCooldown / abilityCooldownDuration;
            }

            GameMenuManager.Instance.setAbilityCooldownFillValue(fillValue);
        }
    }

    /// <summary>
    /// Ordinary levels end in a loss and reload; the lobby calls RespawnPlayer with 1 instead.
    /// </summary>
    public void playerDied()
    {
        if (!isLobbyLevel)
        {
            stopTimer = true;
            LoseGame();
        }

        else
        {
            player.RespawnPlayer(1f);
        }
    }

    public void PausePlayer(bool pause)
    {
        if (pause)
        {
            player.pausePlayer();
        }

        else
        {
            player.unPausePlayer();
        }
    }

    /// <summary>
    /// Disabling is immediate; re-enabling waits 0.2 s of scaled time through Invoke.
    /// </summary>
    public void DisablePlayerInputs(bool disable)
    {
        if (disable)
        {
            player.DisablePlayerInput(disable);
        }

        else
        {
            Invoke("enablePlayerInputsDelay", 0.2f);
        }
    }

    private void enablePlayerInputsDelay()
    {
        player.DisablePlayerInput(false);
    }

    public bool isGamePaused()
    {
        return gamePaused;
    }

    /// <summary>
    /// Ignored during a scene change. Time scale 0 freezes Invoke, WaitForSeconds and deltaTime
    /// logic; unpausing restores m_timeScale, not 1.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if (SceneIsChanging)
        {
            return;
        }

        gamePaused = pause;

        if (pause)
        {
            SFXManager.sfxManager.pauseSFX(true);
            PausePlayer(true);
            Time.timeScale = 0;
        }

        else
        {
            SFXManager.sfxManager.pauseSFX(false);
            Time.timeScale = m_timeScale;
            PausePlayer(false);
        }
    }

    public void LoseGame()
    {
         loseGame();
    }

    /// <summary>
    /// A forced loss bumps only the secret counter; a normal one counts an attempt and resets
    /// secret progress. The same scene reloads: fade after 1.25 s, activation after 2.5 s or 3.75
    /// s; loadDelay keeps its current value.
    /// </summary>
    public void loseGame(bool forcedPlayerToLose = false)
    {
        if (SceneIsChanging)
        {
            return;
        }



        SceneIsChanging = true;
        stopTimer = true;
        // WaitForSeconds and Invoke use scaled time, so at 0 the change would never proceed.
        if (Time.timeScale == 0)
        {
            Time.timeScale = m_timeScale;
        }

        if (forcedPlayerToLose)
        {
            GameModeManager.forcedToLoseSecret++;
        }

        else
        {
            SpawnManagerLevel.incrementAttemptCount(SceneManager.GetActiveScene().name);
            GameModeManager.resetSecretStuffOnLose();
        }

        delaySceneFadeout = SWITCH_SCENE_TIME;
        float switchScenetime = SWITCH_SCENE_TIME_CONSOLE_OPEN;
        if (ConsoleManager.Instance.consoleCanvasShowing())
        {
            switchScenetime = 3.75f;
        }
        StartLoadingNewScene(SceneManager.GetActiveScene().name, switchScenetime, true);
    }

    /// <summary>
    /// Stops the shadow replay before reloading the current scene; from a replay it also clears
    /// win-side secret state. delaySceneFadeout is left as an earlier path set it, 0 by default.
    /// </summary>
    public void restartLevel(bool fromReplay = false)
    {
        if (SceneIsChanging)
        {
            return;
        }

        player.stopShadowPlayerReplay();

        SceneIsChanging = true;
        stopTimer = true;
        if (Time.timeScale == 0)
        {
            Time.timeScale = m_timeScale;
        }
        SpawnManagerLevel.incrementAttemptCount(SceneManager.GetActiveScene().name);
        GameModeManager.resetSecretStuffOnLose();
        GameModeManager.resetSpawnpointChanged();

        float switchScenetime = SWITCH_SCENE_TIME_CONSOLE_OPEN;
        if (ConsoleManager.Instance.consoleCanvasShowing())
        {
            switchScenetime = 3.75f;
        }
        if (fromReplay)
        {
            GameModeManager.resetSecretStuffOnWin();
            GameModeManager.resetGoingToNewLevel();
        }
        StartLoadingNewScene(SceneManager.GetActiveScene().name, switchScenetime, true);
    }

    /// <summary>
    /// A secret win saves ERROR and activates after 2.5 s. A normal win shows the grade, fades at
    /// 0.75 s, requests the load at 1.25 s and activates at 1.875 s.
    /// </summary>
    public void levelComplete(bool wonUsingSecret, bool fadeOut = true)
    {
        if (levelCompleted || SceneIsChanging)
        {
            return;
        }

        SceneIsChanging = true;
        float switchSceneTime = 0;
        levelCompleted = true;

        wonWithSecret = wonUsingSecret;
        string timerString = timer.ToString("0.00");
        if (wonUsingSecret)
        {
            timerString = "ERROR";
        }

        if (wonWithSecret)
        {
            switchSceneTime = SWITCH_SCENE_TIME_CONSOLE_OPEN;
            loadDelay = SWITCH_SCENE_TIME;
        }

        else
        {
            GameMenuManager.Instance.setLetterGradeImage(LetterGradeManager.Instance.getSpriteForTime(timer));


            delaySceneFadeout = 0.75f;
            loadDelay = SWITCH_SCENE_TIME;
            switchSceneTime = SWITCH_SCENE_TIME + 0.625f;
        }




       GameSavedManager.Instance.CompletedLevel(SceneManager.GetActiveScene().name, timerString, player.hasCollectable, SpawnManagerLevel.getAttemptCount(SceneManager.GetActiveScene().name), true);


        GameModeManager.resetSecretStuffOnWin();


        // With replays on for this scene and a normal win, the same scene reloads in replay mode
        // instead of advancing.
        if (GameModeManager.SHOW_REPLAY && ReplayManager.Instance.sceneHasReplay && !wonWithSecret)
        {
            if (player.shadowReplayPlayerStopped)
            {
                // remove the shadow positions for the next replay
                ShadowPlayer.RemoveCurrentIndex();
            }
            if (justEnabledNinjaSwitch)
            {
                // Re-arms the flag Awake consumed so the replay also spawns the black ninja.
                GameModeManager.JUST_UNLOCKED_NINJA_SWITCHER = true;
            }
            GameModeManager.IS_REPLAY_MODE = true;
            StartLoadingNewScene(SceneManager.GetActiveScene().name, switchSceneTime, fadeOut);
        }
        else
        {
            // Boss levels get no title text.
            if (!LevelChooser.isBossLevel(nextLevel))
            {
                GameMenuManager.Instance.setChangeSceneText(LevelChooser.GetDisplayNameForLevel(nextLevel), delaySceneFadeout);
            }
            StartLoadingNewScene(nextLevel, switchSceneTime, fadeOut);
        }
    }

    /// <summary>
    /// Fades at once, requests nextLevel after 0.5 s, activates after 1.25 s.
    /// </summary>
    public void goToNextLevelFromReplay()
    {
        if (SceneIsChanging)
        {
            return;
        }

        SceneIsChanging = true;
        delaySceneFadeout = 0;
        loadDelay = 0.5f;
        float switchSceneTime = SWITCH_SCENE_TIME;

        if (!LevelChooser.isBossLevel(nextLevel))
        {
            GameMenuManager.Instance.setChangeSceneText(LevelChooser.GetDisplayNameForLevel(nextLevel), delaySceneFadeout);
        }
        StartLoadingNewScene(nextLevel, switchSceneTime, true);

    }

    /// <summary>
    /// Same timing as goToNextLevelFromReplay; the unchanged scene name keeps spawn-point state.
    /// </summary>
    public void restartReplay()
    {
        if (SceneIsChanging)
        {
            return;
        }

        SceneIsChanging = true;
        delaySceneFadeout = 0;
        loadDelay = 0.5f;
        float switchSceneTime = SWITCH_SCENE_TIME;
        StartLoadingNewScene(SceneManager.GetActiveScene().name, switchSceneTime, true);
    }

    /// <summary>
    /// StartLoadingNewScene maps LOBBY_SCENE to this scene's lobby, or to the start menu from a
    /// lobby.
    /// </summary>
    public void backToLobby()
    {
        if (SceneIsChanging)
        {
            return;
        }

        SceneIsChanging = true;
        StartLoadingNewScene(LOBBY_SCENE, SWITCH_SCENE_TIME, true);
    }

    public void LoadSpecificLevel(string levelName, bool fadeOut = true)
    {
        if (SceneIsChanging)
        {
            return;
        }

        SceneIsChanging = true;
        loadDelay = SWITCH_SCENE_TIME;
        if (!isMenuLevel && !LevelChooser.isBossLevel(levelName))
        {
            GameMenuManager.Instance.setChangeSceneText(LevelChooser.GetDisplayNameForLevel(levelName), 0);
        }
        StartLoadingNewScene(levelName, SWITCH_SCENE_TIME_CONSOLE_OPEN, fadeOut);
    }

    public void quitGame()
    {
        GameSavedManager.Instance.SaveDataToFile();
        // Quits only after the save reports completion.
        StartCoroutine(waitForSavedToFile(actuallyQuit));
    }

    private void actuallyQuit()
    {
        Debug.Log("Quitting game...");
        Application.Quit();
    }

    IEnumerator waitForSavedToFile(AfterSavedGame func)
    {
        // yield return null advances every frame, even with Time.timeScale at 0.
        while (!GameSavedManager.Instance.getFinishedSavingGame())
        {
            yield return null;
        }

        func();
    }

    /// <summary>
    /// Saves the level as completed with ERROR, the collectable flag set and 0 attempts, sets the
    /// switch flags the next Awake reads, and fades at once towards level one.
    /// </summary>
    public void UnlockSwitchNinja(string sceneName)
    {
        if (levelCompleted || SceneIsChanging)
        {
            return;
        }

        SceneIsChanging = true;
        levelCompleted = true;

        GameSavedManager.Instance.setSwitchNinjaUnlocked();
        GameModeManager.JUST_UNLOCKED_NINJA_SWITCHER = true;
        GameModeManager.CAN_SWITCH_NINJA = true;
        GameModeManager.resetSecretStuffOnWin();
        wonWithSecret = true;
        delaySceneFadeout = 0;
        GameSavedManager.Instance.CompletedLevel(sceneName, "ERROR", true, 0, true);
        StartLoadingNewScene(LevelChooser.levelOne, SWITCH_SCENE_TIME_CONSOLE_OPEN, true);

    }

    /// <summary>
    /// After saving the completion and crash flag, it waits for the file write, then loads
    /// CrashGameScene with no activation delay.
    /// </summary>
    public void crashGameSecret()
    {
        GameSavedManager.Instance.CompletedLevel(SceneManager.GetActiveScene().name, "ERROR", player.hasCollectable, SpawnManagerLevel.getAttemptCount(SceneManager.GetActiveScene().name), true);
        GameSavedManager.Instance.setGameCrashed(true);
        GameSavedManager.Instance.SaveDataToFile();
        GameModeManager.resetSpawnpointChanged();

        StartCoroutine(waitForSavedToFile(crashGameScene));
    }

    private void crashGameScene()
    {
        StartLoadingNewScene("CrashGameScene", 0, true);
    }

    /// <summary>
    /// Saves the result, then loads the green lobby from the fade's after-black callback.
    /// </summary>
    public void EndGameDemo(bool wonUsingSecret)
    {

        Instantiate(endDemoCanvas);
        GameMenuManager.Instance.hideGameMenus();
        PausePlayer(true);

        string timerString = timer.ToString("0.00");
        if (wonUsingSecret)
        {
            timerString = "ERROR";
        }
        GameSavedManager.Instance.CompletedLevel(SceneManager.GetActiveScene().name, timerString, player.hasCollectable, SpawnManagerLevel.getAttemptCount(SceneManager.GetActiveScene().name), true);
        SceneFadeInOut.Instance.FadeOut(fadeToBlackSpeed, afterFadeToBlackDelay, new SceneFadeInOut.callbackAfterBlack(loadGreenLobby));
    }

    public void demoAllowExtraLevel()
    {
        if (levelCompleted || SceneIsChanging)
        {
            return;
        }

        SceneIsChanging = true;
        levelCompleted = true;

        // Only the secret demo level counts as a secret win and advances; anything else goes
        // straight to the green lobby.
        if (nextLevel == LevelChooser.secretDemoLevelName)
        {

            GameMenuManager.Instance.setChangeSceneText(LevelChooser.GetDisplayNameForLevel(nextLevel), 0);
            GameSavedManager.Instance.CompletedLevel(SceneManager.GetActiveScene().name, "ERROR", player.hasCollectable, SpawnManagerLevel.getAttemptCount(SceneManager.GetActiveScene().name), true);
            GameModeManager.resetSecretStuffOnWin();
            StartLoadingNewScene(nextLevel, SWITCH_SCENE_TIME_CONSOLE_OPEN, true);
        }

        else
        {
            loadGreenLobby();
        }
    }


    void loadGreenLobby()
    {
        GameModeManager.exitLevelPressed();
        // fadeOut false keeps StartLoadingNewScene from starting its own fade.
        StartLoadingNewScene("ZLevelGLobby", SWITCH_SCENE_TIME_CONSOLE_OPEN, false);
    }

    public IEnumerator writeToSecretConsole(float delay, string stringToWrite)
    {
        // Several calls started together wait in parallel, each from its own start.
        yield return new WaitForSeconds(delay);
        ConsoleManager.Instance.writeToConsole(stringToWrite, "");
    }

    void clearConsoleSecret()
    {
        ConsoleManager.Instance.clearAndHideConsole();
    }

    void SceneFadeOutInvoke()
    {
        SceneFadeInOut.Instance.StartEndingScene();
    }

    void StartLoadingNewScene(string sceneName, float switchTime, bool fadeOut = true)
    {
        // Spawn-point and new-level state survive only a reload of the same scene.
        if (sceneName != SceneManager.GetActiveScene().name)
        {
            GameModeManager.resetSpawnpointChanged();
            GameModeManager.resetGoingToNewLevel();
        }
        stopTimer = true;
        // Restores speed so the timed steps below run even if the game was paused.
        Time.timeScale = m_timeScale;
        SceneIsChanging = true;



        if (fadeOut && delaySceneFadeout == 0)
        {
            SceneFadeInOut.Instance.StartEndingScene();
        }

        else if (fadeOut)
        {
            Invoke("SceneFadeOutInvoke", delaySceneFadeout);
        }

        if (!isMenuLevel)
        {
            if (player.IsAlive())
            {
                // Only a living player after a normal win gets the win animation and zoom; a
                // living player otherwise is paused.
                if (levelCompleted && !wonWithSecret)
                {
                    player.playerWin();
                    Camera.main.GetComponent<CameraFollow>().setZoomSettingsLevelWin();
                }

                else
                {
                    PausePlayer(true);
                }
            }
        }

        if (LevelChooser.isBossLevel(sceneName))
        {
            
            int index = 0;
            // If the spawned ninja type may not take this boss level, the destination becomes the
            // current scene's lobby.
            if (!LevelChooser.checkIfAllowedToBeatBossLevel(spawnType, ref index))
            {
                GameModeManager.continuePressed();
                nextLevel = LevelChooser.getLobbyForScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                nextLevel = sceneName;
            }
        }

        else if (sceneName == LOBBY_SCENE)
        {
            if (isLobbyLevel)
            {
                Time.timeScale = 1;
                nextLevel = "_StartMenu";
            }

            else
            {
                GameModeManager.exitLevelPressed();
                nextLevel = LevelChooser.getLobbyForScene(SceneManager.GetActiveScene().name);
            }
        }

        else
        {
            nextLevel = sceneName;
        }
        // Load request and activation run on separate timers, so loading can overlap the fade.
        StartCoroutine(loadNextLevel(loadDelay));
        StartCoroutine(ActivateScene(switchTime));
    }

    IEnumerator loadNextLevel(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        async = SceneManager.LoadSceneAsync(nextLevel);
        // Holds the loaded scene back until ActivateScene allows it.
        async.allowSceneActivation = false;
        yield return async;
    }

    IEnumerator ActivateScene(float switchTime)
    {
        yield return new WaitForSeconds(switchTime);
        // Callbacks run before activation; if the load has not been requested yet, it waits to the
        // end of the frame.
        foreach (SceneChangingCallBack sccb in sceneChangingCallbacks)
        {
            sccb();
        }

        if (async == null)
        {
            yield return new WaitForEndOfFrame();
        }

        async.allowSceneActivation = true;
    }
}
