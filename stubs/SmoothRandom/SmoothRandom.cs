// Stand-in for Unity's SmoothRandom sample script, written from its callers: see README.md.
using System;
using UnityEngine;

public static class SmoothRandom
{
	// Smooth noise in 0..1 drifting with Time.time at the given speed: three sines at incommensurate
	// frequencies (1, golden ratio, e) whose amplitudes sum to 1, mapped from -1..1 to 0..1.
	public static float Get(float speed) => Noise(Time.time * speed, 0f);

	public static Vector3 GetVector3(float speed)
	{
		float t = Time.time * speed;
		return new Vector3(Noise(t, 15.73f), Noise(t, 63.94f), Noise(t, 0.2f));
	}

	static float Noise(float t, float offset)
	{
		double s = 0.5 * Math.Sin(t + offset) + 0.3 * Math.Sin(1.618034 * t + 2.1 * offset + 1.7) + 0.2 * Math.Sin(2.718282 * t + 3.3 * offset + 4.1);
		return (float)(0.5 + 0.5 * s);
	}
}
