using System;
using UnityEngine;

// The levels play/ knows, built in code as Unity would load them from their scene files.
static class Levels
{
	public static bool Build(string level)
	{
		switch (level)
		{
			case "empty":
				new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
				return true;
			default:
				return false;
		}
	}

	// Prints the texts on screen: every active GUIText and TextMesh with something to say.
	public static void Look()
	{
		foreach (GUIText t in (GUIText[])UnityEngine.Object.FindObjectsOfType(typeof(GUIText)))
			if (t.enabled && t.text != "") System.Console.WriteLine("[" + t.name + "] " + t.text);
		foreach (TextMesh t in (TextMesh[])UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			if (t.renderer == null || t.renderer.enabled) if (t.text != "") System.Console.WriteLine("[" + t.name + "] " + t.text);
	}
}
