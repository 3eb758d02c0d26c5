/*
 * Drives a scripted Pong scene by hooking callbacks into the SecretWriteToConsoleIntervals
 * component on this object. String index 2 spawns one extra ball, index 3 starts spawning
 * ballsToSpawn more, and finishing the strings loads SecretEndScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class PongSecretManager : MonoBehaviour {

    public GameObject ball;
    public Vector3 ballSpawnPoint;
    int ballsToSpawn = 5;

    SecretWriteToConsoleIntervals swtci;

    // Use this for initialization
    void Start () 
    {
        swtci = GetComponent<SecretWriteToConsoleIntervals>();
        swtci.setCallbackForIndex(2, new SecretWriteToConsoleIntervals.callbackPerString(spawnSecondBall));
        swtci.setCallbackForIndex(3, new SecretWriteToConsoleIntervals.callbackPerString(spawnAlotOfBalls));
        swtci.setCallbackWhenDone(new SecretWriteToConsoleIntervals.callbackWhenDone(goToNextLevel));


    }
    
    void spawnSecondBall ()
    {
        

        // Only x and y of ballSpawnPoint are used, so spawned balls sit at z 0.
        Instantiate(ball, new Vector3(ballSpawnPoint.x, ballSpawnPoint.y), transform.rotation);
    }

    void spawnAlotOfBalls ()
    {

        StartCoroutine(SpawnBalls());

    }

    IEnumerator SpawnBalls ()
    {

        // With the default of 5, balls appear 0, 1, 2, 3 and 4 seconds after the callback fires.
        for (int i = 0; i < ballsToSpawn; i++)
        {
            Instantiate(ball, new Vector3(ballSpawnPoint.x, ballSpawnPoint.y), transform.rotation);
            yield return new WaitForSeconds(1);
        }

    }

        
    // Update is called once per frame
    void Update () 
    {
     
    }

    void OnDrawGizmos ()
    {
        // A spawn point left at the origin gets no marker.
        if (ballSpawnPoint != Vector3.zero)
        {
            Gizmos.color = Color.cyan;
            float spacer = 0.3f;
            Gizmos.DrawLine(ballSpawnPoint - (Vector3.up * spacer), ballSpawnPoint + (Vector3.up * spacer));
        }
    }

    void goToNextLevel ()
    {
        SceneManager.LoadScene("SecretEndScene");
    }

}
