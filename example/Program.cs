using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: plays the engine's part for the game in src/ (through the stand-in in
/// stubs/UnityEngine). It loads the first scene, then reads typed commands from standard input,
/// one a line, as a keyboard and mouse would give them, and prints what the screen shows.
/// </summary>
public static class Program
{
	const string Help =
		"commands:\n" +
		"  hold NAME          hold a button (Jump, Weapon, SpecialAbility, Interact, Submit, Cancel)\n" +
		"  release NAME       release it\n" +
		"  axis NAME VALUE    set an axis (Horizontal, Vertical), e.g. axis Horizontal 1\n" +
		"  click OBJECTNAME   click the UI button on the active object of that name\n" +
		"  step N             run N frames (60 a second), then show\n" +
		"  show               print the scene, the visible texts and the ninja\n" +
		"  quit               end (so does the end of input)";

	public static int Main(string[] args)
	{
		string saveDir = Path.Combine(Directory.GetCurrentDirectory(), "saves");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--save" && i + 1 < args.Length)
			{
				saveDir = Path.GetFullPath(args[++i]);
			}
			else if (args[i] == "--help" || args[i] == "-h")
			{
				Console.WriteLine("usage: dotnet run --project example [-- --save DIR]");
				Console.WriteLine(Help);
				return 0;
			}
			else
			{
				Console.Error.WriteLine("unknown option: " + args[i]);
				return 2;
			}
		}

		Application.persistentDataPath = saveDir;
		Scenes.Install();
		SceneManager.LoadScene(Scenes.StartMenu);
		Engine.Step();
		Show();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || parts[0].StartsWith("#"))
			{
				continue;
			}
			string cmd = parts[0].ToLowerInvariant();
			if (cmd == "quit" || cmd == "exit")
			{
				break;
			}
			try
			{
				Run(cmd, parts);
			}
			catch (FormatException)
			{
				Console.WriteLine("? bad number in: " + line);
			}
			if (Application.QuitRequested)
			{
				Console.WriteLine("(the game asked to quit)");
				break;
			}
		}
		return 0;
	}

	static void Run(string cmd, string[] parts)
	{
		switch (cmd)
		{
		case "hold":
		case "release":
			if (parts.Length < 2)
			{
				Console.WriteLine("? " + cmd + " NAME");
				return;
			}
			Input.SetButton(parts[1], cmd == "hold");
			return;
		case "axis":
			if (parts.Length < 3)
			{
				Console.WriteLine("? axis NAME VALUE");
				return;
			}
			Input.SetAxis(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture));
			return;
		case "click":
			if (parts.Length < 2)
			{
				Console.WriteLine("? click OBJECTNAME");
				return;
			}
			Click(parts[1]);
			return;
		case "step":
			int frames = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
			for (int i = 0; i < frames && !Application.QuitRequested; i++)
			{
				Engine.Step();
			}
			Show();
			return;
		case "show":
			Show();
			return;
		case "help":
			Console.WriteLine(Help);
			return;
		default:
			Console.WriteLine("? unknown command '" + cmd + "' (help lists them)");
			return;
		}
	}

	/// <summary>
	/// A mouse click on a UI button: the onClick of the Button on the active object of that name.
	/// Like Unity, a button that is not interactable ignores the click.
	/// </summary>
	static void Click(string objectName)
	{
		Button found = null;
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
		{
			if (b.gameObject.name != objectName || !b.enabled)
			{
				continue;
			}
			if (found == null || (!found.interactable && b.interactable))
			{
				found = b;
			}
		}
		if (found == null)
		{
			Console.WriteLine("? no active button named " + objectName);
			return;
		}
		if (!found.interactable)
		{
			Console.WriteLine("(" + objectName + " is not interactable)");
			return;
		}
		Console.WriteLine("> click " + objectName);
		found.onClick.Invoke();
	}

	/// <summary>
	/// What the screen shows: the active scene, the visible UI texts, the sprite-text signs
	/// (lobby doors, attempt counter), the selected UI object and the ninja.
	/// </summary>
	public static void Show()
	{
		Console.Write(Describe());
	}

	public static string Describe()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat(CultureInfo.InvariantCulture, "== {0}  (frame {1}, time {2:0.00}s)\n",
			SceneManager.GetActiveScene().name, Engine.FrameCount, Time.time);

		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (IsVisible(t))
			{
				sb.AppendFormat("  {0}: {1}\n", TextOwner(t), t.text.Replace("\n", " / "));
			}
		}

		foreach (ConvertTextToSprite sign in UnityEngine.Object.FindObjectsOfType<ConvertTextToSprite>())
		{
			if (SignVisible(sign))
			{
				Transform parent = sign.transform.parent;
				string owner = parent != null ? parent.gameObject.name + "/" : "";
				sb.AppendFormat("  sign {0}{1}: {2}\n", owner, sign.gameObject.name.Replace("(Clone)", ""), sign.text);
			}
		}

		GameObject selected = EventSystem.current.currentSelectedGameObject;
		if (selected != null)
		{
			sb.AppendFormat("  selected: {0}\n", selected.name);
		}

		Player player = UnityEngine.Object.FindObjectOfType<Player>();
		if (player != null)
		{
			Vector3 pos = player.transform.position;
			sb.AppendFormat(CultureInfo.InvariantCulture, "  ninja: ({0:0.00}, {1:0.00}) {2}, {3}, facing {4}{5}\n",
				pos.x, pos.y, NinjaState(player), player.currentNinjaType, player.facingDir > 0 ? "right" : "left",
				player.hasCollectable ? ", has the collectable" : "");
		}
		return sb.ToString();
	}

	// A button's label is named after its button.
	static string TextOwner(Text t)
	{
		Transform parent = t.transform.parent;
		if (t.gameObject.name == "Text" && parent != null)
		{
			return parent.gameObject.name;
		}
		return t.gameObject.name;
	}

	// An enabled Text with text, on an active object, under no disabled Canvas.
	static bool IsVisible(Text t)
	{
		if (!t.enabled || !t.gameObject.activeInHierarchy || string.IsNullOrEmpty(t.text))
		{
			return false;
		}
		for (Transform tr = t.transform; tr != null; tr = tr.parent)
		{
			Canvas c = tr.GetComponent<Canvas>();
			if (c != null && !c.enabled)
			{
				return false;
			}
		}
		return true;
	}

	// A sign shows while it is in the camera's view and one of its letters is drawn and not faded
	// out.
	static bool SignVisible(ConvertTextToSprite sign)
	{
		if (string.IsNullOrEmpty(sign.text))
		{
			return false;
		}
		Camera cam = Camera.main;
		if (cam != null)
		{
			Vector3 v = cam.WorldToViewportPoint(sign.transform.position);
			if (v.x < -0.1f || v.x > 1.1f || v.y < -0.1f || v.y > 1.1f)
			{
				return false;
			}
		}
		foreach (SpriteRenderer letter in sign.GetComponentsInChildren<SpriteRenderer>())
		{
			if (letter.enabled && letter.color.a > 0.05f)
			{
				return true;
			}
		}
		return false;
	}

	static string NinjaState(Player p)
	{
		if (p.isDying) return "dying";
		if (!p.isAlive) return "dead";
		if (p.isPaused()) return "paused";
		if (p.isJumpCheering) return "cheering";
		if (p.wallSliding) return "wall sliding";
		if (p.inAir) return "in the air";
		if (p.isRunning) return "running";
		return "standing";
	}
}
