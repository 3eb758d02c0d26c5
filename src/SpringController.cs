/*
 * Bounces a player who enters the trigger. It resets their jump state, pushes them along the
 * spring child's up axis, plays a sound and runs the spring animation. bounceCount tags each
 * bounce, so a waiting turn-off coroutine acts only if no newer bounce has come since it was
 * scheduled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpringController : MonoBehaviour {

	const int COL_TYPE_PLAYER = 1;

	public AudioClip bounceClip;

	const float springResetTime = 1f;
	const float springApplyForceTime = 0f;

	AudioSFXController audioSFXC;
	Animator myAnimator;
	bool springAnimating;
	float forceStep;
	GameObject springChild;
	public float forceApplied = 3f;
	int bounceCount;

	// Use this for initialization
	void Start () {
		audioSFXC = GetComponent<AudioSFXController> ();

		Transform springParent = transform.FindChild ("Spring");
		springChild = springParent.gameObject;
		myAnimator = springChild.GetComponent<Animator> ();
		// The scaling is applied once, in Start; with the default of 3, the push becomes 3.75 and
		// forceStep becomes 15.
		forceApplied = forceApplied * 1.25f;
		forceStep = forceApplied * 4;
	}

	void OnTriggerStay2D(Collider2D col)
	{
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player") {
			Player player = col.gameObject.GetComponent<Player> ();
			player.DisableDoubleJump (.1f);
			player.DoubleJumpReset ();
			player.ResetJumpAnimation ();
			ApplyForceToPlayerNum ();

			collisionOccuredSpring (COL_TYPE_PLAYER);
		} 
	}

	public void collisionOccuredSpring(int coliderType) {
		bounceCount++;

		switch (coliderType) {
		case COL_TYPE_PLAYER:
			audioSFXC.playClip (bounceClip);
			if (springAnimating) {
				StartCoroutine (ResetAnimation (.05f));
			} else {
				springAnimating = true;
				StartCoroutine (TurnOffAnimation (springResetTime, bounceCount));
				myAnimator.SetBool ("Spring", springAnimating);
			}
			break;
		}
	}

	void ApplyForceToPlayerNum () {
		// The force goes to the player held by GameManager, not to the collider that entered.
		Player player = GameManager.Instance.getPlayer ();
		player.applyForce (springChild.transform.up * forceApplied, forceStep, true, true);
	}

	IEnumerator TurnOffAnimation(float delay, int bounceCountLocal) {
		yield return new WaitForSeconds (delay);
		// For example, bounce 1 at t=0 schedules a turn-off at t=1. Bounce 2 at t=0.6 restarts the
		// animation and schedules a new turn-off for count 2. At t=1 the first coroutine sees 1 !=
		// 2 and leaves the animation on.
		if (bounceCountLocal == bounceCount) {
			springAnimating = false;
			myAnimator.SetBool ("Spring", springAnimating);
		}
	}

	IEnumerator ResetAnimation(float delay) {
		springAnimating = false;
		myAnimator.SetBool ("Spring", springAnimating);
		yield return new WaitForSeconds (delay);
		springAnimating = true;
		myAnimator.SetBool ("Spring", springAnimating);
		StartCoroutine (TurnOffAnimation (springResetTime, bounceCount));
	}
}
