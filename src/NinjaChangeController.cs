/*
 * Acts as a pickup that switches a touching, living player to typeToChangeTo, then runs a timed
 * state machine. It goes dark for the death animation plus respawnDelay. It then either respawns
 * for SPAWN_ANIM_TIME and returns to idle or, with turnOffAfter, destroys itself. The current
 * state number is pushed to the animator every frame.
 */
using UnityEngine;

public class NinjaChangeController : MonoBehaviour {

    /// <summary>
    /// These values are sent to the animator's state parameter, so its transitions depend on them.
    /// </summary>
    private const int IDLE = 0;
    private const int DIE = 1;
    private const int SPAWN = 2;
    private const int NO_RESPAWN = 3;

    private const float SPAWN_ANIM_TIME = 0.375f;
    private const float DIE_ANIM_TIME = 0.3f;

    public float respawnDelay = 1;

    public Color blueColor;
    public Color greenColor;
    public Color blackColor;

    public bool turnOffAfter;

    public GameModeManager.NINJA_TYPE typeToChangeTo = GameModeManager.NINJA_TYPE.BLACK_NINJA;

    private SpriteRenderer sRenderer;
    private ParticleSystem pS;
    private ParticleSystem.EmissionModule eM;
    private Animator animator;

    private float waitForTime;
    private int state = IDLE;

	// Use this for initialization
	void Start () {
        sRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        pS = GetComponentInChildren<ParticleSystem>();
        // The emission module is a struct that writes through to the particle system, so toggling
        // eM.enabled starts and stops emission.
        eM = pS.emission;
        switch(typeToChangeTo)
        {
            case GameModeManager.NINJA_TYPE.BLACK_NINJA:
                {
                    sRenderer.color = blackColor;
                    pS.startColor = blackColor;
                }
                break;
            case GameModeManager.NINJA_TYPE.GREEN_NINJA:
                {
                    sRenderer.color = greenColor;
                    pS.startColor = greenColor;
                }
                break;
            case GameModeManager.NINJA_TYPE.PURPLE_NINJA:
                {
                    // PURPLE_NINJA uses blueColor. Any other type keeps the existing colors.
                    sRenderer.color = blueColor;
                    pS.startColor = blueColor;
                }
                break;
        }
        
	}

    void OnTriggerStay2D(Collider2D col)
    {
        OnTriggerEnter2D(col);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "Player" && state == IDLE)
        {
            Player player = col.GetComponent<Player>();
            // Dead players, and players already of the target type, leave the changer idle and
            // ready.
            if (!player.IsAlive() || player.currentNinjaType == typeToChangeTo)
                return;

            player.changeNinjaType(typeToChangeTo, false, true, true);

            // With the defaults this waits 0.3 + 1 = 1.3 seconds before respawning.
            waitForTime = Time.time + DIE_ANIM_TIME + respawnDelay;
            state = DIE;
            eM.enabled = false;
        }
    }

    

	
	// Update is called once per frame
	void Update () {
	    switch(state)
        {
            case IDLE:
                break;
            case DIE:
                if(Time.time > waitForTime)
                {
                    if(turnOffAfter)
                    {
                        state = NO_RESPAWN;
                    }
                    else
                    {
                        state = SPAWN;
                    }

                    waitForTime = Time.time + SPAWN_ANIM_TIME;
                }
                break;
            case SPAWN:
                if(Time.time > waitForTime)
                {
                    state = IDLE;
                    eM.enabled = true;
                }
                break;
            case NO_RESPAWN:
                {
                    // This is reached one frame after DIE ends, so the animator briefly receives
                    // state 3 first.
                    Destroy(this.gameObject);
                }
                break;
        }

        animator.SetInteger("state",state);

	}
}
