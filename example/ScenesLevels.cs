using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Layouts of the playable scenes: the levels (all sharing one plain layout), the boss levels and
/// the three lobbies with their doors and workbench; and the ninja.
/// </summary>
public static partial class Scenes
{
	// Geometry shared by the layouts (Unity units; the ninja is 1 unit tall, the ground's top is
	// at y = 0).
	public static readonly Vector3 SpawnPosition = new Vector3(0f, 0.5f, 0f);
	public const float GroundTop = 0f;
	public const float WinPointX = 8f;
	public static readonly Vector3 CollectablePosition = new Vector3(4f, 2.2f, 0f);
	public const float SpikeX = -5f;
	// A level's camera x bounds (its CameraSettingsColliderC at the spawn).
	public const float CameraXMin = -2f;
	public const float CameraXMax = 5f;
	public const float FirstDoorX = 3f;
	public const float DoorSpacing = 3f;
	public const float BossDoorX = 34f;
	public static readonly Vector2 NinjaSize = new Vector2(0.6f, 1f);

	/// <summary>
	/// Lobby door x position for level number 1..10.
	/// </summary>
	public static float DoorX(int number)
	{
		return FirstDoorX + DoorSpacing * (number - 1);
	}

	/// <summary>
	/// Prefabs a playable scene's scripts instantiate (effects, kunai, ghost).
	/// </summary>
	public class LevelPrefabs
	{
		public GameObject waterSplash, waterSplashBlue, lavaSplash, bloodExplosion, bloodHitDirection, bloodHit;
		public GameObject changeNinjaType, ninjaThrowDust, runDust, wallSlideDust, landDust, afterImage, pointLight;
		public GameObject kunai, kunaiHit, explosion;
		public RuntimeAnimatorController purpleNinja, greenNinja, blackNinja;

		public LevelPrefabs()
		{
			waterSplash = EffectPrefab("WaterSplash");
			waterSplashBlue = EffectPrefab("WaterSplashBlue");
			lavaSplash = EffectPrefab("LavaSplash");
			bloodExplosion = EffectPrefab("BloodExplosion");
			bloodHitDirection = EffectPrefab("BloodHitDirection");
			bloodHit = EffectPrefab("BloodHit");
			changeNinjaType = EffectPrefab("ChangeNinjaType");
			ninjaThrowDust = EffectPrefab("NinjaThrowDust");
			runDust = EffectPrefab("RunDust");
			wallSlideDust = EffectPrefab("WallSlideDust");
			landDust = EffectPrefab("LandDust");
			kunaiHit = EffectPrefab("KunaiHit");
			explosion = EffectPrefab("Explosion");

			GameObject image = NewObject("AfterImage");
			Add<SpriteRenderer>(image);
			afterImage = Prefab(image);

			GameObject lightGO = NewObject("PointLight");
			Add<Light>(lightGO);
			pointLight = Prefab(lightGO);

			purpleNinja = AnimController("Ninja/PurpleNinja");
			greenNinja = AnimController("Ninja/GreenNinja");
			blackNinja = AnimController("Ninja/BlackNinja");

			kunai = KunaiPrefab(this);
		}
	}

	/// <summary>
	/// The thrown kunai (Player.throwWeapon): trigger box, body without gravity, ThrowWeaponS,
	/// particles and the three trail children it picks from.
	/// </summary>
	public static GameObject KunaiPrefab(LevelPrefabs p)
	{
		GameObject go = NewObject("Kunai");
		go.tag = "Kunai";
		go.layer = LayerWeapon;
		Add<SpriteRenderer>(go);
		Add<Animator>(go);
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = new Vector2(0.5f, 0.15f);
		box.isTrigger = true;
		Rigidbody2D body = Add<Rigidbody2D>(go);
		body.gravityScale = 0f;
		Add<ParticleSystem>(NewChild(go, "Particles"));
		foreach (string trail in new string[] { "TrailWhite", "TrailGreen", "TrailRed" })
		{
			Add<TrailRenderer>(NewChild(go, trail)).enabled = false;
		}
		ThrowWeaponS weapon = Add<ThrowWeaponS>(go);
		weapon.kunai1 = Art("Weapons/Kunai1", 0.5f, 0.15f);
		weapon.kunai2 = Art("Weapons/Kunai2", 0.5f, 0.15f);
		weapon.kunai3 = Art("Weapons/Kunai3", 0.5f, 0.15f);
		weapon.kunai1AnimC = AnimController("Weapons/Kunai1Spin");
		weapon.kunai2AnimC = AnimController("Weapons/Kunai2Spin");
		weapon.kunai3AnimC = AnimController("Weapons/Kunai3Spin");
		weapon.bullettCollision = p.kunaiHit;
		weapon.explosion = p.explosion;
		return Prefab(go);
	}

	/// <summary>
	/// The replay ghost SpawnManagerLevel puts over the ninja (one per recorded run).
	/// </summary>
	public static GameObject ShadowPlayerPrefab(LevelPrefabs p)
	{
		GameObject go = NewObject("ShadowPlayer");
		Add<SpriteRenderer>(go).sprite = Art("Ninja/Ninja", NinjaSize.x, NinjaSize.y);
		Add<Animator>(go);
		AddSound(go);
		ShadowPlayer ghost = Add<ShadowPlayer>(go);
		ghost.layerMask = (1 << LayerObstacle) | (1 << LayerTrigger) | (1 << LayerEnemy);
		ghost.sawKill = Sound("SFX/SawKill");
		ghost.waterSplash = p.waterSplash;
		ghost.waterSplashBlue = p.waterSplashBlue;
		ghost.lavaSplash = p.lavaSplash;
		ghost.bloodExplosion = p.bloodExplosion;
		ghost.bloodHitDirection = p.bloodHitDirection;
		ghost.bloodHit = p.bloodHit;
		ghost.purpleNinjaAnimController = p.purpleNinja;
		ghost.greenNinjaAnimController = p.greenNinja;
		ghost.blackNinjaAnimController = p.blackNinja;
		return Prefab(go);
	}

	/// <summary>
	/// An AI ninja prefab (what SpawnAIPlayer instantiates): an "AIPlayer"-tagged runner on the
	/// AIPlayer layer with the same collider, body and PlayerController2D as the ninja.
	/// </summary>
	public static GameObject AIPlayerPrefab(LevelPrefabs p)
	{
		GameObject go = NinjaBody(NewObject("AIPlayer"), "AIPlayer", LayerAIPlayer);
		AddSound(go);
		AIPlayerController ai = Add<AIPlayerController>(go);
		ai.bloodExplosion = p.bloodExplosion;
		ai.purpleNinjaAnimController = p.purpleNinja;
		ai.greenNinjaAnimController = p.greenNinja;
		ai.blackNinjaAnimController = p.blackNinja;
		return Prefab(go);
	}

	/// <summary>
	/// What the ninja and an AI runner share: the tag and layer, the box collider, a kinematic body
	/// (so triggers see them), PlayerController2D colliding with the Obstacle layer, sprite, animator.
	/// </summary>
	static GameObject NinjaBody(GameObject go, string tag, int layer)
	{
		go.tag = tag;
		go.layer = layer;
		Add<BoxCollider2D>(go).size = NinjaSize;
		Rigidbody2D body = Add<Rigidbody2D>(go);
		body.isKinematic = true;
		body.gravityScale = 0f;
		Add<PlayerController2D>(go).collisionMask = 1 << LayerObstacle;
		Add<SpriteRenderer>(go).sprite = Art("Ninja/Ninja", NinjaSize.x, NinjaSize.y);
		Add<Animator>(go);
		return go;
	}

	/// <summary>
	/// The ninja: a "Player"-tagged object on the Player layer with its box collider (1 unit
	/// tall), a kinematic body (so triggers see him), PlayerController2D colliding with the
	/// Obstacle layer, and the parts Player uses. Position is the centre of his box.
	/// </summary>
	public static GameObject BuildNinja(Vector3 position, LevelPrefabs p)
	{
		GameObject go = NinjaBody(NewObject("Player", position), "Player", LayerPlayer);
		Add<TrailRenderer>(go).enabled = false;
		AddSound(go);

		NinjaRunDustController dust = Add<NinjaRunDustController>(go);
		dust.runDust = p.runDust;
		dust.wallSlideDust = p.wallSlideDust;
		dust.landDust = p.landDust;

		Add<SprintAfterImageController>(go).afterImage = p.afterImage;

		LightSpriteController lights = Add<LightSpriteController>(go);
		lights.addPointLight = true;
		lights.pointLight = p.pointLight;

		SpecialAbilityManager abilities = Add<SpecialAbilityManager>(go);
		abilities.dashAbilityClip = Sound("SFX/Dash");
		abilities.doubleJumpAbilityClip = Sound("SFX/DoubleJump");
		abilities.dashOffCDClip = Sound("SFX/DashReady");

		Player player = Add<Player>(go);
		player.wallJumpClimb = new Vector2(7.5f, 16f);
		player.wallJumpOff = new Vector2(8.5f, 7f);
		player.wallLeap = new Vector2(18f, 17f);
		player.throwWeapon = p.kunai;
		player.waterSplash = p.waterSplash;
		player.waterSplashBlue = p.waterSplashBlue;
		player.lavaSplash = p.lavaSplash;
		player.bloodExplosion = p.bloodExplosion;
		player.bloodHitDirection = p.bloodHitDirection;
		player.bloodHit = p.bloodHit;
		player.changeNinjaTypeObj = p.changeNinjaType;
		player.ninjaThrowDust = p.ninjaThrowDust;
		player.wallSlideClip = Sound("SFX/WallSlide");
		player.runClip = Sound("SFX/Run");
		player.GreenTrailMaterial = Mat("Trails/Green");
		player.PurpleTrailMaterial = Mat("Trails/Purple");
		player.purpleNinjaAnimController = p.purpleNinja;
		player.greenNinjaAnimController = p.greenNinja;
		player.blackNinjaAnimController = p.blackNinja;

		return Activate(go);
	}

	/// <summary>
	/// Ground (top at y = 0) from xMin to xMax with a wall at each end.
	/// </summary>
	public static void BuildGround(float xMin, float xMax)
	{
		float width = xMax - xMin;
		Block("Ground", new Vector2(xMin + width / 2f, GroundTop - 0.5f), new Vector2(width, 1f));
		Block("LeftWall", new Vector2(xMin - 0.5f, GroundTop + 5f), new Vector2(1f, 12f));
		Block("RightWall", new Vector2(xMax + 0.5f, GroundTop + 5f), new Vector2(1f, 12f));
	}

	/// <summary>
	/// The SpawnPoint-tagged marker SpawnManagerLevel moves the ninja to.
	/// </summary>
	public static GameObject BuildSpawnPoint(Vector3 position)
	{
		GameObject go = NewObject("SpawnPoint", position);
		go.tag = "SpawnPoint";
		Add<SpawnPoint>(go);
		return Activate(go);
	}

	/// <summary>
	/// The managers of a playable scene (level or lobby). Built after the ninja: GameManager finds
	/// him in its Awake.
	/// </summary>
	public static GameManager BuildLevelManagers(GameModeManager.NINJA_TYPE spawnType, bool isLobby, string nextLevel,
		bool isBossLevel, bool sceneHasReplay, bool sceneEndGame, LevelPrefabs p, SignFont font)
	{
		GameObject gmGO = NewObject("GameManager");
		GameManager gm = Add<GameManager>(gmGO);
		gm.isLobbyLevel = isLobby;
		gm.isBossLevel = isBossLevel;
		gm.spawnType = spawnType;
		gm.nextLevel = nextLevel;
		Activate(gmGO);

		GameObject replayGO = NewObject("ReplayManager");
		ReplayManager replay = Add<ReplayManager>(replayGO);
		replay.replayCanvas = ReplayCanvasPrefab();
		replay.sceneHasReplay = sceneHasReplay;
		replay.sceneEndGame = sceneEndGame;
		Activate(replayGO);

		GameObject gradesGO = NewObject("LetterGradeManager");
		LetterGradeManager grades = Add<LetterGradeManager>(gradesGO);
		grades.APlustSprite = Art("UI/GradeAPlus");
		grades.Asprite = Art("UI/GradeA");
		grades.Bsprite = Art("UI/GradeB");
		grades.CSprite = Art("UI/GradeC");
		Activate(gradesGO);

		GameObject spawnGO = NewObject("SpawnManagerLevel");
		SpawnManagerLevel spawner = Add<SpawnManagerLevel>(spawnGO);
		spawner.AttemptCounter = SignPrefab<ConvertTextToSprite>("AttemptCounter", font);
		spawner.shadowPlayer = ShadowPlayerPrefab(p);
		Activate(spawnGO);

		GameObject menuGO = NewObject("GameMenuManager");
		GameMenuManager menu = Add<GameMenuManager>(menuGO);
		menu.gmQuit = GameMenuPrefab();
		menu.mainCanvas = HudCanvasPrefab();
		menu.soundOptionsCanvas = SoundOptionsCanvasPrefab();
		menu.AttackSprite = Art("UI/Attack");
		menu.SprintSprite = Art("UI/Sprint");
		menu.DoubleJumpSprite = Art("UI/DoubleJump");
		menu.DashSprite = Art("UI/Dash");
		Activate(menuGO);

		return gm;
	}

	/// <summary>
	/// A level (all levels share this layout): ground and walls, the spawn point, a spike left of
	/// the spawn, the collectable above the way (a jump takes it), the WinPoint WinPointX units to
	/// the right, a fall killzone below, the camera bounds zone at the spawn, the ninja, the level
	/// managers and the common objects. Level1G (the tutorial) also has a tip zone with its off
	/// zone on the way.
	/// </summary>
	public static void BuildLevel(string sceneName, int world, string nextLevel, bool isBossLevel, PersistantManager.MUSIC_TYPES music)
	{
		BuildCamera(SpawnPosition);
		LevelPrefabs p = new LevelPrefabs();
		SignFont font = MakeSignFont();

		BuildGround(-10f, 20f);
		BuildSpawnPoint(SpawnPosition);

		// Fall killzone under the level.
		GameObject fall = TriggerBox("FallKillzone", new Vector2(5f, -8f), new Vector2(60f, 2f), LayerTrigger, "Killzone");
		Add<KillzoneController>(fall).type = KillzoneController.KILLZONE_TYPE.FALL;
		Activate(fall);

		GameObject spike = TriggerBox("Spike", new Vector2(SpikeX, GroundTop + 0.25f), new Vector2(1f, 0.5f));
		Add<SpriteRenderer>(spike).sprite = Art("Hazards/Spike", 1f, 0.5f);
		Add<SpikeController>(spike).bloodSprite = Art("Hazards/SpikeBlood", 1f, 0.5f);
		Activate(spike);

		GameObject collectable = TriggerBox("Collectable", CollectablePosition, new Vector2(0.6f, 0.6f), LayerCollectable);
		Add<SpriteRenderer>(collectable).sprite = Art("Collectables/Collectable", 0.6f, 0.6f);
		Add<ActivateeController>(collectable);
		Add<CollectableController>(collectable).deathEffect = EffectPrefab("CollectableTaken");
		Activate(collectable);

		GameObject win = TriggerBox("WinPoint", new Vector2(WinPointX, GroundTop + 1f), new Vector2(1f, 2f), LayerTrigger, "Winpoint");
		Add<SpriteRenderer>(win).sprite = Art("Level/WinPoint", 1f, 2f);
		Add<Animator>(win);
		AddSound(win);
		Add<WinPoint>(win).winClip = Sound("SFX/Win");
		Activate(win);

		// Camera bounds, set as the ninja spawns in this zone: x from CameraXMin to CameraXMax
		// (the other camera settings stay as they are).
		GameObject camZone = TriggerBox("CameraBounds", new Vector2(SpawnPosition.x, GroundTop + 1f), new Vector2(2f, 2f));
		CameraSettingsColliderC camSettings = Add<CameraSettingsColliderC>(camZone);
		camSettings.xCamAdjustMinMax = new Vector2(CameraXMin, CameraXMax);
		camSettings.newOrthographicSize = 7f;
		Activate(camZone);

		if (sceneName == "Level1G")
		{
			BuildTutorialZone("TutorialRun", 2f, 3f, "Run with the Horizontal axis, jump with Jump.", "Wall jump by jumping while sliding down a wall.");
		}

		BuildNinja(SpawnPosition, p);

		bool endGame = sceneName == BossLevels[2];
		BuildLevelManagers(WorldNinja(world), false, nextLevel, isBossLevel, true, endGame, p, font);

		BuildCommon(music);
	}

	/// <summary>
	/// SecretEndScene (after Pong): a room with the black ninja and the secret chest. Its
	/// SecretEndGameController2 writes its console lines; kunai hits on the chest (SecretChestController)
	/// print lines at 9 and 14 hits and opening it its own; left alone (fewer than 9 hits by the
	/// fourth line) the chest goes and the ending fades to the credits.
	/// </summary>
	public static void BuildSecretEndScene()
	{
		BuildCamera(SpawnPosition);
		LevelPrefabs p = new LevelPrefabs();
		SignFont font = MakeSignFont();

		BuildGround(-10f, 20f);
		BuildSpawnPoint(SpawnPosition);

		GameObject chestGO = NewObject("SecretChest", new Vector3(6f, GroundTop + 0.5f, 0f));
		chestGO.tag = "Chest";
		Add<BoxCollider2D>(chestGO).size = new Vector2(1f, 1f);
		Add<SpriteRenderer>(chestGO).sprite = Art("Secret/Chest", 1f, 1f);
		Add<Animator>(chestGO);
		AddSound(chestGO);
		SecretChestController chest = Add<SecretChestController>(chestGO);
		chest.woodHit = Sound("SFX/WoodHit");
		chest.breakOpenClip = Sound("SFX/ChestOpen");
		chest.hitCountBeforeOpen = 15;
		Activate(chestGO);

		BuildNinja(SpawnPosition, p);
		BuildLevelManagers(GameModeManager.NINJA_TYPE.BLACK_NINJA, false, CreditsMenu, false, false, false, p, font);

		GameObject endCanvas = UICanvas("EndGameCanvas");
		UIText(endCanvas, "EndGameText", "Thanks for playing.");
		Prefab(endCanvas);

		GameObject ending = NewObject("SecretEndGame");
		Add<ActivateeController>(ending).active = true;
		SecretWriteToConsoleIntervals lines = Add<SecretWriteToConsoleIntervals>(ending);
		lines.stringsToWrite = new string[] {
			"So this is what is left at the end.",
			"See that chest? Please don't touch it.",
			"Really. Leave it alone.",
			"Time is up.",
		};
		lines.Actionlabels = new string[] { "", "", "", "ending (if the chest took fewer than 9 hits)" };
		// Long enough for the 9 kunai hits (one throw every 2.3 s) before the fourth line.
		lines.durationsToWait = new float[] { 2f, 6f, 10f, 20f };
		SecretEndGameController2 end = Add<SecretEndGameController2>(ending);
		end.chest = chest;
		end.EndGameCanvas = endCanvas.GetComponent<Canvas>();
		end.firstText = "Stop hitting the chest!";
		end.secondText = "I said STOP!";
		end.openText1 = "Great. You opened it.";
		end.openText2 = "I hope you are happy now.";
		Activate(ending);

		BuildCommon(PersistantManager.MUSIC_TYPES.BOSS3);
	}

	/// <summary>
	/// A tutorial tip zone at x (2 units tall, on the ground) whose child off zone lies offDistance
	/// further right.
	/// </summary>
	public static TutorialColliderController BuildTutorialZone(string name, float x, float offDistance, string line1, string line2 = "")
	{
		GameObject go = TriggerBox(name, new Vector2(x, GroundTop + 1f), new Vector2(1f, 2f));
		TutorialColliderController tip = Add<TutorialColliderController>(go);
		tip.stringValue = line1;
		tip.stringValue2 = line2;
		tip.stringValue3 = string.Empty;
		tip.displayLength = 3f;
		tip.disableOtherTutorialColliders = new TutorialColliderController[0];
		tip.textColor = GameMenuManager.Colors.WHITE;

		GameObject off = NewChild(go, name + "Off", new Vector3(offDistance, 0f, 0f));
		BoxCollider2D box = Add<BoxCollider2D>(off);
		box.size = new Vector2(1f, 2f);
		box.isTrigger = true;
		Add<TutorialOffCollider>(off).turnOffTutorialCollider = tip;

		Activate(go);
		return tip;
	}

	/// <summary>
	/// A world's lobby: the spawn at x = 0, a door per level of the world every DoorSpacing units
	/// to the right ("Door_Level1G"...), the boss door ("Door_Boss") after them, and the
	/// workbench canvas (hidden until its WorkbenchButton is clicked).
	/// </summary>
	public static void BuildLobby(int world)
	{
		BuildCamera(SpawnPosition);
		LevelPrefabs p = new LevelPrefabs();
		SignFont font = MakeSignFont();

		BuildGround(-12f, BossDoorX + 4f);
		BuildSpawnPoint(SpawnPosition);

		GameObject numberSign = SignPrefab<ConvertTextToSprite>("LevelNumberText", font);
		GameObject nameSign = SignPrefab<ConvertTextToSprite>("LevelNameText", font);
		GameObject timeSign = SignPrefab<TimeForLevel>("TimeForLevel", font);
		GameObject gradeSign = SignPrefab<TimeForLevel>("GradeForLevel", font);
		GameObject doorTop = DoorTopPrefab(false);
		GameObject bossDoorTop = DoorTopPrefab(true);

		for (int i = 1; i <= 10; i++)
		{
			string level = LevelName(world, i);
			BuildDoor("Door_" + level, DoorX(i), level, string.Empty, false, numberSign, nameSign, timeSign, gradeSign, doorTop, bossDoorTop);
		}
		BuildDoor("Door_Boss", BossDoorX, BossLevels[world], BossTitles[world], true, numberSign, nameSign, timeSign, gradeSign, doorTop, bossDoorTop);

		BuildNinja(SpawnPosition, p);
		BuildLevelManagers(WorldNinja(world), true, string.Empty, false, false, false, p, font);

		// After GameMenuManager, so the Cancel press that closes the bench is not also taken as
		// opening the pause menu (GameMenuManager updates first and still sees the bench open).
		BuildWorkbench();

		BuildCommon(world == 0 ? PersistantManager.MUSIC_TYPES.LOBBY : PersistantManager.MUSIC_TYPES.LOBBY2);
	}

	/// <summary>
	/// The part above a door showing whether its level is beaten (DoorTopController or
	/// DoorTopBossController), with its DCollectable icon and spot light.
	/// </summary>
	public static GameObject DoorTopPrefab(bool boss)
	{
		GameObject go = NewObject(boss ? "BossDoorTop" : "DoorTop");
		Add<SpriteRenderer>(go);
		Add<SpriteRenderer>(NewChild(go, "DCollectable", new Vector3(0.5f, 0f, 0f))).sprite = Art("Lobby/DoorCollectable");
		Add<Light>(NewChild(go, "SpotLight", new Vector3(0f, 0f, -1f)));
		if (boss)
		{
			DoorTopBossController top = Add<DoorTopBossController>(go);
			top.BossInactiveSprite = Art("Lobby/BossDoorInactive");
			top.BossUnbeatenSprite = Art("Lobby/BossDoorUnbeaten");
			top.BossBeatenSprite = Art("Lobby/BossDoorBeaten");
		}
		else
		{
			DoorTopController top = Add<DoorTopController>(go);
			top.LevelCompletedSprite = Art("Lobby/DoorCompleted");
			top.LevelNotCompletedSprite = Art("Lobby/DoorNotCompleted");
		}
		return Prefab(go);
	}

	/// <summary>
	/// A lobby door (DoorController) standing on the ground at x: a 2 unit tall box the ninja
	/// walks through; its rays find him on the Player layer.
	/// </summary>
	public static GameObject BuildDoor(string name, float x, string levelToLoad, string bossLevelToLoad, bool isBossDoor,
		GameObject numberSign, GameObject nameSign, GameObject timeSign, GameObject gradeSign, GameObject doorTop, GameObject bossDoorTop)
	{
		GameObject go = NewObject(name, new Vector3(x, GroundTop + 1f, 0f));
		Add<BoxCollider2D>(go).size = new Vector2(1.2f, 2f);
		Add<SpriteRenderer>(go).sprite = Art("Lobby/Door", 1.2f, 2f);
		Add<Animator>(go);
		AddSound(go);
		DoorController door = Add<DoorController>(go);
		door.LevelToLoad = levelToLoad;
		door.BossLevelToLoad = bossLevelToLoad;
		door.isBossDoor = isBossDoor;
		door.playerMask = 1 << LayerPlayer;
		door.doorCloseOpenClip = Sound("SFX/DoorOpen");
		door.LevelNumberText = numberSign;
		door.LevelNameText = nameSign;
		door.TimeForLevel = timeSign;
		door.GradeForLevel = gradeSign;
		door.normalDoorTop = doorTop;
		door.bossDorTop = bossDoorTop;
		door.doorTopOffset = 1.3f;
		door.bossdoorTopOffset = 1.3f;
		door.GradeForLevelOffset = 1.8f;
		door.TimeForLevelOffset = 2.3f;
		door.LevelNameOffset = 2.8f;
		return Activate(go);
	}

	/// <summary>
	/// The workbench screen (WorkbenchCanvasManager) with its knife buttons, the collectable
	/// points text, the Yes/No and OK dialogs it instantiates, and the WorkbenchButton that opens
	/// it. Its labels are blank until it is first shown.
	/// </summary>
	public static WorkbenchCanvasManager BuildWorkbench()
	{
		GameObject unlockMenu = GameMenuPrefab().gameObject;
		GameObject popup = GamePopUpPrefab().gameObject;

		GameObject canvas = UICanvas("WorkbenchCanvas");
		canvas.GetComponent<Canvas>().sortingOrder = 18;
		Image panel = UIImage(canvas, "Panel");
		UIText(panel.gameObject, "CollectableText", "", new Vector3(0f, 120f, 0f));
		UIButton(panel.gameObject, "Knife1Button", "", new Vector3(0f, 60f, 0f));
		UIButton(panel.gameObject, "Knife2Button", "", new Vector3(0f, 20f, 0f));
		UIButton(panel.gameObject, "Knife3Button", "", new Vector3(0f, -20f, 0f));
		UIButton(panel.gameObject, "KnifeSpin", "", new Vector3(0f, -60f, 0f));
		UIImage(canvas, "PanelExplinations", new Vector3(250f, 0f, 0f));
		WorkbenchCanvasManager bench = Add<WorkbenchCanvasManager>(canvas);
		bench.gameMenu = unlockMenu;
		bench.okPopup = popup;
		// The lobby's button that opens the bench: its onClick is the scene's wiring.
		UIButton(canvas, "WorkbenchButton", "Workbench", new Vector3(-300f, 200f, 0f)).onClick.AddListener(() => bench.setWorkBenchCanvasVisible(true));
		Activate(canvas);
		return bench;
	}
}
