/*
 * Draws an editor-only cross at this object's position to mark a spawn location, white for player
 * spawns and green otherwise.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

	public bool isPlayerSpawnPoint = true;

	/// <summary>
	/// Draw Cross to visualize spawnpoints.
	/// </summary>
	private void OnDrawGizmos() {
		if (isPlayerSpawnPoint) {
			Gizmos.color = Color.white;
		} else {
			Gizmos.color = Color.green;
		}
		// Half-length of each arm, so both lines span 0.6 units centred on the position.
		float lineV = 0.3f;
		Gizmos.DrawLine(transform.position - Vector3.up * lineV, transform.position + Vector3.up * lineV);
		Gizmos.DrawLine(transform.position - Vector3.left * lineV, transform.position + Vector3.left * lineV);
	}
}
