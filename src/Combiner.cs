/*
 * Merges an object's own mesh and the meshes of its direct children that carry a ship_component
 * into one new mesh. The result goes on a freshly created GameObject, and that object's MeshFilter
 * is returned.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Combiner : MonoBehaviour {
	
	public static MeshFilter Combine (GameObject obj) {
	
		GameObject combined = new GameObject();
		combined.AddComponent(typeof(MeshFilter));
	
		var combinedFilter = combined.GetComponent(typeof(MeshFilter)) as MeshFilter;
	
		var bits = new List<MeshFilter>();
		bits.Add(obj.GetComponent(typeof(MeshFilter)) as MeshFilter);
	
		// Iterating a Transform visits only its direct children, so deeper descendants are never
		// merged.
		foreach (Transform component in obj.transform) {
			if (!component.GetComponent(typeof(ship_component))) continue;
			var childFilter = component.GetComponent(typeof(MeshFilter)) as MeshFilter;
			if (childFilter) bits.Add(childFilter);
		}
	
		var meshFilters = bits.ToArray();
	
		var position = obj.transform.position;
		var rotation = obj.transform.rotation;
 
		// Zeroing the root first makes each localToWorldMatrix relative to the root, so the merged
		// mesh is built in the root's local space; the saved pose is restored after combining.
		obj.transform.position = Vector3.zero;
		obj.transform.rotation = Quaternion.identity;
 
		var combine = new CombineInstance[meshFilters.Length];
		var ci = 0;
 
		for (var i = 0; i < meshFilters.Length; i++) {
			if (meshFilters[i].sharedMesh == null) continue;
			combine[ci].mesh = meshFilters[i].sharedMesh;
			combine[ci++].transform = meshFilters[i].transform.localToWorldMatrix;
		}
		// Filters without a shared mesh leave unused slots at the end, so the array is trimmed;
		// for example, three filters with one empty mesh give ci = 2 and a two-element array.
		System.Array.Resize(ref combine, ci);
 
		combinedFilter.mesh = new Mesh();
		combinedFilter.mesh.CombineMeshes(combine);

		obj.transform.position = position;
		obj.transform.rotation = rotation;

		return (combined.GetComponent(typeof(MeshFilter)) as MeshFilter);
	}
	
}
