using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Objects every scene holds (managers, camera, console, event system) and the UI prefabs the
/// managers instantiate.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The objects each scene of the game holds. Copies of the kept-across-scenes managers
	/// (PersistantManager with GameSavedManager and TutorialManager, SceneFadeInOut,
	/// GlobalInputManager) remove themselves when one already exists; the others belong to the
	/// scene (their Instance is the last one to wake).
	/// </summary>
	public static void BuildCommon(PersistantManager.MUSIC_TYPES music)
	{
		// PersistantManager keeps its GameObject across scenes; GameSavedManager and TutorialManager
		// sit on the same object, which is what keeps them too (they have no DontDestroyOnLoad of
		// their own). A later scene's copy passes its music on and destroys itself in Start.
		GameObject persistant = NewObject("PersistantManager");
		Add<AudioSource>(persistant).playOnAwake = false;
		Add<PersistantManager>(persistant).levelMusic = music;
		Add<GameSavedManager>(persistant);
		Add<TutorialManager>(persistant);
		Activate(persistant);

		GameObject input = NewObject("GlobalInputManager");
		Add<GlobalInputManager>(input);
		Activate(input);

		// Full-screen black image that fades between scenes.
		GameObject fade = NewObject("SceneFadeInOut");
		fade.layer = LayerUI;
		Add<Canvas>(fade).sortingOrder = 100;
		GameObject fadeImageGO = NewChild(fade, "FadeImage");
		Image fadeImage = Add<Image>(fadeImageGO);
		fadeImage.color = Color.black;
		Add<SceneFadeInOut>(fade).fadeImage = fadeImage;
		Activate(fade);

		GameObject sfx = NewObject("SFXManager");
		AddSound(sfx);
		Add<SFXManager>(sfx).buttonClick = Sound("SFX/ButtonClick");
		Activate(sfx);

		GameObject forces = NewObject("AppliedForceManager");
		Add<AppliedForceManager>(forces);
		Activate(forces);

		GameObject weapons = NewObject("WeaponManager");
		Add<WeaponManager>(weapons).wallWeapon = WallWeaponPrefab();
		Activate(weapons);

		BuildConsole();

		GameObject events = NewObject("EventSystem");
		Add<EventSystem>(events);
		Activate(events);
	}

	/// <summary>
	/// The secret console: a canvas (hidden until a line is written) with a ConsoleController and
	/// its text lines, and the ConsoleManager that writes to it.
	/// </summary>
	public static ConsoleManager BuildConsole()
	{
		GameObject canvasGO = NewObject("ConsoleCanvas");
		canvasGO.layer = LayerUI;
		Canvas canvas = Add<Canvas>(canvasGO);
		canvas.sortingOrder = 50;
		Add<CanvasScaler>(canvasGO);
		GameObject panel = NewChild(canvasGO, "ConsolePanel");
		Add<Image>(panel).color = new Color(0f, 0f, 0f, 0.8f);
		GameObject controllerGO = NewChild(canvasGO, "Console");
		AddSound(controllerGO);
		ConsoleController controller = Add<ConsoleController>(controllerGO);
		controller.keyboardLoop = Sound("SFX/KeyboardLoop");
		controller.writeSpeed = 0.05f;
		Text[] lines = new Text[4];
		for (int i = 0; i < lines.Length; i++)
		{
			lines[i] = Add<Text>(NewChild(controllerGO, "ConsoleLine" + (i + 1), new Vector3(0f, -30f * i, 0f)));
		}
		controller.texts = lines;
		Activate(canvasGO);

		GameObject managerGO = NewObject("ConsoleManager");
		ConsoleManager manager = Add<ConsoleManager>(managerGO);
		manager.consoleCanvas = canvas;
		Activate(managerGO);
		return manager;
	}

	/// <summary>
	/// The main camera: tag MainCamera, Camera and CameraFollow.
	/// </summary>
	public static GameObject BuildCamera(Vector3 position)
	{
		GameObject cam = NewObject("Main Camera", new Vector3(position.x, position.y, -10f));
		cam.tag = "MainCamera";
		Camera camera = Add<Camera>(cam);
		camera.orthographic = true;
		camera.orthographicSize = 7f;
		Add<CameraFollow>(cam);
		return Activate(cam);
	}

	/// <summary>
	/// A menu scene's GameManager (isMenuLevel: no player, no timer, normal time scale).
	/// </summary>
	public static GameManager BuildMenuGameManager()
	{
		GameObject go = NewObject("GameManager");
		GameManager gm = Add<GameManager>(go);
		gm.isMenuLevel = true;
		gm.m_timeScale = 1f;
		Activate(go);
		return gm;
	}

	// ------------------------------------------------------------------ UI pieces

	/// <summary>
	/// A UI Text on a new child object.
	/// </summary>
	public static Text UIText(GameObject parent, string name, string text, Vector3 localPosition = default(Vector3))
	{
		GameObject go = NewChild(parent, name, localPosition);
		Text t = Add<Text>(go);
		t.text = text;
		return t;
	}

	/// <summary>
	/// A UI Button (with its Image) and its label Text on a child named "Text".
	/// </summary>
	public static Button UIButton(GameObject parent, string name, string label, Vector3 localPosition = default(Vector3))
	{
		GameObject go = NewChild(parent, name, localPosition);
		Add<Image>(go).sprite = Art("UI/Button");
		Button b = Add<Button>(go);
		UIText(go, "Text", label);
		return b;
	}

	public static Slider UISlider(GameObject parent, string name, float min, float max, Vector3 localPosition = default(Vector3))
	{
		GameObject go = NewChild(parent, name, localPosition);
		Slider s = Add<Slider>(go);
		s.minValue = min;
		s.maxValue = max;
		return s;
	}

	public static Image UIImage(GameObject parent, string name, Vector3 localPosition = default(Vector3))
	{
		GameObject go = NewChild(parent, name, localPosition);
		Image image = Add<Image>(go);
		image.sprite = Art("UI/" + name);
		return image;
	}

	/// <summary>
	/// An inactive root object holding a Canvas and CanvasScaler.
	/// </summary>
	public static GameObject UICanvas(string name)
	{
		GameObject go = NewObject(name);
		go.layer = LayerUI;
		Add<Canvas>(go);
		Add<CanvasScaler>(go);
		return go;
	}

	/// <summary>
	/// Yes/No dialog prefab (GameMenu): MainPanel, TitleText, YesButton and NoButton.
	/// </summary>
	public static GameMenu GameMenuPrefab()
	{
		GameObject go = UICanvas("GameMenu");
		go.GetComponent<Canvas>().sortingOrder = 20;
		UIImage(go, "MainPanel");
		UIText(go, "TitleText", "");
		UIButton(go, "YesButton", "", new Vector3(-80f, -60f, 0f));
		UIButton(go, "NoButton", "", new Vector3(80f, -60f, 0f));
		GameMenu menu = Add<GameMenu>(go);
		Prefab(go);
		return menu;
	}

	/// <summary>
	/// OK popup prefab (GamePopUp): MainPanel holding TitleText and OkButton, so hiding the panel
	/// hides them.
	/// </summary>
	public static GamePopUp GamePopUpPrefab()
	{
		GameObject go = UICanvas("GamePopUp");
		go.GetComponent<Canvas>().sortingOrder = 20;
		Image panel = UIImage(go, "MainPanel");
		UIText(panel.gameObject, "TitleText", "");
		UIButton(panel.gameObject, "OkButton", "", new Vector3(0f, -60f, 0f));
		GamePopUp popup = Add<GamePopUp>(go);
		Prefab(go);
		return popup;
	}

	/// <summary>
	/// The level HUD that GameMenuManager instantiates and searches by child names: timer, level
	/// name, main and scene-change texts, ability icons, collectable and grade images, and the
	/// pause menu panel and buttons (blank until the menu opens).
	/// </summary>
	public static Canvas HudCanvasPrefab()
	{
		GameObject go = UICanvas("HUDCanvas");
		go.GetComponent<Canvas>().sortingOrder = 10;

		Image timeImage = UIImage(go, "TimeImage", new Vector3(-400f, 280f, 0f));
		UIText(timeImage.gameObject, "TimeText", "");
		UIText(go, "LevelNumText", "", new Vector3(0f, 280f, 0f));
		UIText(go, "MainText", "", new Vector3(0f, 120f, 0f));
		UIText(go, "OrButtonText", "or", new Vector3(0f, 60f, 0f));
		UIText(go, "ChangeSceneText", "", new Vector3(0f, 0f, 0f));
		UIImage(go, "ButtonImage1", new Vector3(-40f, 60f, 0f));
		UIImage(go, "ButtonImage2", new Vector3(40f, 60f, 0f));

		Image abilityPanel = UIImage(go, "AbilityPanel", new Vector3(400f, 280f, 0f));
		UIImage(abilityPanel.gameObject, "AbilityGray1", new Vector3(-30f, 0f, 0f));
		UIImage(abilityPanel.gameObject, "InnerAbility1", new Vector3(-30f, 0f, 0f)).type = Image.Type.Filled;
		UIImage(abilityPanel.gameObject, "AbilityGray2", new Vector3(30f, 0f, 0f));
		UIImage(abilityPanel.gameObject, "InnerAbility2", new Vector3(30f, 0f, 0f)).type = Image.Type.Filled;
		UIImage(go, "CollectableImage", new Vector3(300f, 280f, 0f));
		UIImage(go, "LetterGradeImage", new Vector3(0f, 200f, 0f));

		UIImage(go, "Panel");
		UIButton(go, "RestartLevelButton", "", new Vector3(0f, 60f, 0f));
		UIButton(go, "BackToLobbyButton", "", new Vector3(0f, 20f, 0f));
		UIButton(go, "SoundOptionsButton", "", new Vector3(0f, -20f, 0f));
		UIButton(go, "QuitGameButton", "", new Vector3(0f, -60f, 0f));

		Prefab(go);
		return go.GetComponent<Canvas>();
	}

	/// <summary>
	/// The pause menu's sound options: music and SFX sliders with their labels.
	/// </summary>
	public static Canvas SoundOptionsCanvasPrefab()
	{
		GameObject go = UICanvas("SoundOptionsCanvas");
		go.GetComponent<Canvas>().sortingOrder = 15;
		UIText(go, "MusicLabel", "Music", new Vector3(-100f, 40f, 0f));
		UISlider(go, "MusicVolumeSlider", 0f, 1f, new Vector3(50f, 40f, 0f));
		UIText(go, "SoundFXLabel", "Sound FX", new Vector3(-100f, -40f, 0f));
		UISlider(go, "SoundFXVolumeSlider", 0f, 1f, new Vector3(50f, -40f, 0f));
		Prefab(go);
		return go.GetComponent<Canvas>();
	}

	/// <summary>
	/// The canvas shown during a replay: the best time (on the Text under BestTimeImage) and what
	/// the buttons do.
	/// </summary>
	public static Canvas ReplayCanvasPrefab()
	{
		GameObject go = UICanvas("ReplayCanvas");
		go.GetComponent<Canvas>().sortingOrder = 12;
		Image best = UIImage(go, "BestTimeImage", new Vector3(0f, 220f, 0f));
		UIText(best.gameObject, "BestTimeText", "");
		UIText(go, "ReplayText", "REPLAY", new Vector3(0f, 250f, 0f));
		UIText(go, "ReplayHelpText", "Submit: next level   Interact: watch again   Weapon: restart level", new Vector3(0f, -250f, 0f));
		Prefab(go);
		return go.GetComponent<Canvas>();
	}

	// ------------------------------------------------------------------ sprite text (signs)

	/// <summary>
	/// Glyph prefabs for ConvertTextToSprite: a SpriteRenderer with a small placeholder sprite
	/// for each digit, letter and sign it maps.
	/// </summary>
	public class SignFont
	{
		public GameObject[] numbers = new GameObject[10];
		public GameObject[] letters = new GameObject[26];
		public GameObject[] lettersL = new GameObject[26];
		public GameObject exclamation, period, colon, comma, questionMark, dash, plus;
	}

	static GameObject Glyph(string name)
	{
		GameObject go = NewObject("Glyph_" + name);
		Add<SpriteRenderer>(go).sprite = Art("Font/" + name, 0.3f, 0.4f);
		return Prefab(go);
	}

	public static SignFont MakeSignFont()
	{
		SignFont f = new SignFont();
		for (int i = 0; i < 10; i++)
		{
			f.numbers[i] = Glyph(i.ToString());
		}
		for (int i = 0; i < 26; i++)
		{
			f.letters[i] = Glyph(((char)('A' + i)).ToString());
			f.lettersL[i] = Glyph(((char)('a' + i)).ToString() + "_l");
		}
		f.exclamation = Glyph("Exclamation");
		f.period = Glyph("Period");
		f.colon = Glyph("Colon");
		f.comma = Glyph("Comma");
		f.questionMark = Glyph("QuestionMark");
		f.dash = Glyph("Dash");
		f.plus = Glyph("Plus");
		return f;
	}

	public static void SetFont(ConvertTextToSprite sign, SignFont f)
	{
		sign.numbers = f.numbers;
		sign.letters = f.letters;
		sign.lettersL = f.lettersL;
		sign.Exclamation = f.exclamation;
		sign.Period = f.period;
		sign.Colon = f.colon;
		sign.Comma = f.comma;
		sign.QuestionMark = f.questionMark;
		sign.Dash = f.dash;
		sign.Plus = f.plus;
	}

	/// <summary>
	/// A sprite-text prefab (ConvertTextToSprite or a subclass such as TimeForLevel).
	/// </summary>
	public static GameObject SignPrefab<T>(string name, SignFont font) where T : ConvertTextToSprite
	{
		GameObject go = NewObject(name);
		T sign = Add<T>(go);
		sign.text = string.Empty;
		SetFont(sign, font);
		return Prefab(go);
	}

	// ------------------------------------------------------------------ effect prefabs

	/// <summary>
	/// A one-off effect (blood, splash, dust, impact...): sprite, sound and particles.
	/// </summary>
	public static GameObject EffectPrefab(string name)
	{
		GameObject go = NewObject(name);
		Add<SpriteRenderer>(go).sprite = Art("Effects/" + name);
		AddSound(go);
		Add<ParticleSystem>(NewChild(go, "Particles"));
		return Prefab(go);
	}

	/// <summary>
	/// A kunai stuck in a wall (WeaponManager's wallWeapon).
	/// </summary>
	public static GameObject WallWeaponPrefab()
	{
		GameObject go = NewObject("WallWeapon");
		go.tag = "WallWep";
		go.layer = LayerWeapon;
		Add<SpriteRenderer>(go);
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = new Vector2(0.5f, 0.15f);
		box.isTrigger = true;
		AddSound(go);
		Add<ParticleSystem>(NewChild(go, "Particles"));
		WallWeapon w = Add<WallWeapon>(go);
		w.kunai1 = Art("Weapons/Kunai1");
		w.kunai2 = Art("Weapons/Kunai2");
		w.kunai3 = Art("Weapons/Kunai3");
		w.woodAudioClip = Sound("SFX/WoodHit");
		w.dirtAudioClip = Sound("SFX/DirtHit");
		return Prefab(go);
	}
}
