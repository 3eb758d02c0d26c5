using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 7: the HUD's special ability icon follows the ninja type.
/// </summary>
public class HudIconTests : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
	}

	static Sprite AbilityIcon()
	{
		Sprite icon = GameObject.Find("InnerAbility2").GetComponent<Image>().sprite;
		Assert.Same(icon, GameObject.Find("AbilityGray2").GetComponent<Image>().sprite);
		return icon;
	}

	[Fact]
	public void TheHudShowsTheSprintIconForAPurpleNinjaAndTheDoubleJumpIconForAGreenOne()
	{
		Directory.CreateDirectory(folder);
		GameModeManager.JUST_UNLOCKED_NINJA_SWITCHER = false;

		// The level's GameManager sets the icon of its spawn type.
		Scenes.Start(Path.Combine(folder, "save"), "Level1C");
		Engine.Step();
		Assert.Same(GameMenuManager.Instance.SprintSprite, AbilityIcon());

		Scenes.Start(Path.Combine(folder, "save"), "Level1G");
		Engine.Step();
		Assert.Same(GameMenuManager.Instance.DoubleJumpSprite, AbilityIcon());

		// The HUD starts out with the sprint icon, so the purple case only shows when the green
		// ninja switches to purple (Interact, once switching is unlocked).
		GameModeManager.CAN_SWITCH_NINJA = true;
		Input.SetButton("Interact", true);
		Engine.Step();
		Input.SetButton("Interact", false);
		Engine.Step(5);
		Assert.Equal(GameModeManager.NINJA_TYPE.PURPLE_NINJA, GameManager.Instance.getPlayer().currentNinjaType);
		Assert.Same(GameMenuManager.Instance.SprintSprite, AbilityIcon());
		Assert.Empty(Engine.Exceptions);
	}
}
