using System;
using UnityEngine;

// Builds what a level's scene file holds, in code, for the tests.
static class Build
{
	public static void NewLevel(string level)
	{
		Host.Reset();
		Host.Output = null;
		Host.LevelLoader = name => true;
		Host.LoadLevel(level);
	}

	public static GameObject Object(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static Mesh Quad(float size)
	{
		Mesh mesh = new Mesh();
		float h = size / 2;
		mesh.vertices = new Vector3[] { new Vector3(-h, -h, 0), new Vector3(h, -h, 0), new Vector3(h, h, 0), new Vector3(-h, h, 0) };
		mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
		return mesh;
	}

	// A ship as a level holds it: a ShipInfo root with a "hull" (rigidbody, collider, Damageable) and its parts under the hull.
	public static ShipInfo Ship(string name, string faction, Vector3 position)
	{
		GameObject root = Object(name, null, typeof(ShipInfo));
		root.tag = faction;
		root.transform.position = position;
		GameObject hull = Object("hull", root.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(Damageable));
		((MeshFilter)hull.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(4f);
		hull.layer = 9;
		return (ShipInfo)root.GetComponent(typeof(ShipInfo));
	}

	public static T Part<T>(ShipInfo ship, string name) where T : Component
	{
		GameObject part = Object(name, ship.transform.Find("hull"), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(Damageable), typeof(T));
		((MeshFilter)part.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
		part.layer = 9;
		return (T)part.GetComponent(typeof(T));
	}
}
