/// <summary>
/// Player numbers. They start at 1, as Player's own number does, so none of them is 0.
/// </summary>
public class PlayersManager {

	public enum PLAYER_NUMBER {
		PLAYER1 = 1,
		PLAYER2,
		PLAYER3
	}
}
