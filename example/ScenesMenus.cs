using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Layouts of the menu scenes, the intro, the boss title scenes, Pong and the scenes whose
/// scripts are not part of the game code (they hold only the common objects).
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// _StartMenu: the main menu (StartGameC) with Play, Options, Stats, Credits and Quit.
	/// </summary>
	public static void BuildStartMenu()
	{
		BuildCamera(Vector3.zero);
		BuildMenuGameManager();

		GameObject canvas = UICanvas("MainMenuCanvas");
		StartGameC menu = Add<StartGameC>(canvas);
		menu.PlayButton = UIButton(canvas, "PlayButton", "Play", new Vector3(0f, 80f, 0f));
		menu.OptionsButton = UIButton(canvas, "OptionsButton", "Options", new Vector3(0f, 40f, 0f));
		menu.StatsButton = UIButton(canvas, "StatsButton", "Stats", new Vector3(0f, 0f, 0f));
		menu.CreditsButton = UIButton(canvas, "CreditsButton", "Credits", new Vector3(0f, -40f, 0f));
		menu.QuitGameButton = UIButton(canvas, "QuitGameButton", "Quit", new Vector3(0f, -80f, 0f));
		Activate(canvas);

		BuildCommon(PersistantManager.MUSIC_TYPES.LOBBY);
	}

	/// <summary>
	/// OptionsMenu (OptionsMenuManager): music, SFX and game speed sliders, replays on/off, watch
	/// the intro, delete the save (with a Yes/No GameMenu), Back.
	/// </summary>
	public static void BuildOptionsMenu()
	{
		BuildCamera(Vector3.zero);
		BuildMenuGameManager();

		GameObject tester = NewObject("AudioSFXTester");
		AddSound(tester);
		Prefab(tester);
		GameMenu dialog = GameMenuPrefab();

		GameObject canvas = UICanvas("OptionsCanvas");
		OptionsMenuManager options = Add<OptionsMenuManager>(canvas);
		UIText(canvas, "MusicLabel", "Music Volume", new Vector3(-150f, 160f, 0f));
		options.musicVolumeSlider = UISlider(canvas, "MusicVolumeSlider", 0f, 1f, new Vector3(50f, 160f, 0f));
		UIText(canvas, "SoundFXLabel", "Sound FX Volume", new Vector3(-150f, 120f, 0f));
		options.soundFXSlider = UISlider(canvas, "SoundFXSlider", 0f, 1f, new Vector3(50f, 120f, 0f));
		UIText(canvas, "GameSpeedLabel", "Game Speed", new Vector3(-150f, 80f, 0f));
		Slider speed = UISlider(canvas, "GameSpeedSlider", 50f, 150f, new Vector3(50f, 80f, 0f));
		speed.wholeNumbers = true;
		options.gameSpeedSlider = speed;
		options.gameSpeedNumText = UIText(canvas, "GameSpeedNumText", "", new Vector3(200f, 80f, 0f));
		options.replayButton = UIButton(canvas, "ReplayButton", "", new Vector3(0f, 40f, 0f));
		options.replayButtonText = options.replayButton.GetComponentInChildren<Text>(true);
		options.introButton = UIButton(canvas, "IntroButton", "Watch Intro", new Vector3(0f, 0f, 0f));
		options.deleteSavedFileButton = UIButton(canvas, "DeleteSaveButton", "Delete Saved Game", new Vector3(0f, -40f, 0f));
		options.backButton = UIButton(canvas, "BackButton", "Back", new Vector3(0f, -80f, 0f));
		options.AudioSFXTester = tester;
		options.gameMenu = dialog;
		Activate(canvas);

		BuildCommon(PersistantManager.MUSIC_TYPES.LOBBY);
	}

	/// <summary>
	/// StatsMenu (StatsMenuManager): the totals of the save and, per level picked in the
	/// dropdown, its times, attempts, collectable and secret.
	/// </summary>
	public static void BuildStatsMenu()
	{
		BuildCamera(Vector3.zero);
		BuildMenuGameManager();

		GameObject canvas = UICanvas("StatsCanvas");
		StatsMenuManager stats = Add<StatsMenuManager>(canvas);
		float y = 240f;
		stats.LevelsCompletedText = StatLine(canvas, "LevelsCompleted", ref y);
		stats.SecretsCompletedText = StatLine(canvas, "SecretsCompleted", ref y);
		stats.CollectablesFoundText = StatLine(canvas, "CollectablesFound", ref y);
		stats.DeathCountText = StatLine(canvas, "DeathCount", ref y);
		stats.DeathByExplosionText = StatLine(canvas, "DeathByExplosion", ref y);
		stats.EnemiesKilledText = StatLine(canvas, "EnemiesKilled", ref y);
		stats.EnemiesKilledByYouText = StatLine(canvas, "EnemiesKilledByYou", ref y);
		stats.TotalShortestTimeText = StatLine(canvas, "TotalShortestTime", ref y);

		GameObject dropGO = NewChild(canvas, "LevelDropDown", new Vector3(0f, y, 0f));
		Dropdown drop = Add<Dropdown>(dropGO);
		drop.captionText = UIText(dropGO, "Text", "");
		stats.levelDropDown = drop;
		y -= 30f;

		stats.TimeCompletedText = StatLine(canvas, "TimeCompleted", ref y);
		stats.TimeCompletedWithCollectableText = StatLine(canvas, "TimeCompletedWithCollectable", ref y);
		stats.AttemptCountText = StatLine(canvas, "AttemptCount", ref y);
		stats.SecretFoundText = StatLine(canvas, "SecretFound", ref y);
		stats.CollectableFoundText = StatLine(canvas, "CollectableFound", ref y);
		stats.backButton = UIButton(canvas, "BackButton", "Back", new Vector3(0f, y - 20f, 0f));
		Activate(canvas);

		BuildCommon(PersistantManager.MUSIC_TYPES.LOBBY);
	}

	// A value Text named <name>Text one line below the previous one.
	static Text StatLine(GameObject canvas, string name, ref float y)
	{
		Text t = UIText(canvas, name + "Text", "", new Vector3(100f, y, 0f));
		y -= 30f;
		return t;
	}

	/// <summary>
	/// IntroScene (IntroSceneManager): the story lines, the three ninjas and the scroll (faded by
	/// SpriteColorAlphaChanger), and the typed warning text.
	/// </summary>
	public static void BuildIntroScene()
	{
		BuildCamera(Vector3.zero);
		BuildMenuGameManager();

		SpriteColorAlphaChanger scroll = IntroSprite("Scroll", new Vector3(0f, 1f, 0f), true);
		SpriteColorAlphaChanger evil = IntroSprite("EvilNinja", new Vector3(0f, 2f, 0f), false);
		SpriteColorAlphaChanger black = IntroSprite("BNinjaTiedUp", new Vector3(-3f, 0f, 0f), false);
		SpriteColorAlphaChanger purple = IntroSprite("PNinjaTiedUp", new Vector3(3f, 0f, 0f), false);

		GameObject canvas = UICanvas("IntroCanvas");
		AddSound(canvas);
		UIText(canvas, "MainText", "", new Vector3(0f, -200f, 0f));
		UIText(canvas, "WarningText", "WARNING: the levels ahead are hard and you will die a lot. Every death and every second is counted.", new Vector3(0f, 0f, 0f));
		IntroSceneManager intro = Add<IntroSceneManager>(canvas);
		intro.stringsToWrite = new string[] {
			"Long ago three ninja clans kept the peace: green, purple and black.",
			"One night an evil ninja took the purple and the black ninja prisoner.",
			"Only the green ninja got away.",
			"The evil ninja left a scroll behind...",
			"...showing the way through his levels to the prisoners.",
			"Thirty levels and three bosses stand between you and your friends.",
			"Before you go:",
			"Good luck, ninja.",
		};
		intro.actionsToDo = new string[] {
			"", "show ninjas", "hide ninjas", "show scroll", "open scroll", "", "pause music, type warning", "hide warning",
		};
		intro.durationsToWait = new float[] { 2f, 4f, 4f, 4f, 4f, 4f, 4f, 6f };
		intro.evilLaugh = Sound("SFX/EvilLaugh");
		intro.scrollClip = Sound("SFX/Scroll");
		intro.keyboardTypingClip = Sound("SFX/KeyboardLoop");
		intro.Scroll = scroll;
		intro.EvilNinja = evil;
		intro.BNinjaTiedUp = black;
		intro.PNinjaTiedup = purple;
		Activate(canvas);

		BuildCommon(PersistantManager.MUSIC_TYPES.INTRO);
	}

	// A see-through sprite the intro fades in and out.
	static SpriteColorAlphaChanger IntroSprite(string name, Vector3 position, bool animated)
	{
		GameObject go = NewObject(name, position);
		SpriteRenderer sr = Add<SpriteRenderer>(go);
		sr.sprite = Art("Intro/" + name);
		sr.color = new Color(1f, 1f, 1f, 0f);
		if (animated)
		{
			Add<Animator>(go).runtimeAnimatorController = AnimController("Intro/" + name);
		}
		SpriteColorAlphaChanger changer = Add<SpriteColorAlphaChanger>(go);
		Activate(go);
		return changer;
	}

	static readonly string[] bossTitleNames = { "Heli-Chopper", "Mech Suit", "Evil Ninja" };

	/// <summary>
	/// BossScene1..3 (BossTitleScene): the boss name types out, then the boss level loads.
	/// </summary>
	public static void BuildBossTitle(int world)
	{
		BuildCamera(Vector3.zero);
		BuildMenuGameManager();

		GameObject canvas = UICanvas("BossTitleCanvas");
		AddSound(canvas);
		UIText(canvas, "Title", "");
		BossTitleScene title = Add<BossTitleScene>(canvas);
		title.nextSceneName = BossLevels[world];
		title.stringToWrite = bossTitleNames[world];
		title.introClip = Sound("SFX/BossIntro");
		Activate(canvas);

		BuildCommon(BossMusic(world));
	}

	/// <summary>
	/// Pong: two PongAI paddles chasing the ball between two walls, and the PongSecretManager
	/// whose console lines (SecretWriteToConsoleIntervals, switched on by its ActivateeController)
	/// add balls and then load SecretEndScene.
	/// </summary>
	public static void BuildPong()
	{
		BuildCamera(Vector3.zero);
		BuildMenuGameManager();

		Block("TopWall", new Vector2(0f, 5.5f), new Vector2(20f, 1f));
		Block("BottomWall", new Vector2(0f, -5.5f), new Vector2(20f, 1f));

		GameObject ballPrefab = Prefab(PongBall(Vector3.zero));
		Ball ball = Activate(PongBall(Vector3.zero)).GetComponent<Ball>();
		PongPaddle("LeftPaddle", new Vector3(-8f, 0f, 0f), ball);
		PongPaddle("RightPaddle", new Vector3(8f, 0f, 0f), ball);

		GameObject secret = NewObject("PongSecretManager");
		Add<ActivateeController>(secret).active = true;
		SecretWriteToConsoleIntervals lines = Add<SecretWriteToConsoleIntervals>(secret);
		lines.stringsToWrite = new string[] {
			"Where did the ninja go?",
			"You broke my game so badly it turned into pong.",
			"Here, have another ball.",
			"And some more!",
			"Okay, that's enough. Let's get you out of here.",
		};
		lines.Actionlabels = new string[] { "", "", "second ball", "more balls", "load SecretEndScene" };
		lines.durationsToWait = new float[] { 3f, 4f, 4f, 4f, 8f };
		PongSecretManager pong = Add<PongSecretManager>(secret);
		pong.ball = ballPrefab;
		pong.ballSpawnPoint = new Vector3(0f, 2f, 0f);
		Activate(secret);

		BuildCommon(PersistantManager.MUSIC_TYPES.SMB);
	}

	// An inactive pong ball: trigger circle, body without gravity, Ball.
	static GameObject PongBall(Vector3 position)
	{
		GameObject go = NewObject("Ball", position);
		Add<SpriteRenderer>(go).sprite = Art("Pong/Ball", 0.3f, 0.3f);
		CircleCollider2D circle = Add<CircleCollider2D>(go);
		circle.radius = 0.15f;
		circle.isTrigger = true;
		Rigidbody2D body = Add<Rigidbody2D>(go);
		body.gravityScale = 0f;
		Add<Ball>(go);
		return go;
	}

	static GameObject PongPaddle(string name, Vector3 position, Ball ball)
	{
		GameObject go = NewObject(name, position);
		Add<SpriteRenderer>(go).sprite = Art("Pong/Paddle", 0.3f, 2f);
		Add<BoxCollider2D>(go).size = new Vector2(0.3f, 2f);
		Rigidbody2D body = Add<Rigidbody2D>(go);
		body.gravityScale = 0f;
		PongAI ai = Add<PongAI>(go);
		ai.theBall = ball;
		return Activate(go);
	}

	/// <summary>
	/// A scene whose own scripts are not part of the game code (CreditsMenu, CrashGameScene): only
	/// the objects every scene holds.
	/// </summary>
	public static void BuildEmptyScene(PersistantManager.MUSIC_TYPES music)
	{
		BuildCamera(Vector3.zero);
		BuildMenuGameManager();
		BuildCommon(music);
	}
}
