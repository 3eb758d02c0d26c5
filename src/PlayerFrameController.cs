using UnityEngine;

/// <summary>
/// One frame of the ninja's inputs. Player records one per frame of a run and plays them back in
/// replay mode.
/// </summary>
public class PlayerFrameController {

	/// <summary>
	/// A new frame holds no input and no presses (what replay uses once the recording has ended).
	/// </summary>
	public class PlayerInputFrame {
		public Vector2 input;
		public Vector2 position;
		public bool jumpPressed;
		public bool jumpReleased;
		public bool specialAbilityPressed;
		public bool weaponThrowPressed;
		public bool switchNinjaPressed;
	}

	/// <summary>
	/// Copies the player's inputs and position as they stand on this frame.
	/// </summary>
	public static PlayerInputFrame createInputFrame(Player player) {
		PlayerInputFrame frame = new PlayerInputFrame();
		frame.input = player.playerInput;
		frame.position = player.transform.position;
		frame.jumpPressed = player.jumpPressed;
		frame.jumpReleased = player.jumpReleased;
		frame.specialAbilityPressed = player.specialAbilityPressed;
		frame.weaponThrowPressed = player.weaponThrowPressed;
		frame.switchNinjaPressed = player.switchNinjaPressed;
		return frame;
	}
}
