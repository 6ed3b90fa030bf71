/*
 * Runs a six-frame shelf that shows scaled display copies of the player's ships, of the stock
 * components when docked, or of the parts of one chosen ship, and lets the player scroll, pick and
 * spawn from it. Start must run first: it sorts the ships by name, builds one display object per
 * ship and per stock component, lays them out left to right one frame spacing apart and shows the
 * first window. Each list keeps a half-open window [from, to) of at most six visible entries.
 * activeArray names the list on show, and the scroll and window methods move that window and keep
 * the previous and next buttons in step. Picking a ship whose hull is inactive makes a ghost
 * preview, which JumpInAll later turns into the real ship at the ghost's place; picking a stock
 * component spawns a copy and takes one from its stock, which ReturnComponent gives back.
 */
using UnityEngine;
using System.Collections;

public class ShipyardShelf : MonoBehaviour { 
	/// <summary>
	/// Fraction of the first frame's width that a component entry's larger side is scaled to fill;
	/// ship_scaling_factor does the same for ship entries.
	/// </summary>
	public float comp_scaling_factor = 0.75f;
	public float ship_scaling_factor = 0.9f;
	/// <summary>
	/// Offset subtracted from a component entry's position to place its stock count label.
	/// </summary>
	public Vector3 stockPosition = new Vector3(0f,0f,0f);
	public GameObject labelPrefab;
	/// <summary>
	/// Distance the name label sits below the entry's bounds center, on the y axis.
	/// </summary>
	public float labelXBelowObject;
	/// <summary>
	/// Character count after which CreateLabelFor breaks a label line; spaces are not counted.
	/// </summary>
	public float labelLineLength;

	public GameObject nextButton;
	public GameObject prevButton;

	/// <summary>
	/// Added to the z of each shelf entry; instantiatedZ is the z given to a component spawned from
	/// the shelf.
	/// </summary>
	public float loadedZ = -5.0f;
	public float instantiatedZ = -1.0f;

	/// <summary>
	/// Display copies in the same order as extantShips, so index i of one matches index i of the
	/// other; RecolorListOfShips and SelectFromWindow rely on this.
	/// </summary>
	private GameObject[] listOfShips;
	private ShipInfo[] extantShips = new ShipInfo[0];
	/// <summary>
	/// listOfComponents matches actualComponents index for index, and listOfShipComponents matches
	/// actualShipComponents in the same way.
	/// </summary>
	private GameObject[] listOfComponents;
	private GameObject[] actualComponents;
	private GameObject[] listOfShipComponents;
	private Component[] actualShipComponents;
	/// <summary>
	/// Three lists filled together by SelectFromWindow, so entry i of each is a ghost preview, the
	/// real ship it stands for and that ship's shelf entry.
	/// </summary>
	private ArrayList listOfGhosts = new ArrayList();
	private ArrayList ghostOriginals = new ArrayList();
	private ArrayList shipsLoadedAsGhosts = new ArrayList();

	/// <summary>
	/// The list now on show: listOfShips, listOfComponents or listOfShipComponents. Scrolling and
	/// window picks compare against it by reference.
	/// </summary>
	private GameObject[] activeArray;

	private int currentWindowNumber;

	private Transform firstFrame;
	/// <summary>
	/// Spacing of the frames, taken in Start as a fifth of the distance from Frame1 to Frame6.
	/// </summary>
	private float distanceBetweenFrames;

	private bool errorLoadingShip;

	/// <summary>
	/// Each from/to pair is the half-open window of visible indices for one list, at most six wide.
	/// They are floats and are cast to int wherever they index.
	/// </summary>
	private float from_ship;
	private float to_ship;
	
	private float from_component;
	private float to_component;

	private float from_selected;
	private float to_selected;

	public ToggleButton currentToggleButton;
	public ToggleButton saveButton;

	/// <summary>
	/// Tracks which list the player last chose; ListShipComponents uses it to decide whether a
	/// rebuilt part list is shown at once.
	/// </summary>
	public CurrentView currentView = CurrentView.ships;

	public bool firstResponse;
	public bool secondResponse; 
	
	/// <summary>
	/// Rebuilds the whole shelf and is also rerun by LoadFromWindow, so it first destroys any
	/// entries left from an earlier run. It waits one frame before reading any ship list.
	/// </summary>
	public IEnumerator Start(){
		yield return null;
		
		// Docked, the shelf offers the shipyard's ships; in space it offers the player faction's
		// ships found in the scene.
		if(ProjectInfo.docked) extantShips = ShipyardInfo.GetAvailableShips();
		else extantShips = SpaceInfo.FindShipsInScene(ProjectInfo.playerFaction);
		
		ArrayList shipNames = new ArrayList();
		ArrayList orderedExtantShips = new ArrayList();
		
		for(int extantIndex = 0; extantIndex < extantShips.Length; extantIndex++){
			shipNames.Add(extantShips[extantIndex].gameObject.name);
		}
		
		// Ships are shown in name order. Each sorted name collects every ship with that name, so
		// a name shared by several ships collects them all at its first place and is then skipped.
		shipNames.Sort();
		
		for(int nameIndex = 0; nameIndex < shipNames.Count; nameIndex++){
			if(nameIndex > 0 && (string)shipNames[nameIndex] == (string)shipNames[nameIndex - 1]) continue;
			for(int extantIndex = 0; extantIndex < extantShips.Length; extantIndex++){
				if((string)shipNames[nameIndex] == extantShips[extantIndex].gameObject.name){
					orderedExtantShips.Add(extantShips[extantIndex]);
				}
			}	
		}
		
		extantShips = orderedExtantShips.ToArray(typeof(ShipInfo)) as ShipInfo[];
		
		firstFrame = transform.Find("Frame1");
		Vector3 lastFramePosition = transform.Find("Frame6").position;
		
		// Six frames from Frame1 to Frame6 give five gaps; for example, frames 10 units apart give
		// a spacing of 2.
		distanceBetweenFrames = Vector3.Distance(firstFrame.position, lastFramePosition)/5;

		from_ship = 0;
		to_ship = extantShips.Length;

		// Only six entries are visible at once; with 3 ships the window is [0, 3), with 9 it is
		// [0, 6).
		if(to_ship > 6) to_ship = 6;

		// On a rerun the old entries are destroyed, along with the labels under them, before the
		// arrays are replaced.
		if(listOfShips != null){
			foreach(GameObject ship in listOfShips){
				Destroy(ship);
			} 
		}
		
		if(listOfComponents != null){
			foreach(GameObject loadedComponent in listOfComponents){
				Destroy(loadedComponent);
			}
		}
		
	    listOfShips = new GameObject[extantShips.Length];
		Vector3 position = firstFrame.position;
		
		int shipIndex = 0;
		foreach(ShipInfo extantShip in extantShips){
			Transform hull = extantShip.hull;
						
			listOfShips[shipIndex] = new GameObject(extantShip.gameObject.name);
			
			MeshFilter shipFilter = listOfShips[shipIndex].AddComponent(typeof(MeshFilter)) as MeshFilter;
			MeshFilter shipCombo = Combiner.Combine(hull.gameObject);
			shipFilter.mesh = shipCombo.sharedMesh;
			
			listOfShips[shipIndex].AddComponent(typeof(MeshRenderer));
			listOfShips[shipIndex].renderer.sharedMaterial = hull.renderer.sharedMaterial;
			
			print("evaluating color of ship " + Time.time);
			
			// A ship whose hull is inactive is shown at half the player faction color (dividing a
			// Color halves its alpha too). Any other ship takes the color of the faction named by
			// its tag.
			if(!extantShip.hull.gameObject.active){
				Color dimmedColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
				dimmedColor /= 2;
				VERTEXCOLORSET.Set(shipFilter, dimmedColor);
			}
			else VERTEXCOLORSET.Set(shipFilter, ProjectInfo.GetFactionColor(extantShip.tag));
			
			listOfShips[shipIndex].transform.position = position;
			Vector3 shipPosition = listOfShips[shipIndex].transform.position;
			shipPosition.z += loadedZ;
			listOfShips[shipIndex].transform.position = shipPosition;
			listOfShips[shipIndex].transform.parent = transform;
			// Layer 8 is given to every shelf entry and label.
			listOfShips[shipIndex].layer = 8;
				
			// The larger of width and height is scaled to ship_scaling_factor of the frame width;
			// a frame 2 wide and a ship 4 wide give 2/4 × 0.9 = 0.45.
			float largerSide;
			if(listOfShips[shipIndex].renderer.bounds.size.y <= listOfShips[shipIndex].renderer.bounds.size.x) largerSide = listOfShips[shipIndex].renderer.bounds.size.x;
			else largerSide = listOfShips[shipIndex].renderer.bounds.size.y;	
			
			float scaling_factor = firstFrame.renderer.bounds.size.x/largerSide;
			scaling_factor = scaling_factor * ship_scaling_factor;
			listOfShips[shipIndex].transform.localScale = listOfShips[shipIndex].transform.localScale * scaling_factor;
			
			// After scaling, the entry is moved so its bounds center lands where its pivot was, on
			// the frame position with loadedZ added.
			Vector3 recenter = listOfShips[shipIndex].transform.position - listOfShips[shipIndex].renderer.bounds.center;
			listOfShips[shipIndex].transform.position = listOfShips[shipIndex].transform.position + recenter;
			
			// Ship labels show the whole name.
			CreateLabelFor(listOfShips[shipIndex], 0);
			
			// Every entry starts hidden; only those inside the window are shown after the loop.
			listOfShips[shipIndex].SetActiveRecursively(false);
			
			position.x += distanceBetweenFrames;
			
			shipIndex++;
		}
		
		for(int shipToDisplay = (int)from_ship; shipToDisplay < to_ship; shipToDisplay++) listOfShips[shipToDisplay].SetActiveRecursively(true);	
		
		if(ProjectInfo.docked){
			// Docked, the components are the keys of the stock table, whose values are the counts.
			// In space there are none, so the component view stays empty.
			actualComponents = new GameObject[ShipyardInfo.allAvailableComponents.Count]; 	
			ShipyardInfo.allAvailableComponents.Keys.CopyTo(actualComponents, 0);
		}
		else actualComponents = new GameObject[0];
		
		from_component = 0;
		to_component =	actualComponents.Length;

		if(to_component > 6) to_component = 6;

		listOfComponents = new GameObject[actualComponents.Length];		
	
		position = firstFrame.position;	
		
		for(int componentIndex = 0; componentIndex < actualComponents.Length; componentIndex++){
							
			// Component entries are scaled like ship entries but are not recentered.
			listOfComponents[componentIndex] = new GameObject(actualComponents[componentIndex].name);
			MeshFilter filter = listOfComponents[componentIndex].AddComponent(typeof(MeshFilter)) as MeshFilter;
			filter.sharedMesh = (actualComponents[componentIndex].GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;
			
			VERTEXCOLORSET.Set(filter, ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString()));
			
			listOfComponents[componentIndex].AddComponent(typeof(MeshRenderer));
			listOfComponents[componentIndex].renderer.material = actualComponents[componentIndex].renderer.sharedMaterial;
			listOfComponents[componentIndex].transform.position = position;
			Vector3 componentPosition = listOfComponents[componentIndex].transform.position;
			componentPosition.z += loadedZ;
			listOfComponents[componentIndex].transform.position = componentPosition;
			listOfComponents[componentIndex].transform.parent = transform;
			listOfComponents[componentIndex].layer = 8;
			
			float largerSide;
			if(listOfComponents[componentIndex].renderer.bounds.size.y <= listOfComponents[componentIndex].renderer.bounds.size.x) largerSide = listOfComponents[componentIndex].renderer.bounds.size.x;
			else largerSide = listOfComponents[componentIndex].renderer.bounds.size.y;	
			
			float scaling_factor = firstFrame.renderer.bounds.size.x/largerSide;
			scaling_factor = scaling_factor * comp_scaling_factor;
			listOfComponents[componentIndex].transform.localScale = listOfComponents[componentIndex].transform.localScale * scaling_factor;
			
			// Component labels skip the first ten characters of the prefab name, so a shorter name
			// makes Substring throw.
			CreateLabelFor(listOfComponents[componentIndex], 10);
			
			AddStockNumber(System.Convert.ToInt32(ShipyardInfo.allAvailableComponents[actualComponents[componentIndex]]), listOfComponents[componentIndex]);
			
			listOfComponents[componentIndex].SetActiveRecursively(false);
			
			position.x += distanceBetweenFrames;
		}
		
		// No toggle is current after a rebuild, so the next press of either toggle button is acted
		// on.
		currentToggleButton = null;
		
		// activeArray is set before ActivateArray, which acts only when handed a different list,
		// so the ship window shown above stays as it is.
		activeArray = listOfShips;
		ActivateArray(listOfShips);
		UpdateButtonStatus((int)from_ship, (int)to_ship);
	}
	
	/// <summary>
	/// Builds shelf entries for the Supersystem parts under a ship's hull, in the order
	/// GetComponentsInChildren returns them, and resets their window to the first six.
	/// </summary>
	public void ListShipComponents(ShipInfo shipToSelect) {
		actualShipComponents = shipToSelect.hull.GetComponentsInChildren(typeof(Supersystem));  
		// The entries built for the ship listed before are replaced, so they go with their labels.
		if(listOfShipComponents != null) foreach(GameObject listedComponent in listOfShipComponents) Destroy(listedComponent);
		listOfShipComponents = new GameObject[actualShipComponents.Length];
		from_selected = 0;
		to_selected = actualShipComponents.Length;

		if(to_selected > 6) to_selected = 6;
		
		Vector3 position = firstFrame.position;

		for(int componentNumber = 0; componentNumber < actualShipComponents.Length; componentNumber++){
			string componentName = actualShipComponents[componentNumber].gameObject.name;
			
			// Removes the seven characters of "(Clone)".
			if(componentName.Contains("(Clone)")) componentName = componentName.Remove(componentName.IndexOf("(Clone)"), 7);
			
			float sameNameSameType = 1;
			// The array fills in order, so the first null slot marks the end of the items built so
			// far; the copies before this one are named "Laser", "Laser 2", "Laser 3" in that order.
			foreach(GameObject earlierEntry in listOfShipComponents){
				if(!earlierEntry) break;
				if(earlierEntry.name == componentName || earlierEntry.name == componentName + " " + sameNameSameType) sameNameSameType++;
			}
			
			if(sameNameSameType > 1) componentName = componentName + " " + sameNameSameType;
			
			listOfShipComponents[componentNumber] = new GameObject(componentName);
			listOfShipComponents[componentNumber].AddComponent(typeof(MeshFilter));
			(listOfShipComponents[componentNumber].GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh = (actualShipComponents[componentNumber].GetComponent(typeof(MeshFilter))	as MeshFilter).sharedMesh;
			listOfShipComponents[componentNumber].AddComponent(typeof(MeshRenderer));
			listOfShipComponents[componentNumber].renderer.sharedMaterial = actualShipComponents[componentNumber].renderer.sharedMaterial;
			
			// The new entry is still at the origin, so this offset puts its unscaled bounds center
			// on the frame position; scaling happens afterwards.
			Vector3 recenter = listOfShipComponents[componentNumber].transform.position - listOfShipComponents[componentNumber].renderer.bounds.center;	
			listOfShipComponents[componentNumber].transform.position = position + recenter;
			Vector3 componentPosition = listOfShipComponents[componentNumber].transform.position;
			componentPosition.z += loadedZ;
			listOfShipComponents[componentNumber].transform.position = componentPosition;
			listOfShipComponents[componentNumber].transform.parent = transform;
			listOfShipComponents[componentNumber].layer = 8;
			
			float largerSide;
			if(listOfShipComponents[componentNumber].renderer.bounds.size.y <= listOfShipComponents[componentNumber].renderer.bounds.size.x) largerSide = listOfShipComponents[componentNumber].renderer.bounds.size.x;
			else largerSide = listOfShipComponents[componentNumber].renderer.bounds.size.y;	
			
			float scaling_factor = firstFrame.renderer.bounds.size.x/largerSide;
			scaling_factor = scaling_factor * comp_scaling_factor;
			listOfShipComponents[componentNumber].transform.localScale = listOfShipComponents[componentNumber].transform.localScale * scaling_factor;
			
			// Part labels skip the first ten characters of the name, as component labels do.
			CreateLabelFor(listOfShipComponents[componentNumber], 10);
			
			listOfShipComponents[componentNumber].SetActiveRecursively(false);
			
			position.x += distanceBetweenFrames;
		}
	
		currentToggleButton = null;
		
		// activeArray still holds the previous part array, so the new one counts as different and
		// is shown from its first window.
		if(currentView == CurrentView.shipComponents) ActivateArray(listOfShipComponents);
	}
	
	/// <summary>
	/// Places a text label below the entry's center and parents it to the entry, so it moves and
	/// hides with it. The name is split on spaces, and a line break follows the word that takes the
	/// count past labelLineLength. With a length of 8, 'Heavy Laser Turret' counts 5, then 10
	/// (break and reset), then 6, giving ' Heavy Laser\n Turret'. Each word gets a leading space,
	/// so every line starts with one.
	/// </summary>
	public void CreateLabelFor(GameObject entry, int nameStartsAt) {
		
		Vector3 labelPosition = entry.renderer.bounds.center;
		labelPosition.y = labelPosition.y - labelXBelowObject;
		
		
		GameObject objectLabel = (GameObject)Instantiate(labelPrefab, labelPosition, Quaternion.identity);
		
		TextMesh textComponent = objectLabel.GetComponent(typeof(TextMesh)) as TextMesh;
		
		string objectNameFull = entry.name.Substring(nameStartsAt);
		string[] objectNamePieces = objectNameFull.Split(" "[0]);
		
		
		string objectName = string.Empty;
		
		int lineCharacters = 0;
		foreach(string piece in objectNamePieces){
			objectName = objectName + " " + piece;
			lineCharacters += piece.Length;
			
			if(lineCharacters > labelLineLength){
				objectName = objectName + "\n";
				lineCharacters = 0;
			}
		}
					
		textComponent.text = objectName;
		objectLabel.transform.parent = entry.transform;
		
		objectLabel.layer = 8;
	}
	
	/// <summary>
	/// Adds a count label named 'Stock Number' under a component entry; LoadFromWindow and
	/// ReturnComponent find it by that name to update the count. Its world position is the entry's
	/// position minus stockPosition.
	/// </summary>
	public void AddStockNumber(int numberInStock, GameObject dummyComponent) {
		Transform numberCounter = (Instantiate(labelPrefab, dummyComponent.transform.position, Quaternion.identity) as GameObject).transform;
		numberCounter.gameObject.name = "Stock Number";
		numberCounter.parent = dummyComponent.transform;
		numberCounter.position = numberCounter.position - stockPosition;
		
		TextMesh textComponent = numberCounter.GetComponent(typeof(TextMesh)) as TextMesh;
		textComponent.text = numberInStock.ToString();	
		numberCounter.gameObject.layer = 8;
	}
	
	/// <summary>
	/// Switches the shelf between its lists when a toggle other than the current one is pressed.
	/// Pressing the current one again does nothing.
	/// </summary>
	public void ToggleButton(ToggleButton button) {
	
		// The docked save button asks whether to save the current ship; the ship chooser answers.
		if(button == saveButton) {
			ProjectInfo.SpawnYesNoDialog("Save Ship", (FindObjectOfType(typeof(SelectShipFromShipyard)) as SelectShipFromShipyard).gameObject, "SaveShip", true);
			return;
		}
		
		if(currentToggleButton != button){
			
			if(button.gameObject.name == "Ship Selection Button"){
				// Everything on show is hidden first, then the ship window is shown. ActivateArray
				// acts only if another list was on show; in that case it hides and reshows in the
				// same way and makes listOfShips active.
				foreach(GameObject activeOne in activeArray) activeOne.SetActiveRecursively(false);
				for(int shipToDisplay = (int)from_ship; shipToDisplay < to_ship; shipToDisplay++) listOfShips[shipToDisplay].SetActiveRecursively(true);
							
				ActivateArray(listOfShips);
				
				currentView = CurrentView.ships;
							
				UpdateButtonStatus((int)from_ship, (int)to_ship);
			}
			
			if(button.gameObject.name == "Component Button") {
				// Docked, this button shows the stock components; in space it shows the parts of
				// the selected ship.
				if(ProjectInfo.docked) {
					foreach(GameObject activeComp in activeArray) activeComp.SetActiveRecursively(false);
					for(int compToDisplay = (int)from_component; compToDisplay < to_component; compToDisplay++) listOfComponents[compToDisplay].SetActiveRecursively(true);	
						
					activeArray = listOfComponents;
					
					currentView = CurrentView.components;
					
					UpdateButtonStatus((int)from_component, (int)to_component);
				}
				else {
					// With no ship chosen yet, or a ship with no parts, the press is ignored and
					// the current toggle is left unchanged.
					if(listOfShipComponents == null) return;
					if(listOfShipComponents.Length == 0) return;
					foreach(GameObject shipact in activeArray) shipact.SetActiveRecursively(false);
					for(int componentToDisplay = (int)from_selected; componentToDisplay < to_selected; componentToDisplay++) listOfShipComponents[componentToDisplay].SetActiveRecursively(true);	
					
					ActivateArray(listOfShipComponents);
					
					currentView = CurrentView.shipComponents;
					
					UpdateButtonStatus((int)from_selected, (int)to_selected);		
				}
			
				
			}
			
			// A button with any other name changes no list but still becomes the current toggle.
			currentToggleButton = button;
			currentToggleButton.Activate();
		}
	}
	
	/// <summary>
	/// Brings in each ghosted ship, in the order the ghosts were made, half a second apart. Each
	/// hull takes its ghost's position, flattened to z 0, and its rotation. The ship's navigation
	/// target takes the ghost target's position, and the ship is tagged with the player faction
	/// before SpaceInfo.JumpIn. The ghost is destroyed and the ship made active only after the
	/// wait.
	/// </summary>
	public IEnumerator JumpInAll () {
		
		int index = 0;
		while(index < listOfGhosts.Count){
			GameObject ghost = (GameObject)listOfGhosts[index];
			// Both names carry '(Clone)' because these children were made with Instantiate;
			// SelectFromWindow adds the ghost target.
			Transform ghostTarget = ghost.transform.Find("ghostTarget(Clone)");
		
			ShipInfo summonedShip = (ShipInfo)ghostOriginals[index]; 	
			Transform shipTarget = summonedShip.transform.Find("navTarget(Clone)");
			Transform summonedShipHull = summonedShip.transform.Find("hull");
			summonedShipHull.position = ghost.transform.position;
			Vector3 hullPosition = summonedShipHull.position;
			hullPosition.z = 0;
			summonedShipHull.position = hullPosition;
	 	
			summonedShipHull.rotation = ghost.transform.rotation;
			shipTarget.position = ghostTarget.position;
		
			summonedShip.gameObject.tag = ProjectInfo.playerFaction.ToString();
			SpaceInfo.JumpIn(summonedShipHull);
			
			// On each pass, every ghosted ship's shelf entry is set back to the full faction
			// color, not just the entry of this ship.
			foreach(GameObject listShip in shipsLoadedAsGhosts){
				MeshFilter listFilter = listShip.GetComponent(typeof(MeshFilter)) as MeshFilter;
				VERTEXCOLORSET.Set(listFilter, ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString()));
			}
			
			yield return new WaitForSeconds(0.5f);
			
			Destroy((Object)listOfGhosts[index]);
			summonedShip.gameObject.SetActiveRecursively(true);
			// Sent to the ship and all its children; objects without a ToggleVisibility method are
			// skipped without error.
			summonedShip.gameObject.BroadcastMessage("ToggleVisibility", true, SendMessageOptions.DontRequireReceiver);
			
			index++;
		}
		
		// The lists are cleared only after all jumps, shipsLoadedAsGhosts with them, since a
		// rebuilt shelf destroys the entries it holds.
		listOfGhosts = new ArrayList();
		ghostOriginals = new ArrayList();
		shipsLoadedAsGhosts = new ArrayList();
		
		// SelectFromWindow shows the save button again when the next ghost is made.
		saveButton.gameObject.active = false;
		
	}
	
	/// <summary>
	/// Switches the visible list: it hides every entry of the current list, shows the window of the
	/// new one and updates the buttons. It does nothing when handed the list already active. A list
	/// that is none of the three leaves everything hidden and activeArray unchanged.
	/// </summary>
	public void ActivateArray(GameObject[] list) {
		if(list != activeArray){
			foreach(GameObject deactivator in activeArray) deactivator.SetActiveRecursively(false);
		
			if(list == listOfShips){
				for(int shipToDisplay = (int)from_ship; shipToDisplay < to_ship; shipToDisplay++) listOfShips[shipToDisplay].SetActiveRecursively(true);
				activeArray = listOfShips;
				UpdateButtonStatus((int)from_ship, (int)to_ship);
			}
			
			
			if(list == listOfComponents){
				for(int compToDisplay = (int)from_component; compToDisplay < to_component; compToDisplay++) listOfComponents[compToDisplay].SetActiveRecursively(true);	
				activeArray = listOfComponents;
				UpdateButtonStatus((int)from_component, (int)to_component);
			}
			
			if(list == listOfShipComponents){
				for(int componentToDisplay = (int)from_selected; componentToDisplay < to_selected; componentToDisplay++) listOfShipComponents[componentToDisplay].SetActiveRecursively(true);	
				activeArray = listOfShipComponents;
				UpdateButtonStatus((int)from_selected, (int)to_selected);
			}
		}
	}
	
	/// <summary>
	/// Moves the active list's window one entry to the right. Every entry shifts left by one frame
	/// spacing, the entry that leaves is hidden and the one that enters is shown. With 9 ships, [0,
	/// 6) becomes [1, 7), hiding 0 and showing 6. There is no bounds check, so this relies on being
	/// called only while the next button is shown, that is, while to is less than the length.
	/// </summary>
	public void ScrollForward() {
		if(activeArray == listOfShips){
			to_ship += 1;
			from_ship += 1;
			
			for(int scrollFrame = 0; scrollFrame < activeArray.Length; scrollFrame++){
				Vector3 framePosition = activeArray[scrollFrame].transform.position;
				framePosition.x -= distanceBetweenFrames;
				activeArray[scrollFrame].transform.position = framePosition;
			}
				
			activeArray[(int)(from_ship - 1)].SetActiveRecursively(false);
			activeArray[(int)(to_ship - 1)].SetActiveRecursively(true);
						
			UpdateButtonStatus((int)from_ship, (int)to_ship);
			
		}
		
		if(activeArray == listOfComponents){
			to_component += 1;
			from_component += 1;
			
			for(int scrollFrame = 0; scrollFrame < activeArray.Length; scrollFrame++){
				Vector3 framePosition = activeArray[scrollFrame].transform.position;
				framePosition.x -= distanceBetweenFrames;
				activeArray[scrollFrame].transform.position = framePosition;
			}
				
			activeArray[(int)(from_component - 1)].SetActiveRecursively(false);
			activeArray[(int)(to_component - 1)].SetActiveRecursively(true);
						
			UpdateButtonStatus((int)from_component, (int)to_component);
		}
		
		if(activeArray == listOfShipComponents){
			to_selected += 1;
			from_selected += 1;
			
			for(int scrollFrame = 0; scrollFrame < activeArray.Length; scrollFrame++){
				Vector3 framePosition = activeArray[scrollFrame].transform.position;
				framePosition.x -= distanceBetweenFrames;
				activeArray[scrollFrame].transform.position = framePosition;
			}
				
			activeArray[(int)(from_selected - 1)].SetActiveRecursively(false);
			activeArray[(int)(to_selected - 1)].SetActiveRecursively(true);
						
			UpdateButtonStatus((int)from_selected, (int)to_selected);
		}
			
	}
	
	/// <summary>
	/// Mirror of ScrollForward: the window moves one entry left, every entry shifts right, the
	/// entry at the new from is shown and the one at the new to is hidden. [1, 7) becomes [0, 6),
	/// showing 0 and hiding 6. This relies on the previous button being shown only while from is
	/// above 0.
	/// </summary>
	public void ScrollBackward() {
		if(activeArray == listOfShips){ 
			to_ship -= 1;
			from_ship -= 1;
			
			for(int scrollFrame = 0; scrollFrame < activeArray.Length; scrollFrame++){
				Vector3 framePosition = activeArray[scrollFrame].transform.position;
				framePosition.x += distanceBetweenFrames;
				activeArray[scrollFrame].transform.position = framePosition;
			}
			
			activeArray[(int)from_ship].SetActiveRecursively(true);	
			activeArray[(int)to_ship].SetActiveRecursively(false);
						
			UpdateButtonStatus((int)from_ship, (int)to_ship);
		}
		
		if(activeArray == listOfComponents){
			to_component -= 1;
			from_component -= 1;
			
			for(int scrollFrame = 0; scrollFrame < activeArray.Length; scrollFrame++){
				Vector3 framePosition = activeArray[scrollFrame].transform.position;
				framePosition.x += distanceBetweenFrames;
				activeArray[scrollFrame].transform.position = framePosition;
			}
				
			activeArray[(int)from_component].SetActiveRecursively(true);	
			activeArray[(int)to_component].SetActiveRecursively(false);
						
			UpdateButtonStatus((int)from_component, (int)to_component);
		}
	
		if(activeArray == listOfShipComponents){
			to_selected -= 1;
			from_selected -= 1;
		print("from component = " + from_selected + " to component = " + to_selected);
			
			for(int scrollFrame = 0; scrollFrame < activeArray.Length; scrollFrame++){
				Vector3 framePosition = activeArray[scrollFrame].transform.position;
				framePosition.x += distanceBetweenFrames;
				activeArray[scrollFrame].transform.position = framePosition;
			}
				
			activeArray[(int)from_selected].SetActiveRecursively(true);	
		print("setting component number " + (from_selected) + " to true");
			activeArray[(int)to_selected].SetActiveRecursively(false);
		print("setting component number " + (to_selected) + " to false");
						
			UpdateButtonStatus((int)from_selected, (int)to_selected);
		}
	}
	
	//this updates the plus (ScrollForward) and minus (ScrollBackward) buttons based on positioning in the array
	public void UpdateButtonStatus(int minimum, int maximum) {
		if(activeArray == null) print(" crap!!");
	
		// The window [minimum, maximum) belongs to the active list. With 9 entries, [3, 9) hides
		// next and shows previous, and [0, 6) shows next only.
		if(maximum < activeArray.Length) nextButton.active = true;
		else nextButton.active = false;
		
		if(minimum > 0) prevButton.active = true;
		else prevButton.active = false;
	}
	
	/// <summary>
	/// Acts on a window click in the ship or stock component view; in the part view it does
	/// nothing.
	/// </summary>
	public IEnumerator LoadFromWindow(int windowNumber) {
		currentWindowNumber = windowNumber;
		
		int slotToLoadFrom;
		
		if(activeArray == listOfShips) {
			// Window numbers are 1-based: with from_ship 2, window 3 loads extantShips[4]. The ship
			// is taken before Start is rerun, since Start sets from_ship back to 0; an empty window
			// loads nothing and keeps the current ship.
			slotToLoadFrom = (int)(from_ship + currentWindowNumber - 1);
			if(slotToLoadFrom >= extantShips.Length) yield break;
			
			ShipInfo summonedShip = extantShips[slotToLoadFrom];
			GameObject shipToReplace = GameObject.FindWithTag("current_ship");
			
			// The ship now in the yard is saved before the rebuild.
			if(shipToReplace) ShipyardInfo.SaveShip(shipToReplace);
			// Rebuilding the shelf here recreates listOfShips and shows it from its start.
			yield return StartCoroutine(Start());
			
			// The loaded ship's hull is put at the origin with no rotation, and the ship is tagged
			// as the current ship, shown and given to the camera as its target.
			Transform summonedShipHull = summonedShip.transform.Find("hull");
			summonedShipHull.position = new Vector3(0,0,0);
			summonedShipHull.transform.rotation = Quaternion.identity;
	 	
			summonedShip.gameObject.tag = "current_ship";
			summonedShip.gameObject.SetActiveRecursively(true);
			ProjectInfo.targetCamera.NewTarget(summonedShip.gameObject);
		}
		else if(activeArray == listOfComponents) {
			// Same 1-based mapping as for ships; an empty window does nothing.
			slotToLoadFrom = (int)(from_component + windowNumber - 1);
			if(slotToLoadFrom >= listOfComponents.Length) yield break;
			TextMesh stock = listOfComponents[slotToLoadFrom].transform.Find("Stock Number").GetComponent(typeof(TextMesh)) as TextMesh;
			int numberInStock = System.Convert.ToInt32(ShipyardInfo.allAvailableComponents[actualComponents[slotToLoadFrom]]);
			
			// With none in stock, nothing is spawned.
			if(numberInStock > 0) {
			Vector3 componentSpawnPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			componentSpawnPosition.z = instantiatedZ;
			
			// Instantiate names the copy with '(Clone)' added, which ReturnComponent matches when
			// the part is given back.
			GameObject summonedComponent = Instantiate(actualComponents[slotToLoadFrom], componentSpawnPosition, Quaternion.identity) as GameObject;
			MeshFilter summonedFilter = summonedComponent.GetComponent(typeof(MeshFilter)) as MeshFilter;
			VERTEXCOLORSET.Set(summonedFilter, ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString()));
			
			if(summonedComponent.name.StartsWith("supsystem")) summonedComponent.layer = 10;
			else summonedComponent.layer = 9;
			
			// The stock table and the shown count are lowered together, so they stay equal.
			ShipyardInfo.allAvailableComponents[actualComponents[slotToLoadFrom]] = numberInStock - 1;
			stock.text = (numberInStock - 1).ToString();
			
			yield return null;
			ProjectInfo.selector.ForceSoftSelection(summonedComponent);
			}
		} 	
	}				
	
	/// <summary>
	/// Handles picking a ship or a ship part from a window; the component view ignores it. A ship
	/// whose hull is active is selected and its parts are listed. A ship whose hull is inactive
	/// gets a ghost preview at the mouse that JumpInAll can later bring in, with at most one ghost
	/// per ship.
	/// </summary>
	public void SelectFromWindow(int windowNumber) {
		
		int slotToLoadFrom;

		
		if(activeArray == listOfShips) {
			slotToLoadFrom = (int)(from_ship + windowNumber - 1);
			// Past the end of the list, or for a ship that Unity's null test reports as gone, the
			// pick is ignored.
			if(slotToLoadFrom >= extantShips.Length || !extantShips[slotToLoadFrom]) return;
			
			ShipInfo proposedSelection = extantShips[slotToLoadFrom];
			
			if(proposedSelection) if(!proposedSelection.hull.gameObject.active) {
				// A ship already ghosted is not ghosted twice.
				if(ghostOriginals.Contains(proposedSelection)) return;

				Vector3 spawnPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				spawnPosition.z = 0;
				
				GameObject preview = Instantiate(listOfShips[slotToLoadFrom], spawnPosition, Quaternion.identity) as GameObject;
				
				// The copy carries the shelf entry's children, which for a ship entry is only its
				// name label, so they are removed.
				foreach(Transform label in preview.transform) Destroy(label.gameObject);

				MeshFilter filter = preview.GetComponent(typeof(MeshFilter)) as MeshFilter;
				Color dimmedColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
				// Only r, g and b are halved, so alpha keeps its value, unlike the Color division
				// in Start and RecolorListOfShips.
				dimmedColor.r = dimmedColor.r / 2;
				dimmedColor.g = dimmedColor.g / 2;
				dimmedColor.b = dimmedColor.b / 2;
				preview.renderer.sharedMaterial = ProjectInfo.transparent;
				
				VERTEXCOLORSET.Set(filter, dimmedColor);
				// Scale is reset to 1, so the ghost drops the shelf scaling.
				preview.transform.localScale = new Vector3(1,1,1);
				
				preview.layer = 16;
				
				BoxCollider box = preview.AddComponent(typeof(BoxCollider)) as BoxCollider;
				preview.AddComponent(typeof(GhostInfo));
				ProjectInfo.selector.ForceSoftSelection(preview);
				
				// The three lists gain an entry together, so JumpInAll can pair them by index.
				listOfGhosts.Add(preview);
				ghostOriginals.Add(proposedSelection);
				shipsLoadedAsGhosts.Add(listOfShips[slotToLoadFrom]);
				
				// Instantiate names this 'ghostTarget(Clone)', the name JumpInAll looks up under
				// the ghost.
				GameObject ghostTarget = (GameObject)Instantiate(Resources.Load("ghostTarget"), preview.transform.position, Quaternion.identity);
				GhostlineManager ghostline = ghostTarget.GetComponent(typeof(GhostlineManager)) as GhostlineManager;
				ghostline.transform.parent = preview.transform;
				ghostline.Initialize(proposedSelection);
				saveButton.gameObject.active = true;
			}
			else {
                ProjectInfo.selector.ForceSelection(proposedSelection.hull.gameObject);
			
				ListShipComponents(proposedSelection);
			}
		}
		
		else if(activeArray == listOfShipComponents) {
			slotToLoadFrom = (int)(from_selected + windowNumber - 1);
			
			// An index past the part list gives null, so the pick is ignored.
			Supersystem component = slotToLoadFrom < actualShipComponents.Length ? actualShipComponents[slotToLoadFrom] as Supersystem : null;
			if(component) ProjectInfo.selector.ForceSelection(component.gameObject);
		}
	}
	
	/// <summary>
	/// Gives one back to the stock of the prefab whose name plus '(Clone)' matches the returned
	/// object, the name Instantiate gave it in LoadFromWindow. listOfComponents is read at the same
	/// index because Start built it in actualComponents order.
	/// </summary>
	public void ReturnComponent(GameObject component) {
		for(int compIndex = 0; compIndex < actualComponents.Length; compIndex++) if(actualComponents[compIndex].name + ("(Clone)") == component.name){
			int stockHold = System.Convert.ToInt32(ShipyardInfo.allAvailableComponents[actualComponents[compIndex]]);
			ShipyardInfo.allAvailableComponents[actualComponents[compIndex]] = stockHold + 1;
			
			TextMesh stock = listOfComponents[compIndex].transform.Find("Stock Number").GetComponent(typeof(TextMesh)) as TextMesh;		
			stock.text = (stockHold + 1).ToString();	
		}
	}
	
	/// <summary>
	/// Reapplies Start's coloring to every ship entry: half the player faction color, alpha
	/// included, for a ship whose hull is inactive, otherwise the color of the faction named by its
	/// tag. It relies on listOfShips matching extantShips index for index.
	/// </summary>
	public void RecolorListOfShips() {
		for(int index = 0; index < extantShips.Length; index++){
			MeshFilter filter = listOfShips[index].GetComponent(typeof(MeshFilter)) as MeshFilter;
			if(!extantShips[index].hull.gameObject.active) {
				Color dimmedColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString())/2;
				VERTEXCOLORSET.Set(filter, dimmedColor);
			}
			else VERTEXCOLORSET.Set(filter, ProjectInfo.GetFactionColor(extantShips[index].tag));
		}
	}
	
	/// <summary>
	/// Renames the ship tagged current_ship with the dialog's input, then calls RendezVous on that
	/// dialog.
	/// </summary>
	public void NameShip(SpawnDialog returningDialog) {
		GameObject.FindWithTag("current_ship").name = returningDialog.inputResponse;
		returningDialog.RendezVous();
	}
}
