/*
 * Tilts the engine sprite toward an angle picked by state. setState chooses the target and raises
 * a flag, and Update turns the sprite each frame until it arrives. setState returns false during a
 * rotation, so the caller keeps its own state and retries. Death hides the flame, swaps in the
 * broken sprite and forces the DEATH tilt at speed 1000.
 */
using UnityEngine;

/*
 * Rotate engine opening based on movement direction enabled/disabled
 * rotate engine is called by EnemyHelicopterController
*/

public class HelicopterEngineController : MonoBehaviour {

	public enum STATES {FORWARD, DOWN, DEATH = 3};

	public Sprite brokenSprite;

	private HelicopterEngineController.STATES state = HelicopterEngineController.STATES.DOWN;
	private float rotateSpeed = 120f;
	private FlameController flameController;
	private SpriteRenderer sRenderer;
	private EnemyHelicopterController parentController;
	private bool currentlyRotating = false;
	private Quaternion newRotationValue;

	// Use this for initialization
	void Start () {
		// The grandparent must carry the EnemyHelicopterController.
		parentController = transform.parent.parent.GetComponent<EnemyHelicopterController>();
		flameController = transform.GetComponentInChildren<FlameController>();
		sRenderer = GetComponent<SpriteRenderer>();
	}

	public bool setState(STATES newState, float rotateSpeed)
	{
		// This is the only false result. Asking for the current state returns true and only stores
		// the speed, with no rotation.
		if (currentlyRotating)
		{
			return false;
		}

		this.rotateSpeed = rotateSpeed;

		if (state != newState)
		{	
			state = newState;
			currentlyRotating = true;  //we dont call StartCoroutine here because it bugs out
			if (newState == STATES.DOWN)
			{
				// Reads the parent's facing at request time: 90 degrees when facing right, 270
				// otherwise.
				if (parentController.getFacingDir() == 1)
				{
					newRotationValue = Quaternion.Euler(0, 0, 90);
				}
				else
				{
					newRotationValue = Quaternion.Euler(0, 0, 270);
				}
			}
			else if (newState == STATES.FORWARD)
			{
				newRotationValue = Quaternion.Euler(0, 0, 0);
			}
			else
			{
				if (parentController.getFacingDir() == 1)
				{
					newRotationValue = Quaternion.Euler(0, 0, 110);
				}
				else
				{
					newRotationValue = Quaternion.Euler(0, 0, 250);
				}
			}
		}
		return true;
	}

	public void Death()
	{
		flameController.GetComponent<Animator>().enabled = false;
		flameController.GetComponent<SpriteRenderer>().enabled = false;
		sRenderer.sprite = brokenSprite;
		// Clearing the flag first keeps the DEATH request from being refused during a rotation.
		if (currentlyRotating)
		{
			currentlyRotating = false;
		}
		setState(STATES.DEATH, 1000);
	}

	public HelicopterEngineController.STATES getState()
	{
		return state;
	}

	public void Update()
	{
		if (GameManager.Instance.timeSync < 0)
		{
			return;	//don't update anything if time is set back
		}

		if (currentlyRotating)
		{
			Rotate();
		}
	}

	private void Rotate()
	{
		// Turns at most rotateSpeed*deltaTime degrees per frame; at 200 degrees per second, a 90
		// degree turn takes 0.45 seconds.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotationValue, rotateSpeed * Time.deltaTime);
		// Compares only the quaternions' z parts, then snaps exactly onto the target and clears
		// the flag so setState accepts the next request.
		if (Mathf.Approximately(transform.rotation.z , newRotationValue.z))  //within small error, snap to correct angle
		{
			transform.rotation = newRotationValue;
			currentlyRotating = false;
		}
	}
}
