using UnityEngine;

/// <summary>
/// A bullet that causes damage to the player and has different effects on hitting different objects.
/// </summary>
public class BulletS : MonoBehaviour {

	public int damage = 10;				//!< dmage value of the bullet to the hitting objects
	public float aliveTime = 3f;		//!< time before the bullet destroys itself
	
	public GameObject bullettCollision;	//!< prefab that is spawned when the bullet collidies with an object
	public GameObject bulletSplash;		//!< prefab that is spawned when the bullet collidies with a waterKillzone

	private Rigidbody2D rBody;			//!< rigidbody of the bullet
	/// <summary>
	/// Stays false until setShooter is called; enemy hits are ignored while it is false.
	/// </summary>
	private bool shooterSet;			//!< has the shooter been defined
	private GameObject shooter;			//!< the shooter GameObj

	[HideInInspector]
	public bool ignoreSawblade;			//!< ignore hitting the sawblade

	/// <summary>
	/// Apply deletion Timer.
	/// </summary>
	private void Start()
	{
		// Scheduled destruction after aliveTime seconds; earlier hits destroy the bullet sooner.
		Destroy(gameObject, aliveTime);
		rBody = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Sets the shooter.
	/// </summary>
	/// <param name="gameObj">the shooter</param>
	public void setShooter(GameObject gameObj)
	{
		shooter = gameObj;
		shooterSet = true;
	}
	
	/// <summary>
	/// Checks if projectile hit wall. Then sets possibility to spawn wall hit effect weapon.
	/// Also hit third player.
	/// </summary>
	/// <param name="col">Collider2D hit.</param>
	private void OnTriggerEnter2D(Collider2D col)
	{   	
		string tag = col.tag;
		// if the collision is on a wall or a body with Walls tag (only used for level 4d04)
		if (tag == "Obstacle" || 
		    tag == "ObstacleNoWallSlide" || 
		    tag == "Pounder" || 
		    tag == "Platform" || 
		    tag == "DestructableWall" || 
		    tag == "Dirt") {
			bulletCollision();
			Destroy(gameObject);
		} else if (tag == "Sawblade" && !ignoreSawblade) {
			bulletCollision();
			Destroy(gameObject);
		} else if (tag == "Killzone")
		{
			// Only blue water stops the bullet; other killzone types let it pass through.
			if (col.GetComponent<KillzoneController>().type == KillzoneController.KILLZONE_TYPE.WATER_BLUE)
			{
				waterSplash();
				Destroy(gameObject);
			}
		}
		// if the collision is on a destructive rock
		else if (tag == "DestRock")
		{
			bulletCollision();
			col.GetComponent<DestRockController>().initiateBreak();
			Destroy(gameObject);
		}
		// if the collision is on a player
		else if (tag == "Player") {
			Player scr = col.gameObject.GetComponent<Player>();
			// The bullet is not destroyed on hitting the player, so it keeps flying after the kill
			// call.
			scr.killPlayer(Player.DEATH_TYPE_NORMAL, true, transform.position, null, rBody.velocity.normalized);
		}
		// if the collision is on an enemy
		else if (tag == "Enemy") {
			// An unset shooter means no enemy can be hit; the shooter itself is also skipped.
			if (shooterSet && shooter != col.gameObject) {
				EnemyController scr = col.gameObject.GetComponent<EnemyController>();
				if (!scr.IsDead()) {
					scr.kill(EnemyController.DEATH_TYPE_NORMAL, transform.position, rBody.velocity.normalized);
				}
			}
		}
		// if the collision is on an enemyWithSword
		else if (tag == "EnemySword") {
			EnemySwordController scr = col.GetComponent<EnemySwordController>();
			// When the sword enemy is alerted the bullet bounces back instead of dealing damage.
			if (!scr.alertProjectile(transform.position)) {
				bool flippedBullet = scr.Damage(damage, transform.position, false, rBody.velocity.normalized);
				// Damage returns whether the bullet was flipped; a flipped bullet stays alive.
				if (!flippedBullet) {
					Destroy(gameObject);
				}
			} else {
				reflect(col);
			}
		}
		else if (tag == "ExploadingBox") {
			col.GetComponent<ExploadingBoxC> ().ExploadFromActivatee ();
			this.bulletCollision ();
			Destroy (this.gameObject);
		}
		// if the collision is on a MeleeWeapon
		else if (tag == "Kunai") {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Reflect bullet on collision
	/// </summary>
	/// <param name="col"></param>
	public void reflect(Collider2D col)
	{
		// Mirroring the scale keeps the sprite facing the new horizontal direction after the
		// velocity flip.
		Vector3 scale = transform.localScale;
		scale.x *= -1;			
		transform.localScale = scale;
		bulletCollision();
		rBody.velocity = new Vector2(-rBody.velocity.x, rBody.velocity.y);
	}
	
	/// <summary>
	/// Spawn collision effect with random rotation on collision.
	/// </summary>
	public void bulletCollision()
	{
		// A random Z rotation from 0 to 359 degrees varies the look of each impact.
		Instantiate(bullettCollision, gameObject.transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 359f)));
	}
	
	/// <summary>
	/// Spawn collision effect on collision with waterkillzone.
	/// </summary>
	public void waterSplash()
	{
		Instantiate(bulletSplash, gameObject.transform.position, Quaternion.Euler(0, 0, 0));
	}
}
