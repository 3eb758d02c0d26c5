/*
 * Runs a workbench menu where the player equips one of three knives and switches a knife spin
 * option on or off, spending collectable points to unlock locked items. setWorkBenchCanvasVisible
 * is the entry point. On its first call it finds child buttons, texts and panels by object name,
 * wires the click handlers, and paints each button from the saved unlock flags and the current
 * GameModeManager choice. A press on an unlocked item equips it and writes the choice to
 * GameModeManager, WeaponManager and the saved data. A press on a locked item hides the main
 * panels and opens either a confirm menu or a not-enough-points popup. Update reads cancel and
 * interact input each frame and sends it to whichever of the three modes is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WorkbenchCanvasManager: MonoBehaviour
{
	/// <summary>
	/// Static, so every instance and other classes share it; Update does nothing while it is false.
	/// </summary>
	public static bool workBenchMode = false;
	/// <summary>
	/// Price of each unlock, checked with &gt;= and subtracted after confirming; with 9 points, 9
	/// &gt;= 7 opens the confirm menu and 2 points remain afterwards.
	/// </summary>
	private const int COST_TO_UNLOCK = 7;

	private const string MAIN_TEXT_BEGINING = "Collectable Points: ";
	private const string POPUP_MENU_TEXT = "You do not have: 7 collectable points to unlock this.";
	/// <summary>
	/// Records which item the open confirm menu refers to; it is set before showUnlockMenu and
	/// reset to UNLOCK_NONE when that menu closes either way.
	/// </summary>
	private enum UNLOCK_TYPES{
		UNLOCK_NONE,
		UNLOCK_SPIN,
		UNLOCK_KNIFE2,
		UNLOCK_KNIFE3,
	}

	private const string LOCK_KNIFE1_TEXT = "Unlock";
	private const string LOCK_KNIFE2_TEXT = "Unlock Grasshopper (7)";
	private const string LOCK_KNIFE3_TEXT = "Unlock Commando (7)";
	private const string LOCK_SPIN_TEXT = "Unlock Knife Spin (7)";

	private const string UNLOCK_KNIFE2_TEXT = "Spend 7 points unlocking Grasshopper?";
	private const string UNLOCK_KNIFE3_TEXT = "Spend 7 points unlocking Commando?";
	private const string UNLOCK_KNIFE_SPIN_TEXT = "Spend 7 points unlocking Knife Spin?";

	private const string KNIFE1_TEXT = "Kunai";
	private const string KNIFE2_TEXT = "Grasshopper";
	private const string KNIFE3_TEXT = "Commando";
	private const string SPIN_TEXT = "Knife Spin";

	/// <summary>
	/// Prefab instantiated the first time an unlock is offered; unlockMenu keeps that instance and
	/// it is re-shown on later offers.
	/// </summary>
	public GameObject gameMenu;
	private GameMenu unlockMenu;
	private bool unlockMode = false;

	public GameObject okPopup;
	private GamePopUp popupMenu;
	private bool popupMode = false;

	/// <summary>
	/// Signature of the notification fired when the workbench is hidden.
	/// </summary>
	public delegate void callbackWBClosed();
	
	private Image mainPanel;
	private Image panelExplination;
	private Text CollectableText;
	private Button Knife1Button;
	private Button Knife2Button;
	private Button Knife3Button;
	private Button KnifeSpinButton; 
	
	/// <summary>
	/// Guards the one-time Initialize, which runs on the first setWorkBenchCanvasVisible call
	/// rather than at startup.
	/// </summary>
	private bool initialized = false;
	private callbackWBClosed callbackClosed;
	private UNLOCK_TYPES currentUnlock = UNLOCK_TYPES.UNLOCK_NONE;

	/// <summary>
	/// Pairs of normal and highlighted colors written into each button's ColorBlock; the toggled-on
	/// pair marks the equipped item.
	/// </summary>
	private Color lockedColor;
	private Color lockedColorHighlighted;
	private Color unlockedColor;
	private Color unlockedColorHighlighted;
	private Color toggledOnColor;
	private Color toggledOnColorHighlighted;

	/// <summary>
	/// Set false on each show and set true one second later through Invoke, so the input that
	/// opened the workbench cannot close it straight away.
	/// </summary>
	private bool allowClose = false;

	/// <summary>
	/// Only one callback is kept; a later call replaces the earlier one.
	/// </summary>
	public void setCBClosed(callbackWBClosed cbc){
		callbackClosed = cbc;
	}
	
	/// <summary>
	/// Matches children by exact GameObject name; a renamed child leaves its field null and later
	/// use of it throws.
	/// </summary>
	private void Initialize(){
		lockedColor = new Color(0.4f, 0.4f, 0.4f);
		lockedColorHighlighted = new Color(1f, 1f, 1f);

		unlockedColor = new Color(0.4f, 0.4f, 0.4f);
		unlockedColorHighlighted = new Color(1f, 1f, 1f);

		toggledOnColor = new Color(0.5f, 0.1f, 0.1f);
		toggledOnColorHighlighted = new Color(1f, 0.1f, 0.1f);


		// These overloads skip inactive children, so the panels and buttons must be active when
		// this runs.
		Image[] images = this.GetComponentsInChildren<Image>();
		Button[] buttons = this.GetComponentsInChildren<Button>();
		Text[] texts = this.GetComponentsInChildren<Text>();

		foreach (Button button in buttons) {
			if(button.transform.name == "Knife1Button"){
				Knife1Button = button;
				Knife1Button.onClick.AddListener (knife1Pressed);
		    }else if(button.transform.name == "Knife2Button"){
				Knife2Button = button;
				Knife2Button.onClick.AddListener (knife2Pressed);
			}else if(button.transform.name == "Knife3Button"){
				Knife3Button = button;
				Knife3Button.onClick.AddListener (knife3Pressed);
			}
			else if(button.transform.name == "KnifeSpin"){
				KnifeSpinButton = button;
				KnifeSpinButton.onClick.AddListener (spinPressed);
             }
			
		}

		// Stops at the first match and fills the points label at once.
		foreach (Text text in texts) {
			if(text.transform.name == "CollectableText"){
				CollectableText = text;
				updateCollectableText();
				break;
			}
		}

	
	
	
		// These two images are always shown and hidden together by setWorkBenchCanvasVisible and
		// hideMainPanel.
		foreach (Image image in images) {
			if(image.transform.name == "Panel")
				mainPanel = image;
			else if(image.transform.name == "PanelExplinations")
				panelExplination = image;	
		}

		// Must follow the button lookup above, because it paints those buttons.
		loadGameManagerSettings();

		initialized = true;
	}


	/// <summary>
	/// Produces, for example, "Collectable Points: 12" from the saved currency.
	/// </summary>
	private void updateCollectableText(){
		CollectableText.text = MAIN_TEXT_BEGINING + GameSavedManager.Instance.getCollectableCurrency();
	}
	
	void Update(){

		if(workBenchMode){
			if(!unlockMode && !popupMode){
				// Puts focus back on the Kunai button whenever nothing is selected, such as after
				// a menu closes and clears the selection, so gamepad navigation has a starting
				// point.
				if(EventSystem.current.currentSelectedGameObject == null){
					EventSystem.current.SetSelectedGameObject (Knife1Button.gameObject);
				}
                
                if (allowClose)
                {
                    // Either cancel or interact closes the workbench, but only after allowClose
                    // has turned true.
                    if (GlobalInputManager.Instance.getCancelPressed() || GlobalInputManager.Instance.getInteractPressed())
                    {
                        setWorkBenchCanvasVisible(false);
                    }
                }
			}else if(unlockMode){
				// Cancel in the confirm menu behaves like declining, so no points are spent.
				if(GlobalInputManager.Instance.getCancelPressed()){
					doNothingCallBack();
				}
			}else if(popupMode){

				// Cancel in the popup behaves like pressing OK.
				if(GlobalInputManager.Instance.getCancelPressed()){
					okCallback();
				}
			}
		}
		
	}

	public void setWorkBenchCanvasVisible(bool isVisible){
		if(!initialized) 
			Initialize();

        // Showing resets the close delay; hiding leaves allowClose as it is.
        if (isVisible)
        {
            allowClose = false;
        }

		workBenchMode = isVisible;
		mainPanel.gameObject.SetActive(isVisible);
		panelExplination.gameObject.SetActive (isVisible);
		
		// The selection is cleared and the callback fired only on hide, and only when a callback
		// was registered.
		if(!isVisible && callbackClosed != null){
			EventSystem.current.SetSelectedGameObject(null);
			if(callbackClosed != null)
				callbackClosed();
		}

        // Scheduled on both show and hide.
        Invoke("AllowClose", 1.0f); //Make sure you can't close immediately
    }

    void AllowClose()
    {
        allowClose = true;
    }


	/// <summary>
	/// Locks three buttons as a baseline, then repaints them from the current knife. For example,
	/// with KNIFE2 equipped and Commando not bought, Kunai shows as unlocked, Grasshopper as
	/// toggled on, and Commando as locked. Kunai is never locked.
	/// </summary>
	private void loadGameManagerSettings(){
		LockButton (Knife3Button);
		LockButton (Knife2Button);
		LockButton (KnifeSpinButton);

		if(GameModeManager.currentKnifeType == GameModeManager.KNIFE_TYPE.KNIFE1){
			ToggleButton(Knife1Button, true);

			if(GameSavedManager.Instance.knife2Unlocked()){
				ToggleButton(Knife2Button, false);
			}else{
				LockButton(Knife2Button);
			}

			if(GameSavedManager.Instance.knife3Unlocked()){
				ToggleButton(Knife3Button, false);
			}else{
				LockButton(Knife3Button);
			}

		}else if(GameModeManager.currentKnifeType == GameModeManager.KNIFE_TYPE.KNIFE2){
			ToggleButton(Knife1Button, false);
			ToggleButton(Knife2Button, true);

			if(GameSavedManager.Instance.knife3Unlocked()){
				ToggleButton(Knife3Button, false);
			}else{
				LockButton(Knife3Button);
			}

		}else if(GameModeManager.currentKnifeType == GameModeManager.KNIFE_TYPE.KNIFE3){
			ToggleButton(Knife1Button, false);

			if(GameSavedManager.Instance.knife2Unlocked()){
				ToggleButton(Knife2Button, false);
			}else{
				LockButton(Knife2Button);
			}

			ToggleButton(Knife3Button, true);
		}

		// Spin stays locked unless it is bought; once bought, its color follows
		// GameModeManager.KNIFE_SPIN.
		if(GameSavedManager.Instance.knifeSpinUnlocked()){
			ToggleButton(KnifeSpinButton, GameModeManager.KNIFE_SPIN);
		}

	}



	/// <summary>
	/// Kunai needs no unlock, so this always equips it and repaints the other two knives from their
	/// unlock flags.
	/// </summary>
	private void knife1Pressed(){
		SFXManager.sfxManager.PlayButtonClick ();

		ToggleButton (Knife1Button, true);

		if(GameSavedManager.Instance.knife2Unlocked()){
			ToggleButton(Knife2Button, false);
		}else{
			LockButton(Knife2Button);
		}

		if(GameSavedManager.Instance.knife3Unlocked()){
			ToggleButton(Knife3Button, false);
		}else{
			LockButton(Knife3Button);
		}

		setCurrentKnife(GameModeManager.KNIFE_TYPE.KNIFE1);
	}

	/// <summary>
	/// Three outcomes: with the knife locked and enough points, ask to confirm; with it locked and
	/// too few points, show the popup; with it unlocked, equip it and repaint.
	/// </summary>
	private void knife2Pressed(){
		SFXManager.sfxManager.PlayButtonClick ();

        if (!GameSavedManager.Instance.knife2Unlocked()){
			
			if(GameSavedManager.Instance.getCollectableCurrency() >= COST_TO_UNLOCK){
				
				currentUnlock = UNLOCK_TYPES.UNLOCK_KNIFE2;
				showUnlockMenu();
				
			}else{
				
				showOkPopupMenu();
				
			}
			
		}else{
			
			ToggleButton (Knife1Button, false);
			ToggleButton (Knife2Button, true);
			
			if(GameSavedManager.Instance.knife3Unlocked()){
				ToggleButton(Knife3Button, false);
			}else{
				LockButton(Knife3Button);
			}
			
			setCurrentKnife(GameModeManager.KNIFE_TYPE.KNIFE2);
		}
	}
	
	/// <summary>
	/// Same three outcomes as knife2Pressed, for the third knife.
	/// </summary>
	private void knife3Pressed(){
		SFXManager.sfxManager.PlayButtonClick ();
		
		if(!GameSavedManager.Instance.knife3Unlocked()){
			
			if(GameSavedManager.Instance.getCollectableCurrency() >= COST_TO_UNLOCK){
				
				currentUnlock = UNLOCK_TYPES.UNLOCK_KNIFE3;
				showUnlockMenu();
				
			}else{
				
				showOkPopupMenu();
				
			}
			
		}else{
			ToggleButton(Knife1Button, false);
			
			if(GameSavedManager.Instance.knife2Unlocked()){
				ToggleButton(Knife2Button, false);
			}else{
				LockButton(Knife2Button);
			}
			
			ToggleButton(Knife3Button, true);
			
			setCurrentKnife(GameModeManager.KNIFE_TYPE.KNIFE3);
		}
	}


	
	/// <summary>
	/// Once bought, spin flips on and off instead of being chosen against the other items.
	/// </summary>
	private void spinPressed(){
		SFXManager.sfxManager.PlayButtonClick ();
		
		
		if(!GameSavedManager.Instance.knifeSpinUnlocked()){
			
			if(GameSavedManager.Instance.getCollectableCurrency() >= COST_TO_UNLOCK){
				
				currentUnlock = UNLOCK_TYPES.UNLOCK_SPIN;
				showUnlockMenu();
				
			}else{
				
				showOkPopupMenu();
				
			}
			
		}else{
			
			flipCurrentKnifeSpin();
			
			// Reads the saved flag that flipCurrentKnifeSpin has just written, so the color
			// matches the new state.
			ToggleButton(KnifeSpinButton, GameSavedManager.Instance.getGameSavedData().knifeSpinEquiped);

		}
	}

	/// <summary>
	/// With toggle false the item shows as unlocked but not equipped; the label text is opaque
	/// black in both cases.
	/// </summary>
	private void ToggleButton(Button button, bool toggle){
		Text textComponent = button.GetComponentInChildren<Text> ();
		textComponent.text = getUnlockedButtonText (button);
		textComponent.color = new Color (0f, 0f, 0f, 1f);

		if(toggle){
			ColorBlock cb = button.colors;
			cb.normalColor = toggledOnColor;
			cb.highlightedColor = toggledOnColorHighlighted;
			button.colors = cb;
		}else{
			ColorBlock cb = button.colors;
			cb.normalColor = unlockedColor;
			cb.highlightedColor = unlockedColorHighlighted;
			button.colors = cb;
		}

	}

	/// <summary>
	/// Shows the priced label and the locked colors.
	/// </summary>
	private void LockButton(Button button){
		Text textComponent = button.GetComponentInChildren<Text> ();
		textComponent.text = getLockedButtonText (button);
		textComponent.color = new Color (0f, 0f, 0f, 1f);

		ColorBlock cb = button.colors;
		cb.normalColor = lockedColor;
		cb.highlightedColor = lockedColorHighlighted;
		button.colors = cb;
	}

	private void hideMainPanel(bool hide){
		mainPanel.gameObject.SetActive(!hide);
		panelExplination.gameObject.SetActive (!hide);
	}


	/// <summary>
	/// The title and OK callback are set only when the popup is first created; later calls just
	/// show it again. The selection is cleared so no main-panel button stays selected behind the
	/// popup.
	/// </summary>
	private void showOkPopupMenu(){
		if(popupMenu == null){
			GameObject gmLock = GameObject.Instantiate(okPopup) as GameObject;
			popupMenu = gmLock.GetComponent<GamePopUp>();
			popupMenu.TitleText = POPUP_MENU_TEXT;
			popupMenu.setCallback(okCallback);
		}else{
			popupMenu.showMenu(true);
		}
		
		EventSystem.current.SetSelectedGameObject(null);

		hideMainPanel(true);
		popupMode = true;
	}


	/// <summary>
	/// A new instance gets its question through the Question property; a reused one gets it through
	/// setQuestion and is shown again.
	/// </summary>
	private void showUnlockMenu(){
		
		if(unlockMenu == null){
			GameObject gmLock = GameObject.Instantiate(gameMenu) as GameObject;
			unlockMenu = gmLock.GetComponent<GameMenu>();
			
			switch(currentUnlock){
			case UNLOCK_TYPES.UNLOCK_KNIFE2:
				 unlockMenu.Question = UNLOCK_KNIFE2_TEXT;
				break;
			case UNLOCK_TYPES.UNLOCK_KNIFE3:
				unlockMenu.Question = UNLOCK_KNIFE3_TEXT;
				break;
			case UNLOCK_TYPES.UNLOCK_SPIN:
				unlockMenu.Question = UNLOCK_KNIFE_SPIN_TEXT;
				break;
			default:
				break;
			}
			
			unlockMenu.setCallBacks(unlockButtonCallBack, doNothingCallBack);
		}else{
			switch(currentUnlock){
			case UNLOCK_TYPES.UNLOCK_KNIFE2:
				unlockMenu.setQuestion(UNLOCK_KNIFE2_TEXT);
				break;
			case UNLOCK_TYPES.UNLOCK_KNIFE3:
				unlockMenu.setQuestion(UNLOCK_KNIFE3_TEXT);
				break;
			case UNLOCK_TYPES.UNLOCK_SPIN:
				unlockMenu.setQuestion(UNLOCK_KNIFE_SPIN_TEXT);
				break;
			default:
				break;
			}
			unlockMenu.showMenu(true);
		}
		
		EventSystem.current.SetSelectedGameObject(null);
		
		hideMainPanel(true);
		unlockMode = true;
	}


	/// <summary>
	/// Runs when the purchase is confirmed. It marks the item unlocked and equips it, closes the
	/// menu, repaints from the new GameModeManager state, then deducts the cost and refreshes the
	/// label. For example, 7 points fall to 0.
	/// </summary>
	private void unlockButtonCallBack(){


		switch(currentUnlock){
		case UNLOCK_TYPES.UNLOCK_KNIFE2:
			GameSavedManager.Instance.setKnife2Unlocked();
			setCurrentKnife(GameModeManager.KNIFE_TYPE.KNIFE2);
			break;
		case UNLOCK_TYPES.UNLOCK_KNIFE3:
			GameSavedManager.Instance.setKnife3Unlocked();
			setCurrentKnife(GameModeManager.KNIFE_TYPE.KNIFE3);
			break;
		case UNLOCK_TYPES.UNLOCK_SPIN:
			GameSavedManager.Instance.setKnifeSpinUnlocked();
			setCurrentKnifeSpin(true);
			break;
		default:
			break;
		}

		currentUnlock = UNLOCK_TYPES.UNLOCK_NONE;
		unlockMode = false;
		unlockMenu.showMenu(false);
		EventSystem.current.SetSelectedGameObject(null);

		SFXManager.sfxManager.PlayButtonClick ();
		
		hideMainPanel(false);

		loadGameManagerSettings();

		GameSavedManager.Instance.addToCollectableCurrency(-COST_TO_UNLOCK);
		updateCollectableText ();
	}
	
	/// <summary>
	/// Closes the confirm menu without spending points or changing any unlock.
	/// </summary>
	private void doNothingCallBack(){
		currentUnlock = UNLOCK_TYPES.UNLOCK_NONE;
		unlockMode = false;
		unlockMenu.showMenu(false);
		EventSystem.current.SetSelectedGameObject(null);
		
		SFXManager.sfxManager.PlayButtonClick ();
		
		hideMainPanel(false);
	}

	/// <summary>
	/// Closes the not-enough-points popup and shows the main panels again.
	/// </summary>
	private void okCallback(){
		popupMode = false;
		
		popupMenu.showMenu(false);
		EventSystem.current.SetSelectedGameObject(null);

		SFXManager.sfxManager.PlayButtonClick ();
		
		hideMainPanel(false);
	}


	/// <summary>
	/// Sets the knife type, trail color and wall weapon, and sets exactly one of the three saved
	/// equip flags to true. Any value other than KNIFE3 or KNIFE2 falls through to Kunai.
	/// </summary>
	private void setCurrentKnife(GameModeManager.KNIFE_TYPE knifeType){
		if(knifeType == GameModeManager.KNIFE_TYPE.KNIFE3){
			GameModeManager.currentKnifeType = GameModeManager.KNIFE_TYPE.KNIFE3;
			GameModeManager.currentKnifeTrail = GameModeManager.KNIFE_TRAIL_COLOR.RED;

			WeaponManager.Instance.changeWallWeapon(GameModeManager.KNIFE_TYPE.KNIFE3);

			GameSavedManager.Instance.getGameSavedData().knife3Equiped = true;
			GameSavedManager.Instance.getGameSavedData().knife2Equiped = false;
			GameSavedManager.Instance.getGameSavedData().knife1Equiped = false;

		}else if(knifeType == GameModeManager.KNIFE_TYPE.KNIFE2){
			GameModeManager.currentKnifeType = GameModeManager.KNIFE_TYPE.KNIFE2;
			GameModeManager.currentKnifeTrail = GameModeManager.KNIFE_TRAIL_COLOR.GREEN;

			WeaponManager.Instance.changeWallWeapon(GameModeManager.KNIFE_TYPE.KNIFE2);

			GameSavedManager.Instance.getGameSavedData().knife3Equiped = false;
			GameSavedManager.Instance.getGameSavedData().knife2Equiped = true;
			GameSavedManager.Instance.getGameSavedData().knife1Equiped = false;

		}else{
			GameModeManager.currentKnifeType = GameModeManager.KNIFE_TYPE.KNIFE1;
			GameModeManager.currentKnifeTrail = GameModeManager.KNIFE_TRAIL_COLOR.WHITE;

			WeaponManager.Instance.changeWallWeapon(GameModeManager.KNIFE_TYPE.KNIFE1);

			GameSavedManager.Instance.getGameSavedData().knife3Equiped = false;
			GameSavedManager.Instance.getGameSavedData().knife2Equiped = false;
			GameSavedManager.Instance.getGameSavedData().knife1Equiped = true;
		}


	}

	/// <summary>
	/// Keeps the runtime spin flag and the saved spin flag in step.
	/// </summary>
	private void setCurrentKnifeSpin(bool knifeSpin){
		GameModeManager.KNIFE_SPIN = knifeSpin;
		GameSavedManager.Instance.getGameSavedData().knifeSpinEquiped = knifeSpin;
	}

	private void flipCurrentKnifeSpin(){
		setCurrentKnifeSpin(!GameModeManager.KNIFE_SPIN);
	}

	/// <summary>
	/// Maps a button to its label by reference; an unknown button gets an empty string.
	/// </summary>
	private string getUnlockedButtonText(Button button){
		if(button == Knife1Button){
			return KNIFE1_TEXT;
		}else if(button == Knife2Button){
			return KNIFE2_TEXT;
		}else if(button == Knife3Button){
			return KNIFE3_TEXT;
		}else if(button == KnifeSpinButton){
			return SPIN_TEXT;
		}

		return string.Empty;
	}

	/// <summary>
	/// Kunai keeps its plain name even when painted with the locked style.
	/// </summary>
	private string getLockedButtonText(Button button){
		if(button == Knife1Button){
			return KNIFE1_TEXT;
		}else if(button == Knife2Button){
			return LOCK_KNIFE2_TEXT;
		}else if(button == Knife3Button){
			return LOCK_KNIFE3_TEXT;
		}else if(button == KnifeSpinButton){
			return LOCK_SPIN_TEXT;
		}
		
		return string.Empty;
	}




}
