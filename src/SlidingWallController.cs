/*
 * Opens a sliding wall while its ActivateeController reports active and closes it afterwards,
 * driving the child "SlidingWall" Animator through IDLE, UP and DOWN. While the wall closes, a ray
 * cast from the collider edge that faces shutDirection kills any player it hits. After the wall
 * stops being active, DOWN lasts until animationLengthDown seconds past the last active frame, and
 * then the wall rests in IDLE. Nothing runs while GameManager.Instance.timeSync is negative.
 */
using UnityEngine;

public class SlidingWallController : MonoBehaviour {

	private const int IDLE = 0;
	private const int UP = 1;
	private const int DOWN = 2;
	private float animationLengthDown = 0.4f;

	public AudioClip openDoorClip;
	public AudioClip closeDoorClip;

	public LayerMask rayMask; 
	AudioSFXController audioSFXC;
	GameObject slidingwallChild;
	Animator myAnimator;
	BoxCollider2D bCollider;
	ActivateeController activateeC;

	float verticalRaySpacing;

	RaycastOrigins raycastOrigins;
	public float verticalRayCount = 1;
	public float rayCastLength = 0.25f;
	public SHUT_DIRECTION shutDirection;
	int state = IDLE;
	bool wasActive;
	float wasActiveTime;

	// Use this for initialization
	void Start () {
		Transform slidingwallParent = transform.FindChild ("SlidingWall");
		slidingwallChild = slidingwallParent.gameObject;

		bCollider = slidingwallParent.GetComponent<BoxCollider2D> ();
		audioSFXC = GetComponent<AudioSFXController> ();
		myAnimator = slidingwallChild.GetComponent<Animator> ();
		activateeC = GetComponent<ActivateeController> ();

		UpdateRaycastOrigins ();
    }

	// Update is called once per frame
	void Update () {
		if (GameManager.Instance.timeSync < 0) {
			return;
		}
		if (activateeC.isActive () ) {
			// This is reset on every active frame, so the closing window counts from the last
			// active frame. For example, a last active frame at 10.0 keeps the wall in DOWN until
			// Time.time reaches 10.4.
			wasActiveTime = Time.time + animationLengthDown;
			wasActive = true;

			if (state != UP) {
				audioSFXC.playClip (openDoorClip);
			}

			state = UP;
		} else if (!activateeC.isActive () && wasActive) {
			if (state != DOWN) {
				audioSFXC.playClip (closeDoorClip);
			}
			
			// The bounds are read again on each closing frame, so the ray follows the collider as
			// it moves.
			UpdateRaycastOrigins ();
			checkForRaycastHits ();

			state = DOWN;
			if (Time.time - wasActiveTime >= 0) {
				wasActive = false;
			}
		} else if (!activateeC.isActive () && !wasActive) {
			wasActiveTime = 0;
			state = IDLE;
		}

		myAnimator.SetInteger ("state", state);
    }
		
	void checkForRaycastHits() {
		if (shutDirection == SHUT_DIRECTION.DOWN) {
			// The rays use the transform's own axes. UP has no branch here, so no ray is cast for
			// it.
			checkForRayHit (-transform.up);
		} else if (shutDirection == SHUT_DIRECTION.LEFT) {
			checkForRayHit (-transform.right);
		} else if (shutDirection == SHUT_DIRECTION.RIGHT) {
			checkForRayHit (transform.right);
		}
	}

	private void checkForRayHit(Vector3 rayDirection) {
		RaycastHit2D hit = Physics2D.Raycast (raycastOrigins.middleBottomPoint, rayDirection, rayCastLength, rayMask);

		if (hit) {
			if (hit.collider.tag == "Player") {
				Player player = hit.collider.gameObject.GetComponent<Player> ();
				player.killPlayer (Player.DEATH_TYPE_SMASHED, false, player.transform.position);
			}
		}
	}

	public void UpdateRaycastOrigins() {
		Bounds bounds = bCollider.bounds;

		raycastOrigins.btmLeft = new Vector2 (bounds.min.x, bounds.min.y);
		raycastOrigins.btmRight = new Vector2 (bounds.max.x, bounds.min.y);
		raycastOrigins.topLeft = new Vector2 (bounds.min.x, bounds.max.y);
		raycastOrigins.topRight = new Vector2 (bounds.max.x, bounds.max.y);

		if (shutDirection == SHUT_DIRECTION.DOWN) {
			// The origin is the midpoint of the edge that faces the shut direction. Bounds with
			// min (0,0) and max (2,4) give (1,0) for DOWN and (2,2) for RIGHT.
			raycastOrigins.middleBottomPoint = (raycastOrigins.btmRight + raycastOrigins.btmLeft) / 2;
		} else if (shutDirection == SHUT_DIRECTION.RIGHT ) {
			raycastOrigins.middleBottomPoint = (raycastOrigins.btmRight + raycastOrigins.topRight) / 2;
		} else if (shutDirection == SHUT_DIRECTION.LEFT) {
			raycastOrigins.middleBottomPoint = (raycastOrigins.btmLeft + raycastOrigins.topLeft) / 2;
		}
	}

	public struct RaycastOrigins {
		public Vector3 btmLeft, btmRight; 
		public Vector3 topLeft, topRight;
		public Vector3 middleBottomPoint;
	}

	public enum SHUT_DIRECTION {
		DOWN, UP, 
		LEFT, RIGHT
	}
}
