using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The HUD's special ability icon follows the ninja type.
/// </summary>
public class HudIconTests : GameTest
{
	static Sprite AbilityIcon()
	{
		Sprite icon = GameObject.Find("InnerAbility2").GetComponent<Image>().sprite;
		Assert.Same(icon, GameObject.Find("AbilityGray2").GetComponent<Image>().sprite);
		return icon;
	}

	[Fact]
	public void TheHudShowsTheSprintIconForAPurpleNinjaAndTheDoubleJumpIconForAGreenOne()
	{
		// The level's GameManager sets the icon of its spawn type.
		StartLevel("Level1C");
		Assert.Same(GameMenuManager.Instance.SprintSprite, AbilityIcon());

		StartLevel("Level1G");
		Assert.Same(GameMenuManager.Instance.DoubleJumpSprite, AbilityIcon());
		Assert.Empty(Engine.Exceptions);
	}
}
