using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start: from the main menu on a fresh save, through the intro to the first lobby and
/// through its first door into Level1G.
/// </summary>
public class StartTests : FlowTest
{
	[Fact]
	public void PlayGoesThroughTheIntroToTheLobbyAndTheFirstDoorLoadsLevel1G()
	{
		Start(Scenes.StartMenu);
		Engine.Step(40);
		Click("PlayButton");
		StepUntilScene(Scenes.IntroScene, 200);

		Press("Submit");
		StepUntilScene("ZLevelGLobby", 200);
		Engine.Step(2);
		Assert.Equal(Scenes.SpawnPosition, Ninja().transform.position);

		WalkRightTo(Scenes.DoorX(1) - 0.5f);
		Engine.Step(30);
		Press("Interact");
		StepUntilScene("Level1G", 300);
		Assert.Empty(Engine.Exceptions);
	}
}

/// <summary>
/// What the flow tests share: a fresh save folder (deleted afterwards), the game statics reset,
/// and input given as a player would.
/// </summary>
public abstract class FlowTest : IDisposable
{
	readonly string root = Path.Combine(Path.GetTempPath(), "flow-" + Guid.NewGuid().ToString("N"));

	// Application.persistentDataPath; the save file is this plus ".dat", inside root.
	protected string SavePath { get { return Path.Combine(root, "data"); } }

	protected FlowTest()
	{
		Directory.CreateDirectory(root);
		GameModeManager.resetGoingToNewLevel();
		GameModeManager.resetSpawnpointChanged();
		GameModeManager.resetSecretStuffOnWin();
		// A new save takes the settings these hold (GameSavedManager.SaveMiscVariables).
		GameModeManager.MUSIC_VOLUME = 0.5f;
		GameModeManager.SFX_VOLUME = 0.5f;
		GameModeManager.GAME_SPEED = 1.15f;
		GameModeManager.SHOW_REPLAY = true;
		GameModeManager.INTRO_LAUNCHED_FROM_OPTIONS = false;
		GameModeManager.JUST_UNLOCKED_NINJA_SWITCHER = false;
		GameModeManager.currentKnifeType = GameModeManager.KNIFE_TYPE.KNIFE1;
		GameModeManager.currentKnifeTrail = GameModeManager.KNIFE_TRAIL_COLOR.WHITE;
		GameModeManager.KNIFE_SPIN = false;
		WorkbenchCanvasManager.workBenchMode = false;
		SpawnManagerLevel.resetDeathCount();
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(root, true);
	}

	// Loads the scene on a fresh engine; its objects have started when this returns.
	protected void Start(string scene)
	{
		Scenes.Start(SavePath, scene);
		Engine.Step();
	}

	/// <summary>
	/// Starts the game once to let fill change the save, writes it, then starts again at scene
	/// (the save is read back from the file).
	/// </summary>
	protected void StartWithSave(Action<GameSavedManager> fill, string scene)
	{
		Start(Scenes.StartMenu);
		fill(GameSavedManager.Instance);
		GameSavedManager.Instance.SaveDataToFile();
		Engine.Step(2);
		Start(scene);
	}

	protected static void Click(string name)
	{
		Button b = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.gameObject.name == name && x.interactable);
		Assert.True(b != null, "no clickable " + name);
		b.onClick.Invoke();
	}

	protected static void Press(string button)
	{
		Input.SetButton(button, true);
		Engine.Step();
		Input.SetButton(button, false);
		Engine.Step();
	}

	protected static void StepUntil(Func<bool> done, int maxFrames, string what)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			Engine.Step();
		}
		Assert.True(done(), what + " (scene " + SceneManager.GetActiveScene().name + ")");
	}

	protected static void StepUntilScene(string scene, int maxFrames)
	{
		StepUntil(() => SceneManager.GetActiveScene().name == scene, maxFrames, "scene " + scene);
		// The new scene's objects start.
		Engine.Step();
	}

	protected static Player Ninja()
	{
		return UnityEngine.Object.FindObjectOfType<Player>();
	}

	protected static void WalkRightTo(float x)
	{
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Ninja().transform.position.x >= x, 600, "ninja walks to " + x);
		Input.SetAxis("Horizontal", 0f);
	}

	protected static void WalkLeftTo(float x)
	{
		Input.SetAxis("Horizontal", -1f);
		StepUntil(() => Ninja().transform.position.x <= x, 600, "ninja walks to " + x);
		Input.SetAxis("Horizontal", 0f);
	}

	// The text shown by an active Text object of that name ("" when none shows any).
	protected static string TextOf(string name)
	{
		Text t = UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(x => x.gameObject.name == name && !string.IsNullOrEmpty(x.text));
		return t == null ? "" : t.text;
	}

	// The label of the button of that name.
	protected static string LabelOf(string button)
	{
		Button b = UnityEngine.Object.FindObjectsOfType<Button>().First(x => x.gameObject.name == button);
		return b.GetComponentInChildren<Text>().text;
	}

	// The save file as written, read by a fresh GameSavedManager on the next start.
	protected GameSavedData SavedFile()
	{
		Start(Scenes.StartMenu);
		return GameSavedManager.Instance.getGameSavedData();
	}
}
