/*
 * Builds each boss encounter by hand inside a level from StartLevel, then steps the engine and
 * checks what the bosses do through what they leave behind (bullets, rockets, grenades, the
 * jetpack boss), through animator parameters and positions, and through level state. BossZone
 * places trigger boxes whose BossTransitionController type tells the boss what to do next.
 * Helicopter and Mech assemble the bosses from Piece children, and PartPrefabs supplies the
 * projectile and effect prefabs they fire. BossZone activates each zone before returning it, so
 * any intValues, floatValues or triggerCompletedAction a test sets afterwards replaces the
 * defaults on an already active zone. Every test ends by checking that the engine recorded no
 * exceptions.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The bosses built into the Level1G layout and steered by BossTransitionController zones:
/// the helicopter with its guns, and the mech that ends in the jetpack boss.
/// </summary>
public class BossTests : GameTest
{
	/// <summary>
	/// The helicopter starts at x = -6 and flies 20 units right, ending at x = 14. The shooting
	/// zone at x = -2 and the death zone at x = 8 both sit at its height of 5, so it meets them in
	/// that order.
	/// </summary>
	[Fact]
	public void HelicopterFliesItsPathFiresWhenAZoneSaysAndItsDeathBringsTheEnding()
	{
		Player ninja = StartLevel();
		EndGameCollider end = Scenes.Add<EndGameCollider>(Scenes.TriggerBox("EndGameCollider", new Vector2(14f, 1f), new Vector2(1f, 2f)));
		// The end collider starts disabled. The closing notTriggeredAndEnabled check therefore
		// passes only if something during the ending enabled it; the helicopter holds it as
		// endGameCollider.
		end.isEnabled = false;
		Scenes.Activate(end.gameObject);
		// This spawner becomes the helicopter's winPlayerAISpawner. The later wait for an
		// AIPlayer-tagged object is how the test sees the ending's runner appear.
		GameObject runner = Scenes.NewObject("AIPlayerSpawner", new Vector3(1f, 0.5f, 0f));
		Scenes.Add<SpriteRenderer>(runner);
		Scenes.Add<ActivateeController>(runner);
		Scenes.Add<SpawnAIPlayer>(runner).AIPlayerObj = Scenes.AIPlayerPrefab(new Scenes.LevelPrefabs());
		runner.GetComponent<SpawnAIPlayer>().wayPoints = new Vector3[] { new Vector3(13f, 0f, 0f) };
		Scenes.Activate(runner);
		EnemyHelicopterController heli = Helicopter(new Vector2(-6f, 5f), new PartPrefabs(), runner, end);
		BossZone(new Vector2(-2f, 5f), BossTransitionController.TRIGGER_TYPE.TRIGGER_HELI_SHOOT_GUNS);
		BossZone(new Vector2(8f, 5f), BossTransitionController.TRIGGER_TYPE.BOSS_DEATH);

		// It waits, then flies right; its guns stay quiet until it reaches the shooting zone.
		Engine.Step(30);
		Assert.Null(UnityEngine.Object.FindObjectOfType<BulletS>());
		StepUntil(() => UnityEngine.Object.FindObjectOfType<BulletS>() != null, 300);
		// The first bullet may only turn up after the helicopter has moved more than a unit from
		// its start at -6.
		Assert.True(heli.transform.position.x > -5f);

		// The death zone brings it down, then the ending's AI runner comes out.
		Animator body = heli.transform.Find("EnemyHelicopter").GetComponent<Animator>();
		// The test takes state 1 on the body's animator as the crash. The height at that moment is
		// the baseline for the fall check below.
		StepUntil(() => body.GetInteger("state") == 1, 300);
		float crashY = heli.transform.position.y;
		StepUntil(() => GameObject.FindWithTag("AIPlayer") != null, 400);
		Assert.True(heli.transform.position.y < crashY - 0.5f);
		Assert.True(end.notTriggeredAndEnabled());
		Assert.True(ninja.inCinematicMode);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MechSlidesFiresAMissileAndItsJetpackBossCompletesTheLevel()
	{
		Player ninja = StartLevel();
		MechControllerSMB mech = Mech(new Vector2(10f, 1f), new PartPrefabs());
		// The mech starts at x = 10 with zones to its right at 11.5, 14 and 17, so while moving
		// right it slides, fires and then spawns the jetpack boss, in that order.
		BossZone(new Vector2(11.5f, 1f), BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SLIDING);
		// This single-entry array replaces the three-entry default that BossZone set.
		BossZone(new Vector2(14f, 1f), BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SHOOT_MISSLE).intValues = new int[] { 1 };
		BossZone(new Vector2(17f, 1f), BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SPAWN_JETPACK);

		bool slid = false, fired = false;
		Animator anim = mech.GetComponent<Animator>();
		// The flags are ORed on every evaluation of the condition, so a slide or a rocket that is
		// already over by the time the jetpack boss exists still counts.
		StepUntil(() =>
		{
			slid |= anim.GetBool("isSliding");
			fired |= UnityEngine.Object.FindObjectOfType<RocketController>() != null;
			return UnityEngine.Object.FindObjectOfType<MechbossJetpackC>() != null;
		}, 600);
		Assert.True(slid && fired);

		// The jetpack boss flies its waypoints; the last one completes the level.
		StepUntil(() => GameManager.Instance.levelCompleted, 300);
		// Any value but "--.--" shows that a completion time was recorded for Level1G.
		Assert.NotEqual("--.--", GameSavedManager.Instance.getLevelInfo("Level1G").timeCompleted);
		Assert.True(ninja.IsAlive());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TurnedMechFiresAtTheNinjaAhead()
	{
		Player ninja = StartLevel();
		PartPrefabs fx = new PartPrefabs();
		MechControllerSMB mech = Mech(new Vector2(9f, 1f), fx);
		// Mech sets only the missile prefab, so the grenade has to be given here.
		mech.grenade = fx.grenade;
		// This zone lies two units right of the mech's start, and its completion action turns the
		// mech around. The grenade zone at x = 6 is then ahead of it on the way back left.
		BossZone(new Vector2(11f, 1f), BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_SLIDING_FINISH).triggerCompletedAction = BossTransitionController.TRIGGER_COMPLETE_ACTION.MECH_TURN_AROUND_AND_CHASE;
		BossZone(new Vector2(6f, 1f), BossTransitionController.TRIGGER_TYPE.TRIGGER_MECH_LAUNCH_GRENADES).floatValues = new float[] { 8f, 6f };

		// It walks right into the zone, turns round and chases left: it sees the ninja ahead, and
		// its missile flies at him.
		StepUntil(() => UnityEngine.Object.FindObjectOfType<RocketController>() != null, 300, "a missile");
		Transform missile = UnityEngine.Object.FindObjectOfType<RocketController>().transform;
		// When the missile appears, the mech is still more than five units right of the ninja, so
		// the shot was aimed at a target well ahead of it.
		Assert.True(mech.transform.position.x - ninja.transform.position.x > 5f);
		float firedAt = missile.position.x;
		Engine.Step(5);
		// After five steps the missile must be over half a unit further left, the direction the
		// turned mech now faces.
		Assert.True(missile.position.x < firedAt - 0.5f);

		// Further left a zone has it launch a grenade, which also flies ahead of it.
		StepUntil(() => UnityEngine.Object.FindObjectOfType<GrenadeController>() != null, 300, "a grenade");
		Transform grenade = UnityEngine.Object.FindObjectOfType<GrenadeController>().transform;
		float thrownAt = grenade.position.x;
		Engine.Step(5);
		Assert.True(grenade.position.x < thrownAt - 0.3f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HelicopterFlyingLeftFiresItsRocketsAhead()
	{
		StartLevel();
		EnemyHelicopterController heli = Helicopter(new Vector2(16f, 5f), new PartPrefabs(), null, null);
		// Negative waypoints send the helicopter 20 units left from x = 16 in two legs. The zone
		// at x = 12 lies on that path.
		heli.localWaypoints = new Vector3[] { Vector3.zero, new Vector3(-10f, 0f, 0f), new Vector3(-20f, 0f, 0f) };
		// Against the BossZone default of {1, 0, 0}, the second entry switches gun 1 from bullets
		// to rockets.
		BossZone(new Vector2(12f, 5f), BossTransitionController.TRIGGER_TYPE.TRIGGER_HELI_SHOOT_GUNS).intValues = new int[] { 1, 1, 0 };

		// Gun 1 fires straight rockets: the first leaves ahead of its nozzle and flies on to the left.
		StepUntil(() => UnityEngine.Object.FindObjectOfType<RocketController>() != null, 300, "a rocket");
		Transform rocket = UnityEngine.Object.FindObjectOfType<RocketController>().transform;
		// A negative x scale is how the helicopter faces left. TransformPoint scales child offsets
		// by it, so its guns and nozzles are mirrored too.
		Assert.True(heli.transform.localScale.x < 0f);
		// The path walk depends on the names Helicopter and HeliGun give their children. With the
		// body mirrored, the nozzle's local x of 0.6 + 0.5 = 1.1 lands at 1.1 left of the
		// helicopter's centre.
		Assert.True(rocket.position.x < heli.transform.Find("EnemyHelicopter/Gun1/Nozzle").position.x - 0.5f);
		float firedAt = rocket.position.x;
		Engine.Step(5);
		Assert.True(rocket.position.x < firedAt - 0.5f);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Makes a 1 by 3 trigger box at position, gives it a controller of the given type with default
	/// settings, and activates it.
	/// </summary>
	static BossTransitionController BossZone(Vector2 position, BossTransitionController.TRIGGER_TYPE type)
	{
		GameObject go = Scenes.TriggerBox("BossZone", position, new Vector2(1f, 3f), Scenes.LayerTrigger, "BossTransitionCollider");
		BossTransitionController z = Scenes.Add<BossTransitionController>(go);
		z.triggerType = type;
		// Guns forward, both with bullets, a shot every 0.3 s, no lock-on.
		z.intValues = new int[] { 1, 0, 0 };
		z.floatValues = new float[] { 0.3f, 0.3f };
		z.boolValues = new bool[] { false, false };
		Scenes.Activate(go);
		return z;
	}

	/// <summary>
	/// Adds a named child with a sprite looked up under "Bosses/" plus the name, and an Animator.
	/// The name is also the path segment that Transform.Find matches later.
	/// </summary>
	static GameObject Piece(GameObject parent, string name, Vector3 local)
	{
		GameObject go = Scenes.NewChild(parent, name, local);
		Scenes.Add<SpriteRenderer>(go).sprite = Scenes.Art("Bosses/" + name);
		Scenes.Add<Animator>(go);
		return go;
	}

	/// <summary>
	/// Places a gun under the body at height -0.6 with a Nozzle child half a unit ahead of it. Its
	/// controller gets the bullet and rocket prefabs, and the same flash prefab for both flash
	/// fields.
	/// </summary>
	static void HeliGun(GameObject body, string name, float x, PartPrefabs fx)
	{
		GameObject gun = Piece(body, name, new Vector3(x, -0.6f, 0f));
		Scenes.NewChild(gun, "Nozzle", new Vector3(0.5f, 0f, 0f));
		HelicopterGunController g = Scenes.Add<HelicopterGunController>(gun);
		g.bullet = fx.bullet;
		g.rocket = fx.rocket;
		g.barrelFlash = fx.flash;
		g.barrelFlashQuick = fx.flash;
	}

	// The helicopter: its body (guns, engine and flame, bomb, mounts, smoke points), its trigger
	// hull and the ending it starts; it flies 20 units right in two legs.
	static EnemyHelicopterController Helicopter(Vector2 position, PartPrefabs fx, GameObject runnerSpawner, EndGameCollider end)
	{
		GameObject go = Scenes.NewObject("Helicopter", position);
		go.layer = Scenes.LayerBoss;
		Scenes.AddSound(go);
		Scenes.Add<ActivateeController>(go).active = true;
		GameObject body = Piece(go, "EnemyHelicopter", Vector3.zero);
		HeliGun(body, "Gun1", 0.6f, fx);
		HeliGun(body, "Gun2", -0.6f, fx);
		// All of these pieces share one local spot below the body; only their names and components
		// are set up.
		foreach (string name in new string[] { "Helibomb", "GunMount1", "GunMount2", "Head", "SmokePoint1", "SmokePoint2" })
		{
			Piece(body, name, new Vector3(0f, -0.5f, 0f));
		}
		GameObject engine = Piece(body, "Engine", new Vector3(-1.3f, 0f, 0f));
		Scenes.Add<HelicopterEngineController>(engine);
		Scenes.Add<FlameController>(Piece(engine, "Flame", new Vector3(-0.4f, 0f, 0f)));
		// The hull is a 3 by 1.5 trigger with a kinematic Rigidbody2D, kept apart from the sprite
		// pieces.
		GameObject hull = Scenes.NewChild(go, "HeliCollision");
		BoxCollider2D box = Scenes.Add<BoxCollider2D>(hull);
		box.size = new Vector2(3f, 1.5f);
		box.isTrigger = true;
		Scenes.Add<Rigidbody2D>(hull).isKinematic = true;
		Scenes.Add<HelicopterCollisionController>(hull);

		// A secret-ending box is made for every helicopter, including the test that passes null
		// for runnerSpawner and end.
		GameObject secret = Scenes.TriggerBox("SecretEnding", new Vector2(-9f, 9f), Vector2.one);
		Scenes.Add<SecretColliderController>(secret);
		Scenes.Activate(secret);

		EnemyHelicopterController h = Scenes.Add<EnemyHelicopterController>(go);
		h.winPlayerAISpawner = runnerSpawner;
		h.winActivateesControllers = new ActivateeController[0];
		h.endGameCollider = end;
		h.secretAlternateEndingCollider = secret.GetComponent<SecretColliderController>();
		h.bloodExplosion = fx.blood;
		h.smokeTrail = Scenes.EffectPrefab("SmokeTrail");
		h.InitializeTimeToWait = 0.3f;
		h.activateWinControllersDelay = 1f;
		h.localWaypoints = new Vector3[] { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(20f, 0f, 0f) };
		// Three waypoints make two legs, so speeds, waitTimes and easeAmounts each hold two
		// entries.
		h.speeds = new float[] { 6f, 6f };
		h.waitTimes = new float[] { 0f, 0f };
		h.easeAmounts = new float[] { 0f, 0f };
		Scenes.Activate(go);
		return h;
	}

	// The mech on the ground (its 2 unit tall box centred at position), its nozzles, engine
	// flame, dust and the jetpack boss it turns into.
	static MechControllerSMB Mech(Vector2 position, PartPrefabs fx)
	{
		// The child points below are offsets from the centre of the 1.5 by 2 box. For example,
		// SlideSmokeSpawn at y = -1 sits on the box's bottom edge.
		GameObject go = LevelParts.Part("Mech", position, new Vector2(1.5f, 2f), true, Scenes.LayerBoss, "Boss");
		Scenes.Add<Rigidbody2D>(go).isKinematic = true;
		Scenes.Add<ActivateeController>(go).active = true;
		Scenes.Add<BossDustController>(go).dustObj = Scenes.EffectPrefab("SlideDust");
		Scenes.NewChild(go, "GunNozzle", new Vector3(0.9f, 0.5f, 0f));
		Scenes.NewChild(go, "GrenadeNozzle", new Vector3(0.5f, 1f, 0f));
		Scenes.NewChild(go, "JetpackSpawn", new Vector3(0f, 1.5f, 0f));
		Scenes.NewChild(go, "SlideSmokeSpawn", new Vector3(-0.7f, -1f, 0f));
		Piece(go, "EngineFlame", new Vector3(-0.8f, 0.2f, 0f));

		// The jetpack boss is built as a scene object and later passed to Scenes.Prefab for
		// jetPackBoss. Its path climbs 4 units while moving 6 units left.
		GameObject jet = Scenes.NewObject("JetpackBoss");
		Scenes.Add<SpriteRenderer>(jet);
		Scenes.Add<ActivateeController>(jet).active = true;
		WaypointController path = Scenes.Add<WaypointController>(jet);
		path.localWaypoints = new Vector3[] { Vector3.zero, new Vector3(-3f, 2f, 0f), new Vector3(-6f, 4f, 0f) };
		path.speed = 6f;
		Scenes.Add<MechbossJetpackC>(jet);

		MechControllerSMB m = Scenes.Add<MechControllerSMB>(go);
		m.verticalCollisionMask = LevelParts.ObstacleMask;
		m.targetMask = LevelParts.PlayerMask;
		m.barrelFlash = fx.flash;
		m.missleToShoot = fx.rocket;
		m.jetPackBoss = Scenes.Prefab(jet);
		Scenes.Activate(go);
		return m;
	}
}

/// <summary>
/// Effect prefabs and the projectiles the enemies, turrets and bosses fire.
/// </summary>
internal class PartPrefabs
{
	/// <summary>
	/// Field initializers run before the constructor body, so these effect prefabs exist before the
	/// projectiles are built. Each PartPrefabs instance makes its own set.
	/// </summary>
	public GameObject blood = Scenes.EffectPrefab("BloodExplosion");
	public GameObject flash = Scenes.EffectPrefab("BarrelFlash");
	public GameObject discover = Scenes.EffectPrefab("Discovered");
	public GameObject bullet, rocket, grenade;

	public PartPrefabs()
	{
		GameObject b = LevelParts.Part("Bullet", Vector2.zero, new Vector2(0.2f, 0.1f), false, Scenes.LayerWeapon, "Bullet");
		// Bullets and rockets have gravity switched off; the grenade gets no Rigidbody2D here.
		Scenes.Add<Rigidbody2D>(b).gravityScale = 0f;
		BulletS bs = Scenes.Add<BulletS>(b);
		bs.bullettCollision = Scenes.EffectPrefab("BulletImpact");
		bs.bulletSplash = Scenes.EffectPrefab("BulletSplash");
		bullet = Scenes.Prefab(b);

		GameObject r = LevelParts.Part("Rocket", Vector2.zero, new Vector2(0.4f, 0.15f), false, Scenes.LayerWeapon, "Rocket");
		Scenes.Add<Rigidbody2D>(r).gravityScale = 0f;
		Scenes.Add<RocketController>(r).rocketCollisionPrefab = Scenes.EffectPrefab("RocketExplosion");
		rocket = Scenes.Prefab(r);

		GameObject g = LevelParts.Part("Grenade", Vector2.zero, new Vector2(0.3f, 0.3f), false, Scenes.LayerWeapon, "Grenade");
		GrenadeController gc = Scenes.Add<GrenadeController>(g);
		gc.collisionMask = LevelParts.ObstacleMask;
		gc.explosionEffect = Scenes.EffectPrefab("Explosion");
		grenade = Scenes.Prefab(g);
	}
}
