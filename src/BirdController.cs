using UnityEngine;


[RequireComponent(typeof(MoveController))]
public class BirdController : MonoBehaviour {

	public RuntimeAnimatorController whiteAnimationBird;
	public GameObject bloodExplosion;

	public AudioClip birdDeath;

	public bool brownOnly;
	public bool whiteOnly;

	private AudioSFXController audioSFXC;
	private Animator animator; 
	private MoveController hzMove;

	private bool isDead;

	void Start () {
		animator = GetComponent<Animator>();
		hzMove 	 = GetComponent<MoveController>();
		audioSFXC = GetComponent<AudioSFXController> ();

		hzMove.addDirectionChangeCB( new MoveController.directionChanged(directionChanged) );
		// randomize if we birds animations or use brown one one
		if( !this.brownOnly && !this.whiteOnly && (Random.Range(0,2) == 0)) {
			animator.runtimeAnimatorController = Instantiate(whiteAnimationBird) as RuntimeAnimatorController;
		}

		if( this.brownOnly ) {
			// just do what we do now
		}
		else if ( this.whiteOnly ) {
			animator.runtimeAnimatorController = Instantiate(whiteAnimationBird) as RuntimeAnimatorController;
		}
	}

	public bool IsDead() {
		return isDead;
	}

	public void Death(Vector3 position) {
		// Later calls do nothing, so blood and sound happen only once.
		if (isDead == false) {
			isDead = true;
			// drop blood shards based on where shooting came from

			if (position.x < transform.position.x) {
				GameObject blood = Instantiate(bloodExplosion, new Vector3 (transform.position.x + 0.15f, position.y, 0.0f), Quaternion.Euler(190,-90,0)) as GameObject;
				blood.GetComponent<AudioSFXController>().disable = true;
	
			}
			else {
				GameObject blood = Instantiate(bloodExplosion, new Vector3 (transform.position.x - 0.15f, position.y, 0.0f), Quaternion.Euler(-170,90,0)) as GameObject;
				blood.GetComponent<AudioSFXController>().disable = true;
			}

			audioSFXC.playClip (birdDeath, 0.0f);

			GetComponent<SpriteRenderer>().enabled = false;
			// Hidden now but kept one more second so the death sound on it can finish.
			Destroy(this.gameObject, 1.0f);
		}
	}

	private void directionChanged(int direction) {
		if (direction == 0) {
			// no movement skip
		} else if (direction == -1) { // left
			// Positive X scale means facing left; Mathf.Sign(0) is 1, so zero scale counts as
			// left.
			if (Mathf.Sign(transform.localScale.x) < 0) { // facing right, changing to left
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z); //flip on X
			}
		} else { // right
			if (Mathf.Sign (transform.localScale.x) > 0) { // facing left, changing to right
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z); //flip on X
			}
		}
	}

}
