// Stand-in for the game engine's camera, audio, animation, particles, meshes, materials, textures
// and drawing calls (namespace UnityEngine). They draw and play nothing: they keep the state that
// the game's scripts set and read. The camera maps world and screen orthographically.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 12f;
		public static Camera mainCamera { get { GameObject g = GameObject.FindGameObjectWithTag("MainCamera"); return g != null ? g.camera : null; } }
		float Scale { get { return Screen.height / 2f / orthographicSize; } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3((p.x - Screen.width / 2f) / Scale + c.x, (p.y - Screen.height / 2f) / Scale + c.y, c.z), Vector3.forward);
		}
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool showCursor = true;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Animation : Behaviour
	{
		string playing;
		public bool isPlaying { get { return playing != null; } }
		public bool IsPlaying(string name) { return playing == name; }
		public bool Play() { return Play(""); }
		/// <summary>
		/// Play() asks for the empty name rather than a default clip, and the animation then counts
		/// as playing forever, since nothing ends it. In Unity a clip stops playing at its end
		/// unless it loops.
		/// </summary>
		public bool Play(string name) { playing = name; return true; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Shader shader = new Shader();
		public Material(string contents) { }
		public bool SetPass(int pass) { return true; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material("");
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh = new Mesh();
	}

	public enum TextureFormat { ARGB32 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		// Copies the rendered frame, which is there only while a frame is drawn; the stand-in renders a blank one.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (!Engine.drawing) Debug.LogError("ReadPixels called outside the drawing of a frame");
			pixels = new Color[width * height];
		}
		public void Apply() { }
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public bool Create() { return true; }
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture destination) { }
	}

	// Lines and gizmos are drawn into a list that is emptied each frame.
	public static class GL
	{
		public const int LINES = 1;
		public static List<Vector3> drawn = new List<Vector3>();
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { drawn.Add(v); }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { GL.drawn.Add(from); GL.drawn.Add(to); }
		public static void DrawCube(Vector3 center, Vector3 size) { GL.drawn.Add(center); }
	}

	public static class Resources
	{
		/// <summary>
		/// This always returns a new 1x1 Texture2D named by the path, whatever type or path is
		/// asked for, whereas Unity returns null for a missing asset.
		/// </summary>
		public static Object Load(string path, System.Type type) { return new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = path }; }
	}
}
