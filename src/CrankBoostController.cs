/*
 * Launches a player or boss that enters or stays in its trigger along the object's right axis,
 * then locks itself until a crank-back animation finishes. initiateBoost records who was boosted,
 * which blocks further boosts, and plays the shot sound. It then uses timed Invoke calls to
 * disable the animator and later start stepping through crankBackSprites in Update.
 * crankBackFinished re-enables the animator and clears the lock.
 */
using UnityEngine;

public class CrankBoostController : MonoBehaviour
{
    public float speedBoostForce = 6f;
    public float speedBoostStep = 12f;

    public float oneCrankBackTime = 0.5f;

    public AudioClip crankBack;
    public AudioClip crankShoot;

    public Sprite[] crankBackSprites;

    public bool resetVelocity = false;

    private const float boostAnimationTime = 0.32f;

    Animator animator;
    SpriteRenderer sRenderer;

    /// <summary>
    /// Zero means ready. Any other value is the number of whoever triggered the current boost, and
    /// it blocks new boosts.
    /// </summary>
    private int playerBoosted = 0;

    private float nextCrankbackTime = 0f;
    private int crankBackSpriteCtr = 0;
    private bool startCrankbackSprites = false;

    private AudioSFXController audioSFXC;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        sRenderer = GetComponent<SpriteRenderer>();
        audioSFXC = GetComponent<AudioSFXController>();
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // Forwarding Stay to Enter lets a player already inside the trigger be launched as soon as
        // the crank is ready again.
        OnTriggerEnter2D(col);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            Player player = col.GetComponent<Player>();
            int playerNumber = player.getPlayerNumber();
            if (playerBoosted == 0 && !player.IsUsingSpecialDashForward())
            {
                player.applyForce(transform.right * speedBoostForce, speedBoostStep, true, resetVelocity);
                player.DoubleJumpReset();
                initiateBoost(playerNumber);
            }

        }
        else if (col.tag == "Boss")
        {
            if (playerBoosted == 0)
            {
                BossChaseController bossController = col.GetComponent<BossChaseController>();
                if(bossController != null)
                {
                    bossController.applyForce(transform.right * speedBoostForce, speedBoostStep, true, false);
                }
                // The boss is recorded under the PLAYER3 number so that the same non-zero lock
                // applies.
                initiateBoost((int)PlayersManager.PLAYER_NUMBER.PLAYER3);
            }

        }
    }

    public void initiateBoost(int player)
    {
        playerBoosted = player;
        audioSFXC.playClip(crankShoot, 0);
        // At 0.32 s the animator is switched off so the sprite can be set by hand. At 0.42 s the
        // crank-back sequence begins.
        Invoke("turnOffAnimator", boostAnimationTime);
        Invoke("startCrankBackSprites", 0.42f);
        animator.SetBool("isShooting", true);
    }

    void turnOffAnimator()
    {
        animator.enabled = false;
    }

    void startCrankBackSprites()
    {
        animator.SetBool("isShooting", false);
        nextCrankbackTime = 0f;
        startCrankbackSprites = true;
    }

    void crankBackFinished()
    {
        animator.enabled = true;
        startCrankbackSprites = false;
        playerBoosted = 0;
        crankBackSpriteCtr = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (startCrankbackSprites && Time.time > nextCrankbackTime)
        {
            audioSFXC.playClip(crankBack, 0);
            // The first tick fires at once because nextCrankbackTime was reset to 0. With 4
            // sprites and the default 0.5 s, ticks show sprites 0, 1 and 2, and the fourth tick
            // ends the sequence. The crank sound plays on every tick.
            if (crankBackSpriteCtr >= crankBackSprites.Length - 1)
            {
                crankBackFinished();
            }
            else
            {
                nextCrankbackTime = Time.time + oneCrankBackTime;
                sRenderer.sprite = crankBackSprites[crankBackSpriteCtr];
                ++crankBackSpriteCtr;
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(transform.position, transform.right * speedBoostForce);
    }
}
