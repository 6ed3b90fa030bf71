using UnityEngine;

/// <summary>
/// The real time of the last frame, unaffected by Time.timeScale, so that the interface, the camera and
/// the fades keep moving while the game is paused. It is measured once per frame, from the frame it was last
/// read in, spread over the frames since, so a reader that skips frames still gets a frame's time; the first
/// read has no frame to measure from and gives 0.
/// </summary>
public class Timer {
	static int lastFrame = -1;
	static float lastRealtime;
	static float frameDelta;
	
	public static float deltaTime {
		get {
			if (Time.frameCount != lastFrame) {
				frameDelta = lastFrame >= 0 && Time.frameCount > lastFrame ? (Time.realtimeSinceStartup - lastRealtime) / (Time.frameCount - lastFrame) : 0f;
				lastFrame = Time.frameCount;
				lastRealtime = Time.realtimeSinceStartup;
			}
			return frameDelta;
		}
	}
}
