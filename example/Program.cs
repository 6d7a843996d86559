// The host: starts the world at scene 0 and runs the commands of standard input, one a line (`#` starts a comment).
// Arguments: [unlockSaveOn|unlockSaveOff] [--data <save folder>] (default ~/.local/share/garage); the game reads only the first.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int d = Array.IndexOf(args, "--data");
		string data = d >= 0 && d + 1 < args.Length ? args[d + 1]
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "garage");
		Directory.CreateDirectory(data);
		Scenes.Start(data);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			int comment = line.IndexOf(" #");
			if (comment >= 0) line = line.Substring(0, comment);
			line = line.Trim();
			if (line == "quit") break;
			try { Command(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}

	// One command line (the tests run them too).
	public static void Command(string line)
	{
		string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string rest = line.Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "load": Application.LoadLevel(rest); break;
			case "click": if (!Click(rest)) Console.WriteLine(rest + ": collider disabled, not clicked"); break;
			case "point": Engine.pointerTarget = rest == "none" ? null : Find(rest); break;
			case "key": Input.SetKey(Key(w[1]), true); Engine.Step(); Input.SetKey(Key(w[1]), false); break;
			case "hold": Input.SetKey(Key(w[1]), true); break;
			case "release": Input.SetKey(Key(w[1]), false); break;
			case "axis": Input.SetAxis(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "mouse":
				int b = int.Parse(w[1]);
				if (w[2] != "up") Input.SetMouseButton(b, true);
				if (w[2] == "click") { Engine.Step(); Input.SetMouseButton(b, false); }
				if (w[2] == "up") Input.SetMouseButton(b, false);
				break;
			case "frames": Engine.Step(int.Parse(w[1])); break;
			case "labels":
				GameObject root = Find(rest);
				foreach (UILabel l in root.GetComponentsInChildren<UILabel>())
					Console.WriteLine(PathOf(l.transform) + ": " + l.text);
				break;
			case "type": // the path is the shortest start of the rest that names an active UIInput
				for (int i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
				{
					GameObject go = GameObject.Find(rest.Substring(0, i));
					if (go && go.GetComponent<UIInput>()) { go.GetComponent<UIInput>().text = rest.Substring(i + 1); return; }
				}
				throw new Exception("no input in " + rest);
			case "select": Find(w[1]).GetComponent<UIPopupList>().selection = w[2]; break;
			case "slide": Find(w[1]).GetComponent<UISlider>().sliderValue = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture); break;
			case "trigger": // what the physics engine sends: OnTriggerEnter/Stay/Exit with the other object's collider
				string[] t = w[2].Split(' ', 2);
				Find(w[1]).SendMessage("OnTrigger" + char.ToUpper(t[0][0]) + t[0].Substring(1), Find(t[1]).collider);
				break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	// What NGUI does on a click: OnClick to the object, unless its collider is disabled (then no ray hits it).
	public static bool Click(string path)
	{
		GameObject go = Find(path);
		if (go.collider && !go.collider.enabled) return false;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (!go) throw new Exception("no active object " + path);
		return go;
	}

	public static string PathOf(Transform t) { return t.parent ? PathOf(t.parent) + "/" + t.name : t.name; }
}
