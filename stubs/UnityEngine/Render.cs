// Stand-in for Unity's cameras, renderers, meshes, materials, texts, lights and audio: plain data with the conversions
// the game relies on. Part of the engine stand-in: see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main { get { GameObject go = GameObject.FindWithTag("MainCamera"); return go != null ? go.camera : null; } }

		public static Camera[] allCameras
		{
			get { return Array.FindAll((Camera[])FindObjectsOfType(typeof(Camera)), delegate (Camera c) { return c.enabled; }); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { throw new NotSupportedException(); }
		public Vector3 WorldToScreenPoint(Vector3 position) { throw new NotSupportedException(); }
		public Vector3 ViewportToWorldPoint(Vector3 position) { throw new NotSupportedException(); }
		public Vector3 WorldToViewportPoint(Vector3 position) { throw new NotSupportedException(); }
		public Vector3 ScreenToViewportPoint(Vector3 position) { throw new NotSupportedException(); }
		public Ray ScreenPointToRay(Vector3 position) { throw new NotSupportedException(); }
	}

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
		public virtual Bounds bounds { get { throw new NotSupportedException(); } }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		internal Vector3[] positions = new Vector3[2];
		internal float startWidth = 1f, endWidth = 1f;
		internal Color startColor = Color.white, endColor = Color.white;

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f, startWidth = 1f, endWidth = 1f;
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
		Vector3[] meshVertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Vector3[] normals = new Vector3[0];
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
		public void RecalculateNormals() { }
		public void Clear() { meshVertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = new Bounds(); }
		public void CombineMeshes(CombineInstance[] combine) { throw new NotSupportedException(); }
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class Shader : Object { }

	public class Material : Object
	{
		internal bool instance;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1f, 1f);
		public Shader shader;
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

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
	}

	public class Flare : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
	}

	public class Font : Object { }

	public class GUIElement : Behaviour
	{
		public Rect GetScreenRect() { throw new NotSupportedException(); }
		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material;
		public Font font;
		public Vector2 pixelOffset;
	}

	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;
	}

	public class GUILayer : Behaviour { }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 0.5f, range = 10f;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f, volume = 1f;
		public bool loop, playOnAwake = true;
		internal float playingUntil = -1f;
		internal AudioClip lastPlayed;

		public bool isPlaying { get { return playingUntil >= 0f && (loop || Time.time < playingUntil); } }

		public void Play() { Begin(clip); }
		public void Stop() { playingUntil = -1f; }
		public void PlayOneShot(AudioClip oneShot) { lastPlayed = oneShot; }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { lastPlayed = oneShot; }

		void Begin(AudioClip played)
		{
			lastPlayed = played;
			playingUntil = played == null ? -1f : Time.time + played.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
