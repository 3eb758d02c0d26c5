using UnityEngine;

/// <summary>
/// Functionality for WinPoint.
/// </summary>
public class WinPoint : MonoBehaviour {

	/// <summary>
	/// Delay in seconds before the win clip plays; the gizmo also reuses it as its cross
	/// half-length.
	/// </summary>
	private const float delayPlay = 0.3f;

	public AudioClip winClip;

	public bool demoEnd;

	public ActivateeController[] activateControllers;
	public ActivateeController[] deactivateControllers;
	
	private AudioSFXController audioSFXC;
	private Animator animator;
	/// <summary>
	/// Latches after the first valid player contact so the win sequence can never run twice.
	/// </summary>
	private bool runOnce;

	public bool makesPlayerWin = true;

	// Use this for initialization.
	private void Start () {
		audioSFXC = GetComponent<AudioSFXController>();
		animator = GetComponent<Animator>();

		// A demo-end point in the demo build ends the demo instead of completing the level.
		if (demoEnd && GameModeManager.IS_DEMO) {
			makesPlayerWin = false;
		}
	}

	/// <summary>
	/// Check collision with player.
	/// Make him win if he hits this object.
	/// </summary>
	/// <param name="col">Collider2D</param>
	private void OnTriggerEnter2D(Collider2D col) {
		// Contacts from dead or paused players do not set the latch, so a later valid contact can
		// still trigger.
		if (runOnce) return;
		if (col.tag == "Player") {
			Player scr = col.gameObject.GetComponent<Player>();
			if (scr.IsAlive() && !scr.isPaused()) {
				runOnce = true;
				
				// The latch is set before this return, so in replay mode this point stays inert
				// for the rest of its life.
				if (ReplayManager.Instance.isReplayMode) return;

				if (makesPlayerWin) GameManager.Instance.levelComplete(false, true);
				activateDeactivate();
				winAnimation();

				if (demoEnd && GameModeManager.IS_DEMO) {
					GameManager.Instance.EndGameDemo(false);
				}
			}
		}
	}

	/// <summary>
	/// Activate and deactivate different objects with controller.
	/// </summary>
	public void activateDeactivate() {
		// Either array may be left unassigned or empty in the inspector; both are skipped then.
		if (activateControllers != null && activateControllers.Length > 0) {
			foreach (ActivateeController activateController in activateControllers) {
				activateController.setActive(true);
			}
		}
		if (deactivateControllers != null && deactivateControllers.Length > 0) {
			foreach (ActivateeController activateController in deactivateControllers) {
				activateController.setActive(false);
			}
		}
	}

	/// <summary>
	/// Play win animation.
	/// </summary>
	public void winAnimation() {
		// The animator is expected to have an integer parameter "state"; 1 selects the win
		// animation.
		animator.SetInteger("state", 1);
		audioSFXC.playClip(winClip, delayPlay);
	}

	/// <summary>
	/// Draw Cross to visualize end point.
	/// </summary>
	private void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		float lineV = delayPlay;
		Gizmos.DrawLine(transform.position - Vector3.up * lineV, transform.position + Vector3.up * lineV);
		Gizmos.DrawLine(transform.position - Vector3.left * lineV, transform.position + Vector3.left * lineV);
	}
}
