using UnityEngine;

public class EnemySwordColliderC : MonoBehaviour {
	
	private bool isActive = false;
	private EnemySwordController parentEnemyC;

	// Use this for initialization
	void Start () {
		parentEnemyC = transform.parent.GetComponent<EnemySwordController>();
	}

	//sets this part of the enemy active or not
	public void setActive(bool active){
		isActive = active;
	}

	//is called while the player stays inside the collider
	void OnTriggerStay2D(Collider2D col){
		if(col.tag == "Player"){
			// Rechecks every frame, so a player already inside dies when the part becomes active.
			OnTriggerEnter2D(col);
		}
	}


	void OnTriggerEnter2D(Collider2D col){
		//if the player enters while active kill him
		if(col.tag == "Player"){
			if(isActive){
				// The death direction comes from the parent's velocity. At zero velocity,
				// normalized gives zero.
				col.GetComponent<Player>().killPlayer(Player.DEATH_TYPE_NORMAL,true,col.transform.position,null,parentEnemyC.velocity.normalized);

			}
		} else if (col.tag == "Kunai"){
			parentEnemyC.alertProjectile(col.transform.position);
		}
	}
}
