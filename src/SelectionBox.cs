/*
 * A selection box that stays anchored where it spawned and stretches toward the mouse every frame.
 * It records each layer-9 collider it touches through OnTriggerEnter, and GetOverlappingObjects
 * returns that list. Entries are never removed from the list here.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class SelectionBox : MonoBehaviour
{
	private Vector3 startingPoint;
	private Array overlappingObjects;
	//{{--
	//Start is called just after the constructor
	//--}}
	
	public virtual void Start()
	{
		startingPoint = transform.position;
		overlappingObjects = new Array();
	}
	
	//{{--
	//Enlarge
	//--}}
	
	public virtual void Update()
	{
		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		position.z = 0;
		// Width is mouse x minus start x and height is start y minus mouse y, so dragging right
		// and down gives positive scale, and dragging the other ways gives negative scale.
		float width = -(startingPoint.x - position.x);
		Vector3 localScale = transform.localScale;
		localScale.x = width;
		transform.localScale = localScale;
		float height = startingPoint.y - position.y;
		Vector3 scale = transform.localScale;
		scale.y = height;
		transform.localScale = scale;
	}
	
	//{{--
	//Add object to overlappingObjects
	//--}}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 9){
			print(RuntimeServices.op_Addition("contacted ", other.gameObject.name));
			overlappingObjects.Add(other);
		}
	}
	
	//{{--
	//Getters and Setters:
	//--}}
	
	public virtual Array GetOverlappingObjects()
	{
		return overlappingObjects;
	}
}
