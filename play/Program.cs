/*
 * Each command becomes changes to Host's input state followed by Host.Step frames, and a press and
 * its release go on separate frames so a polling script sees both a down frame and an up frame.
 * Commands run one at a time in input order, and the loop ends at end of input or once Host.quit
 * is set.
 */
using System;
using System.Globalization;
using UnityEngine;

// The host example: it does the Unity player's part for the game's scripts. It builds the level named on the command
// line (Levels.cs), then reads one input line at a time and runs frames: see README.md for the input lines.
static class Program
{
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Frames(int count) { for (int i = 0; i < count; i++) Host.Step(); }

	static void Press(string control, bool pressed)
	{
		// A Primary or Secondary press also drives the "mouse 0" or "mouse 1" key, so scripts
		// polling either the key or the named button see it.
		if (control == "Primary" || control == "Secondary") Host.SetKey("mouse " + (control == "Primary" ? 0 : 1), pressed);
		Host.SetButton(control, pressed);
	}

	static void Main(string[] args)
	{
		// Assigned before the first LoadLevel so that call already has a loader.
		Host.LevelLoader = Levels.Load;
		Host.LoadLevel(args.Length > 0 ? args[0] : "shipyard_level_1");
		Host.Step();
		string line;
		while (!Host.quit && (line = System.Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			// rest keeps inner spaces, so "key left shift" passes "left shift" as one key name.
			string rest = line.Trim().Substring(w[0].Length).Trim();
			switch (w[0])
			{
				case "wait": Host.Run(F(w[1])); break;
				case "move": Host.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0)); Frames(1); break;
				case "click":
					Host.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0));
					string button = w.Length > 3 ? w[3] : "Primary";
					Press(button, true); Frames(1); Press(button, false); Frames(1);
					break;
				case "drag":
					Host.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0));
					Press("Primary", true); Frames(1);
					// Ten even steps, one frame each: dragging from 0 0 to 100 50 puts the mouse
					// at 30 15 on step 3 and at the end point on step 10.
					for (int i = 1; i <= 10; i++) { Host.SetMousePosition(new Vector3(F(w[1]) + (F(w[3]) - F(w[1])) * i / 10, F(w[2]) + (F(w[4]) - F(w[2])) * i / 10, 0)); Frames(1); }
					Press("Primary", false); Frames(1);
					break;
				case "key": Host.SetKey(rest, true); Frames(1); Host.SetKey(rest, false); Frames(1); break;
				case "type": Host.Type(rest.Replace("\\b", "\b")); Frames(1); break;
				case "button": Press(rest, true); Frames(1); Press(rest, false); Frames(1); break;
				// The axis returns to 0 without a frame of its own, so the wheel value is seen for
				// exactly one frame.
				case "scroll": Host.SetAxis("Mouse ScrollWheel", F(w[1])); Frames(1); Host.SetAxis("Mouse ScrollWheel", 0); break;
				case "look": Levels.Look(); break;
				default: System.Console.WriteLine("unknown input: " + line); break;
			}
		}
	}
}
