using UnityEngine;

//enforce activator checker to work with this class
[RequireComponent (typeof (ActivateeController))]

public class EnemySpawner : MonoBehaviour {

	public GameObject enemyToSpawn;
	public int maxSpawnCount = 1;
	public float spawnDelay;
	public float spawnInitialDelay;
	public Vector3[] wayPoints;

	public EnemyController.EnemyTypes enemyType;
	public EnemyController.EnemyAmmo enemyAmmo = EnemyController.EnemyAmmo.BULLET;
	public EnemyController.EnemyAmor enemyArmor = EnemyController.EnemyAmor.NO_ARMOR;

	//sword enemy spawns
	public bool spawnSwordEnemies = false;
	public GameObject swordEnemy;

	//gets the renderer component
	private SpriteRenderer sRenderer;

	//set to false so this spawner only spawns the set enemy type
	public bool randomEnemy = true;

	//checks whether this spawner is actived or not
	private ActivateeController activateeC;

	private float timePassed = 0;
	private int currentSpawnCount = 0;
	/// <summary>
	/// Stays false after the first activation, so the initial delay is applied only once even if
	/// currentSpawnCount is still 0.
	/// </summary>
	private bool runOnce = true;

	// Use this for initialization
	void Start () {
		//removes the spawning location
		this.GetComponent<SpriteRenderer>().enabled = false;

	
		//gets activatee's component
		activateeC = GetComponent<ActivateeController>();
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spawning stops for good once maxSpawnCount is reached. A maxSpawnCount of zero or less
		// never spawns.
		if(currentSpawnCount < maxSpawnCount && activateeC.isActive() ){

			//first spawn has waits for a predetermined period before spawning
			if(currentSpawnCount == 0 && runOnce){
				runOnce = false;
				// Starting the timer at spawnDelay - spawnInitialDelay means the first spawn comes
				// after spawnInitialDelay, and later ones after spawnDelay. If spawnInitialDelay
				// is larger than spawnDelay, the timer starts negative.
				timePassed = spawnDelay - spawnInitialDelay;
			}

			//spawn enemy
			if(timePassed >= spawnDelay){
				if(spawnSwordEnemies){
					// Range(0,4) on ints excludes 4, so a sword enemy is picked one time in four.
					if(Random.Range(0,4) == 0){
						spawnSwordEnemy();
					}else{
						spawnRandomEnemy();
					}
				}else{
					spawnRandomEnemy();
				}

				currentSpawnCount++;
				// Reset after the spawn, then deltaTime is added on the same frame, so each
				// interval includes the frame it spawned on.
				timePassed = 0;
			}
		
			//increment time passed
			timePassed += Time.deltaTime;
		}
	
	}

	//spawn a sword wraith
	void spawnSwordEnemy(){
		// Raised 0.3 units above the spawner, unlike the other enemies.
		GameObject newEnemy = Instantiate(swordEnemy,transform.position + new Vector3(0,0.3f,0),transform.rotation) as GameObject;
		EnemySwordController enemyC = newEnemy.GetComponent<EnemySwordController>();
		enemyC.setWayPoints(wayPoints);
	}

	//spawn a random enemy
	void spawnRandomEnemy(){
		GameObject newEnemy = Instantiate(enemyToSpawn,transform.position,transform.rotation) as GameObject;
		EnemyController enemyC = newEnemy.GetComponent<EnemyController>();
	

		//if this spawn location only spawns one enemy type use it
		if(!randomEnemy){
			enemyC.setEnemyType(enemyType,enemyAmmo,enemyArmor);
		}else{

			//now pick what type of enemy it will be and overide defualts

			//first randomly give it armor
			EnemyController.EnemyAmor armor = EnemyController.EnemyAmor.NO_ARMOR;
			if(Random.Range(0,2) == 0){
				armor = EnemyController.EnemyAmor.ARMOR;
			}

			//second randomly give it a type from one of each two groups
			if(Random.Range(0,2) == 0){
				// Half the random enemies are NORMAL with bullets. The other half are BAZOOKA,
				// split evenly between lock-on missiles and grenades, so each is one in four.
				enemyC.setEnemyType(EnemyController.EnemyTypes.NORMAL, EnemyController.EnemyAmmo.BULLET, armor);
			}else{
				if(Random.Range(0,2) == 0){
					enemyC.setEnemyType(EnemyController.EnemyTypes.BAZOOKA, EnemyController.EnemyAmmo.MISSLE_LOCK_ON,armor);
				}else{
					enemyC.setEnemyType(EnemyController.EnemyTypes.BAZOOKA, EnemyController.EnemyAmmo.GRENADE,armor);
				}
			}
		}

		enemyC.setWayPoints(wayPoints);
	}

	void OnDrawGizmos() {
		//draws the waypoints
		if(wayPoints != null) {

			Gizmos.color = Color.red;
			float size = .3f;
			
			Vector3[] globalWaypoints = new Vector3[ wayPoints.Length ];
			for(int i = 0; i < wayPoints.Length; i++) {
				// Playing or not, the waypoints are drawn offset by the spawner position, where
				// each spawned enemy takes them from.
				globalWaypoints[ i ] = wayPoints[ i ] + transform.position;
				Vector3 pos = globalWaypoints[ i ];
				Gizmos.DrawLine(pos - Vector3.up * size, pos + Vector3.up * size);
				Gizmos.DrawLine(pos - Vector3.left * size, pos + Vector3.left * size);
			}
		}
	}
}
