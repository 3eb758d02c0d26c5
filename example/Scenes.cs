using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene layouts. Unity would load them from scene files, which are not written; here each
/// scene's GameObjects are built when SceneManager raises sceneLoaded, the way Unity loads them:
/// every object is created inactive, its components are added and their inspector fields set,
/// then it is activated so Awake sees the fields. Prefabs are built the same way and handed to
/// Engine.MakePrefab. Missing art and sound are blank placeholders.
/// The example program and the tests both use these layouts.
/// </summary>
public static partial class Scenes
{
	// Layer table of the stand-in.
	public const int LayerDefault = 0;
	public const int LayerUI = 5;
	public const int LayerPlayer = 8;
	public const int LayerObstacle = 9;
	public const int LayerEnemy = 10;
	public const int LayerWeapon = 11;
	public const int LayerTrigger = 12;
	public const int LayerCollectable = 13;
	public const int LayerBoss = 14;
	public const int LayerAIPlayer = 15;

	// Scene names the game loads.
	public const string StartMenu = "_StartMenu";
	public const string OptionsMenu = "OptionsMenu";
	public const string StatsMenu = "StatsMenu";
	public const string IntroScene = "IntroScene";
	public const string CreditsMenu = "CreditsMenu";
	public const string CrashGameScene = "CrashGameScene";
	public const string SecretEndScene = "SecretEndScene";
	public const string Pong = "Pong";

	public static readonly string[] Lobbies = { "ZLevelGLobby", "ZLevelCLobby", "ZLevelBLobby" };
	public static readonly string[] BossTitles = { "BossScene1", "BossScene2", "BossScene3" };
	public static readonly string[] BossLevels = { "LevelBOSSG", "LevelBOSSC", "LevelBOSSB" };
	static readonly string[] worldLetters = { "G", "C", "B" };

	/// <summary>
	/// Level scene of world w (0 green, 1 purple, 2 black), number 1..10, e.g. "Level1G".
	/// </summary>
	public static string LevelName(int world, int number)
	{
		return "Level" + number + worldLetters[world];
	}

	/// <summary>
	/// Builds each scene by name when the stand-in loads it.
	/// </summary>
	public static void Install()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	/// <summary>
	/// Fresh start for a host or a test: clears the stand-in, points the save at saveDir, installs
	/// the layouts, loads the scene and runs one frame.
	/// </summary>
	public static void Start(string saveDir, string sceneName = StartMenu)
	{
		Engine.Reset();
		Application.persistentDataPath = saveDir;
		Install();
		SceneManager.LoadScene(sceneName);
		Engine.Step();
	}

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		Build(scene.name);
	}

	/// <summary>
	/// Builds the objects of the named scene into the (just loaded) active scene. Unknown names
	/// get only the objects every scene holds.
	/// </summary>
	public static void Build(string sceneName)
	{
		switch (sceneName)
		{
		case StartMenu:
			BuildStartMenu();
			return;
		case OptionsMenu:
			BuildOptionsMenu();
			return;
		case StatsMenu:
			BuildStatsMenu();
			return;
		case IntroScene:
			BuildIntroScene();
			return;
		case Pong:
			BuildPong();
			return;
		case CreditsMenu:
			BuildEmptyScene(PersistantManager.MUSIC_TYPES.CREDITS);
			return;
		case CrashGameScene:
			BuildEmptyScene(PersistantManager.MUSIC_TYPES.NONE);
			return;
		case SecretEndScene:
			BuildSecretEndScene();
			return;
		}

		for (int w = 0; w < 3; w++)
		{
			if (sceneName == Lobbies[w])
			{
				BuildLobby(w);
				return;
			}
			if (sceneName == BossTitles[w])
			{
				BuildBossTitle(w);
				return;
			}
			if (sceneName == BossLevels[w])
			{
				BuildLevel(sceneName, w, NextLevelAfter(sceneName), true, BossMusic(w));
				return;
			}
			for (int i = 1; i <= 10; i++)
			{
				if (sceneName == LevelName(w, i))
				{
					BuildLevel(sceneName, w, NextLevelAfter(sceneName), false, LevelMusic(w));
					return;
				}
			}
		}

		Debug.LogWarning("No layout for scene " + sceneName);
		BuildEmptyScene(PersistantManager.MUSIC_TYPES.NONE);
	}

	/// <summary>
	/// GameManager.nextLevel of a level, in LevelChooser's order: the ten levels of a world, then
	/// its boss title scene (the boss door only opens once 9 levels are done, else the game
	/// returns to the lobby), the boss level, then the next world's lobby; the last boss ends in
	/// the credits.
	/// </summary>
	public static string NextLevelAfter(string sceneName)
	{
		for (int w = 0; w < 3; w++)
		{
			for (int i = 1; i < 10; i++)
			{
				if (sceneName == LevelName(w, i))
				{
					return LevelName(w, i + 1);
				}
			}
			if (sceneName == LevelName(w, 10))
			{
				return BossTitles[w];
			}
			if (sceneName == BossLevels[w])
			{
				return w < 2 ? Lobbies[w + 1] : CreditsMenu;
			}
		}
		return CreditsMenu;
	}

	static GameModeManager.NINJA_TYPE WorldNinja(int world)
	{
		if (world == 0) return GameModeManager.NINJA_TYPE.GREEN_NINJA;
		if (world == 1) return GameModeManager.NINJA_TYPE.PURPLE_NINJA;
		return GameModeManager.NINJA_TYPE.BLACK_NINJA;
	}

	static PersistantManager.MUSIC_TYPES LevelMusic(int world)
	{
		if (world == 0) return PersistantManager.MUSIC_TYPES.FIELD1;
		if (world == 1) return PersistantManager.MUSIC_TYPES.CITY;
		return PersistantManager.MUSIC_TYPES.CAVE;
	}

	static PersistantManager.MUSIC_TYPES BossMusic(int world)
	{
		if (world == 0) return PersistantManager.MUSIC_TYPES.BOSS1;
		if (world == 1) return PersistantManager.MUSIC_TYPES.BOSS2;
		return PersistantManager.MUSIC_TYPES.BOSS3;
	}

	// ------------------------------------------------------------------ building blocks

	/// <summary>
	/// A new inactive GameObject (Unity builds a scene's objects before waking them).
	/// </summary>
	public static GameObject NewObject(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
		}
		else
		{
			go.transform.position = position;
		}
		return go;
	}

	public static GameObject NewObject(string name)
	{
		return NewObject(name, Vector3.zero, null);
	}

	/// <summary>
	/// A new child object (inactive itself only if its parent is); its position is local.
	/// </summary>
	public static GameObject NewChild(GameObject parent, string name, Vector3 localPosition = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>
	/// The component of type T, added if the object does not have one yet (a RequireComponent may
	/// already have added it).
	/// </summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		if (c == null || c.gameObject != go)
		{
			c = go.AddComponent<T>();
		}
		return c;
	}

	/// <summary>
	/// Wakes an object built inactive: its components' Awake and OnEnable run now.
	/// </summary>
	public static GameObject Activate(GameObject go)
	{
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// Turns an object built inactive into a prefab: a template that Instantiate copies. It is
	/// made a template first and then set active, so its own scripts never run while the copies
	/// come out active (and wake) like a Unity prefab's.
	/// </summary>
	public static GameObject Prefab(GameObject go)
	{
		Engine.MakePrefab(go);
		go.SetActive(true);
		return go;
	}

	// Blank placeholders for the missing art and sound.
	public static Sprite Art(string name)
	{
		Sprite s = new Sprite();
		s.name = name;
		return s;
	}

	public static Sprite Art(string name, float width, float height)
	{
		Sprite s = Art(name);
		s.bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f));
		return s;
	}

	public static AudioClip Sound(string name)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		return c;
	}

	public static RuntimeAnimatorController AnimController(string name)
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.name = name;
		return c;
	}

	public static Material Mat(string name)
	{
		Material m = new Material();
		m.name = name;
		return m;
	}

	/// <summary>
	/// Solid block on the Obstacle layer (ground, wall, platform) centred at center.
	/// </summary>
	public static GameObject Block(string name, Vector2 center, Vector2 size, string tag = "Obstacle")
	{
		GameObject go = NewObject(name, center);
		go.tag = tag;
		go.layer = LayerObstacle;
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = size;
		SpriteRenderer sr = Add<SpriteRenderer>(go);
		sr.sprite = Art(name, size.x, size.y);
		return Activate(go);
	}

	/// <summary>
	/// An inactive object with a box trigger of the given size, ready for a script.
	/// </summary>
	public static GameObject TriggerBox(string name, Vector2 center, Vector2 size, int layer = LayerTrigger, string tag = "Untagged")
	{
		GameObject go = NewObject(name, center);
		go.layer = layer;
		go.tag = tag;
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = size;
		box.isTrigger = true;
		return go;
	}

	/// <summary>
	/// AudioSource plus the game's AudioSFXController, as every sounding object has them.
	/// </summary>
	public static AudioSFXController AddSound(GameObject go)
	{
		Add<AudioSource>(go).playOnAwake = false;
		return Add<AudioSFXController>(go);
	}
}
