using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The save file's version check, lobby spawns, checkpoints and the boss rule.
/// </summary>
public class ProgressTests : GameTest
{
	// Runs right to the WinPoint until the level is won.
	static void WinLevel()
	{
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => GameManager.Instance.levelCompleted, 120);
		Input.SetAxis("Horizontal", 0f);
	}

	static string[] SignTexts(string door)
	{
		return Array.ConvertAll(GameObject.Find(door).GetComponentsInChildren<ConvertTextToSprite>(), s => s.text);
	}

	[Fact]
	public void ACorruptOrOldVersionSaveIsReplacedByAFreshOne()
	{
		File.WriteAllText(SaveFile, "not a save file");
		NewRun(Scenes.StartMenu);
		Engine.Step();
		GameSavedData fresh = ReadSave();
		Assert.Equal(GameModeManager.CFG_VERSION, fresh.cfgVersion);
		Assert.Equal(GameSavedManager.LAST_LVL_COMPLETED_NONE, fresh.lastLevelCompleted);

		// A save with progress written by an older version of the file layout.
		GameSavedManager.Instance.CompletedLevel("Level2G", "9.00", true, 3);
		GameSavedManager.Instance.getGameSavedData().cfgVersion = GameModeManager.CFG_VERSION - 1;
		GameSavedManager.Instance.SaveDataToFile();
		Engine.Step(2);
		Assert.Equal("Level2G", ReadSave().lastLevelCompleted);

		NewRun(Scenes.StartMenu);
		Engine.Step();
		GameSavedData replaced = ReadSave();
		Assert.Equal(GameModeManager.CFG_VERSION, replaced.cfgVersion);
		Assert.Equal(GameSavedManager.LAST_LVL_COMPLETED_NONE, replaced.lastLevelCompleted);
		Assert.False(GameSavedManager.Instance.getLevelInfo("Level2G").levelCompleted());
		Assert.Equal(0, GameSavedManager.Instance.getCollectableCurrency());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheLobbyPlacesTheNinjaAtTheRightDoorAndALevelRespawnsAtItsCheckpoint()
	{
		NewRun(Scenes.StartMenu);
		GameSavedManager.Instance.setWatchedIntro();
		GameSavedManager.Instance.CompletedLevel("Level3G", "12.00", false, 1);

		// Continue (it puts the ninja at the Level3G door), walk to the fifth door and go in.
		Engine.Step(40);
		Click("PlayButton");
		StepUntilScene("ZLevelGLobby", 150);
		WalkRightTo(Scenes.DoorX(5) - 0.3f);
		Engine.Step(20);
		Press("Interact");
		StepUntilScene("Level5G", 400);

		// A secret zone right of the spawn sets a checkpoint; a death on the spike reloads the
		// level with the ninja there.
		Vector3 checkpoint = new Vector3(6f, 0.5f, 0f);
		GameObject zone = Scenes.TriggerBox("CheckpointZone", new Vector2(2f, 1f), new Vector2(1f, 2f));
		SecretColliderController secret = Scenes.Add<SecretColliderController>(zone);
		secret.stringValue = "Checkpoint.";
		secret.deathString = string.Empty;
		secret.clearConsole = true;
		secret.changeSpawnPoint = true;
		secret.changedSpawnPoint = checkpoint;
		Scenes.Activate(zone);
		WalkRightTo(3f);
		Input.SetAxis("Horizontal", -1f);
		StepUntil(() => GameObject.Find("CheckpointZone") == null, 400);
		Input.SetAxis("Horizontal", 0f);
		StepUntil(() => GameObject.Find("Player") != null, 10);
		Engine.Step();
		Assert.Equal("Level5G", SceneManager.GetActiveScene().name);
		Assert.Equal(checkpoint, Ninja().transform.position);

		// Exit to Lobby from the pause menu: at the door of the level just left, not Continue's.
		Press("Cancel");
		Click("BackToLobbyButton");
		StepUntilScene("ZLevelGLobby", 300);
		Assert.Equal(Scenes.DoorX(5), Ninja().transform.position.x, 2);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheBossOpensAfterNineLevelsOfTheNinjasWorldAndLevelsShowTheirDisplayNames()
	{
		NewRun("Level10G");
		GameModeManager.SHOW_REPLAY = false;
		for (int i = 1; i <= 6; i++)
		{
			GameSavedManager.Instance.CompletedLevel(Scenes.LevelName(0, i), "20.00", false, 1);
		}
		// A secret win counts; a level of another world does not.
		GameSavedManager.Instance.CompletedLevel("Level7G", "ERROR", false, 1);
		GameSavedManager.Instance.CompletedLevel("Level1C", "20.00", false, 1);
		Engine.Step();
		Assert.Equal("10 Up Down Up", TextAt("LevelNumText"));

		// Level10G makes 8 of 10: the boss is refused and the lobby opens at the Level10G door.
		WinLevel();
		StepUntilScene("ZLevelGLobby", 300);
		Assert.Equal("Completed 8/10", TextAt("LevelNumText"));
		Assert.Equal(Scenes.DoorX(10), Ninja().transform.position.x, 2);
		Engine.Step(5);
		Assert.Contains("10", SignTexts("Door_Level10G"));
		Assert.Contains("10 Up Down Up", SignTexts("Door_Level10G"));

		// With Level8G done as well the same win leads on to the boss.
		GameSavedManager.Instance.CompletedLevel("Level8G", "20.00", false, 1);
		Press("Interact");
		StepUntilScene("Level10G", 400);
		WinLevel();
		StepUntilScene("BossScene1", 300);
		Assert.Empty(Engine.Exceptions);
	}
}
