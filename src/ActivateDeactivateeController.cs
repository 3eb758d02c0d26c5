/*
 * Toggles every ActivateeController found on this object and its children between active and
 * inactive on a repeating timer. The active state lasts activeDuration seconds and the inactive
 * state lasts deactiveDuration seconds. Timing starts only once GameManager.Instance.timeSync
 * reaches 1, and the first state is applied on that frame.
 */
using UnityEngine;

public class ActivateDeactivateeController : MonoBehaviour {


    public float activeDuration = 1;
    public float deactiveDuration = 1;
    public bool startActive = true;
    bool activateesState = true;
    /// <summary>
    /// Time.time at which the current phase ends; it stays 0 until the first synced frame sets it.
    /// </summary>
    float waitForTime = 0;

    bool initialized = false;


    ActivateeController[] activateeCS;

	// Use this for initialization
	void Start () {

        activateeCS = GetComponentsInChildren<ActivateeController>();

        activateesState = startActive;
	
	}
	
	// Update is called once per frame
	void Update () {

        if (GameManager.Instance.timeSync < 1)
            return;

        if (!initialized)
        {
            initialized = true;
            if (startActive)
            {
                setActivateesValue(true);
                waitForTime = Time.time + activeDuration;
            }
            else
            {
                setActivateesValue(false);
                waitForTime = Time.time + deactiveDuration;
            }

		}
        // Flips the phase once it has run out. For example, with activeDuration 1 and
        // deactiveDuration 2, the children are on for 1 s, then off for 2 s, and so on.
        if (Time.time > waitForTime)
        {
            if (activateesState)
            {
                setActivateesValue(false);
                waitForTime = Time.time + deactiveDuration;
                activateesState = false;
            }
            else
            {
                setActivateesValue(true);
                waitForTime = Time.time + activeDuration;
                activateesState = true;
            }
        }
	
	}

    void setActivateesValue (bool active)
    {

        foreach (ActivateeController ac in activateeCS)
        {
            ac.setActive(active);
        }

    }


}
