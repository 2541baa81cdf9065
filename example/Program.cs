// The console start: loads a level and plays it on typed lines (see README).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Length in seconds of every frame that Command steps, both for a wait and for the frames run
	/// after mouse input: 1/30 s, so a wait of 1 second covers about 30 frames.
	/// </summary>
	public const float Step = 1f / 30f;

	public static int Main(string[] args)
	{
		// The first argument picks the level, 0 when absent. The second argument, read below,
		// names the save folder.
		int level = args.Length > 0 ? int.Parse(args[0]) : 0;
		Scenes.Register();
		if (!Engine.HasLevel(level))
		{
			Console.Error.WriteLine("No level " + level);
			return 2;
		}
		// A relative folder, "save" by default, resolves against the current directory.
		// CreateDirectory leaves an existing folder as it is.
		string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "save");
		Directory.CreateDirectory(folder);
		Scenes.Start(level, folder);
		// How many entries of Engine.Errors have been printed so far, so that the loop after each
		// command prints only the new ones, each once.
		int errors = 0;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A null separator splits on any whitespace, and RemoveEmptyEntries drops the empty
			// words that runs of spaces would leave. Blank lines and lines whose first word starts
			// with # are skipped.
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			try
			{
				Console.Write(Command(words));
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.Error.WriteLine("? " + line + " (click X Y, down X Y, move X Y, up X Y, wait SECONDS, show)");
			}
			for (; errors < Engine.Errors.Count; errors++)
				Console.Error.WriteLine("error: " + Engine.Errors[errors]);
		}
		return 0;
	}

	static float Number(string word)
	{
		// The invariant culture makes "0.5" parse the same whatever the machine's locale is.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	public static string Command(string[] words)
	{
		switch (words[0])
		{
			case "click":
				// A click is a down then an up at the same point, with no frame stepped between
				// them.
				Engine.MouseDown(Number(words[1]), Number(words[2]));
				Engine.MouseUp(Number(words[1]), Number(words[2]));
				break;
			case "down":
				Engine.MouseDown(Number(words[1]), Number(words[2]));
				break;
			case "move":
				Engine.MouseMove(Number(words[1]), Number(words[2]));
				break;
			case "up":
				Engine.MouseUp(Number(words[1]), Number(words[2]));
				break;
			case "wait":
				// A wait returns at once and so skips the pending-input loop below.
				Engine.Run(Number(words[1]), Step);
				return string.Empty;
			case "show":
				return Show();
			default:
				throw new FormatException();
		}
		// After a mouse command, frames of Step seconds run until the engine reports no input
		// pending, before the next line is read.
		while (Engine.InputPending)
			Engine.Frame(Step);
		return string.Empty;
	}

	// The loaded level, the full-screen movies played since the last show, the GUI of the last Repaint,
	// and where each enabled renderer's object is on screen.
	public static string Show()
	{
		StringWriter w = new StringWriter();
		w.WriteLine("level " + Application.loadedLevel + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s");
		foreach (string movie in Handheld.Movies)
			w.WriteLine("  movie " + movie);
		// Clearing after listing means each movie appears in only one show.
		Handheld.Movies.Clear();
		foreach (GUIRecord r in GUI.Drawn)
			w.WriteLine("  " + r);
		// With no main camera, no renderers are listed.
		Camera camera = Camera.main;
		if (camera != null)
			foreach (Renderer renderer in UnityEngine.Object.FindObjectsOfType<Renderer>())
				if (renderer.enabled)
				{
					Vector3 p = camera.WorldToScreenPoint(renderer.transform.position);
					// Only points in front of the camera (z > 0) and inside the screen are listed.
					// Y is flipped so rows count from the top: with a height of 600, p.y 100
					// prints as 500.
					if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
						w.WriteLine("  " + renderer.name + " (" + renderer.GetType().Name + ") at " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(Screen.height - p.y));
				}
		return w.ToString();
	}
}
