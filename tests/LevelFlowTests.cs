/*
 * Drives whole levels through Host, stepping simulated time with Host.Run and Host.Step and
 * reading Application.loadedLevelName, PlayerPrefs and Time to see how levels are entered and
 * left. Each test stands up a level with the helpers of DialogTests, Build and LevelScriptTests.
 * It then presses buttons or starts coroutines and asserts at timed points. Every test ends by
 * requiring Host.errors to be empty, so any error logged along the way fails it.
 */
using UnityEngine;
using Xunit;

// The level flow (job 28): fades, load buttons, the title flare, quit, escape to exit, checkpoints, kept objects.
public class LevelFlowTests
{
	/// <summary>
	/// Builds a clickable object at a point. The BoxCollider is what a click lands on, and the
	/// requested component is read back through the typed lookup.
	/// </summary>
	static T Clickable<T>(string name, Vector3 position) where T : Component
	{
		GameObject go = Build.Object(name, null, typeof(BoxCollider), typeof(T));
		go.transform.position = position;
		return (T)go.GetComponent(typeof(T));
	}

	[Fact]
	public void FadeToLevelFadesInAndLoadsAndTheNewLevelFadesOut()
	{
		ProjectInfo hub = DialogTests.Level("shipyard_level_4");
		GUITexture screen = hub.faderObject.guiTexture;
		Assert.True(screen.enabled);
		Host.Run(1.5f);
		// The fader starts shown and is switched off once the level has faded in, within 1.5 s.
		Assert.False(screen.enabled);
		ProjectInfo.NewObjective("Fit a ship");
		ProjectInfo.SetTimeScale(2);
		Assert.Equal(2f, Time.timeScale);
		// A time scale of 2 gives a fixed step of 0.01, so the fixed step shrinks in proportion to
		// the scale.
		Assert.Equal(0.01f, Time.fixedDeltaTime);
		ProjectInfo.FadeToLevel("space_level_3");
		// Starting the fade at once puts time back to 1 and hides the objective text, before any
		// frame has run.
		Assert.True(Time.timeScale == 1f && !ProjectInfo.console.objectiveText.gameObject.active);
		Host.Run(2f);
		// Two seconds in, the fader is nearly opaque but the old level is still loaded; the load
		// comes only after the fade.
		Assert.True(screen.enabled && screen.color.a > 0.8f && Application.loadedLevelName == "shipyard_level_4");
		Host.Run(3f);
		Assert.Equal("space_level_3", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TitleButtonsQuitLoadAndStartTheSavedLevel()
	{
		Build.NewLevel("title");
		FlareAntifog flare = Build.Title("space_level_1");
		Host.Run(2f);
		DialogTests.Click(GameObject.Find("Quit"));
		Assert.True(Host.quit);
		// Set after the title is built: the flare's click loads this saved level, not
		// space_level_1.
		PlayerPrefs.SetString("CurrentLevel", "space_level_2");
		DialogTests.Click(flare.gameObject);
		Assert.Equal(1f, flare.antiFog.sizeGrow);
		// The flare plays for over 7 s before the level changes, and by 8 s the saved level is in.
		Host.Run(7f);
		Assert.Equal("title", Application.loadedLevelName);
		Host.Run(1f);
		Assert.Equal("space_level_2", Application.loadedLevelName);
		Build.NewLevel("title");
		LoadLevel credits;
		// The camera at z -10 looks along z at the button's collider at the origin, and Host.Step
		// starts the scene before the click.
		using (Host.Scene())
		{
			Build.Object("Main Camera", null, typeof(Camera)).tag = "MainCamera";
			Camera.main.transform.position = new Vector3(0, 0, -10);
			credits = Clickable<LoadLevel>("Credits", Vector3.zero);
			credits.level = "credits";
			credits.fader = (FadeGUITexture)Build.Object("Fader", null, typeof(GUITexture), typeof(FadeGUITexture)).GetComponent(typeof(FadeGUITexture));
		}
		Host.Step();
		DialogTests.Click(credits.gameObject);
		// The click only starts the fade; the credits level is loaded a second later.
		Assert.Equal("title", Application.loadedLevelName);
		Host.Run(1f);
		Assert.Equal("credits", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EscapeAsksReallyExitAndOnlyYesGoesToTheTitle()
	{
		DialogTests.Level("space_level_1");
		for (int i = 0; i < 2; i++)
		{
			// The first pass answers no and stays in the level, the second confirms with Select
			// and lands on the title; either way time runs at 1 again once the dialog is gone.
			DialogTests.Button("escape", true);
			SpawnDialog dialog = DialogTests.Open();
			Assert.Contains("return to the title screen?", DialogTests.Shown(dialog));
			if (i == 0) DialogTests.Click(dialog.noButton.gameObject);
			else DialogTests.Button("Select");
			Host.Step();
			Assert.Null(DialogTests.Open());
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(i == 0 ? "space_level_1" : "title", Application.loadedLevelName);
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CheckpointsKeptObjectsResolutionAndTheEndOfTheGame()
	{
		DialogTests.Level("space_level_2");
		Build.NavTargetPrefabs();
		using (Host.Scene())
		{
			Build.Object("SpaceInfo", null, typeof(SpaceInfo)).GetComponent<SpaceInfo>().checkpointThisLevel = true;
			Build.Object("Music", null, typeof(DontDestroyMe));
			Build.Object("Resolution", null, typeof(ForceRightResolution));
			LevelScriptTests.Ship("Winter", "provenance", Vector3.zero);
		}
		Host.Step();
		// One step after the scene starts, the checkpoint has saved this level and the resolution
		// is forced to 1280 by 800 full screen, also stored in the player prefs.
		Assert.Equal("space_level_2", PlayerPrefs.GetString("CurrentLevel"));
		Assert.True(Screen.width == 1280 && Screen.height == 800 && Screen.fullScreen);
		Assert.Equal(1, PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode"));
		Application.LoadLevel("space_level_3");
		Host.Step();
		// The DontDestroyMe object survives an ordinary level load.
		Assert.True(GameObject.Find("Music"));
		Assert.Equal(0, SpaceInfo.numberOfActiveFriendlies); // the Winter left with its level: none to count there
		Application.LoadLevel("shipyard_level_4");
		Host.Run(0.04f);
		// Once a shipyard level is loaded, the carried music object is gone within 0.04 s.
		Assert.Null(GameObject.Find("Music"));
		ShipyardInfo shipyard;
		using (Host.Scene())
		{
			shipyard = Build.Object("ShipyardInfo", null, typeof(ShipyardInfo)).GetComponent<ShipyardInfo>();
			shipyard.checkpointThisLevel = true;
			shipyard.startingComponents = new GameObject[0];
			shipyard.startingQuantities = new int[0];
			Build.Object("Main Camera", null, typeof(Camera)).tag = "MainCamera";
			Build.Object("Music", null, typeof(DontDestroyMe));
			// The player's fleet, kept to hand its ships on at the next level: the title has no fleet to take them.
			Build.Object("Active Fleet", null, typeof(SaveChildren)).GetComponent<SaveChildren>().preventImmediate = false;
		}
		shipyard.StartCoroutine(ProjectInfo.EndGame());
		// The shipyard level is already saved as current before any frame runs.
		Assert.Equal("shipyard_level_4", PlayerPrefs.GetString("CurrentLevel"));
		Host.Run(9.9f);
		// Just under 10 s the ending still shows; by 10.1 s the title is loaded, and the camera,
		// the music and the kept fleet have gone with the old level rather than following.
		Assert.True(Camera.main && GameObject.Find("Music"));
		Host.Run(0.2f);
		Assert.Equal("title", Application.loadedLevelName);
		Assert.True(Camera.main == null && GameObject.Find("Music") == null && GameObject.Find("Active Fleet") == null);
		Assert.Empty(Host.errors);
	}
}
