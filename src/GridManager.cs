/*
 * Builds a square grid of thin lines as a single mesh on this object. Start records one starting
 * corner per vertical line in XGrid and one per horizontal line in YGrid, then adds a MeshFilter
 * and a MeshRenderer and calls Redraw. Redraw turns each point into a four-vertex, two-triangle
 * quad that spans the whole grid. Line width is multiplied by the camera's constanceFactor, so
 * calling Redraw again after that factor changes rebuilds the lines at the new width.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class GridManager : MonoBehaviour
{
	public float gridExtents;
	public float gridSpacing;
	public float gridZ;
	public float lineWidth;
	public Material gridMaterial;
	private CameraControl cameraManager;
	
	private Vector3[] XGrid;
	private Vector3[] YGrid;
	
	private MeshFilter grid;
	
	public GridManager(){
		gridExtents = 1000;
		gridSpacing = 2;
		gridZ = 100;
		lineWidth = 0.5f;
	}
	
	// Use this for initialization
	public virtual void Start()
	{
		cameraManager = (CameraControl) Camera.main.GetComponent(typeof(CameraControl));
		
		// The line count per axis is twice the extents divided by the spacing: with the defaults,
		// 1000 / 2 * 2 = 1000 lines.
		XGrid = new Vector3[checked((int) (gridExtents / gridSpacing * 2))];
		YGrid = new Vector3[checked((int) (gridExtents / gridSpacing * 2))];
		
		float position = gridExtents;
		for(int i = 0; i < XGrid.Length; i++){
			// Vertical lines start at the top edge, y = extents, with x going from -extents upward
			// in steps of spacing: with the defaults that is -1000, -998, up to 998.
			XGrid[i] = new Vector3(position * -1, gridExtents, gridZ);
			position -= gridSpacing;
		}
		
		position = gridExtents;
		for(int i = 0; i < YGrid.Length; i++){
			// Horizontal lines start at the left edge, x = -extents, with y going from -extents
			// upward in steps of spacing.
			YGrid[i] = new Vector3(gridExtents * -1, position * -1, gridZ);
			position -= gridSpacing;
		}
		
		grid = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
		grid.mesh = new Mesh();
		
		Redraw();
		
		gameObject.AddComponent(typeof(MeshRenderer));
		
		renderer.material = gridMaterial;
		
		cameraManager.SetGridColor(renderer.material.color);
	}
	
	public virtual void Redraw(){
		grid.mesh.Clear();
		// With a width of 0.5 and a factor of 4, each line is 2 units wide, reaching 1 unit to
		// each side of its point.
		float lineWidthOut = lineWidth * cameraManager.constanceFactor;
 
		// Each line uses four vertices and six triangle indices, which is why the index array is
		// 1.5 times the vertex count.
		Vector3[] midVertices = new Vector3[checked((int) (XGrid.Length * 4f + YGrid.Length * 4f))];
 
		int[] triangles = new int[checked((int) (midVertices.Length * 1.5f))];

		int midPosition = 0;
		int trianglePosition = 0;
 
		foreach(Vector3 point in XGrid){
			midVertices[midPosition++] = point - new Vector3(lineWidthOut / 2, 0, 0);
			midVertices[midPosition++] = point + new Vector3(lineWidthOut / 2, 0, 0);
			// The two bottom corners sit 2 * extents below the point, at y = -extents, so each
			// vertical line crosses the whole grid.
			midVertices[midPosition++] = point - new Vector3(lineWidthOut / 2, gridExtents * 2, 0);
			midVertices[midPosition++] = point + new Vector3(lineWidthOut / 2, gridExtents * -2, 0);
			// The quad is split into the triangles (0,1,2) and (3,2,1), counted from this line's
			// first vertex.
			triangles[trianglePosition++] = midPosition - 4;
			triangles[trianglePosition++] = midPosition - 3;
			triangles[trianglePosition++] = midPosition - 2;
			triangles[trianglePosition++] = midPosition - 1;
			triangles[trianglePosition++] = midPosition - 2;
			triangles[trianglePosition++] = midPosition - 3;
		}
		
		foreach(Vector3 point in YGrid){
			midVertices[midPosition++] = point + new Vector3(0, lineWidthOut / 2, 0);
			midVertices[midPosition++] = point - new Vector3(0, lineWidthOut / 2, 0);
			midVertices[midPosition++] = point + new Vector3(gridExtents * 2, lineWidthOut / 2, 0);
			midVertices[midPosition++] = point - new Vector3(gridExtents * -2, lineWidthOut / 2, 0);
			triangles[trianglePosition++] = midPosition - 2;
			triangles[trianglePosition++] = midPosition - 3;
			triangles[trianglePosition++] = midPosition - 4;
			triangles[trianglePosition++] = midPosition - 3;
			triangles[trianglePosition++] = midPosition - 2;
			triangles[trianglePosition++] = midPosition - 1;
		}
		
		// UVs take x and y, the plane the grid lies in.
		Vector2[] textureUvs = new Vector2[midVertices.Length];
		for(int i = 0; i < textureUvs.Length; i++)
			textureUvs[i] = new Vector2(midVertices[i].x, midVertices[i].y);
		
		grid.mesh.vertices = midVertices;
		grid.mesh.triangles = triangles;
		grid.mesh.uv = textureUvs;
 
		grid.mesh.RecalculateNormals();
	}
	
	//{{---
	//Set Spacing
	//Nothing much here
	//--}}
	
	public virtual void SetSpacing(float spacing){
		// XGrid and YGrid are filled only in Start, so changing the spacing later does not move
		// lines already laid out.
		gridSpacing = spacing;
	}
}
