using UnityEngine;
using UnityEngine.UI;
 
public class PounderControllerN : MonoBehaviour
{

    #region Serialized
    public GameObject pounderTop;
    public GameObject pounderBottom;

    public float animationSpeed = .2f;
    public float downWaitTime = 1f;
    public float upWaitTime = 1f;
    public float rayCastLength = 0.2f;
    public float verticalRayCount = 10f;
    public LayerMask layerMask;
    public int spawnDownCount = 5;
    /// <summary>
    /// Offset time is the amount of time before the first animationtion, which will influence everything that follows.
    /// </summary>
    public float offsetTime = 0f;

    public enum DIRECTION {DOWN, UP, RIGHT, LEFT};
    public DIRECTION direction = DIRECTION.DOWN;
    public AudioClip pounderClick;
    public Sprite pounderBloodSprite;
    #endregion

    #region Private
    private GameObject[] pounderTops;
    private GameObject[] pounderBottoms;
    private PounderBrickVisableController [] pounderTopsBC;
    private PounderBrickVisableController[] pounderBottomBC;

    private BoxCollider2D bCollider;
    private RaycastOrigins raycastOrigins;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Bounds visableBounds;

    private AudioSFXController audioSFXC;
    private SpriteRenderer sRenderer;
    private float verticalRaySpacing;
    private bool resetTime = false;
    private float animationLength;
    private const float boundsHeightConst = .86f;
    private const float insetAmount = .2f;
    private float offsetBcollider = 1.5f;

    public struct RaycastOrigins
    {
        public Vector3 btmLeft, btmRight;
        
    }

    float[] timeArrays;
    private const int UP = 3, UP_WAIT = 4, DOWN = 1, DOWN_WAIT = 2;

    private float topBoundsHeight;
    private float bottomBoundsHeight;
    private float totalHeightChange;

    float timeStartedLerping;
    bool isLerping = false;

    bool timeSynced = false;
    float syncedTimeInitial;
    float cycleLength;
    int poundState = UP_WAIT;

    int shotCount;
    #endregion

    void Start()
    {
        sRenderer = GetComponent<SpriteRenderer>();
        audioSFXC = GetComponent<AudioSFXController>();
        audioSFXC.setLoopingSFX(pounderClick, false);
        bCollider = GetComponent<BoxCollider2D>();
        animationLength = spawnDownCount * animationSpeed;
        UpdateRaycastOrigins();
        CalculateRaySpacing();

        setupPounderTopsAndBottoms();

        timeArrays = new float[4];

        // One full cycle is a descent, a down wait, an ascent and an up wait.
        cycleLength = animationLength + upWaitTime + animationLength + downWaitTime;

        
    }

    /// <summary>
    /// Create the pounders, set their visable boundaries..
    /// </summary>
    void setupPounderTopsAndBottoms()
    {
        float stackHeight = 0f;
        stackHeight = bCollider.size.y / 2;
        pounderTops = new GameObject[spawnDownCount];
        pounderBottoms = new GameObject[spawnDownCount];
        pounderTopsBC = new PounderBrickVisableController[spawnDownCount];
        pounderBottomBC = new PounderBrickVisableController[spawnDownCount];
        for (int i = 0; i < spawnDownCount; i++)
        {
            // Spawning
            pounderTops[i] = Instantiate(pounderTop, transform.position, transform.rotation) as GameObject;
            pounderTops[i].transform.SetParent(transform);
            pounderBottoms[i] = Instantiate(pounderBottom, transform.position, transform.rotation) as GameObject;
            pounderBottoms[i].transform.SetParent(transform);           

            pounderTopsBC[i] = pounderTops[i].GetComponent<PounderBrickVisableController>();
            pounderBottomBC[i] = pounderBottoms[i].GetComponent<PounderBrickVisableController>();

            #region boundaries Calculated
            // boundaries. Only calculate these at first shot.
            if(i == 0)
            {
                // Down, Right is normal, up left, left no.
                if (direction == DIRECTION.DOWN || direction == DIRECTION.UP)
                {
                    topBoundsHeight = pounderTops[i].GetComponent<BoxCollider2D>().bounds.size.y;
                    bottomBoundsHeight = pounderBottoms[i].GetComponent<BoxCollider2D>().bounds.size.y;
                }
                else
                {
                    topBoundsHeight = pounderTops[i].GetComponent<BoxCollider2D>().bounds.size.x;
                    // Sideways, each brick's step along the travel is its width.
                    bottomBoundsHeight = pounderBottoms[i].GetComponent<BoxCollider2D>().bounds.size.x;
                }
                // Shrinking each brick's step by .05 makes neighbouring bricks overlap slightly.
                topBoundsHeight -= .05f;
                bottomBoundsHeight -= .05f;

                // Both heights are taken from the first brick only. Every later brick is assumed
                // to be the same size.
                totalHeightChange = spawnDownCount * (topBoundsHeight + bottomBoundsHeight);
                // What to do with this. Bounds are not  a guarentee that thats what the hieght might be.


                if (direction == DIRECTION.DOWN || direction == DIRECTION.UP)
                {
                    // The visible box is centred halfway along the travel, with offsetBcollider of
                    // padding, so the bricks can hide outside the area the head sweeps through.
                    visableBounds = new Bounds(transform.position + -transform.up * (totalHeightChange / 2), new Vector3(bCollider.bounds.size.x + offsetBcollider, bCollider.bounds.size.y + totalHeightChange + offsetBcollider));
                }
                else if(direction == DIRECTION.RIGHT || direction == DIRECTION.LEFT)
                {
                    visableBounds = new Bounds(transform.position + -transform.up * (totalHeightChange / 2), new Vector3(bCollider.bounds.size.x + totalHeightChange + offsetBcollider, bCollider.bounds.size.y + offsetBcollider));
                }
            }

            // This runs on every pass, and visableBounds was set when i was 0, so all bricks share
            // the same box.
            pounderTopsBC[i].setBoundaryPoint(visableBounds);
            pounderBottomBC[i].setBoundaryPoint(visableBounds);
            #endregion

            // Calculate the hieghts of the pounders.
            // Each pounder bases its height off of the previous pounders hieght.
            stackHeight += bottomBoundsHeight;
            // Bottoms and tops alternate up the stack. For example, a bottom at half the collider
            // height + b, then a top at + b + t, and so on, each brick sitting above the one
            // before.
            pounderBottoms[i].transform.localPosition = new Vector2(pounderBottoms[i].transform.localPosition.x, pounderBottoms[i].transform.localPosition.y + stackHeight);
            stackHeight += topBoundsHeight;
            pounderTops[i].transform.localPosition = new Vector2(pounderTops[i].transform.localPosition.x, pounderTops[i].transform.localPosition.y + stackHeight);
        }
    }

    /// <summary>
    /// Start lerping code. This starts lerping up or down.
    /// </summary>
    /// <param name="goingDown">Going down true, going up false. In some ways this is self explainitory.</param>
    void StartLerping(bool goingDown)
    {
        isLerping = true;
        timeStartedLerping = Time.time;
        startPosition = transform.position;
        if(goingDown)
        {
            // The travel is the full stack height, so the column's length stays the same and only
            // the head moves by totalHeightChange.
            endPosition = transform.position + -transform.up * totalHeightChange;
        }
        else
        {
            endPosition = transform.position + transform.up * totalHeightChange;
        }
    }

    /// <summary>
    /// This code will recalculate the time variables for when it will go down, and go up. This is called when a dump of time is sent and when it resets itself.
    /// That is the end of previous cyle, and the new cycle.
    /// </summary>
    public void recalculateTimeCycleTime()
    {

        // First cycle
        float timePassedAlready = (offsetTime + syncedTimeInitial + (shotCount * cycleLength));

        // Reset the time array.
        for (int i = 0; i < 4; i++)
            timeArrays[i] = 0f;

        // First time the time can be off. So reset it. This only will happen at the begining, when this reset is really needed.
        if (shotCount == 0)
        {
            // The first cycle begins with an up wait rather than an animation, so the first
            // descent starts offsetTime + 2 * upWaitTime after sync: the wait before timeArrays[0]
            // stands in for the up lerp, which with the defaults (animationLength 1, upWaitTime 1)
            // keeps the first descent on the same marks as later cycles.
            timeArrays[0] = timePassedAlready + upWaitTime;
        }
        else
        {
            // Later cycles begin when the up lerp starts, so the first stop is one animationLength
            // later. For example, with animationSpeed .2, spawnDownCount 5, and both waits 1,
            // animationLength is 1 and cycleLength is 4.
            timeArrays[0] = timePassedAlready + (animationLength);
        }
        timeArrays[1] = timeArrays[0] + upWaitTime;
        timeArrays[2] = timeArrays[1] + animationLength;
        timeArrays[3] = timeArrays[2] + downWaitTime;
    }

    void Update()
    {
        // Nothing moves or checks for hits until GameManager reports a positive timeSync, so every
        // pounder that syncs in the same frame shares one start time.
        if (!timeSynced)
        {
            if (GameManager.Instance.timeSync > 0)
            {
                timeSynced = true;
                syncedTimeInitial = Time.time;
                shotCount = 0;
                recalculateTimeCycleTime();
            }
            else
            {
                return;
            }   
        }


        #region State Changer
        // States are checked newest-first, so once the clock passes timeArrays[3] only the UP
        // branch runs, and its guard starts the upward lerp only once per cycle.
        if (Time.time >= timeArrays[3])
        {
            if (poundState != UP)
            { 
                audioSFXC.turnOnLooping();
                // The cycle is advanced at the end of this frame, after the raycasts, so the shot
                // count and new times never change partway through a frame.
                resetTime = true;
                poundState = UP;
                StartLerping(false);
            }
        }
        else if (Time.time >= timeArrays[2])
        {
            if (poundState != DOWN_WAIT)
            {
                audioSFXC.turnOffLooping();
            }
            poundState = DOWN_WAIT;
        }
        else if (Time.time >= timeArrays[1])
        {
            if (poundState != DOWN)
            { 
                audioSFXC.turnOnLooping();
                poundState = DOWN;
                StartLerping(true);
            }
        }
        else if (Time.time >= timeArrays[0])
        {
            if (poundState != UP_WAIT)
            {
                audioSFXC.turnOffLooping();
            }
            poundState = UP_WAIT;
        }
        #endregion

        #region LERP


        if (isLerping)
        {
            float timeSinceStart = Time.time - timeStartedLerping;
            // This can go past 1 for one frame. Vector3.Lerp clamps it, so the pounder stops
            // exactly at endPosition.
            float percentageComplete = timeSinceStart / animationLength;
            transform.position = Vector3.Lerp(startPosition, endPosition, percentageComplete);
            if (percentageComplete >= 1)
            {
                isLerping = false;
            }
        }
        #endregion

        // These will always be beeing updated due to the shotcount which will add time to it.
        UpdateRaycastOrigins();
        checkForRaycastHits();
        
        #region ResetTime
        if (resetTime)
        {
            shotCount++;
            resetTime = false;
            recalculateTimeCycleTime();
        }
        #endregion
    }

    /// <summary>
    /// Raycast checks to see if the player ran into it.
    /// </summary>
    void checkForRaycastHits()
    {
        for (int i = 0; i < verticalRayCount; i++)
        {
            // The rays are spread evenly from btmLeft toward btmRight along transform.right, so
            // they follow the pounder's rotation.
            Vector3 rayOrigin = raycastOrigins.btmLeft + transform.right * (verticalRaySpacing * i);
            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, -transform.up, rayCastLength, layerMask);
            if (hit && hit.collider.tag == "Player")
            {
                Player p = hit.collider.gameObject.GetComponent<Player>();
                // Only the DOWN phase counts as a crush that leaves blood, and only when
                // killPlayer reports a kill. Touching the pounder in any other phase also kills
                // the player, but with the other arguments.
                if(poundState == DOWN)
                {                  
                    if(p.killPlayer(Player.DEATH_TYPE_SMASHED, false, p.transform.position, null))
                    {
                        setHasBlood();
                    }
                }
                // Pounder continously kills you at certain action.
                else
                {
                    p.killPlayer(Player.DEATH_TYPE_SPIKED, true, p.transform.position, null);
                }
            }
        }
    }

    /// <summary>
    /// Sets a flag so that the pounder has a nice blood sprite on it.
    /// </summary>
    public void setHasBlood()
    {
        sRenderer.sprite = pounderBloodSprite;
    }

    /// <summary>
    /// Update raycasts. Need to do this so that the offset day, and size can change. Keep the y static.
    /// </summary>
    public void UpdateRaycastOrigins()
    {
        // The two ends are pulled in by insetAmount so the outermost rays do not touch walls
        // beside the pounder.
        float rayHorizptal = bCollider.offset.x - bCollider.size.x / 2 + insetAmount;
        float rayHorizptal2 = bCollider.offset.x + bCollider.size.x / 2 - insetAmount;
        float rayVertical = bCollider.offset.y - bCollider.size.y / 2;
        // TransformPoint puts the origins in world space, so they are rebuilt every frame while
        // the pounder moves.
        raycastOrigins.btmLeft = transform.TransformPoint(new Vector3(rayHorizptal, rayVertical));
        raycastOrigins.btmRight = transform.TransformPoint(new Vector3(rayHorizptal2, rayVertical));
    }

    /// <summary>
    /// Calculate the height, this is for multiray hit detection.
    /// </summary>
    public void CalculateRaySpacing()
    {

        // At least 2 rays are needed, otherwise the division below would be by zero or by a
        // negative number.
        verticalRayCount = Mathf.Clamp(
                                verticalRayCount, 2,
                                int.MaxValue);

        // The spacing is set only once, in Start, so a later change to the collider width changes
        // the origins but not the spacing.
        verticalRaySpacing = 
            Mathf.Abs(Vector2.Distance(raycastOrigins.btmLeft,
            raycastOrigins.btmRight)) / (verticalRayCount - 1);
    }

    /// <summary>
    /// Draw the gizmos for the rays that shoot downwards. To stop the pounder from falling.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The gizmo length uses the constant .86 per brick instead of the measured brick heights,
        // so it only approximates the real travel.
        Gizmos.DrawRay(transform.position, -transform.up * (spawnDownCount * boundsHeightConst + GetComponent<BoxCollider2D>().size.y));
    }
}
