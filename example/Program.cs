// The example host: starts the game at "Scene_Menu", runs frames of 1/30 s and takes commands
// from standard input, one a line (see the README), writing out what the game writes.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	const float Frame = 1 / 30f;

	static void Wait (float seconds)
	{
		// Runs whole frames until the seconds are reached or the game asks to quit; the 1e-4 slack
		// keeps float rounding from adding a frame, so "wait 0.1" runs 3 frames of 1/30 s, not 4.
		for (float t = 0; t < seconds - 1e-4f && !Engine.QuitRequested; t += Frame) Engine.Frame (Frame);
	}

	static void Main ()
	{
		// Numbers read from commands and written by the game then use a dot as decimal mark on any
		// machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Output = Console.WriteLine;
		Scenes.Register ();
		Engine.Load ("Scene_Menu");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null) {
			string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith ("#")) continue;
			// A missing argument or a number that does not parse throws, and nothing here catches
			// it.
			float F (int i) => float.Parse (w[i], CultureInfo.InvariantCulture);
			Console.WriteLine ("> " + line.Trim ());
			switch (w[0]) {
			case "wait": Wait (F (1)); break;
			case "tap": Input.Press (new Vector2 (F (1), F (2))); Wait (Frame); Input.Release (); Wait (Frame); break;
			case "hold": Input.Press (new Vector2 (F (1), F (2))); Wait (F (3)); Input.Release (); Wait (Frame); break;
			case "drag":
				// Presses at 11 evenly spaced points from the first point to the second, one per
				// frame; "drag 0 0 100 0" presses at x 0, 10, 20 and so on up to 100.
				for (int i = 0; i <= 10; i++) { Input.Press (new Vector2 (F (1) + (F (3) - F (1)) * i / 10, F (2) + (F (4) - F (2)) * i / 10)); Wait (Frame); }
				Input.Release (); Wait (Frame); break;
			// Sends only a key release; a name that is not a KeyCode member throws.
			case "key": Input.KeyUp (Enum.Parse<KeyCode> (w[1])); Wait (Frame); break;
			case "click": if (!Scenes.Click (w[1])) Console.WriteLine ("no button " + w[1] + " shown"); Wait (Frame); break;
			case "focus": Engine.Focus (false); Wait (Frame); Engine.Focus (true); Wait (Frame); break;
			case "show":
				foreach (var g in UnityEngine.Object.FindObjectsOfType (typeof (Transform)).Cast<Transform> ())
					Console.WriteLine ($"  {g.name} [{g.tag}] {g.position}");
				break;
			default: Console.WriteLine ("unknown command: " + w[0]); break;
			}
		}
	}
}
