// The host program: starts the game's first scene (or the one named) and plays it from typed
// commands, one a line. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Registering every scene builder comes first, so that the scene named on the command
		// line, or Registration when none is named, can be loaded; a false result ends the program
		// before any frame runs.
		Scenes.Register();
		if (!Engine.LoadScene(args.Length > 0 ? args[0] : "Registration")) return;
		// One frame runs before the first command is read, so the scene's scripts have already run
		// once when the first listing is asked for.
		Engine.Frame();
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			// Splits at the first space only: w[0] is the command, and rest keeps everything after
			// it, spaces included, for type, key and move.
			string[] w = line.Trim().Split(new[] { ' ' }, 2);
			string rest = w.Length > 1 ? w[1] : "";
			// Every word of rest becomes a number, or 0 where it does not parse, and n always has
			// at least one entry: "click" alone gives {0}, and "click 10 abc" gives {10, 0}.
			float[] n = rest.Split(' ').Select(s => { float f; return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f; }).ToArray();
			switch (w[0])
			{
				// Input commands run two frames afterwards, or one for a mouse move, before the
				// next line is read.
				case "click": Input.Click(n[0], n.Length > 1 ? n[1] : 0); Run(2); break;
				case "mouse": Input.Move(n[0], n.Length > 1 ? n[1] : 0); Run(1); break;
				case "type": Input.Type(rest); Run(2); break;
				case "key": Input.Key(rest); Run(2); break;
				// The count is truncated, so "wait 2.9" runs 2 frames, and a negative or
				// unreadable count runs none.
				case "wait": Run((int)n[0]); break;
				case "screen": Console.Write(Screen()); break;
				case "objects": Console.Write(Objects()); break;
				case "move": Move(rest); break;
				case "quit": return;
				case "": break;
				default: Console.WriteLine("commands: click X Y, mouse X Y, type TEXT, key AXIS, wait N, screen, objects, move NAME X Y, quit"); break;
			}
		}
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames && !Application.isQuitting; i++) Engine.Frame();
	}

	public static string Screen()
	{
		string s = "scene " + Application.loadedLevelName + "\n";
		foreach (GUI.Control c in GUI.controls) s += c.kind + " \"" + c.text + "\" " + c.rect + "\n";
		foreach (GameObject g in UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)))
		{
			GUIText t = g.GetComponent<GUIText>();
			if (t != null) s += "text " + g.name + ": " + t.text + "\n";
		}
		return s;
	}

	public static string Objects()
	{
		string s = "";
		Camera camera = Camera.mainCamera;
		foreach (GameObject g in UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)))
		{
			s += g.name + " [" + g.tag + "] at " + g.transform.position;
			if (camera != null)
			{
				Vector3 p = camera.WorldToScreenPoint(g.transform.position);
				// Screen y is counted from the top, like GUI rects: on a 600-pixel-high screen,
				// p.y = 100 prints as 500.
				s += string.Format(CultureInfo.InvariantCulture, " screen {0:0} {1:0}", p.x, UnityEngine.Screen.height - p.y);
			}
			PackedSprite sprite = g.GetComponent<PackedSprite>();
			if (sprite != null) s += " sprite " + (sprite.anim ?? "-") + " frame " + sprite.frame + (sprite.paused ? " paused" : "") + (sprite.hidden ? " hidden" : "");
			s += "\n";
		}
		return s;
	}

	static void Move(string rest)
	{
		string[] w = rest.Split(' ');
		GameObject g = GameObject.Find(w[0]);
		// An unknown name and a line with fewer than two coordinates both print this message.
		if (g == null || w.Length < 3) { Console.WriteLine("no object " + w[0]); return; }
		g.transform.position = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), g.transform.position.z);
		// Clearing the velocity keeps a physics body from carrying its old motion into the new
		// place.
		if (g.rigidbody != null) g.rigidbody.velocity = Vector3.zero;
	}
}
