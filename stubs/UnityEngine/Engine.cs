// Stand-in for the game engine's player loop (namespace UnityEngine): the host registers scenes,
// loads one and runs frames; each frame sends the messages the game's scripts declare.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<WWW> requests = new List<WWW>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<Routine> routines = new List<Routine>();
		static bool building;
		internal static bool drawing;
		static string pendingScene;
		static AsyncOperation pendingOp;
		public static int frameCount;

		class Routine { public Behaviour owner; public IEnumerator body; public float until; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Takes an object out of the scene, as a prefab that scripts instantiate.
		public static GameObject Prefab(GameObject g)
		{
			objects.Remove(g);
			foreach (Transform child in g.transform.children) Prefab(child.gameObject);
			return g;
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) Kill(g);
			destroyQueue.Clear(); routines.Clear(); requests.Clear();
			pendingScene = null; frameCount = 0;
			Time.time = 0; Time.timeScale = 1;
			Application.isQuitting = false;
			Input.EndFrame();
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeSelf && !g.destroyed).ToArray(); }

		public static bool LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return false; }
			foreach (GameObject g in objects.ToArray()) if (!Kept(g)) Kill(g);
			building = true;
			try { scenes[name](); } finally { building = false; }
			Application.loadedLevelName = name;
			foreach (GameObject g in objects.ToArray()) Wake(g);
			return true;
		}

		static bool Kept(GameObject g)
		{
			for (Transform t = g.transform; t != null; t = t.parent) if (t.gameObject.keep) return true;
			return false;
		}

		internal static void Wake(GameObject g)
		{
			if (building || g.destroyed || !g.activeSelf || !objects.Contains(g)) return;
			foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
				if (!b.awake && !b.destroyed) { b.awake = true; Call(b, "Awake"); }
		}

		public static void Frame()
		{
			frameCount++;
			// Each frame advances time by fixedDeltaTime times timeScale, which is 0.02 seconds by
			// default. In Unity, deltaTime is instead the measured length of the last frame.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Each("Start");
			// FixedUpdate and the physics step run exactly once per frame whenever time moves, so
			// at timeScale 0.5 they still run every frame. Unity runs them as many times as
			// fixedDeltaTime fits into the elapsed game time.
			if (Time.deltaTime > 0) { Each("FixedUpdate"); Physics.Step(); }
			Each("Update");
			foreach (Routine r in routines.ToArray()) Resume(r);
			Each("LateUpdate");
			GL.drawn.Clear();
			drawing = true;
			Each("OnRenderObject");
			Each("OnDrawGizmos");
			RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24), destination = new RenderTexture(Screen.width, Screen.height, 24);
			foreach (Behaviour b in Running()) if (b.GetComponent<Camera>() != null) Call(b, "OnRenderImage", source, destination);
			drawing = false;
			GUI.BeginFrame();
			Each("OnGUI");
			Input.EndFrame();
			foreach (WWW w in requests.ToArray()) w.Wait();
			while (destroyQueue.Count > 0) { Object o = destroyQueue[0]; destroyQueue.RemoveAt(0); Kill(o); }
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
				pendingOp.isDone = true;
				pendingOp.progress = 1f;
			}
		}

		static IEnumerable<Behaviour> Running()
		{
			return Live().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awake).ToArray();
		}

		// Sends a message to every running behaviour; Start always comes first, once.
		static void Each(string message)
		{
			foreach (Behaviour b in Running())
			{
				if (b.destroyed || !b.enabled || !b.gameObject.activeSelf || b.gameObject.destroyed) continue;
				if (!b.started) { b.started = true; Call(b, "Start"); }
				if (message != "Start") Call(b, message);
			}
		}

		// Finds the method on the most derived class that declares it, private ones too, and calls it.
		internal static bool Call(Behaviour b, string name, params object[] args)
		{
			Type type = b.GetType();
			string key = type.FullName + ":" + name + ":" + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					MethodInfo[] found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToArray();
					m = found.FirstOrDefault(x => x.GetParameters().Length == args.Length) ?? found.FirstOrDefault(x => x.GetParameters().Length == 0);
				}
				methods[key] = m;
			}
			if (m == null) return false;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator) StartRoutine(b, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			return true;
		}

		internal static void StartRoutine(Behaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext()) return false;
			}
			catch (Exception e) { Debug.LogError(e); return false; }
			WaitForSeconds w = r.body.Current as WaitForSeconds;
			if (w != null) r.until = Time.time + w.seconds;
			return true;
		}

		static void Resume(Routine r)
		{
			if (r.owner.destroyed || !r.owner.gameObject.activeSelf) { routines.Remove(r); return; }
			object wait = r.body.Current;
			bool ready = wait is WaitForSeconds ? Time.time >= r.until - 1e-4f : wait is AsyncOperation ? ((AsyncOperation)wait).isDone : wait is WWW ? ((WWW)wait).isDone : true;
			if (ready && !Step(r)) routines.Remove(r);
		}

		internal static void LoadLater(string name, AsyncOperation op) { pendingScene = name; pendingOp = op; }

		internal static void Kill(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				g.transform.parent = null;
				foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
				foreach (Component c in g.components.ToArray()) Kill(c);
				objects.Remove(g);
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				// OnDestroy is never sent here, unlike Unity, which sends it to each destroyed
				// behaviour that was awake.
				if (c is Behaviour && ((Behaviour)c).awake) Call((Behaviour)c, "OnDisable");
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// Instantiate: copies the object with its components, their field values and its children;
		// references inside the copied hierarchy point at the copies.
		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(original, map, null);
			foreach (Object o in map.Values.ToArray())
				for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object v = f.GetValue(o) as Object;
						Object n;
						// Only fields that hold an Object directly are redirected to the copies.
						// References inside arrays or lists still point into the original
						// hierarchy, unlike Unity, which remaps those too.
						if (!(v is null) && map.TryGetValue(v, out n)) f.SetValue(o, n);
					}
			copy.transform.rotation = rotation;
			copy.transform.position = position;
			foreach (GameObject g in map.Values.OfType<GameObject>().ToArray()) Wake(g);
			return copy;
		}

		static GameObject Clone(GameObject src, Dictionary<Object, Object> map, Transform parent)
		{
			// The copy keeps the source's name, whereas Unity's Instantiate appends "(Clone)" to
			// the name of the copied root.
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.pos = src.transform.pos;
			g.transform.rot = src.transform.rot;
			g.transform.parent = parent;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component k = (Component)c.CloneRaw();
				if (k is Behaviour) ((Behaviour)k).awake = ((Behaviour)k).started = false;
				map[c] = g.Attach(k);
			}
			foreach (Transform child in src.transform.children) Clone(child.gameObject, map, g.transform);
			return g;
		}
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1f, fixedDeltaTime = 0.02f;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static bool isQuitting;
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadLater(name, op);
			return op;
		}
		public static void Quit() { isQuitting = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class SystemInfo
	{
		public static string processorType
		{
			get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture + " x" + Environment.ProcessorCount; }
		}
	}
}
