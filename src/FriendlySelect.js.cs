/*
 * A selection handle for a friendly ship: clicking it force-selects the parent ship, and it moves
 * in Z as it enters or leaves view.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class FriendlySelect : MonoBehaviour
{
	private GameObject representedShip;

	public virtual void Start()
	{
		representedShip = transform.parent.gameObject;
	}

	public virtual void ClickDown()
	{
		if (representedShip)
		{
			ProjectInfo.selector.ForceSelection(representedShip);
		}
	}

	public virtual void OnBecameVisible()
	{
		// Multiplying Z by -1.1 here and dividing by -1.1 when invisible restores the old value,
		// e.g. -10 becomes 11 and then -10 again.
		float z = transform.position.z * -1.1f;
		Vector3 position = transform.position;
		position.z = z;
		transform.position = position;
	}

	public virtual void OnBecameInvisible()
	{
		float z = transform.position.z / -1.1f;
		Vector3 position = transform.position;
		position.z = z;
		transform.position = position;
	}

	public virtual void Main()
	{
	}
}
