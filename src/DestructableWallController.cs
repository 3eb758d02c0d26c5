/*
 * Wall that takes hits, swapping its sprite on each hit and, once hits reach damageCount,
 * disabling its collider and starting its break animation. Slave walls pass hits and destruction
 * to the DestructableWallMasterC on their parent, so the whole group changes together.
 */
using UnityEngine;

public class DestructableWallController : MonoBehaviour {

	public AudioClip wallCrackClip;
	public AudioClip wallDesintigrateClip;

	private AudioSFXController audioSFXC;

	public Sprite[] sprites;
	public int damageCount = 3;
	private int hitCount = 0;

	private bool isDestroyedVar = false;

	public bool isSlave = false;
	private DestructableWallMasterC destWallMaster;

	private SpriteRenderer sRender;
	private BoxCollider2D bCollider;
	private Animator animator;

	void Start () {
		audioSFXC = GetComponent<AudioSFXController>();

		sRender = GetComponent<SpriteRenderer>();
		bCollider = GetComponent<BoxCollider2D>();
		
		animator = GetComponent<Animator>();
		animator.enabled = false;

		if(isSlave) {
			destWallMaster = transform.parent.GetComponent<DestructableWallMasterC>();

			if(destWallMaster == null) {
				Debug.Log("Could not find Master for:" + transform.name);
				isSlave = false;
			}
		}
	}

	public void addHit() {
		if(!isSlave) {
			addHitLocal();
		} else {
			destWallMaster.AlertMasterHit();
		}
	}

	public void addHitLocal() {
		hitCount++;

		// sprites[hitCount] is the image for that many hits. With damageCount 3 and three sprites,
		// hits 1 and 2 swap the sprite and crack, while hit 3 finds no sprite and destroys the
		// wall.
		if(sprites != null && sprites.Length > hitCount) {
			sRender.sprite = sprites[hitCount];
			audioSFXC.playClip(wallCrackClip);
		}

		if(hitCount >= damageCount) {
			destroyNow();
			audioSFXC.playClip(wallDesintigrateClip);
		}

	}
	
	public void destroyNow(bool fromMaster = false) {
		// The first slave to be destroyed locally alerts the master, which calls destroyNow(true)
		// on every wall. That marks the rest destroyed, so they do not alert it again.
		if(isSlave && !fromMaster && !isDestroyedVar) {
			destWallMaster.AlertMasterDestroyed();
		}

		isDestroyedVar = true;
		
		bCollider.enabled = false;
		animator.enabled = true;
		
		animator.SetInteger("state", 1);
	}
	
	public bool isDestroyed() {
		return hitCount >= damageCount;
	}
}
