/*
 * Door that leads to a level. Start spawns a door top showing saved progress, adds a level number
 * label on normal doors, and places a fixed row of upward rays under the door. In each visible
 * frame Update casts those rays. Standing on them shows the name, time and grade labels, which are
 * created on first contact, and pressing interact opens the door if the demo and boss rules allow.
 * Opening disables player input, and 1.5 seconds later changeScenes fades the player and loads the
 * level once.
 */
using UnityEngine;

public class DoorController : MonoBehaviour {
	
	public string LevelToLoad;
	public string BossLevelToLoad;
	
	public LayerMask playerMask;

	public struct RaycastOrigins {
		public Vector2 bottomLeft;
	}
	
	public int verticalRayCount = 4;

	private const int DOOR_IDLE = 0;
	private const int DOOR_OPENING = 1;
	private const int DOOR_CLOSING = 2;

	//SOUNDS
	public AudioClip doorCloseOpenClip;

	private float rayLength;

	private Animator animator;

	private float verticalRaySpacing;
	private BoxCollider2D bCollider;
	private RaycastOrigins raycastOrigins;

	private const float animationTime = 0.5f;
	private float waitForTime;

	private int DoorState = DOOR_IDLE;

	private const float offsetDistance = 0.25f;
	
	public GameObject LevelNumberText;
	public GameObject LevelNameText;
	public float LevelNameOffset;

	public GameObject TimeForLevel;	
	public float TimeForLevelOffset;

	public GameObject GradeForLevel;
	public float GradeForLevelOffset;

	public GameObject normalDoorTop;
	public float doorTopOffset;

	public GameObject bossDorTop;
	public float bossdoorTopOffset;

	public bool isBossDoor;

	private float waitForChangeSceneTime;
	private AudioSFXController audioSFXC;

	private DoorTopBossController doorTopBossC;
	private DoorTopController doorTopC;

	private ConvertTextToSprite levelNameCtts;
	private ConvertTextToSprite levelNumberCtts;
	private TimeForLevel timeCtts;
	private TimeForLevel gradeCtts;

	private string levelDisplayName;
	private string levelNum = string.Empty;

	private bool textState = false;
	private bool hoverTextNotSetup = true;

	private bool changingScenes = false;

	private SpriteRenderer sRenderer;

	private bool displayTextOnce = true;

	private bool canChangePlayerSpawnPoint = true;

	private Player currentPlayer;

	void Start() {
		bCollider = GetComponent<BoxCollider2D>();
		animator = GetComponent<Animator>();
		audioSFXC = GetComponent<AudioSFXController>();
		sRenderer = GetComponent<SpriteRenderer>();

		// This uses the collider's local, unscaled size, so the rays reach twice that height up
		// from the origin row.
		rayLength = bCollider.size.y * 2;

		levelDisplayName = LevelChooser.GetDisplayNameForLevel(LevelToLoad);
		levelNum = LevelChooser.getNumberForLevelName(LevelToLoad).ToString();

		if(!isBossDoor) {
			GameObject g = Instantiate(normalDoorTop, 
			                           new Vector3(transform.position.x, transform.position.y + doorTopOffset),
			                   		   transform.rotation) as GameObject;
									   
			doorTopC = g.GetComponent<DoorTopController>();
			doorTopC.levelName = LevelToLoad;
		
			g = Instantiate(LevelNumberText,
			                transform.position + new Vector3(0.2f, GradeForLevelOffset),
			                transform.rotation) as GameObject;
			
			g.transform.parent = transform;
			
			levelNumberCtts = g.GetComponent<ConvertTextToSprite>();
			levelNumberCtts.text = levelNum;
		} else {			
			GameObject g = Instantiate(bossDorTop, 
			                           new Vector3(transform.position.x, transform.position.y + bossdoorTopOffset),
			                   		   transform.rotation) as GameObject;
									   
			doorTopBossC = g.GetComponent<DoorTopBossController>();
		}

		// Origins are computed only here, so the ray row stays where it was placed at Start.
		UpdateRaycastOrigins();
		CalculateRaySpacing();
	}

	/// <summary>
	/// Returns the saved data of whichever top was spawned; that data is filled in during the top's
	/// own Start.
	/// </summary>
	public GameSavedData.SAVED_LEVEL getDoorLvlInfo() {
		if(isBossDoor) {
			return doorTopBossC.getLvlInfo();

		} else {
			return doorTopC.getLvlInfo();
		}
	}

	/// <summary>
	/// Called on the first frame a player is detected. Boss doors get only the name label, placed
	/// at the time offset. Normal doors also get time and grade labels for LevelToLoad.
	/// </summary>
	private void SetupHoverText() {
		GameObject g;

		if(!isBossDoor) {
			g = Instantiate(LevelNameText,
			                    	transform.position + new Vector3(0, LevelNameOffset),
			                   		transform.rotation) as GameObject;
		} else {
			g = Instantiate(LevelNameText,
			                transform.position + new Vector3(0, TimeForLevelOffset),
			                transform.rotation) as GameObject;
		}

		g.transform.parent = transform;

		levelNameCtts = g.GetComponent<ConvertTextToSprite>();
		levelNameCtts.text = levelDisplayName;

		if(!isBossDoor) {
		
			g = Instantiate(TimeForLevel,
			                      transform.position + new Vector3(0, TimeForLevelOffset),
			                      transform.rotation) as GameObject;
		
			g.transform.parent = transform;
			timeCtts = g.GetComponent<TimeForLevel>();
			timeCtts.levelToGetInfoFrom = LevelToLoad;
		
			g = Instantiate(GradeForLevel,
			                      transform.position + new Vector3(0, GradeForLevelOffset),
			                      transform.rotation) as GameObject;
		
			g.transform.parent = transform;
			gradeCtts = g.GetComponent<TimeForLevel>();
			gradeCtts.levelToGetInfoFrom = LevelToLoad;
			gradeCtts.isGradeForLevel = true;
		}
	}

	private void Update() {
		if(!sRenderer.isVisible) return;
		
		bool raycastHit = false;
		
		// After changeScenes the door is already opening, so OpenDoor returns at once. Returning
		// here skips rays, input and the animator update while the level loads.
		if(changingScenes) {
			OpenDoor(true);
			return;
		}
		
		if(DoorState != DOOR_CLOSING) {
			if(RayCastUp()) {
				raycastHit = true;
				if(hoverTextNotSetup) {	
					hoverTextNotSetup = false;
					SetupHoverText();
				}
			}
		}
		
		switch (DoorState) {
		case DOOR_IDLE:		
			if(raycastHit) {
				if(checkPlayerInput(currentPlayer)) {	
					// Each refusal message appears at most once per door, since displayTextOnce is
					// never set back to true.
					if(GameModeManager.IS_DEMO && !LevelChooser.isDemoLevel(LevelToLoad)) {
						if(displayTextOnce) {
							displayTextOnce = false;
							GameMenuManager.Instance.setMainTextForSecs("This level is outside of the Demo", 5f, GameMenuManager.Colors.WHITE);
						}
					} else if(isBossDoor) {
						if(doorTopBossC.getAllowedToBeatBossLvl()) {
							OpenDoor(true);
						} else {
							if(displayTextOnce) {
								displayTextOnce = false;
								GameMenuManager.Instance.setMainTextForSecs("You must beat at least " + 9 +
                                                                            " levels in this world to face the boss.", 5f, GameMenuManager.Colors.WHITE);
							}
						}
					} else {
						OpenDoor(true);
					}
				}

				// The labels stay up while a player is on the rays, whether or not the door
				// opened.
				enableTextAboveDoor(true);
			} else {
				enableTextAboveDoor(false);
				DoorState = DOOR_IDLE;
			}

			break;
		case DOOR_OPENING:
			
			// waitForChangeSceneTime is one second after waitForTime, so a door opened at t=10
			// loads once Time.time passes 11.5.
			if(Time.time > waitForTime && Time.time > waitForChangeSceneTime && !changingScenes) {
				changeScenes();
			}
			break;
		case DOOR_CLOSING:
			
			if(Time.time > waitForTime) {
				DoorState = DOOR_IDLE;
			}
			
			break;
		}

		animator.SetInteger("DoorState", DoorState);
	}

	private bool checkPlayerInput(Player player) {
		return GlobalInputManager.Instance.getInteractPressed();
	}

	private void changeScenes() {
		// This is set first so Update returns early from now on and the level is requested only
		// once.
		changingScenes = true;

		currentPlayer.LerpPlayerAlpha(5f, 0f);
		currentPlayer.DisablePlayerInput(true);

		if(!isBossDoor) {
			GameManager.Instance.LoadSpecificLevel(LevelToLoad, true);
		} else {
			GameManager.Instance.LoadSpecificLevel(BossLevelToLoad, true);
		}
	}

	private void enableTextAboveDoor(bool enable) {
		// Sprites are toggled only on a change of state, so calling this every frame costs little.
		// The level number shows when the other labels are hidden, and the reverse. Null checks
		// cover labels not yet created or absent on this door type.
		if(textState == enable) return;

		textState = enable;

		if(levelNumberCtts != null) {
			levelNumberCtts.enableSprites(!enable);
		}

		if(levelNameCtts != null) {
			levelNameCtts.enableSprites(enable);
		}

		if(timeCtts != null) {
			timeCtts.enableSprites(enable);
		}

		if(gradeCtts != null) {
			gradeCtts.enableSprites(enable);
		}
	}

	private void OpenDoor(bool open) {
		// Asking for the state the door is already in leaves the timers and sound untouched.
		if((DoorState == DOOR_OPENING && open) || (DoorState == DOOR_CLOSING && !open)) return;

		if(open) {
			DoorState = DOOR_OPENING;
			
			// Requires currentPlayer to have been set by RayCastUp.
			currentPlayer.DisablePlayerInput(true);
		} else {
			DoorState = DOOR_CLOSING;
		}
		
		audioSFXC.playClipOverride(doorCloseOpenClip, 0.2f);
		
		waitForTime = Time.time + animationTime;
		
		waitForChangeSceneTime = Time.time + animationTime + 1f;
	}

	public bool RayCastUp() {
		if(!sRenderer.isVisible) {
			canChangePlayerSpawnPoint = true;
			return false;
		}

		for (int i = 0; i < verticalRayCount; i++) {
			Vector2 rayOrigin = raycastOrigins.bottomLeft + Vector2.right * (verticalRaySpacing * i);
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, playerMask);
			if (hit) {

                // The spawn point moves to a normal door once per contact. The flag rearms on any
                // frame where all rays miss, so stepping off and back sets it again.
                if(canChangePlayerSpawnPoint && !isBossDoor) {
                    canChangePlayerSpawnPoint = false;
                    SpawnManagerLevel.Instance.setNewPlayerSpawnPoint(new Vector2(transform.position.x, transform.position.y));
                }

				currentPlayer = hit.transform.GetComponent<Player>();
				// This is renewed on every frame the player stays on the rays.
				currentPlayer.DisableNinjaSwitchForDuration(0.1f);
				return true;
			}
		}

        canChangePlayerSpawnPoint = true;

		return false;
	}

	
	public void UpdateRaycastOrigins() {
		Bounds bounds = bCollider.bounds;
		
		// The ray row starts offsetDistance (0.25) below the collider's bottom edge.
		raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y - offsetDistance);
	}
	
	public void CalculateRaySpacing() {
		Bounds bounds = bCollider.bounds;
		
		verticalRayCount = Mathf.Clamp(verticalRayCount, 2, int.MaxValue);
		// For example, width 1 with 4 rays gives a spacing of 1/3, placing rays at 0, 1/3, 2/3 and
		// 1 across the full width.
		verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
	}

}
