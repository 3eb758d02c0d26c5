/*
 * Plays a lightning flash at a random horizontal spot in view. Start scales the sprite to the
 * camera's orthographic size and clones each animator controller. LightningStrike picks a clone
 * and a thunder clip at random, starts the strike animation and clears it 0.35 s later.
 */
using UnityEngine;

public class LightningController : MonoBehaviour {

    /* Constants */
    private const float lightningAnimTime = 0.35f;

    /* Components */
    private Animator animator;
    private Camera mainCamera;

    /* Arrays */
    public AudioClip[] ThunderClips;

    public RuntimeAnimatorController[] lightningAnimators;

    private RuntimeAnimatorController[] initiatedC;

    /* Sound */
    private AudioSFXController audioSFXC;

    /* FHD Resize Variables */
    private float orthoSize;

	// Use this for initialization
	void Start () {
        animator = GetComponent<Animator>();
        audioSFXC = GetComponent<AudioSFXController>();
        mainCamera = Camera.main;
        orthoSize = mainCamera.orthographicSize;
        ResizeSpriteToScreen();

        initiatedC = new RuntimeAnimatorController[lightningAnimators.Length];

        for(int i = 0; i < lightningAnimators.Length; ++i)
        {
            initiatedC[i] = RuntimeAnimatorController.Instantiate(lightningAnimators[i]);
        }
	}

    public void LightningStrike()
    {
        float x = Random.Range(0.1f, 0.9f);
        // A viewport y of 0.5 is mid-screen, and a z of 15 is the distance in front of the camera.
        transform.position = mainCamera.ViewportToWorldPoint(new Vector3(x, 0.5f, 15));
        // The integer form of Random.Range excludes its upper bound, so any index it returns is
        // valid as long as the array is not empty.
        animator.runtimeAnimatorController = initiatedC[Random.Range(0, initiatedC.Length)];
        audioSFXC.playClip(ThunderClips[Random.Range(0, ThunderClips.Length)], 0.175f);
        animator.SetBool("strike", true);
        Invoke("stopAnimation", lightningAnimTime);
    }

    private void stopAnimation()
    {
        animator.SetBool("strike", false);
    }


    private void ResizeSpriteToScreen()
    {
        Vector3 scale = new Vector3(1, 1, 1);
        // For example, an orthographic size of 5 gives a scale of 7 by about 3.18.
        scale.y = orthoSize + 2;
        scale.x = scale.y / 2.2f;

        transform.localScale = scale;
    }
}
