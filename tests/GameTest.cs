/*
 * Base for every test class: the constructor resets the static engine, points PlayerPrefs at a
 * fresh temporary file, registers the scenes and captures console output in log, and Dispose
 * undoes each step. The helpers run frames through Program.Run and turn a control's text or an
 * object's name into a click at its centre.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine's state is static: each test starts from an empty engine and its own PlayerPrefs
// file, loads the example's scenes and drives them with the host's input.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Collects everything written to Console, so tests can search the log for messages or their
	/// absence.
	/// </summary>
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter stdout = Console.Out;

	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		Scenes.Register();
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(stdout);
		File.Delete(PlayerPrefs.path);
	}

	protected static void Load(string scene, int frames = 2)
	{
		Engine.LoadScene(scene);
		Program.Run(frames);
	}

	protected static void Run(int frames) { Program.Run(frames); }
	protected static string Screen { get { return Program.Screen(); } }
	protected static bool Shows(string text) { return GUI.controls.Any(c => c.text == text); }

	protected static void Click(string text, int frames = 2)
	{
		GUI.Control c = GUI.controls.First(x => x.text == text);
		Input.Click(c.rect.x + c.rect.width / 2, c.rect.y + c.rect.height / 2);
		Run(frames);
	}

	protected static void ClickObject(string name, int frames = 2)
	{
		Vector3 p = Camera.mainCamera.WorldToScreenPoint(GameObject.Find(name).transform.position);
		// WorldToScreenPoint counts y up from the bottom, so y is flipped to the top-down
		// coordinates used by the GUI rects.
		Input.Click(p.x, UnityEngine.Screen.height - p.y);
		Run(frames);
	}

	protected static void Type(string field, string text)
	{
		// The field is found by its current text, so callers pass what it holds now; one frame
		// gives it focus before typing.
		Click(field, 1);
		Input.Type(text);
		Run(2);
	}

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}
