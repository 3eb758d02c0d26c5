/*
 * Carries players standing on top of a conveyor sideways each frame. Start sets the animator's
 * direction and speed from speed and measures the top edge once. Update then casts short upward
 * rays along that edge, collects each hit player at most once, and passes the frame's horizontal
 * step to that player's PlayerController2D. A player whose number is already listed in
 * AppliedForceManager is skipped, and each accepted player is added to that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConveryorController : MonoBehaviour
{
    /// <summary>
    /// Inset applied on every side of the collider before the rays are placed, so the rays start
    /// just inside the top edge.
    /// </summary>
    public const float skinWidth = .06f;

    public LayerMask passengerMask;

    public float speed = -3f;
    Vector2 velocity;

    public bool isActive = true;

    public AudioClip loopSound;
    private AudioSFXController audioSFXC;
    private Animator myAnimator;

    float verticalRaySpacing;
    BoxCollider2D bCollider;
    [SerializeField]
    public int verticalRayCount = 4;
    RaycastOrigins raycastOrigins;

    private float calculatedSpeed = 1;

    private List<PassengerMovement> passengerMovement;

    /// <summary>
    /// Caches each passenger's PlayerController2D so GetComponent runs only once per transform.
    /// </summary>
    private Dictionary<Transform, PlayerController2D> passengerDictionary = new Dictionary<Transform, PlayerController2D>();

    private SpriteRenderer sRenderer;

    public bool hasLoopingSFX = true;

    struct PassengerMovement
    {
        public Transform transform;
        public Vector3 velocity;
        public bool standingOnPlatform;

        public PassengerMovement(Transform _transform, Vector3 _velocity, bool _standingOnPlatform)
        {
            transform = _transform;
            velocity = _velocity;
            standingOnPlatform = _standingOnPlatform;
        }
    }

    void Start()
    {
        audioSFXC = GetComponent<AudioSFXController>();
        bCollider = GetComponent<BoxCollider2D>();
        velocity = Vector3.zero;
        myAnimator = GetComponent<Animator>();
        sRenderer = GetComponent<SpriteRenderer>();
        if(hasLoopingSFX)
            audioSFXC.setLoopingSFX(loopSound, true);

        if(speed < 0)
        {
            myAnimator.SetBool("reverse", true);
        }
        else
        {
            myAnimator.SetBool("reverse", false);
        }

        // Animation speed is stepped from the magnitude of speed. For example, speed -3 gives an
        // absolute value of 3, which falls in the second band and sets the animator speed to 2.
        if(Mathf.Abs(speed) >= 4f)
        {
            calculatedSpeed = 2.5f;
        }
        else if(Mathf.Abs(speed) >= 3f)
        {
            calculatedSpeed = 2f;
        }
        else if(Mathf.Abs(speed) >= 2f)
        {
            calculatedSpeed = 1.5f;
        }
        else
        {
            calculatedSpeed = 1;
        }

        myAnimator.speed = calculatedSpeed;

        UpdateRaycastOrigins();
        CalculateRaySpacing();
    }

    void Update()
    {
        // Skips all motion while the time sync value is negative or while no camera renders the
        // sprite.
        if (GameManager.Instance.timeSync < 0f || !sRenderer.isVisible)
            return;

        // velocity.y stays zero from Start, so passengers only move horizontally.
        velocity.x = speed * Time.deltaTime;
        CalculatePassengerMovement(velocity);
        MovePassengers();
    }

    void MovePassengers()
    {
        foreach (PassengerMovement passenger in passengerMovement)
        {
            if (!passengerDictionary.ContainsKey(passenger.transform))
            {
                passengerDictionary.Add(passenger.transform, passenger.transform.GetComponent<PlayerController2D>());
            }

            passengerDictionary[passenger.transform].Move(passenger.velocity, passenger.standingOnPlatform);
        }
    }

    void CalculatePassengerMovement(Vector3 velocity)
    {
        HashSet<Transform> movedPassengers = new HashSet<Transform>();
        // The list is rebuilt every frame, so MovePassengers only sees this frame's hits. With
        // zero speed the list stays empty.
        passengerMovement = new List<PassengerMovement>();

        if (velocity.x != 0)
        {
            float rayLength = 0.12f;

            for (int i = 0; i < verticalRayCount; ++i)
            {
                Vector2 rayOrigin = raycastOrigins.topLeft;
                rayOrigin += Vector2.right * (verticalRaySpacing * i);
                RaycastHit2D hit2d = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, passengerMask);

                if (hit2d)
                {

                    // A zero distance means the ray began inside a collider, and such hits are
                    // ignored.
                    if (hit2d && hit2d.distance != 0)
                    {
                        if(hit2d.collider.tag == "Player")
                        {
                            int playerNumber = hit2d.collider.gameObject.GetComponent<Player>().getPlayerNumber();
                            // Several rays can hit the same player. The HashSet and the
                            // AppliedForceManager list keep that player to a single move.
                            if(!AppliedForceManager.Instance.getPlayerMoved().Contains(playerNumber) && !movedPassengers.Contains(hit2d.transform))
                            {
                                AppliedForceManager.Instance.addPlayerMoved(playerNumber);
                                movedPassengers.Add(hit2d.transform);
                                passengerMovement.Add(new PassengerMovement(hit2d.transform, new Vector3(velocity.x, velocity.y), true));
                            }
                        }
                        

                    }
                }
            }
        }
    }

    /// <summary>
    /// Origins are computed in Start only. Calling this again after the collider moves places the
    /// rays at its new position.
    /// </summary>
    public void UpdateRaycastOrigins()
    {
        Bounds bound = bCollider.bounds;
        // Expanding by -2·skinWidth shrinks each side by skinWidth, so a collider 2 units wide
        // becomes 1.88 wide.
        bound.Expand(skinWidth * -2);

        raycastOrigins.topLeft = new Vector2(bound.min.x, bound.max.y);
    }

    public void CalculateRaySpacing()
    {
        Bounds bound = bCollider.bounds;
        bound.Expand(skinWidth * -2);

        // Requiring at least two rays keeps the divisor on the next line at one or more.
        verticalRayCount = Mathf.Clamp(verticalRayCount, 2, int.MaxValue); // assign the horizontal ray for a 2d object
        // Example: a width of 1.88 with 4 rays gives a spacing of 1.88/3 ≈ 0.627. This puts the
        // rays at 0, 0.627, 1.253 and 1.88 from the left edge.
        verticalRaySpacing = bound.size.x / (verticalRayCount - 1); // the spacing between the rays
    }

    public struct RaycastOrigins
    {
        public Vector2 topLeft;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawRay(transform.position, transform.right * speed);
    }
}
