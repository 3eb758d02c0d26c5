/*
 * Cycles a light through dark, brightening, bright and dimming phases once the game's time sync
 * turns positive. A lightning strike fires at the end of each dark phase. Update runs a four-state
 * machine in which waitForTime marks when the current phase ends, and the two transition phases
 * ease the intensity with Lerp. Start also spawns the lightning object whose controller is driven
 * here.
 */
using UnityEngine;

public class DirectionalLightController : MonoBehaviour {

    /* Slot */
    private const int ON = 0;
    private const int TRANS_OFF = 1;
    private const int OFF = 2;
    private const int TRANS_ON = 3;

    /* Duration */
    public float offDuration = 5f;
    public float onDuration = 1f;

    /* Lerping */
    public float maxIntensity = 8f;
    public float minIntensity;
    public float transitionTime = 1f;

    /* Lightning */
    public GameObject lightningGO;
    private LightningController lightningC;

    /* Section Arrays */
    private float[] timeArrays;
    private float cycleLength;

    /* States */
    private int state = OFF;

    /* Cycling */
    private bool timeSynced = false;
    private float syncedTimeInitial;
    private int shotCount;

    /* Lerping */
    private float lerpSpeed;

    private Light lightC;

    private float waitForTime;

	// Use this for initialization
	void Start () {
        lightC = GetComponent<Light>();
        // Used as a per-second Lerp factor. A maximum of 8 over 1 s gives t = 8 × deltaTime, about
        // 0.13 at 60 fps. Each frame therefore closes that fraction of the remaining gap rather
        // than moving linearly.
        lerpSpeed = maxIntensity / transitionTime;

        /* Set up cycling */
        cycleLength = (offDuration + onDuration + transitionTime * 2);
        timeArrays = new float[4];
        GameObject go = Instantiate(lightningGO, transform.position, transform.rotation) as GameObject;
        lightningC = go.GetComponent<LightningController>();
	}

    public void recalculateTimeCycleTime()
    {
        // Example with sync at 10 s and the defaults: shot 0 gives ON 11, TRANS_OFF 16, OFF 17 and
        // TRANS_ON 18. Shot 1 starts at 18 and gives ON 19.
        float startTime = syncedTimeInitial + shotCount * cycleLength;

        for(int i = 0; i < timeArrays.Length; ++i)
        {
            timeArrays[i] = 0;
        }

        // The first cycle uses onDuration instead of transitionTime for its first boundary.
        if(shotCount == 0)
            timeArrays[ON] = startTime + onDuration;
        else
            timeArrays[ON] = startTime + transitionTime;

        timeArrays[TRANS_OFF] = timeArrays[ON] + offDuration;
        timeArrays[OFF] =   timeArrays[TRANS_OFF] + transitionTime;
        timeArrays[TRANS_ON] = timeArrays[OFF] + onDuration;
    }

	// Update is called once per frame
    void Update()
    {

        if (!timeSynced)
        {
            // Until the sync value turns positive nothing runs, and the light keeps whatever
            // intensity it already had.
            if (GameManager.Instance.timeSync > 0f)
            {
                timeSynced = true;
                syncedTimeInitial = Time.time;
                // The machine starts in OFF, so the first strike comes offDuration seconds after
                // sync.
                waitForTime = Time.time + offDuration;
                shotCount = 0;
            }
            else
                return;
        }

        switch (state)
        {
            case ON:
                {
                    lightC.intensity = maxIntensity;
                    if(Time.time >= waitForTime)
                    {
                        state = TRANS_OFF;
                        waitForTime = Time.time + transitionTime;
                    }
                }
                break;
            case TRANS_OFF:
                {
                    lerpLightIntensity(minIntensity);

                    if(Time.time >= waitForTime)
                    {
                        state = OFF;
                        waitForTime = Time.time + offDuration;
                    }
                }
                break;
            case OFF:
                {
                    lightC.intensity = minIntensity;

                    if(Time.time >= waitForTime)
                    {
                        // The strike fires once per cycle, just as the light starts brightening.
                        lightningC.LightningStrike();
                        state = TRANS_ON;
                        waitForTime = Time.time + transitionTime;
                    }
                }
                break;
            case TRANS_ON:
                {
                    lerpLightIntensity(maxIntensity);
                    if (Time.time >= waitForTime)
                    {
                        state = ON;
                        waitForTime = Time.time + onDuration;

                    }
                }
                break;
        }
    }


    private void lerpLightIntensity(float toValue)
    {
        float intensity = lightC.intensity;
        intensity = Mathf.Lerp(intensity, toValue, lerpSpeed * Time.deltaTime);
        lightC.intensity = intensity;
    }

}
