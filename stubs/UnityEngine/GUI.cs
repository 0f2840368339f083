// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI (GUI, GUIStyle, GUISkin, Event, TextEditor …) — it draws nothing and nobody presses its buttons.
namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; }

		/// <summary>
		/// Nothing is ever pressed here, so this always returns false. Unity returns true on the
		/// frame the user clicks.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		/// <summary>
		/// func is never called, so no window contents run, and the rect comes back unchanged.
		/// Unity calls func to draw the window.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUISkin : Object
	{
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUIUtility
	{
		/// <summary>The device's clipboard (read by UniWebView through reflection).</summary>
		internal static string systemCopyBuffer { get; set; } = "";
	}

	public class TextEditor
	{
		public GUIContent content = new GUIContent("");
		string selected = "";

		public void SelectAll() { selected = content.text; }
		public void Copy() { GUIUtility.systemCopyBuffer = selected; }
	}

	public sealed class Event
	{
		public EventType type { get; private set; }

		/// <summary>Nothing is drawn: every GUI pass is a repaint with no input.</summary>
		public static Event current { get; } = new Event { type = EventType.Repaint };
	}

	public enum EventType
	{
		Repaint = 7,
		Layout = 8
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}
}
