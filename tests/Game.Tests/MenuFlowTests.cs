/*
 * Runs the menu scenes against a seeded save. Each test either seeds a save with StartWithSave or
 * starts a scene directly, then steps frames and clicks buttons or presses inputs by name.
 * StepUntilScene waits for the next scene to load. The checks read back UI text, slider values,
 * the save manager and the saved file, and every test ends by requiring that no frame threw.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The menu scenes run through the example's layouts: main menu, options, stats, intro and the
/// boss title.
/// </summary>
public class MenuFlowTests : FlowTest
{
	static Slider SliderOf(string name)
	{
		// Only sliders in the loaded scene are searched. First throws when no name matches, so a
		// renamed slider fails the test at this call instead of yielding null.
		return Object.FindObjectsOfType<Slider>().First(s => s.gameObject.name == name);
	}

	[Fact]
	public void MainMenuContinuesInTheLobbyOfTheLastCompletedLevelAndAsksToQuit()
	{
		// With the intro marked watched and Level3C completed, Play reads Continue and leads to
		// the C lobby rather than the intro.
		StartWithSave(g => { g.setWatchedIntro(); g.CompletedLevel("Level3C", "20.00", false, 1); }, Scenes.StartMenu);
		Assert.Equal("Continue", LabelOf("PlayButton"));
		// A menu may leave its optional buttons unassigned, here Stats.
		Object.FindObjectOfType<StartGameC>().StatsButton = null;
		Engine.Step(40);

		Click("QuitGameButton");
		Assert.True(Application.QuitRequested);

		Click("PlayButton");
		StepUntilScene("ZLevelCLobby", 200);
		Engine.Step(2);
		// The ninja stands at door 3, the door for the level number in Level3C, checked to two
		// decimal places.
		Assert.Equal(Scenes.DoorX(3), Ninja().transform.position.x, 2);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OptionsAreSavedByBackKeptAfterARestartAndDeleteAsksFirst()
	{
		StartWithSave(g => g.CompletedLevel("Level1G", "12.00", true, 2), Scenes.StartMenu);
		Engine.Step(40);
		Click("OptionsButton");
		StepUntilScene(Scenes.OptionsMenu, 200);

		// No keeps the save; Yes empties it.
		Click("DeleteSaveButton");
		// The two frames let the confirmation title replace the menu title before No or Yes is
		// clicked.
		Engine.Step(2);
		Assert.Equal("Are you sure you want to Delete your saved file?", TextOf("TitleText"));
		Click("NoButton");
		Assert.Equal("12.00", GameSavedManager.Instance.getLevelInfo("Level1G").timeCompleted);
		Click("DeleteSaveButton");
		Engine.Step(2);
		Click("YesButton");
		// A cleared level reports its time as "--.--".
		Assert.Equal("--.--", GameSavedManager.Instance.getLevelInfo("Level1G").timeCompleted);

		SliderOf("MusicVolumeSlider").value = 0.2f;
		SliderOf("SoundFXSlider").value = 0.9f;
		// The game speed slider runs in percent: 80 displays as "80%" and later reads back as a
		// GAME_SPEED of 0.8.
		SliderOf("GameSpeedSlider").value = 80f;
		Click("ReplayButton");
		Engine.Step(10);
		Assert.Equal("80%", TextOf("GameSpeedNumText"));
		Assert.Equal("Replays: OFF", LabelOf("ReplayButton"));

		Engine.Step(40);
		Click("BackButton");
		StepUntilScene(Scenes.StartMenu, 200);

		// Reads the file written when Back was clicked, so the cleared time must have reached
		// disk, not just memory.
		GameSavedData saved = SavedFile();
		Assert.Equal("--.--", saved.greenLevels[0].timeCompleted);
		Engine.Step(40);
		Click("OptionsButton");
		StepUntilScene(Scenes.OptionsMenu, 200);
		Assert.Equal(0.2f, SliderOf("MusicVolumeSlider").value, 3);
		Assert.Equal(0.9f, SliderOf("SoundFXSlider").value, 3);
		Assert.Equal("80%", TextOf("GameSpeedNumText"));
		Assert.Equal("Replays: OFF", LabelOf("ReplayButton"));
		Assert.Equal(0.8f, GameModeManager.GAME_SPEED, 3);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StatsShowTheTotalsAndEachLevelOfTheSave()
	{
		StartWithSave(g =>
		{
			g.CompletedLevel("Level1G", "12.50", true, 3);
			g.CompletedLevel("Level2G", "ERROR", false, 1);
			g.incrementDeathCount();
			g.incrementDeathCount();
		}, Scenes.StartMenu);
		Engine.Step(40);
		Click("StatsButton");
		StepUntilScene(Scenes.StatsMenu, 200);

		// The totals count both seeded levels together with the two death increments.
		Assert.Equal("2/33", TextOf("LevelsCompletedText"));
		Assert.Equal("1/31", TextOf("SecretsCompletedText"));
		Assert.Equal("1/33", TextOf("CollectablesFoundText"));
		Assert.Equal("2", TextOf("DeathCountText"));
		// The dropdown starts on the first level.
		Assert.Equal("12.50", TextOf("TimeCompletedText"));
		Assert.Equal(": 12.50", TextOf("TimeCompletedWithCollectableText"));
		Assert.Equal("3", TextOf("AttemptCountText"));
		Assert.Equal("No", TextOf("SecretFoundText"));
		Assert.Equal("Yes", TextOf("CollectableFoundText"));

		// Setting the dropdown value switches the panel to the second level, whose "ERROR" time
		// displays as "--.--".
		Object.FindObjectOfType<Dropdown>().value = 1;
		Assert.Equal("--.--", TextOf("TimeCompletedText"));
		Assert.Equal("Yes", TextOf("SecretFoundText"));
		Assert.Equal("No", TextOf("CollectableFoundText"));

		Press("Cancel");
		StepUntilScene(Scenes.StartMenu, 200);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void IntroPlaysItsLinesCancelSkipsToTheLobbyAndFromOptionsItReturnsToTheMenu()
	{
		Start(Scenes.IntroScene);
		Engine.Step(60 * 7);
		Assert.Equal("One night an evil ninja took the purple and the black ninja prisoner.", TextOf("MainText"));
		Assert.True(GameObject.Find("EvilNinja").GetComponent<SpriteRenderer>().color.a > 0.5f);

		Press("Cancel");
		StepUntilScene("ZLevelGLobby", 200);
		// Skipping with Cancel still records the intro as watched.
		Assert.True(GameSavedManager.Instance.hasWatchedIntro());

		Start(Scenes.OptionsMenu);
		Engine.Step(2);
		Click("IntroButton");
		StepUntilScene(Scenes.IntroScene, 200);
		// Opened from options, the intro ends back at the start menu instead of the lobby.
		Press("Submit");
		StepUntilScene(Scenes.StartMenu, 200);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BossTitleTypesTheBossNameThenLoadsTheBossLevel()
	{
		Start("BossScene1");
		Engine.Step(30);
		string typed = TextOf("Title");
		Assert.True(typed.Length > 0 && typed.Length < "Heli-Chopper".Length, typed);
		// xUnit takes the expected prefix first, so this checks that the partly typed text is a
		// prefix of the full name.
		Assert.StartsWith(typed, "Heli-Chopper");

		StepUntil(() => TextOf("Title") == "Heli-Chopper", 200, "whole name typed");
		StepUntilScene("LevelBOSSG", 300);
		Assert.Empty(Engine.Exceptions);
	}
}
