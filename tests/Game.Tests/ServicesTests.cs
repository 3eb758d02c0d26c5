using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The services (scene fade, pause input, secret console, SFX volume, camera) through
/// the scenes that use them.
/// </summary>
public class ServicesTests : GameTest
{
	[Fact]
	public void MenuButtonFadesOutAndActivatesTheNextSceneAfterTheSwitchTime()
	{
		NewRun(Scenes.StartMenu);
		// Past the menu's own fade in from black (1 s).
		Engine.Step(70);
		Image fade = SceneFadeInOut.Instance.fadeImage;
		Assert.False(fade.enabled);
		GameObject.Find("OptionsButton").GetComponent<Button>().onClick.Invoke();

		// 1.25 s at 60 frames a second: black after 1 s, the menu still shown until the switch.
		Engine.Step(30);
		Assert.True(fade.enabled);
		Assert.InRange(fade.color.a, 0.3f, 0.7f);
		Engine.Step(40);
		Assert.Equal(1f, fade.color.a);
		Assert.Equal(Scenes.StartMenu, SceneManager.GetActiveScene().name);

		Engine.Step(10);
		Assert.Equal(Scenes.OptionsMenu, SceneManager.GetActiveScene().name);
		// The kept fade brings the new scene in from black.
		Assert.Same(fade, SceneFadeInOut.Instance.fadeImage);
		Assert.True(fade.color.a > 0.5f);
		Engine.Step(70);
		Assert.False(fade.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CancelPausesTheLevelAndCancelAgainResumes()
	{
		NewRun("Level1G");
		Engine.Step(10);
		Player player = GameManager.Instance.getPlayer();

		Press("Cancel");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(player.isPaused());
		Assert.True(SFXManager.sfxManager.isSFXPaused());
		Assert.Equal("Quit Game", TextAt("HUDCanvas(Clone)/QuitGameButton/Text"));

		Press("Cancel");
		Assert.Equal(GameManager.Instance.m_timeScale, Time.timeScale);
		Assert.True(Time.timeScale > 0f);
		Assert.False(player.isPaused());
		Assert.False(SFXManager.sfxManager.isSFXPaused());
		Assert.Equal(string.Empty, TextAt("HUDCanvas(Clone)/QuitGameButton/Text"));

		// A pause made by something else is left alone: Cancel neither opens the menu nor resumes.
		GameManager.Instance.PauseGame(true);
		Press("Cancel");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(player.isPaused());
		Assert.Equal(string.Empty, TextAt("HUDCanvas(Clone)/QuitGameButton/Text"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ConsoleTypesItsLinesAClearStopsThemAndTheDeathTextShowsItWhenTheNinjaDies()
	{
		NewRun("Level1G");
		Engine.Step(5);

		ConsoleManager.Instance.writeToConsole("Who goes there?", "");
		ConsoleManager.Instance.setDeathTextConsole("Told you so.");
		Assert.True(ConsoleManager.Instance.consoleCanvasShowing());
		Engine.Step(3);
		Assert.StartsWith("W", TextAt("ConsoleLine1"));
		Assert.NotEqual("Who goes there?", TextAt("ConsoleLine1"));
		Engine.Step(60);
		Assert.Equal("Who goes there?", TextAt("ConsoleLine1"));
		Assert.Equal(string.Empty, TextAt("ConsoleLine2"));

		// The next line types in the next slot; a clear stops it and its keyboard loop, and hides
		// the console.
		ConsoleManager.Instance.writeToConsole("You found the switch.", "");
		Engine.Step(8);
		Assert.StartsWith("Y", TextAt("ConsoleLine2"));
		ConsoleManager.Instance.clearAndHideConsole();
		Engine.Step(10);
		Assert.Equal(string.Empty, TextAt("ConsoleLine1") + TextAt("ConsoleLine2"));
		Assert.False(GameObject.Find("Console").GetComponent<AudioSource>().isPlaying);
		Assert.False(ConsoleManager.Instance.consoleCanvasShowing());

		// With every slot used and the short lines done, the long one still types (and sounds):
		// the next line waits for it, then clears the boxes and types alone in the first.
		foreach (string line in new[] { "This line takes a while to type.", "Hi", "Yo", "Ok" })
		{
			ConsoleManager.Instance.writeToConsole(line, "");
		}
		Engine.Step(10);
		Assert.True(GameObject.Find("Console").GetComponent<AudioSource>().isPlaying);
		ConsoleManager.Instance.writeToConsole("Next", "");
		Assert.Equal("Hi", TextAt("ConsoleLine2"));
		Engine.Step(120);
		Assert.Equal("Next", TextAt("ConsoleLine1") + TextAt("ConsoleLine2") + TextAt("ConsoleLine3"));
		ConsoleManager.Instance.clearAndHideConsole();

		// Run left onto the spike: the death text shows the console again, in its first line.
		Input.SetAxis("Horizontal", -1f);
		for (int i = 0; i < 300 && GameManager.Instance.getPlayer().IsAlive(); i++)
		{
			Engine.Step();
		}
		Input.SetAxis("Horizontal", 0f);
		Assert.False(GameManager.Instance.getPlayer().IsAlive());
		Engine.Step(60);
		Assert.True(ConsoleManager.Instance.consoleCanvasShowing());
		Assert.Equal("Told you so.", TextAt("ConsoleLine1"));
		Assert.Equal("Level1G", SceneManager.GetActiveScene().name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SfxSliderSetsTheVolumeOfTheScenesSoundControllers()
	{
		// A new save starts the SFX volume at 0.5.
		NewRun(Scenes.OptionsMenu);
		Engine.Step(5);
		AudioSource console = GameObject.Find("Console").GetComponent<AudioSource>();
		Assert.Equal(0.5f, console.volume);

		GameObject.Find("SoundFXSlider").GetComponent<Slider>().value = 0.2f;
		Engine.Step(10);
		Assert.Equal(0.2f, GameModeManager.SFX_VOLUME);
		Assert.Equal(0.2f, console.volume);
		Assert.Equal(0.2f, GameObject.Find("SFXManager").GetComponent<AudioSource>().volume);
		// The tester spawned to let the player hear it plays at the new volume too.
		Assert.Equal(0.2f, GameObject.Find("AudioSFXTester(Clone)").GetComponent<AudioSource>().volume);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CameraFollowsTheNinjaInsideTheBoundsOfTheCameraCollider()
	{
		NewRun("Level2G");
		Engine.Step(30);
		Transform cam = Camera.main.transform;
		Transform ninja = GameManager.Instance.getPlayerObject().transform;
		float startX = cam.position.x;

		// Running right: the camera comes along, then stops at the zone's x max.
		Input.SetAxis("Horizontal", 1f);
		Engine.Step(15);
		Assert.True(cam.position.x > startX);
		float maxX = float.NegativeInfinity;
		for (int i = 0; i < 120 && ninja.position.x < 6.5f; i++)
		{
			Engine.Step();
			maxX = Mathf.Max(maxX, cam.position.x);
		}
		Input.SetAxis("Horizontal", 0f);
		Assert.True(ninja.position.x >= 6.5f);
		Assert.Equal(Scenes.CameraXMax, maxX);
		Assert.Equal(Scenes.CameraXMax, cam.position.x);
		Assert.Equal(-10f, cam.position.z);
		Assert.Empty(Engine.Exceptions);
	}
}
