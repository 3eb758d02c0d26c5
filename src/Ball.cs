using UnityEngine;

/// <summary>
/// Pong ball: launched at speed to a random side when it appears, it bounces off the paddles
/// (objects with a PongAI) in x and off anything else it touches in y.
/// </summary>
public class Ball : MonoBehaviour {

	public float speed = 10f;

	private Rigidbody2D rigidBody;

	void Start () {
		rigidBody = GetComponent<Rigidbody2D>();
		float dirX = (Random.Range(0, 2) == 0) ? -1f : 1f;
		rigidBody.velocity = new Vector2(dirX, Random.Range(-0.5f, 0.5f)).normalized * speed;
	}

	void OnTriggerEnter2D (Collider2D col) {
		Vector2 velocity = rigidBody.velocity;
		// The new sign points away from what was hit, so a long overlap never flips it back.
		if (col.GetComponent<PongAI>() != null) {
			velocity.x = Mathf.Sign(transform.position.x - col.transform.position.x) * Mathf.Abs(velocity.x);
		} else {
			velocity.y = Mathf.Sign(transform.position.y - col.transform.position.y) * Mathf.Abs(velocity.y);
		}
		rigidBody.velocity = velocity;
	}
}
