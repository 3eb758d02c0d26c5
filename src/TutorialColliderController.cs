/*
 * Shows a tutorial message when the player enters, unless replay mode is on, this instance is
 * disabled or already triggered, or TutorialManager declines the key. With a child
 * TutorialOffCollider, the text stays up for 20 seconds and the tutorial is recorded only when the
 * player reaches that off collider. Without one, the text shows for displayLength and the tutorial
 * is recorded at once.
 */
using UnityEngine;

public class TutorialColliderController : MonoBehaviour {

    const float DISPLAY_LENGTH_COLLIDER = 20; //This is set for when a tutorial has an off collider.

    bool hasBeenTriggered = false;
    public string stringValue;
    public string stringValue2;
    public string stringValue3;
    public float displayLength = 3;
    public bool isEnabled = true;
    public TutorialColliderController[] disableOtherTutorialColliders;
    string tutorialKey;
    public Sprite buttonImage1;
    public Sprite buttonImage2;
    bool hasTutorialOffCollider = true;

    public bool isTutorialColliderNinjaSwitch = false;

    public GameMenuManager.Colors textColor;

	void Start ()
    {

        // GetComponentInChildren also searches this object itself.
        if (gameObject.GetComponentInChildren<TutorialOffCollider>() == null)
            hasTutorialOffCollider = false;


        // The key is fixed here, before trigger joins the extra lines into stringValue. For
        // example, "Jump", "Press A" and "" give the key "JumpPress A".
        if (stringValue == string.Empty)
            tutorialKey = transform.name;
        else
            tutorialKey = stringValue + stringValue2 + stringValue3;

    }

    void OnTriggerEnter2D (Collider2D col)
    {
        // In replay mode, entries are ignored without marking anything as triggered.
        if (ReplayManager.Instance.isReplayMode)
            return;

        if (col.tag == "Player" && notTriggeredAndEnabled())
        {
            trigger();
        }
    }

    void OnDrawGizmos ()
        {
            if (isEnabled)
                Gizmos.color = Color.green;
            else
                Gizmos.color = Color.grey;
            BoxCollider2D boxCol = transform.GetComponent<BoxCollider2D>();
            Gizmos.DrawWireCube(transform.position, new Vector2(boxCol.bounds.size.x, boxCol.bounds.size.y));
        }


#region editor functions
	public void setEnabled (bool enabled)
	{
		isEnabled = enabled;
	}

	public void setTriggered (bool value)
	{
		hasBeenTriggered = value;
	}

    public bool wasTriggered ()
    {
        return hasBeenTriggered;
    }
#endregion
    public bool notTriggeredAndEnabled()
    {
        if (isEnabled && !hasBeenTriggered)
            return true;
        
        return false;
    }



    public string getKey ()
    {
        return tutorialKey;
    }

    public void trigger ()
    {
        // A ninja-switch tutorial is consumed silently while switching is unavailable, so later
        // entries skip it.
        if (isTutorialColliderNinjaSwitch && !GameModeManager.CAN_SWITCH_NINJA)
        {
            hasBeenTriggered = true;
            isEnabled = false;
            return;
        }



        if (!TutorialManager.Instance.shouldTriggerTutorial(this, tutorialKey))
            return;
        
        // Other listed colliders are disarmed only once this tutorial actually fires.
        foreach (TutorialColliderController tutControllers in disableOtherTutorialColliders)
        {
            tutControllers.setEnabled(false);
        }

        //Varaibles
        hasBeenTriggered = true;
        isEnabled = false;

        // Non-empty extra lines are appended on new lines, e.g. "Jump\nPress A".
        if (stringValue2 != string.Empty)
            stringValue = stringValue + '\n' + stringValue2;
        if (stringValue3 != string.Empty)
            stringValue = stringValue + '\n' + stringValue3;

        if (!hasTutorialOffCollider)
        {
            GameMenuManager.Instance.setMainTextForSecs(stringValue, displayLength, textColor, buttonImage1, buttonImage2);
            TutorialManager.Instance.addTriggeredTutorial(this, tutorialKey);
        }
        else
        {
            GameMenuManager.Instance.setMainTextForSecs(stringValue, DISPLAY_LENGTH_COLLIDER, textColor, buttonImage1, buttonImage2); 
        }

    }

}
