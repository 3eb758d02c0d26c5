/*
 * Kills whatever enters or stays in its trigger. It picks the death or kill type from the zone's
 * type and the collider's tag, and players, enemies and enemy swords each get their own mapping.
 */
using UnityEngine;

public class KillzoneController : MonoBehaviour {

    /// <summary>
    /// The explicit 3 leaves 2 unused, so WATER is 3 and WATER_BLUE is 4. Unity stores the integer,
    /// so renumbering would change zones that are already set up.
    /// </summary>
    public enum KILLZONE_TYPE
    {
        FALL,
        LAVA,
        WATER = 3,
        WATER_BLUE,
    };

    public KILLZONE_TYPE type;

    public bool dontKillPlayer;
    public bool killEnemySecret;

    void OnTriggerStay2D(Collider2D col)
    {
        // Calling Enter from Stay repeats the kill on every physics step while the collider
        // remains inside.
        OnTriggerEnter2D(col);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "Player")
        {
            if (dontKillPlayer)
            {
                // Zones that spare players still kill enemies and enemy swords.
                return;
            }

            Player player = col.gameObject.GetComponent<Player>();
            if (type == KILLZONE_TYPE.FALL)
            {
                player.killPlayer((ushort)DeathTypeConstantsManager.NINJA_DEATH_TYPE.FALL, false, col.transform.position, this.transform);
            }
            else if(type == KILLZONE_TYPE.WATER)
            {
                player.killPlayer((ushort)DeathTypeConstantsManager.NINJA_DEATH_TYPE.WATER, false, col.transform.position, this.transform);
            }
            else if (type == KILLZONE_TYPE.WATER_BLUE)
            {
                player.killPlayer((ushort)DeathTypeConstantsManager.NINJA_DEATH_TYPE.WATER_TRAP, false, col.transform.position, this.transform);
            }
            else if (type == KILLZONE_TYPE.LAVA)
            {
                player.killPlayer((ushort)DeathTypeConstantsManager.NINJA_DEATH_TYPE.NORMAL_LAVA, false, col.transform.position, this.transform);
            }

        }
        else if(col.tag == "Enemy")
        {
            // killEnemySecret is checked first, so it overrides the water type. A LAVA or FALL
            // zone gives enemies a normal kill.
            if(killEnemySecret)
            {
                col.GetComponent<EnemyController>().kill((int)PlayerKillerController.PLAYER_KILL_TYPE.NORMAL_SECRET, col.transform.position);
            }
            else if (this.type == KILLZONE_TYPE.WATER_BLUE)
            {
                col.GetComponent<EnemyController>().kill((int)PlayerKillerController.PLAYER_KILL_TYPE.WATER, col.transform.position);
            }
            else
            {
                col.GetComponent<EnemyController>().kill((int)PlayerKillerController.PLAYER_KILL_TYPE.NORMAL, col.transform.position);
            }
        }
        else if(col.tag == "EnemySword")
        {
            // Unlike enemies, swords ignore killEnemySecret, and they get a LAVA kill in lava
            // zones.
            if (this.type == KILLZONE_TYPE.LAVA)
            {
                col.GetComponent<EnemySwordController>().kill((int)PlayerKillerController.PLAYER_KILL_TYPE.LAVA, col.transform.position, null);
            }
            else if(this.type == KILLZONE_TYPE.WATER_BLUE)
            {
                col.GetComponent<EnemySwordController>().kill((int)PlayerKillerController.PLAYER_KILL_TYPE.WATER, col.transform.position, null);
            }
            else
            {
                col.GetComponent<EnemySwordController>().kill((int)PlayerKillerController.PLAYER_KILL_TYPE.NORMAL, col.transform.position, null);
            }

        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        BoxCollider2D bc = transform.GetComponent<BoxCollider2D>();
        // The box is drawn at the transform position with the collider's size, so a collider
        // offset does not show.
        Gizmos.DrawWireCube(transform.position, new Vector2(bc.bounds.size.x, bc.bounds.size.y));
    }
}
