/*
 * Drives a scripted final encounter from a SecretWriteToConsoleIntervals on the same object. Start
 * binds event methods to message indexes 2 through 16, so console lines open the door, spawn a
 * collectable, switch lasers on and off, clear obstacles, and start spawners and turrets. The
 * spawned collectable halts the message sequence until it is gone, and Update then resumes it.
 * Update also turns each defeated AI ninja into a ninja changer. If the player dies, writing stops
 * and this object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SecretEndGameController : MonoBehaviour {

	private SecretWriteToConsoleIntervals swtci;
	public EndGameDoor endGameDoor;

	public string deathsTextLazer = "I didn't want this to happen.";

	public GameObject collectable;
	public GameObject ninjaChangeController;

	public Vector3 collectableSpawnLocation;

	public SpawnAIPlayer blackNinjaSpawner;
	public SpawnAIPlayer purpleNinjaSpawner;

	private AIPlayerController blackNinjaAIPlayer;
	private bool ninjaChangerBlackSpawned = false;

	private AIPlayerController purpleNinjaAIPlayer;
	private bool ninjaChangerPurpleSpawned = false;

	public ActivateeController AmbientAfterDoorClose;

	public ActivateeController[] lazerActivatees;

	private GameObject collectableSpawned;
	private bool waitForCollectableToDie = false;
	private bool waitForNinjasToDie = false;

	public GameObject woodBox1;
	public GameObject woodBox2;

	public ActivateeController enemySpawner1;
	public ActivateeController enemySpawner2;

	public GameObject Turrets;

	private Player player;

	// Use this for initialization
	void Start () {
		swtci = GetComponent<SecretWriteToConsoleIntervals>();
		
		// The indexes are positions in the console message sequence, so changing the text list
		// shifts which line each event follows.
		swtci.setCallbackForIndex(2, new SecretWriteToConsoleIntervals.callbackPerString(openDoor) );  // 2
		
		
		swtci.setCallbackForIndex(4, new SecretWriteToConsoleIntervals.callbackPerString(spawnCollectable) );	// 4

		swtci.setCallbackForIndex(8, new SecretWriteToConsoleIntervals.callbackPerString(activateLazers) );  // 8
		swtci.setCallbackForIndex(10, new SecretWriteToConsoleIntervals.callbackPerString(destroyWoodBoxesAndWeap) );  // 10
		swtci.setCallbackForIndex(12, new SecretWriteToConsoleIntervals.callbackPerString(destroyLazers) );  // 12

		swtci.setCallbackForIndex(14, new SecretWriteToConsoleIntervals.callbackPerString(activateSpawners) );  // 14
		swtci.setCallbackForIndex(16, new SecretWriteToConsoleIntervals.callbackPerString(activateTurrets) );  // 16



	}
	
	// Update is called once per frame
	void Update () {
		if (player == null) {
			player = GameManager.Instance.getPlayer();
		}
		// Ending here cancels every later callback, because the writer is halted and this object
		// is destroyed.
		if (!player.IsAlive()) {
			swtci.StopWritting();
			Destroy(this.gameObject);
			return;
		}
		
		// A destroyed Unity object compares equal to null, so this runs on the first frame after
		// the collectable is collected or destroyed.
		if (waitForCollectableToDie && collectableSpawned == null) {
			collectableDied();
		}

		if (waitForNinjasToDie) {
			// Each spawned flag ensures only one changer appears per ninja, even though this check
			// runs every frame.
			if (blackNinjaAIPlayer.IsDead() && !ninjaChangerBlackSpawned) {
				ninjaChangerBlackSpawned = true;
				GameObject ninjaChangeGO = (GameObject) Instantiate(ninjaChangeController, blackNinjaAIPlayer.transform.position, blackNinjaAIPlayer.transform.rotation);
				NinjaChangeController ninjaChangerC = ninjaChangeGO.GetComponent<NinjaChangeController>();
				ninjaChangerC.typeToChangeTo = GameModeManager.NINJA_TYPE.BLACK_NINJA;
			}
			if (purpleNinjaAIPlayer.IsDead() && !ninjaChangerPurpleSpawned) {
				ninjaChangerPurpleSpawned = true;
				GameObject ninjaChangeGO = (GameObject) Instantiate(ninjaChangeController, purpleNinjaAIPlayer.transform.position, purpleNinjaAIPlayer.transform.rotation);
				NinjaChangeController ninjaChangerC = ninjaChangeGO.GetComponent<NinjaChangeController>();
				ninjaChangerC.typeToChangeTo = GameModeManager.NINJA_TYPE.PURPLE_NINJA;
			}
			// Watching stops only once both ninjas are dead.
			if (blackNinjaAIPlayer.IsDead() && purpleNinjaAIPlayer.IsDead()) {
				waitForNinjasToDie = false;
			}
		}
	}

	void openDoor() {
		endGameDoor.OpenDoor();
	}

	void spawnCollectable() {
		// The writer stays stopped until collectableDied resumes it, so every index after 4 waits
		// on the collectable disappearing.
		waitForCollectableToDie = true;
		swtci.StopWritting();

		collectableSpawned = (GameObject) Instantiate(collectable, collectableSpawnLocation, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
	}

	void collectableDied() {
		waitForCollectableToDie = false;
		swtci.StartWrittingAgain();

		GameMenuManager.Instance.enablePause(false);
		PersistantManager.Instance.pauseMusic(true);
		AmbientAfterDoorClose.setActive(true);
		endGameDoor.CloseDoor();

	}

	void activateLazers() {
		// The door that collectableDied closed is removed completely here.
		Destroy(endGameDoor.gameObject);
		ConsoleManager.Instance.setDeathTextConsole(deathsTextLazer);

		foreach (ActivateeController actCont in lazerActivatees) {
			actCont.setActive(true);
		}

		waitForNinjasToDie = true;

		// The AI players are fetched here, in the same call that sets waitForNinjasToDie, so
		// Update never reads them before they are assigned.
		blackNinjaAIPlayer = blackNinjaSpawner.getAIPlayer();
		purpleNinjaAIPlayer = purpleNinjaSpawner.getAIPlayer();
	}

	void destroyWoodBoxesAndWeap() {
		Destroy(woodBox1);
		Destroy(woodBox2);

		WeaponManager.Instance.destroyWallWeapon();
	}

	void destroyLazers() {
		foreach (ActivateeController actCont in lazerActivatees) {
			Destroy(actCont.gameObject);
		}
	}

	void activateSpawners() {
		enemySpawner1.setActive(true);
		enemySpawner2.setActive(true);
	}

	void activateTurrets() {
		StartCoroutine(enableTurrets(0.05f));
	}
	IEnumerator enableTurrets(float delayBetween) {
		// GetComponentsInChildren includes a component on the Turrets object itself as well as on
		// its children. Each turret is activated 0.05 seconds after the previous one.
		ActivateeController[] turretAct = Turrets.GetComponentsInChildren<ActivateeController>();

		foreach (ActivateeController activateeC in turretAct) {
			activateeC.setActive(true);
			yield return new WaitForSeconds(delayBetween);
		}
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.red;
		float collectLocationSize = 0.3f;
		Gizmos.DrawLine(collectableSpawnLocation - Vector3.up * collectLocationSize, collectableSpawnLocation + Vector3.up * collectLocationSize);
		Gizmos.DrawLine(collectableSpawnLocation - Vector3.left * collectLocationSize, collectableSpawnLocation + Vector3.left * collectLocationSize);
	}
}
