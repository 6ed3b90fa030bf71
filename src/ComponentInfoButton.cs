/*
 * Opens the info dialog for the object behind controls.Component(), using that object's name with
 * its first ten characters removed.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class ComponentInfoButton : MonoBehaviour
{
	public GenericControls controls;
	
	public virtual void ClickDown(){
		if(!controls)
			print("A");
		if(!controls.Component())
			print("B");
		if(!controls.Component().gameObject)
			print("C");
		
		string objectName = controls.Component().gameObject.name;
		
		// Remove(0, 10) needs a name of at least ten characters and throws on a shorter one.
		objectName = objectName.Remove(0, 10);
		
		print(RuntimeServices.op_Addition("summoning name = ", objectName));
		ProjectInfo.SpawnInfoDialog(objectName);
	}
}
