using UnityEngine;

/// <summary>
/// A pounder brick: its sprite shows only while its position is inside the pounder's visible
/// bounds, so bricks stacked above the travel stay hidden.
/// </summary>
public class PounderBrickVisableController : MonoBehaviour {

	private Bounds boundary;
	private SpriteRenderer sRenderer;

	void Start () {
		sRenderer = GetComponent<SpriteRenderer>();
	}

	void Update () {
		Vector3 pos = transform.position;
		sRenderer.enabled = pos.x >= boundary.min.x && pos.x <= boundary.max.x
			&& pos.y >= boundary.min.y && pos.y <= boundary.max.y;
	}

	public void setBoundaryPoint(Bounds bounds) {
		boundary = bounds;
	}
}
