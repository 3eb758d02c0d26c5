using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Places the player once per scene load, on the first LateUpdate after every object's Start and
/// Update have run. In replay mode it places shadow players instead and skips the attempt counter.
/// </summary>
public class SpawnManagerLevel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no check, so the most recently loaded instance is the one other scripts
	/// reach.
	/// </summary>
	public static SpawnManagerLevel Instance;

	//Attempt Counter variables
	public GameObject AttemptCounter;
	public Vector2 attemptCounterOffset = new Vector2(-1f, 1f); //Offset from the main camera x/y --using for now with default seems to work for now.
	public bool spawnAttemptCounter = true;

	//Shadow related
	public GameObject shadowPlayer;
	private GameObject[] spawnedShadowPlayerGO;

	//Activatee controllers to activate the right objects for the level
	public ActivateeController[] activateControllers;
	public ActivateeController[] deactivateControllers;

	//Activatee controllers to activate the right objects for the new level
	public ActivateeController[] activateControllersNewSpawnPoint;
	public ActivateeController[] deactivateControllersNewSpawnPoint;

	//Need make sure new spawn point disables the secret so you dont get the coin
	public WaitSecretColliderController disableWaitSecretNewSpawnPoint;

	//Need to make sure once you reach your new spawn on level 33 this secrets trigger
	public SecretColliderController[] activateSecretCollider;

	private Vector3 playerSpawnPoint;

	//Attempt counter
	private static int attemptCount = 1;
	/// <summary>
	/// Static so the count survives scene reloads. The count belongs to whatever level is stored
	/// here.
	/// </summary>
	private static string lastDeathLevel = string.Empty;

	void Awake ()
	{
		Instance = this;
	}
	
	// Spawns the player each time a new level loads, all scripts previously were doing independently.
	
	void LateUpdate ()
	{
		// Disabled first so the spawn logic runs exactly once for this scene.
		enabled = false; //So it never gets called again
		if (GameManager.Instance.isLobbyLevel)
		{
			setSpawnPointBasedOnLobbyDoors();
			spawnPlayer();
		}
		else
		{
			if (ReplayManager.Instance.isReplayMode)
			{
				setSpawnPointBasedOnLevel();
				spawnReplayShadowPlayers();
			}
			else
			{
				setSpawnPointBasedOnLevel();
				spawnPlayer();
				
				// A different scene from the last recorded one resets the count to 1. Repeated
				// deaths in the same scene keep the incremented value.
				int attempts = getAttemptCount(SceneManager.GetActiveScene().name);

				// The count starts at 1, so 11 means ten failed tries before this one. Exact
				// equality calls each achievement only as the count passes that value.
				if(attempts == 11)
				{
					AchievementManager.setAchievementCompleted (AchievementManager.ACHIEVEMENTS.TEN_ATTEMPTS_ON_A_SINGLE_LEVEL);
				}
				else if(attempts == 26)
				{
					AchievementManager.setAchievementCompleted (AchievementManager.ACHIEVEMENTS.TWENTY_FIVE_ATTEMPTS_ON_A_SINGLE_LEVEL);
				}

				if(spawnAttemptCounter)
				{
					// Vector3(x, y) has z 0, so the counter takes the spawn z. For example, a
					// spawn at (5, 2, 0) with offset (-1, 1) puts the counter at (4, 3, 0).
					GameObject attemptClone = Instantiate(AttemptCounter, playerSpawnPoint + new Vector3(attemptCounterOffset.x, attemptCounterOffset.y), transform.rotation) as GameObject;
					ConvertTextToSprite convertTextToSprite = attemptClone.GetComponent<ConvertTextToSprite>();
					convertTextToSprite.text = "Attempt:" + attempts.ToString();
					convertTextToSprite.fadeAway = true;
					convertTextToSprite.fadeAwaySpeed = 1f;
				}
			}
		}
    }
	
	//Use this to set the stuff that spawned the player in the level he is in now, based on prevoius stuff. Also if there is 
	//a spawn point in the level to move the player too from within his current level this will also handle that
	private void setSpawnPointBasedOnLevel()
	{
		// An external point is used only when it is flagged as changed and is non-zero.
		// Vector3.zero counts as unset, so a point exactly at the origin falls back to the level's
		// own spawn.
		if(!GameModeManager.wasSpawnPointChanged() || GameModeManager.newSpawnPoint == Vector3.zero)
		{
			//Turn off and on objects that are act/deact for this level
			if(activateControllers != null && activateControllers.Length > 0)
			{
				foreach(ActivateeController active in activateControllers)
				{
					active.setActive(true);
				}
			}
			
			if(deactivateControllers != null && deactivateControllers.Length > 0)
			{
				foreach(ActivateeController deactive in deactivateControllers)
				{
					deactive.setActive(false);
				}
			}
			
			//Check the tag SpawnPoint for wither a player or camera spawn point
			GameObject spawnPoint = GameObject.FindGameObjectWithTag("SpawnPoint");
			// With no object tagged SpawnPoint, the player stays wherever it was placed in the
			// scene.
			if(spawnPoint != null)
			{
				playerSpawnPoint = spawnPoint.transform.position;
			}
			else
			{
				playerSpawnPoint = GameManager.Instance.getPlayer().transform.position;
			}
		}
		else //Use the spawn point that was set externally
		{
			// The camera jumps with the player, so levels started this way need no spawn point or
			// camera start of their own.
			playerSpawnPoint = GameModeManager.newSpawnPoint;
			//Need to set the position of the camera to the start so we dont need a spawn point in each new level.
			Camera.main.transform.position = playerSpawnPoint;
			
			//Turn off and on the stuff for the new level spawn point
			if(activateControllersNewSpawnPoint != null && activateControllersNewSpawnPoint.Length > 0)
			{
				foreach(ActivateeController active in activateControllersNewSpawnPoint)
				{
					active.setActive(true);
				}
			}
			
			if(deactivateControllersNewSpawnPoint != null && deactivateControllersNewSpawnPoint.Length > 0)
			{	
				foreach(ActivateeController deactive in deactivateControllersNewSpawnPoint)
				{
					deactive.setActive(false);
				}
			}
			
			//Activate the secret collider we need to get so we can beat this level
			if(activateSecretCollider != null && activateSecretCollider.Length > 0)
			{
				foreach(SecretColliderController secretCollider in activateSecretCollider)
				{
					// Re-enabled and un-triggered so this secret has to be reached again from the
					// new spawn.
					secretCollider.setEnabled(true);
					secretCollider.setTriggered(false);
				}
			}
			
			//Disable any wait secrets we dont need now cause we used the new spawn point
			if(disableWaitSecretNewSpawnPoint != null)
			{
				disableWaitSecretNewSpawnPoint.setEnabled(false);
			}
		}
	}

	//Specialized function for the lobby, so we can still use doors and not spawn us the wrong place cause the lobby only has one
	//spawn place in the whole level
	private void setSpawnPointBasedOnLobbyDoors()
	{
		bool pointSet = false;
		// Neither Continue nor Exit to Lobby was pressed, so this name is expected to match no
		// door, and the normal search below runs.
		string doorName = GameSavedManager.LAST_LVL_COMPLETED_NONE;
		
		if(GameModeManager.CONTINUE_PRESSED)
		{
			GameSavedData gameData = GameSavedManager.Instance.getGameSavedData();
			doorName = gameData.lastLevelCompleted;
		}
		else if(GameModeManager.EXIT_TO_LOBBY_PRESSED)
		{
			doorName = GameModeManager.getExitedScene();
		}
		
		DoorController[] doors = FindObjectsOfType<DoorController>();
		foreach(DoorController door in doors)
		{
			// If several doors load the same level, the last match in the array sets the point.
			if(door.LevelToLoad == doorName)
			{
				playerSpawnPoint = door.transform.position;
				pointSet = true;
			}
		}
		
		//If the point doesnt exist if the save was from a level missing or we are on newgame the use the normal spawn point search logic
		if(!pointSet)
		{
			// Covers a new game, or a saved level with no door in the lobby.
			setSpawnPointBasedOnLevel();
		}
	}

	//Gets the spawn point of the player from some point in the scene, may be the spawn point gameobject or just the player,
	//But make sure there is a player object within the scene to toch cause we put him in his spawn point position
	public Vector3 getSpawnPointForPlayer()
	{
		return playerSpawnPoint;
	}
	
	//Allows setting a new spawnpoint for the player if a script needs it
	public void setNewPlayerSpawnPoint(Vector2 spawnPoint)
	{
		// Keeps the current z so only the 2D position changes.
		playerSpawnPoint = new Vector3(spawnPoint.x, spawnPoint.y, playerSpawnPoint.z);
	}
	
	//Not needing any global access anymore, this sets the player position
	public void spawnPlayer()
	{
		GameObject playerGO = GameManager.Instance.getPlayerObject();
		// Moves the player object that already exists in the scene. Nothing is instantiated here.
		playerGO.transform.position = playerSpawnPoint;

		//Enabled any sendmessages with timesync, used in replay mode
		GameManager.Instance.timeSync = 1f;
	}
	
	//This spawns the shadow player over the player and does it once 
	public void spawnReplayShadowPlayers()
	{
		//spawn the player regular "ghost" then the shadow replay player
		GameObject playerGO = GameManager.Instance.getPlayerObject();
		playerGO.transform.position = playerSpawnPoint;
		
		//Loop through each index and spawn a new shadow player based off savedr variable
		spawnedShadowPlayerGO = new GameObject[ShadowPlayer.getIndexesUsed()];
		for(int i = 0; i < ShadowPlayer.getIndexesUsed(); i++)
		{
			// One shadow per used index, all stacked on the player. Each shadow gets its own index
			// from 0 to n-1.
			GameObject shadowPlayerGO = Instantiate(shadowPlayer, playerGO.transform.position, playerGO.transform.rotation) as GameObject;
			ShadowPlayer shadowPlayerScript = shadowPlayerGO.GetComponent<ShadowPlayer>();
			shadowPlayerScript.myIndex = i;
			spawnedShadowPlayerGO[i] = shadowPlayerGO;
		}
		
		//Enabled any sendmessages with timesync, used in replay mode
		GameManager.Instance.timeSync = 1f;
	}
	
	//Called when your waiting to respawn after a death you get rid of shadow and go to main menu
	public void destroyShadowSpawn()
	{
		if(spawnedShadowPlayerGO != null)
		{
			foreach(GameObject shadowPlayerGO in spawnedShadowPlayerGO)
			{
				if(shadowPlayerGO != null)
				{
					GameObject.Destroy(shadowPlayerGO);
				}
			}
		}
	}

	//Attempt counter functions start here
	public static int getAttemptCount(string level)
	{
		// The first call for a new scene records it and restarts the count at 1.
		if(level != lastDeathLevel)
		{
			attemptCount = 1;
			lastDeathLevel = level;
		}
		return attemptCount;
	}
	
	public static void incrementAttemptCount(string level)
	{
		// Only a repeat death in the same level increments. A death in another level records that
		// level without incrementing.
		if(level == lastDeathLevel)
		{
			attemptCount++;
		}
		lastDeathLevel = level;
	}
	
	public static void resetDeathCount()
	{
		// Resets only the number. The recorded level is kept.
		attemptCount = 1;
	}
}
