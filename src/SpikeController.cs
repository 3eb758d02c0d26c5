/*
 * Kills players and enemies that touch the spikes, and swaps in a blood sprite once a player kill
 * succeeds. Players are checked on enter and on every stay event; enemies are checked only on
 * enter.
 */
using System;
using UnityEngine;

public class SpikeController : MonoBehaviour {

	const float xVelocityExpload = 10;
	const float yVelocityExpload = 25;

	public Sprite bloodSprite;
	bool hasBlood = false;
	SpriteRenderer sRenderer;

	// Use this for initialization
	void Start () {
		sRenderer = GetComponent<SpriteRenderer> ();
    }

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Player") {
			killPlayerOnCollision (col);
		}
        else if (col.tag == "EnemySword")
        {
            EnemySwordController enemyswordController = col.GetComponent<EnemySwordController>();
            enemyswordController.kill(EnemySwordController.DEATH_TYPE_SPIKE, transform.position, null);
        }
        else if (col.tag == "Enemy")
        {
            EnemyController enemyController = col.GetComponent<EnemyController>();
            enemyController.kill(EnemyController.DEATH_TYPE_SPIKED, transform.position);
        }
    }

	void OnTriggerStay2D(Collider2D col)
	{
		if (col.tag == "Player") {
			killPlayerOnCollision (col);
		}
	}

	public void setHasBlood() {
		// Returns early, so the sprite is swapped and flipped only once.
		if (hasBlood) {
			return;
		}

		hasBlood = true;
		if (bloodSprite != null) {
			sRenderer.sprite = bloodSprite;
			// Range(0, 2) with int arguments returns 0 or 1, so the blood sprite is mirrored about
			// half the time.
			if (UnityEngine.Random.Range (0, 2) == 0) {
				sRenderer.flipX = true;
			}
		}
	}

	void killPlayerOnCollision(Collider2D col) {
        Player player = col.gameObject.GetComponent<Player>();
        // Fast hits use the exploding death. A velocity of (12, 0) passes the x limit of 10, while
        // (5, -20) stays under both limits and gives the normal spiked death.
        if (Mathf.Abs(player.velocity.x) > xVelocityExpload || Mathf.Abs(player.velocity.y) > yVelocityExpload) {
            if (player.killPlayer(Player.DEATH_TYPE_EXPLOAD_SPIKED, false, col.transform.position))
                setHasBlood();
        } else {
            if (player.killPlayer(Player.DEATH_TYPE_SPIKED, true, col.transform.position))
                setHasBlood();
        }
    }
}
