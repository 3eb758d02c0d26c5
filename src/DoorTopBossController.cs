/*
 * Boss door top that, in Start, reads whether the boss may be fought for the current spawnType and
 * loads that boss level's saved data, then picks one of three looks. If fighting is not allowed it
 * shows the inactive sprite and inactivateColor light. If allowed and the completion time is
 * "--.--" it shows the unbeaten sprite and availableColor; otherwise the beaten sprite and
 * beatenColor. The DCollectable child is hidden unless the collectable was taken.
 */
using UnityEngine;

public class DoorTopBossController : MonoBehaviour {

	 public Color beatenColor = Color.green;
	 public Color availableColor = Color.white;
	 public Color inactivateColor = Color.red;

	 public Sprite BossInactiveSprite;
	 public Sprite BossUnbeatenSprite;
	 public Sprite BossBeatenSprite;

	 private SpriteRenderer dCollectableRender;
	 private SpriteRenderer sRenderer;

	 private bool allowedToBeatBossLvl = false;

	 private GameSavedData.SAVED_LEVEL lvl;

	 private Light spotLight;

	 public GameSavedData.SAVED_LEVEL getLvlInfo() {
		return lvl;
	}

	// Use this for initialization
	void Start () {
		sRenderer = GetComponent<SpriteRenderer>();
		
		spotLight = GetComponentInChildren<Light>();

        int levelsNeededToBeAtten = 0;

        if (LevelChooser.checkIfAllowedToBeatBossLevel(GameManager.Instance.spawnType, ref levelsNeededToBeAtten)) {
			allowedToBeatBossLvl = true;
		} 
		
		lvl = GameSavedManager.Instance
            .getBossLevelFromNinjaType(GameManager.Instance
            .spawnType);
		
		dCollectableRender = transform.FindChild("DCollectable").GetComponent<SpriteRenderer>();
		
		if(!allowedToBeatBossLvl) {
			sRenderer.sprite = BossInactiveSprite;
			spotLight.color = inactivateColor;
		} else {
			if(allowedToBeatBossLvl && lvl.timeCompleted == "--.--") {
				sRenderer.sprite = BossUnbeatenSprite;
				spotLight.color = availableColor;
			} else {
				sRenderer.sprite = BossBeatenSprite;
				spotLight.color = beatenColor;
			}
		}

		if(!lvl.gotCollectable) {
			dCollectableRender.enabled = false;
		}
	}

	public bool getAllowedToBeatBossLvl() {
		return allowedToBeatBossLvl;
	}
}
