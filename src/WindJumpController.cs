/*
 * Runs a wind pad that offers a touching, non-dashing player one extra boosted jump, then cycles
 * through timed die, dead and respawn stages. The player calls playerJumped back to start the
 * cycle, and Update advances each stage once waitForTime passes.
 */
using UnityEngine;

public class WindJumpController : MonoBehaviour {
	private const float SPAWN_ANIM_TIME = 0.4f;
	private const float DIE_ANIM_TIME = 0.35f;

	private const int IDLE = 0;
	private const int DIE = 1;
	private const int DEAD = 2;
	private const int SPAWN = 3;

	public float respawnTime = 3f;

	public float jumpDuration = 1f;
	public float boostedJump = 1.5f;

	public AudioClip windClip;
	public AudioClip playerJumpClip;

	private Animator animator;
	private AudioSFXController audioSFXC;

	private int state;
	private bool allowingAnotherJump;
	private float waitForTime;

	void Start () {
		animator = GetComponent<Animator> ();
		audioSFXC = GetComponent<AudioSFXController> ();
		audioSFXC.setLoopingSFX (windClip, true);
	}

	void OnTriggerStay2D(Collider2D col)
	{
		// Forwarding stay events re-offers the jump to a player still inside once resetAllowJump
		// clears the flag.
		OnTriggerEnter2D (col);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// The flag stops a new offer every physics step while one is pending.
		if (state == IDLE && !allowingAnotherJump && col.tag == "Player") {
			Player playerC = col.GetComponent<Player>();
			if (!playerC.isDashing()) {
				allowingAnotherJump = true;
				Invoke("resetAllowJump", jumpDuration);
				playerC.AllowAnotherJump(jumpDuration, playerJumped, boostedJump);
			}

		}
	}

	void resetAllowJump()
	{
		allowingAnotherJump = false;
	}

	public void playerJumped()
	{
		allowingAnotherJump = false;
		waitForTime = Time.time + DIE_ANIM_TIME;
		// Relies on IDLE, DIE, DEAD and SPAWN being consecutive numbers.
		state ++;
		audioSFXC.turnOffLooping ();
		audioSFXC.playClip (playerJumpClip, 0);
	}

	void Update () {
		if (state == IDLE) {
			// do nothing

		} else if (state == DIE){
			if (Time.time > waitForTime) {
				// With respawnTime 3, the pad stays dead three seconds after the 0.35 second die
				// animation.
				waitForTime = Time.time + respawnTime;
				state ++;
			}
		} else if (state == DEAD) {
			if (Time.time > waitForTime) {
				audioSFXC.setLoopingSFX (windClip, false);
				audioSFXC.turnOnLoopingFadeIn(SPAWN_ANIM_TIME);
				waitForTime = Time.time + SPAWN_ANIM_TIME;
				state++;
			}
		} else {
			// its spawn, so wait for spawn
			// check for time to change state to idle
			if (Time.time > waitForTime) {
				state = IDLE;
			}
		}

		animator.SetInteger ("state", state);
	}
}
