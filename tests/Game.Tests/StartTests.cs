using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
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

		// The intro plays all its lines (33 s), then the lobby loads.
		StepUntilScene("ZLevelGLobby", 2400);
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
/// What the flow tests share: starting a scene, a save filled in first, and input given as a
/// player would.
/// </summary>
public abstract class FlowTest : GameTest
{
	// A new run of the game in scene; its objects have started when this returns.
	protected void Start(string scene)
	{
		NewRun(scene);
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
