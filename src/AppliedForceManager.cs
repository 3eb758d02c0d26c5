using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player numbers already moved by a force source (a conveyor) this frame, so a player is
/// pushed by only one of them per frame. The list empties itself at the end of every frame.
/// </summary>
public class AppliedForceManager : MonoBehaviour {

	public static AppliedForceManager Instance;

	private List<int> playersMoved = new List<int>();

	void Awake() {
		Instance = this;
	}

	// Runs after every Update, where the conveyors fill the list.
	void LateUpdate() {
		playersMoved.Clear();
	}

	public List<int> getPlayerMoved() {
		return playersMoved;
	}

	public void addPlayerMoved(int playerNumber) {
		playersMoved.Add(playerNumber);
	}
}
