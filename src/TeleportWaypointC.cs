/*
 * Any collider carrying a WaypointController that enters this trigger is sent to teleportLocation,
 * a world position drawn as a small cross gizmo.
 */
using UnityEngine;

public class TeleportWaypointC : MonoBehaviour {

    public Vector2 teleportLocation;

    void OnTriggerEnter2D (Collider2D col)
    {

		WaypointController wC = col.GetComponent<WaypointController>();

        if (wC != null)
			wC.teleportToPosition(teleportLocation);
    }

    void OnDrawGizmos ()
    {

        Gizmos.color = Color.white;
        float spacer = 0.3f;
        // Each arm of the cross spans 0.6 units.
        Gizmos.DrawLine(teleportLocation - Vector2.up * spacer, teleportLocation + Vector2.up * spacer);
        Gizmos.DrawLine(teleportLocation - Vector2.left * spacer, teleportLocation + Vector2.left * spacer);

     }

}
