// Stand-in for Unity's cameras, renderers, meshes, materials, texts, lights and audio: plain data with the conversions
// the game relies on. Part of the engine stand-in: see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public Material sharedMaterial;
		public Material material
		{
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material();
				else if (!sharedMaterial.instance) { sharedMaterial = (Material)Instantiate(sharedMaterial); sharedMaterial.instance = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
		// The world bounds of what it draws: its mesh, its text (half a unit a character, a unit high, from the upper left
		// corner, TextMesh's default anchor), or its line, through the transform.
		public virtual Bounds bounds
		{
			get
			{
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				if (filter != null && filter.sharedMesh != null) return Transformed(filter.sharedMesh.bounds, transform.localToWorldMatrix);
				TextMesh text = (TextMesh)GetComponent(typeof(TextMesh));
				if (text != null) return Transformed(new Bounds(new Vector3(text.text.Length * 0.25f, -0.5f, 0f), new Vector3(text.text.Length * 0.5f, 1f, 0f)), transform.localToWorldMatrix);
				return new Bounds(transform.position, Vector3.zero);
			}
		}

		internal static Bounds Transformed(Bounds local, Matrix4x4 matrix)
		{
			Bounds world = new Bounds(matrix.MultiplyPoint3x4(local.min), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
				world.Encapsulate(matrix.MultiplyPoint3x4(corner));
			}
			return world;
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		internal Vector3[] positions = new Vector3[2];

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		/// <summary>
		/// Ignores both widths, unlike Unity, where they set the line's thickness at its start and
		/// end.
		/// </summary>
		public void SetWidth(float start, float end) { }
		/// <summary>
		/// Ignores both colours, unlike Unity, where they tint the line from start to end.
		/// </summary>
		public void SetColors(Color start, Color end) { }

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(useWorldSpace ? positions[0] : transform.TransformPoint(positions[0]), Vector3.zero);
				foreach (Vector3 p in positions) b.Encapsulate(useWorldSpace ? p : transform.TransformPoint(p));
				return b;
			}
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (!sharedMesh.instance) { sharedMesh = (Mesh)Instantiate(sharedMesh); sharedMesh.instance = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Mesh : Object
	{
		internal bool instance;
		internal Vector3[] meshVertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public void RecalculateBounds()
		{
			if (meshVertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(meshVertices[0], Vector3.zero);
			foreach (Vector3 v in meshVertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>
		/// Does nothing in this stub, and the mesh keeps no normals; Unity computes them from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void Clear() { meshVertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = new Bounds(); }
		// One mesh of all the instances' vertices (through their matrices), triangles and colours.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<int> t = new List<int>();
			List<Color> c = new List<Color>();
			List<Vector2> u = new List<Vector2>();
			foreach (CombineInstance instance in combine)
			{
				if (instance.mesh == null) continue;
				foreach (int index in instance.mesh.triangles) t.Add(index + v.Count);
				foreach (Vector3 vertex in instance.mesh.meshVertices) v.Add(instance.transform.MultiplyPoint3x4(vertex));
				for (int i = 0; i < instance.mesh.meshVertices.Length; i++)
				{
					c.Add(i < instance.mesh.colors.Length ? instance.mesh.colors[i] : Color.white);
					u.Add(i < instance.mesh.uv.Length ? instance.mesh.uv[i] : new Vector2(0f, 0f));
				}
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
			colors = c.ToArray();
			uv = u.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Material : Object
	{
		internal bool instance;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1f, 1f);
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string propertyName, Color value)
		{
			if (propertyName == "_Color") color = value;
			else colors[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			Color value;
			if (propertyName == "_Color") return color;
			return colors.TryGetValue(propertyName, out value) ? value : Color.clear;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
		/// repeats them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		const float FontSize = 16f;

		// Measured from the text: its transform's x and y are viewport coordinates, a character is half the font size
		// wide and a line the font size high.
		public Rect GetScreenRect()
		{
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Replace("\t", "    ").Length);
			return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height - lines.Length * FontSize, longest * FontSize * 0.5f, lines.Length * FontSize);
		}
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		internal float playingUntil = -1f;

		/// <summary>
		/// No sound plays in this stub. A clip counts as playing from Play until its length divided
		/// by the absolute pitch (at least 0.01) has passed on Time.time. A looped clip counts as
		/// playing until Stop. For example, a 2-second clip at pitch 0.5 plays for 4 seconds.
		/// </summary>
		public bool isPlaying { get { return playingUntil >= 0f && (loop || Time.time < playingUntil); } }

		public void Play() { playingUntil = clip == null ? -1f : Time.time + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f); }
		public void Stop() { playingUntil = -1f; }
		/// <summary>
		/// Plays nothing and changes no state, unlike Unity, which plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot) { }
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Both draw nothing in this stub, whereas Unity draws them in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
