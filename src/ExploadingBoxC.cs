/*
 * Box that explodes when its activatee turns active or a neighbouring box's rays reach it. Expload
 * acts only once. It sets the animator flag, disables the collider, spawns the explosion prefab
 * after 0.1 s and, after chainReactionTime, casts rays up, down, right and left to set off other
 * boxes tagged "ExploadingBox".
 */
using UnityEngine;

public class ExploadingBoxC : MonoBehaviour {
	
	public GameObject explosion;

	private Animator animator;
	private BoxCollider2D bCollider;
	private bool exploaded = false;
	private const float explosionAnimDelay = 0.1f;

	public LayerMask otherBoxsMask;
	public float chainReactionTime = 0.33f;

	private ExploadingBoxC.RaycastOrigins raycastOrigins;
	
	private int rayCount = 2;
	private float verticalRaySpacing;
	
	private Bounds bounds;

	private ActivateeController activateeC;
	private ExploadingBoxMaster master;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		bCollider = GetComponent<BoxCollider2D>();
		activateeC = GetComponent<ActivateeController>();
	}

	public bool isExploaded() {
		return exploaded;
	}
	
	// Update is called once per frame
	void Update () {

		if(exploaded) {
			// On the frame after the explosion this turns Update off, so the activatee is no
			// longer polled.
			enabled = false;
		}

		if(activateeC.isActive()) {
			Expload();
		}
	}

	public void ExploadFromActivatee() {
		activateeC.setActive(true);
	}

	public void Expload() {
		if(!exploaded) {
			// This fills the shared bounds field that RaycastDir reads later, so it must run
			// before ExploadOthers.
			UpdateRaycastOrigins();
			
			exploaded = true;
			animator.SetBool("exploading", true);
			Invoke("Explosion", explosionAnimDelay);
			Invoke("ExploadOthers", chainReactionTime);
			// With its collider off, this box is not hit by the chain rays of the boxes it sets
			// off.
			bCollider.enabled = false;
		}
	}

	private void RaycastDir(Vector2 rayOrigin, Vector2 rayIterDireciton, Vector2 rayDireciton) {
		float raySpacing = 0;
		float rayDistance = 0;
		
		if (rayDireciton == Vector2.up || rayDireciton == Vector2.down) {
			// For a 1x1 box shrunk to 0.25, the spacing is 0.25 and the ray length 0.5, so a ray
			// from the shrunk top edge ends 0.125 beyond the box.
			raySpacing = (bounds.size.x / (rayCount - 1));
			rayDistance = bounds.size.y * 2;
		} else {
			raySpacing = (bounds.size.y / (rayCount - 1));
			rayDistance = bounds.size.x * 2;
		}

		for (int i = 0; i < rayCount; i++) {
			rayOrigin += (rayIterDireciton * (raySpacing * i));
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, rayDireciton, rayDistance, otherBoxsMask);

			if (hit) {
				if(hit.collider.tag == "ExploadingBox") {
					ExploadingBoxC exBoxC = hit.collider.GetComponent<ExploadingBoxC>();
					// Boxes that have already exploded are skipped, so two boxes cannot keep
					// setting each other off.
					if(!exBoxC.isExploaded()) {
						exBoxC.Expload();
					}
				}
			}
		}
	}

	public void ExploadOthers() {
		RaycastDir(raycastOrigins.topLeft, Vector2.right, Vector2.up);
		RaycastDir(raycastOrigins.bottomLeft, Vector2.right, Vector2.down);
		RaycastDir(raycastOrigins.topRight, Vector2.down, Vector2.right);
		RaycastDir(raycastOrigins.topLeft, Vector2.down, Vector2.left);
	}

	private void Explosion() {
		// A random z rotation from 0 to 359 degrees gives each explosion a different angle.
		Instantiate(explosion, gameObject.transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 359f)));
	}

	public void UpdateRaycastOrigins() {
		bounds = bCollider.bounds;
		// This shrinks the box by three quarters of its height; a 1x1 collider leaves a centred
		// 0.25x0.25 square.
		bounds.Expand(bounds.size.y * -.75f);
		
		raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
		raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
		raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
		raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
	}

	public struct RaycastOrigins {
		public Vector2 topLeft, topRight;
		public Vector2 bottomLeft, bottomRight;
	}

}
