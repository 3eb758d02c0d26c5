using UnityEngine;

/// <summary>
/// Effects and damage for a thrown kunai projectile. Also handles reflection effects when hitting the enemys sword.
/// </summary>
public class ThrowWeaponS : MonoBehaviour {
	
	public Sprite kunai1;								//!< sprite for default kunai
	public Sprite kunai2;								//!< sprite for special kunai type 2
	public Sprite kunai3;								//!< sprite for special kunai type 3
	
	public RuntimeAnimatorController kunai1AnimC;		//!< AnimatorController for default kunai
	public RuntimeAnimatorController kunai2AnimC;		//!< AnimatorController for special kunai type 2
	public RuntimeAnimatorController kunai3AnimC;		//!< AnimatorController for special kunai type 3
	
	public GameObject bullettCollision;					//!< Effect when the kunai hits some object
	public GameObject explosion;						//!< Effect when the kunai hits a rocket/grenade
	
	public int kunaNum;									//!< Number for identification
	
	private Vector2 previousVelocity;
	private GameObject shooter;							//!< the shooter
	private Rigidbody2D rBody;							//!< the rigidbody for the kunai
	private SpriteRenderer sRenderer;
	
	/// <summary>
	/// Seconds a kunai must have lived before it can hit its own thrower, unless it was reflected.
	/// </summary>
	public const float timePastToKillYourself = 1;		//!< limit when the kunai can start dealing damage to its shoter
	private float timePassed;							//!< time alive for the kunai
	public float destroyTimeNetwork = 0.1f;
	public float aliveTime = 2;							//!< the maximum alive time for the kunai
	private Animator animator;
	public int damage = 10;								//!< damage the kunai deals
	private bool wasReflected;							//!< stores if the kunai was reflected by an enemy
	private bool ignoreKillYourself;					//!< state that describe if the kunai should be able to deal damage to its shooter. 
	
	/// <summary>
	/// A piercing kunai survives hits that would otherwise destroy it (enemies, birds, bullets,
	/// rockets, grenades).
	/// </summary>
	private bool knifePierce = false;					//!< if the kunai can hit through objects and enemies
	
	//!< static var to track spawned kunais
	public static int kunaiCtr=0;

	ParticleSystem pS;

	bool invisibleDestroy;

	private void Awake ()
	{
		sRenderer = GetComponent<SpriteRenderer> ();
		animator = GetComponent<Animator> ();
		pS = GetComponentInChildren<ParticleSystem>();
		// Runs in Awake so sprite, damage and pierce are set before Start and before any trigger
		// can fire.
		HandleKnifeSettings ();
	}

	/// <summary>
	/// HandleKnifeSettings sets stats for different knife types
	/// </summary>
	private void HandleKnifeSettings() {
		if (GameModeManager.currentKnifeType == GameModeManager.KNIFE_TYPE.KNIFE2) {
			sRenderer.sprite = kunai2;
			// Tints the child particle system green for type 2 and red for type 3.
			pS.startColor = new Color (0, 1, 0);
			knifePierce = true;
		} else if (GameModeManager.currentKnifeType == GameModeManager.KNIFE_TYPE.KNIFE3) {
			sRenderer.sprite = kunai3;
			pS.startColor = new Color (1, 0, 0);
			damage = 20;
		} else {
			sRenderer.sprite = kunai1;
		}
		
		//apply different animation if it should spin or not
		if (GameModeManager.KNIFE_SPIN)  {
			if (GameModeManager.currentKnifeType == GameModeManager.KNIFE_TYPE.KNIFE2) {
				animator.runtimeAnimatorController = Instantiate(kunai2AnimC) as RuntimeAnimatorController;
			}
			else if (GameModeManager.currentKnifeType == GameModeManager.KNIFE_TYPE.KNIFE3){
				animator.runtimeAnimatorController = Instantiate(kunai3AnimC) as RuntimeAnimatorController;
			}
		}
		else {
			animator.enabled=false;
		}

		if (GameModeManager.currentKnifeTrail == GameModeManager.KNIFE_TRAIL_COLOR.GREEN) { 
			// Exactly one trail child is enabled; the prefab must contain children named
			// TrailGreen, TrailRed and TrailWhite.
			transform.FindChild ("TrailGreen").GetComponent<TrailRenderer> ().enabled = true;
		} else if (GameModeManager.currentKnifeTrail == GameModeManager.KNIFE_TRAIL_COLOR.RED) {
			transform.FindChild ("TrailRed").GetComponent<TrailRenderer> ().enabled = true;
		} else {
			transform.FindChild("TrailWhite").GetComponent<TrailRenderer>().enabled = true;
		}
	}
	
	/// <summary>
	/// Apply deletion Timer and count created kunais.
	/// </summary>
	private void Start()
	{
		//Track created kunais for later identification
		kunaiCtr++;
		// Wraps the counter back to 0 when it reaches int.MaxValue, before the increment could
		// overflow.
		if (kunaiCtr == int.MaxValue) {
			kunaiCtr=0;
		}
		
		kunaNum = kunaiCtr;

		// Hard upper lifetime; leaving the view can shorten it to one second later.
		Destroy(gameObject, aliveTime);
		rBody = GetComponent<Rigidbody2D>();
	}
	
	/// <summary>
	/// Set Shooter.
	/// </summary>
	/// <param name="shooter">Shooter.</param>
	public void setShooter(GameObject shooter)
	{
		this.shooter = shooter;
	}

	/// <summary>
	/// Counts the time alive.
	/// Destroys the kunai shortly after it became invisible.
	/// </summary>
	public void Update()
	{
		timePassed += Time.deltaTime;
		// The flag makes the one-second destroy get scheduled only once, on the first frame the
		// sprite is not visible.
		if (!sRenderer.isVisible && !invisibleDestroy)
		{
			invisibleDestroy = true;
			Destroy(gameObject, 1f);
		}
	}

	/// <summary>
	/// Do effect depending on what the colided object is tagged.
	/// </summary>
	/// <param name="col">Col.</param>
	private void OnTriggerEnter2D(Collider2D col) {
		string tag = col.tag;
		if (tag == "Enemy") {
			// Damage returns whether the enemy took the hit; a missed hit destroys a non-piercing
			// kunai.
			bool enemyHit = col.GetComponent<EnemyController>().Damage(damage, transform.position, kunaNum, GameModeManager.KNIFE_SPIN, rBody.velocity.normalized);
			if (!enemyHit && !knifePierce) {
				Destroy(gameObject);
			}
		}
		// if the collision is on an enemyWithSword
		else if (tag == "EnemySword") {
			EnemySwordController scr = col.GetComponent<EnemySwordController>();
			if (!scr.alertProjectile(transform.position)) {
				bool swordHit = scr.Damage(damage, transform.position, GameModeManager.KNIFE_SPIN, rBody.velocity.normalized);
				if (!swordHit && !knifePierce) {
					Destroy(gameObject);
				}
			} else {
				reflect(col);
			}
		}
		// if the collision is on a kunai
		else if (tag == "Kunai") {
			// Only the kunai with the smaller number handles a kunai-on-kunai hit, so the pair is
			// destroyed once rather than twice.
			if (col.GetComponent<ThrowWeaponS>().kunaNum > kunaNum) {
				//excuse so the kunai that causes the reflect is deleted.
				bulletCollision();
				Destroy(col.gameObject);
				Destroy(gameObject);
			}
		}
		else if (tag == "WallWep")
		{
			bulletCollision();
			Destroy(gameObject);
		}
		// if the collision is on a wall or a body with Walls tag (only used for level 4d04)
		else if (tag == "Obstacle" || 
		    tag == "Sawblade" || 
		    tag == "Pounder" || 
		    tag == "Bullet" || 
		    tag == "DestructableWall" || 
		    tag == "GrassDestroy") {
			bulletCollision();
			// A piercing kunai passes through bullets but still shows the impact effect.
			if(knifePierce && tag=="Bullet") {
				//do nothing, should not delete gameObject
			} else {
				Destroy (gameObject);
			}
		}
		// if the collision is on a destructive rock
		else if (tag == "DestRock") {
			bulletCollision();
			col.GetComponent<DestRockController>().initiateBreak();
			Destroy(gameObject);
		}
		else if (col.tag == "Bird")
		{
			BirdController scr = col.GetComponent<BirdController>();
			if (!scr.IsDead())
			{
				scr.Death(transform.position);
				if (!knifePierce)
				{
					Destroy(gameObject);
				}
			}
		}
		else if (tag == "ExploadingBox") {
			col.GetComponent<ExploadingBoxC>().ExploadFromActivatee();
			this.bulletCollision();
			Destroy(this.gameObject);
		}
		// if the collision is on a rocket, explode the rocket
		else if (col.tag == "Rocket")
		{
			explosionCollision();
			if (!knifePierce)
			{
				Destroy(gameObject);
			}
		}
		else if (col.tag == "Grenade") {
			explosionCollision();
			if (!knifePierce)
			{
				Destroy(gameObject);
			}
		}
		// spawn a wall weapon if col is a wall that it is allowed to infect
		else if (tag == "ObstacleNoWallSlide")
		{
			// Both spawnWallWeap calls pass the reflection state and the wall material along with
			// this kunai.
			WeaponManager.Instance.spawnWallWeap(gameObject, wasReflected, WeaponManager.TYPE_HIT.WOOD);
			Destroy(gameObject);
		}
		else if (tag == "Dirt")
		{
			WeaponManager.Instance.spawnWallWeap(gameObject, wasReflected, WeaponManager.TYPE_HIT.DIRT);
			Destroy(gameObject);
		}
		// if the collision is on a SecretChest
		else if (col.tag == "Chest")
		{
			col.GetComponent<SecretChestController>().hit();
			bulletCollision();
			Destroy(gameObject);
		}
		// if the collision is on a player
		else if (tag == "Player") {
			// only kill the player who shot the kunai
			if (timePassed > timePastToKillYourself || ignoreKillYourself) {
				// Assumes setShooter was called; shooter is dereferenced here without a check.
				if (col.gameObject == shooter.gameObject) {
					Player scr = col.gameObject.GetComponent<Player>();
					// Spinning knives call a different kill variant than straight ones.
					if (!GameModeManager.KNIFE_SPIN) {
						scr.killPlayer(Player.DEATH_TYPE_NORMAL, true, col.transform.position);
					} else {
						scr.killPlayer(Player.DEATH_TYPE_EXPLOAD, false, col.transform.position);
					}
					// set a achievement if it is completed
					AchievementManager.setAchievementCompleted (AchievementManager.ACHIEVEMENTS.KILL_YOURSELF_WITH_OWN_WEAPON);
				}
			}
		}
	}

	/// <summary>
	/// Reflect Projectile.
	/// </summary>
	/// <param name="col"></param>
	public void reflect(Collider2D col)
	{
		ignoreKillYourself = true;
		// Toggled so two reflections return it to the unreflected state.
		wasReflected = !wasReflected;
		Vector3 scale = transform.localScale;
		scale.x *= -1;			
		transform.localScale = scale;
		bulletCollision();
		rBody.velocity = new Vector2(-rBody.velocity.x, rBody.velocity.y);
	}

	/// <summary>
	/// Creates the bullet impact particle effect.
	/// </summary>
	public void bulletCollision()
	{
		Instantiate(bullettCollision, gameObject.transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 359f)));
	}

	/// <summary>
	/// Creates the explosion impact particle effect.
	/// </summary>
	public void explosionCollision()
	{
		Instantiate(explosion, gameObject.transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 359f)));
	}
}
