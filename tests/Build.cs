using UnityEngine;

// The tests' part of Build (the scene builders are play/Build.cs, compiled in here too).
static partial class Build
{
	public static void NewLevel(string level)
	{
		Host.Reset();
		Host.Output = null;
		Host.LevelLoader = name => true;
		Host.LoadLevel(level);
	}
}
