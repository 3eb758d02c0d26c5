/*
 * Spawns one AI player at this position once the ActivateeController turns active and an optional
 * offsetTime delay has passed. It passes the AI the waypoints, ninja type and movement settings.
 * If setCameraTargetVal was called first, it also points the camera at the AI. runOnce stops all
 * later work once the spawn happens.
 */
using UnityEngine;

[RequireComponent(typeof(ActivateeController))]
public class SpawnAIPlayer : MonoBehaviour {
    public GameObject AIPlayerObj;

    public Vector3[] wayPoints;

    public GameModeManager.NINJA_TYPE ninjaType;

    public float offsetTime;

    private ActivateeController activateeC;

    private AIPlayerController aiPlayer;

    private bool setCameraTarget;
    private bool runOnce;

    private float waitForTime;

    public bool stopAfterFinishWaypoints = true;
    public float moveSpeed = 7;
    public float waitDuration = 1;
    public bool cheerAtEnd = true;

    void Awake()
    {
        // The sprite only marks the spawn point in the editor and is hidden at runtime.
        GetComponent<SpriteRenderer>().enabled = false;
    }
	// Use this for initialization
	void Start () {
	    activateeC = GetComponent<ActivateeController>();
	}
	
	// Update is called once per frame
	void Update () {
        if (runOnce)
            return;

        if(activateeC.isActive())
        {
            // waitForTime also serves as an unset flag: with offsetTime 0 it stays 0, so the spawn
            // happens on the first active frame. Example: activation at 12 s with offsetTime 2
            // spawns after 14 s.
            if(offsetTime > 0 && waitForTime == 0)
            {
                waitForTime = Time.time + offsetTime;
            }
            if(Time.time > waitForTime)
            {
                GameObject aiObj = Instantiate(AIPlayerObj, transform.position, transform.rotation) as GameObject;
                aiPlayer = aiObj.GetComponent<AIPlayerController>();
                aiPlayer.localWaypoints = wayPoints;
                aiPlayer.ninjaType = ninjaType;
                aiPlayer.cheerAtEnd = cheerAtEnd;
                aiPlayer.stopAfterFinishWaypoints = stopAfterFinishWaypoints;
                aiPlayer.moveSpeed = moveSpeed;
                aiPlayer.waitTimeDurationAtPoint = waitDuration;
                if (setCameraTarget)
                {
                    runOnce = true;
                    Camera.main.GetComponent<CameraFollow>().switchToAIPlayer(aiPlayer);
                }
                else
                {
                    runOnce = true;
                }
            }
        }
	}

    public void setCameraTargetVal()
    {
        setCameraTarget = true;
    }

    public AIPlayerController getAIPlayer()
    {
        // Null until the spawn has happened.
        return aiPlayer;
    }

    void OnDrawGizmos()
    {
        if (Application.isPlaying)
            return;

        if(wayPoints != null)
        {
            Gizmos.color = Color.cyan;
            float size = .3f;
            for(int i = 0; i < wayPoints.Length; ++i)
            {
                // Waypoints are offsets from this transform's position, with no rotation or scale
                // applied. Each cross extends 0.3 in each direction.
                Vector3 globalWayP = wayPoints[i] + transform.position;
                Gizmos.DrawLine(globalWayP - (Vector3.up * size), globalWayP + (Vector3.up * size));
                Gizmos.DrawLine(globalWayP - (Vector3.left * size), globalWayP + (Vector3.left * size));
            }
        }
    }


}
