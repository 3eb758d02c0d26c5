using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The ninja in the example's levels and lobbies: running, jumping and wall jumps, the three
/// special abilities, the kunai, killzone deaths, the replay of a won run and conveyors.
/// </summary>
public class NinjaTests : GameTest
{
	static Image AbilityFill()
	{
		return GameObject.Find("InnerAbility2").GetComponent<Image>();
	}

	[Fact]
	public void RunsJumpsAndWallJumpsOffTheLobbyWall()
	{
		Player p = StartLevel(Scenes.Lobbies[0]);
		Vector3 start = p.transform.position;

		// Holding left runs him along the ground, raising run dust.
		Input.SetAxis("Horizontal", -1f);
		Engine.Step(30);
		Assert.True(p.transform.position.x < start.x - 3f);
		Assert.Equal(0.5f, p.transform.position.y, 2);
		Assert.True(Count("RunDust(Clone)") > 0);

		// Jump lifts him and he lands back on the ground.
		Input.SetButton("Jump", true);
		float peak = 0f;
		for (int i = 0; i < 20; i++) { Engine.Step(); peak = Mathf.Max(peak, p.transform.position.y); }
		Input.SetButton("Jump", false);
		Engine.Step(30);
		Assert.True(peak > 4f);
		Assert.Equal(0.5f, p.transform.position.y, 2);

		// Jumping into the left wall (x = -12) while holding into it: he slides down it slowly.
		Engine.Step(10);
		Input.SetButton("Jump", true);
		Engine.Step(30);
		Input.SetButton("Jump", false);
		Assert.True(p.wallSliding);
		Assert.Equal(-12f + Scenes.NinjaSize.x / 2f, p.transform.position.x, 1);
		float slideY = p.transform.position.y;
		Engine.Step(10);
		Assert.True(p.wallSliding);
		Assert.InRange(slideY - p.transform.position.y, 0.1f, 1f);
		Assert.True(Count("WallSlideDust(Clone)") > 0);

		// Jump off the wall: up and away from it.
		slideY = p.transform.position.y;
		Input.SetButton("Jump", true);
		Engine.Step(8);
		Assert.False(p.wallSliding);
		Assert.True(p.transform.position.y > slideY + 1f);
		Assert.True(p.transform.position.x > -11.5f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SprintDoubleJumpAndDashFillTheAbilityIconAgain()
	{
		// Purple (a C level): sprint is faster while held and leaves fading after-images.
		Player p = StartLevel("Level1C");
		Input.SetAxis("Horizontal", 1f);
		Engine.Step(15);
		float x0 = p.transform.position.x;
		Engine.Step(10);
		float run = p.transform.position.x - x0;
		Input.SetButton("SpecialAbility", true);
		Engine.Step(5);
		x0 = p.transform.position.x;
		Engine.Step(10);
		float sprint = p.transform.position.x - x0;
		Assert.True(sprint > run * 1.3f, "sprint " + sprint + " run " + run);
		Assert.True(Count("AfterImage(Clone)") > 0);
		Assert.Equal(0f, AbilityFill().fillAmount);
		Input.SetButton("SpecialAbility", false);
		Input.SetAxis("Horizontal", 0f);
		Engine.Step(30);
		Assert.Equal(1f, AbilityFill().fillAmount);
		Assert.Equal(0, Count("AfterImage(Clone)"));
		Assert.Empty(Engine.Exceptions);

		// Green (a G level): a second Jump in the air jumps again, higher than one jump reaches.
		p = StartLevel("Level1G");
		Input.SetButton("Jump", true);
		Engine.Step(18);
		Input.SetButton("Jump", false);
		Engine.Step();
		Assert.InRange(p.transform.position.y, 4f, 4.8f);
		Input.SetButton("Jump", true);
		Engine.Step();
		Assert.Equal(0f, AbilityFill().fillAmount);
		float peak = 0f;
		for (int i = 0; i < 30; i++) { Engine.Step(); peak = Mathf.Max(peak, p.transform.position.y); }
		Assert.True(peak > 7f, "peak " + peak);
		Input.SetButton("Jump", false);
		Engine.Step(60);
		Assert.Equal(0.5f, p.transform.position.y, 2);
		Assert.Equal(1f, AbilityFill().fillAmount);
		Assert.Empty(Engine.Exceptions);

		// Black (a B level): the dash pushes him forward from standing, then the icon refills
		// over the 3 s cooldown.
		p = StartLevel("Level1B");
		x0 = p.transform.position.x;
		Press("SpecialAbility");
		Engine.Step(4);
		Assert.Equal(0f, AbilityFill().fillAmount);
		Engine.Step(25);
		Assert.True(p.transform.position.x > x0 + 1f);
		Engine.Step(80);
		Assert.InRange(AbilityFill().fillAmount, 0.3f, 0.7f);
		Engine.Step(80);
		Assert.Equal(1f, AbilityFill().fillAmount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void KunaiKillsAnEnemyAndSticksInAWoodWall()
	{
		Player p = StartLevel("Level1G");
		Scenes.LevelPrefabs fx = new Scenes.LevelPrefabs();

		// An enemy standing to his right (no waypoints, so it stays put), as a level places one.
		GameObject enemyGO = Scenes.NewObject("Enemy", new Vector3(3f, 0.5f, 0f));
		enemyGO.tag = "Enemy";
		enemyGO.layer = Scenes.LayerEnemy;
		Scenes.Add<BoxCollider2D>(enemyGO).size = Scenes.NinjaSize;
		Scenes.Add<SpriteRenderer>(enemyGO);
		Scenes.Add<Animator>(enemyGO);
		Scenes.AddSound(enemyGO);
		foreach (string child in new string[] { "Nozzle", "Head", "BazookaNozzle" }) Scenes.NewChild(enemyGO, child);
		EnemyController enemy = Scenes.Add<EnemyController>(enemyGO);
		enemy.localWaypoints = new Vector3[0];
		enemy.normalAnimatorController = Scenes.AnimController("Enemy/Normal");
		enemy.bloodHitDirection = fx.bloodHitDirection;
		enemy.bloodHit = fx.bloodHit;
		enemy.bloodExplosion = fx.bloodExplosion;
		enemy.waterSplash = fx.waterSplash;
		Scenes.Activate(enemyGO);

		// A wooden wall to his left.
		Scenes.Block("WoodWall", new Vector2(-3f, 1.5f), new Vector2(1f, 3f), "ObstacleNoWallSlide");

		Press("Weapon");
		Engine.Step(14);
		Assert.True(enemy.IsDead());
		Assert.Equal(1, Count("BloodHitDirection(Clone)"));
		Assert.Equal(0, Count("Kunai(Clone)"));

		// Turn left, wait out the throw cooldown and throw at the wall.
		Input.SetAxis("Horizontal", -1f);
		Engine.Step(2);
		Input.SetAxis("Horizontal", 0f);
		Engine.Step(130);
		Press("Weapon");
		Engine.Step(14);
		Assert.Equal(0, Count("Kunai(Clone)"));
		GameObject stuck = GameObject.FindWithTag("WallWep");
		Assert.NotNull(stuck);
		Assert.InRange(stuck.transform.position.x, -3.8f, -2.2f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ALevelStartingLeftThrowsTheFirstKunaiLeft()
	{
		NewRun("Level1G");
		GameManager.Instance.startingDirection = GameManager.STARTING_DIRECTION.LEFT;
		Engine.Step(30);
		Press("Weapon");
		Assert.True(GameObject.FindWithTag("Kunai").GetComponent<Rigidbody2D>().velocity.x < 0f);
		Assert.Empty(Engine.Exceptions);
	}

	static void PlaceKillzone(Player p, KillzoneController.KILLZONE_TYPE type)
	{
		GameObject zone = Scenes.TriggerBox("Killzone", p.transform.position, new Vector2(2f, 2f), Scenes.LayerTrigger, "Killzone");
		Scenes.Add<KillzoneController>(zone).type = type;
		Scenes.Activate(zone);
	}

	[Fact]
	public void KillzonesKillWithTheirDeathAndReloadTheLevelOrRespawnInTheLobby()
	{
		string[] splashes = { "WaterSplash(Clone)", "WaterSplashBlue(Clone)", "LavaSplash(Clone)" };
		var cases = new (KillzoneController.KILLZONE_TYPE type, string splash)[] {
			(KillzoneController.KILLZONE_TYPE.FALL, null),
			(KillzoneController.KILLZONE_TYPE.WATER, "WaterSplash(Clone)"),
			(KillzoneController.KILLZONE_TYPE.WATER_BLUE, "WaterSplashBlue(Clone)"),
			(KillzoneController.KILLZONE_TYPE.LAVA, "LavaSplash(Clone)"),
		};

		Player p = StartLevel("Level1G");
		int attempt = 1;
		foreach (var c in cases)
		{
			PlaceKillzone(p, c.type);
			Engine.Step(3);
			Assert.False(p.IsAlive());
			foreach (string splash in splashes)
			{
				Assert.Equal(splash == c.splash ? 1 : 0, Count(splash));
			}

			// The level reloads and the attempt counter over the spawn shows one more.
			p = StepUntilReload(p);
			attempt++;
			Assert.Equal("Level1G", SceneManager.GetActiveScene().name);
			Assert.True(p.IsAlive());
			ConvertTextToSprite counter = GameObject.Find("AttemptCounter(Clone)").GetComponent<ConvertTextToSprite>();
			Assert.Equal("Attempt:" + attempt, counter.text);
		}
		Assert.Empty(Engine.Exceptions);

		// In a lobby he comes back at the spawn point instead.
		p = StartLevel(Scenes.Lobbies[0]);
		Input.SetAxis("Horizontal", -1f);
		Engine.Step(15);
		Input.SetAxis("Horizontal", 0f);
		Engine.Step(10);
		PlaceKillzone(p, KillzoneController.KILLZONE_TYPE.LAVA);
		Engine.Step(3);
		Assert.False(p.IsAlive());
		Assert.Equal(1, Count("LavaSplash(Clone)"));
		Engine.Step(90);
		Assert.Equal(Scenes.Lobbies[0], SceneManager.GetActiveScene().name);
		Assert.Same(p, Ninja());
		Assert.True(p.IsAlive());
		Assert.InRange(p.transform.position.x, -0.1f, 0.1f);
		Assert.Equal(Scenes.SpawnPosition.y, p.transform.position.y, 2);
		Assert.True(p.GetComponent<SpriteRenderer>().enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WinReplaysTheRunToWhereItEndedWithGhostsOfFailedAttempts()
	{
		// A failed attempt: run left into the spike.
		Player p = StartLevel("Level1G");
		Input.SetAxis("Horizontal", -1f);
		p = StepUntilReload(p);
		Input.SetAxis("Horizontal", 0f);

		// The winning run: jump once on the way and run into the WinPoint.
		Input.SetAxis("Horizontal", 1f);
		Engine.Step(10);
		Press("Jump");
		for (int i = 0; i < 200 && !GameManager.Instance.levelCompleted; i++) Engine.Step();
		Assert.True(GameManager.Instance.levelCompleted);
		Input.SetAxis("Horizontal", 0f);
		Engine.Step(20);
		Vector3 runEnd = p.transform.position;

		// The level comes back in replay mode with a ghost of the failed attempt.
		p = StepUntilReload(p);
		Assert.True(ReplayManager.Instance.isReplayMode);
		ShadowPlayer ghost = UnityEngine.Object.FindObjectOfType<ShadowPlayer>();
		Assert.NotNull(ghost);
		float ghostMinX = 0f;
		for (int i = 0; i < 300 && !p.replayDone; i++)
		{
			Engine.Step();
			if (ghost != null) ghostMinX = Mathf.Min(ghostMinX, ghost.transform.position.x);
		}
		Assert.True(p.replayDone);
		Assert.True(ghostMinX < Scenes.SpikeX + 1f, "ghost reached " + ghostMinX);
		Engine.Step(30);
		Assert.Equal(runEnd.x, p.transform.position.x, 2);
		Assert.Equal(runEnd.y, p.transform.position.y, 2);
		Assert.Empty(Engine.Exceptions);
	}

	static ConveryorController BuildConveyor(string name, float centerX, float speed)
	{
		GameObject go = Scenes.NewObject(name, new Vector3(centerX, -0.5f, 0f));
		go.tag = "Obstacle";
		go.layer = Scenes.LayerObstacle;
		Scenes.Add<BoxCollider2D>(go).size = new Vector2(2f, 1f);
		Scenes.Add<SpriteRenderer>(go).sprite = Scenes.Art("Level/Conveyor", 2f, 1f);
		Scenes.Add<Animator>(go);
		Scenes.AddSound(go);
		ConveryorController belt = Scenes.Add<ConveryorController>(go);
		belt.passengerMask = 1 << Scenes.LayerPlayer;
		belt.speed = speed;
		belt.verticalRayCount = 10;
		belt.loopSound = Scenes.Sound("SFX/Conveyor");
		Scenes.Activate(go);
		return belt;
	}

	[Fact]
	public void ConveyorsMoveANinjaOnTheirSeamOncePerFrame()
	{
		Player p = StartLevel("Level1G");
		// Two belt segments meeting under him: both find him with their rays.
		BuildConveyor("ConveyorA", -1f, -1f);
		BuildConveyor("ConveyorB", 1f, -1f);
		Engine.Step(2);

		for (int i = 0; i < 8; i++)
		{
			float x0 = p.transform.position.x;
			Engine.Step();
			Assert.Equal(-1f * Time.deltaTime, p.transform.position.x - x0, 4);
		}
		Assert.Equal(0.5f, p.transform.position.y, 2);
		Assert.Empty(Engine.Exceptions);
	}
}
