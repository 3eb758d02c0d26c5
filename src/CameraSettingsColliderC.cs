/*
 * When the player first enters this trigger, the main camera's CameraFollow limits are changed and
 * listed activatees are switched on. A coroutine then eases the camera size, look-ahead, offset
 * and smoothing values toward new targets. The wasTriggered flag keeps this to one run per
 * instance, so only one easing coroutine is started.
 */
using UnityEngine;
using System.Collections;

public class CameraSettingsColliderC : MonoBehaviour {


    /// <summary>
    /// x holds the new minimum and y the new maximum; a component left at 0 leaves the matching
    /// camera limit unchanged.
    /// </summary>
    public Vector2 yCamAdjustMinMax;
    public Vector2 xCamAdjustMinMax;
    bool wasTriggered = false;
    public ActivateeController[] activateesToEnable;

    public float newVerticalOffset = 0.75f;
    public float newLookAheaDstX = 4;
    public float newLookAheadSmoothTimeX = 0.5f;
    public float newVerticalSmoothTime = 0.3f;
    public float newOrthographicSize = 13;

    public float lerpSpeed = 3;


    void OnTriggerEnter2D(Collider2D col)
    {
        
        if (col.tag == "Player" && !wasTriggered)
        {
            wasTriggered = true;
            Camera camera = Camera.main;

            StartCoroutine(LerpCameraSettings(camera));

            if (activateesToEnable != null && activateesToEnable.Length > 0)
            {
                foreach (ActivateeController ac in activateesToEnable)
                {
                    ac.setActive(true);
                }
            }
        }
    }

    IEnumerator LerpCameraSettings(Camera camera)
    {

        CameraFollow cF = camera.GetComponent<CameraFollow>();

        // Because 0 means keep the current limit, a limit of exactly 0 cannot be set through these
        // fields.
        if (xCamAdjustMinMax.x != 0)
        {
            cF.changeCameraXMin(xCamAdjustMinMax.x);
        }
        if (xCamAdjustMinMax.y != 0)
        {
            cF.changeCameraXMax(xCamAdjustMinMax.y);
        }
        if (yCamAdjustMinMax.x != 0)
        {
            cF.changeCameraYMin(yCamAdjustMinMax.x);
        }
        if (yCamAdjustMinMax.y != 0)
        {
            cF.changeCameraYMax(yCamAdjustMinMax.y);
        }

        // Easing continues until all five values sit within 0.01 of their targets; any one value
        // still outside that band keeps all of them moving.
        while (camera.orthographicSize < newOrthographicSize - 0.01f || camera.orthographicSize > newOrthographicSize + 0.01f
            || cF.lookAheadDstX < newLookAheaDstX - 0.01f || cF.lookAheadDstX > newLookAheaDstX + 0.01f
            || cF.verticalOffset < newVerticalOffset - 0.01f || cF.verticalOffset > newVerticalOffset + 0.01f
            || cF.lookSmoothTimeX < newLookAheadSmoothTimeX - 0.01f || cF.lookSmoothTimeX > newLookAheadSmoothTimeX + 0.01f
            || cF.verticalSmoothTime < newVerticalSmoothTime - 0.01f || cF.verticalSmoothTime > newVerticalSmoothTime + 0.01f)
        {


            // Each frame closes a fraction lerpSpeed * deltaTime of the remaining gap. For
            // example, size 10 toward 13 with lerpSpeed 3 and deltaTime 0.02 moves 6% of 3, giving
            // 10.18. Mathf.Lerp clamps that fraction at 1.
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, newOrthographicSize, lerpSpeed * Time.deltaTime);
            cF.lookAheadDstX = Mathf.Lerp(cF.lookAheadDstX, newLookAheaDstX, lerpSpeed * Time.deltaTime);
            cF.verticalOffset = Mathf.Lerp(cF.verticalOffset, newVerticalOffset, lerpSpeed * Time.deltaTime);
            cF.lookSmoothTimeX = Mathf.Lerp(cF.lookSmoothTimeX, newLookAheadSmoothTimeX, lerpSpeed * Time.deltaTime);
            cF.verticalSmoothTime = Mathf.Lerp(cF.verticalSmoothTime, newVerticalSmoothTime, lerpSpeed * Time.deltaTime);

            yield return new WaitForEndOfFrame();
        }

        // Snaps exactly to the targets to remove the leftover difference below 0.01.
        camera.orthographicSize = newOrthographicSize;
        cF.lookAheadDstX = newLookAheaDstX;
        cF.verticalOffset = newVerticalOffset;
        cF.lookSmoothTimeX = newLookAheadSmoothTimeX;
        cF.verticalSmoothTime = newVerticalSmoothTime;

   }

	
}
