using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Shared by the secret tests: secret objects built into the example's layouts as a scene holds
/// them (inactive, fields set as Unity serializes them, strings and arrays empty rather than
/// null, then woken), and what the save and the console show.
/// </summary>
public abstract class SecretSceneTests : GameTest
{
	protected GameSavedData.SAVED_LEVEL SavedLevel(string name)
	{
		GameSavedData data = ReadSave();
		return data.greenLevels.Concat(data.purpleLevels).Concat(data.blackLevels).First(l => l.levelName == name);
	}

	protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

	protected static string[] Console()
	{
		return UnityEngine.Object.FindObjectOfType<ConsoleController>().texts.Select(t => t.text).ToArray();
	}

	// A secret zone 2 units tall on the ground at x, still asleep: set its fields, then activate it.
	protected static SecretColliderController Zone(string name, float x)
	{
		GameObject go = Scenes.TriggerBox(name, new Vector2(x, Scenes.GroundTop + 1f), new Vector2(1f, 2f));
		SecretColliderController z = Scenes.Add<SecretColliderController>(go);
		z.stringValue = z.delayedText = z.deathString = z.secretDemoText = string.Empty;
		z.activateControllers = z.deactivateControllers = new ActivateeController[0];
		z.enableOtherSecrets = z.disableOtherSecrets = new SecretColliderController[0];
		z.destroyGameObject = new GameObject[0];
		return z;
	}

	protected static ActivateeController Activatee(string name, bool active)
	{
		GameObject go = Scenes.NewObject(name);
		Scenes.Add<ActivateeController>(go).active = active;
		return Scenes.Activate(go).GetComponent<ActivateeController>();
	}

	// A console script (SecretWriteToConsoleIntervals) with its activatee, a line every `every` s.
	protected static SecretWriteToConsoleIntervals ConsoleScript(string name, bool on, float every, params string[] lines)
	{
		GameObject go = Scenes.NewObject(name);
		Scenes.Add<ActivateeController>(go).active = on;
		SecretWriteToConsoleIntervals script = Scenes.Add<SecretWriteToConsoleIntervals>(go);
		script.stringsToWrite = lines;
		script.Actionlabels = lines.Select(l => "").ToArray();
		script.durationsToWait = lines.Select(l => every).ToArray();
		return script;
	}

	// A pad (NinjaChangeController) turning the ninja into the given type, still asleep.
	protected static GameObject NinjaChangePad(float x, GameModeManager.NINJA_TYPE type)
	{
		GameObject go = Scenes.TriggerBox("NinjaChangePad", new Vector2(x, 0.5f), new Vector2(0.8f, 1f));
		Scenes.Add<SpriteRenderer>(go);
		Scenes.Add<Animator>(go);
		Scenes.Add<ParticleSystem>(Scenes.NewChild(go, "Particles"));
		Scenes.Add<NinjaChangeController>(go).typeToChangeTo = type;
		return go;
	}
}

/// <summary>
/// Secret zones, the crash secret, the ninja switch unlock and the timed console scripts.
/// </summary>
public class SecretsTests : SecretSceneTests
{
	[Fact]
	public void SecretZoneFiresOnceAndDoesWhatItsFieldsSay()
	{
		NewRun("Level2G");
		ActivateeController door = Activatee("SecretDoor", false);
		ActivateeController light = Activatee("SecretLight", true);
		// A, on the way, teleports the ninja ahead into B, which only A enables; D, between them,
		// is disabled by A, so walking back through D and A shows nothing more.
		SecretColliderController a = Zone("ZoneA", 2f);
		SecretColliderController b = Zone("ZoneB", 6f);
		SecretColliderController d = Zone("ZoneD", 4f);
		b.isEnabled = false;
		b.stringValue = "Back again.";
		d.stringValue = "Never shown.";
		a.stringValue = "You found me.";
		a.delayedText = "Now go back.";
		a.delayedTextTime = 1f;
		a.activateControllers = new[] { door };
		a.deactivateControllers = new[] { light };
		a.enableOtherSecrets = new[] { b };
		a.disableOtherSecrets = new[] { d };
		a.teleportPlayer = true;
		a.teleportDelay = 0.5f;
		a.teleportLocation = new Vector2(6f, 0.5f);
		a.reversePlayerControlls = true;
		a.switchNinjaType = SecretColliderController.SWITCH_TO_NINJA.PURPLE;
		// A starts fading him out slowly; B, reached before that ends, fades him back in.
		a.setPlayersAlpha = 0f;
		a.lerpSpeedAlpha = 2f;
		b.setPlayersAlpha = 1f;
		b.lerpSpeedAlpha = 10f;
		foreach (SecretColliderController z in new[] { a, b, d })
		{
			Scenes.Activate(z.gameObject);
		}

		Player ninja = Ninja();
		Engine.Step(30);
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Console()[0] != "", 120);
		Assert.True(door.isActive());
		Assert.False(light.isActive());
		Assert.Equal(GameModeManager.NINJA_TYPE.PURPLE_NINJA, ninja.currentNinjaType);
		Assert.Equal("ERROR", TextAt("TimeText"));

		// Teleported, the camera with him, into B.
		StepUntil(() => ninja.transform.position.x > 5f, 40);
		Engine.Step();
		Assert.InRange(Camera.main.transform.position.x, 4.5f, 6.5f);

		// Still holding right, the reversed ninja runs left, back through D and A.
		Engine.Step(60);
		Assert.InRange(ninja.transform.position.x, -4f, 1f);
		Assert.Equal(new[] { "You found me.", "Back again.", "Now go back.", "" }, Console());
		Assert.Equal(1f, ninja.GetComponent<SpriteRenderer>().color.a);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SecretLoseIsForcedAndKeepsTheCheckpointThenSecretWinSavesError()
	{
		NewRun("Level3G");
		int attempts = SpawnManagerLevel.getAttemptCount("Level3G");
		SecretColliderController lose = Zone("LoseZone", 2f);
		lose.killPlayer = true;
		lose.makesPlayerLose = true;
		lose.deathString = "Told you so.";
		lose.changeSpawnPoint = true;
		lose.changedSpawnPoint = new Vector3(-2f, 0.5f, 0f);
		Scenes.Activate(lose.gameObject);
		GameManager first = GameManager.Instance;
		Engine.Step(30);
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Console()[0] == "Told you so.", 120);
		Input.SetAxis("Horizontal", 0f);

		// The level reloads with the ninja at the checkpoint; no attempt is counted.
		StepUntil(() => GameManager.Instance != first, 300);
		Engine.Step(2);
		Assert.Equal("Level3G", Scene);
		Assert.Equal(-2f, Ninja().transform.position.x, 2);
		Assert.Equal(1, GameModeManager.forcedToLoseSecret);
		Assert.Equal(attempts, SpawnManagerLevel.getAttemptCount("Level3G"));

		SecretColliderController win = Zone("WinZone", 0f);
		win.makesPlayerWin = true;
		Scenes.Activate(win.gameObject);
		Engine.Step(30);
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Scene == "Level4G", 400);
		GameSavedData.SAVED_LEVEL saved = SavedLevel("Level3G");
		Assert.Equal("ERROR", saved.timeCompleted);
		Assert.True(saved.secretCompleted);
		Assert.Equal("--.--", saved.getBestTime());

		// A secret win of a level already won on time keeps its best time.
		GameSavedManager.Instance.CompletedLevel("Level4G", "20.00", false, 1);
		win = Zone("WinZone", 2f);
		win.makesPlayerWin = true;
		Scenes.Activate(win.gameObject);
		StepUntil(() => Scene == "Level5G", 400);
		Assert.Equal("20.00", SavedLevel("Level4G").timeCompleted);
		Assert.True(SavedLevel("Level4G").secretCompleted);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CrashSecretSavesTheLevelAndTheNextStartRecovers()
	{
		NewRun("Level5G");
		SecretColliderController crash = Zone("CrashZone", 2f);
		crash.crashGame = true;
		crash.delayWinLose = 0.5f;
		Scenes.Activate(crash.gameObject);
		Engine.Step(30);
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Scene == Scenes.CrashGameScene, 300);
		Input.SetAxis("Horizontal", 0f);
		Assert.True(ReadSave().gameCrashed);
		Assert.Equal("ERROR", SavedLevel("Level5G").timeCompleted);
		Assert.True(SavedLevel("Level5G").secretCompleted);
		Assert.Empty(Engine.Exceptions);

		// The game starts again on the saved data: the next level writes the recovery lines.
		NewRun("Level6G");
		Engine.Step(300);
		Assert.False(GameSavedManager.Instance.getGameSavedData().gameCrashed);
		Assert.Equal(new[] { "Wow! That was a close one.", "Uhh.. level complete. Yay!", "", "" }, Console());
		Assert.Empty(Engine.Exceptions);
	}

	// The pickup that unlocks the ninja switch, 4 units under x on the ninja's way; it rises to him.
	static SecretNinjaChangerController NinjaChanger(float x)
	{
		GameObject go = Scenes.NewObject("SecretNinjaChanger", new Vector3(x, Scenes.SpawnPosition.y - 4f, 0f));
		CircleCollider2D circle = Scenes.Add<CircleCollider2D>(go);
		circle.radius = 0.5f;
		circle.isTrigger = true;
		Scenes.Add<SpriteRenderer>(go);
		Scenes.AddSound(go);
		Scenes.Add<RotateController>(go);
		GameObject star = Scenes.NewChild(go, "Star", new Vector3(0f, 0.5f, 0f));
		Scenes.Add<SpriteRenderer>(star);
		Scenes.Add<Animator>(star);
		Scenes.Add<ParticleSystem>(Scenes.NewChild(star, "Particles"));
		SecretNinjaChangerController changer = Scenes.Add<SecretNinjaChangerController>(go);
		changer.stars = new[] { star.transform };
		changer.lerpUpSpeed = 3f;
		changer.lerpSpeedScale = 3f;
		Scenes.Activate(go);
		return changer;
	}

	[Fact]
	public void NinjaChangerUnlocksTheSwitch()
	{
		NewRun("LevelBOSSB");
		SecretNinjaChangerController changer = NinjaChanger(2f);
		Engine.Step(150);
		Assert.Equal(Scenes.SpawnPosition.y, changer.transform.position.y, 2);

		// Touched, it cycles the ninja's colours, then Level1G loads.
		Player ninja = Ninja();
		Input.SetAxis("Horizontal", 1f);
		int changes = 0;
		GameModeManager.NINJA_TYPE last = ninja.currentNinjaType;
		StepUntil(() =>
		{
			if (ninja != null && ninja.currentNinjaType != last)
			{
				changes++;
				last = ninja.currentNinjaType;
			}
			return Scene == "Level1G";
		}, 600);
		Input.SetAxis("Horizontal", 0f);
		Assert.Equal(12, changes);
		Assert.True(ReadSave().switchNinjaTypeUnlocked);
		Assert.Equal("ERROR", SavedLevel("LevelBOSSB").timeCompleted);

		// The black ninja and the explanation lines; Interact switches him, a pad changes him.
		ninja = Ninja();
		Scenes.Activate(NinjaChangePad(4f, GameModeManager.NINJA_TYPE.PURPLE_NINJA));
		Engine.Step(500);
		Assert.Equal(GameModeManager.NINJA_TYPE.BLACK_NINJA, ninja.currentNinjaType);
		Assert.Equal("Uhmm.. you weren't suppose to get that..", Console()[0]);
		Assert.Equal("All you have to do is press the interact button..", Console()[2]);
		Input.SetButton("Interact", true);
		Engine.Step(2);
		Input.SetButton("Interact", false);
		Engine.Step(2);
		Assert.Equal(GameModeManager.NINJA_TYPE.GREEN_NINJA, ninja.currentNinjaType);
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => ninja.currentNinjaType == GameModeManager.NINJA_TYPE.PURPLE_NINJA, 60);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TimedConsoleLinesWaitForTheirActivateeAndPongEndsInTheSecretScene()
	{
		NewRun("Level7G");
		SecretWriteToConsoleIntervals lines = ConsoleScript("SecretScript", false, 1f, "Hello?", "Is this thing on?");
		lines.durationsToWait[1] = 2f;
		Scenes.Activate(lines.gameObject);
		// The zone switches the script on; clearing the console (much) later, it leaves the timer.
		SecretColliderController zone = Zone("ScriptZone", 4f);
		zone.activateControllers = new[] { lines.GetComponent<ActivateeController>() };
		zone.clearConsole = true;
		zone.clearConsoleWait = 60f;
		Scenes.Activate(zone.gameObject);
		Func<string> time = () => TextAt("TimeText");

		Engine.Step(120);
		Assert.Equal(new[] { "", "", "", "" }, Console());
		Assert.NotEqual("ERROR", time());
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => lines.GetComponent<ActivateeController>().isActive(), 60);
		Input.SetAxis("Horizontal", 0f);
		Engine.Step(45);
		Assert.Equal("", Console()[0]);
		Engine.Step(30);
		Assert.StartsWith("H", Console()[0]);
		Assert.Equal("ERROR", time());
		Engine.Step(150);
		Assert.Equal(new[] { "Hello?", "Is this thing on?", "", "" }, Console());
		Assert.Empty(Engine.Exceptions);

		// Pong: a ball more on the third line, five more after the fourth, then SecretEndScene.
		Scenes.Start(SavePath, Scenes.Pong);
		Func<int> balls = () => UnityEngine.Object.FindObjectsOfType<Ball>().Length;
		Assert.Equal(1, balls());
		// A paddle moving away from the ball turns at once: it eases toward the ball from rest.
		Rigidbody2D left = GameObject.Find("LeftPaddle").GetComponent<Rigidbody2D>();
		Rigidbody2D right = GameObject.Find("RightPaddle").GetComponent<Rigidbody2D>();
		left.transform.position = new Vector3(-8f, -2f, 0f);
		left.velocity = Vector2.down * 20f;
		right.transform.position = new Vector3(8f, 2f, 0f);
		right.velocity = Vector2.up * 20f;
		Engine.Step(3);
		Assert.True(left.velocity.y > 0f && right.velocity.y < 0f);
		StepUntil(() => balls() > 1, 700);
		Assert.Equal(2, balls());
		Assert.StartsWith("H", Console()[2]);
		StepUntil(() => balls() == 7, 600);
		Assert.Equal(new[] { "Here, have another ball.", "And some more!" }, Console().Skip(2));
		StepUntil(() => Scene == Scenes.SecretEndScene, 600);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AGhostOfAnAttemptThatRecordedNoFrameLeavesTheReplayQuietly()
	{
		// A secret zone over the spawn ends the first attempt's ghost before it records a frame.
		NewRun("Level2G");
		Scenes.Activate(Zone("SpawnZone", 0f).gameObject);
		Engine.Step(3);
		Input.SetAxis("Horizontal", -1f);
		Player p = StepUntilReload(Ninja());

		// The next attempt wins; its replay drops the empty ghost.
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => GameManager.Instance.levelCompleted, 200);
		Input.SetAxis("Horizontal", 0f);
		p = StepUntilReload(p);
		Assert.True(ReplayManager.Instance.isReplayMode);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ShadowPlayer>());
		Assert.Empty(Engine.Exceptions);
	}
}
