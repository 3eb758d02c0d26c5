/*
 * Closes a tutorial once the player walks past it. The first player entry after the linked
 * tutorial was shown records it with TutorialManager and clears the main text.
 */
using UnityEngine;

public class TutorialOffCollider : MonoBehaviour {

    bool hasBeenTriggered = false;

    public TutorialColliderController turnOffTutorialCollider;

    void OnTriggerEnter2D (Collider2D col)
    {

        if (col.tag == "Player" && !hasBeenTriggered && turnOffTutorialCollider.wasTriggered())
        {
            hasBeenTriggered = true;
            TutorialManager.Instance.addTriggeredTutorial(turnOffTutorialCollider, turnOffTutorialCollider.getKey());

            GameMenuManager.Instance.setMainTextForSecs(string.Empty, 0, GameMenuManager.Colors.BLACK, null, null);
        }
    }
}
