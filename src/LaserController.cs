/*
 * Drives a 2D laser beam each frame, either through a timed four-phase cycle (off, begin,
 * charging, active) or, when alwaysOn is set, by following the ActivateeController's isActive
 * switch. In timed mode it waits for a positive GameManager.Instance.timeSync and then computes
 * absolute phase boundaries in timeArrays from that shared origin, initialOffset and the shot
 * count. Each Update picks the state, changes the looping sound only when the state changes,
 * recolors the LineRenderer through the colorSet flag, and raycasts to draw the beam, place the
 * hit emitter and kill what the beam touches while active. Start must run first, since it creates
 * the renderer, the time array and the emitter.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaserController : MonoBehaviour
{
    //members
    private AudioSFXController audioSFXC;

    public LayerMask layerMask;
    public LayerMask killMask;
    public Color colorOff = Color.white;
    public Color colorbegin = Color.grey;
    public Color colorCharging = Color.yellow;
    public Color colorActive = Color.red;
    public bool alwaysOn = false;

    public float offDuration = 1.0f;
    public float beginDuration = 1.0f;
    public float chargingDuration = 1.0f;
    public float activeDuration = 4.0f;

    public float lengthOfLineRenderer = 20f;

    public AudioClip lazerBeginClip;
    public AudioClip lazerChargingClip;
    public AudioClip lazerHitClip;

    public Material material;

    private ActivateeController activateeC;

    /// <summary>
    /// Phase codes held in state; handleColors and handleRayCasts branch on them.
    /// </summary>
    const int BEGINING_STATE = 1;
    const int CHARGING_STATE = 2;
    const int ACTIVE_STATE = 3;
    const int OFF_STATE = 4;

    int state = BEGINING_STATE;
    /// <summary>
    /// Distance the drawn end is pushed past the hit point along the beam, so the line overlaps the
    /// surface it hits.
    /// </summary>
    const float hitOffset = 0.3f;

    private GameObject lazerEmitter;
    public GameObject lazerHitEmitter;
    ParticleSystem lazerHitParticleSystem;
    LazerHitController lazerHitC;

    private LineRenderer lineRenderer;
    bool resetTime;
    /// <summary>
    /// Four absolute times for the current cycle: end of off, end of begin, end of charging, and
    /// end of active, which is also the cycle end.
    /// </summary>
    float[] timeArrays;

    /// <summary>
    /// When false, the next handleColors call reapplies the colors for the current state.
    /// </summary>
    bool colorSet;

    private bool timeSynced;
    private float syncedTimeInitial;
    private float syncedTime;
    private float cycleLength;

    public float initialOffset;
    private int shotCount;

    /// <summary>
    /// Starts true so the first inactive frame in alwaysOn mode clears colorSet and paints the off
    /// color.
    /// </summary>
    private bool wasActive = true;

    public bool hasSFX = true;

	// Use this for initialization
	public void Start ()
	{
		lineRenderer = gameObject.AddComponent<LineRenderer> ();
		lineRenderer.material = material;
		lineRenderer.SetColors (colorOff, colorOff);
		lineRenderer.SetWidth (0.2f,0.2f);
		lineRenderer.SetVertexCount (2);
		lineRenderer.useWorldSpace = true;

		timeArrays = new float[4];

		audioSFXC = GetComponent<AudioSFXController> ();

        lazerEmitter = Instantiate(lazerHitEmitter, transform.position, transform.rotation) as GameObject;
        lazerHitC = lazerEmitter.GetComponent<LazerHitController>();

        activateeC = GetComponent<ActivateeController>();

        // With the default durations, 1 + 1 + 1 + 4 gives a 7-second cycle.
        cycleLength = beginDuration + chargingDuration + activeDuration + offDuration;
	}

    public void recalculateTimeCycleTimeLaser()
    {
        // Each cycle starts a whole number of cycles after the synced origin, so cycles follow
        // each other with no gap or drift. Example: offset 0.5, origin 10, shotCount 2 and cycle 7
        // give start 24.5 and boundaries 25.5, 26.5, 27.5 and 31.5.
        float startTime = initialOffset + syncedTimeInitial + (shotCount * cycleLength);
        for (int i = 0; i < 4; i++)
        {
            timeArrays[i] = 0;
        }

        //Set the end of the off state
        timeArrays[0] = startTime + offDuration;
        timeArrays[1] = timeArrays[0] + beginDuration;
        timeArrays[2] = timeArrays[1] + chargingDuration;
        timeArrays[3] = timeArrays[2] + activeDuration;

    }

	// Update is called once per frame
	public void Update ()
	{
        if (!alwaysOn)
        {
            if (!timeSynced)
            {
                // Until the shared sync time is positive, the laser does nothing, not even draw.
                if (GameManager.Instance.timeSync > 0)
                {
                    // Registers the hit emitter's sound controller with the SFX manager once, on
                    // the first synced frame.
                    SFXManager.sfxManager.addSFXController(lazerHitC.GetComponent<AudioSFXController>());
                    timeSynced = true;
                    syncedTimeInitial = GameManager.Instance.timeSync;
                    syncedTime = syncedTimeInitial;
                    recalculateTimeCycleTimeLaser();
                    shotCount = 0;
                } else
                    return;
            }

            syncedTime += Time.deltaTime;
            // Boundaries are tested from latest to earliest so the first match is the current
            // phase. Before timeArrays[0] nothing matches and state keeps its previous value,
            // which is OFF_STATE after a completed cycle. A matched phase clears colorSet on every
            // frame, so colors are reapplied each frame.
            if (syncedTime >= timeArrays[3])
            {
                colorSet = false;
                resetTime = true;
                if (state != OFF_STATE && hasSFX)
                {
                    audioSFXC.turnOffLooping();
                }
                state = OFF_STATE;
            }
            else if (syncedTime >= timeArrays[2])
            {
                colorSet = false;
                if (state != ACTIVE_STATE && hasSFX)
                {
                    audioSFXC.setLoopingSFX(lazerHitClip, true);
                }
                state = ACTIVE_STATE;
            }
            else if (syncedTime >= timeArrays[1])
            {
                colorSet = false;
                if (state != CHARGING_STATE && hasSFX)
                {
                    audioSFXC.setLoopingSFX(lazerChargingClip, true);
                }
                state = CHARGING_STATE;
            }
            else if (syncedTime >= timeArrays[0])
            {
                colorSet = false;
                if (state != BEGINING_STATE && hasSFX)
                {
                    audioSFXC.setLoopingSFX(lazerBeginClip, true);
                }
                state = BEGINING_STATE;
            }

            // After a cycle ends, the boundaries move forward one cycleLength. In the example
            // above, shotCount 3 gives start 31.5, exactly the old cycle end.
            if (resetTime)
            {
                shotCount++;
                resetTime = false;
                recalculateTimeCycleTimeLaser();
            }

            handleColors();
            handleRayCasts();

            return;
        } 
        else
        {
            // In the switch-driven mode, colorSet is cleared only when isActive flips, tracked
            // through wasActive.
            if (activateeC.isActive())
            {
                if (!wasActive)
                {
                    wasActive = true;
                    colorSet = false;
                }
                if (state != ACTIVE_STATE && hasSFX)
                {
                    audioSFXC.setLoopingSFX(lazerHitClip, true);
                }
                state = ACTIVE_STATE;
            }
            else
            {
                if (wasActive)
                {
                    wasActive = false;
                    colorSet = false;
                }
                if (state != OFF_STATE)
                {
                    // When entering OFF_STATE from another state, the hit effect is switched on
                    // and then off once.
                    lazerHitC.turnOnLazerHit(true);
                    lazerHitC.turnOnLazerHit(false);
                    if (hasSFX)
                    {
                        audioSFXC.turnOffLooping();
                    }
                }
                state = OFF_STATE;
            }
            handleColors();
            handleRayCasts();
        }
	}

    private void handleRayCasts()
    {
        //Turn off the laze if it's not active; the timed cycle does not go by the switch
        if (alwaysOn && !activateeC.isActive())
            return;
        
        RaycastHit2D beamHit;
        // The visible beam stops at the first collider on layerMask within lengthOfLineRenderer
        // along the object's right axis.
        beamHit = Physics2D.Raycast(transform.position, transform.right, lengthOfLineRenderer, layerMask);

        Vector2 endPoint;

        //Create another raycast to kill players
        if(state == ACTIVE_STATE)
        {
            RaycastHit2D killhit;
            // The kill ray stops at beamHit.distance, so nothing behind the first blocking collider
            // is killed; with nothing blocking it runs the beam's full length.
            killhit = Physics2D.Raycast(transform.position, transform.right, beamHit ? beamHit.distance : lengthOfLineRenderer, killMask);

            if(killhit)
            {
                // Any collider on killMask is expected to carry a Player, which is killed by
                // explosion at its own position.
                Player player = killhit.collider.gameObject.GetComponent<Player>();
                player.killPlayer(Player.DEATH_TYPE_EXPLOAD, false, player.transform.position, null);
            }
        }

        if (beamHit)
        {
            endPoint = beamHit.point + new Vector2(transform.right.x * hitOffset, transform.right.y * hitOffset);
            // The hit emitter follows the beam end in every state, but it is only switched on
            // while active.
            lazerEmitter.transform.position = beamHit.point;

            if (state == ACTIVE_STATE)
            {
                lazerHitC.turnOnLazerHit(true);
                // The collider's tag picks which controller's kill method is used; other tags take
                // no damage.
                if(beamHit.collider.tag == "EnemySword")
                {
                    beamHit.collider.GetComponent<EnemySwordController>().kill(EnemySwordController.DEATH_TYPE_EXPLOAD, beamHit.collider.transform.position, null);
                }
                else if (beamHit.collider.tag == "Enemy")
                {
                    beamHit.collider.GetComponent<EnemyController>().kill(EnemyController.DEATH_TYPE_EXPLOAD, beamHit.collider.transform.position);
                }
                else if (beamHit.collider.tag == "AIPlayer")
                {
                    beamHit.collider.GetComponent<AIPlayerController>().LazerDeath();
                }
            }
            else
            {
                lazerHitC.turnOnLazerHit(false);
            }
        }
        else
        {
            // With nothing hit, the beam is drawn at its full length.
            endPoint = transform.position + (transform.right * lengthOfLineRenderer);
            lazerHitC.turnOnLazerHit(false);
        }

        lineRenderer.SetPosition (0, transform.position);
        lineRenderer.SetPosition (1, endPoint);
    }

    private void handleColors()
    {
        if (!colorSet)
        {
            colorSet = true;
            switch (state)
            {
                case OFF_STATE:
                    lineRenderer.SetColors(colorOff, colorOff);
                    break;
                case BEGINING_STATE:
                    lineRenderer.SetColors(colorbegin, colorbegin);
                    break;
                case CHARGING_STATE:
                    lineRenderer.SetColors(colorCharging, colorCharging);
                    break;
                case ACTIVE_STATE:
                    lineRenderer.SetColors(colorActive, colorActive);
                    break;
            }
        }
    }

    void OnDestroy()
    {
        // The emitter was instantiated without a parent, so it is destroyed here along with the
        // laser.
        Destroy(lazerEmitter);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Draws the full beam length in the editor, whatever the state.
        Gizmos.DrawRay(transform.position, transform.right * lengthOfLineRenderer);
    }
}
