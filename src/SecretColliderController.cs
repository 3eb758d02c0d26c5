/*
 * Runs a configurable one-shot event when the player's collider touches this trigger. Each public
 * field switches one effect on, and the trigger method applies the chosen effects in a fixed
 * order. Some effects run at once and others run through Invoke callbacks timed by delayWinLose,
 * teleportDelay, delayedTextTime or clearConsoleWait. The isEnabled and hasBeenTriggered flags are
 * the shared state that decides whether the trigger can fire. Other instances of this class change
 * those flags through setEnabled and setTriggered to arm or disarm each other, and the editor
 * gizmo draws the box green while it can still fire and grey once it is used.
 */
using UnityEngine;

public class SecretColliderController : MonoBehaviour {

	/// <summary>
	/// Together with isEnabled this makes the trigger fire once. It is cleared again only when
	/// another secret re-arms this one through setTriggered(false).
	/// </summary>
	private bool hasBeenTriggered = false;
	public bool isEnabled = true;
	/// <summary>
	/// When true the trigger never fires, because the trigger method returns before any other
	/// check.
	/// </summary>
	public bool disableThisIfCanSwitchNinja = false;

	public bool enableResetSecrets = false;

	public string stringValue;
	public string delayedText;
	/// <summary>
	/// Zero or below skips the delayed console text. A positive value is the delay in seconds
	/// before delayedText is written.
	/// </summary>
	public float delayedTextTime = -1;
	public string deathString;

	public GameObject spawnGameObject;
	/// <summary>
	/// Vector3.zero is read as "no location", and the object then spawns at this trigger's own
	/// position and rotation. The exact world origin therefore cannot be chosen as a spawn point.
	/// </summary>
	public Vector3 spawnGameObjectLocation;
	public Vector3 spawnGameObjectRotation;

	public ActivateeController[] activateControllers;
	public ActivateeController[] deactivateControllers;

	public SecretColliderController[] enableOtherSecrets;
	public SecretColliderController[] disableOtherSecrets;

	public WaitSecretColliderController disableWaitSecret;

	public GameObject[] destroyGameObject;

	/// <summary>
	/// A component equal to zero leaves that camera bound untouched, so a bound of exactly zero
	/// cannot be set here.
	/// </summary>
	public Vector2 yCamAdjustMinMax;
	public Vector2 xCamAdjustMinMax;

	public bool teleportPlayer = false;
	public bool teleportCamera = true;
	/// <summary>
	/// Delays above 0.1 seconds also freeze the player until the teleport runs.
	/// </summary>
	public float teleportDelay = 1f;
	public Vector2 teleportLocation;
	public GameManager.STARTING_DIRECTION teleportSpawnDirection = GameManager.STARTING_DIRECTION.RIGHT;

	public bool makesPlayerWin;
	public bool makesPlayerLose;
	/// <summary>
	/// Zero means win or lose at once. Any other value is the Invoke delay in seconds, and the
	/// crash also uses it.
	/// </summary>
	public float delayWinLose;

	public bool clearConsole;
	public float clearConsoleWait = 4f;

	public bool killPlayer;
    
	/// <summary>
	/// Only values from 0 to 1 are applied, so the default of -1 leaves the player's alpha alone.
	/// </summary>
	public float setPlayersAlpha = -1f;
	public float lerpSpeedAlpha = 0.5f;

	public bool reversePlayerControlls;
	public bool reversePlayerXScale;
	public bool reversePlayerYScale;

	/// <summary>
	/// -1 means no achievement. Any other value is cast to the AchievementManager.ACHIEVEMENTS
	/// enum.
	/// </summary>
	public int achievementMarkedComplete = -1;

	public SWITCH_TO_NINJA switchNinjaType = SWITCH_TO_NINJA.NONE;

	public bool crashGame;

	public bool setPlayerToScroll = false;
	public RuntimeAnimatorController purpleNinjaRunTime;
	public GameObject scrollPlayer;

	private CameraFollow cmFollow;

	public bool changeSpawnPoint = false;
	public Vector3 changedSpawnPoint;

	public bool disablePlayerJump = false;

	public bool checkIfNinjaTypeNotToBe = false;
	public GameModeManager.NINJA_TYPE ninjaTypeNotToBe;

	public bool disablePlayerAnimator = false;
	public bool disableNinjaDustRun = false;
	public bool secretDemoWin = false;
	public bool secretDemoWinAbsolute = false;
	public string secretDemoText = string.Empty;

	public enum SWITCH_TO_NINJA {
		NONE,
		GREEN,
		PURPLE,
		BLACK
	}

	
	/// <summary>
	/// Staying in the trigger also fires it, so a secret that is re-armed while the player is
	/// already inside goes off without the player leaving and re-entering.
	/// </summary>
	void OnTriggerStay2D(Collider2D col) {
		if (col.tag == "Player") {
			TriggerTheSercet(col);
		}
	}
	void OnTriggerEnter2D(Collider2D col) {
		if (col.tag == "Player") {
			TriggerTheSercet(col);
		}
	}

	/// <summary>
	/// The collider must carry a Player component, because player is used without a null check.
	/// </summary>
	void TriggerTheSercet(Collider2D col) {
		if (disableThisIfCanSwitchNinja) {
			return;
		}

		Player player = col.GetComponent<Player>();

		if (notTriggeredAndEnabled() && player.IsAlive ()) {
			// While this check is on, the secret fires only for the ninja type named in
			// ninjaTypeNotToBe. Any other type leaves the secret armed.
			if (checkIfNinjaTypeNotToBe && player.currentNinjaType != ninjaTypeNotToBe) {
				return;
			}

			// The flags are set before the replay check, so in replay mode the secret is used up
			// and the shadow replay stopped, but no effect runs.
			hasBeenTriggered = true;
			isEnabled = false;

			player.stopShadowPlayerReplay();

			if (ReplayManager.Instance.isReplayMode) {
				return;
			}
			PersistantManager.Instance.pauseMusic(true);

			if (delayedTextTime > 0f) {
				// Invoke finds its method by name string, so renaming writeDelayedText, CrashGame,
				// delayedWin, delayedLose, delayedSecretDemoWin, telePlayer or clearCons stops it
				// from running without any error.
				Invoke ("writeDelayedText", delayedTextTime);
			}


			if (achievementMarkedComplete != -1) {
				AchievementManager.setAchievementCompleted((AchievementManager.ACHIEVEMENTS)achievementMarkedComplete);
			}

			if (crashGame) {
				GameManager.Instance.PausePlayer(true);
				Invoke ("CrashGame", delayWinLose);
			}

			if (setPlayerToScroll) {
				playerToScroll(player);
			}

			if (spawnGameObject != null) {
				if (spawnGameObjectLocation == Vector3.zero) {
					Instantiate (spawnGameObject, transform.position, transform.rotation);
				}
				else {
					Instantiate (spawnGameObject, spawnGameObjectLocation, Quaternion.Euler(spawnGameObjectRotation));
				}
				
			}
			if (enableResetSecrets) {
				ResetSecretsColliderController.EnableResetSecretColliders();
			}

			if (makesPlayerWin) {
				// In the demo build, a secret win replaces the console text with secretDemoText
				// before that text is written below. It then either grants an extra level after
				// the delay or ends the demo at once.
				if (secretDemoWin && GameModeManager.IS_DEMO) {
					GameManager.Instance.PausePlayer(true);
					stringValue = secretDemoText;
					Invoke ("delayedSecretDemoWin", delayWinLose);		// for demo game
				}
				else if (secretDemoWinAbsolute && GameModeManager.IS_DEMO) {
					GameManager.Instance.EndGameDemo(true);
					stringValue = secretDemoText;
				}
				else {
					// An immediate win needs both a zero delay and a living player. Otherwise the
					// player is frozen and delayedWin checks again after the delay.
					if (delayWinLose == 0 && GameManager.Instance.getPlayer().IsAlive()) {
						GameManager.Instance.levelComplete (true, true);
					}
					else {
						GameManager.Instance.PausePlayer(true);
						Invoke ("delayedWin", delayWinLose);
					}
				}
				
			}

			// This runs on every trigger, so stringValue is passed to the console even when it is
			// empty.
			ConsoleManager.Instance.setDeathTextConsole(deathString);
			ConsoleManager.Instance.writeToConsole(stringValue, string.Empty);

			// The camera is cached here so that telePlayer, scheduled further down, can move it
			// later. Example: an xCamAdjustMinMax of (5, 0) changes only the minimum X bound, to
			// 5.
			cmFollow = Camera.main.GetComponent<CameraFollow>();

			if (xCamAdjustMinMax.x != 0f) {
				cmFollow.changeCameraXMin(xCamAdjustMinMax.x);
			}
			if (xCamAdjustMinMax.y != 0f) {
				cmFollow.changeCameraXMax(xCamAdjustMinMax.y);
			}

			if (yCamAdjustMinMax.x != 0f) {
				cmFollow.changeCameraYMin(yCamAdjustMinMax.x);
			}
			if (yCamAdjustMinMax.y != 0f) {
				cmFollow.changeCameraYMax(yCamAdjustMinMax.y);
			}


			// The kill happens before the lose branch, which lets that branch skip pausing a
			// player already killed here.
			if (killPlayer) {
				player.killPlayerSecret(Player.DEATH_TYPE_SPIKED, true);
			}

			if (makesPlayerLose) {
				if (delayWinLose == 0) {
					GameManager.Instance.loseGame(true);
				}
				else {
					if (!killPlayer) {
						GameManager.Instance.PausePlayer(true);
					}
					Invoke ("delayedLose", delayWinLose);
				}
			}

			if (activateControllers != null && activateControllers.Length > 0) {
				foreach(ActivateeController activationC in activateControllers) {
					if (activationC != null) {
						activationC.setActive(true);
					}
				}
			}

			if (deactivateControllers != null && deactivateControllers.Length > 0) {
				foreach(ActivateeController activationC in deactivateControllers) {
					if (activationC != null) {
						activationC.setActive(false);
					}
				}
			}

			// Re-arming needs both flags, enabled true and triggered false. Disarming sets the
			// opposite values, so notTriggeredAndEnabled stays false for those secrets.
			if (enableOtherSecrets != null && enableOtherSecrets.Length > 0) {
				foreach(SecretColliderController secretC in enableOtherSecrets) {
					if (secretC != null) {
						secretC.setEnabled(true);
						secretC.setTriggered(false);
					}
				}
			}
			if (disableOtherSecrets != null && disableOtherSecrets.Length > 0) {
				foreach(SecretColliderController secretC in disableOtherSecrets) {
					if (secretC != null) {
						secretC.setEnabled(false);
						secretC.setTriggered(true);
					}
				}
			}

			if (destroyGameObject != null && destroyGameObject.Length > 0) {
				foreach (GameObject destroyElem in destroyGameObject) {
					if (destroyElem != null) {
						Destroy (destroyElem);
					}
						
				}
			}

			if (reversePlayerControlls) {
				player.reverseControlls();
			}

			if (reversePlayerXScale) {
				player.reversePlayerScale(true, false);
			}
			if (reversePlayerYScale) {
				player.reversePlayerScale(false, true);
			}

			if (setPlayersAlpha >= 0f && setPlayersAlpha <= 1f) {
				player.LerpPlayerAlpha(lerpSpeedAlpha, setPlayersAlpha);
			}

			if (teleportPlayer) {
				// Example: a teleportDelay of 1 freezes the player for one second, and telePlayer
				// unfreezes it. At 0.1 or below the player keeps moving until the jump.
				if (teleportDelay > 0.1f) {
					GameManager.Instance.PausePlayer(true);
				}
				Invoke ("telePlayer", teleportDelay);
			}

			// If the console is not cleared, the timer is put into its error state instead.
			if (clearConsole) {
				Invoke ("clearCons", clearConsoleWait);
			}
			else {
				GameManager.Instance.setTimerToError(true);
			}

			switch(switchNinjaType) {
				case SWITCH_TO_NINJA.NONE:	break;
				case SWITCH_TO_NINJA.GREEN :
					player.changeNinjaType(GameModeManager.NINJA_TYPE.GREEN_NINJA, true, true, true);
					break;
				case SWITCH_TO_NINJA.PURPLE:
					player.changeNinjaType(GameModeManager.NINJA_TYPE.PURPLE_NINJA, true, true, true);
					break;
				case SWITCH_TO_NINJA.BLACK :
					player.changeNinjaType(GameModeManager.NINJA_TYPE.BLACK_NINJA, true, true, true);
					break;
				default: break;
			}

			if (changeSpawnPoint) {
				GameModeManager.changeSpawnPoint(changedSpawnPoint);
			}

			if (disablePlayerJump) {
				player.disableJump();
			}

			if (disableWaitSecret != null) {
				disableWaitSecret.setEnabled(false);
			}

			if (disablePlayerAnimator) {
				player.disablePlayerAnimator(true);
			}

			if (disableNinjaDustRun) {
				player.enableNinjaDustRun(false);
			}
		}
	}

	/// <summary>
	/// Unfreezes the player paused by the trigger, then moves the player, and the camera unless
	/// teleportCamera is off, to teleportLocation. It also gives the player a horizontal velocity
	/// of 0.2 or -0.2 to match the facing direction.
	/// </summary>
	void telePlayer() {
		GameObject player = GameManager.Instance.getPlayerObject();
		GameManager.Instance.PausePlayer(false);

		player.transform.position = teleportLocation;
		if (teleportCamera) {
			cmFollow.transform.position = teleportLocation;
		}

		// TELEPORT AND PLAYER STARTS FACING THE DIRECTION THAT THE ENDPOINT IS LOOKING
		if (teleportSpawnDirection == GameManager.STARTING_DIRECTION.RIGHT) {
			player.GetComponent<PlayerController2D>().collisions.faceDir = 1;
			player.GetComponent<Player>().velocity.x = 0.2f;
		}
		else {
			player.GetComponent<PlayerController2D>().collisions.faceDir = -1;
			player.GetComponent<Player>().velocity.x = -0.2f;
		}
	}

	void clearCons() {
		ResetSecretsColliderController.clearConsole();
	}

	// visual code to show working secret
	void OnDrawGizmos() {
		if (isEnabled) {
			Gizmos.color = Color.green;
		}
		else {
			Gizmos.color = Color.grey;
		}
		if (teleportPlayer) {
			float teleportPointCrossSize = 0.3f;
			Gizmos.DrawLine(teleportLocation - Vector2.up * teleportPointCrossSize, teleportLocation + Vector2.up * teleportPointCrossSize);
			Gizmos.DrawLine(teleportLocation - Vector2.left * teleportPointCrossSize, teleportLocation + Vector2.left * teleportPointCrossSize);
		}
		// A BoxCollider2D must be on the same object. The box is drawn at the collider's offset
		// with the collider's world-space size.
		BoxCollider2D boxCol = transform.GetComponent<BoxCollider2D>();
		Gizmos.DrawWireCube(transform.position +  new Vector3(boxCol.offset.x, boxCol.offset.y), new Vector2(boxCol.bounds.size.x, boxCol.bounds.size.y));

		// Crosses are drawn only for explicit locations, which matches the rule that zero means
		// the default spawn position.
		if (spawnGameObject != null && spawnGameObjectLocation != Vector3.zero) {
			Gizmos.color = Color.cyan;
			float teleportPointCrossSize = 0.3f;
			Gizmos.DrawLine(spawnGameObjectLocation - Vector3.up * teleportPointCrossSize, spawnGameObjectLocation + Vector3.up * teleportPointCrossSize);
			Gizmos.DrawLine(spawnGameObjectLocation - Vector3.left * teleportPointCrossSize, spawnGameObjectLocation + Vector3.left * teleportPointCrossSize);
		}
		if (changeSpawnPoint && changedSpawnPoint != Vector3.zero) {
			Gizmos.color = Color.magenta;
			float teleportPointCrossSize = 0.3f;
			Gizmos.DrawLine(changedSpawnPoint - Vector3.up * teleportPointCrossSize, changedSpawnPoint + Vector3.up * teleportPointCrossSize);
			Gizmos.DrawLine(changedSpawnPoint - Vector3.left * teleportPointCrossSize, changedSpawnPoint + Vector3.left * teleportPointCrossSize);
		}
	}

	public void setEnabled(bool enabled) {
		isEnabled = enabled;
	}

	/// <summary>
	/// Other secrets call this together with setEnabled. Passing true with setEnabled(false)
	/// disarms this secret, and passing false with setEnabled(true) re-arms it.
	/// </summary>
	public void setTriggered(bool value) {
		hasBeenTriggered = value;
	}

	public bool notTriggeredAndEnabled() {
		if (isEnabled && !hasBeenTriggered) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Checks IS_DEMO again when it runs, and outside the demo it acts like delayedWin. A player
	/// who died during the delay gets neither outcome.
	/// </summary>
	void delayedSecretDemoWin() {
		if (GameManager.Instance.getPlayer().IsAlive()) {
			if (GameModeManager.IS_DEMO) {
				GameManager.Instance.demoAllowExtraLevel();
			}
			else {
				GameManager.Instance.levelComplete (true, true);
			}
		}
	}

	void delayedWin() {
		if (GameManager.Instance.getPlayer().IsAlive()) {
			GameManager.Instance.levelComplete (true, true);
		}
	}

	/// <summary>
	/// Unlike a win, the loss is applied even if the player died during the delay.
	/// </summary>
	void delayedLose() {
		GameManager.Instance.loseGame(true);
	}

	void CrashGame() {
		GameManager.Instance.crashGameSecret();
	}

	/// <summary>
	/// Hides the player by setting its alpha to 0. It then turns the object tagged Winpoint into a
	/// small, still figure that no longer grants the win. Finally it spawns scrollPlayer as a child
	/// of the player so the scroll follows every move.
	/// </summary>
	void playerToScroll(Player player) {
		player.setPlayerAlphaValue(0.0f);

		GameObject winPointActive = GameObject.FindGameObjectWithTag("Winpoint");
		if (winPointActive != null) {
			winPointActive.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
			Animator anim = winPointActive.GetComponent<Animator>();
			
			// Instantiate gives this animator its own copy of the controller asset instead of the
			// shared one.
			anim.runtimeAnimatorController = Instantiate(purpleNinjaRunTime);
			anim.SetFloat("speed", 0f);
			winPointActive.GetComponent<WinPoint>().makesPlayerWin = false;
		}

		GameObject newScroll = (GameObject) Instantiate(scrollPlayer, player.transform.position, player.transform.rotation);
		newScroll.transform.parent = player.transform;

	}

	void writeDelayedText() {
		ConsoleManager.Instance.writeToConsole(delayedText, string.Empty);
	}

}
