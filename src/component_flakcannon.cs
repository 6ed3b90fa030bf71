/*
 * Serializable component with no fields and only an empty, overridable Main.
 */
using UnityEngine;

[System.Serializable]
public class component_flakcannon : MonoBehaviour 
{	
	
	
	public virtual void Main () {}
}
