/*
 * Uses upward raycasts to detect a live player standing on the plate. While the player stands on
 * it, linked ActivateeControllers are set to setActive; otherwise they get the opposite value, and
 * the plate animates down and back up. Each frame, Update calls the raycast check, which also
 * maintains the restore timer that Update then reads to pick the DOWN, RESTORE or IDLE value for
 * the Animator.
 */
using UnityEngine;

public class PressurePlateController : MonoBehaviour {

    private const int COL_TYPE_PLAYER = 1;
    private const int DOWN = 1;
    private const int RESTORE = 2;
    private const int IDLE = 0;
    /// <summary>
    /// Rays start this far below the collider's top edge, so they begin inside the plate.
    /// </summary>
    private const float offsetY = 0.5f;
    private const float moveDownLength = 0.25f;
    private const float restoreTimeLength = 0.5f;
    private const float lerpSpeed = 2;


    public float skinWidth = 0.5f;
    public int verticalRayCount = 4;
    public float inSetAmount = 0.2f; //How far rays should cast in from the sprite to be sure they hit the collider (Depending on angle. Keep it small)

    public LayerMask layerMask;

    AudioSFXController audioSFXC;

    public GameObject[] activateObjs;
    ActivateeController[] activateControllers;

    public AudioClip clickClip;

    Animator myAnimator;
    int state = IDLE;
    public bool setActive = true;
    bool currentActivateState;

    /// <summary>
    /// Time.time until which the plate keeps easing back up after the player steps off; it is 0
    /// while the plate is stood on.
    /// </summary>
    float restoreTime = 0;

    float verticalRaySpacing;

    BoxCollider2D bCollider;
    RaycastOrigins raycastOrigins;

    bool hasBeenStandedOn = false;

    Vector3 lerpToPosition;
    Vector3 originalPosition;

    // Use this for initialization
    void Start () 
	{
        audioSFXC = GetComponent<AudioSFXController>();
        myAnimator = GetComponent<Animator>();
		bCollider = GetComponent<BoxCollider2D> ();

        originalPosition = transform.position;
        // Lowered point, moveDownLength below the start; the plate only lerps toward it and is
        // never set there directly.
        lerpToPosition = new Vector2(originalPosition.x, originalPosition.y - moveDownLength);

        activateControllers = new ActivateeController[activateObjs.Length];

        try
        {
            for (int i = 0; i < activateObjs.Length; i++)
            {
                // An entry without an ActivateeController is stored as null and is not caught
                // here; activateObjects skips it.
                activateControllers[i] = activateObjs[i].GetComponent<ActivateeController>();
            }
        }
        catch
        {
            Debug.Log("No activatees for:" + transform.name);
            activateControllers = new ActivateeController[0];
        }

        // Starting opposite to setActive means the first frame without a player sees no change, so
        // nothing toggles and no click plays at load.
        currentActivateState = !setActive;

		UpdateRaycastOrigins ();
		CalculateRaySpacing ();

	}

    // Update is called once per frame
    bool justSwitchedToIdle = false;
	void Update () 
	{
        if (GameManager.Instance.timeSync < 0)
            return;

        if (checkIfPlayerIsStandingOn ())
        {
			state = DOWN;
            transform.position = Vector3.Lerp(transform.position, lerpToPosition, lerpSpeed * Time.deltaTime);
        }
        else if(Time.time - restoreTime >= 0)
        {
            if (justSwitchedToIdle)
            {
                justSwitchedToIdle = false;
                transform.position = originalPosition;
            }
            state = IDLE;
        }
		else
        {
            // Still inside the restore window (0.5 s after stepping off), so the plate eases back
            // up.
            justSwitchedToIdle = true;
            transform.position = Vector3.Lerp(transform.position, originalPosition, lerpSpeed * Time.deltaTime);
            state = RESTORE;
		}
        myAnimator.SetInteger ("state", state);
	}

    void activateObjects (bool activate)
    {
        // Acts only when the state changes, so calling this every frame plays the click once per
        // transition.
        if (currentActivateState != activate)
        {
            audioSFXC.playClip(clickClip, 0);
            currentActivateState = activate;
            foreach (ActivateeController ac in activateControllers)
            {
                if (ac != null && ac.isActive() != activate)
                {
                    ac.setActive(activate);
                }
            }
        }
    }

    // returns 'true' if the collider is within player's reach. Otherwise, returns 'false'
    bool checkIfPlayerIsStandingOn()
    {
        // Rays reach skinWidth * 2 upward, which is 1 unit with the default skin width.
        float rayLength = skinWidth * 2;

        for (int i = 0; i < verticalRayCount; i++)
        {
            Vector2 rayOrigin = raycastOrigins.topLeft;
            rayOrigin += Vector2.right * (verticalRaySpacing * i);

			RaycastHit2D hitObject = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, layerMask);
            if (hitObject)
            {
				if (hitObject.collider.tag == "Player")
				{

                    Player hitPlayer = hitObject.collider.gameObject.GetComponent<Player>();

                    // A dead or dying player does not press the plate, so the next ray is tried.
                    if ((!hitPlayer.isAlive || hitPlayer.isDying))
                    {
                        continue;
                    }

                    activateObjects(setActive);
                    restoreTime = 0;
                    hasBeenStandedOn = true;
					return true;
				}
            }
        }

        // Reached when no ray found a live player; the restore timer starts only on the frame the
        // player leaves.
        activateObjects(!setActive);

        if (hasBeenStandedOn)
        {
            hasBeenStandedOn = false;
            restoreTime = Time.time + restoreTimeLength;
        }

        return false;
	}

	public void UpdateRaycastOrigins ()
	{
		
		// Reads the collider bounds at call time; Start calls this once, so the origins stay where
		// the plate began unless it is called again.
		Bounds bounds = bCollider.bounds;

		// NOTE: You may have to play around with the Y values based on how skinWidth column and position within editor
		raycastOrigins.topLeft = new Vector2 (bounds.min.x, bounds.max.y - offsetY);
	}

	public void CalculateRaySpacing ()
	{
		Bounds bounds = bCollider.bounds;
		
		// At least 2 rays keeps the divisor nonzero. For example, width 2 with 4 rays gives
		// spacing 0.667, placing rays at the left edge, +0.667, +1.333 and the right edge.
		verticalRayCount = Mathf.Clamp (verticalRayCount, 2, int.MaxValue);

		verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
	}

	public struct RaycastOrigins
	{
		public Vector2 topLeft;
	}

}
