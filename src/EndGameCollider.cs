/*
 * Ends the level when a collider with colliderTag enters while this trigger is enabled and unused.
 * It flips the listed activatees, then after endGameDelay seconds shows the end canvas, hides the
 * game menus and fades to black. When the fade finishes, the callback either records the completed
 * level and loads the credits menu or, when replays are shown, hands off to levelComplete.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGameCollider : MonoBehaviour {

    public Canvas EndGameCanvas;
    public ActivateeController[] activateesToSetEnabled;
    public ActivateeController[] activateesToSetDisabled;

    bool hasBeenTriggered = false;
    public string colliderTag = "AIPlayer";
    public bool isEnabled = true;
    float endGameDelay = 3;
    float fadeToBlackSpeed = 0.5f;
    float afterFadeToBlackDelay = 2;

    /// <summary>
    /// Expects a BoxCollider2D on this object; green marks an armed trigger and grey a disarmed
    /// one.
    /// </summary>
    void OnDrawGizmos ()
    {
        if (isEnabled)
            Gizmos.color = Color.green;
        else
            Gizmos.color = Color.grey;
        BoxCollider2D boxCol = transform.GetComponent<BoxCollider2D>();
        Gizmos.DrawWireCube(transform.position, new Vector2(boxCol.bounds.size.x, boxCol.bounds.size.y));
    }

    public void setEnabled (bool enabled)
    {
        isEnabled = enabled;
    }

    public void setTriggered (bool value)
    {
        hasBeenTriggered = value;
    }

    public bool notTriggeredAndEnabled()
    {
        if (isEnabled && !hasBeenTriggered)
            return true;

        return false;
    }

        
    void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == colliderTag && notTriggeredAndEnabled())
        {

            trigger();
            // Invoke finds the method by its name string, so renaming EndGame would stop the
            // ending from running.
            Invoke("EndGame", endGameDelay);

        }
    }

    void EndGame ()
    {
        Instantiate(EndGameCanvas);

        GameMenuManager.Instance.hideGameMenus();

        SceneFadeInOut.Instance.FadeOut(fadeToBlackSpeed, afterFadeToBlackDelay, new SceneFadeInOut.callbackAfterBlack(SwitchToNextScene));
    }

    void SwitchToNextScene ()
    {

        if (!GameModeManager.SHOW_REPLAY)
        {
            // Saves the result with the current timer value, whether the player holds the
            // collectable, and this scene's attempt count.
            GameSavedManager.Instance.CompletedLevel(SceneManager.GetActiveScene().name, GameManager.Instance.getTimerValue()
                , GameManager.Instance.getPlayer().hasCollectable, SpawnManagerLevel.getAttemptCount(SceneManager.GetActiveScene().name), true);

            GameManager.Instance.LoadSpecificLevel("CreditsMenu", false);
        }
        else
        {
            GameManager.Instance.levelComplete(false, false);
        }

    }

    void trigger ()
    {
        
        // Clearing both flags first makes later entries fail notTriggeredAndEnabled, so the
        // sequence runs once.
        hasBeenTriggered = true;
        isEnabled = false;

        if (activateesToSetEnabled != null && activateesToSetEnabled.Length > 0)
        {
            foreach (ActivateeController ac in activateesToSetEnabled)
            {
                ac.setActive(true);
            }
        }

        if (activateesToSetDisabled != null && activateesToSetDisabled.Length > 0)
        {
            foreach (ActivateeController ac in activateesToSetDisabled)
            {
                ac.setActive(false);
            }
        }
    }


}
