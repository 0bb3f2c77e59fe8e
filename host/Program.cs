using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. Registers the scenes, loads scene 0, then reads the player's
/// commands from standard input one a line and runs frames at a fixed step.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Commands.Boot();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string output = Commands.Execute(line);
			if (output.Length > 0)
			{
				Console.Write(output);
			}
		}
	}
}

/// <summary>
/// The input commands, callable by tests: tap X Y, drag X1 Y1 X2 Y2, key escape, press PATH,
/// pick PATH INDEX, wait SECONDS, look. Paths are '/'-separated object names from a root object.
/// </summary>
public static class Commands
{
	/// <summary>Seconds run after a tap, key, press or pick: long enough for a panel transition.</summary>
	public static float Settle = 0.5f;

	public static void Boot()
	{
		EngineHost.RegisterScene(0, "MainMenu", MainMenuScene.Build);
		EngineHost.RegisterScene(1, "Customize", CustomizeScene.Build);
		EngineHost.RegisterScene(2, "Level", LevelScene.Build);
		EngineHost.LoadScene(0);
		EngineHost.Run(Settle);
	}

	/// <summary>Runs one command and the frames it takes; returns what it prints (look, errors).</summary>
	public static string Execute(string line)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
		{
			return string.Empty;
		}
		switch (a[0])
		{
		case "tap":
			Touch(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[1]), F(a[2])));
			break;
		case "drag":
			Touch(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])));
			break;
		case "key":
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
			EngineHost.Run(Settle);
			break;
		case "press":
			GameObject target = Find(a[1]);
			UIButton button = target != null && IsShown(target.transform) ? target.GetComponent<UIButton>() : null;
			if (button == null)
			{
				return "no button shown at " + a[1] + "\n";
			}
			button.Press();
			EngineHost.Run(Settle);
			break;
		case "pick":
			target = Find(a[1]);
			UIScrollList list = target != null && IsShown(target.transform) ? target.GetComponent<UIScrollList>() : null;
			if (list == null)
			{
				return "no list shown at " + a[1] + "\n";
			}
			list.PickItem(int.Parse(a[2].TrimStart('#')));
			EngineHost.Run(Settle);
			break;
		case "wait":
			EngineHost.Run(F(a[1]));
			break;
		case "look":
			return Look();
		default:
			return "unknown command: " + a[0] + "\n";
		}
		return string.Empty;
	}

	private static float F(string s)
	{
		return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>A touch that begins at from, moves to to in a few frames and ends there.</summary>
	private static void Touch(Vector2 from, Vector2 to)
	{
		EngineHost.SetTouches(new Touch(from, TouchPhase.Began));
		EngineHost.Step();
		for (int i = 1; from != to && i <= 5; ++i)
		{
			EngineHost.SetTouches(new Touch(Vector2.Lerp(from, to, i / 5f), TouchPhase.Moved));
			EngineHost.Step();
		}
		EngineHost.SetTouches(new Touch(to, TouchPhase.Ended));
		EngineHost.Step();
		EngineHost.SetTouches();
		EngineHost.Run(Settle);
	}

	/// <summary>
	/// The object at a '/' path from a root object's name (inactive ones too), or null; a part "#N"
	/// is the Nth child, as look prints the items of a list.
	/// </summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		foreach (GameObject go in EngineHost.AllGameObjects())
		{
			Transform t = go.transform;
			if (t.parent != null || go.name != parts[0])
			{
				continue;
			}
			for (int i = 1; t != null && i < parts.Length; ++i)
			{
				Transform next = null;
				for (int c = 0; next == null && c < t.childCount; ++c)
				{
					if (parts[i] == "#" + c || t.GetChild(c).gameObject.name == parts[i])
					{
						next = t.GetChild(c);
					}
				}
				t = next;
			}
			if (t != null)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	private static string PathOf(Transform t)
	{
		if (t.parent == null)
		{
			return t.gameObject.name;
		}
		// List items, and children that share their name with a sibling, go by their index.
		string name = t.gameObject.name;
		int index = -1;
		bool shared = t.parent.GetComponent<UIScrollList>() != null;
		for (int c = 0; c < t.parent.childCount; ++c)
		{
			Transform sibling = t.parent.GetChild(c);
			if (sibling == t)
			{
				index = c;
			}
			else if (sibling.gameObject.name == name)
			{
				shared = true;
			}
		}
		return PathOf(t.parent) + "/" + (shared ? "#" + index : name);
	}

	/// <summary>Shown: active up to the root, and every panel above it showing.</summary>
	private static bool IsShown(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanelBase panel = t.GetComponent<UIPanelBase>();
			if (!t.gameObject.active || (panel != null && !panel.IsShowing))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The visible panels, the texts shown and each visible control's state; in a level also the
	/// board (see LevelScene.Look).
	/// </summary>
	public static string Look()
	{
		StringBuilder s = new StringBuilder("scene " + EngineHost.LoadedSceneName + "\n");
		foreach (GameObject go in EngineHost.AllGameObjects())
		{
			Transform t = go.transform;
			UIPanelBase panel = go.GetComponent<UIPanelBase>();
			if (panel != null && panel.IsShowing && IsShown(t))
			{
				s.Append("panel " + PathOf(t) + "\n");
			}
		}
		foreach (GameObject go in EngineHost.AllGameObjects())
		{
			Transform t = go.transform;
			if (!IsShown(t))
			{
				continue;
			}
			SpriteText text = go.GetComponent<SpriteText>();
			UIButton button = go.GetComponent<UIButton>();
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			UIScrollList list = go.GetComponent<UIScrollList>();
			PackedSprite sprite = go.GetComponent<PackedSprite>();
			if (text != null && !string.IsNullOrEmpty(text.Text))
			{
				s.Append("text " + PathOf(t) + " \"" + text.Text + "\"\n");
			}
			if (button != null && !(button is UIListItem))
			{
				s.Append("button " + PathOf(t) + " " + button.controlState + "\n");
			}
			if (bar != null)
			{
				s.Append("bar " + PathOf(t) + " " + bar.Value.ToString("0.00") + "\n");
			}
			if (list != null)
			{
				int selected = -1;
				for (int i = 0; i < list.Count; ++i)
				{
					selected = list.GetItem(i) == list.SelectedItem ? i : selected;
				}
				s.Append("list " + PathOf(t) + " " + list.Count + " items, selected #" + selected + "\n");
			}
			// Icons only; blank frames carry their index in the atlas rectangle (see SceneKit.Frames).
			if (sprite != null && go.name.StartsWith("Ico") && t.parent.GetComponent<UIListItem>() == null)
			{
				s.Append("sprite " + PathOf(t) + " frame " + (int)sprite.UVs.x + "\n");
			}
		}
		// In a level, where to tap on the globe.
		if (EngineHost.LoadedSceneName == "Level")
		{
			s.Append(LevelScene.Look());
		}
		return s.ToString();
	}
}
