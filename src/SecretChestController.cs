using UnityEngine;


// Handles hitting of chest, chest animation changes and spawns an object
// when it opens.
public class SecretChestController : MonoBehaviour 
{
	// A delegate funtion that handles event when chest is opened.
	public delegate void callbackOpen();
	// A delegate function that handles events when hitting the chest.
	public delegate void callbackPerHit();

	const float HIT_ANIM_TIME = 0.35f;
	
	public AudioClip woodHit;
	public AudioClip breakOpenClip;
    /// <summary>
    /// If set, this will be spawned when this chest is opened.
    /// </summary>
    public GameObject gameObjectToSpawn;
	AudioSFXController audioSFXC;
	// Number of times hit
	int hitCtr;
	// Number of times the player has to hit the chest before it opens.
	public int hitCountBeforeOpen=5;
	Animator animator;
	// call back function when the chest opens.
	public callbackOpen callbkOpen;
	// call back function when the chest is hit.
	public callbackPerHit[] callbackHits;
	[HideInInspector]
	public bool opened=false;	//!< If chest is opened
	void Start ()
	{
		animator = GetComponent<Animator>();
		audioSFXC = GetComponent<AudioSFXController>();
		// Sized from hitCountBeforeOpen at Start, so changing that value later does not resize the
		// per-hit callback slots.
		callbackHits = new callbackPerHit[hitCountBeforeOpen];
	}
	
    /// <summary>
    /// Gets the current hit count.
    /// </summary>
    /// <returns>
    /// The hit count.
    /// </returns>
	public int getHitCount(){
		return hitCtr;
	}
    /// <summary>
    /// Hits the chest. if current count is less than <code> hitCountBeforeOpen</code>,
	/// will run the wood hit animation,
	/// else will open up the chest.
    /// </summary>
	public void hit(){
		// With hitCountBeforeOpen 5, hits 1 to 5 knock and shake, hit 6 opens, and every later hit
		// only plays the knock sound.
		if(hitCtr<hitCountBeforeOpen){
			animator.SetInteger("state",1);
			// Returns the animator to state 0 once the shake has played.
			Invoke("resetAnim",HIT_ANIM_TIME);
			audioSFXC.playClipOverride(woodHit,0f);
		}else if(hitCtr==hitCountBeforeOpen){
            // The opened flag limits spawning to once even though this branch can only run at one
            // count.
            if (!opened && gameObjectToSpawn!=null)
            {
                Instantiate(gameObjectToSpawn,transform.position,transform.rotation);
            }

            if (callbkOpen != null)
            {
                callbkOpen();
            }
            opened = true;
			animator.SetInteger("state",2);
			audioSFXC.playClipOverride(breakOpenClip,0f);
		}else{
			audioSFXC.playClipOverride(woodHit,0f);
		}
		// Per-hit callbacks are indexed by the count before this hit, so index 0 fires on the
		// first hit; hits past the array length fire none.
		if(hitCtr<callbackHits.Length && callbackHits[hitCtr]!=null){
			callbackHits[hitCtr]();
		}
		hitCtr++;
	}

	void resetAnim(){
		animator.SetInteger("state",0);
	}


	public void setCallbackForHit(int index,callbackPerHit cbph){
		// Indexes at or past the array length are ignored.
		if(index<callbackHits.Length){
			callbackHits[index]=cbph;
		}
	}
}
