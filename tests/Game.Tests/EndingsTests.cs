/*
 * Builds the scripted endings by hand on a fresh run and plays them through. Each test calls
 * NewRun first, then uses the static builders below to put spawners, an end collider, the
 * helicopter boss, lasers and turrets together from Scenes helpers, mostly setting their fields
 * before Scenes.Activate. It then drives the ninja through Input axes and buttons, steps the
 * engine with Engine.Step or StepUntil, and checks console lines, objects counted or found by
 * name, the active scene and the saved level data. Each test ends by asserting that the engine
 * recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scripted secret endings (the final room, the chest, the end collider) and the
/// helicopter's secret ending.
/// </summary>
public class EndingsTests : SecretSceneTests
{
	// An AI ninja spawner (SpawnAIPlayer) at x on the ground, running to the given local points.
	static SpawnAIPlayer AISpawner(string name, float x, bool on, params Vector3[] wayPoints)
	{
		// The spawner stands at the height the ninja spawns at, so its way points are offsets
		// along the ground from x.
		GameObject go = Scenes.NewObject(name, new Vector3(x, Scenes.SpawnPosition.y, 0f));
		Scenes.Add<SpriteRenderer>(go);
		// When on is false, the spawner's activatee starts inactive, as for the helicopter's
		// winner; the final room's spawners start active.
		Scenes.Add<ActivateeController>(go).active = on;
		SpawnAIPlayer spawner = Scenes.Add<SpawnAIPlayer>(go);
		// Each spawner gets its own AI player prefab, built from a new LevelPrefabs.
		spawner.AIPlayerObj = Scenes.AIPlayerPrefab(new Scenes.LevelPrefabs());
		spawner.wayPoints = wayPoints;
		// Activate hands back the GameObject, so the component is fetched from it again.
		return Scenes.Activate(go).GetComponent<SpawnAIPlayer>();
	}

	// The end collider (EndGameCollider) 2 units tall at x, waiting for an AI ninja.
	static EndGameCollider EndCollider(float x)
	{
		// Centred at (x, 1) with size (1, 2), the box spans x-0.5 to x+0.5 and y 0 to 2. For x =
		// 12 that is 11.5 to 12.5, which is why the helicopter test waits for the winner to pass x
		// 12.5.
		GameObject go = Scenes.TriggerBox("EndGameCollider", new Vector2(x, 1f), new Vector2(1f, 2f));
		EndGameCollider end = Scenes.Add<EndGameCollider>(go);
		// Tests detect the credits by finding "EndGameCanvas(Clone)", the instance made from this
		// canvas prefab.
		end.EndGameCanvas = Scenes.Prefab(Scenes.UICanvas("EndGameCanvas")).GetComponent<Canvas>();
		// Both lists share one empty array; a test that needs them assigns new arrays after the
		// collider is built.
		end.activateesToSetEnabled = end.activateesToSetDisabled = new ActivateeController[0];
		Scenes.Activate(go);
		return end;
	}

	/// <summary>
	/// Adds a named child with a SpriteRenderer; the helicopter's gun, mount, engine and smoke
	/// parts are all made this way.
	/// </summary>
	static GameObject Part(GameObject parent, string name)
	{
		GameObject go = Scenes.NewChild(parent, name);
		Scenes.Add<SpriteRenderer>(go);
		return go;
	}

	// The helicopter boss at (x, 5) with the parts it looks up; it flies into a BOSS_DEATH zone.
	static void Helicopter(float x, SecretColliderController secretZone, SecretWriteToConsoleIntervals script, SpawnAIPlayer winner, EndGameCollider end)
	{
		GameObject root = Scenes.NewObject("EnemyHelicopterBoss", new Vector3(x, 5f, 0f));
		// The root is put on the boss layer before its controller is added and the object
		// activated.
		root.layer = Scenes.LayerBoss;
		Scenes.Add<ActivateeController>(root).active = true;
		Scenes.AddSound(root);
		Scenes.Add<Rigidbody2D>(root).isKinematic = true;
		GameObject heli = Part(root, "EnemyHelicopter");
		Scenes.Add<Animator>(heli);
		// Each of the two guns gets its own Nozzle child and gun controller.
		foreach (string gun in new[] { "Gun1", "Gun2" })
		{
			GameObject g = Part(heli, gun);
			Scenes.NewChild(g, "Nozzle");
			Scenes.Add<HelicopterGunController>(g);
		}
		foreach (string part in new[] { "Helibomb", "GunMount1", "GunMount2", "Head", "SmokePoint1", "SmokePoint2" })
		{
			Part(heli, part);
		}
		GameObject engine = Part(heli, "Engine");
		Scenes.Add<HelicopterEngineController>(engine);
		GameObject flame = Part(engine, "Flame");
		Scenes.Add<Animator>(flame);
		Scenes.Add<FlameController>(flame);
		// The collision child is a 2 by 1 trigger, and it is the part that can overlap the death
		// zone built below.
		GameObject collision = Scenes.NewChild(root, "HelicopterCollision");
		BoxCollider2D box = Scenes.Add<BoxCollider2D>(collision);
		box.size = new Vector2(2f, 1f);
		box.isTrigger = true;
		Scenes.Add<HelicopterCollisionController>(collision);

		EnemyHelicopterController c = Scenes.Add<EnemyHelicopterController>(root);
		c.winPlayerAISpawner = winner.gameObject;
		c.winActivateesControllers = new ActivateeController[0];
		c.endGameCollider = end;
		c.secretAlternateEndingCollider = secretZone;
		c.secretWriteToConsole = script;
		c.bloodExplosion = Scenes.EffectPrefab("BloodExplosion");
		c.smokeTrail = Scenes.EffectPrefab("SmokeTrail");
		// The controller waits 0.5 s before moving and 1 s before switching the win controllers;
		// there is one path from local (0,0) to (2,0) at speed 4, with no wait or easing.
		c.InitializeTimeToWait = 0.5f;
		c.activateWinControllersDelay = 1f;
		c.localWaypoints = new[] { Vector3.zero, new Vector3(2f, 0f, 0f) };
		c.speeds = new[] { 4f };
		c.waitTimes = c.easeAmounts = new[] { 0f };
		Scenes.Activate(root);

		// The death zone sits at (x+3, 5) and spans x+2.5 to x+3.5. For x = 3 that is 5.5 to 6.5,
		// just past the 2 units of the helicopter's way points.
		GameObject death = Scenes.TriggerBox("BossDeathZone", new Vector2(x + 3f, 5f), new Vector2(1f, 2f), Scenes.LayerTrigger, "BossTransitionCollider");
		Scenes.Add<BossTransitionController>(death).triggerType = BossTransitionController.TRIGGER_TYPE.BOSS_DEATH;
		Scenes.Activate(death);
	}

	[Fact]
	public void HelicopterSecretEndingPlaysItsLinesAndLoadsPong()
	{
		// Once with the secret ending zone walked into, once with the ninja killed by a secret.
		foreach (bool killed in new[] { false, true })
		{
			// NewRun at the top of each pass resets statics and the scene, so the two passes do
			// not share state.
			NewRun("LevelBOSSG");
			// The alternate ending zone is to the right of the spawn at x 2, and the killer zone
			// to the left at x -2.
			SecretColliderController alternate = Zone("AlternateEndingZone", 2f);
			SecretColliderController killer = Zone("KillerZone", -2f);
			killer.killPlayer = true;
			Scenes.Activate(alternate.gameObject);
			Scenes.Activate(killer.gameObject);
			SecretWriteToConsoleIntervals script = ConsoleScript("HeliSecretScript", false, 1f, "Whoa, you broke it.", "Time for something else.");
			Scenes.Activate(script.gameObject);
			// The winner is switched off and runs to local (5,0,0), from x 9 to 14, past the end
			// collider's far edge at 12.5.
			SpawnAIPlayer winner = AISpawner("WinnerSpawner", 9f, false, new Vector3(5f, 0f, 0f));
			Helicopter(3f, alternate, script, winner, EndCollider(12f));

			// killed sends the ninja left into the killer zone; otherwise he goes right into the
			// alternate zone.
			Input.SetAxis("Horizontal", killed ? -1f : 1f);
			Engine.Step(20);
			Input.SetAxis("Horizontal", 0f);
			// Walking right triggers the alternate zone, so it reads false; walking left leaves it
			// untriggered, so it reads true.
			Assert.Equal(killed, alternate.notTriggeredAndEnabled());
			Assert.Equal(killed, !Ninja().IsAlive());
			// Index 1 is the second line printed, so the first one must already be at index 0.
			StepUntil(() => Console()[1] == "Time for something else.", 900);
			Assert.Equal("Whoa, you broke it.", Console()[0]);

			// The winning AI ninja runs through the end collider, switched off on this path.
			StepUntil(() => winner.getAIPlayer().transform.position.x > 12.5f, 120);
			// credits is ORed in on every frame, so a canvas that showed even briefly before Pong
			// loaded would still fail the test.
			bool credits = false;
			StepUntil(() =>
			{
				credits |= GameObject.Find("EndGameCanvas(Clone)") != null;
				return Scene == Scenes.Pong;
			}, 400);
			Assert.False(credits);
			Assert.Empty(Engine.Exceptions);
		}
	}

	// A laser (LaserController, switched by its activatee) above x, firing down.
	static ActivateeController Laser(float x)
	{
		GameObject hit = Scenes.NewObject("LazerHit");
		Scenes.AddSound(hit);
		Scenes.Add<ParticleSystem>(Scenes.NewChild(hit, "Particles"));
		Scenes.Add<LazerHitController>(hit);

		GameObject go = Scenes.NewObject("Laser", new Vector3(x, 4f, 0f));
		go.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
		Scenes.Add<ActivateeController>(go);
		Scenes.AddSound(go);
		LaserController laser = Scenes.Add<LaserController>(go);
		laser.alwaysOn = true;
		laser.layerMask = (1 << Scenes.LayerObstacle) | (1 << Scenes.LayerAIPlayer);
		laser.killMask = 1 << Scenes.LayerPlayer;
		laser.lazerHitEmitter = Scenes.Prefab(hit);
		return Scenes.Activate(go).GetComponent<ActivateeController>();
	}

	// A turret (TurretController) at x, firing straight up once switched on.
	static void Turret(Transform parent, float x, GameObject bullet)
	{
		GameObject go = Scenes.NewObject("Turret", new Vector3(x, 6f, 0f), parent);
		go.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		Scenes.Add<Animator>(go);
		Scenes.AddSound(go);
		Scenes.Add<ActivateeController>(go);
		Scenes.NewChild(go, "Nozzle", new Vector3(0.5f, 0f, 0f));
		TurretController turret = Scenes.Add<TurretController>(go);
		turret.bulletToShoot = bullet;
		turret.barrelFlash = Scenes.EffectPrefab("BarrelFlash");
		Scenes.Activate(go);
	}

	[Fact]
	public void FinalRoomFollowsTheConsoleLines()
	{
		NewRun("LevelBOSSB");
		SecretWriteToConsoleIntervals script = ConsoleScript("FinalRoom", true, 0.5f, Enumerable.Range(0, 17).Select(i => "Line " + i).ToArray());
		GameObject door = Scenes.Block("EndGameDoor", new Vector2(4f, 1.5f), new Vector2(1f, 3f));
		// The door is kept inactive until its Animator and EndGameDoor are on, then activated.
		door.SetActive(false);
		Scenes.Add<Animator>(door);
		Scenes.Add<EndGameDoor>(door);
		Scenes.Activate(door);
		// The collectable at the origin is only a template; the controller gets a prefab of it and
		// spawns it at (6, 0.5).
		GameObject collectable = Scenes.TriggerBox("SecretCollectable", Vector2.zero, new Vector2(0.6f, 0.6f), Scenes.LayerCollectable);
		Scenes.Add<SpriteRenderer>(collectable);
		Scenes.Add<ActivateeController>(collectable);
		Scenes.Add<CollectableController>(collectable).deathEffect = Scenes.EffectPrefab("CollectableTaken");
		GameObject bullet = Scenes.NewObject("Bullet");
		// With no gravity the bullet flies straight. The first turret gets a prefab of it and the
		// second gets the scene object itself.
		Scenes.Add<Rigidbody2D>(bullet).gravityScale = 0f;
		GameObject turrets = Scenes.NewObject("Turrets");
		Turret(turrets.transform, 2f, Scenes.Prefab(bullet));
		Turret(turrets.transform, 4f, bullet);

		SecretEndGameController c = Scenes.Add<SecretEndGameController>(script.gameObject);
		c.endGameDoor = door.GetComponent<EndGameDoor>();
		c.collectable = Scenes.Prefab(collectable);
		c.collectableSpawnLocation = new Vector3(6f, 0.5f, 0f);
		c.ninjaChangeController = Scenes.Prefab(NinjaChangePad(0f, GameModeManager.NINJA_TYPE.GREEN_NINJA));
		c.blackNinjaSpawner = AISpawner("BlackNinjaSpawner", 12f, true);
		c.purpleNinjaSpawner = AISpawner("PurpleNinjaSpawner", 15f, true);
		c.AmbientAfterDoorClose = Activatee("Ambient", false);
		// The lasers point down from y 4 at x 12 and 15, the same x as the black and purple
		// spawners.
		c.lazerActivatees = new[] { Laser(12f), Laser(15f) };
		c.woodBox1 = Scenes.Block("WoodBox", new Vector2(10f, 0.5f), Vector2.one);
		c.woodBox2 = Scenes.Block("WoodBox", new Vector2(17f, 0.5f), Vector2.one);
		c.enemySpawner1 = Activatee("EnemySpawner1", false);
		c.enemySpawner2 = Activatee("EnemySpawner2", false);
		c.Turrets = Scenes.Activate(turrets);
		Scenes.Activate(script.gameObject);

		// Line 2 opens the door, line 4 brings the collectable and waits for the ninja to take it;
		// then the door shuts behind him.
		StepUntil(() => Count("SecretCollectable(Clone)") == 1, 300);
		// The door's collider is already off by the time the collectable has spawned.
		Assert.False(door.GetComponent<BoxCollider2D>().enabled);
		Engine.Step(60);
		Assert.Equal("Line 4", Console()[0]);
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Count("SecretCollectable(Clone)") == 0, 120);
		Input.SetAxis("Horizontal", 0f);
		// One step after the collectable is taken lets the door close and the ambient activatee
		// switch on.
		Engine.Step();
		Assert.True(door.GetComponent<BoxCollider2D>().enabled);
		Assert.True(c.AmbientAfterDoorClose.isActive());

		// Line 8: the door goes, the lasers kill the AI ninjas and a pad of each one's type is left.
		StepUntil(() => Count("NinjaChangePad(Clone)") == 2, 300);
		// This uses Unity's overloaded ==, which is true once the door object has been destroyed.
		Assert.True(door == null);
		// Sorted by x, the pad from the black ninja at 12 comes before the one from the purple
		// ninja at 15.
		Assert.Equal(new[] { GameModeManager.NINJA_TYPE.BLACK_NINJA, GameModeManager.NINJA_TYPE.PURPLE_NINJA },
			Object.FindObjectsOfType<NinjaChangeController>().OrderBy(n => n.transform.position.x).Select(n => n.typeToChangeTo));

		// Lines 10 to 16: boxes and lasers go, the enemy spawners start, then the turrets fire.
		Assert.Equal(0, Count("Bullet(Clone)"));
		StepUntil(() => Count("Bullet(Clone)") > 0, 600);
		// This counts by name, so every WoodBox and every Laser must be gone, not just disabled.
		Assert.Equal(0, Count("WoodBox") + Count("Laser"));
		Assert.True(c.enemySpawner1.isActive() && c.enemySpawner2.isActive());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ChestHitsAndOpeningPrintTheirLines()
	{
		NewRun(Scenes.SecretEndScene);
		SecretChestController chest = GameObject.Find("SecretChest").GetComponent<SecretChestController>();
		Engine.Step(30);
		// Kunai after kunai at the chest: the 10th hit, the 15th and the 16th (it opens) say something.
		foreach (var (hits, line) in new[] { (10, "Stop hitting the chest!"), (15, "I said STOP!"), (16, "I hope you are happy now.") })
		{
			StepUntil(() =>
			{
				// Fire alternates on and off each frame, giving a fresh press every two frames
				// instead of one held button.
				Input.SetButton("Weapon", Engine.FrameCount % 2 == 0);
				return chest.getHitCount() == hits;
			}, 1200);
			Input.SetButton("Weapon", false);
			// Only the 16th hit opens the chest; at 10 and 15 it is still shut.
			Assert.Equal(hits == 16, chest.opened);
			// The line may appear some frames after the hit, so it is waited for.
			StepUntil(() => Console().Contains(line), 400);
		}
		Assert.Contains("Great. You opened it.", Console());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LeftAloneTheChestGoesAndTheEndingFadesToTheCredits()
	{
		NewRun(Scenes.SecretEndScene);
		StepUntil(() => Console().Contains("Ok chest gone... Thanks for listening for once."), 2400);
		Assert.Null(GameObject.Find("SecretChest"));
		StepUntil(() => GameObject.Find("EndGameCanvas(Clone)") != null, 700);
		Assert.Contains("I'm glad this ended well.", Console());
		StepUntil(() => Scene == Scenes.CreditsMenu, 600);
		// The secret ending stores "1337.00" as the LevelBOSSB time.
		Assert.Equal("1337.00", SavedLevel("LevelBOSSB").timeCompleted);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AIPlayerAtTheEndColliderFadesToTheCredits()
	{
		NewRun("LevelBOSSB");
		// This is set after NewRun, because NewRun's static reset would otherwise clear it.
		GameModeManager.SHOW_REPLAY = false;
		EndGameCollider end = EndCollider(6f);
		ActivateeController on = Activatee("FriendsFreed", false);
		ActivateeController off = Activatee("BossMusic", true);
		end.activateesToSetEnabled = new[] { on };
		end.activateesToSetDisabled = new[] { off };
		// The friend runs from x 2 to local 6, that is x 8, crossing the end collider that spans
		// 5.5 to 6.5.
		AISpawner("FriendSpawner", 2f, true, new Vector3(6f, 0f, 0f));

		StepUntil(() => on.isActive(), 120);
		// The same collider hit that enabled one activatee disabled the other.
		Assert.False(off.isActive());
		StepUntil(() => GameObject.Find("EndGameCanvas(Clone)") != null, 240);
		StepUntil(() => Scene == Scenes.CreditsMenu, 600);
		Assert.True(SavedLevel("LevelBOSSB").levelCompleted());
		Assert.Empty(Engine.Exceptions);
	}
}
