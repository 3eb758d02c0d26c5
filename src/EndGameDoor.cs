using UnityEngine;

/// <summary>
/// Door in the secret ending: opening lets the player through, closing shuts him in.
/// </summary>
public class EndGameDoor : MonoBehaviour {

	private const int OPEN = 1;
	private const int CLOSED = 2;

	private Animator myAnimator;
	private BoxCollider2D bCollider;

	void Start () {
		myAnimator = GetComponent<Animator>();
		bCollider = GetComponent<BoxCollider2D>();
	}

	public void OpenDoor() {
		myAnimator.SetInteger("state", OPEN);
		bCollider.enabled = false;
	}

	public void CloseDoor() {
		myAnimator.SetInteger("state", CLOSED);
		bCollider.enabled = true;
	}
}
