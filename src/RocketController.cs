using UnityEngine;

public class RocketController : MonoBehaviour {
	public GameObject rocketCollisionPrefab;

	public float aliveTime = 3f; 			//!< time alive after firing start the rocket launch
	public float rotationSpeed = 40f; 			//!< turning speed in degrees per second while homing
	/// <summary>
	/// Homing order in Update: target player, then target position, then straight flight.
	/// </summary>
	private int targetPlayer; // 0 if not homing in on any player
	/// <summary>
	/// A target exactly at the world origin is treated as no target.
	/// </summary>
	private Vector3 targetPosition = Vector3.zero; // Vector.zero if not homing in on any target
	private float missleSpeed;
	private bool GoStraight;

	private Rigidbody2D rigidBody;

	public int damage = 10;					//!< damage this weapon deals

	private bool shooterSet; 				//!< Shooter of explosive was set.
	private GameObject shooter; 			//!< Object of shooter of the explosive.

	/// <summary>
	/// Apply deletion Timer.
	/// </summary>
	void Start()
	{
		rigidBody = GetComponent<Rigidbody2D>();
		// Timed expiry shows the impact effect, unlike a kunai hit which destroys the rocket
		// silently.
		Invoke("DestroyRocketExpired", aliveTime);
	}

	/// <summary>
	/// Set shooter.
	/// </summary>
	/// <param name="gameObj">GameObject of shooter.</param>
	public void setShooter(GameObject gameObj) {
		shooter = gameObj;
		shooterSet = true;
	}
	
	/// <summary>
	/// Sets the player the rocket is supposed to home in on.
	/// </summary>
	/// <param name="targetPlayer">Number of the target player.</param>
	public void setTargetPlayerNumber(int targetPlayer, float missleSpeed, float rotationSpeed = 40){
		this.targetPlayer = targetPlayer;
		this.missleSpeed = missleSpeed;
		this.rotationSpeed = rotationSpeed;
	}

	public void setTargetObject(Vector3 position, float missleSpeed, float rotationSpeed = 40){
		targetPosition = position; 
		this.missleSpeed = missleSpeed;
		this.rotationSpeed = rotationSpeed;
	}

	/// <summary>
	/// Go straight with the given speed.
	/// </summary>
	public void setGoStraight(float missleSpeed){
		GoStraight = true;
		this.missleSpeed = missleSpeed;
	}
	
	void Update() {
		if (targetPlayer != 0) {
			// Any non-zero targetPlayer homes on the same object returned by getPlayerObject; the
			// number is not used to pick it.
			GameObject target = GameManager.Instance.getPlayerObject();
			// Determine which direction to rotate towards
			Vector3 targetDir = (target.transform.position - transform.position).normalized;
			
			
			// The angle towards the target.
			float targetAngle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;

			// The turn is capped at rotationSpeed degrees per second; speed always follows the
			// nose direction.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.AngleAxis(targetAngle, Vector3.forward), rotationSpeed * Time.deltaTime);

			rigidBody.velocity = transform.right * missleSpeed;
		} else if (targetPosition != Vector3.zero) {
			// Determine which direction to rotate towards
			Vector3 targetDir = (targetPosition - transform.position).normalized;
			
			// The angle towards the target.
			float targetAngle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.AngleAxis(targetAngle, Vector3.forward), rotationSpeed * Time.deltaTime);
			
			rigidBody.velocity = transform.right * missleSpeed;
		} else if (GoStraight) {
			// With no target and no straight mode, the rocket keeps whatever velocity its
			// rigidbody already has.
			rigidBody.velocity = transform.right * missleSpeed; 
		}
	}
	
	/// <summary>
	/// Do effect depending on what the colided object is tagged.
	/// </summary>
	/// <param name="col">Col.</param>
	private void OnTriggerEnter2D(Collider2D col) {
		string tag = col.tag;
		// Destructible walls and grass are tested after this list because they are not in it and
		// need their own hit counting.
		if (tag == "Obstacle" || 
		    tag == "ObstacleNoWallSlide" ||
		    tag == "Sawblade" || 
		    tag == "Pounder" ||
		    tag == "Platform" ||
		    tag == "Dirt") {
			rocketCollision();
			Destroy(gameObject);
		} else if (tag == "Killzone") {
			KillzoneController.KILLZONE_TYPE type = col.GetComponent<KillzoneController>().type;
			if (type == KillzoneController.KILLZONE_TYPE.WATER_BLUE || type == KillzoneController.KILLZONE_TYPE.LAVA || type == KillzoneController.KILLZONE_TYPE.WATER) {
				rocketCollision();
				Destroy(gameObject);
			}
		}
		// if the collision is on a destructive rock
		else if (tag == "DestRock")
		{
			rocketCollision();
			col.GetComponent<DestRockController>().initiateBreak();
			Destroy(gameObject);
		}
		else if (tag == "Kunai") {
			Destroy(gameObject);
		}
		// if the collision is on a DestructableWall
		else if (tag == "DestructableWall")
		{
			rocketCollision();
			DestructableWallController scr = col.GetComponent<DestructableWallController>();
			scr.addHit();
			Destroy(gameObject);
		}
		// if the collision is on a GrassDestroyable
		else if (tag == "GrassDestroy")
		{
			rocketCollision();
			GrassRocketDestroy scr = col.GetComponent<GrassRocketDestroy>();
			scr.addHit();
			Destroy(gameObject);
		}
		else if (tag == "ExploadingBox") {
			col.GetComponent<ExploadingBoxC> ().ExploadFromActivatee ();
			this.rocketCollision ();
			Destroy (this.gameObject);
		}
		// if the collision is on a player
		else if (tag == "Player") {
			Player scr = col.gameObject.GetComponent<Player>();
			// The rocket survives if killPlayer reports no kill.
			if (scr.IsAlive() && scr.killPlayer(Player.DEATH_TYPE_EXPLOAD, false, col.transform.position)) {
				rocketCollision();
				Destroy(gameObject);
			}
		}
		else if (tag == "Enemy") {
			// Enemy hits need a set shooter and are never applied to the shooter itself.
			if (shooterSet && shooter != col.gameObject) {
				EnemyController scr = col.gameObject.GetComponent<EnemyController>();
				if (!scr.IsDead()) {
					scr.kill(EnemyController.DEATH_TYPE_EXPLOAD, col.transform.position);
					rocketCollision();
					Destroy(gameObject);
				}
			}
		} else if (tag == "EnemySword") {
			EnemySwordController scr = col.gameObject.GetComponent<EnemySwordController>();
			if (!scr.IsDead()) {
				// Sword enemies take kill type 3 here, while grenades use 4 for the same enemy.
				scr.kill(EnemySwordController.DEATH_TYPE_EXPLOAD, col.transform.position, null);
				rocketCollision();
				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Creates the effect for hitting the object.
	/// </summary>
	public void rocketCollision()
	{
		Instantiate(rocketCollisionPrefab, gameObject.transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 359f)));
	}
	
	/// <summary>
	/// Spawns the collision effect and destroys the rocket when its time runs out.
	/// </summary>
	private void DestroyRocketExpired() {
		rocketCollision();
		Destroy (gameObject);
	}
}
