/*
 * On Awake, moves this object to the top-left corner of its parent camera's view at depth
 * startingZ. It then shifts the layer-8 children of tutorialPointers by the same offset, so they
 * keep their place relative to this object.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class ShipyardLeftPositioner : MonoBehaviour
{
	public Transform targetLabel;
	public float targetLabelHedge;
	public float startingZ;
	public Transform tutorialPointers;
	
	public ShipyardLeftPositioner(){ startingZ = 10; }
	//{{--
	//Constructor
	//--}}
	
	public virtual void Awake()
	{
		Vector3 myPosition = transform.position;
		// Viewport (0, 1) is the top-left corner; the z of 1 is replaced with startingZ on the
		// next line.
		Vector3 positioner = transform.parent.camera.ViewportToWorldPoint(new Vector3(0, 1, 1));
		positioner.z = startingZ;
		transform.position = positioner;
		
		if(tutorialPointers){
			IEnumerator iterator = UnityRuntimeServices.GetEnumerator(tutorialPointers);
			while(iterator.MoveNext()){
				Transform pointer = ((Transform) Boo.Lang.Runtime.RuntimeServices.Coerce(iterator.Current, typeof(Transform)));
				if(pointer.gameObject.layer == 8){
					// myPosition was saved before the move, so this difference is exactly how far
					// this object moved.
					pointer.position = pointer.position + (transform.position - myPosition);
					UnityRuntimeServices.Update(iterator, pointer);
				}
			}
		}
	}
}
