using UnityEngine;

/// <summary>
/// On the main camera: follows its target (the ninja, or an AI runner at the end of a level)
/// through a focus area around the target's collider, looks ahead the way the target faces, smooths
/// the look-ahead and the height with SmoothDamp and keeps its position inside the camera bounds.
/// </summary>
public class CameraFollow : MonoBehaviour {

	// Changed over time by CameraSettingsColliderC.
	public float verticalOffset = 0.75f;
	public float lookAheadDstX = 4f;
	public float lookSmoothTimeX = 0.5f;
	public float verticalSmoothTime = 0.3f;

	// The target moves inside this area without moving the camera.
	public Vector2 focusAreaSize = new Vector2(3f, 5f);

	// Limits of the camera's position, set in the scene and changed by camera colliders and
	// secrets.
	public float cameraXMin = float.NegativeInfinity;
	public float cameraXMax = float.PositiveInfinity;
	public float cameraYMin = float.NegativeInfinity;
	public float cameraYMax = float.PositiveInfinity;

	// Zoom on the winner at the end of a level.
	public float winOrthographicSize = 6f;
	public float winZoomSpeed = 2f;

	private Camera cam;
	private float cameraZ;

	private PlayerController2D target;
	private FocusArea focusArea;
	private bool focusAreaSet;

	private float currentLookAheadX;
	private float targetLookAheadX;
	private float smoothLookVelocityX;
	private float smoothVelocityY;

	private float shakeEndTime;
	private float shakeStrength;
	private Vector2 shakeOffset;

	private bool zoomingForWin;

	void Awake() {
		cam = GetComponent<Camera>();
		cameraZ = transform.position.z;
	}

	void LateUpdate() {
		if (target == null) {
			return;
		}

		// A dead ninja's collider is off, so the focus holds where it was until it is back.
		if (target.bCollider.enabled) {
			if (!focusAreaSet) {
				focusArea = new FocusArea(target.bCollider.bounds, focusAreaSize);
				focusAreaSet = true;
			}
			else {
				focusArea.Update(target.bCollider.bounds);
			}
		}
		if (!focusAreaSet) {
			return;
		}

		Vector2 focusPosition = focusArea.centre + Vector2.up * verticalOffset;

		// The look-ahead turns to the facing side while the target pushes the focus area sideways,
		// and stays where it is when the target stops.
		if (focusArea.velocity.x != 0) {
			targetLookAheadX = target.collisions.faceDir * lookAheadDstX;
		}
		currentLookAheadX = Mathf.SmoothDamp(currentLookAheadX, targetLookAheadX, ref smoothLookVelocityX, lookSmoothTimeX);
		focusPosition.x += currentLookAheadX;

		// Height is smoothed from where the camera is (less last frame's shake), so a camera moved
		// by a teleport carries on from there.
		float currentY = transform.position.y - shakeOffset.y;
		focusPosition.y = Mathf.SmoothDamp(currentY, focusPosition.y, ref smoothVelocityY, verticalSmoothTime);

		focusPosition.x = Mathf.Clamp(focusPosition.x, cameraXMin, cameraXMax);
		focusPosition.y = Mathf.Clamp(focusPosition.y, cameraYMin, cameraYMax);

		shakeOffset = Vector2.zero;
		if (Time.time < shakeEndTime) {
			shakeOffset = new Vector2(Random.Range(-shakeStrength, shakeStrength), Random.Range(-shakeStrength, shakeStrength));
		}

		transform.position = new Vector3(focusPosition.x + shakeOffset.x, focusPosition.y + shakeOffset.y, cameraZ);

		if (zoomingForWin) {
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, winOrthographicSize, winZoomSpeed * Time.deltaTime);
		}
	}

	//called by the player at spawn and respawn
	public void switchTarget(PlayerController2D newTarget) {
		target = newTarget;
		// Built from the target's collider on the first frame it is on.
		focusAreaSet = false;
	}

	//the camera follows an AI runner (end of a level)
	public void switchToAIPlayer(AIPlayerController aiPlayer) {
		switchTarget(aiPlayer.GetComponent<PlayerController2D>());
	}

	public void changeCameraXMin(float xMin) {
		cameraXMin = xMin;
	}

	public void changeCameraXMax(float xMax) {
		cameraXMax = xMax;
	}

	public void changeCameraYMin(float yMin) {
		cameraYMin = yMin;
	}

	public void changeCameraYMax(float yMax) {
		cameraYMax = yMax;
	}

	//the camera shakes by up to strength each way for duration seconds
	public void shakeCamera(float duration, float strength) {
		shakeEndTime = Time.time + duration;
		shakeStrength = strength;
	}

	//level won - centres on the winner and zooms in
	public void setZoomSettingsLevelWin() {
		lookAheadDstX = 0f;
		targetLookAheadX = 0f;
		zoomingForWin = true;
	}

	/// <summary>
	/// An area around the target that is pushed along only when the target's bounds leave it.
	/// velocity is how far it moved this frame.
	/// </summary>
	struct FocusArea {
		public Vector2 centre;
		public Vector2 velocity;
		float left, right;
		float top, bottom;

		public FocusArea(Bounds targetBounds, Vector2 size) {
			left = targetBounds.center.x - size.x / 2;
			right = targetBounds.center.x + size.x / 2;
			bottom = targetBounds.min.y;
			top = targetBounds.min.y + size.y;

			velocity = Vector2.zero;
			centre = new Vector2((left + right) / 2, (top + bottom) / 2);
		}

		public void Update(Bounds targetBounds) {
			float shiftX = 0;
			if (targetBounds.min.x < left) {
				shiftX = targetBounds.min.x - left;
			}
			else if (targetBounds.max.x > right) {
				shiftX = targetBounds.max.x - right;
			}
			left += shiftX;
			right += shiftX;

			float shiftY = 0;
			if (targetBounds.min.y < bottom) {
				shiftY = targetBounds.min.y - bottom;
			}
			else if (targetBounds.max.y > top) {
				shiftY = targetBounds.max.y - top;
			}
			top += shiftY;
			bottom += shiftY;

			centre = new Vector2((left + right) / 2, (top + bottom) / 2);
			velocity = new Vector2(shiftX, shiftY);
		}
	}
}
