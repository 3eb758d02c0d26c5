/*
 * Plays the lobby, the workbench, a level win, the pause menu and a tutorial tip through the UI
 * and input, on saves prepared with StartWithSave. Each test checks text shown, scenes reached and
 * what lands in the save, and ends with no engine exceptions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The playable scenes run through the example's layouts: lobby doors, the workbench, playing a
/// level to its win point, the pause menu and the tutorial tips.
/// </summary>
public class LevelFlowTests : FlowTest
{
	// The sprite-text sign of that name under the door, if it is showing.
	static string ShownSign(string door, string sign)
	{
		// StartsWith is used, so any child whose name begins with sign matches; the first one
		// found is taken.
		ConvertTextToSprite s = GameObject.Find(door).GetComponentsInChildren<ConvertTextToSprite>()
			.FirstOrDefault(c => c.gameObject.name.StartsWith(sign));
		// A sign counts as shown only if some child sprite is enabled and more than 5% opaque, so
		// a faded-out sign gives null.
		bool shown = s != null && s.GetComponentsInChildren<SpriteRenderer>().Any(r => r.enabled && r.color.a > 0.05f);
		return shown ? s.text : null;
	}

	/// <summary>
	/// This waits 40 frames before clicking PlayButton, then for the lobby scene plus 2 frames so
	/// its objects have started.
	/// </summary>
	static void Continue(string lobby)
	{
		Engine.Step(40);
		Click("PlayButton");
		StepUntilScene(lobby, 200);
		Engine.Step(2);
	}

	[Fact]
	public void LobbyDoorShowsItsLevelAndOpensButTheBossDoorWaitsForNineLevels()
	{
		StartWithSave(g => g.CompletedLevel("Level1G", "12.00", false, 4), "ZLevelGLobby");
		Assert.Equal("1", ShownSign("Door_Level1G", "LevelNumberText"));
		WalkRightTo(Scenes.DoorX(1) - 0.5f);
		// After 30 frames at the door, the number sign is hidden and the name, time and grade
		// signs are shown instead.
		Engine.Step(30);
		Assert.Null(ShownSign("Door_Level1G", "LevelNumberText"));
		Assert.Equal("1 Tutorial", ShownSign("Door_Level1G", "LevelNameText"));
		Assert.Equal("T:12.00", ShownSign("Door_Level1G", "TimeForLevel"));
		Assert.Equal("Grade:A+", ShownSign("Door_Level1G", "GradeForLevel"));
		Press("Interact");
		StepUntilScene("Level1G", 300);

		// Eight levels done (the last is Level8G, where Continue places the ninja).
		StartWithSave(g =>
		{
			g.setWatchedIntro();
			for (int i = 2; i <= 8; i++) g.CompletedLevel(Scenes.LevelName(0, i), "30.00", false, 1);
		}, Scenes.StartMenu);
		Continue("ZLevelGLobby");
		// The lobby reports 8 completed out of 10, one short of the 9 that the boss door asks for.
		Assert.Equal("Completed 8/10", TextOf("LevelNumText"));
		WalkRightTo(Scenes.BossDoorX - 0.5f);
		Engine.Step(30);
		Press("Interact");
		Assert.Equal("You must beat at least 9 levels in this world to face the boss.", TextOf("MainText"));
		// 200 frames later the ninja is still in the lobby: the refused door loaded nothing.
		Engine.Step(200);
		Assert.Equal("ZLevelGLobby", SceneManager.GetActiveScene().name);

		// The ninth opens it.
		GameSavedManager.Instance.CompletedLevel("Level9G", "30.00", false, 1, true);
		Engine.Step(2);
		Start(Scenes.StartMenu);
		Continue("ZLevelGLobby");
		WalkRightTo(Scenes.BossDoorX - 0.5f);
		Engine.Step(30);
		Press("Interact");
		StepUntilScene("BossScene1", 300);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WorkbenchBuysAKnifeOnYesRefusesWithTooFewPointsAndTheKunaiChanges()
	{
		// 7 points is exactly Grasshopper's price, so buying it leaves 0, too few for the third
		// knife, which also asks 7.
		StartWithSave(g => g.addToCollectableCurrency(7), "ZLevelGLobby");
		Engine.Step(30);
		Click("WorkbenchButton");
		Assert.Equal("Collectable Points: 7", TextOf("CollectableText"));
		Assert.Equal("Unlock Grasshopper (7)", LabelOf("Knife2Button"));

		Click("Knife2Button");
		Engine.Step(2);
		Assert.Equal("Spend 7 points unlocking Grasshopper?", TextOf("TitleText"));
		// Choosing No leaves the first knife selected.
		Click("NoButton");
		Assert.Equal(GameModeManager.KNIFE_TYPE.KNIFE1, GameModeManager.currentKnifeType);
		Click("Knife2Button");
		Engine.Step(2);
		Click("YesButton");
		Assert.Equal(GameModeManager.KNIFE_TYPE.KNIFE2, GameModeManager.currentKnifeType);
		Assert.Equal("Collectable Points: 0", TextOf("CollectableText"));
		Assert.Equal("Grasshopper", LabelOf("Knife2Button"));

		Click("Knife3Button");
		Engine.Step(2);
		Assert.Equal("You do not have: 7 collectable points to unlock this.", TextOf("TitleText"));
		Click("OkButton");
		// OK clears the title text, and the third knife stays locked.
		Assert.Equal("", TextOf("TitleText"));
		Assert.False(GameSavedManager.Instance.knife3Unlocked());

		// Closed after its one second, the ninja throws the new kunai.
		Engine.Step(70);
		Press("Cancel");
		Assert.False(WorkbenchCanvasManager.workBenchMode);
		Engine.Step(20);
		Press("Weapon");
		ThrowWeaponS kunai = Object.FindObjectOfType<ThrowWeaponS>();
		// The thrown kunai's sprite shows that the purchased knife is the one in use.
		Assert.Equal("Weapons/Kunai2", kunai.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WinningALevelSavesItShowsTheGradeAndTheReplayThenTheNextLevel()
	{
		Start("Level1G");
		Image collectableIcon = Object.FindObjectsOfType<Image>().First(i => i.gameObject.name == "CollectableImage");
		// The HUD icon is transparent until the collectable is taken; it is fully opaque
		// afterwards.
		Assert.Equal(0f, collectableIcon.color.a);
		Engine.Step(60);
		Assert.True(float.Parse(TextOf("TimeText")) > 0.5f, TextOf("TimeText"));

		// A jump on the way takes the collectable.
		WalkRightTo(Scenes.CollectablePosition.x - 1.5f);
		Input.SetAxis("Horizontal", 1f);
		Input.SetButton("Jump", true);
		StepUntil(() => Ninja().hasCollectable, 60, "collectable taken");
		Input.SetButton("Jump", false);
		Assert.Equal(1f, collectableIcon.color.a);

		StepUntil(() => GameManager.Instance.levelCompleted, 200, "win point reached");
		Input.SetAxis("Horizontal", 0f);
		string time = TextOf("TimeText");
		Image grade = Object.FindObjectsOfType<Image>().First(i => i.gameObject.name == "LetterGradeImage");
		// The time at the win point earns the A+ grade sprite.
		Assert.Equal("UI/GradeAPlus", grade.sprite.name);

		// Replays are on in a new save: the level plays again as a replay, Submit goes on.
		StepUntil(() => TextOf("ReplayText") == "REPLAY", 300, "replay shown");
		Assert.Equal("Best: " + time, TextOf("BestTimeText"));
		Press("Submit");
		StepUntilScene("Level2G", 300);

		// The save holds the same time text as the HUD for the best time and the time with the
		// collectable, and 1 point from the collectable.
		GameSavedData saved = SavedFile();
		GameSavedData.SAVED_LEVEL level = saved.greenLevels[0];
		Assert.Equal("Level1G", saved.lastLevelCompleted);
		Assert.Equal(1, saved.collectableCurrency);
		Assert.Equal(time, level.timeCompleted);
		Assert.Equal(time, level.timeCompletedWithCollectable);
		Assert.Equal(time, level.getBestTime());
		Assert.True(level.gotCollectable);
		Assert.Equal(1, level.attemptCount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WithReplaysOffTheWinGoesStraightToTheNextLevel()
	{
		StartWithSave(g => GameModeManager.SHOW_REPLAY = false, "Level1G");
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => GameManager.Instance.levelCompleted, 300, "win point reached");
		Input.SetAxis("Horizontal", 0f);
		// Between levels the change-scene text names the next level before Level2G loads.
		StepUntil(() => TextOf("ChangeSceneText") == "2 Rainy Saws", 100, "next level named");
		StepUntilScene("Level2G", 300);
		Assert.False(ReplayManager.Instance.isReplayMode);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PauseMenuRestartsExitsSetsTheEffectsVolumeAndQuitsOnlyOnYes()
	{
		Start("Level1G");
		Engine.Step(30);
		Press("Cancel");
		Assert.Equal("Restart", LabelOf("RestartLevelButton"));
		Assert.Equal("Exit Level", LabelOf("BackToLobbyButton"));

		Click("QuitGameButton");
		Engine.Step(2);
		Assert.Equal("Are you sure you want to quit?", TextOf("TitleText"));
		Click("NoButton");
		Engine.Step(2);
		// No closes the dialog without asking the application to quit.
		Assert.False(Application.QuitRequested);

		Click("RestartLevelButton");
		// A restart counts as a new attempt, shown as "Attempt:2".
		StepUntil(() => Object.FindObjectsOfType<ConvertTextToSprite>().Any(s => s.text == "Attempt:2"), 400, "second attempt");

		Press("Cancel");
		Click("BackToLobbyButton");
		StepUntilScene("ZLevelGLobby", 300);

		Press("Cancel");
		// In the lobby, the same pause button reads "Main Menu" instead of "Exit Level".
		Assert.Equal("Main Menu", LabelOf("BackToLobbyButton"));
		Click("SoundOptionsButton");
		Engine.Step();
		Object.FindObjectsOfType<Slider>().First(s => s.name == "SoundFXVolumeSlider").value = 0.1f;
		Engine.Step(10);
		Press("Cancel");
		Click("QuitGameButton");
		Engine.Step(2);
		Click("YesButton");
		StepUntil(() => Application.QuitRequested, 10, "quit asked");
		// The effects volume set while paused is in the save.
		Assert.Equal(0.1f, ReadSave().SFX_VOLUME);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TutorialTipShowsOnceInItsZoneAndClearsAtItsOffZone()
	{
		Start("Level1G");
		Engine.Step(30);
		WalkRightTo(2f);
		Engine.Step(2);
		Assert.Equal("Run with the Horizontal axis, jump with Jump.\nWall jump by jumping while sliding down a wall.", TextOf("MainText"));

		WalkRightTo(5f);
		Engine.Step(2);
		// At x 5 the tip is cleared.
		Assert.Equal("", TextOf("MainText"));

		// Nor after a death on the spike has reloaded the level.
		Input.SetAxis("Horizontal", -1f);
		StepUntilReload(Ninja());
		Input.SetAxis("Horizontal", 0f);
		WalkRightTo(2.5f);
		Engine.Step(2);
		// Back in the tip's zone after the reload, the tip is not shown again.
		Assert.Equal("", TextOf("MainText"));
		Assert.Empty(Engine.Exceptions);
	}
}
