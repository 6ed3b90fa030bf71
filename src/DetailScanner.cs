/*
 * Shows a paged list of ship component rows, or one component's control panel, inside a terminal
 * tinted with half the player faction colour. GenerateShipStatus resets paging and calls
 * BuildList, which spawns one row prefab per component in the window from fromThisRow up to
 * toThisRow and links the first row's ship. ScrollForward and ScrollBackward shift that window by
 * maxNumberOfRows and rebuild. Every build starts with DeleteExistingControls, which destroys
 * child controls and rows and shows the empty message. Update then refreshes the hull percentage
 * while a ship is linked.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DetailScanner : MonoBehaviour
{
	public TextMesh					leftColumn;
	public TextMesh					rightColumn;
	public ScrollButton				upButton;
	public ScrollButton				downButton;
	
	/* context sensitive buttons */
	public GameObject				leftButton;

	public RowControls				defaultRowControls;
	public GameObject				emptyMessage;

	/// <summary>
	/// Distance from the left column's position down to the first row; every row, the first
	/// included, drops a further verticalSeparation.
	/// </summary>
	public float					gapBelowLeftColumn					= 1;
	public float					verticalSeparation;
	public int						maxNumberOfRows						= 13;
	
	private Vector3					textPosition;
	private ShipInfo				linkedShip;
	
	public ArrayList				controls;
	/// <summary>
	/// Indexed by component index, not screen position, so on later pages the entries before
	/// fromThisRow stay null.
	/// </summary>
	private RowControls[]			rows;									// list of controls sent

	protected float 				evaluationCounter;						// avoid over-computation
	
	// scrollable regions
	private Component[]				linkedComponents;
	private	int						fromThisRow;
	/// <summary>
	/// Exclusive upper index of the visible window.
	/// </summary>
	private int						toThisRow							= 13;

	public virtual void Start()
	{
		leftColumn.gameObject.active = false;
		rightColumn.gameObject.active = false;
		upButton.gameObject.active = false;
		downButton.gameObject.active = false;
		leftButton.gameObject.active = false;
		
		controls = new ArrayList();
		rows = new RowControls[0];
		
		
		/* terminal region is 50% darker */
		Color newFactionColor = ProjectInfo.GetFactionColor( ProjectInfo.playerFaction.ToString() ) / 2;
		
		MeshFilter mesh = GetComponent(typeof(MeshFilter)) as MeshFilter;
		VERTEXCOLORSET.Set(mesh, newFactionColor);
	}

	public virtual void GenerateCurrentShipStatus()
	{
		/* force a selection update */
		ProjectInfo.selector.ForceSelection(linkedShip.hull.gameObject);
	}

	/// <summary>
	/// Entry point for a new ship: resets paging to the first page, hiding the up button, before
	/// building.
	/// </summary>
	public virtual void GenerateShipStatus(Component[] components)
	{
		DeleteExistingControls();
		linkedComponents = components;
		
		fromThisRow = 0;				// start at beginning
		toThisRow = maxNumberOfRows;	// cutoff at max
		upButton.gameObject.active = false;
		
		BuildList(linkedComponents);	
		leftButton.active = false;
	}

	public virtual void BuildList(Component[] components)
	{
		DeleteExistingControls();
		
		emptyMessage.gameObject.active = false;
		textPosition = leftColumn.transform.position;
		textPosition.y -= gapBelowLeftColumn;
		
		leftColumn.gameObject.active = true;
		rightColumn.gameObject.active = true;
		emptyMessage.active = false;
		
		// The array is sized for every component, even though only the current page is filled.
		rows = new RowControls[ components.Length ];
		
		/* if there are still undisplayed rows, keep scroll button online */
		if( toThisRow >= components.Length )
		{
			// Example: with 20 components and 13 rows per page, the second page runs from 13 to
			// 26, which is clamped to 20 and hides the down button. On the first page 13 is below
			// 20, so the button stays shown.
			toThisRow = components.Length;
			downButton.gameObject.active = false;
		}
		else
			downButton.gameObject.active = true;
		
		// Cleared so the first row built sets it. If the window is empty it stays null, and Update
		// skips the hull readout.
		linkedShip = null;
		
		for( int i = fromThisRow; i < toThisRow; i++ )
		{
			/* component will send the row controls we want to use */
			ship_component component = components[i].gameObject.GetComponent(typeof(ship_component)) as ship_component;
			
			/* if it's the first row, snag the linked ship for the readout and offensive/defensive button */
			if( !linkedShip )
				linkedShip = component.GetShipInfo();
			
			// next row is displaced down a little
			textPosition.y -= verticalSeparation;
			
			RowControls newRow; 
			
			// A component's own row prefab takes precedence over the default one.
			if(component.rowControls)
				newRow = Instantiate(component.rowControls, textPosition, Quaternion.identity) as RowControls;
			else
				newRow = Instantiate(defaultRowControls, textPosition, Quaternion.identity) as RowControls;
			
			// Parented so the rows move with the terminal.
			newRow.transform.parent = transform;
			
			rows[i] = newRow;
			rows[i].Initialize(component);
			
			controls.Add( rows[i] );
		}
		
		/* update with hull status */
		UpdateHullIntegrity();
	}

	public virtual GameObject GenerateComponentControls(ship_component[] callingComponents)
	{
		if( !callingComponents[0] )
			print("WHU?");
			
		/* reset control list */
		DeleteExistingControls();
		emptyMessage.gameObject.active = false;
		
		ArrayList subTargets = ProjectInfo.selector.GetSubTargets();
		
		/* so, what type of weapons package to generate controls for? */
		if( !callingComponents[0].GetControls() )
			return null;
		
		// Only the first component's controls prefab is spawned; the whole array reaches it
		// through the Initialize broadcast below.
		GameObject componentControls = Instantiate(callingComponents[0].GetControls(), transform.position, Quaternion.identity) as GameObject;
		Vector3 controlsPosition = componentControls.transform.position;
		// Shifts the panel half a unit along z from the terminal's own position.
		controlsPosition.z = controlsPosition.z - 0.5f;
		componentControls.transform.position = controlsPosition;
		
		// auto-position
		componentControls.transform.parent = transform;

		linkedShip = callingComponents[0].GetShipInfo();
		leftButton.gameObject.active = true;
		componentControls.BroadcastMessage("Initialize", callingComponents, SendMessageOptions.DontRequireReceiver);
		
		return componentControls;
	}

	public virtual void GenerateComponentControls(ship_component callingComponent)
	{
		ship_component[] array = new ship_component[1];
		array[0] = callingComponent;
		
		GenerateComponentControls(array);
	}

	public virtual void ScrollForward()
	{
		// Moves both window ends one page on. BuildList clamps toThisRow to the component count.
		fromThisRow += maxNumberOfRows;
		toThisRow += maxNumberOfRows;
		
		upButton.gameObject.active = true;
		
		DeleteExistingControls();
		BuildList(linkedComponents);
	}

	public virtual void ScrollBackward()
	{
		fromThisRow -= maxNumberOfRows;
		// Example: a window from 13 to 20 becomes 0 to 13.
		toThisRow = fromThisRow + maxNumberOfRows;
		
		// Keeps at least one full page of rows from the start.
		if( toThisRow < maxNumberOfRows )
			toThisRow = maxNumberOfRows;
		
		DeleteExistingControls();
		BuildList(linkedComponents);
		
		// Checked after the rebuild, so the up button hides only once the first page is showing.
		if( fromThisRow == 0 )
			upButton.gameObject.active = false;
	}

	public virtual void Update()
	{
		// The counter gathers frame time in seconds, so the hull readout refreshes at the AI
		// polling interval rather than every frame.
		if( evaluationCounter > ProjectInfo.aiPollingSpeed )
		{
			if(linkedShip)
				UpdateHullIntegrity();
			
			evaluationCounter = 0;
		}
		
		evaluationCounter += Time.deltaTime;
	}

	public virtual void UpdateHullIntegrity()
	{
		if( rightColumn && linkedShip )
			rightColumn.text = string.Empty + linkedShip.GetHealth() + "%";
	}

	public virtual void DeleteExistingControls()
	{
		// Also picks up panels spawned by GenerateComponentControls, since they are parented to
		// this object.
		Component[] existingControls = GetComponentsInChildren(typeof(GenericControls));
		
		for( int i = 0; i < existingControls.Length; i++ )
			if( existingControls[i] )
				Destroy( existingControls[i].gameObject );
		
		leftColumn.gameObject.active = false;
		rightColumn.gameObject.active = false;
		emptyMessage.active = true;
		
		/* delete existing rows of data */
		for( int i = 0; i < rows.Length; i++ )
			if( rows[i] )
				Destroy( rows[i].gameObject );
		
		// Emptied after destruction so later deletes don't revisit destroyed rows.
		rows = new RowControls[0];
		controls.Clear();
		emptyMessage.gameObject.active = true;
	}

	public virtual void SetEmptyMessage(bool state)
	{
		// Showing the message wipes all controls first; hiding it leaves them in place.
		if( state == true )
			DeleteExistingControls();
		
		emptyMessage.gameObject.active = state;
	}
	 
} // class DetailScanner
