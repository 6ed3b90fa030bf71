/*
 * Shows a generator's stored energy as a bar whose height follows the charge, with a percentage
 * label. Initialize records the starting heights and then calls PowerChange every updateInterval
 * seconds, starting at once.
 */
using UnityEngine;

[System.Serializable]
public class EnergyBar : MonoBehaviour {
	public	TextMesh subText;
	public	float		updateInterval = 0.5f;
	private	component_generator	generator;
	private	float		originalScale = 1.0f;
	private	float		originalTextScale = 1.0f;
	
	public void Initialize (ship_component[] selectedGenerators) {
		generator = selectedGenerators[0] as component_generator;
		originalScale = transform.localScale.y;
		originalTextScale = subText.transform.localScale.y;
		InvokeRepeating("PowerChange", 0, updateInterval);
	}
	
	public void PowerChange () {
		// The charge is truncated to a whole percent: 37.5 of 50 gives 75, and 49.9 of 50 gives
		// 99.
		int percent = (int)(generator.EnergyLevel()/generator.energyBankCapacity*100);
		subText.text = percent+"%";
		float scaleFactor = originalScale*percent/100.0f;
		Vector3 barScale = transform.localScale;
		barScale.y = scaleFactor;
		transform.localScale = barScale;
		// The 0.01 floor keeps the bar visible at 0% and keeps the divisor below from being zero.
		if (transform.localScale.y < 0.01f) {
			barScale = transform.localScale;
			barScale.y = 0.01f;
			transform.localScale = barScale;
		}
		float scaleTextFactor = originalTextScale*(1/transform.localScale.y);
		Vector3 textScale = subText.transform.localScale;
		textScale.y = scaleTextFactor;
		subText.transform.localScale = textScale;
	}
}
