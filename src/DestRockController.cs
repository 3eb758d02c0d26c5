/*
 * Breakable rock that crumbles once a player touches it or its activatee turns active, then sinks
 * and destroys itself. Start caches components and works out the sink target, sink speed and ray
 * spacing. Update runs a three-state machine (idle, break, shatter) and copies the state into the
 * animator's "breakstate" integer every frame. While idle and on screen it casts rows of rays from
 * the inset collider edges, and a hit calls initiateBreak, which starts the break timer only from
 * idle.
 */
using UnityEngine;

public class DestRockController : MonoBehaviour {
	
	private float moveDownTime = 0.5f;

	public float breakTime = 1f;
	public float shatterTime = 1f;
	
	private const int IDLE_STATE = 0;
	private const int BREAK_STATE = 1;
	private const int SHATTER_STATE = 2;
	
	private int state;
	
	private float waitForTime;
	
	public const float skinWidth = .06f;
	private const float lerpThreshold = .05f;

	//SOUNDS
	public AudioClip crumbleClip;
	public AudioClip disintegrateClip;
	private AudioSFXController audioSFXC;

	public LayerMask layerMask;
	
	[HideInInspector]
	public float horizontalRaySpacing;
	[HideInInspector]
	public float verticalRaySpacing;
	
	[HideInInspector]
	public BoxCollider2D bCollider;
	
	public float rayLength = 0.3f;
	
	public RaycastOrigins raycastOrigins;
	public struct RaycastOrigins {
		public Vector2 topLeft, topRight;
		public Vector2 bottomLeft, bottomRight;
	}

	public bool useActivatee;
	private ActivateeController activateeC;

	private SpriteRenderer sRenderer;
	private Animator myAnimator;

	private float colliderPositionY;
	private float lerpSpeed;
	private float newY;

	public int rayCount = 4;

	public void Start() {
		audioSFXC = GetComponent<AudioSFXController>();
		
		bCollider = GetComponent<BoxCollider2D>();
		myAnimator = GetComponent<Animator>();
		sRenderer = GetComponent<SpriteRenderer>();
		
		// The sink distance is 1.3 times the collider height. For example, height 1 at y 5 gives a
		// drop of 1.3, a lerpSpeed of 2.6 and a target y of 3.7.
		colliderPositionY = bCollider.bounds.size.y * 1.3f;
		newY = transform.position.y;
		
		lerpSpeed = colliderPositionY / moveDownTime;
		
		colliderPositionY = newY - colliderPositionY;
		
		if(useActivatee) {
			activateeC = GetComponent<ActivateeController>();
		}
		
		CalculateRaySpacing();
	}

	public bool checkForRayCastHits(Vector2 rayCastOrigin, Vector2 raySpaceDir, Vector2 dir, float raySpacing) {
		for (int i = 0; i < rayCount; i++) {
			Vector2 rayOrigin = rayCastOrigin;
			rayOrigin += (raySpaceDir * (raySpacing * i));
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, dir, rayLength, layerMask);
			
			// Zero-distance hits are skipped, since a ray that starts inside a collider reports
			// distance 0.
			if (hit && hit.distance != 0) {
				Player p = hit.collider.GetComponent<Player>();
				
				// A Player that is neither alive nor dying is ignored and the next ray is tried.
				// Any other hit breaks the rock and ends the scan.
				if(!p.isAlive && !p.isDying) {
					continue;
				}

				initiateBreak();
				return true;
			}
		}

		return false;
	}

	public void initiateBreak() {
		// Only idle starts a break, so repeated triggers neither replay the crumble sound nor push
		// the timer back.
		if(state == IDLE_STATE) {
			audioSFXC.playClip(crumbleClip);
			state = BREAK_STATE;
			waitForTime = Time.time + breakTime;
		}
	}

	public void Update() {
		switch(state) {
		case IDLE_STATE:
			if(!sRenderer.isVisible) break;
			UpdateRaycastOrigins();
			
			if (checkForRayCastHits(raycastOrigins.bottomRight, Vector2.up, Vector2.right, horizontalRaySpacing)) {
				break;
			}
			
			if (checkForRayCastHits(raycastOrigins.bottomLeft, Vector2.up, Vector2.left, horizontalRaySpacing)) {
				break;
			}
			
			if (checkForRayCastHits(raycastOrigins.topLeft, Vector2.right, Vector2.up, verticalRaySpacing)) {
				break;
			}

			if (checkForRayCastHits(raycastOrigins.bottomRight, Vector2.left, Vector2.down, verticalRaySpacing)) {
				break;
			}
			break;
		case BREAK_STATE:
			if(Time.time - waitForTime >= 0) {
				waitForTime = Time.time + shatterTime;
				state = SHATTER_STATE;
				// With the collider off, whatever stood on the rock drops through while it sinks.
				bCollider.enabled = false;
			}
			break;
		case SHATTER_STATE:
			audioSFXC.playClipOnceNoRepeat(disintegrateClip);
			if(newY >= colliderPositionY + lerpThreshold) {
				// Each frame Lerp closes a fraction lerpSpeed*deltaTime of the remaining gap,
				// about 0.043 at 60 fps with speed 2.6. The rock therefore slows near the target
				// and is destroyed once it is within lerpThreshold of it.
				newY = Mathf.Lerp(newY, colliderPositionY, lerpSpeed * Time.deltaTime);
				transform.position = new Vector3(transform.position.x, newY, 0);
			} else {
				Destroy(gameObject);
			}
			break;
		}

		// This runs after the switch every frame, even off screen; initiateBreak ignores it unless
		// the rock is still idle.
		if(useActivatee && activateeC.isActive()) {
			initiateBreak();
		}

		myAnimator.SetInteger("breakstate", state);
	}

	public void UpdateRaycastOrigins() {
		Bounds bounds = bCollider.bounds;
		bounds.Expand(skinWidth * -1.5f);
		
		raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
		raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
		raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
		raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
	}
	
	public void CalculateRaySpacing() {
		Bounds bounds = bCollider.bounds;
		bounds.Expand(skinWidth * -2);
		
		// At least two rays are kept, so the division below never divides by zero.
		rayCount = Mathf.Clamp(rayCount, 2, int.MaxValue);
		
		
		// Expand(-0.12) shrinks the size by 0.12, so height 1 becomes 0.88, and 4 rays give a
		// spacing of 0.88/3, about 0.293.
		horizontalRaySpacing = bounds.size.y / (rayCount - 1);
		verticalRaySpacing = bounds.size.x / (rayCount - 1);
	}
}
