/*
 * Kills players, enemies and sword enemies that touch the blade's trigger, then marks the blade
 * bloody and plays a kill sound. Stay events reuse the enter logic, so a victim that stays inside
 * is checked again on each physics step. Enemies are skipped once IsDead reports true. For
 * players, blood and sound follow only when killPlayer returns true.
 */
using UnityEngine;

public class SawbladeControllerS : MonoBehaviour 
{
	public AudioClip loopClip;
	public AudioClip sawKill;
    public bool hasLoopingSFX = true;

    Animator myAnimator;

	ActivateeController activateeC;
	AudioSFXController audioSFXC;

	void Start()
	{
        myAnimator = GetComponent<Animator>();
		audioSFXC = GetComponent<AudioSFXController> ();
        if (hasLoopingSFX)
        {
            // When hasLoopingSFX is set, the loop starts as soon as the blade starts.
            audioSFXC.setLoopingSFX(loopClip, true);
        }
    }

	void OnTriggerEnter2D(Collider2D col)
	{
        if (col.tag == "Player")
        {
            killPlayerOnCollision(col);
        }
        else if (col.tag == "Enemy")
        {
            EnemyController enemyController = col.GetComponent<EnemyController>();
            if (!enemyController.IsDead())
            {
                enemyController.kill(EnemyController.DEATH_TYPE_SAW_BLADE, col.transform.position);
                collisionOccuredSaw(true);
            }
        }
        else if (col.tag == "EnemySword")
        {
            EnemySwordController enemyswordController = col.GetComponent<EnemySwordController>();
            if (!enemyswordController.IsDead())
            {
                enemyswordController.kill(EnemySwordController.DEATH_TYPE_SAW_BLADE, col.transform.position, null);
                collisionOccuredSaw(true);
            }
        }
	}

	void OnTriggerStay2D(Collider2D col)
	{
		OnTriggerEnter2D (col);
	}

	void killPlayerOnCollision(Collider2D col) {
        Player player = col.gameObject.GetComponent<Player>();
        if (player.killPlayer(Player.DEATH_TYPE_SAW, false, col.transform.position))
        {
            collisionOccuredSaw(true);
        }
    }

	/// <summary>
	/// Passing false only raises the Animator's hasBlood flag and plays no sound.
	/// </summary>
	public void collisionOccuredSaw(bool playSound) {
        myAnimator.SetBool("hasBlood", true);
        if (playSound)
        {
            // Looping is stopped before the kill clip plays. When the blade loops,
            // playClipAndLoopAfter is given the loop clip to return to.
            audioSFXC.turnOffLooping();
            if (hasLoopingSFX)
            {
                audioSFXC.playClipAndLoopAfter(sawKill, loopClip);
            }
            else
            {
                audioSFXC.playClip(sawKill);
            }
        }
	}
}
