using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Issue 3: progress and settings in the save file, lobby spawns and the boss rule.
/// </summary>
public class ProgressTests : GameTest
{
	static Transform Ninja()
	{
		return GameObject.Find("Player").transform;
	}

	// Runs right to the WinPoint (jumping for the collectable when asked) until the level is won.
	static void WinLevel(bool takeCollectable)
	{
		Transform ninja = Ninja();
		Input.SetAxis("Horizontal", 1f);
		if (takeCollectable)
		{
			StepUntil(() => ninja.position.x > 2.5f, 60);
			Input.SetButton("Jump", true);
		}
		StepUntil(() => GameManager.Instance.levelCompleted, 120);
		Input.SetAxis("Horizontal", 0f);
		Input.SetButton("Jump", false);
	}

	static void Click(string name)
	{
		GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
	}

	static string[] SignTexts(string door)
	{
		return Array.ConvertAll(GameObject.Find(door).GetComponentsInChildren<ConvertTextToSprite>(), s => s.text);
	}

	[Fact]
	public void AWonLevelIsSavedAndLoadedBackAfterARestart()
	{
		NewRun("Level1G");
		Engine.Step();
		Assert.True(File.Exists(SaveFile));

		WinLevel(true);
		string time = GameManager.Instance.getTimerValue();
		Engine.Step(2);

		// A new engine and a new GameSavedManager read the file.
		NewRun(Scenes.StartMenu);
		GameSavedData data = GameSavedManager.Instance.getGameSavedData();
		GameSavedData.SAVED_LEVEL level = GameSavedManager.Instance.getLevelInfo("Level1G");
		Assert.Equal("Level1G", data.lastLevelCompleted);
		Assert.Equal(time, level.timeCompleted);
		Assert.Equal(time, level.timeCompletedWithCollectable);
		Assert.Equal(time, level.getBestTime());
		Assert.True(level.gotCollectable);
		Assert.Equal(1, level.attemptCount);
		Assert.Equal(1, data.collectableCurrency);
		Assert.Empty(Engine.Exceptions);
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
	public void SettingsChosenInTheOptionsMenuSurviveARestart()
	{
		NewRun(Scenes.OptionsMenu);
		Engine.Step(40);
		OptionsMenuManager options = UnityEngine.Object.FindObjectOfType<OptionsMenuManager>();
		options.musicVolumeSlider.value = 0.2f;
		options.soundFXSlider.value = 0.3f;
		options.gameSpeedSlider.value = 80f;
		Click("ReplayButton");
		Engine.Step(10);
		Click("BackButton");
		StepUntilScene(Scenes.StartMenu, 150);

		NewRun(Scenes.OptionsMenu);
		Engine.Step();
		options = UnityEngine.Object.FindObjectOfType<OptionsMenuManager>();
		Assert.Equal(0.2f, options.musicVolumeSlider.value, 3);
		Assert.Equal(0.3f, options.soundFXSlider.value, 3);
		Assert.Equal("80%", options.gameSpeedNumText.text);
		Assert.Equal("Replays: OFF", options.replayButtonText.text);
		Assert.Equal(0.8f, GameModeManager.GAME_SPEED, 3);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheLobbyPlacesTheNinjaAtTheRightDoorAndALevelRespawnsAtItsCheckpoint()
	{
		NewRun(Scenes.StartMenu);
		GameSavedManager.Instance.setWatchedIntro();
		GameSavedManager.Instance.CompletedLevel("Level3G", "12.00", false, 1);

		// Continue: at the door of the last completed level.
		Engine.Step(40);
		Click("PlayButton");
		StepUntilScene("ZLevelGLobby", 150);
		Assert.Equal(Scenes.DoorX(3), Ninja().position.x, 2);

		// Walk to the fifth door and go in.
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Ninja().position.x > Scenes.DoorX(5) - 0.3f, 120);
		Input.SetAxis("Horizontal", 0f);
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
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Ninja().position.x > 3f, 60);
		Input.SetAxis("Horizontal", -1f);
		StepUntil(() => GameObject.Find("CheckpointZone") == null, 400);
		Input.SetAxis("Horizontal", 0f);
		StepUntil(() => GameObject.Find("Player") != null, 10);
		Engine.Step();
		Assert.Equal("Level5G", SceneManager.GetActiveScene().name);
		Assert.Equal(checkpoint, Ninja().position);

		// Exit to Lobby from the pause menu: at the door of the level just left.
		Press("Cancel");
		Click("BackToLobbyButton");
		StepUntilScene("ZLevelGLobby", 300);
		Assert.Equal(Scenes.DoorX(5), Ninja().position.x, 2);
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
		WinLevel(false);
		StepUntilScene("ZLevelGLobby", 300);
		Assert.Equal("Completed 8/10", TextAt("LevelNumText"));
		Assert.Equal(Scenes.DoorX(10), Ninja().position.x, 2);
		Engine.Step(5);
		Assert.Contains("10", SignTexts("Door_Level10G"));
		Assert.Contains("10 Up Down Up", SignTexts("Door_Level10G"));

		// With Level8G done as well the same win leads on to the boss.
		GameSavedManager.Instance.CompletedLevel("Level8G", "20.00", false, 1);
		Press("Interact");
		StepUntilScene("Level10G", 400);
		WinLevel(false);
		StepUntilScene("BossScene1", 300);
		Assert.Empty(Engine.Exceptions);
	}
}
