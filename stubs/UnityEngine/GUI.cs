// Stand-in for the game engine's immediate-mode GUI and input (namespace UnityEngine). It draws
// nothing: it records each control of the frame with its screen rect and text, for the host's
// screen. A click or typed text that the host feeds in counts for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyle
	{
		public string name = "";
		public static GUIStyle none = new GUIStyle();
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle GetStyle(string styleName) { return customStyles.FirstOrDefault(s => s.name == styleName) ?? GUIStyle.none; }
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public class Control { public string kind, text; public Rect rect; }

		public static GUISkin skin;
		public static List<Control> controls = new List<Control>();
		static List<Vector2> offsets = new List<Vector2>();
		static Rect focus;
		static bool clickUsed;

		internal static void BeginFrame() { controls = new List<Control>(); offsets.Clear(); clickUsed = false; }

		static Control Add(string kind, Rect r, string text)
		{
			foreach (Vector2 o in offsets) { r.x += o.x; r.y += o.y; }
			Control c = new Control { kind = kind, rect = r, text = text ?? "" };
			controls.Add(c);
			return c;
		}

		static bool Clicked(Control c)
		{
			if (clickUsed || Input.click == null || !c.rect.Contains(new Vector3(Input.click.Value.x, Input.click.Value.y, 0))) return false;
			return clickUsed = true;
		}

		static string Text(GUIContent content) { return content.image != null ? content.image.name : content.text; }

		public static void Label(Rect position, string text) { Add("label", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Add("label", position, text); }
		public static void Box(Rect position, GUIContent content) { Add("box", position, Text(content)); }
		public static void Box(Rect position, string text, GUIStyle style) { Add("box", position, text); }
		public static bool Button(Rect position, string text) { return Clicked(Add("button", position, text)); }
		public static bool Button(Rect position, GUIContent content) { return Clicked(Add("button", position, Text(content))); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked(Add("button", position, Text(content))); }
		/// <summary>
		/// Typed text never reaches a text area, which returns its text unchanged, whereas Unity's
		/// TextArea is editable.
		/// </summary>
		public static string TextArea(Rect position, string text, GUIStyle style) { Add("textarea", position, text); return text; }

		public static string TextField(Rect position, string text)
		{
			Control c = Add("textfield", position, text);
			if (Clicked(c)) focus = c.rect;
			if (Input.typed != null && focus.Equals(c.rect)) { c.text = text = Input.typed; Input.typed = null; }
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) { Add("texture", position, image != null ? image.name : ""); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Add("window", clientRect, text);
			BeginGroup(clientRect, null);
			func(id);
			EndGroup();
			return clientRect;
		}

		public static void BeginGroup(Rect position, GUIContent content) { offsets.Add(new Vector2(position.x, position.y)); }
		public static void EndGroup() { offsets.RemoveAt(offsets.Count - 1); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			offsets.Add(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
			return scrollPosition;
		}
		public static void EndScrollView() { EndGroup(); }
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static Vector2? click;
		internal static string typed;
		static HashSet<string> keys = new HashSet<string>();

		/// <summary>
		/// An axis reads 1 only in the frame its key was fed, or for Fire1 in a frame with a click,
		/// and 0 otherwise. That includes axis names Unity would reject with an ArgumentException,
		/// and Unity's axes are also smoothed between -1 and 1.
		/// </summary>
		public static float GetAxis(string axisName) { return keys.Contains(axisName ?? "") || axisName == "Fire1" && click != null ? 1f : 0f; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && click != null; }

		// The host's side: a point is given in screen pixels from the top-left corner.
		public static void Move(float x, float y) { mousePosition = new Vector3(x, Screen.height - y, 0); }
		public static void Click(float x, float y) { Move(x, y); click = new Vector2(x, y); }
		public static void Key(string axisName) { keys.Add(axisName); }
		public static void Type(string text) { typed = text; }
		internal static void EndFrame() { click = null; typed = null; keys.Clear(); }
	}
}
