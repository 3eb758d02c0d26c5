/*
 * Drives one gun on an enemy helicopter. The helicopter controller, found two levels up the
 * hierarchy, calls setShootConfiguration to pick ammo, fire rate and speed, then calls
 * rotateAndShoot to aim forward or down and to start or stop firing. When the aim changes, firing
 * stops and Update turns the gun toward newRotation frame by frame. The stored afterRD callback
 * can resume firing once that turn completes. While the gun is not turning, Update fires on a
 * fireRate timer, and Shoot spawns a muzzle flash plus a bullet, a rocket or a three-grenade
 * spread, mirrored by the helicopter's facing. Everything pauses while GameManager's timeSync is
 * negative.
 */
using UnityEngine;

public class HelicopterGunController : MonoBehaviour {
    /// <summary>
    /// Player number given to homing rockets when shootAtPlayer is set.
    /// </summary>
    private const int TARGET_PLAYER_NUM = 1;

    public GameObject rocket, bullet, grenade;
    public GameObject barrelFlash, barrelFlashQuick;

    public Sprite brokenGunSprite;

    public AudioClip shootClip;

    private Transform nozzleTransform;

    private bool shootAtPlayer;
    /// <summary>
    /// Degrees per second used by Rotate; every rotateAndShoot call overwrites it.
    /// </summary>
    private float rotateSpeed = 120f;
    private float grenadeTimeToLive = 1.75f;

    /// <summary>
    /// Starts as FORWARD, the enum's first value, so an initial FORWARD request only starts or
    /// stops firing and does not turn the gun.
    /// </summary>
    private DIRECTION_OF_GUN currentGunRotation;
    private float fireRate = 1f;
    private float projectileSpeed = 15f;
    private AMMO_TYPE ammoType = AMMO_TYPE.BULLET;

    private bool currentlyShooting;
    /// <summary>
    /// Time.time after which the next shot may fire; Update compares it with a strict greater-than.
    /// </summary>
    private float timeBeforeNextShot;

    private EnemyHelicopterController parentController;
    private bool currentlyRotating;

    private SpriteRenderer sRenderer;

    /// <summary>
    /// Runs once when a turn finishes; rotateAndShoot sets it to startShooting or null.
    /// </summary>
    private afterRotateDelegate afterRD;
    private Quaternion newRotation;

    // Use this for initialization
    void Start () {
        nozzleTransform = transform.FindChild("Nozzle");
        sRenderer = GetComponent<SpriteRenderer>();
        // The helicopter controller sits on the grandparent, so this gun must be nested two levels
        // below it. Its facing decides the mirroring in rotateAndShoot and Shoot.
        parentController = transform.parent.parent.GetComponent<EnemyHelicopterController>();
    }

    public enum AMMO_TYPE
    {
        ROCKET, BULLET, GRENADE
    }

    public enum DIRECTION_OF_GUN
    {
        FORWARD, DOWN
    }

    /// <summary>
    /// Any gunNumber other than 1 also flips the broken sprite vertically, so a second gun's wreck
    /// mirrors the first.
    /// </summary>
    public void Death(int gunNumber = 1)
    {
        sRenderer.sprite = brokenGunSprite;
        if(gunNumber != 1)
        {
            sRenderer.flipY = true;
        }
    }

    /// <summary>
    /// Resetting the timer to now makes the first shot fire on the next Update where Time.time has
    /// advanced, not a full fireRate later.
    /// </summary>
    private void setShooting(bool startShooting)
    {
        currentlyShooting = startShooting;
        timeBeforeNextShot = Time.time;
    }

    private void startShooting()
    {
        setShooting(true);
    }
    public void stopShooting()
    {
        setShooting(false);
    }

    /// <summary>
    /// Only stores the values; they take effect on the next Shoot and the next timer reset in
    /// Update.
    /// </summary>
    public void setShootConfiguration(float fireRate, float projectileSpeed, bool shootAtPlayer, AMMO_TYPE ammoType)
    {
        this.ammoType = ammoType;
        this.fireRate = fireRate;
        this.projectileSpeed = projectileSpeed;
        this.shootAtPlayer = shootAtPlayer;
    }

    /// <summary>
    /// A changed direction always stops firing and starts a turn, and shootRightAfter decides
    /// whether firing resumes when the turn ends. An unchanged direction skips the turn and starts
    /// or stops firing at once. The facing used for DOWN is read only at this point, so asking for
    /// DOWN again while already down does not re-aim for a new facing.
    /// </summary>
    public void rotateAndShoot(DIRECTION_OF_GUN gunRotationState, bool shootRightAfter, float rotateSpeed)
    {
        this.rotateSpeed = rotateSpeed;
        if (currentGunRotation != gunRotationState)
        {
            currentGunRotation = gunRotationState;
            if (gunRotationState == DIRECTION_OF_GUN.DOWN)
            {
                stopShooting();
                // Down is 270 degrees when facing right and 90 when facing left, because bullets,
                // grenades and rockets go along -right when the helicopter faces left, so the
                // barrel must point the other way to still aim down.
                if(parentController.getFacingDir() == 1)
                {
                    newRotation = Quaternion.Euler(0.0f, 0.0f, 270f);
                }
                else
                {
                    newRotation = Quaternion.Euler(0.0f, 0.0f, 90f);
                }
            }
            else
            {
                stopShooting();
                newRotation = Quaternion.Euler(0.0f, 0.0f, 0f);
            }
            currentlyRotating = true;
            if (shootRightAfter)
            {
                afterRD = new afterRotateDelegate(startShooting);
            }
            else
            {
                afterRD = null;
            }
        }
        else
        {
            if (shootRightAfter)
            {
                startShooting();
            }
            else
            {
                stopShooting();
            }
        }
    }

    private delegate void afterRotateDelegate();

    void Rotate()
    {
        // RotateTowards moves at most rotateSpeed * deltaTime degrees per frame along the shortest
        // arc. At 120 degrees per second, going from 0 to the 270 degree pose is a 90 degree arc
        // and takes 0.75 s.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, rotateSpeed * Time.deltaTime);
        // The turn ends when the z components of the two quaternions are approximately equal, and
        // the rotation is then snapped exactly to the target.
        if (Mathf.Approximately(transform.rotation.z, newRotation.z))
        {
            transform.rotation = newRotation;
            currentlyRotating = false;
            if(afterRD != null)
            {
                // afterRD is not cleared here. It runs only when a turn completes, and the next
                // rotateAndShoot that starts a turn replaces it.
                afterRD();
            }
        }
    }

    void Update () {
        // A negative timeSync freezes the gun completely, with no turning and no shots. The shot
        // timer holds an absolute time, so a shot that came due during the pause fires as soon as
        // play resumes.
        if(GameManager.Instance.timeSync < 0f)
        {
            return;
        }
        // Turning and firing exclude each other, so a gun in mid-turn never fires. Example: with
        // fireRate 1 and firing started at t=5, shots come just after 5, then just after 6, 7 and
        // so on.
        if (currentlyRotating) {
            Rotate();
        } else if (currentlyShooting && Time.time > timeBeforeNextShot) {
            Shoot();
            timeBeforeNextShot = Time.time + fireRate;
        }
    }

    void Shoot () {
        // Bullets get the short flash, while rockets and grenades get the longer one. Parenting
        // the flash to the nozzle keeps it on the barrel as the gun turns or the helicopter moves.
        if (ammoType == AMMO_TYPE.BULLET) {
            GameObject instantiatedMuzzle = Instantiate(barrelFlashQuick, nozzleTransform.transform.position, transform.rotation) as GameObject;
            instantiatedMuzzle.transform.parent = nozzleTransform;
        }
        else {
            GameObject instantiatedMuzzle = Instantiate(barrelFlash, nozzleTransform.transform.position, transform.rotation) as GameObject;
            instantiatedMuzzle.transform.parent = nozzleTransform;
        }

        if (ammoType == AMMO_TYPE.BULLET) {
            GameObject bulletS = (GameObject)Instantiate(bullet, nozzleTransform.transform.position, transform.rotation);
            // A one-off impulse along the bullet's own right. Facing left negates it, and with the
            // 90 degree down pose, right points up, so the negated impulse still sends the bullet
            // downward.
            if(parentController.getFacingDir() == 1)
            {
                bulletS.GetComponent<Rigidbody2D>().AddForce(bulletS.transform.right * projectileSpeed, ForceMode2D.Impulse);
            }
            else
            {
                bulletS.GetComponent<Rigidbody2D>().AddForce(bulletS.transform.right * -projectileSpeed, ForceMode2D.Impulse);
            }
            BulletS bS = bulletS.GetComponent<BulletS>();
            // Records this gun as the shooter and sets ignoreSawblade on the bullet.
            bS.setShooter(gameObject);
            bS.ignoreSawblade = true;
        }
        else if (ammoType == AMMO_TYPE.ROCKET) {
            GameObject rocketGO;
            // Facing left turns the rocket half round, so it flies along -right like the bullets.
            Quaternion rocketRotation = (parentController.getFacingDir() == 1) ? transform.rotation : transform.rotation * Quaternion.Euler(0.0f, 0.0f, 180f);
            // Spawn one nozzle-length ahead when firing forward while moving, so the rocket does
            // not start inside the moving helicopter. The mirrored scale leaves right unchanged, so
            // facing left takes the offset along -right.
            if (currentGunRotation == DIRECTION_OF_GUN.FORWARD && Mathf.Abs(parentController.getVelocity().x) > 0)
            {
                rocketGO = (GameObject)Instantiate(rocket, nozzleTransform.transform.position + nozzleTransform.right * parentController.getFacingDir(), rocketRotation);
            }
            else
            {
                rocketGO = (GameObject)Instantiate(rocket, nozzleTransform.transform.position, rocketRotation);
            }
            if (shootAtPlayer) {
                RocketController rocketC = rocketGO.GetComponent<RocketController>();
                // The rocket homes on player TARGET_PLAYER_NUM at projectileSpeed, with 40f passed
                // as a third setting.
                rocketC.setTargetPlayerNumber(TARGET_PLAYER_NUM, projectileSpeed, 40f);
                rocketC.setShooter(gameObject);
            }
            else {
                RocketController rocketC = rocketGO.GetComponent<RocketController>();
                // Otherwise setGoStraight receives only the speed.
                rocketC.setGoStraight(projectileSpeed);
                rocketC.setShooter(gameObject);
            }
        }
        else {
            float spawnOffsetX = 0f;
            float throwOffsetX = 0f;
            // Three grenades in a spread. spawnOffsetX shifts each spawn point along x, throwOffsetX
            // adds to the x of the throw direction before scaling. With speed 15 facing right and
            // the barrel forward, the x velocities are 22.5, 18.75 and 15.
            for (int i = 0; i < 3; i++) {
                switch (i) {
                    case 2: spawnOffsetX = -0.3f; throwOffsetX = 0f; break;
                    case 1: spawnOffsetX = 0f; throwOffsetX = 0.25f; break;
                    case 0: spawnOffsetX = 0.3f; throwOffsetX = 0.5f; break;
                    default: break;
                }

                // Facing left mirrors the spawn offset on x and negates the whole throw vector, y
                // included. In the 90 degree down pose right points up, so the negation throws the
                // grenades downward.
                if(parentController.getFacingDir() == -1)
                {
                    GameObject grenadeGO = (GameObject)Instantiate(grenade, new Vector3(nozzleTransform.position.x - spawnOffsetX, nozzleTransform.position.y, nozzleTransform.position.z), transform.rotation);
                    GrenadeController grenadeC = grenadeGO.GetComponent<GrenadeController>();
                    grenadeC.setVelocity(-projectileSpeed * new Vector3(transform.right.x + throwOffsetX, transform.right.y, transform.right.z), grenadeTimeToLive);
                }
                else
                {
                    GameObject grenadeGO = (GameObject)Instantiate(grenade, new Vector3(nozzleTransform.position.x + spawnOffsetX, nozzleTransform.position.y, nozzleTransform.position.z), transform.rotation);
                    GrenadeController grenadeC = grenadeGO.GetComponent<GrenadeController>();
                    grenadeC.setVelocity(projectileSpeed * new Vector3(transform.right.x + throwOffsetX, transform.right.y, transform.right.z), grenadeTimeToLive);
                }
            }
        }
    }
}
