using System.IO;
using UnityEngine;
using Xunit;

// Dialogs (job 26): the "msgwindow" prefab opened through ProjectInfo, its text from Resources/Text, its pages and answers.
public class DialogTests
{
	internal static GameObject window;

	// A level of that name with the hub and the msgwindow prefab, run a frame so the hub's scripts have started.
	internal static ProjectInfo Level(string level)
	{
		Build.NewLevel(level);
		window = Build.MessageWindowPrefab();
		ProjectInfo hub = Hub(level);
		Host.Step();
		return hub;
	}

	// The hub as the level holds it, with its HUD (target camera, scanner) in a space level.
	internal static ProjectInfo Hub(string level)
	{
		using (Host.Scene())
		{
			ProjectInfo hub = Build.Hub();
			if (level.StartsWith("space")) Build.Hud(hub);
			return hub;
		}
	}

	// A click where the object shows (the GUI ray's layers through the GUI camera, else the main camera), as play/ clicks.
	internal static void Click(GameObject target)
	{
		Camera camera = ((1 << target.layer) & 69888) != 0 ? ProjectInfo.guiCamera : Camera.main;
		Host.SetMousePosition(camera.WorldToScreenPoint(target.transform.position));
		Host.SetKey("mouse 0", true);
		Button("Primary");
		Host.SetKey("mouse 0", false);
	}

	// A button (or with key, a key) pressed for a frame, then released for a frame.
	internal static void Button(string name, bool key = false)
	{
		if (key) Host.SetKey(name, true); else Host.SetButton(name, true);
		Host.Step();
		if (key) Host.SetKey(name, false); else Host.SetButton(name, false);
		Host.Step();
	}

	internal static SpawnDialog Open() { return (SpawnDialog)Object.FindObjectOfType(typeof(SpawnDialog)); }

	// What the dialog shows once its page has typed in.
	internal static string Shown(SpawnDialog dialog)
	{
		Host.Run(0.3f);
		return dialog.dialogText.text;
	}

	[Fact]
	public void InfoDialogPagesItsWrappedTextPausingTimeUntilClosed()
	{
		ProjectInfo hub = Level("space_level_1");
		window.transform.localScale = new Vector3(1, 0.25f, 1); // a window four lines high
		SpawnDialog dialog = ProjectInfo.SpawnInfoDialog("generator");
		Assert.Equal(0f, Time.timeScale);
		Assert.False(hub.selectorObject.mainCameraControl.enabled);
		Assert.Equal("12/06/53 GENERATOR", dialog.transform.Find("title").guiText.text);
		Assert.Equal(4, dialog.linesPerPage);
		Assert.Equal(2, dialog.pages.Count);
		string first = (string)dialog.pages[0];
		Assert.Equal(first.Split('\n')[0] + "\n", dialog.dialogText.text);
		Assert.Equal(first + "\n", Shown(dialog));
		string words = "";
		int count = 0;
		foreach (string page in dialog.pages)
		{
			string[] lines = page.TrimEnd('\n').Split('\n');
			Assert.InRange(lines.Length, 1, 4);
			foreach (string line in lines)
			{
				dialog.dialogText.text = line;
				Assert.InRange(dialog.dialogText.GetScreenRect().width, 1, dialog.lineLength);
				if (line.Trim() != "") words += line.Trim() + " ";
				count++;
			}
		}
		Assert.Equal(6, count); // three lines, two of them wrapped, and the blank one between
		string text = File.ReadAllText(Path.Combine(Application.dataPath, "Resources/Text/generator.txt")).Replace("$NAME", "generator");
		Assert.Equal(string.Join(" ", text.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries)) + " ", words);

		Click(dialog.gameObject);
		Assert.True(dialog && !dialog.prevButton.gameObject.active && !dialog.yesButton.gameObject.active && !dialog.inputField.gameObject.active);
		Click(dialog.nextButton.gameObject);
		Assert.Equal((string)dialog.pages[1] + "\n", Shown(dialog));
		Assert.True(dialog.prevButton.gameObject.active && !dialog.nextButton.gameObject.active && dialog.dismissible);
		Click(dialog.prevButton.gameObject);
		Assert.Equal(first + "\n", Shown(dialog));
		Assert.True(!dialog.prevButton.gameObject.active && dialog.nextButton.gameObject.active);
		Click(dialog.gameObject);
		Assert.True(dialog == null);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(hub.selectorObject.mainCameraControl.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TextIsReadForTheLevelOrAloneWithItsPlaceholdersFilled()
	{
		Level("space_level_2");
		PlayerPrefs.SetString("Player Name", "Ada");
		GameObject spawner = Build.Object("spawner");
		SpawnDialog nowhere = ProjectInfo.SpawnEventDialog("Nowhere", spawner, "", false);
		Assert.Empty(nowhere.pages);
		Click(nowhere.gameObject); // with no text, a click still closes it and time runs again
		Host.Step();
		Assert.True(nowhere == null && Time.timeScale == 1f);
		Assert.Contains("\tWelcome to the bridge, Ada. \n", Shown(ProjectInfo.SpawnEventDialog("Names", spawner, "", false)));
		SpawnDialog retry = ProjectInfo.SpawnYesNoDialog("Retry?", spawner, "Retry", true);
		Assert.Contains("\tTry space_level_2 again from the last checkpoint? \n", Shown(retry));
		Assert.True(retry.yesButton.gameObject.active && retry.noButton.gameObject.active && !retry.nextButton.gameObject.active);
		SpawnDialog info = ProjectInfo.SpawnInfoDialog(Build.Object("generator(Clone)"));
		Assert.Equal("12/06/53 GENERATOR", info.transform.Find("title").guiText.text);
		Assert.StartsWith("\tThe generator keeps", Shown(info));
		Assert.Empty(Host.errors);
	}
}
