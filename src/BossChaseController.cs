using UnityEngine;

/// <summary>
/// Boss (tag Boss) that chases the ninja along its own right axis: it runs toward the ninja's
/// position on that axis at moveSpeed. A crank boost launches it through applyForce, as
/// Player.applyForce launches the ninja.
/// </summary>
public class BossChaseController : MonoBehaviour {

	public float moveSpeed = 8f;
	public float accelerationTime = .2f;

	private Transform target;

	private Vector2 velocity;
	private float velocityXSmoothing;
	private float velocityYSmoothing;

	private Vector2 appliedForce = Vector2.zero;
	private float appliedStep;
	private bool velocityWasReset = false;

	void Start () {
		target = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update () {
		// A negative timeSync freezes the boss like the enemies.
		if (GameManager.Instance.timeSync < 0) {
			return;
		}

		// The ninja's offset projected on the axis gives the direction to run.
		Vector2 axis = transform.right;
		float alongAxis = Vector2.Dot(target.position - transform.position, axis);
		Vector2 targetVelocity = axis * Mathf.Sign(alongAxis) * moveSpeed;

		// Any speed a boost added eases back to the chase speed.
		velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocity.x, ref velocityXSmoothing, accelerationTime);
		velocity.y = Mathf.SmoothDamp(velocity.y, targetVelocity.y, ref velocityYSmoothing, accelerationTime);

		if (appliedForce != Vector2.zero) {
			HandleAppliedForce();
		}

		transform.position += (Vector3)(velocity * Time.deltaTime);
	}

	/// <summary>
	/// Same parameters as Player.applyForce: the force is scaled by 40 and decays by step * 30 per
	/// second; resetForces replaces the force instead of adding to it, and resetVelocity makes the
	/// boost start from rest.
	/// </summary>
	public void applyForce(Vector2 force, float step, bool resetForces, bool resetVelocity) {
		if (resetVelocity) {
			velocityWasReset = true;
		}

		if (resetForces) {
			appliedForce = new Vector2(force.x * 40, force.y * 40);
		} else {
			appliedForce = new Vector2((appliedForce.x + force.x) * 40, (appliedForce.y + force.y) * 40);
		}

		appliedStep = step * 30;
	}

	void HandleAppliedForce() {
		if (velocityWasReset) {
			velocityWasReset = false;
			velocity = Vector2.zero;
			velocityXSmoothing = 0;
			velocityYSmoothing = 0;
		}

		velocity = new Vector2(velocity.x + appliedForce.x * Time.deltaTime, velocity.y + appliedForce.y * Time.deltaTime);

		appliedForce = Vector2.MoveTowards(appliedForce, Vector2.zero, appliedStep * Time.deltaTime);
	}
}
