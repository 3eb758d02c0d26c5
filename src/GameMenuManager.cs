/*
 * Builds the in-game HUD and pause menu by cloning a canvas prefab and looking up its children by
 * object name, then offers setters that other scripts use for timer, level, ability-cooldown and
 * announcement text. Each frame, Update passes cancel input to handleMenuInputs, which moves
 * between three flags (menuMode, soundOptionsMode, gmQuitMode), pauses the game through
 * GameManager and calls populateButtons to show or blank the menu buttons. Sound options live on a
 * second canvas, created on first use, whose sliders push volumes to other managers. Several
 * members assume Start has already filled the looked-up references. Once a scene change begins,
 * the menu objects are destroyed and menuDisabled blocks further menu work.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

//Contains the Game Menu logic.
//	Also handles setting of UI Text throughout the Game, especially the Ability timers.
public class GameMenuManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts can reach it from their own Start, which Unity runs after
	/// every Awake in the loaded scene.
	/// </summary>
	public static GameMenuManager Instance;

	public enum Fonts { GANGOF3, NORMAL };
	public enum Colors { BLACK, WHITE, GRAY, BLUE, RED };

	//approprite references set in Inspector
	public GameMenu gmQuit;
	/// <summary>
	/// Created on the first quit press and reused on later presses. It is destroyed when the scene
	/// starts changing.
	/// </summary>
	private GameMenu quitMenu;

	//canvases holding the HUD with the Menu Buttons and Text, and the sound options
	public Canvas mainCanvas;
	public Canvas soundOptionsCanvas;

	/// <summary>
	/// The clone of mainCanvas that is actually shown. Every lookup in Start searches this clone,
	/// not the prefab.
	/// </summary>
	private Canvas currentMainCanvas;
	private Button quitGameButton;
	private Button backToLobbyButton;
	private Button restartLevelButton;
	private Button soundOptionsButton;

	public Sprite AttackSprite;
	public Sprite SprintSprite;

	public Sprite DoubleJumpSprite;
	public Sprite DashSprite;

	private Text MainText;
	private Text ChangeSceneText;
	private Text TimeText;
	private Text LevelNumText;
	private Image throwAbilityImage;
	private Image sprintAbilityImage;
	private Image sprintGrayAbilityImage;
	private Image panelImage;
	private Image abilityPanel;
	private Image buttonImage1;
	private Image buttonImage2;
	private Image collectableImage;
	private Image letterGradeImage;
	/// <summary>
	/// Vector3.zero means the original position has not been recorded yet. It is captured on first
	/// use in setMainTextForSecs or disableText.
	/// </summary>
	Vector3 buttonImage1OrigPos = Vector3.zero;

	/// <summary>
	/// Generation counter for timed main text. Example: a 3 s message at t=0 takes ctr 1 and a 3 s
	/// message at t=2 takes ctr 2. At t=3 the first coroutine sees 1≠2 and leaves the text alone;
	/// at t=5 the second one clears it.
	/// </summary>
	int mainTextCtr;

	private Text quitGameButtonText;
	private Text backToLobbyText;
	private Text restartLevelText;
	private Text soundOptionsText;
	private Text orButtonText;

	/// <summary>
	/// When false, cancel input is ignored entirely, so the pause menu cannot be opened or closed.
	/// </summary>
	private bool pauseEnabled = true;

	//sound options UI and processing logic
	private Slider musicVolumeSlider;
	private Slider soundFXSlider;
	private Canvas currentSoundOptionsCanvas;

	private bool soundOptionsMode;
	private bool menuMode;
	private bool gmQuitMode;
	/// <summary>
	/// Debounce counter for SFX volume changes. Only the coroutine holding the latest value applies
	/// its volume.
	/// </summary>
	private int audioChangeCount = 0;
	private Selectable menuOptionsDefaultObj;
	private Selectable soundOptionsDefaultObj;

	/// <summary>
	/// Makes the 20-unit button shift happen once per instance. Without it, every pause in the
	/// lobby would push the buttons higher.
	/// </summary>
	private bool buttonsAdjusted = false;
	/// <summary>
	/// Set once the scene starts changing. It stops input handling, populateButtons and pending
	/// text clears from touching destroyed objects.
	/// </summary>
	private bool menuDisabled = false;

	private bool isReplayMode = false;

	void Awake()
	{
		// Returns this same component, so Instance refers to this object.
		Instance = GetComponent<GameMenuManager>();

	}
	// Use this for initialization
	void Start ()
	{
		//grab inspector UI elements
		if (ReplayManager.Instance.isReplayMode)
			isReplayMode = true;

		currentMainCanvas = Instantiate(mainCanvas) as Canvas;

		Button[] buttons = currentMainCanvas.GetComponentsInChildren<Button>();
		Text[] textImages = currentMainCanvas.GetComponentsInChildren<Text>();

		Image[] images = currentMainCanvas.GetComponentsInChildren<Image>();
		// Transform.FindChild returns null when no child has that name, so the canvas must have a
		// child called TimeImage or the .gameObject access throws.
		GameObject timerImage = currentMainCanvas.transform.FindChild ("TimeImage").gameObject;

		if (!GameManager.Instance.isTimedLevel)
				timerImage.SetActive (false);

		// Fields are matched by exact transform name. A renamed child leaves its field null, and
		// the dereferences later in Start then fail.
		foreach (Button button in buttons)
		{
			if (button.transform.name == "QuitGameButton")
				quitGameButton = button;

			else if (button.transform.name == "BackToLobbyButton")
				backToLobbyButton = button;

			else if (button.transform.name == "SoundOptionsButton")
				soundOptionsButton = button;

			else if (button.transform.name == "RestartLevelButton")
				restartLevelButton = button;

		}

		//For the main text and change scene text
		foreach(Text textImage in textImages)
		{
			if (textImage.transform.name == "MainText")
				MainText = textImage;

			else if (textImage.transform.name == "ChangeSceneText")
				ChangeSceneText = textImage;

			else if (textImage.transform.name == "TimeText")
				TimeText = textImage;

			else if (textImage.transform.name == "LevelNumText")
			{
				LevelNumText = textImage;
				// In normal levels, the level's display name is shown; boss levels show nothing.
				if (GameManager.Instance.isLobbyLevel == false)
				{
			
					if (!LevelChooser.isBossLevel(SceneManager.GetActiveScene().name))
						LevelNumText.text = LevelChooser.GetDisplayNameForLevel(SceneManager.GetActiveScene().name);
					else
						LevelNumText.text = string.Empty;

				}
				else
				{
					int ctr = 0;

					// The ref call can write a count into ctr, which is then shown out of 10 in
					// the lobby.
					LevelChooser.checkIfAllowedToBeatBossLevel(GameManager.Instance.spawnType, ref ctr);
					LevelNumText.text = "Completed " + ctr + "/10";
				}
			}
			else if (textImage.transform.name == "OrButtonText")
				orButtonText = textImage;
		}

        foreach(Image image in images)
		{
			if (image.transform.name == "InnerAbility1")
			{
				throwAbilityImage = image;
				throwAbilityImage.sprite = AttackSprite;
			}
			else if (image.transform.name == "InnerAbility2")
			{
				sprintAbilityImage = image;
				sprintAbilityImage.sprite = SprintSprite;
			}
			else if (image.transform.name == "AbilityGray1")
			{
				// The gray copy of the first ability only needs its sprite set; no reference to it
				// is kept.
				image.sprite = AttackSprite;
			}

			else if (image.transform.name == "AbilityGray2")
			{
				sprintGrayAbilityImage = image;
				sprintGrayAbilityImage.sprite = SprintSprite;
			}

			else if (image.transform.name == "AbilityPanel")
			{
				abilityPanel = image;
			}

			else if (image.transform.name == "Panel")
			{
				panelImage = image;
			}
			else if (image.transform.name == "ButtonImage1")
			{
				buttonImage1 = image;
			}
			else if (image.transform.name == "ButtonImage2")
			{
				buttonImage2 = image;
			}
			else if (image.transform.name == "CollectableImage")
			{
				collectableImage = image;
				// Collectable and letter-grade images start fully transparent. setCollectableImage
				// and setLetterGradeImage make them opaque later.
				collectableImage.color = new Color(0f,0f,0f,0f);
			}
			else if (image.transform.name == "LetterGradeImage")
			{
				letterGradeImage = image;
				letterGradeImage.color = new Color(0f,0f,0f,0f);
			}

		}


		//grab the text elements of the Menu Options Buttons
		quitGameButtonText = quitGameButton.GetComponentInChildren<Text>();
		// Each menu button is wired to its handler once here; the handlers are private and reached
		// only through these listeners.
		quitGameButton.onClick.AddListener(quitGamePressed);

		backToLobbyText = backToLobbyButton.GetComponentInChildren<Text>();
		backToLobbyButton.onClick.AddListener(backToLobbyPressed);

		restartLevelText = restartLevelButton.GetComponentInChildren<Text>();
		restartLevelButton.onClick.AddListener(restartButtonPressed);

		soundOptionsText = soundOptionsButton.GetComponentInChildren<Text>();
		soundOptionsButton.onClick.AddListener(soundOptionsPressed);

		//readjust UI element sizes and positions if needed
		if (GameManager.Instance.isLobbyLevel || isReplayMode)
		{
			// The lobby and replay menus offer no restart, so the default selection becomes
			// back-to-lobby. Navigation is set explicitly: back-to-lobby goes up to quit and down
			// to sound options, and quit goes up to sound options and down to back-to-lobby, so
			// restart is never reached.
			LevelNumText.horizontalOverflow = HorizontalWrapMode.Overflow;
			menuOptionsDefaultObj = backToLobbyButton;

			Navigation nav = new Navigation();
			nav.mode = Navigation.Mode.Explicit;
			nav.selectOnUp = quitGameButton;
			nav.selectOnDown = soundOptionsButton;
			backToLobbyButton.navigation = nav;

			Navigation nav1 = new Navigation();
			nav1.mode = Navigation.Mode.Explicit;
			nav1.selectOnUp = soundOptionsButton;
			nav1.selectOnDown = backToLobbyButton;

			quitGameButton.navigation = nav1;
		}
		else
			menuOptionsDefaultObj = restartLevelButton;


		//Turn off Menu Option Buttons at start of Scene
		soundOptionsButton.interactable = false;
		// All menu controls stay hidden and inert until the first pause calls
		// populateButtons(true).
		restartLevelButton.interactable = false;
		quitGameButton.interactable = false;
		backToLobbyButton.interactable = false;
		orButtonText.enabled = false;
		buttonImage1.enabled = false;
		buttonImage2.enabled = false;
		panelImage.enabled = false;

	}

	public bool getMenuMode()
	{
		return menuMode;
	}


	public void hideGameMenus()
	{

		// Only HUD elements are hidden here; the pause-menu objects are not affected.
		currentMainCanvas.transform.FindChild("TimeImage").gameObject.SetActive(false);

		LevelNumText.gameObject.SetActive(false);
		abilityPanel.gameObject.SetActive(false);
		collectableImage.gameObject.SetActive(false);
	}

	public void enablePause(bool enable)
	{
		pauseEnabled = enable;
	}

	public void setCollectableImage()
	{
		collectableImage.color = new Color(1f,1f,1f,1f);
	}

	public void setLetterGradeImage(Sprite letterGrade)
	{
		if (letterGrade != null)
		{
			letterGradeImage.sprite = letterGrade;
			// A null sprite leaves the image transparent.
			letterGradeImage.color = new Color(1f,1f,1f,1f);
		}
	}
		
	//Moves the Menu buttons up by 20 units
	void AdjustMenuButtonPositions()
	{
		// The two-argument Vector3 constructor sets z to 0 for each button.
		backToLobbyButton.transform.position = new Vector3(backToLobbyButton.transform.position.x, backToLobbyButton.transform.position.y+20);
		soundOptionsButton.transform.position = new Vector3(soundOptionsButton.transform.position.x, soundOptionsButton.transform.position.y+20);
		quitGameButton.transform.position = new Vector3(quitGameButton.transform.position.x, quitGameButton.transform.position.y+20);
	}

	public void setChangeSceneText(string text, float delay=0.0f)
	{

		if (ChangeSceneText != null)
		{
			// A zero delay writes the text at once. Otherwise a coroutine is started, and earlier
			// delayed calls are not cancelled, so each writes when its own delay elapses.
			if (delay == 0.0f)
				ChangeSceneText.text = text;
			else
				StartCoroutine(setChangeSceneTextDelayed(text, delay));
		}
	}

	private IEnumerator setChangeSceneTextDelayed(string text, float delay)
	{
		// WaitForSeconds counts scaled time, so the wait does not advance while Time.timeScale is
		// 0.
		yield return new WaitForSeconds(delay);
		ChangeSceneText.text = text;
	}

	public void setMainText(string text)
	{

		if (MainText != null)
		{
			MainText.text = text;
		}
	}

	public void setTimeText(string text)
	{
		if (TimeText != null)
		{
			TimeText.text = text;
		}
	}


	public void setThrowCooldownFillValue(float value)
	{

		if (throwAbilityImage != null)
		{
			// Image.fillAmount is clamped to the 0–1 range.
			throwAbilityImage.fillAmount = value;
		}
	}

	public void setAbilityCooldownFillValue(float value)
	{

		if (sprintAbilityImage != null)
		{
				sprintAbilityImage.fillAmount = value;
				
		}
	}

	public void setSpecialAbilitySprite(GameModeManager.NINJA_TYPE type)
	{
		// The cooldown fill is reset to full before the icon is swapped.
		setAbilityCooldownFillValue(1.0f);

		// A type matching none of the three cases keeps the previous sprites and only logs.
		if (type == GameModeManager.NINJA_TYPE.BLACK_NINJA)
		{
			sprintAbilityImage.sprite = DashSprite;
			sprintGrayAbilityImage.sprite = DashSprite;
		}
		else if (type == GameModeManager.NINJA_TYPE.GREEN_NINJA)
		{
			sprintAbilityImage.sprite = DoubleJumpSprite;
			sprintGrayAbilityImage.sprite = DoubleJumpSprite;
		}
		else if (type == GameModeManager.NINJA_TYPE.PURPLE_NINJA)
		{
			sprintAbilityImage.sprite = SprintSprite;
			sprintGrayAbilityImage.sprite = SprintSprite;
		}
		else
			Debug.Log ("Unknown icon for type..");

	}

	public void setLevelNumText(string text)
	{

		if (LevelNumText != null)
		{
			LevelNumText.text = text;
		}
	}

	//-------------------------	User Input Methods and Button Event Handlers ------------------------

	private void restartButtonPressed()
	{
		SFXManager.sfxManager.PlayButtonClick();

		GameManager.Instance.restartLevel(false);
	}

	private void quitGamePressed()
	{
		SFXManager.sfxManager.PlayButtonClick ();

		if (quitMenu == null)
		{
			// The first press creates the dialog and registers its yes/no callbacks; later presses
			// just show it again.
			quitMenu = Instantiate(gmQuit) as GameMenu;
			quitMenu.Question = "Are you sure you want to quit?";
			quitMenu.setCallBacks(new GameMenu.yesCallBack(gmQuitPressed), new GameMenu.noCallBack(qmCancelPressed));
		}
		else
			quitMenu.showMenu(true);

		// While gmQuitMode is set, cancel input goes to qmCancelPressed. The main buttons are
		// blanked behind the dialog, and clearing the selection keeps focus off them.
		gmQuitMode = true;
		populateButtons(false);
		EventSystem.current.SetSelectedGameObject(null);
	}

	private void qmCancelPressed()
	{
		SFXManager.sfxManager.PlayButtonClick();

		gmQuitMode = false;
		EventSystem.current.SetSelectedGameObject(null);
		// Clearing the selection lets handleMenuInputs reselect the default menu button on the
		// next frame.
		populateButtons(true);

		quitMenu.showMenu(false);

	}

	private void gmQuitPressed()
	{

		SFXManager.sfxManager.PlayButtonClick ();

		GameManager.Instance.quitGame();
	}

	private void backToLobbyPressed()
	{

		SFXManager.sfxManager.PlayButtonClick();

		GameManager.Instance.backToLobby();
	}	

	public void setMainTextForSecs(string text, float showForSecs, Colors colorToSet)
	{
		setMainTextForSecs(text, showForSecs, colorToSet, null, null);
	}

	//Sets text of MainText, and shows it for for showForSecs seconds before setting to empty string
	public void setMainTextForSecs(string text, float showForSecs, Colors colorToSet, Sprite image1, Sprite image2)
	{

		// Nothing is shown if Start did not find MainText.
		if (MainText == null)
			return;
		//stores original position of image1 for determining position of orButtonText in cases where two images are used
		if (buttonImage1OrigPos == Vector3.zero)
			buttonImage1OrigPos = buttonImage1.transform.position;
		// Counts how many sprites were supplied (0–2) to choose the layout below.
		int count = 0;

		//Set up Image to be displayed if either is non null
		if (image1 != null)
		{
			buttonImage1.enabled = true;
			buttonImage1.sprite = image1;
			count++;
		}
		else
		{
			buttonImage1.sprite = null;
			buttonImage1.enabled = false;
		}

		if (image2 != null)
		{
			buttonImage2.enabled = true;
			buttonImage2.sprite = image2;
			count++;
		}
		else
		{
			buttonImage2.sprite = null;
			buttonImage2.enabled = false;
		}

		//Case where not showing buttonImages, just text
		if (count == 0)
		{
			orButtonText.enabled = false;
		}
		else if (count == 1)
		{
			orButtonText.enabled = false;
			// With one image, buttonImage1 is centered horizontally on MainText and keeps its
			// original y and z.
			buttonImage1.transform.position = new Vector3(MainText.transform.position.x, buttonImage1OrigPos.y ,buttonImage1OrigPos.z);
		}
		else if (count > 1)
		{
			orButtonText.enabled = true;
			// With two images, buttonImage1 returns to its recorded spot and the "or" text between
			// the images is shown.
			buttonImage1.transform.position = buttonImage1OrigPos;
		}


		//Sets color of the text to be shown
		if (colorToSet == Colors.BLACK)
		{
			MainText.color = Color.black;
			orButtonText.color = Color.black;
		}
		else if (colorToSet == Colors.WHITE)
		{
			MainText.color = Color.white;
			orButtonText.color = Color.white;
		}
		else if (colorToSet == Colors.BLUE)
		{
			MainText.color = Color.blue;
			orButtonText.color = Color.blue;
		}
		else if (colorToSet == Colors.GRAY)
		{
			MainText.color = Color.gray;
			orButtonText.color = Color.gray;
		}
		else if (colorToSet == Colors.RED)
		{
			MainText.color = Color.red;
			orButtonText.color = Color.red;
		}

		MainText.text = text;

		mainTextCtr++;
		// The coroutine receives the new counter value, so only this most recent message can clear
		// the text.
		StartCoroutine(disableText(mainTextCtr, showForSecs));
	}

	//for setMainTextForSecs()
	private IEnumerator disableText(int ctr, float delay)
	{
		yield return new WaitForSeconds(delay);

		// Nothing is cleared after menuDisabled is set, because these objects may already be
		// destroyed. The counter check skips clears from messages that have since been replaced.
		if (!menuDisabled && ctr == mainTextCtr)
		{
			if (buttonImage1OrigPos == Vector3.zero)
				buttonImage1OrigPos = buttonImage1.transform.position;
			buttonImage1.transform.position = buttonImage1OrigPos;
			buttonImage1.enabled = false;
			buttonImage2.enabled = false;
			MainText.text = string.Empty;
			orButtonText.enabled = false;
		}
	}

	//Main control logic for all Input processing.
	//Effectively switches between Game Menu and Pause Mode
	void Update ()
	{
		//If the scene is changing, destroy the menu elements and disable the menu
		if (GameManager.Instance.SceneIsChanging && !menuDisabled )
		{
			// Runs once, because menuDisabled is set at the end. All mode flags are reset so that
			// no menu state survives the destroyed objects.
			if (panelImage != null)
				Destroy (panelImage.gameObject);
			if (quitMenu != null)
				Destroy(quitMenu.gameObject);
			if (buttonImage1 != null)
				Destroy (buttonImage1.gameObject);
			if (buttonImage2 != null)
				Destroy (buttonImage2.gameObject);
			if (MainText.text != null)
				Destroy (MainText.gameObject);
			if (orButtonText.text != null)
				Destroy (orButtonText.gameObject);

			menuMode = false;
			soundOptionsMode = false;
			gmQuitMode = false;
			menuDisabled = true;
		}


		else if (!WorkbenchCanvasManager.workBenchMode && !menuDisabled)
		{
			// Menu input is suppressed while the workbench is open.
			handleMenuInputs();
		}
	}

	private void handleMenuInputs()
	{


		if (menuMode && !gmQuitMode)
		{
			// When a menu is open and nothing is selected, the mode's default control is selected
			// so gamepad or keyboard navigation has a starting point. The other handlers rely on
			// this after setting the selection to null.
			if (!soundOptionsMode && (EventSystem.current.currentSelectedGameObject == null))
			EventSystem.current.SetSelectedGameObject(menuOptionsDefaultObj.gameObject);
			else if (soundOptionsMode && (EventSystem.current.currentSelectedGameObject == null))
				EventSystem.current.SetSelectedGameObject(soundOptionsDefaultObj.gameObject);

		}
	
		//If on main. Check for user 'ESC' or 'Cancel' input to switch to Game Menu
		if ((GlobalInputManager.Instance.getCancelPressed()) && pauseEnabled) 
		{	
			// Cancel moves through the states as follows: closed and not already paused opens the
			// menu; the main menu closes; sound options return to the main menu; the quit dialog
			// is cancelled.
			if (!gmQuitMode)
			{
				// The isGamePaused check keeps the menu from opening while the game is paused for
				// some other reason.
				if (!menuMode && !GameManager.Instance.isGamePaused())
				{
					menuMode = true;

					if (GameManager.Instance.isLobbyLevel || isReplayMode)
					{
						if (!buttonsAdjusted)
						{
							buttonsAdjusted = true;
							AdjustMenuButtonPositions();
						}
					}

					populateButtons(true);
					// Pausing and disabling player inputs go together, and both are undone
					// together when the menu closes.
					GameManager.Instance.PauseGame(true);
					GameManager.Instance.DisablePlayerInputs(true);
				}
				else if (menuMode && !soundOptionsMode)
				{
					menuMode = false;
					populateButtons(false);
					GameManager.Instance.PauseGame(false);
					GameManager.Instance.DisablePlayerInputs(false);
					EventSystem.current.SetSelectedGameObject(null);
				}
				else if (soundOptionsMode)
				{
					soundOptionsClose();
				}
			}
			else
			{
				qmCancelPressed();
			}
			

		}

	}


	//Based on populate flag, sets the text values of Menu options for Pause Mode, or removes the text
	public void populateButtons(bool populate)
	{
		// Returns early after a scene change, because the panel and buttons may already be
		// destroyed.
		if (menuDisabled)
		{
			return;
		}

		if (populate)
		{
			panelImage.enabled = true;

			quitGameButton.interactable = true;
			quitGameButtonText.text = "Quit Game";


			backToLobbyButton.interactable = true;

			// Normal levels and replays show "Exit Level"; only the lobby outside replay shows
			// "Main Menu".
			if (!GameManager.Instance.isLobbyLevel || isReplayMode)
				backToLobbyText.text = "Exit Level"; 		
			else
				backToLobbyText.text = "Main Menu";

			// Restart is made interactable only in normal levels outside replay. In the lobby it
			// stays inert and unlabeled.
			if (!GameManager.Instance.isLobbyLevel && !isReplayMode)
			{
				restartLevelButton.interactable = true;
				restartLevelText.text = "Restart";
			}

			soundOptionsButton.interactable = true;
			soundOptionsText.text = "Sound Options";



		}

		else
		{
			// Hiding clears all four labels, restart included, whichever level type is active.
			panelImage.enabled = false;

			quitGameButton.interactable = false;
			quitGameButtonText.text = string.Empty;

			backToLobbyButton.interactable = false;		
			backToLobbyText.text = string.Empty;

			soundOptionsButton.interactable = false;
			soundOptionsText.text = string.Empty;

			restartLevelButton.interactable = false;
			restartLevelText.text = string.Empty;
		}
	}

	//---------- Sound Options Button Pressed Logic and Methods ---------------
	public void soundOptionsPressed()
	{
		SFXManager.sfxManager.PlayButtonClick ();

		soundOptionsMode = true;
		// The main buttons are blanked so the sound canvas replaces them.
		populateButtons(false);

		// The canvas is created on first use. Slider values are set before the listeners are
		// added, so this first assignment does not trigger a volume change.
		if (currentSoundOptionsCanvas == null)
		{
			currentSoundOptionsCanvas = Instantiate(soundOptionsCanvas) as Canvas;

			Slider[] sliders = currentSoundOptionsCanvas.GetComponentsInChildren<Slider>();
			foreach (Slider slider in sliders) 
			{
				if (slider.transform.name == "MusicVolumeSlider")
				{
					musicVolumeSlider = slider;
					musicVolumeSlider.value = GameModeManager.MUSIC_VOLUME;

					// The delegate ignores the event argument and reads the slider's current
					// value.
					musicVolumeSlider.onValueChanged.AddListener(delegate {ApplySoundChangesMusic(musicVolumeSlider.value); });

				}

				else if (slider.transform.name == "SoundFXVolumeSlider")
				{
					soundFXSlider = slider;
					soundFXSlider.value = GameModeManager.SFX_VOLUME;
					soundFXSlider.onValueChanged.AddListener(delegate {ApplySoundChangesFX(soundFXSlider.value); });

				
				}

			}
		
			// Used by handleMenuInputs as the starting selection while soundOptionsMode is set.
			soundOptionsDefaultObj = musicVolumeSlider;

		}
		else
		{
			// On later openings the existing canvas is re-enabled and its sliders made
			// interactable again.
			currentSoundOptionsCanvas.enabled = true;
			soundFXSlider.interactable = true;
			musicVolumeSlider.interactable = true;


		}
			
		EventSystem.current.SetSelectedGameObject(null);

	}

	public void ApplySoundChangesMusic(float value)
	{
		// Music volume is applied on every slider change, without debouncing.
		PersistantManager.Instance.setMusicVolumne(value);

	}
	public void ApplySoundChangesFX(float value)
	{
		// SFX changes are debounced: each one bumps the counter and waits 0.1 s. Example: five
		// changes within 0.1 s start five coroutines, and only the fifth, whose counter still
		// matches, applies its value.
		audioChangeCount++;
		StartCoroutine(setAudioSFXVolume(audioChangeCount, .1f, value));

	}

	private IEnumerator setAudioSFXVolume(int ctr, float delay, float value)
	{
		// Real time: the pause menu holds game time at 0.
		float applyTime = Time.realtimeSinceStartup + delay;
		// Polls once per frame on real time, so the wait still finishes while the game is paused.
		while (Time.realtimeSinceStartup < applyTime) {
			yield return null;
		}
		
		if (ctr == audioChangeCount)
		{
			SFXManager.sfxManager.setSoundFXVolume(value);
		}
	}

	public void soundOptionsClose(bool popButtons=true)
	{
		if (currentSoundOptionsCanvas != null)
		{
			// The sliders are made non-interactable so a hidden canvas cannot keep taking input.
			musicVolumeSlider.interactable = false;
			currentSoundOptionsCanvas.enabled = false;
			soundFXSlider.interactable = false;
		}

		soundOptionsMode = false;
		// Passing false closes sound options without bringing back the main menu buttons.
		populateButtons(popButtons);
		EventSystem.current.SetSelectedGameObject(null);
	}
}
