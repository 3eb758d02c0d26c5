using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The level parts, each built into the Level1G layout the way a scene holds it (created
/// inactive, components added, fields set, then activated) and run frame by frame.
/// </summary>
public class LevelPartsTests : GameTest
{
	[Fact]
	public void SwitchOpensAWallAndAPressurePlateHoldsAnotherOpenWhileStoodOn()
	{
		Player ninja = StartLevel();
		GameObject switchWall = LevelParts.SlidingWall("SwitchWall", new Vector2(15f, 1.5f));
		GameObject plateWall = LevelParts.SlidingWall("PlateWall", new Vector2(17f, 1.5f));
		LevelParts.Switch(new Vector2(2f, 0.25f), switchWall);
		LevelParts.PressurePlate(new Vector2(-2f, -0.25f), plateWall);
		Engine.Step(5);
		Assert.Equal(0, LevelParts.WallState(switchWall));

		// Walking right through the switch opens its wall for good.
		WalkRightTo(2.5f);
		Engine.Step(20);
		Assert.Equal(1, LevelParts.WallState(switchWall));
		Assert.Equal(0, LevelParts.WallState(plateWall));

		// Standing on the plate holds the other wall open; stepping off closes it again.
		WalkLeftTo(-2f);
		Engine.Step(45);
		Assert.Equal(1, LevelParts.WallState(plateWall));
		WalkRightTo(0.5f);
		Engine.Step(45);
		Assert.False(plateWall.GetComponent<ActivateeController>().isActive());
		Assert.Equal(0, LevelParts.WallState(plateWall));
		Assert.Equal(1, LevelParts.WallState(switchWall));
		Assert.True(ninja.IsAlive());
		Assert.Empty(Engine.Exceptions);

		// A plate and a switch that list a plain object (no activatee) before their wall still
		// open that wall.
		GameObject lamp = Scenes.Activate(Scenes.NewObject("Lamp", new Vector3(8f, 3f, 0f)));
		GameObject wall3 = LevelParts.SlidingWall("PlateWall3", new Vector2(18f, 1.5f));
		GameObject wall4 = LevelParts.SlidingWall("SwitchWall4", new Vector2(19f, 1.5f));
		LevelParts.PressurePlate(new Vector2(4f, -0.25f), lamp, wall3);
		LevelParts.Switch(new Vector2(6f, 0.25f), lamp, wall4);
		WalkRightTo(4f);
		Engine.Step(5);
		Assert.True(wall3.GetComponent<ActivateeController>().isActive());
		WalkRightTo(6.2f);
		Engine.Step(5);
		Assert.True(wall4.GetComponent<ActivateeController>().isActive());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RetractableBlockCyclesFanPushesTheNinjaUpAndAPounderCrushesHim()
	{
		Player ninja = StartLevel();
		BoxCollider2D block = LevelParts.RetractableBlock(new Vector2(-3f, 2f), 1f, 1f).GetComponent<BoxCollider2D>();
		LevelParts.Fan(new Vector2(2f, -0.75f), 3f);
		// A fan switched off, set in the floor right under him, stays still.
		LevelParts.Fan(new Vector2(0f, -0.75f), 3f, false);
		PounderControllerN pounder = LevelParts.Pounder(new Vector2(6f, 3.2f));
		bool retracted = false, cameBack = false;
		float highest = 0f;
		Action watch = () =>
		{
			retracted |= !block.enabled;
			cameBack |= retracted && block.enabled;
			highest = Mathf.Max(highest, ninja.transform.position.y);
		};

		// The block is solid for activeDuration, gone for retractedDuration, then pops back.
		LevelParts.Run(40, watch);
		Assert.True(block.enabled);
		Assert.False(retracted);
		Assert.True(highest < 0.6f);
		LevelParts.Run(100, watch);
		Assert.True(retracted && cameBack);

		// Over the fan set in the floor, its wind lifts the ninja well above a standing height.
		WalkRightTo(2f);
		LevelParts.Run(75, watch);
		Assert.True(highest > 1.5f);
		Assert.True(ninja.IsAlive());

		// Under the pounder he is crushed when it comes down, and its head shows the blood.
		WalkRightTo(6f);
		StepUntil(() => !ninja.IsAlive(), 165);
		Assert.Same(pounder.pounderBloodSprite, pounder.GetComponent<SpriteRenderer>().sprite);
		Assert.Empty(Engine.Exceptions);

		// A weak timed fan right under him lifts him in its first on phase.
		ninja = StartLevel();
		LevelParts.Fan(new Vector2(0f, -0.75f), 3f, true, false);
		highest = 0f;
		LevelParts.Run(60, watch);
		Assert.True(highest > 1.5f);
	}

	[Fact]
	public void EnemiesTurretsAndLaserKillTheNinja()
	{
		// A switch turns the spawner on; its gunman walks its waypoints, spots the ninja and his
		// bullet kills him.
		Player ninja = StartLevel();
		PartPrefabs fx = new PartPrefabs();
		GameObject spawner = LevelParts.EnemySpawner(new Vector2(6f, 0.5f), fx, new Vector3(0f, 0f, 0f), new Vector3(-1f, 0f, 0f));
		LevelParts.Switch(new Vector2(-2f, 0.25f), spawner);
		Engine.Step(30);
		Assert.Null(UnityEngine.Object.FindObjectOfType<EnemyController>());
		WalkLeftTo(-2f);
		Engine.Step(15);
		EnemyController gunman = UnityEngine.Object.FindObjectOfType<EnemyController>();
		Assert.NotNull(gunman);
		StepUntil(() => !ninja.IsAlive(), 240);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BulletS>());
		Assert.True(gunman.transform.position.x < 6f);
		Assert.Empty(Engine.Exceptions);

		// A sword enemy out of lunge range runs at him, then lunges and cuts him down.
		ninja = StartLevel();
		fx = new PartPrefabs();
		EnemySwordController sword = LevelParts.SwordEnemy(new Vector2(11f, 0.5f), fx, new Vector3(0f, 0f, 0f), new Vector3(-2f, 0f, 0f));
		Animator swordAnim = sword.GetComponent<Animator>();
		bool lunged = false;
		StepUntil(() => (lunged |= swordAnim.GetBool("isAttacking")) && !ninja.IsAlive(), 300);
		Assert.True(sword.transform.position.x < 4f);
		Assert.Empty(Engine.Exceptions);

		// A turret facing him shoots him on its timer.
		ninja = StartLevel();
		LevelParts.Turret(new Vector2(6f, 0.5f), 180f, new PartPrefabs());
		StepUntil(() => !ninja.IsAlive(), 120);
		Assert.Empty(Engine.Exceptions);

		// So does a grenade turret: its grenade, thrown spinning, flies the way the turret faces.
		ninja = StartLevel();
		LevelParts.Turret(new Vector2(5f, 0.5f), 180f, new PartPrefabs(), TurretController.TurretAmmo.GRENADE);
		StepUntil(() => !ninja.IsAlive(), 200);
		Assert.Empty(Engine.Exceptions);

		// A grenade dropped slowly onto a block settles there, and falls once the block retracts.
		StartLevel();
		BoxCollider2D block = LevelParts.RetractableBlock(new Vector2(-6f, 1f), 2f, 5f).GetComponent<BoxCollider2D>();
		LevelParts.Turret(new Vector2(-6f, 2.2f), 270f, new PartPrefabs(), TurretController.TurretAmmo.GRENADE, 1.5f);
		UnityEngine.Object.FindObjectOfType<TurretController>().missleSpeed = 0.3f;
		StepUntil(() => UnityEngine.Object.FindObjectOfType<GrenadeController>() != null, 120);
		Transform grenade = UnityEngine.Object.FindObjectOfType<GrenadeController>().transform;
		StepUntil(() => !block.enabled, 60);
		Assert.True(grenade.position.y > 1.5f);
		Engine.Step(30);
		Assert.True(grenade.position.y < 1f);
		Assert.Empty(Engine.Exceptions);

		// A timed laser (its activatee on, as the scene sets it) kills him once it fires.
		ninja = StartLevel();
		LevelParts.Laser(new Vector2(-9f, 0.5f));
		Engine.Step(20);
		Assert.True(ninja.IsAlive());
		StepUntil(() => !ninja.IsAlive(), 120);
		Assert.Empty(Engine.Exceptions);

		// So does one placed with no activatee, and one whose beam ends in the open, short of any
		// wall.
		ninja = StartLevel();
		LevelParts.Laser(new Vector2(-9f, 0.5f), 40f, false);
		StepUntil(() => !ninja.IsAlive(), 120);
		Assert.Empty(Engine.Exceptions);
		ninja = StartLevel();
		LevelParts.Laser(new Vector2(-9f, 0.5f), 15f);
		StepUntil(() => !ninja.IsAlive(), 120);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AChangeGoalAreaGivesTheSwordEnemyItsGoal()
	{
		// Walking right, the enemy enters an area giving goal 2 (turn around) and heads back.
		StartLevel();
		GameObject area = Scenes.TriggerBox("EnemyTransition", new Vector2(14f, 1f), new Vector2(1f, 2f), Scenes.LayerTrigger, "EnemyTransitionCollider");
		EnemyTransitionController change = Scenes.Add<EnemyTransitionController>(area);
		change.triggerType = EnemyTransitionController.TRIGGER_TYPE.CHANGE_GOAL;
		change.intValues = new int[] { 2 };
		Scenes.Activate(area);
		EnemySwordController sword = LevelParts.SwordEnemy(new Vector2(11f, 0.5f), new PartPrefabs(), Vector3.zero, new Vector3(7f, 0f, 0f));
		Engine.Step(120);
		Assert.True(sword.transform.localScale.x < 0f);
		Assert.InRange(sword.transform.position.x, 11f, 15f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RocketsBreakAWallAndKunaiBreakARockAndSetOffABoxChain()
	{
		Player ninja = StartLevel();
		PartPrefabs fx = new PartPrefabs();
		DestructableWallController wall = LevelParts.DestructableWall(new Vector2(12f, 1.5f));
		LevelParts.Turret(new Vector2(16f, 2f), 180f, fx, TurretController.TurretAmmo.MISSLE_STRAIGHT, 0.5f);
		DestRockController rock = LevelParts.DestRock(new Vector2(2f, 0.5f));
		ExploadingBoxC box1 = LevelParts.ExploadingBox(new Vector2(4f, 0.5f));
		ExploadingBoxC box2 = LevelParts.ExploadingBox(new Vector2(5f, 0.5f));

		// A kunai thrown at the rock crumbles it away.
		Press("Weapon");
		StepUntil(() => rock == null, 200);

		// The turret's rockets crack the wall sprite by sprite until it falls.
		StepUntil(() => wall.isDestroyed(), 200);
		Assert.False(wall.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(1, wall.GetComponent<Animator>().GetInteger("state"));

		// With the rock gone the next kunai (after the throw cooldown) hits the first box, which
		// sets off the one beside it.
		Engine.Step(60);
		Press("Weapon");
		StepUntil(() => box1.isExploaded(), 60);
		Assert.False(box2.isExploaded());
		StepUntil(() => box2.isExploaded(), 60);
		Assert.True(ninja.IsAlive());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpringAndCrankLaunchTheNinjaAndWindGivesOneMoreJump()
	{
		Player ninja = StartLevel();
		Animator spring = LevelParts.Spring(new Vector2(-2f, 0.2f));
		Animator wind = LevelParts.WindJump(new Vector2(-1.5f, 3f));
		LevelParts.CrankBoost(new Vector2(5f, 0.5f));
		Engine.Step(5);

		// The spring throws him up into the wind pad, where Jump gives him one more jump.
		Input.SetAxis("Horizontal", -1f);
		StepUntil(() => spring.GetBool("Spring"), 120);
		Input.SetAxis("Horizontal", 0f);
		StepUntil(() => ninja.transform.position.y > 3f, 30);
		Assert.Equal(0, wind.GetInteger("state"));
		Press("Jump");
		Assert.Equal(1, wind.GetInteger("state"));
		float highest = 0f;
		LevelParts.Run(40, () => highest = Mathf.Max(highest, ninja.transform.position.y));
		Assert.True(highest > 7f);

		// Walking on right, he runs into the crank, which shoots him on far faster than he runs.
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => ninja.velocity.x > 15f, 240);
		// A push while the crank's force still decays adds to it, not the old force 40 times over.
		ninja.applyForce(Vector2.up, 1f, false, false);
		Engine.Step();
		Assert.InRange(ninja.velocity.x, 15f, 30f);
		Assert.True(ninja.IsAlive());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StormStrikesLightningAndABirdFliesUntilAKunaiKillsIt()
	{
		Player ninja = StartLevel();
		Light storm = LevelParts.Storm();
		BirdController bird = LevelParts.Bird(new Vector2(3f, 0.5f));
		Engine.Step();
		Animator lightning = UnityEngine.Object.FindObjectOfType<LightningController>().GetComponent<Animator>();
		bool struck = false, facedLeft = false, facedRight = false;
		float birdMaxX = 3f;
		Action watch = () =>
		{
			struck |= lightning.GetBool("strike");
			float scaleX = bird.transform.localScale.x;
			facedRight |= scaleX < 0f;
			facedLeft |= scaleX > 0f && facedRight;
			birdMaxX = Mathf.Max(birdMaxX, bird.transform.position.x);
		};

		// The storm starts dark; after its off time a strike flashes in view and the light comes up.
		LevelParts.Run(30, watch);
		Assert.False(struck);
		Assert.Equal(0f, storm.intensity);
		LevelParts.Run(60, watch);
		Assert.True(struck);
		Vector3 flash = lightning.transform.position;
		Camera view = Camera.main;
		Assert.InRange(flash.x, view.ViewportToWorldPoint(new Vector3(0.1f, 0.5f, 15f)).x, view.ViewportToWorldPoint(new Vector3(0.9f, 0.5f, 15f)).x);
		Assert.Equal(view.transform.position.z + 15f, flash.z, 3);
		LevelParts.Run(30, watch);
		Assert.Equal(8f, storm.intensity, 3);

		// The bird flies out and back, turning to face its way.
		Assert.True(birdMaxX > 4.9f && facedRight && facedLeft);

		// A kunai brings it down.
		Press("Weapon");
		StepUntil(() => bird.IsDead(), 30);
		Assert.False(bird.GetComponent<SpriteRenderer>().enabled);
		Engine.Step(70);
		Assert.True(bird == null);
		Assert.True(ninja.IsAlive());
		Assert.Empty(Engine.Exceptions);
	}
}

/// <summary>
/// The level parts laid out as a scene holds them, and frames run under a watch.
/// </summary>
internal static class LevelParts
{
	public const int PlayerMask = 1 << Scenes.LayerPlayer;
	public const int ObstacleMask = 1 << Scenes.LayerObstacle;

	public static void Run(int frames, Action each)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Step();
			each();
		}
	}

	// A part still inactive: sprite, animator, sound and a box collider of the given size (a
	// trigger unless solid).
	public static GameObject Part(string name, Vector2 position, Vector2 size, bool solid = false, int layer = Scenes.LayerTrigger, string tag = "Untagged")
	{
		GameObject go = Scenes.TriggerBox(name, position, size, layer, tag);
		go.GetComponent<BoxCollider2D>().isTrigger = !solid;
		Scenes.Add<SpriteRenderer>(go).sprite = Scenes.Art("Parts/" + name, size.x, size.y);
		Scenes.Add<Animator>(go);
		Scenes.AddSound(go);
		return go;
	}

	// ------------------------------------------------------------ switches and plates

	// A sliding wall: its SlidingWall child holds the collider and the animator the state drives.
	public static GameObject SlidingWall(string name, Vector2 position)
	{
		GameObject go = Scenes.NewObject(name, position);
		Scenes.AddSound(go);
		Scenes.Add<ActivateeController>(go);
		GameObject wall = Scenes.NewChild(go, "SlidingWall");
		wall.layer = Scenes.LayerObstacle;
		Scenes.Add<BoxCollider2D>(wall).size = new Vector2(1f, 3f);
		Scenes.Add<Animator>(wall);
		SlidingWallController c = Scenes.Add<SlidingWallController>(go);
		c.rayMask = PlayerMask;
		return Scenes.Activate(go);
	}

	public static int WallState(GameObject wall)
	{
		return wall.transform.FindChild("SlidingWall").GetComponent<Animator>().GetInteger("state");
	}

	public static void Switch(Vector2 position, params GameObject[] targets)
	{
		GameObject go = Part("Switch", position, new Vector2(0.5f, 0.5f));
		Scenes.Add<LightSpriteController>(go);
		SwitchController s = Scenes.Add<SwitchController>(go);
		s.activateObjs = targets;
		s.deactivateObjs = new GameObject[0];
		s.switchUsed = Scenes.Art("Parts/SwitchUsed");
		Scenes.Activate(go);
	}

	// A plate set into the ground (its top at position.y + 0.25); its rays look up for the ninja.
	public static void PressurePlate(Vector2 position, params GameObject[] targets)
	{
		GameObject go = Part("PressurePlate", position, new Vector2(1f, 0.5f));
		PressurePlateController p = Scenes.Add<PressurePlateController>(go);
		p.layerMask = PlayerMask;
		p.activateObjs = targets;
		Scenes.Activate(go);
	}

	// ------------------------------------------------------------ timed hazards

	public static GameObject RetractableBlock(Vector2 position, float activeDuration, float retractedDuration)
	{
		GameObject go = Part("RetractableBlock", position, Vector2.one, true, Scenes.LayerObstacle, "Obstacle");
		RetractableBlockController b = Scenes.Add<RetractableBlockController>(go);
		b.activeDuration = activeDuration;
		b.retractedDuration = retractedDuration;
		return Scenes.Activate(go);
	}

	// A fan blowing along its up axis: always on (its activatee starts active unless told not), or
	// timed (on 2 s, off 2 s).
	public static void Fan(Vector2 position, float force, bool active = true, bool alwaysOn = true)
	{
		GameObject go = Part("Fan", position, new Vector2(1f, 0.3f));
		Scenes.Add<ActivateeController>(go).active = active;
		FanPropellerController f = Scenes.Add<FanPropellerController>(go);
		f.force = force;
		f.alwaysOn = alwaysOn;
		f.layerMask = PlayerMask;
		Scenes.Activate(go);
	}

	static GameObject PounderBrick(string name)
	{
		GameObject go = Part(name, Vector2.zero, new Vector2(1f, 0.5f), true, Scenes.LayerDefault, "Pounder");
		Scenes.Add<PounderBrickVisableController>(go);
		return Scenes.Prefab(go);
	}

	// A pounder whose 1 unit tall head comes down 1.8 units (two brick pairs) every cycle.
	public static PounderControllerN Pounder(Vector2 position)
	{
		GameObject go = Part("Pounder", position, new Vector2(1.5f, 1f), true, Scenes.LayerDefault, "Pounder");
		PounderControllerN p = Scenes.Add<PounderControllerN>(go);
		p.pounderTop = PounderBrick("PounderTop");
		p.pounderBottom = PounderBrick("PounderBottom");
		p.spawnDownCount = 2;
		p.upWaitTime = 0.5f;
		p.downWaitTime = 0.5f;
		p.layerMask = PlayerMask;
		p.pounderBloodSprite = Scenes.Art("Parts/PounderBlood");
		Scenes.Activate(go);
		return p;
	}

	// ------------------------------------------------------------ enemies

	static void SetGunman(EnemyController e, PartPrefabs fx)
	{
		e.normalAnimatorController = Scenes.AnimController("Enemies/Normal");
		e.bazookaAnimatorController = Scenes.AnimController("Enemies/Bazooka");
		e.normalArmorAnimatorController = Scenes.AnimController("Enemies/NormalArmor");
		e.bazookaArmorAnimatorController = Scenes.AnimController("Enemies/BazookaArmor");
		e.targetLayerMask = PlayerMask | ObstacleMask;
		e.verticalCollisionMask = ObstacleMask;
		e.localWaypoints = new Vector3[0];
		e.bulletToShoot = fx.bullet;
		e.missleToShoot = fx.rocket;
		e.barrelFlash = fx.flash;
		e.bazookaFlash = fx.flash;
		e.bloodHitDirection = fx.blood;
		e.bloodHit = fx.blood;
		e.bloodExplosion = fx.blood;
		e.discoverPlayer = fx.discover;
	}

	// A spawner (its activatee starts off) that sends out one gunman with these waypoints.
	public static GameObject EnemySpawner(Vector2 position, PartPrefabs fx, params Vector3[] wayPoints)
	{
		GameObject enemy = Part("Enemy", Vector2.zero, new Vector2(0.6f, 1f), true, Scenes.LayerEnemy, "Enemy");
		Scenes.NewChild(enemy, "Nozzle", new Vector3(0.4f, 0.1f, 0f));
		Scenes.NewChild(enemy, "Head", new Vector3(0f, 0.3f, 0f));
		Scenes.NewChild(enemy, "BazookaNozzle", new Vector3(0.4f, 0.3f, 0f));
		SetGunman(Scenes.Add<EnemyController>(enemy), fx);

		GameObject go = Scenes.NewObject("EnemySpawner", position);
		Scenes.Add<SpriteRenderer>(go);
		Scenes.Add<ActivateeController>(go);
		EnemySpawner s = Scenes.Add<EnemySpawner>(go);
		s.enemyToSpawn = Scenes.Prefab(enemy);
		s.wayPoints = wayPoints;
		s.randomEnemy = false;
		return Scenes.Activate(go);
	}

	public static EnemySwordController SwordEnemy(Vector2 position, PartPrefabs fx, params Vector3[] wayPoints)
	{
		GameObject go = Part("EnemySword", position, new Vector2(0.6f, 1f), true, Scenes.LayerEnemy, "EnemySword");
		Scenes.Add<Rigidbody2D>(go).isKinematic = true;
		Scenes.Add<TrailRenderer>(go).enabled = false;
		Scenes.NewChild(go, "Head", new Vector3(0f, 0.3f, 0f));
		GameObject blade = Scenes.NewChild(go, "SwordCollider", new Vector3(0.5f, 0f, 0f));
		BoxCollider2D bladeBox = Scenes.Add<BoxCollider2D>(blade);
		bladeBox.size = new Vector2(0.6f, 0.8f);
		bladeBox.isTrigger = true;
		Scenes.Add<EnemySwordColliderC>(blade);
		EnemySwordController e = Scenes.Add<EnemySwordController>(go);
		e.targetLayerMask = PlayerMask | ObstacleMask;
		e.collisionMask = ObstacleMask;
		e.localWaypoints = wayPoints;
		e.bloodHit = fx.blood;
		e.bloodHitDirection = fx.blood;
		e.bloodExplosion = fx.blood;
		e.discoverPlayer = fx.discover;
		Scenes.Activate(go);
		return e;
	}

	// A turret (activatee on) turned by angle, shooting along its right axis every rateOfFire.
	public static void Turret(Vector2 position, float angle, PartPrefabs fx, TurretController.TurretAmmo ammo = TurretController.TurretAmmo.BULLET, float rateOfFire = 1f)
	{
		GameObject go = Part("Turret", position, Vector2.one);
		go.transform.rotation = Quaternion.Euler(0f, 0f, angle);
		Scenes.Add<ActivateeController>(go).active = true;
		Scenes.NewChild(go, "Nozzle", new Vector3(0.6f, 0f, 0f));
		TurretController t = Scenes.Add<TurretController>(go);
		t.rateOfFire = rateOfFire;
		t.turretAmmo = ammo;
		t.bulletToShoot = fx.bullet;
		t.missleToShoot = fx.rocket;
		t.grenadeToShoot = fx.grenade;
		t.barrelFlash = fx.flash;
		t.targetLayerMask = PlayerMask;
		Scenes.Activate(go);
	}

	// A laser on the shared timed cycle, beaming along +x to the first obstacle or for length. Its
	// activatee, when it has one, is set on as a scene sets it; the timed cycle does not read it.
	public static void Laser(Vector2 position, float length = 40f, bool hasActivatee = true)
	{
		GameObject hit = Scenes.NewObject("LazerHit");
		Scenes.AddSound(hit);
		Scenes.Add<ParticleSystem>(Scenes.NewChild(hit, "Sparks"));
		Scenes.Add<LazerHitController>(hit);

		GameObject go = Part("Laser", position, new Vector2(0.3f, 0.3f));
		if (hasActivatee)
		{
			Scenes.Add<ActivateeController>(go).active = true;
		}
		LaserController l = Scenes.Add<LaserController>(go);
		l.layerMask = ObstacleMask;
		l.killMask = PlayerMask;
		l.offDuration = 0.2f;
		l.beginDuration = 0.2f;
		l.chargingDuration = 0.2f;
		l.lengthOfLineRenderer = length;
		l.lazerHitEmitter = Scenes.Prefab(hit);
		Scenes.Activate(go);
	}

	// ------------------------------------------------------------ destructibles

	public static DestructableWallController DestructableWall(Vector2 position)
	{
		GameObject go = Part("DestructableWall", position, new Vector2(1f, 3f), true, Scenes.LayerObstacle, "DestructableWall");
		DestructableWallController w = Scenes.Add<DestructableWallController>(go);
		w.sprites = new Sprite[] { Scenes.Art("Parts/Wall0"), Scenes.Art("Parts/Wall1"), Scenes.Art("Parts/Wall2") };
		Scenes.Activate(go);
		return w;
	}

	public static DestRockController DestRock(Vector2 position)
	{
		GameObject go = Part("DestRock", position, Vector2.one, true, Scenes.LayerObstacle, "DestRock");
		Scenes.Add<DestRockController>(go).layerMask = PlayerMask;
		return Scenes.Activate(go).GetComponent<DestRockController>();
	}

	public static ExploadingBoxC ExploadingBox(Vector2 position)
	{
		GameObject go = Part("ExploadingBox", position, Vector2.one, true, Scenes.LayerObstacle, "ExploadingBox");
		Scenes.Add<ActivateeController>(go);
		ExploadingBoxC b = Scenes.Add<ExploadingBoxC>(go);
		b.explosion = Scenes.EffectPrefab("BoxExplosion");
		b.otherBoxsMask = ObstacleMask;
		Scenes.Activate(go);
		return b;
	}

	// ------------------------------------------------------------ movement aids

	// A spring on the ground; its Spring child points up and holds the bounce animator.
	public static Animator Spring(Vector2 position)
	{
		GameObject go = Part("SpringPad", position, new Vector2(1f, 0.4f));
		Animator a = Scenes.Add<Animator>(Scenes.NewChild(go, "Spring"));
		Scenes.Add<SpringController>(go);
		Scenes.Activate(go);
		return a;
	}

	public static Animator WindJump(Vector2 position)
	{
		GameObject go = Part("WindJump", position, new Vector2(1.5f, 1.5f));
		Scenes.Add<WindJumpController>(go);
		return Scenes.Activate(go).GetComponent<Animator>();
	}

	// A crank booster launching along +x; it winds back through three sprites.
	public static void CrankBoost(Vector2 position)
	{
		GameObject go = Part("CrankBoost", position, new Vector2(0.5f, 1f));
		Scenes.Add<CrankBoostController>(go).crankBackSprites = new Sprite[] { Scenes.Art("Parts/Crank1"), Scenes.Art("Parts/Crank2"), Scenes.Art("Parts/Crank3") };
		Scenes.Activate(go);
	}

	// ------------------------------------------------------------ ambience

	// The storm's light (1 s dark, then a strike, 0.5 s fades, 1 s lit) and its lightning flash.
	public static Light Storm()
	{
		GameObject flash = Part("Lightning", Vector2.zero, Vector2.one);
		LightningController l = Scenes.Add<LightningController>(flash);
		l.ThunderClips = new AudioClip[] { Scenes.Sound("SFX/Thunder1"), Scenes.Sound("SFX/Thunder2") };
		l.lightningAnimators = new RuntimeAnimatorController[] { Scenes.AnimController("Parts/Lightning1"), Scenes.AnimController("Parts/Lightning2") };

		GameObject go = Scenes.NewObject("DirectionalLight");
		Light light = Scenes.Add<Light>(go);
		light.intensity = 0f;
		DirectionalLightController d = Scenes.Add<DirectionalLightController>(go);
		d.lightningGO = Scenes.Prefab(flash);
		d.offDuration = 1f;
		d.onDuration = 1f;
		d.transitionTime = 0.5f;
		Scenes.Activate(go);
		return light;
	}

	// A bird flying 2 units right of position and back.
	public static BirdController Bird(Vector2 position)
	{
		GameObject go = Part("Bird", position, new Vector2(0.5f, 0.4f), false, Scenes.LayerEnemy, "Bird");
		MoveController m = Scenes.Add<MoveController>(go);
		m.moveDistance = 2f;
		m.moveSpeed = 4f;
		BirdController b = Scenes.Add<BirdController>(go);
		b.brownOnly = true;
		b.bloodExplosion = Scenes.EffectPrefab("BirdBlood");
		Scenes.Activate(go);
		return b;
	}
}
