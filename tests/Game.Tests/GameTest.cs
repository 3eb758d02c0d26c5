using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Base of every test class: each test is a fresh run of the game, with a save folder of its own
/// (removed afterwards), and the helpers the tests share.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	// Application.persistentDataPath; GameSavedManager writes SavePath + ".dat", inside folder.
	protected string SavePath { get { return Path.Combine(folder, "save"); } }
	protected string SaveFile { get { return SavePath + ".dat"; } }

	protected GameTest()
	{
		Engine.Reset();
		ResetStatics();
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = SavePath;
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	/// <summary>
	/// Puts every static field of the game's assembly back to what a new process holds: the
	/// field's default, then the type's static initializer run again.
	/// </summary>
	static void ResetStatics()
	{
		const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (FieldInfo f in type.GetFields(statics).Where(f => !f.IsLiteral && !f.IsInitOnly))
			{
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (type.TypeInitializer != null)
			{
				RunAgain(type.TypeInitializer);
			}
		}
	}

	// TypeInitializer.Invoke runs an initializer only once a process (.NET 10), so it is called
	// from a method made for it.
	static void RunAgain(ConstructorInfo initializer)
	{
		DynamicMethod run = new DynamicMethod("cctor", null, Type.EmptyTypes, initializer.Module, true);
		ILGenerator il = run.GetILGenerator();
		il.Emit(OpCodes.Call, initializer);
		il.Emit(OpCodes.Ret);
		run.Invoke(null, null);
	}

	// A new run of the game (statics and engine fresh) in scene, on this test's save.
	protected void NewRun(string scene)
	{
		ResetStatics();
		Scenes.Start(SavePath, scene);
	}

	// A new run in a level: the ninja has spawned, the level clock runs and he takes input (the
	// spawn places him on the first frame and unpauses him on the second).
	protected Player StartLevel(string scene = "Level1G")
	{
		NewRun(scene);
		Engine.Step(3);
		return GameManager.Instance.getPlayer();
	}

	// The save file as written, read without the game.
	protected GameSavedData ReadSave()
	{
		using (FileStream f = File.OpenRead(SaveFile))
		{
			return (GameSavedData)new BinaryFormatter().Deserialize(f);
		}
	}

	// The ninja of the scene (null while none is active).
	protected static Player Ninja()
	{
		return UnityEngine.Object.FindObjectOfType<Player>();
	}

	protected static void Click(string name)
	{
		Button b = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.gameObject.name == name && x.interactable);
		Assert.True(b != null, "no clickable " + name);
		b.onClick.Invoke();
	}

	protected static void WalkRightTo(float x)
	{
		Input.SetAxis("Horizontal", 1f);
		StepUntil(() => Ninja().transform.position.x >= x, 600, "ninja walks to " + x);
		Input.SetAxis("Horizontal", 0f);
	}

	protected static void WalkLeftTo(float x)
	{
		Input.SetAxis("Horizontal", -1f);
		StepUntil(() => Ninja().transform.position.x <= x, 600, "ninja walks to " + x);
		Input.SetAxis("Horizontal", 0f);
	}

	// Holds a button for one frame and lets go.
	protected static void Press(string button)
	{
		Input.SetButton(button, true);
		Engine.Step();
		Input.SetButton(button, false);
		Engine.Step();
	}

	// Steps until done holds; the test fails if it does not within maxFrames.
	protected static void StepUntil(Func<bool> done, int maxFrames, string what = "")
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			Engine.Step();
		}
		Assert.True(done(), "not within " + maxFrames + " frames: " + what + " (scene " + SceneManager.GetActiveScene().name + ")");
	}

	/// <summary>
	/// Steps until a new scene has replaced the ninja (a reload), at most maxFrames.
	/// </summary>
	protected static Player StepUntilReload(Player old, int maxFrames = 400)
	{
		for (int i = 0; i < maxFrames && Ninja() == old; i++) Engine.Step();
		Assert.NotSame(old, Ninja());
		Engine.Step(3);
		return Ninja();
	}

	protected static void StepUntilScene(string scene, int maxFrames)
	{
		StepUntil(() => SceneManager.GetActiveScene().name == scene, maxFrames, "scene " + scene);
		// The new scene's objects start.
		Engine.Step();
	}

	// How many objects of that name the scene holds.
	protected static int Count(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
	}

	// The text of the Text on the object at that name or path.
	protected static string TextAt(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}
}
