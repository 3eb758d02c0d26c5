/*
 * A one-use switch. The first time the player touches it, each activateObjs controller is set to
 * the opposite of switchIsOn and each deactivateObjs controller to switchIsOn; the sprite becomes
 * switchUsed, the point light is turned off and a click plays. Start resolves the controllers and
 * picks the sprite, and the first Update pushes switchIsOn to the activateObjs controllers.
 */
using UnityEngine;

public class SwitchController : MonoBehaviour {

    AudioSFXController audioSFXC;
    public Sprite switchOff;
    public Sprite switchOn;
    public Sprite switchUsed;

    public bool playClip = true;

	public GameObject[] activateObjs;
    ActivateeController[] activateControllers;

	public GameObject[] deactivateObjs;
	ActivateeController[] oppositeActivateControllers;

	public AudioClip clickClip;

	public bool switchIsOn;


    SpriteRenderer sRenderer;
    LightSpriteController lightSpriteC;

    /// <summary>
    /// Set on first use and never cleared, so later touches do nothing.
    /// </summary>
    bool valueChanged = false;

	// Use this for initialization
	void Start () {

		audioSFXC = GetComponent<AudioSFXController> ();

        sRenderer = GetComponent<SpriteRenderer>();

		activateControllers = new ActivateeController[activateObjs.Length];

		oppositeActivateControllers = new ActivateeController[deactivateObjs.Length];

        lightSpriteC = GetComponent<LightSpriteController>();

		try
		{
	        for (int i = 0; i < activateObjs.Length; i++)
	        {
	            activateControllers[i] = activateObjs[i].GetComponent<ActivateeController>();
	        }

			for (int i = 0; i < deactivateObjs.Length; i++)
			{
				oppositeActivateControllers[i] = deactivateObjs[i].GetComponent<ActivateeController>();
			}
		}
		catch
		{
            Debug.LogException(new System.Exception("No activatees for:" + transform.name));
			// On a failure both lists are emptied, so the switch toggles nothing.
			activateControllers = new ActivateeController[0];
			oppositeActivateControllers = new ActivateeController[0];
		}


        if (!switchIsOn)
        {
            sRenderer.sprite = switchOff;
        }
        else
        {
            sRenderer.sprite = switchOn;
        }

    }
    	
	// Update is called once per frame
	void Update () {
        // Disabling stops later Updates, making this a one-time sync after Start; the rest of this
        // call still runs, and trigger messages still reach the disabled component.
        enabled = false;
		foreach (ActivateeController ac in activateControllers)
		{
			if (ac != null) ac.setActive(switchIsOn);
		}
	
	}

    void OnTriggerStay2D (Collider2D col)
    {

        // Forwarding Stay to Enter lets a player who is already overlapping the switch still use
        // it; valueChanged keeps it to one use.
        OnTriggerEnter2D(col);

    }

    void OnTriggerEnter2D (Collider2D col)
    {

        if (col.tag == "Player")
        {
        
            // The two branches differ only in direction; switchIsOn itself is not changed here.
            if (!switchIsOn && !valueChanged)
			{
                valueChanged = true;
                sRenderer.sprite = switchUsed;
                lightSpriteC.enablePointLight(false);

				audioSFXC.playClip(clickClip, 0);
				
				foreach (ActivateeController ac in activateControllers)
				{
					if (ac != null) ac.setActive(true);
				}
				foreach (ActivateeController ac in oppositeActivateControllers)
				{
					if (ac != null) ac.setActive(false);
				}

			}
            else if (switchIsOn && !valueChanged)
			{
                valueChanged = true;
                sRenderer.sprite = switchUsed;
                lightSpriteC.enablePointLight(false);

				audioSFXC.playClip(clickClip, 0);
				
				foreach (ActivateeController ac in activateControllers)
				{
					if (ac != null) ac.setActive(false);
				}
				foreach (ActivateeController ac in oppositeActivateControllers)
				{
					if (ac != null) ac.setActive(true);
				}
                
			}

		}

	}

    

}
