using UnityEngine;

/// <summary>
/// Paddle chases the ball vertically, easing its velocity toward plus or minus speed and capping
/// the result at speed.
/// </summary>
public class PongAI : MonoBehaviour {

    public Ball theBall;
    Rigidbody2D rigidBody;
    public float speed = 30;
    public float lerpSpeed = 1;

    // Use this for initialization
    void Start () {
        rigidBody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate ()
    {
        Vector2 velocity = rigidBody.velocity;

        // Exact equality of the two y values is the only case that eases toward zero.
        if (theBall.transform.position.y > transform.position.y)
        {
            // need to reset to avoid a jumpy effect on the paddle when leveraging the 'Lerp()' function
            if (rigidBody.velocity.y < 0)
            {
                velocity = Vector2.zero;
            }

            // With lerpSpeed 1 at 50 physics steps per second, each step moves the velocity 2% of
            // the way to the target.
            velocity = Vector2.Lerp(velocity, Vector2.up * speed, lerpSpeed * Time.deltaTime);
        }
        else if (theBall.transform.position.y < transform.position.y)
        {
            // need to reset to avoid a jumpy effect on the paddle when leveraging the 'Lerp()' function
            if (rigidBody.velocity.y > 0)
            {
                velocity = Vector2.zero;
            }

            velocity = Vector2.Lerp(velocity, Vector2.down * speed, lerpSpeed * Time.deltaTime);
        }
        else
        {
            velocity = Vector2.Lerp(rigidBody.velocity, Vector2.zero * speed, lerpSpeed * Time.deltaTime);
        }

        // ensuring that the velocity won't exceed a specific max value
        if (Mathf.Abs(velocity.y) > speed)
        {
            // Clamping also zeroes any x component, so the paddle only ever moves vertically.
            velocity = new Vector2(0, Mathf.Sign(velocity.y) * speed);
        }

        rigidBody.velocity = velocity;
    }
}
