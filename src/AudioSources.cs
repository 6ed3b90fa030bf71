/*
 * Picks a random clip for the attached AudioSource on wake and jitters its pitch.
 */
using UnityEngine;

public class AudioSources : MonoBehaviour {

	public AudioClip[] soundEffects;
	
	public float varyPitchBy = 0.05f;
	
	public void Awake () {
		audio.clip = soundEffects[Random.Range(0,soundEffects.Length)];
		audio.pitch += Random.Range(-varyPitchBy,varyPitchBy);
	}
	
}
