using UnityEngine;

/// <summary>
/// The ninja's collision mover. Move casts rays from inside his box collider against the colliders
/// on collisionMask, shortens the move at the nearest hit, records the contacts in collisions and
/// then translates the transform.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class PlayerController2D : MonoBehaviour {

	/// <summary>
	/// Rays start this far inside the box, so a ray never begins inside the wall it touches.
	/// </summary>
	const float skinWidth = .015f;

	public LayerMask collisionMask;

	public int horizontalRayCount = 4;
	public int verticalRayCount = 4;

	float horizontalRaySpacing;
	float verticalRaySpacing;

	[HideInInspector]
	public BoxCollider2D bCollider;

	[HideInInspector]
	public RaycastOrigins raycastOrigins;

	[HideInInspector]
	public CollisionInfo collisions;

	void Awake() {
		bCollider = GetComponent<BoxCollider2D>();
		collisions.faceDir = 1;
	}

	/// <summary>
	/// standingOnPlatform is set by movers that carry the ninja (conveyors), so he counts as
	/// grounded after their push.
	/// </summary>
	public void Move(Vector3 moveAmount, bool standingOnPlatform = false) {

		UpdateRaycastOrigins();
		collisions.Reset();

		// faceDir keeps its last value while there is no horizontal move.
		if(moveAmount.x != 0) {
			collisions.faceDir = (int)Mathf.Sign(moveAmount.x);
		}

		HorizontalCollisions(ref moveAmount);
		VerticalCollisions(ref moveAmount);

		transform.Translate(moveAmount);

		if(standingOnPlatform) {
			collisions.below = true;
		}
	}

	/// <summary>
	/// Rays go the facing way even without a horizontal move, so a wall the ninja rests against
	/// still counts as touched (needed for the wall slide, where his x speed is held at 0).
	/// </summary>
	void HorizontalCollisions(ref Vector3 moveAmount) {
		float directionX = collisions.faceDir;
		float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;

		if(Mathf.Abs(moveAmount.x) < skinWidth) {
			rayLength = 2 * skinWidth;
		}

		for(int i = 0; i < horizontalRayCount; i++) {
			Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
			rayOrigin += Vector2.up * (horizontalRaySpacing * i);
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, collisionMask);

			// A distance of 0 means the ray began inside a collider; it does not block, so the
			// ninja can leave a collider he overlaps.
			if(hit && hit.distance != 0) {
				moveAmount.x = (hit.distance - skinWidth) * directionX;
				rayLength = hit.distance;

				collisions.left = directionX == -1;
				collisions.right = directionX == 1;
				// Walls tagged ObstacleNoWallSlide (the wooden walls kunai stick in) cannot be slid on.
				collisions.canWallSlide = hit.collider.tag != "ObstacleNoWallSlide";
			}
		}
	}

	/// <summary>
	/// Without a vertical move the rays go down a skin's length, so standing still on the ground
	/// still counts as below.
	/// </summary>
	void VerticalCollisions(ref Vector3 moveAmount) {
		float directionY = (moveAmount.y > 0) ? 1 : -1;
		float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

		if(Mathf.Abs(moveAmount.y) < skinWidth) {
			rayLength = 2 * skinWidth;
		}

		for(int i = 0; i < verticalRayCount; i++) {
			Vector2 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
			// Cast from where the horizontal move has already taken the box.
			rayOrigin += Vector2.right * (verticalRaySpacing * i + moveAmount.x);
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, collisionMask);

			if(hit) {
				moveAmount.y = (hit.distance - skinWidth) * directionY;
				rayLength = hit.distance;

				collisions.below = directionY == -1;
				collisions.above = directionY == 1;
			}
		}
	}

	/// <summary>
	/// Corners of the collider's bounds inset by the skin, in world space, and the ray spacing.
	/// </summary>
	public void UpdateRaycastOrigins() {
		Bounds bounds = bCollider.bounds;
		bounds.Expand(skinWidth * -2);

		raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
		raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
		raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
		raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);

		// At least 2 rays a side, so the spacing never divides by zero.
		horizontalRayCount = Mathf.Clamp(horizontalRayCount, 2, int.MaxValue);
		verticalRayCount = Mathf.Clamp(verticalRayCount, 2, int.MaxValue);

		horizontalRaySpacing = bounds.size.y / (horizontalRayCount - 1);
		verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
	}

	/// <summary>
	/// Midpoints of the four inset edges. updateOrigins first refreshes the corners, which
	/// otherwise are those from before the last move.
	/// </summary>
	public void CalculateMiddles(bool updateOrigins) {
		if(updateOrigins) {
			UpdateRaycastOrigins();
		}

		raycastOrigins.middleTop = (raycastOrigins.topLeft + raycastOrigins.topRight) / 2;
		raycastOrigins.middleBottom = (raycastOrigins.bottomLeft + raycastOrigins.bottomRight) / 2;
		raycastOrigins.middleLeft = (raycastOrigins.topLeft + raycastOrigins.bottomLeft) / 2;
		raycastOrigins.middleRight = (raycastOrigins.topRight + raycastOrigins.bottomRight) / 2;
	}

	public struct RaycastOrigins {
		public Vector2 topLeft, topRight;
		public Vector2 bottomLeft, bottomRight;
		public Vector2 middleTop, middleBottom, middleLeft, middleRight;
	}

	public struct CollisionInfo {
		public bool above, below;
		public bool left, right;
		public bool canWallSlide;

		/// <summary>
		/// 1 facing right, -1 facing left.
		/// </summary>
		public int faceDir;

		public void Reset() {
			above = below = false;
			left = right = false;
			canWallSlide = false;
		}
	}
}
