/*
 * Shows a modal text dialog on this object's renderer: it sets TimeButton to state 0, turns off
 * camera control and the selector GUI, loads a text asset from Resources, word-wraps it into pages
 * sized to the renderer's on-screen area and types each page in line by line. Next and Prev turn
 * pages; the last page shows yes/no buttons or an input field, or just makes the dialog
 * dismissible, as set by the flags the Spawn variants set before calling Spawn. Answers go to
 * spawner by SendMessage with spawnerMethod and this dialog, and Dismiss hands time, camera and
 * GUI back and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.IO; // only needed for StringReader

public class SpawnDialog : MonoBehaviour {

	public Vector3 textFudge;
	public int lineLength = 465; // in pixels
	public int linesPerPage = 16; //this will be recalculated in Spawn() based on quad size
	public int lineMargin = 14;
	public int lineHeightInPixels = 18;
	public ArrayList pages;
	
	public GUIText dialogText;
	
	public DialogNext nextButton;
	public DialogPrev prevButton;
	
	public DialogChoice yesButton;
	public DialogDestroy destroyButton;
	public DialogChoice noButton;
	
	public DialogInput inputField;
	
	public bool optionsEnabled = false; //toggles display of Okay/Help/Cancel buttons
	public bool inputRequired = false;  //toggles display of input
	public bool levelIndependent = false; //if true, will load from Text(), else will load from Text(levelName)
	public bool dismissible = false;
	
	public int pageNumber = 0;
	
	public GameObject spawner;
	public string spawnerMethod;
	
	CameraControl cameraControl;
	
	/// <summary>
	/// Always 1 after Spawn; Dismiss casts it back to the TimeButton state to restore.
	/// </summary>
	float originalTimeScale;
	
	public void Awake() {
		// Any flags set in the inspector are cleared here; the Spawn helpers set them just before
		// calling Spawn.
		optionsEnabled = false;
		inputRequired = false;
		textFudge = new Vector3(0.3f,-0.25f,0);
		pageNumber = 0;
		cameraControl = (CameraControl) Camera.main.GetComponent(typeof(CameraControl));
	}
	
	public void Spawn (string targetName, GameObject spawnerObject, string method) {
		Spawn(targetName, spawnerObject, method, false);
	}
	
	public void Spawn (string targetName, GameObject spawnerObject, string method, bool titleOverride) {
		
		// Time state, camera control and selector GUI are taken here and handed back in Dismiss.
		originalTimeScale = 1.0f;
		TimeButton.ChangeState(0);
		cameraControl.enabled = false;
		ProjectInfo.selector.GUIActive(false);
		
		spawner = spawnerObject; 
		spawnerMethod = method;
		
		GUIText title = transform.Find("title").GetComponent(typeof(GUIText)) as GUIText;
		dialogText = transform.Find("text").GetComponent(typeof(GUIText)) as GUIText;
		
		// Corners come from the renderer's world-space bounds, projected through the GUI camera to
		// viewport coordinates for the GUIText positions.
		Vector3 startPosition = transform.position + renderer.bounds.extents; //top-right corner
		title.transform.position = ProjectInfo.guiCamera.WorldToViewportPoint(startPosition); //80,110
		
		Vector3 endPosition = transform.position; //top-left corner
		endPosition.x -= renderer.bounds.extents.x;
		endPosition.y += renderer.bounds.extents.y;
		
		Vector3 startPosOriginal = endPosition; //store this for later
		// textFudge shifts the body text inside the top-left corner; startPosOriginal keeps the
		// unshifted corner for measuring.
		endPosition += textFudge;
		dialogText.transform.position = ProjectInfo.guiCamera.WorldToViewportPoint(endPosition); //40,400
		
		// This is the bottom-right corner; width and height come from
		// projecting both corners to screen pixels.
		Vector3 bottomRight = new Vector3(startPosOriginal.x, startPosOriginal.y,startPosOriginal.z);
		bottomRight.x += renderer.bounds.size.x;
		bottomRight.y -= renderer.bounds.size.y;
		
		Vector3 screenSpaceTopLeft = ProjectInfo.guiCamera.WorldToScreenPoint(startPosOriginal);
		Vector3 screenSpaceBottomRight = ProjectInfo.guiCamera.WorldToScreenPoint(bottomRight); 

		float width = screenSpaceBottomRight.x - screenSpaceTopLeft.x;
		float height = screenSpaceTopLeft.y - screenSpaceBottomRight.y;
		
		// A box 479 pixels wide and 290 tall, with margin 14 and 18-pixel lines, gives lineLength
		// 465 and 16 lines per page.
		lineLength = (int) (width - lineMargin);
		linesPerPage = (int) (height / lineHeightInPixels);
		
		pages = new ArrayList();
		
		//code from here down is messy. Don't modify any paths.
		if (targetName.EndsWith("(Clone)"))
			targetName = targetName.Remove(targetName.LastIndexOf("("), 7);
		
		// The title becomes the date, the title's existing text, then the upper-cased name without
		// any (Clone) suffix.
		title.text = ProjectInfo.date + title.text + targetName.ToUpper();

		// With titleOverride, the method name instead of the target name picks the text asset.
		string pathName = targetName;
		if(titleOverride)
			pathName = method;
		
		TextAsset txt = null;
		
		// Assets are read from Resources/Text, in a per-level subfolder unless levelIndependent.
		if(levelIndependent)
			txt = (TextAsset) Resources.Load("Text/" + pathName, typeof(TextAsset));
		else 
			txt = (TextAsset)Resources.Load("Text/" + Application.loadedLevelName + "/" + pathName, typeof(TextAsset));
			
		// With no matching text asset, the dialog opens with no pages, its buttons set up as for a
		// single page.
		StringReader reader = new StringReader(txt ? txt.text : string.Empty);
		
		string line = reader.ReadLine();
		
		// The 1-based line being filled on the current page; it goes back to 1 whenever a page is
		// pushed.
		int lineCount = 1;
		string page = string.Empty;
		
		while(line != null)
		{
		
		
		
			if(lineCount > linesPerPage)
			{
				pages.Add(string.Copy(page));
				page = string.Empty;
				lineCount = 1;
			}
			// A blank line at the top of a page is dropped rather than kept as an empty first
			// line.
			if(line == string.Empty && lineCount == 1)
				line = reader.ReadLine();
			else
			{
				line = line.Replace("$LEVEL", Application.loadedLevelName); //server pages need level names
				line = line.Replace("$NAME", targetName); //and maybe the objects in question
				line = line.Replace("$PLAYERNAME", PlayerPrefs.GetString("Player Name")); //and a personalized welcome
				// Splits on single spaces, and each source line starts with a tab.
				string[] words = line.Split(" "[0]);
				
				page += "\t";
				
				for(int i=0;i<words.Length;i++)
				{
					words[i] = words[i].Trim();
					page = page + words[i] + " ";
					// Width is measured by rendering the growing page and reading its screen rect;
					// earlier lines already fit, so the widest line is the one being filled.
					dialogText.text = page;
					Rect textRect = dialogText.GetScreenRect();
					
					if(textRect.width > lineLength)
					{
						//this line had an extra word that didn't fit;
						//knock it off and roll it over to the next line
						page = page.Substring(0, page.Length - (words[i].Length + 1 ));
						// The word that overflowed starts the next line, or the next page when
						// this one is full.
						lineCount++;
						//handle a column overflow:
						if(lineCount > linesPerPage)
						{
							pages.Add(string.Copy(page));
							page = words[i] + " ";
							lineCount = 1;
						}
					
						else
							page = page + "\n" + words[i] + " ";
					}
				}
					
				
				line = reader.ReadLine();
					
				// Each source line ends with a newline and counts as one more line, besides any
				// wrapped lines it added.
				page = page + "\n";
				lineCount++;
			}
		}
		
		if(page != string.Empty)
			pages.Add(string.Copy(page));
		
		pageNumber = 0;
		// With no pages there is nothing to type in.
		if(pages.Count > 0)
			StartCoroutine(TypeInText((string)pages[pageNumber]));
		
		//set up buttons
		nextButton.Initialize(this);
		prevButton.Initialize(this);
		yesButton.Initialize(this);
		noButton.Initialize(this);
				
		ToggleInputField(false);
		ToggleDialogOptions(false);
		
		// Prev starts hidden on page 0; with fewer than two pages, the last-page choice below is
		// made at once, as Next makes it on reaching the last page.
		prevButton.gameObject.active = false;
		

		if (pages.Count < 2)
		{
			nextButton.gameObject.active = false;

			if (optionsEnabled)
				ToggleDialogOptions(true);
			else if (inputRequired)
				ToggleInputField(true);
			else
				dismissible = true;
		}		
	}
	
	public IEnumerator TypeInText(string textToType)
	{
		// If the page turns while typing, this coroutine keeps ticking but stops writing, leaving
		// the text to the new page's coroutine.
		int originalPageNumber = pageNumber;
		
		string[] lines = textToType.Split("\n"[0]);
		dialogText.text = string.Empty;
		
		int count = 0;
		
		while(count < lines.Length)
		{
			if(pageNumber == originalPageNumber)
				dialogText.text += lines[count] + "\n";
			
			// One line per frame, with the attached audio played for each.
			audio.Play();
			yield return null;
			
			count++;
		}
	}
	
	public void SpawnYesNo(string title, GameObject spawnerObject, string method, bool levelIndependent)
	{
		// SpawnInfoDialog sets this to true, while Spawn and the other helpers leave whatever
		// value it holds.
		this.levelIndependent = levelIndependent;
		optionsEnabled = true;
		Spawn (title, spawnerObject, method);
	}
	
	public void SpawnInfoDialog(GameObject target)
	{
		levelIndependent = true;
		// The dialog is its own spawner with an empty method, so Dismiss sends no message back.
		Spawn(target.name, this.gameObject, string.Empty);
	}
	
	public void SpawnInfoDialog(string title)
	{
		levelIndependent = true;
		Spawn(title, this.gameObject, string.Empty);
	}
	
	public string inputResponse;
	public string inputDefaultText = string.Empty;
	
	public void SpawnInputDialog(string title, GameObject spawnerObject, string method, string defaultText)
	{
		inputRequired = true;
		inputDefaultText = defaultText;
		Spawn (title, spawnerObject, method);
	}
	
	public void SpawnEventDialog(string title, GameObject spawnerObject, string method, bool useMethodNameInsteadOfTitle)
	{
		Spawn(title, spawnerObject, method, useMethodNameInsteadOfTitle);
	}
	
	public void Next()
	{
		pageNumber++;
		StartCoroutine(TypeInText((string)pages[pageNumber]));
		
		// On the last page the options win over the input field, and without either the dialog
		// just becomes dismissible.
		if (pageNumber == (pages.Count - 1))
		{
			nextButton.gameObject.active = false;

			if (optionsEnabled)
				ToggleDialogOptions(true);
			else if (inputRequired)
				ToggleInputField(true);
			else
				dismissible = true;
		}
		prevButton.gameObject.active = true;
	}
	
	public void Prev()
	{
		pageNumber--;
		StartCoroutine(TypeInText((string)pages[pageNumber]));
		
		if (pageNumber == 0)
			prevButton.gameObject.active = false;
		nextButton.gameObject.active = true;
		// Going back hides the options and input, as they belong only to the last page.
		if (optionsEnabled)
			ToggleDialogOptions(false);
		
		if(inputRequired)
			ToggleInputField(false);
	}
	
	public void ToggleDialogOptions(bool state)
	{
		yesButton.gameObject.SetActiveRecursively(state);
		noButton.gameObject.SetActiveRecursively(state);
		
		// Each call, showing or hiding, starts another WaitForAnswer coroutine.
		StartCoroutine("WaitForAnswer");
		
	}
	
	public void ToggleInputField(bool state)
	{
		inputField.gameObject.SetActiveRecursively(state);
		StartCoroutine("WaitForAnswer");
	}
	
	public bool answered = false;
	public bool yesnoResponse = false;
	
	public void Respond(bool choice)
	{
		yesnoResponse = choice;
		// The spawner's method gets this dialog and reads yesnoResponse or inputResponse from it;
		// the dialog is then hidden, not destroyed.
		spawner.SendMessage(spawnerMethod, this);
		Deprecate();
	}
	
	public void Respond(string choice)
	{
		print("response detected");
		inputResponse = choice;
		spawner.SendMessage(spawnerMethod, this);
		Deprecate();
	}
	
	public void Deprecate()
	{
		renderer.enabled = false;
		// Hides the renderer and every child while this object lives on, so Dismiss can still
		// destroy it.
		foreach(Transform child in transform) child.gameObject.SetActiveRecursively(false);
		
		print("dialog deprecating");
	}
	
	public IEnumerator Dismiss()
	{
		// Does nothing unless dismissible.
		if (dismissible) 
		{
			yield return null;
			
			// Plain dialogs tell the spawner here, as they have no Respond step; dialogs with
			// options or input already did so in Respond.
			if (!optionsEnabled && !inputRequired && spawnerMethod != string.Empty && spawner)
				spawner.SendMessage(spawnerMethod, this);
				
			cameraControl.enabled = true;
			TimeButton.ChangeState((int) originalTimeScale);
			ProjectInfo.selector.GUIActive(true);
			
			Destroy(this.gameObject);
		}
	}
	
	public IEnumerator WaitForAnswer()
	{
		// Polls once per frame until RendezVous sets answered.
		while(!answered)
			yield return null;
		
		print ("dialog answered");
		
		dismissible = true;
		
		StartCoroutine(Dismiss());
	}
	
	public void RendezVous()
	{
		answered = true;
	}
	
}
