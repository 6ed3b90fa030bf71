/*
 * Paints every vertex of a mesh a single color. Awake picks that color from preset, or from the
 * color field when preset is none, and applies it to this object's MeshFilter. The dialog and info
 * buttons also call the static Set to tint their own meshes.
 */
using UnityEngine;

[System.Serializable]
public class VERTEXCOLORSET : MonoBehaviour
{
	public Color color;
	private MeshFilter filter;
	public PresetColor preset;
	
	public virtual void Awake(){
		filter = (MeshFilter) GetComponent(typeof(MeshFilter));
		
		Color tempColor = new Color();
		
		switch(preset){
			
			case PresetColor.none:
				tempColor = color;
				break;
			case PresetColor.gray:
				tempColor = new Color(0.88f, 0.88f, 0.88f);
				break;
			case PresetColor.black:
				tempColor = new Color(0.0f, 0.0f, 0.0f);
				break;
			case PresetColor.translucentBlack:
				tempColor = new Color(0.0f, 0.0f, 0.0f, 0.47f);
				break;
			case PresetColor.salmon:
				tempColor = new Color(1f, 0.38f, 0.39f, 1f);
				break;
			case PresetColor.green:
				tempColor = new Color(0.27f, 0.89f, 0.0f, 0.60f);
				break;
			case PresetColor.yellow:
				tempColor = new Color(0.98f, 1f, 0.0f, 1f);
				break;
			case PresetColor.player:
				tempColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
				break;
			case PresetColor.halfPlayer:
				// Dividing a Color by 2 halves all four channels, alpha included, so halfPlayer is
				// both darker and more transparent.
				tempColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString()) / 2;
				break;
			
		}
		
		Set(filter, tempColor);
	}
	
	public static void Set(MeshFilter meshToChange, Color colorToSet){
		Mesh mesh = meshToChange.mesh;
		Vector3[] vertexPositions = mesh.vertices;
		Color[] colors = new Color[vertexPositions.Length];
		for(int i = 0; i < vertexPositions.Length; i++)
			colors[i] = colorToSet;
		mesh.colors = colors;
		// DontDestroyOnLoad keeps the recolored mesh alive across scene loads.
		DontDestroyOnLoad(mesh);
	}
	
	public static Color Get(MeshFilter meshToGet){
		// A mesh with no vertex colors reads as Color.clear; otherwise the first vertex's color
		// stands for the whole mesh, matching the single color that Set writes.
		return (meshToGet.mesh.colors == null || meshToGet.mesh.colors.Length == 0) ? Color.clear : (meshToGet.mesh.colors[0]);
	}
}
