/*
 * Once activated, tracks the object's distance to two of its waypoints. Within 0.1 of the second
 * waypoint it plays the growl once. Within 0.3 of the last it completes the level, unless in
 * replay mode, and destroys itself.
 */
using UnityEngine;

public class MechbossJetpackC : MonoBehaviour {

    private ActivateeController activateeC;
    private WaypointController wayPointC;

    public AudioClip growlClip;

    private Vector3 winPoint;
    private Vector3 growlPoint;

    private bool playedGrowl;

    private bool runOnce = true;
	// Use this for initialization
	void Start () {
        activateeC = GetComponent<ActivateeController>();
        wayPointC = GetComponent<WaypointController>();
        
	}
	
	// Update is called once per frame
	void Update () {
	    if(activateeC.isActive())
        {
            // Waypoints are read on the first active frame, and at least two are needed for index
            // 1.
            if (runOnce)
            {
                Vector3[] glbPoints = wayPointC.getGlobalWayPoints();
                winPoint = glbPoints[glbPoints.Length - 1];
                growlPoint = glbPoints[1];
                runOnce = false;
            }
           
            float dist = Vector3.Distance(transform.position, winPoint);
            float distGrowl = Vector3.Distance(transform.position, growlPoint);
            if(Mathf.Abs(dist) <= 0.3f)
            {
                if (!ReplayManager.Instance.isReplayMode)
                {
                    GameManager.Instance.levelComplete(false, true);
                }
                // The object is destroyed in replay mode as well.
                Destroy(gameObject);
            }
            else if(!playedGrowl && Mathf.Abs(distGrowl) <= 0.1f)
            {
                playedGrowl = true;
                SFXManager.sfxManager.playGlobalClip(growlClip);
            }
        }

	}
}
