/// <summary>
/// Collision types stored as a shadow player's death. ShadowPlayer stores Player's death numbers
/// and switches on these, so each equals the Player.DEATH_TYPE_* it stands for.
/// </summary>
public class BaseCollider {

	public enum COLLISION_TYPE {
		SECRET_PASSAGE = 0,								// left through a secret passage; no Player death type
		NINJA_STAR = Player.DEATH_TYPE_NORMAL,			// 2
		SAWBLADE = Player.DEATH_TYPE_SAW,				// 7
		SPIKE_EXPLOAD = Player.DEATH_TYPE_EXPLOAD_SPIKED,	// 11
		FAN = Player.DEATH_TYPE_FAN_EXPLOAD,			// 9
		POUNDER = Player.DEATH_TYPE_SMASHED,			// 4
		PIT = Player.DEATH_TYPE_EXPLOAD,				// 1, the plain blood explosion with sound
		SPIKE = Player.DEATH_TYPE_SPIKED,				// 5
		WATER = Player.DEATH_TYPE_WATER,				// 6
		WATER_BLUE = Player.DEATH_TYPE_WATER_BLUE,		// 10
		LAVA = Player.DEATH_TYPE_LAVA					// 8
	}
}
