using UnityEngine;

public class ComponentManager : MonoBehaviour
{
	protected bool beingDragged;
	protected bool attached;

	/// <summary>
	/// Reports whether the component is being dragged.
	/// </summary>
	public bool IsBeingDragged()
	{
		return beingDragged;
	}

	public bool IsAttached()
	{
		return attached;
	}
}
