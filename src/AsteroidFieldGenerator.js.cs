/*
 * Scatters asteroid prefabs around a center point when the level loads. Each clump begins with one
 * asteroid placed at a random radius and angle within an arc, and the asteroids after it are
 * chained at random offsets from the one before. RandomAsteroid and ClumpAsteroid share
 * clumpPosition and the prefab index that Start advances. RandomAsteroid also sets the clump
 * capacity that Start compares against, shrinking it near the arc's ends.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class AsteroidFieldGenerator : MonoBehaviour
{
	public GameObject[] asteroidPrefabs;

	public float numberOfAsteroids = 50f;

	public float minRadius = 10f;

	public float maxRadius = 20f;

	public float minScale = 1f;

	public float maxScale = 10f;

	public float arcMinimum;

	public float arcMaximum = 360f;

	public Transform center;

	public float clumpCapacity = 1f;

	public float minClumpRadius = 5f;

	public float maxClumpRadius = 15f;

	public float endSize = 15f;

	public float endsTaperBy = 2f;

	private float clumpTaperLevel = 1f;

	private float currentClumpCapacity = 1f;

	private Transform[] asteroids;

	private Vector3 clumpPosition;

	private int prefabNumber;

	public virtual void Start()
	{
		checked
		{
			asteroids = new Transform[(int)numberOfAsteroids];
			// Seeding with the level index makes the same level produce the same layout on every
			// load.
			UnityEngine.Random.seed = Application.loadedLevel;
			int prefabIndex = 0;
			int clumpCount = 0;
			RandomAsteroid();
			clumpCount++;
			for (int index = 1; index < asteroids.Length; index++)
			{
				// With capacity 1 the loop alternates: a random asteroid resets the count to 0,
				// one clump asteroid raises it to 1, then a new random one follows. With capacity
				// 3, each random asteroid after the first is followed by three clump asteroids.
				if (clumpCount < currentClumpCapacity)
				{
					ClumpAsteroid();
					clumpCount++;
				}
				else
				{
					RandomAsteroid();
					clumpCount = 0;
				}
				// The prefab index steps through the array and wraps to 0, so consecutive
				// asteroids cycle through the prefabs.
				prefabIndex++;
				if (prefabIndex > asteroidPrefabs.Length - 1)
				{
					prefabIndex = 0;
				}
				prefabNumber = prefabIndex;
			}
		}
	}

	public virtual void RandomAsteroid()
	{
		// The asteroid is placed straight above the center at a random radius, then rotated about
		// the Z axis through the center by a random arc angle, giving a polar placement.
		GameObject asteroid = Instantiate(asteroidPrefabs[prefabNumber], center.position + Vector3.up * UnityEngine.Random.Range(minRadius, maxRadius), UnityEngine.Random.rotation) as GameObject;
		float angle = UnityEngine.Random.Range(arcMinimum, arcMaximum);
		asteroid.transform.RotateAround(center.position, -Vector3.forward, angle);
		// Tapering applies whenever the arc is short of the full 0 to 360 circle at either end.
		if (arcMinimum != 0f || arcMaximum != 360f)
		{
			clumpTaperLevel = 1f;
			if (angle < arcMinimum + endSize)
			{
				// Near the start of the arc the taper grows with the angle, e.g. minimum 0, end
				// size 15, angle 6 and taper 2 give 0.8.
				clumpTaperLevel = angle / (arcMinimum + endSize) * endsTaperBy;
			}
			if (angle > arcMaximum - endSize)
			{
				// Near the end of the arc it shrinks the same way toward the maximum, e.g. maximum
				// 180, end size 15, angle 174 and taper 2 give 0.8.
				clumpTaperLevel = (arcMaximum - angle) / endSize * endsTaperBy;
			}
			// Capacity is changed only here, so with a full 0 to 360 arc it keeps its starting
			// value of 1.
			currentClumpCapacity = clumpCapacity * clumpTaperLevel;
		}
		clumpPosition = asteroid.transform.position;
	}

	public virtual void ClumpAsteroid()
	{
		// Each clump asteroid is offset on X and Y from the previous one by a distance between the
		// clump radii, each axis with a random sign, so a clump wanders as a chain rather than
		// circling one point.
		Vector3 position = clumpPosition;
		float offsetX = UnityEngine.Random.Range(minClumpRadius, maxClumpRadius);
		if (UnityEngine.Random.value > 0.5f)
		{
			offsetX *= -1f;
		}
		float offsetY = UnityEngine.Random.Range(minClumpRadius, maxClumpRadius);
		if (UnityEngine.Random.value > 0.5f)
		{
			offsetY *= -1f;
		}
		position.x = position.x + offsetX;
		position.y = position.y + offsetY;
		GameObject asteroid = Instantiate(asteroidPrefabs[prefabNumber], position, UnityEngine.Random.rotation) as GameObject;
		clumpPosition = asteroid.transform.position;
	}

	public virtual void Main()
	{
	}
}
