/// <summary>
/// Kill types handed to EnemyController.kill and EnemySwordController.kill. Each equals the
/// DEATH_TYPE_* of that name in the enemy that receives it.
/// </summary>
public class PlayerKillerController {

	public enum PLAYER_KILL_TYPE {
		NORMAL = EnemyController.DEATH_TYPE_NORMAL,				// 1, also EnemySwordController.DEATH_TYPE_NORMAL
		NORMAL_SECRET = EnemyController.DEATH_TYPE_SECRET,		// 3, only enemies get it
		WATER = EnemyController.DEATH_TYPE_WATER_BLUE,			// 6, also EnemySwordController.DEATH_TYPE_WATER_BLUE
		LAVA = EnemySwordController.DEATH_TYPE_LAVA				// 5, only swords get it
	}
}
