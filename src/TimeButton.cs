/*
 * Controls game speed with four mutually exclusive buttons for pause, 1x, 2x and 4x. Start
 * publishes the buttons into static fields and records the starting fixed timestep, both of which
 * the static ChangeState needs. Clicks cycle the states and the space key toggles pause; both go
 * through ChangeState, which shows one button and sets Time.timeScale and Time.fixedDeltaTime
 * together.
 */
using UnityEngine;

public class TimeButton : MonoBehaviour
{
	public Camera guiCamera;

	public GameObject zeroXButton;
	public GameObject oneXButton;
	public GameObject twoXButton;
	public GameObject fourXButton;

	/// <summary>
	/// Static copies let ChangeState run without an instance; they hold whichever TimeButton ran
	/// Start last.
	/// </summary>
	public static GameObject zeroXButtonStatic;
	public static GameObject oneXButtonStatic;
	public static GameObject twoXButtonStatic;
	public static GameObject fourXButtonStatic;

	private float timeTarget = 1;

	/// <summary>
	/// State index 0 to 3 maps to pause, 1x, 2x and 4x.
	/// </summary>
	public static int currentState = 1;
	public static float originalFixedDelta;

	/// <summary>
	/// Speed to return to when space ends a pause.
	/// </summary>
	private int originalState = 1;

	private Color activeColor;

	public void Start()
	{
		zeroXButtonStatic   = zeroXButton;
		oneXButtonStatic    = oneXButton;
		twoXButtonStatic    = twoXButton;
		fourXButtonStatic   = fourXButton;

		currentState        = 1;
		originalFixedDelta  = Time.fixedDeltaTime;

		if( Application.loadedLevelName.StartsWith("shipyard") )
			gameObject.SetActiveRecursively(false);

		// Pins the control near the bottom-right corner of the GUI camera's viewport while keeping
		// its own depth.
		Vector3 fixedPosition     = guiCamera.ViewportToWorldPoint(new Vector3(0.975f, 0.040f, 0));
		fixedPosition.z           = transform.position.z;
		transform.position        = fixedPosition;

		activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());

		// Each child mesh is tinted with the player faction's color.
		foreach(Transform child in transform)
			VERTEXCOLORSET.Set(child.GetComponent<MeshFilter>(), activeColor);
	}

	public void ClickUp()
	{
		ProjectInfo.PlayEnter();

		currentState    = currentState + 1;
		// Cycles 1, 2, 3, 0 and back to 1.
		if(currentState > 3) currentState = 0;

		// A click sets the remembered state back to 1, so a later space press from a click-pause
		// resumes at normal speed.
		originalState   = 1;

		ChangeState(currentState);
	}

	public void Update()
	{
		if( Input.GetKeyDown("space") )
		{
			// pause, remembering the current state
			if( currentState > 0 )
			{
				originalState = currentState;
				currentState = 0;
			}
			// restore to previous state
			else
				currentState = originalState;

			ChangeState(currentState);

			ProjectInfo.PlayEnter();
		}
	}

	public static void ChangeState( int state )
	{
		// Until some Start has filled the statics this does nothing.
		if( !zeroXButtonStatic )
			return;

		zeroXButtonStatic.active = false;
		oneXButtonStatic.active  = false;
		twoXButtonStatic.active  = false;
		fourXButtonStatic.active = false;

		// currentState is written before the switch, so a value outside 0 to 3 is stored with
		// every button hidden and the time scale unchanged.
		currentState = state;

		switch (state)
		{
			// 0.0f
			case 0:
				zeroXButtonStatic.active = true;
				Time.timeScale = 0;
				// Pause restores the original fixed step, so going from a fast state to pause
				// leaves no shortened step behind.
				Time.fixedDeltaTime = originalFixedDelta;
				break;

			// 1.0f
			case 1:
				oneXButtonStatic.active = true;
				Time.timeScale = 1;
				Time.fixedDeltaTime = originalFixedDelta;
				break;

			// 2.0f
			case 2:
				twoXButtonStatic.active = true;
				Time.timeScale = 2;
				// The fixed step shrinks with the speed, e.g. 0.02 becomes 0.01 at 2x, giving
				// twice as many physics steps per second of game time.
				Time.fixedDeltaTime = originalFixedDelta / 2;
				break;

			// 4.0f
			case 3:
				fourXButtonStatic.active = true;
				Time.timeScale = 4;
				Time.fixedDeltaTime = originalFixedDelta / 4;
				break;
		}
	}
}
