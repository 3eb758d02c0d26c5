/*
 * Normal door top showing a level's saved state. A completion time of "--.--" gives the
 * not-completed sprite and unBeatenColor light, anything else gives the completed sprite and
 * beatenColor. The DCollectable child is hidden unless collected.
 */
using UnityEngine;

public class DoorTopController : MonoBehaviour {

	/// <summary>
	/// DoorController sets this right after instantiating, and Start runs later, so the level
	/// lookup sees the value.
	/// </summary>
	public string levelName;

	public Color beatenColor = Color.green;
	 public Color unBeatenColor = Color.red;

	public Sprite LevelCompletedSprite;
	public Sprite LevelNotCompletedSprite;

	
	private SpriteRenderer dCollectableRender;
	private SpriteRenderer sRenderer;
	private GameSavedData.SAVED_LEVEL lvl;
	
	private Light spotLight;

	public GameSavedData.SAVED_LEVEL getLvlInfo() {
		return lvl;
	}

	// Use this for initialization
	void Start () {
		sRenderer = GetComponent<SpriteRenderer>();
		lvl = GameSavedManager.Instance.getLevelInfo(levelName, GameManager.Instance.spawnType);
		
		dCollectableRender = transform.FindChild("DCollectable").GetComponent<SpriteRenderer>();
		
		spotLight = GetComponentInChildren<Light>();
	
		if(lvl.timeCompleted == "--.--") {
			sRenderer.sprite = LevelNotCompletedSprite;
			spotLight.color = unBeatenColor;
		} else {
			sRenderer.sprite = LevelCompletedSprite;
			spotLight.color = beatenColor;
		}
		
		if(!lvl.gotCollectable) {
			dCollectableRender.enabled = false;
		}
	}

	void Update () {
	
	}
}
