/*
 * Base panel for a set of selected ship components. Initialize must run before the other methods:
 * it titles the panel from the first component, hides the listed buttons and chooses the armour
 * readout. Subclasses override Initialize and UpdateHealth.
 */
using UnityEngine;

[System.Serializable]
public class GenericControls : MonoBehaviour {
	public	TextMesh	componentTitle;
	public	TextMesh	armorStatus;
	public	GameObject[]	buttonsToHide;
	protected	Damageable[]	damageables;
	protected	ship_component[]	components;
	protected	float		evaluationCounter = 0;

	public virtual void Initialize (ship_component[] components) {
		this.components = components;
		// Set the components name
		string componentName = components[0].gameObject.name;
		if (componentName.Contains("(")){
			componentName = componentName.Remove(componentName.IndexOf("("), 7);	// "(Clone)" length of 7
		}
		// The name must be at least 10 characters long, and must have at least 7 from any "("
		// onward, or Remove throws. For example, "supsystem_laser(Clone)" becomes "laser".
		componentName = componentName.Remove(0, 10);			// "supsystem_" length of 10 chars
		componentTitle.text = componentName;
		// Set it so clicking the thing does nothing
		componentTitle.gameObject.AddComponent(typeof(BoxCollider));
		
		// Set the buttons
		foreach (GameObject button in buttonsToHide)
			button.active = false;
		
		// Set the armor status
		damageables = new Damageable[components.Length];
		for (int i = 0; i < components.Length; i++)
			damageables[i] = (Damageable)components[i].GetComponent(typeof(Damageable));
		// Only a lone component with a Damageable gets a live percentage, polled every
		// aiPollingSpeed seconds. The final else covers a lone component without one.
		if (components.Length == 1 && damageables[0]){
			armorStatus.text = damageables[0].HitPercentage()+"%";
			InvokeRepeating("UpdateHealth", 0, ProjectInfo.aiPollingSpeed);
		}
		else if (components.Length > 1)
			armorStatus.text = "Multi";
		else
			armorStatus.text = "100%";
	}
	
	public virtual void TogglePower () {
		// Components with no Damageable or with health left flip their power; destroyed ones stay
		// as they are.
		for (int i = 0; i < components.Length; i++)
			if (!damageables[i] || damageables[i].HitPercentage() > 0)
				components[i].enabled = !components[i].enabled;
	}
	
	public virtual void UpdateHealth () {		
		if (damageables[0]){
			int percent = damageables[0].HitPercentage();
			armorStatus.text = percent+"%";
		}
	}

	public virtual ship_component Component () {
		return components[0];
	}
}
