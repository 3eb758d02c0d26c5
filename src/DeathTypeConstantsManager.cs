/// <summary>
/// Death types handed to Player.killPlayer. Each equals the Player.DEATH_TYPE_* constant of the
/// same meaning, since Player switches on those numbers.
/// </summary>
public class DeathTypeConstantsManager {

	public enum NINJA_DEATH_TYPE {
		FALL = Player.DEATH_TYPE_FALL,				// 3
		WATER = Player.DEATH_TYPE_WATER,			// 6
		WATER_TRAP = Player.DEATH_TYPE_WATER_BLUE,	// 10
		NORMAL_LAVA = Player.DEATH_TYPE_LAVA		// 8
	}
}
