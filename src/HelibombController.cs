using UnityEngine;

public class HelibombController : MonoBehaviour {

	//Projectile Type Variables
	public GameObject bullet;
	public float projectileSpeed = 15f;
	public GameObject explosion;
	private float radiusOuter = 2.0f;
	private float radiusInner = 0.33f;
	private int degreesPerBulletOuter = 16;
	private int degreesPerBulletInner = 8;

	private bool exploaded = false;
	private Animator animator;
	Rigidbody2D rigidBody;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		rigidBody = GetComponent<Rigidbody2D> ();
	}	

	void OnTriggerEnter2D(Collider2D col)
	{
		// The flag makes the burst happen once even if more Helibomb-tagged colliders are touched.
		if (col.tag == "Helibomb" && !exploaded) {
			exploaded = true;
			animator.SetBool ("expload", exploaded);
			shootInACircle(radiusInner, degreesPerBulletInner);
			shootInACircle(radiusOuter, degreesPerBulletOuter);
			spawnExplosion();
			// Gravity off and velocity zeroed so the bomb hangs where it burst.
			rigidBody.gravityScale = 0f;
			rigidBody.velocity = Vector2.zero;  //have helibomb stop movement
		}
	}

	private void shootInACircle(float radius, int degreesPerBullet){
		float circleCenterX = 0;
		float circleCenterY = 0;//circleCenter for explosions is at the midpoint of the Artilery object

		float angle;
		// The end is exclusive, so 360 (the same spot as 0) is not fired twice: 8 degree steps
		// fire 45 bullets, from 0 to 352; 16 degree steps fire 23, from 0 to 352.
		for (angle = 0; angle < 360; angle += degreesPerBullet) //create bullets fired in a 360 degree circle
		{
			float dx = Mathf.Cos((circleCenterX+angle)*Mathf.Deg2Rad); //up-down or x depends on the radius
			float dy = Mathf.Sin((circleCenterY+angle)*Mathf.Deg2Rad);

			float xPos = radius * dx+transform.position.x; 
			float yPos = radius * dy+transform.position.y; 

			Vector3 newProjectilePosition = new Vector3(xPos,yPos,0);

			Vector3 directionOfCircleProjectile = (newProjectilePosition-transform.position).normalized;
			// This is the loop angle wrapped to -180..180, so each bullet's right axis points
			// outward and the impulse pushes it away from the center.
			float currentTempProjectileAngle = Mathf.Atan2(directionOfCircleProjectile.y,directionOfCircleProjectile.x)*Mathf.Rad2Deg;
			GameObject tempProjectile = Instantiate(bullet, newProjectilePosition, Quaternion.Euler( 0.0f, 0.0f, currentTempProjectileAngle)) as GameObject;
			tempProjectile.GetComponent<Rigidbody2D>().AddForce(tempProjectile.transform.right * projectileSpeed, ForceMode2D.Impulse);  
			tempProjectile.GetComponent<BulletS>().ignoreSawblade = true;
		}
	}

	public void spawnExplosion()
	{
		Instantiate(explosion, gameObject.transform.position, Quaternion.Euler(0f,0f,Random.Range(0f,359f)));
	}
}
