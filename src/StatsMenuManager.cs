using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Shows totals across all 33 levels and details for the level picked in the dropdown.
/// </summary>
public class StatsMenuManager : MonoBehaviour
{
	public Button backButton;
	public Text LevelsCompletedText;
	public Text SecretsCompletedText;
	public Text DeathCountText;
	public Text DeathByExplosionText;
	public Text CollectablesFoundText;
	public Text EnemiesKilledText;
	public Text EnemiesKilledByYouText;
	public Text TotalShortestTimeText;
	public Text TimeCompletedText;
	public Text TimeCompletedWithCollectableText;
	public Text AttemptCountText;
	public Text SecretFoundText;
	public Text CollectableFoundText;
	public Dropdown levelDropDown;
	
	//Saved game variable
	private GameSavedData gameSavedData;
  	
	private List<string> levels;
	
	// Use this for initialization
	private void Start ()
	{
		// The menu is meant for keyboard and controller, so the cursor is hidden.
		Cursor.visible = false;

		if(backButton != null)
		{
			backButton.onClick.AddListener(backButtonClicked);
		}
		if(levelDropDown != null)
		{
			// Designer options are cleared so each dropdown index matches the same index in
			// levels. levelDropdownChanged relies on this.
			levelDropDown.options.Clear();

			levels = LevelChooser.getLevelsInOrder();
			for(int i = 0; i < levels.Count; i ++)
			{
				Dropdown.OptionData newDropDownData = new Dropdown.OptionData();
				newDropDownData.text = levels[i];
				levelDropDown.options.Add(newDropDownData);
			}

			//Starting value, have to change it to get it to pickup the listener
			levelDropDown.value = 1;
			
			//Add listener to trigger it when changed
			levelDropDown.onValueChanged.AddListener(levelDropdownChanged);
			
			//Start at 0 so change back and manul for the 0 display and for 0 assignment details
			levelDropDown.value = 0;
			
			// By this point the value went 1 then 0 with the listener attached, so index 0 has
			// already been displayed. The dropdown only fires on an actual change.
			EventSystem.current.firstSelectedGameObject = levelDropDown.gameObject;
		}
		
		// Must be loaded before setGlobalTexts, which reads every level from it.
		gameSavedData = GameSavedManager.Instance.getGameSavedData();
		
		setGlobalTexts();
	}
	
	private void setGlobalTexts()
	{
		//Levels completed
		int levelsCompleted = 0;
		int secretsCompleted = 0;
		int collectablesFound = 0;
		bool shortestTimesCounted = true;
		string levelTime = string.Empty;
		float totalTime = 0f;
		
		// 11 levels for each of the three colours give the 33 used in the totals below.
		for(int b = 0; b < GameSavedManager.NUM_OF_LEVELS_FOR_NINJA_TYPE; b++)
		{
			//Green levels start here
			if(gameSavedData.greenLevels[b].levelCompleted())
			{
				levelsCompleted += 1;
			}
			if(gameSavedData.greenLevels[b].secretCompleted)
			{
				secretsCompleted += 1;
			}
			if(gameSavedData.greenLevels[b].gotCollectable)
			{
				collectablesFound += 1;
			}
			
			//To get teh shortest time complete all times need to be present, if one is missing then that value stops counting for the score
			//to work but we still need a level count of 33, all bosses are 100% so i dont need that case, i can just adjust my c
			if(shortestTimesCounted)
			{
				levelTime = gameSavedData.greenLevels[b].getBestTime();
				// "--.--" marks a level without a best time. From the first one onward no more
				// times are added, and the total is never shown.
				if(levelTime == "--.--")
				{
					shortestTimesCounted = false;
				}
				else if(shortestTimesCounted)
				{
					// Best times are stored as strings that must parse as a float.
					totalTime += float.Parse(levelTime);
				}
			}
			
			//Purple levels start here
			if(gameSavedData.purpleLevels[b].levelCompleted())
			{
				levelsCompleted += 1;
			}
			if(gameSavedData.purpleLevels[b].secretCompleted)
			{
				secretsCompleted += 1;
			}
			if(gameSavedData.purpleLevels[b].gotCollectable)
			{
				collectablesFound += 1;
			}
			
			//To get teh shortest time complete all times need to be present, if one is missing then that value stops counting for the score
			//to work but we still need a level count of 33, all bosses are 100% so i dont need that case, i can just adjust my c
			if(shortestTimesCounted)
			{
				levelTime = gameSavedData.purpleLevels[b].getBestTime();
				if(levelTime == "--.--")
				{
					shortestTimesCounted = false;
				}
				else if(shortestTimesCounted)
				{
					totalTime += float.Parse(levelTime);
				}
			}
			
			//Black levels start here
			if(gameSavedData.blackLevels[b].levelCompleted())
			{
				levelsCompleted += 1;
			}
			if(gameSavedData.blackLevels[b].secretCompleted)
			{
				secretsCompleted += 1;
			}
			if(gameSavedData.blackLevels[b].gotCollectable)
			{
				collectablesFound += 1;
			}
			
			//To get teh shortest time complete all times need to be present, if one is missing then that value stops counting for the score
			//to work but we still need a level count of 33, all bosses are 100% so i dont need that case, i can just adjust my c
			if(shortestTimesCounted)
			{
				levelTime = gameSavedData.blackLevels[b].getBestTime();
				if(levelTime == "--.--")
				{
					shortestTimesCounted = false;
				}
				else if(shortestTimesCounted)
				{
					totalTime += float.Parse(levelTime);
				}
			}
		}
		
		LevelsCompletedText.text = levelsCompleted + "/33";
		// 31 secrets, because the two boss levels have none (see the N/A case below).
		SecretsCompletedText.text = secretsCompleted + "/31";
		CollectablesFoundText.text = collectablesFound + "/33";
		DeathCountText.text = gameSavedData.deathCount.ToString();
		DeathByExplosionText.text = gameSavedData.exploadedDeathCount.ToString();
		EnemiesKilledText.text = gameSavedData.enemiesDied.ToString();
		EnemiesKilledByYouText.text = gameSavedData.enemiesKilledByYou.ToString();
		
		//Only set if there is a valid time.
		if(shortestTimesCounted)
		{
			// With any time missing, the text keeps whatever it held before.
			TotalShortestTimeText.text = totalTime.ToString("0.00");
		}
	}
	
	private void levelDropdownChanged(int value)
	{
		// value indexes levels, which holds display names, not scene names.
		string displayName = levels[value];
		string sceneName = LevelChooser.getLevelForDisplayName(displayName);
		GameSavedData.SAVED_LEVEL currentLevelInformation = GameSavedManager.Instance.getLevelInfo(sceneName);
		
		TimeCompletedText.text = currentLevelInformation.timeCompletedWithoutCollectable;
		TimeCompletedWithCollectableText.text = ": " + currentLevelInformation.timeCompletedWithCollectable;
		AttemptCountText.text = currentLevelInformation.attemptCount.ToString();
		// Bosses have no secret to find.
		if(displayName != "Boss 1" && displayName != "Boss 2")
		{
			SecretFoundText.text = (currentLevelInformation.secretCompleted) ? "Yes" : "No";
		}
		else
		{
			SecretFoundText.text = "N/A";
		}
		
		CollectableFoundText.text = (currentLevelInformation.gotCollectable) ? "Yes" : "No";
	}
	
	//Button to go back to the prev menu 1 step up in the tree
	
	public void backButtonClicked()
	{
		StartLoadingNewScene ("_StartMenu");
	}

  	
  	//Keeps a button selected for keyboard and controller use and handles the cancel input
  	
	private void Update ()
	{
		// Stops later frames. The rest of this frame's Update still runs.
		if(switchingScenes)
		{
			enabled = false;
		}
		//Force select on the button for keyboard entry and controller use
		if(EventSystem.current.currentSelectedGameObject == null)
		{
			// Restores a selection whenever it is lost, so keyboard and controller input always
			// has a target.
			EventSystem.current.SetSelectedGameObject(backButton.gameObject);
		}
		if(GlobalInputManager.Instance.getCancelPressed())
		{
			backButtonClicked();
		}
	}
	
	private bool switchingScenes = false;
	private string nextLevel = string.Empty;
	private AsyncOperation async;
	
	private void StartLoadingNewScene(string sceneToLoad)
	{
		// Guards against a second click or cancel press starting another load.
		if(switchingScenes)
		{
			return;
		}
		switchingScenes = true;
		
		//Play the sound of a new game starting so they know they wont be back to the menu soon!
		SFXManager.sfxManager.PlayButtonClick();
		
		backButton.interactable = false;
		nextLevel = sceneToLoad;
		SceneFadeInOut.Instance.StartEndingScene();
		
		// Loading begins at once, but activation waits MENU_SWITCH_SCENE_TIME so the fade started
		// above has that long to play.
		StartCoroutine("loadNextLevel");
		StartCoroutine(ActivateScene(GameModeManager.MENU_SWITCH_SCENE_TIME));
	}
	
	IEnumerator loadNextLevel()
	{
		async = SceneManager.LoadSceneAsync(nextLevel);
		// Held at this point until ActivateScene allows activation, so this coroutine does not
		// finish before then.
		async.allowSceneActivation = false;
		yield return async;
    }
	
	IEnumerator ActivateScene(float switchTime)
	{
		yield return new WaitForSeconds(switchTime);
		
		// If the load has not started yet, waits one extra frame for async to be assigned.
		if(async == null)
		{
			yield return new WaitForEndOfFrame();
		}
		
	    async.allowSceneActivation = true;
	}
}
