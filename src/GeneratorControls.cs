/*
 * Extends the generic control panel for a generator with an energy bar and an armour bar, each a
 * vertical scale with a percentage label. Initialize records the starting heights of the energy
 * bar and its label, then polls UpdatePower. UpdateHealth is started by the base class for a
 * single damageable component and reuses those same starting heights for the armour bar.
 */
using UnityEngine;

[System.Serializable]
public class GeneratorControls : GenericControls {

	public	Transform	healthBar;
	public	Transform	energyBar;
	public	TextMesh	energyText;
	private	component_generator	generator;
	private	float		originalScale = 1.0f;
	private	float		originalTextScale = 1.0f;

	public override void Initialize (ship_component[] components) {
		base.Initialize(components);
		generator = this.components[0] as component_generator;
		originalScale = energyBar.localScale.y;
		originalTextScale = energyText.transform.localScale.y;
		InvokeRepeating("UpdatePower", 0, ProjectInfo.aiPollingSpeed);
	}
	
	public void UpdatePower () {
		int percent = (int)(generator.EnergyLevel()/generator.energyBankCapacity*100);
		energyText.text = percent+"%";
		float scaleFactor = originalScale*percent/100.0f;
		Vector3 barScale = energyBar.localScale;
		barScale.y = scaleFactor;
		energyBar.localScale = barScale;
		if (energyBar.localScale.y < 0.01f) {
			barScale = energyBar.localScale;
			barScale.y = 0.01f;
			energyBar.localScale = barScale;
		}
		// The label height is the inverse of the bar height, so their product stays
		// originalTextScale. A bar at 0.5 gives a label twice its original height, and the 0.01
		// floor limits it to 100 times.
		float scaleTextFactor = originalTextScale*(1/energyBar.localScale.y);
		Vector3 textScale = energyText.transform.localScale;
		textScale.y = scaleTextFactor;
		energyText.transform.localScale = textScale;
	}
	
	public override void UpdateHealth () {
		if (damageables[0]){
			int percent = damageables[0].HitPercentage();
			armorStatus.text = percent+"%";
			float scaleFactor = originalScale*percent/100.0f;
			Vector3 barScale = healthBar.localScale;
			barScale.y = scaleFactor;
			healthBar.localScale = barScale;
			if (healthBar.localScale.y < 0.01f) {
				barScale = healthBar.localScale;
				barScale.y = 0.01f;
				healthBar.localScale = barScale;
			}
			float scaleTextFactor = originalTextScale*(1/healthBar.localScale.y);
			Vector3 textScale = armorStatus.transform.localScale;
			textScale.y = scaleTextFactor;
			armorStatus.transform.localScale = textScale;
		}
	}
}
