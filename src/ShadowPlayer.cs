/*
 * Replays a recorded run as a translucent ghost. CreateShadowPlayerFrame samples a Player into
 * frames, and setShadowPlayerListDeath files each finished run with its death type in static lists
 * shared by all instances. Each ShadowPlayer instance picks its run by myIndex. Update advances
 * one recorded frame per rendered frame, easing the position toward it and pushing changes in
 * facing, ninja type and animation into the Animator. When the frames run out, handleDeath replays
 * the recorded death with blood, splash or hiding effects, and the object then hides and destroys
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowPlayer : MonoBehaviour
{
    /// <summary>
    /// Start applies this alpha to the ghost body. The death-effect alpha below is applied to every
    /// spawned blood particle system and splash sprite, so the ghost's effects stay fainter than
    /// real ones.
    /// </summary>
    public const float SHADOW_PLAYER_EFFECT_ALPHA = 0.5f;
    public const float SHADOW_DEATH_EFFECT_ALPHA = 0.75f;

    public class ShadowPlayerFrame {
        /// <summary>
        /// NONE is -1, so IDLE is the enum default 0. The player's currentAnimation therefore
        /// starts as IDLE, and a first frame recorded as IDLE triggers no Animator update.
        /// </summary>
        public enum ANIMATIONS { IDLE, RUN, SPRINT, JUMP, THROW, DASH, WALLSLIDE, DEATH, NONE = -1};

        public Vector2 position;
        public ANIMATIONS anim = ANIMATIONS.NONE;
        public int facingDir = 1;
        public GameModeManager.NINJA_TYPE type;
    }
    /// <summary>
    /// These sentinel death codes are passed to setShadowPlayerListDeath in place of a collision
    /// type. It rewrites SECRET as SECRET_PASSAGE without animation and DYING as NINJA_STAR with
    /// animation.
    /// </summary>
    public const int DEATH_TYPE_SECRET = -1;
    public const int DEATH_TYPE_DYING = -2;

    //storing static shadow lists in this way is gross....
    public static List<int> deathTypeList;
    /// <summary>
    /// These lists run parallel to shadowPlayersList. Entry i holds the death type of run i, a
    /// COLLISION_TYPE cast to int, and whether its dying animation plays.
    /// </summary>
    public static List<bool> lastDeathUseAnimationList;

    /// <summary>
    /// processFrame multiplies this by Time.deltaTime to get the Lerp factor.
    /// </summary>
    private const float lerpSpeed = 50f;
    /// <summary>
    /// Minimum number of seconds between position updates in processFrame.
    /// </summary>
    private const float updatePositionRate = 0.01f;

    public LayerMask layerMask;

    /// <summary>
    /// Each ray in rayCastOut is 2 units long, and rays are spaced 16 degrees apart. radius only
    /// builds the direction point; it does not move the ray origin.
    /// </summary>
    private const float rayLength = 2f;
    private const float radius = 0.1f;
    private const int degreesPerRay = 16;

    public AudioClip sawKill;
    public GameObject waterSplash;
    public GameObject waterSplashBlue;
    public GameObject lavaSplash;
    public GameObject bloodExplosion;
    public GameObject bloodHitDirection;
    public GameObject bloodHit;

    //storing static shadow lists in this way is gross....
    private static int currentListIndex;
    /// <summary>
    /// currentListIndex is where the next recorded run is inserted, and it wraps at 14. indexesUsed
    /// counts stored runs up to 14; getIndexesUsed reads it and RemoveCurrentIndex lowers it.
    /// </summary>
    private static int indexesUsed;
    private static bool arraysInitialized;
    public static List<List<ShadowPlayerFrame>> shadowPlayersList = null;
    /// <summary>
    /// The run this instance replays, taken from shadowPlayersList in Start. currentIndex is the
    /// next frame to play.
    /// </summary>
    private List<ShadowPlayerFrame> shadowPlayerFrames;

    private int lastDeathType;
    private bool lastDeathUseAnimation;

    private float lastUpdatePositionTime = 0;
    
	/// <summary>
	/// Must be set before Start runs, because Start indexes the static lists with it and the
	/// default of -1 would throw.
	/// </summary>
	[HideInInspector] public int myIndex = -1;

	/// <summary>
	/// Limits the DEATH-frame blood hit to one spawn. It also lets handleDeath skip a second hit
	/// for NINJA_STAR deaths.
	/// </summary>
	private bool justDied = true;

    public RuntimeAnimatorController purpleNinjaAnimController;
    public RuntimeAnimatorController greenNinjaAnimController;
    public RuntimeAnimatorController blackNinjaAnimController;

    private bool timeSynced;

    private int currentIndex;
    private SpriteRenderer sRenderer;
    private Animator myAnimator;

    private ShadowPlayerFrame.ANIMATIONS currentAnimation;
    private GameModeManager.NINJA_TYPE currentNinjaType;
    /// <summary>
    /// Tracks the current horizontal flip. Only reverseScale toggles it, and each frame's facingDir
    /// is compared against it.
    /// </summary>
    private int faceDir = 1;

    private enum BLOOD_TYPE {SAW, FAN, POUNDER, SPIKE_EXPLOAD};

    private AudioSFXController audioSFXC;

    /// <summary>
    /// Set once playback ends or the run is empty, after which Update reads no more frames.
    /// </summary>
    private bool isDead = false;

	// Use this for initialization
	void Start ()
	{
        shadowPlayerFrames = shadowPlayersList[myIndex];

        // An empty run (such as a slot cleared by resetArrays) may have no death entry left.
        // Destroy is deferred to the end of the frame and Update still runs this frame, so isDead
        // keeps it from indexing the empty list.
        if (shadowPlayerFrames == null || shadowPlayerFrames.Count == 0) {
            Destroy(gameObject);
            isDead = true;
            return;
        }

        // Copies this run's death type and animation flag. They are value types, so later changes
        // to the static lists do not affect this instance.
        lastDeathType = deathTypeList[myIndex];
        lastDeathUseAnimation = lastDeathUseAnimationList[myIndex];

        audioSFXC = GetComponent<AudioSFXController>();

		sRenderer = GetComponent<SpriteRenderer> ();
        sRenderer.color = new Color(1f, 1f, 1f, SHADOW_PLAYER_EFFECT_ALPHA);

        myAnimator = GetComponent<Animator>();

        // Starts with the spawn type that GameManager reports. Frames recorded with a different
        // type switch it in processFrame.
        changeToNinjaType(GameManager.Instance.getPlayerSpawnType());
	}

    /// <summary>
    /// Assigns a fresh instance of the chosen controller to the Animator and records the type, so
    /// processFrame swaps only when a frame's type differs. Any type other than purple or green
    /// falls back to black.
    /// </summary>
    private void changeToNinjaType(GameModeManager.NINJA_TYPE type) {
        if (type == GameModeManager.NINJA_TYPE.PURPLE_NINJA) {
            myAnimator.runtimeAnimatorController = Instantiate(purpleNinjaAnimController) as RuntimeAnimatorController;
            currentNinjaType = GameModeManager.NINJA_TYPE.PURPLE_NINJA;
        } else if (type == GameModeManager.NINJA_TYPE.GREEN_NINJA) {
            myAnimator.runtimeAnimatorController = Instantiate(greenNinjaAnimController) as RuntimeAnimatorController;
            currentNinjaType = GameModeManager.NINJA_TYPE.GREEN_NINJA;
        } else {
            myAnimator.runtimeAnimatorController = Instantiate(blackNinjaAnimController) as RuntimeAnimatorController;
            currentNinjaType = GameModeManager.NINJA_TYPE.BLACK_NINJA;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Playback waits while timeSync is negative. No frame is consumed during the wait, so the
        // ghost still starts from its first recorded frame.
        if (GameManager.Instance.timeSync < 0) {
            return;
        }

        if (!timeSynced) {
            timeSynced = true;
        }

        if (isDead) {
            return;
        }

        if (GameManager.Instance.SceneIsChanging) {
            return;
        }

        // Playback advances one recorded frame per Update, so replay speed follows frame rate
        // rather than Time. After the last frame, handleDeath plays the death and sets isDead, so
        // the Updates left before the destroy two seconds later read nothing past the end.
        processFrame(shadowPlayerFrames[currentIndex++]);

        if (currentIndex >= shadowPlayerFrames.Count) {
            handleDeath();
            Destroy(gameObject, 2f);
        }
	}

    private void processFrame(ShadowPlayerFrame frame) {
        // The position is eased at most once per updatePositionRate seconds. The Lerp factor is 50
        // × deltaTime: at 60 fps that is about 0.83, covering 83% of the gap. Below 50 fps the
        // factor exceeds 1, and Vector3.Lerp clamps it, snapping the ghost to the recorded point.
        if (Time.time > lastUpdatePositionTime) {
            transform.position = Vector3.Lerp(transform.position, new Vector3(frame.position.x, frame.position.y), lerpSpeed * Time.deltaTime);
            lastUpdatePositionTime = Time.time + updatePositionRate;
        }

        if (currentNinjaType != frame.type) {
            changeToNinjaType(frame.type);
        }

        // A mismatch flips the x-scale and faceDir once.
        if (faceDir != frame.facingDir) {
            reverseScale();
        }

        // Animator parameters are written only when the recorded state changes, not on every
        // frame.
        if (frame.anim != currentAnimation) {
            currentAnimation = frame.anim;
            setAnimatorBashedOnFrameAnimation();
        }
    }

    /// <summary>
    /// Maps the simplified state onto the Animator's speed, isThrowing, isSpecialAbility,
    /// isWallSliding, inAir and isDying parameters. THROW, SPRINT and WALLSLIDE set only some of
    /// them, so the rest keep their values from the previous state. For example, RUN followed by
    /// THROW leaves speed at 1.
    /// </summary>
    private void setAnimatorBashedOnFrameAnimation() {
        switch(currentAnimation) {
            case ShadowPlayerFrame.ANIMATIONS.DEATH: 
                // The first DEATH frame spawns a blood hit at the ghost, and justDied stops
                // repeats if DEATH comes up again.
                if (justDied) { normalDamage(transform.position); justDied = false; }    
                myAnimator.SetBool("isDying", true);
                break;
            case ShadowPlayerFrame.ANIMATIONS.IDLE:
                myAnimator.SetFloat("speed", 0);
                myAnimator.SetBool("isThrowing", false);
                myAnimator.SetBool("isSpecialAbility", false);
                myAnimator.SetBool("isWallSliding", false);
                myAnimator.SetBool("inAir", false);
                break;
            case ShadowPlayerFrame.ANIMATIONS.DASH:
                myAnimator.SetFloat("speed", 0);
                myAnimator.SetBool("isThrowing", false);
                myAnimator.SetBool("isSpecialAbility", true);
                myAnimator.SetBool("isWallSliding", false);
                myAnimator.SetBool("inAir", false);
                break;
            case ShadowPlayerFrame.ANIMATIONS.JUMP:
                myAnimator.SetFloat("speed", 0);
                myAnimator.SetBool("isThrowing", false);
                myAnimator.SetBool("isSpecialAbility", false);
                myAnimator.SetBool("isWallSliding", false);
                myAnimator.SetBool("inAir", true);
                break;
            case ShadowPlayerFrame.ANIMATIONS.RUN: 
                myAnimator.SetFloat("speed", 1);
                myAnimator.SetBool("isThrowing", false);
                myAnimator.SetBool("isSpecialAbility", false);
                myAnimator.SetBool("isWallSliding", false);
                myAnimator.SetBool("inAir", false);
                break;
            case ShadowPlayerFrame.ANIMATIONS.THROW:
                myAnimator.SetBool("isThrowing", true);
                myAnimator.SetBool("isSpecialAbility", false);
                myAnimator.SetBool("isWallSliding", false);
                break;
            case ShadowPlayerFrame.ANIMATIONS.SPRINT: 
                myAnimator.SetFloat("speed", 1);
                myAnimator.SetBool("isSpecialAbility", true);
                break;
            case ShadowPlayerFrame.ANIMATIONS.WALLSLIDE: 
                myAnimator.SetBool("isWallSliding", true);
                myAnimator.SetBool("inAir", true);
                break;
        }
    }

    /// <summary>
    /// Plays the stored death for this run once the frames are exhausted. Most cases spawn a faded
    /// effect at the last position and hide the sprite at once. NINJA_STAR and SPIKE leave the
    /// sprite visible so the dying pose shows, and the delayed disableSRenderer hides every case
    /// after 0.25 seconds. Unlisted death types get only the animation flag and the hide.
    /// </summary>
    public void handleDeath() {
        if (lastDeathUseAnimation) {
            myAnimator.SetBool("isDying", true);
        }
        
        switch (lastDeathType) {
            case (int)BaseCollider.COLLISION_TYPE.SECRET_PASSAGE:
                sRenderer.enabled = false;
                break;
            case (int)BaseCollider.COLLISION_TYPE.NINJA_STAR:
                // Skipped when a DEATH frame already spawned the blood hit during playback.
                if (justDied) { normalDamage(transform.position); }
                //This is fine. Animation does everything
                break;
            case (int)BaseCollider.COLLISION_TYPE.SAWBLADE:
                bloodExplosionDeath(transform.position, false);
                sRenderer.enabled = false;
                // Only the saw death plays its own clip, which is why its explosion is spawned
                // with sound disabled.
                audioSFXC.playClip (sawKill, 0f);
                rayCastOut(BLOOD_TYPE.SAW);
                break;
            case (int)BaseCollider.COLLISION_TYPE.SPIKE_EXPLOAD:
                bloodExplosionDeath(transform.position, true);
                sRenderer.enabled = false;
                rayCastOut(BLOOD_TYPE.SPIKE_EXPLOAD);
                break;
            case (int)BaseCollider.COLLISION_TYPE.FAN:
                rayCastOut(BLOOD_TYPE.FAN);
                bloodExplosionDeath(transform.position, true);
                sRenderer.enabled = false;
                break;
            case (int)BaseCollider.COLLISION_TYPE.POUNDER:
                rayCastOut(BLOOD_TYPE.POUNDER);
                bloodExplosionDeath(transform.position, true);
                sRenderer.enabled = false;
                break;
            case (int)BaseCollider.COLLISION_TYPE.PIT:
                bloodExplosionDeath(transform.position, true);
                sRenderer.enabled = false;
                break;
            case (int)BaseCollider.COLLISION_TYPE.SPIKE:
                spikedDamage(transform.position);
                //This is fine, stays for a beat
                break;
            case (int)BaseCollider.COLLISION_TYPE.WATER:
                waterDeath(transform.position);
                sRenderer.enabled = false;
                break;
            case (int)BaseCollider.COLLISION_TYPE.WATER_BLUE:
                waterDeathBlue(transform.position);
                sRenderer.enabled = false;
                break;
            case (int)BaseCollider.COLLISION_TYPE.LAVA:
                lavalDeath(transform.position);
                sRenderer.enabled = false;
                break;
        }

        isDead = true;
        Invoke("disableSRenderer", 0.25f);
    }

    /// <summary>
    /// Casts 23 rays from the ghost's position, from 0 to 352 degrees in 16-degree steps, each up
    /// to rayLength on layerMask, to find the hazard that killed it and mark it bloody. Saw, fan
    /// and pounder stop at the first ray that hits a collider with the matching tag. SPIKE_EXPLOAD
    /// keeps going and marks every spike any ray hits.
    /// </summary>
    private void rayCastOut(BLOOD_TYPE type) {
        float angleOffset = 0f;

        float x;
        float y;
        float newX;
        float newY;
        
        for (int i = 0; i <= 360; i += degreesPerRay) {
            x = Mathf.Cos((angleOffset + i) * Mathf.Deg2Rad);
            y = Mathf.Sin((angleOffset + i) * Mathf.Deg2Rad);
            
            // A point on the circle minus its centre reduces to the unit vector (cos, sin). radius
            // only scales that vector before it is normalized.
            newX = radius * x + transform.position.x;
            newY = radius * y + transform.position.y;
            
            
            Vector3 position = new Vector3(newX, newY, 0);
            Vector3 newPosition = position - transform.position;
            Vector3 rayDirection = newPosition.normalized;


            if (type == BLOOD_TYPE.SAW) {
                RaycastHit2D hit = Physics2D.Raycast(transform.position,rayDirection, rayLength, layerMask);
                if (hit && hit.collider.tag == "Sawblade") {
                    hit.collider.GetComponent<SawbladeControllerS>().collisionOccuredSaw(false);
                    break;
                }
            } else if (type == BLOOD_TYPE.FAN) {
                RaycastHit2D hit = Physics2D.Raycast(transform.position,rayDirection, rayLength, layerMask);
                if (hit && hit.collider.tag == "Fan") {
                    hit.collider.GetComponent<FanPropellerController>().setHasBlood();
                    break;
                }                    
            } else if (type == BLOOD_TYPE.POUNDER) {
                RaycastHit2D hit = Physics2D.Raycast(transform.position,rayDirection, rayLength, layerMask);
                if (hit && hit.collider.tag == "Pounder") {
                    hit.collider.GetComponent<PounderControllerN>().setHasBlood();
                    break;
                }
            } else if (type == BLOOD_TYPE.SPIKE_EXPLOAD) {
                RaycastHit2D hit = Physics2D.Raycast(transform.position,rayDirection, rayLength, layerMask);
                if (hit && hit.collider.GetComponent<SpikeController>() != null) {
                    hit.collider.GetComponent<SpikeController>().setHasBlood();
                }
            }
        }
    }

    private void disableSRenderer() {
        sRenderer.enabled = false;
    }

    /// <summary>
    /// Mirrors the sprite horizontally by negating the x-scale and keeps faceDir in step, so two
    /// calls restore the original.
    /// </summary>
    public void reverseScale ()
	{
		Vector3 newScale = transform.localScale;
		newScale.x *= -1f;
		transform.localScale = newScale;
		faceDir *= -1;
	}

    /// <summary>
    /// Spawns the blood explosion with a random z-rotation in [0, 359]. When sound is false, the
    /// spawned object's AudioSFXController is silenced. Each child particle system keeps its start
    /// colour but takes an alpha of 0.75.
    /// </summary>
    public void bloodExplosionDeath(Vector2 pposition, bool sound) {
        GameObject bloodSplatter = Instantiate(bloodExplosion, pposition, Quaternion.Euler(0, 0, Random.Range(0f, 359f))) as GameObject;
		if (!sound) {
			bloodSplatter.GetComponent<AudioSFXController>().disable = true;
		}
        ParticleSystem[] allSystems = bloodSplatter.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in allSystems) {
            Color c = ps.startColor;
            ps.startColor = new Color(c.r, c.g, c.b, SHADOW_DEATH_EFFECT_ALPHA);
        }
    }

    public void normalDamage(Vector2 pposition) {
        GameObject bloodSplatter = Instantiate(bloodHit, pposition, Quaternion.Euler(0, 0, Random.Range(0f, 359f))) as GameObject;
        ParticleSystem[] allSystems = bloodSplatter.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in allSystems) {
            Color c = ps.startColor;
            ps.startColor = new Color(c.r, c.g, c.b, SHADOW_DEATH_EFFECT_ALPHA);
        }
    }

    /// <summary>
    /// Spawns the same faded blood hit as normalDamage, here for spike deaths.
    /// </summary>
    public void spikedDamage(Vector2 pposition) {
        GameObject bloodSplatter = Instantiate(bloodHit, pposition, Quaternion.Euler(0, 0, Random.Range(0f, 359f))) as GameObject;
        ParticleSystem[] allSystems = bloodSplatter.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in allSystems) {
            Color c = ps.startColor;
            ps.startColor = new Color(c.r, c.g, c.b, SHADOW_DEATH_EFFECT_ALPHA);
        }
    }


    /// <summary>
    /// The splash effects take the ghost's rotation and change only the alpha of the spawned
    /// sprite, keeping its colour.
    /// </summary>
    public void waterDeath(Vector2 pposition) {
        GameObject splash = Instantiate (waterSplash, pposition, transform.rotation) as GameObject;
        Color c = splash.GetComponent<SpriteRenderer>().color;
        splash.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, SHADOW_DEATH_EFFECT_ALPHA);
    }

    public void waterDeathBlue(Vector2 pposition) {
        GameObject splash = Instantiate (waterSplashBlue, pposition, transform.rotation) as GameObject;
        Color c = splash.GetComponent<SpriteRenderer>().color;
        splash.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, SHADOW_DEATH_EFFECT_ALPHA);
    }

    public void lavalDeath(Vector2 pposition) {
        GameObject splash = Instantiate (lavaSplash, pposition, transform.rotation) as GameObject;
        Color c = splash.GetComponent<SpriteRenderer>().color;
        splash.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, SHADOW_DEATH_EFFECT_ALPHA);
    }
	  

    public static int getIndexesUsed() {
        return indexesUsed;
    }

    /// <summary>
    /// Lowers the count by one with no lower bound. setShadowPlayerListDeath raises it and caps it
    /// at 14.
    /// </summary>
    public static void RemoveCurrentIndex() {
        indexesUsed--;
    }

    /// <summary>
    /// Samples the live player into a frame. Dying outranks everything else. Without a special
    /// ability, the order is throw, wall slide, grounded run, in air, then idle. With a special
    /// ability, black maps to DASH, purple to SPRINT and green to JUMP, so a green ninja using its
    /// ability records JUMP.
    /// </summary>
    public static ShadowPlayerFrame CreateShadowPlayerFrame(Player player) {
        ShadowPlayerFrame frame = new ShadowPlayerFrame();
        frame.position = player.transform.position;
        frame.facingDir = player.facingDir;
        frame.type = player.currentNinjaType;

        if (player.isDying) {
            frame.anim = ShadowPlayerFrame.ANIMATIONS.DEATH;
        } else if (!player.isSpecialAbility) {
            if (player.isThrowingWeapon) {
                frame.anim = ShadowPlayerFrame.ANIMATIONS.THROW;
            } else if (player.wallSliding) {
                frame.anim = ShadowPlayerFrame.ANIMATIONS.WALLSLIDE;
            } else if (player.isRunning && !player.inAir) {
                frame.anim = ShadowPlayerFrame.ANIMATIONS.RUN;
            } else if (player.inAir) {
                frame.anim = ShadowPlayerFrame.ANIMATIONS.JUMP;
            } else {
                frame.anim = ShadowPlayerFrame.ANIMATIONS.IDLE;
            }
        } else if (player.isSpecialAbility && player.currentNinjaType == GameModeManager.NINJA_TYPE.BLACK_NINJA) {
            frame.anim = ShadowPlayerFrame.ANIMATIONS.DASH;
        } else if (player.isSpecialAbility && player.currentNinjaType == GameModeManager.NINJA_TYPE.PURPLE_NINJA) {
            frame.anim = ShadowPlayerFrame.ANIMATIONS.SPRINT;
        } else if (player.isSpecialAbility && player.currentNinjaType == GameModeManager.NINJA_TYPE.GREEN_NINJA) {
            frame.anim = ShadowPlayerFrame.ANIMATIONS.JUMP;
        } else {
            frame.anim = ShadowPlayerFrame.ANIMATIONS.IDLE;
        }

        return frame;
    }

    /// <summary>
    /// Replaces all three static lists with empty ones. setShadowPlayerListDeath calls this on its
    /// first use.
    /// </summary>
    public static void initializeArrays() {
        shadowPlayersList = new List<List<ShadowPlayerFrame>>();

        deathTypeList = new List<int>();

        lastDeathUseAnimationList = new List<bool>();

        arraysInitialized = true;
    }

    /// <summary>
    /// Rewinds both cursors and empties the recorded lists, and the arraysInitialized check avoids
    /// touching lists that were never created. Each run list is cleared in place but stays in
    /// shadowPlayersList, so a ghost later spawned for that slot finds it empty.
    /// </summary>
    public static void resetArrays() {
        currentListIndex = 0;
        indexesUsed = 0;

        if (arraysInitialized == true) {
            foreach (List<ShadowPlayerFrame> list in shadowPlayersList) {
                list.Clear();
            }

            lastDeathUseAnimationList.Clear();

            deathTypeList.Clear();
        }
    }

    /// <summary>
    /// Files a finished run and its death at currentListIndex, after converting the two sentinel
    /// codes. Insert shifts later entries instead of overwriting them, which keeps the three lists
    /// parallel. The cursor wraps to 0 after 14 insertions while indexesUsed stays at 14, so the
    /// 15th run goes in at index 0.
    /// </summary>
    public static void setShadowPlayerListDeath(List<ShadowPlayerFrame> list, int DEATH_TYPE, bool useAnimation) {
        if (!arraysInitialized) {
            initializeArrays();
        }

        if (DEATH_TYPE == DEATH_TYPE_SECRET) {
            DEATH_TYPE = (int)BaseCollider.COLLISION_TYPE.SECRET_PASSAGE;
            useAnimation = false;
        } else if (DEATH_TYPE == DEATH_TYPE_DYING) {
            DEATH_TYPE = (int)BaseCollider.COLLISION_TYPE.NINJA_STAR;
            useAnimation = true;
        }

        shadowPlayersList.Insert(currentListIndex, list);
        deathTypeList.Insert(currentListIndex, DEATH_TYPE);
        lastDeathUseAnimationList.Insert(currentListIndex, useAnimation);

        currentListIndex++;
        indexesUsed++;

        if (indexesUsed >= 14) {
            indexesUsed = 14;
        }
        
        if (currentListIndex >= 14) {
            currentListIndex = 0;
        }
    }
}
