/*
 * Runs a scene that has been loaded to show a replay instead of live play. When the global replay
 * flag is set, it shows a replay overlay with the level's best time. Once the player is available,
 * it fills in the grade and time from GameModeManager.REPLAY_MAX_TIME. After the replay ends it
 * plays the win animation on every WinPoint. While no menu is open, submit moves on (credits for
 * the final scene, otherwise the next level), interact restarts the replay and the weapon button
 * restarts the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReplayManager : MonoBehaviour {

    public static ReplayManager Instance;

    public bool sceneHasReplay = true;
    public Canvas replayCanvas;
    public bool sceneEndGame;
    [HideInInspector]
    public bool isReplayMode;

    private Canvas instantiatedRepCanvas;
    private WinPoint[] winPoints;
    private Player player;
    private bool activatedWinPoints;

    void Awake()
    {
        Instance = this;
        // The replay flag is read once here; win points are gathered now so Update can animate
        // them later without searching the scene again.
        if (GameModeManager.IS_REPLAY_MODE)
        {
            isReplayMode = true;
            winPoints = FindObjectsOfType<WinPoint>();
        }
    }

    void Start()
    {
        if (isReplayMode)
        {
            instantiatedRepCanvas = Instantiate(replayCanvas);
            // Expects the replay canvas prefab to have a child named BestTimeImage that holds a
            // Text.
            Text levelGradeText = instantiatedRepCanvas.transform.FindChild("BestTimeImage").GetComponentInChildren<Text>();
            GameSavedData.SAVED_LEVEL levelInfo = GameSavedManager.Instance.getLevelInfo(SceneManager.GetActiveScene().name);
            levelGradeText.text = "Best: " + levelInfo.getBestTime();
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (!isReplayMode)
        {
            return;
        }

        // Runs once, when the player first resolves, so the grade image and time text are set a
        // single time per replay.
        if (player == null)
        {
            player = GameManager.Instance.getPlayer();
            Sprite levelGradeSprite = LetterGradeManager.Instance.getSpriteForTime(GameModeManager.REPLAY_MAX_TIME);
            GameMenuManager.Instance.setLetterGradeImage(levelGradeSprite);
            GameMenuManager.Instance.setTimeText(GameModeManager.REPLAY_MAX_TIME.ToString("0.00"));
        }
        // activatedWinPoints makes the win animation fire only on the first frame that replayDone
        // is seen.
        if (player.replayDone && !activatedWinPoints)
        {
            activatedWinPoints = true;
            foreach (WinPoint point in winPoints)
            {
                point.activateDeactivate();
                point.winAnimation();
            }
        }

        //for the replay menu - if clicked select
        if (GameMenuManager.Instance.getMenuMode() == false)  //we're on game mode here
        {
            // Inputs are checked in this order, so if several are pressed in one frame, submit
            // beats interact and interact beats weapon. Each branch disables this component, which
            // stops Update from handling a second press while the next scene loads.
            if (GlobalInputManager.Instance.getSubmitPressed())
            {
                if (sceneEndGame)
                {
                    goToCredits();
                }
                else
                {
                    goToNextLevel();
                }
                this.enabled = false; //quick fix to not repeatidly call this   
            }
            else if (GlobalInputManager.Instance.getInteractPressed())
            {
                restartReplay();
                this.enabled = false; //quick fix to not repeatidly call this
            }
            else if (GlobalInputManager.Instance.getWeaponPressed())
            {
                restartLevel();
                this.enabled = false; //quick fix to not repeatidly call this
            }
        }
    }

    //go to the credits menu not through export..
    private void goToCredits()
    {
        // Saves before leaving, unlike the other exits; the replay canvas is not destroyed here.
        GameSavedManager.Instance.SaveDataToFile();
        GameManager.Instance.LoadSpecificLevel("CreditsMenu", true);
    }

    //go to the next level and destroy the replay canvas
    private void goToNextLevel()
    {
        if (instantiatedRepCanvas != null)
        {
            Destroy(instantiatedRepCanvas.gameObject);
        }
        GameManager.Instance.goToNextLevelFromReplay();
    }

    //restarts the level from the replay beginning and destroys the replay canvas
    private void restartReplay()
    {
        if (instantiatedRepCanvas != null)
        {
            Destroy(instantiatedRepCanvas.gameObject);
        }
        GameManager.Instance.restartReplay();
    }

    private void restartLevel()
    {
        if (instantiatedRepCanvas != null)
        {
            Destroy(instantiatedRepCanvas.gameObject);
        }
        GameManager.Instance.restartLevel(true);
    }
}
