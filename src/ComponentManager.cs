/*
 * Holds drag and attach flags behind read-only getters and offers empty virtual hooks for update,
 * clicks, a downward test and two click coroutines; subclasses override what they need, and the
 * default coroutines end at once.
 */
using UnityEngine;

public class ComponentManager : MonoBehaviour
{
	protected bool beingDragged;
	protected bool attached;

	public bool IsBeingDragged()
	{
		return beingDragged;
	}

	public bool IsAttached()
	{
		return attached;
	}

	public virtual void Start()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void ClickDown()
	{
	}

	public virtual void ClickUp()
	{
	}

	public virtual Transform TestBelow()
	{
		return null;
	}

	public virtual System.Collections.IEnumerator ClickTimer()
	{
		yield break;
	}

	public virtual System.Collections.IEnumerator DoubleClick()
	{
		yield break;
	}

	public virtual void Main()
	{
	}
}
