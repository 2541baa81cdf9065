// Test helpers: a fresh world a test, with its own save folder, played through the example's host calls.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Engine, GUI and game state are static and shared, which is why the assembly runs tests one at a
/// time.
/// </summary>
public abstract class World : IDisposable
{
	/// <summary>
	/// A folder of its own per test, so no test reads another's save.
	/// </summary>
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "klang-tests", Guid.NewGuid().ToString("N"));

	protected World()
	{
		Directory.CreateDirectory(SaveFolder);
		// A fixed seed makes spawns repeatable from run to run.
		UnityEngine.Random.seed = 7;
	}

	protected void Start(int level)
	{
		Scenes.Start(level, SaveFolder);
	}

	protected static void Wait(float seconds)
	{
		Engine.Run(seconds, Program.Step);
	}

	protected static string Input(params string[] words)
	{
		return Program.Command(words);
	}

	protected static void Tap(float x, float y)
	{
		// Invariant culture keeps a '.' decimal point in the command words under any locale.
		Input("click", x.ToString(System.Globalization.CultureInfo.InvariantCulture), y.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	// Taps the middle of a screen rect.
	protected static void Tap(Rect screen)
	{
		Tap(screen.x + screen.width / 2, screen.y + screen.height / 2);
	}

	protected static void Drag(Vector2 from, Vector2 to, int steps = 10)
	{
		Engine.MouseDown(from.x, from.y);
		for (int i = 1; i <= steps; i++)
			Engine.MouseMove(Mathf.Lerp(from.x, to.x, i / (float)steps), Mathf.Lerp(from.y, to.y, i / (float)steps));
		Engine.MouseUp(to.x, to.y);
		// Frames run until the queued input has been handled, so the next assertion sees the
		// drag's effect.
		while (Engine.InputPending)
			Engine.Frame(Program.Step);
	}

	// What the last Repaint drew, found by its text.
	protected static GUIRecord Shown(string text)
	{
		return GUI.Drawn.FirstOrDefault(r => r.text == text);
	}

	protected static bool Showing(string text)
	{
		return Shown(text) != null;
	}

	// Taps the middle of what the screen shows with this text (or, for blank art, this style).
	protected static void TapOn(string textOrStyle)
	{
		// Labels are skipped in favour of a tappable record with the same text; art with no text
		// is matched by style instead.
		GUIRecord r = GUI.Drawn.FirstOrDefault(d => d.text == textOrStyle && d.kind != "Label") ?? GUI.Drawn.FirstOrDefault(d => d.style == textOrStyle);
		Assert.True(r != null, "nothing shown as " + textOrStyle + ": " + string.Join(" | ", GUI.Drawn.Select(d => d.text + "/" + d.style)));
		Tap(r.screen);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
	}

	protected static void NoErrors()
	{
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	public void Dispose()
	{
		// Reset runs first; a folder that cannot be deleted is left behind rather than failing the
		// test.
		Engine.Reset(SaveFolder);
		try
		{
			Directory.Delete(SaveFolder, true);
		}
		catch (IOException)
		{
		}
	}
}
