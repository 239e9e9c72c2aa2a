// Stand-in for the game engine's object model (namespace UnityEngine): objects, components,
// transforms and messages. Plain: it keeps the state that the game's scripts set and read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None, HideAndDontSave }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		/// <summary>
		/// This stub takes one type per attribute, unlike Unity, whose RequireComponent also has
		/// constructors that take two or three types.
		/// </summary>
		public RequireComponent(Type type) { this.type = type; }
	}

	public class ExecuteInEditMode : Attribute { }

	public class Object
	{
		public string name = "";
		public HideFlags hideFlags;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		internal Object CloneRaw() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object o) { if (!(o is null)) Engine.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? ((Component)o).gameObject).keep = true; }
		/// <summary>
		/// The original is cast to GameObject here, so passing a component throws, unlike Unity,
		/// which copies the component's whole GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Copy((GameObject)original, position, rotation); }
		public static Object[] FindSceneObjectsOfType(Type type)
		{
			IEnumerable<Object> found = type == typeof(GameObject) ? Engine.Live() : Engine.Live().SelectMany(g => g.components).Where(type.IsInstanceOfType);
			Object[] list = found.ToArray(), result = (Object[])Array.CreateInstance(type, list.Length);
			list.CopyTo(result, 0);
			return result;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, activeSelf = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Engine.objects.Add(this);
		}

		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; if (value) Engine.Wake(this); }
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		internal Component Attach(Component c) { c.gameObject = this; components.Add(c); return c; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = Attach((Component)Activator.CreateInstance(type));
			Engine.Wake(this);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }
		public T GetComponentInChildren<T>() where T : Component
		{
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform child in transform.children)
				if (child.gameObject.activeSelf && (c = child.gameObject.GetComponentInChildren<T>()) != null) return c;
			return null;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, options, new object[0]); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, options, new[] { value }); }
		void Send(string methodName, SendMessageOptions options, object[] args)
		{
			bool found = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				if (!b.destroyed && Engine.Call(b, methodName, args)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awake, started;
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// This stub returns null, unlike Unity, which returns a Coroutine object that can be
		/// yielded on or passed to StopCoroutine.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine); return null; }
	}

	public class Transform : Component
	{
		internal Vector3 pos;
		internal Quaternion rot = Quaternion.identity;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		// Moves this transform and all its children: rotated by q about pivot, then shifted by delta.
		void Carry(Vector3 pivot, Quaternion q, Vector3 delta)
		{
			pos = pivot + q * (pos - pivot) + delta;
			rot = q * rot;
			foreach (Transform child in children) child.Carry(pivot, q, delta);
		}

		public Vector3 position { get { return pos; } set { Carry(pos, Quaternion.identity, value - pos); } }
		public Quaternion rotation { get { return rot; } set { Carry(pos, value * Quaternion.Inverse(rot), Vector3.zero); } }
		public Transform parent
		{
			get { return _parent; }
			set { if (_parent != null) _parent.children.Remove(this); _parent = value; if (value != null) value.children.Add(this); }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Vector3 up { get { return rot * Vector3.up; } }
		public Vector3 right { get { return rot * Vector3.right; } }
		public Vector3 forward { get { return rot * Vector3.forward; } }

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Vector3 d = new Vector3(x, y, z);
			position += relativeTo == Space.Self ? rot * d : d;
		}
		// The old form: the angle is in radians, about an axis through the object's own position.
		public void RotateAround(Vector3 axis, float angle) { Carry(pos, Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis), Vector3.zero); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) { Carry(point, Quaternion.AngleAxis(angle, axis), Vector3.zero); }
		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - pos, Vector3.up); }
	}
}
