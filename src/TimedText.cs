/*
 * Shows a message on a TextMesh and, once the console's message lifetime runs out, asks that
 * console to delete it.
 */
using UnityEngine;

public class TimedText : MonoBehaviour {

	private float lifetime;
	private Console spawner;

	public void Initialize (string message, Console spawningConsole) {
		spawner = spawningConsole;
		lifetime = spawner.messageLifeTime;
		TextMesh textMesh = (TextMesh) GetComponent(typeof(TextMesh));
		textMesh.text = message;
	}
	

	public void Update () {
		lifetime -= Time.deltaTime;
		if(lifetime < 0) spawner.Delete(this);
	}
	
}
