// Stand-in of the Unity engine (3.x API): immediate-mode GUI. Nothing is drawn: each frame records, in
// order, the text of every control and the name of every texture; a control the host clicked returns true.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { Repaint = 7 }
	public enum ScaleMode { ScaleToFit = 2 }

	public class Event
	{
		public EventType type = EventType.Repaint;
		/// <summary>
		/// Event.current here is one object made once, whose type starts as Repaint; in Unity it is
		/// the event OnGUI is handling, such as Layout, Repaint or a mouse event.
		/// </summary>
		public static Event current { get; } = new Event();
	}

	public class GUISkin : Object { }

	public class GUIStyle
	{
		internal string styleName;
		public static implicit operator GUIStyle(string name) { GUIStyle s = new GUIStyle(); s.styleName = name; return s; }
	}

	public static class GUI
	{
		public static Color color { get; set; }
		public static GUISkin skin { get; set; }
		public static Matrix4x4 matrix { get; set; }
		static int groups;

		internal static void Reset() { color = Color.white; skin = null; matrix = Matrix4x4.identity; groups = 0; }

		static void Record(string text) { if (!string.IsNullOrEmpty(text)) Engine.drawing.Add(text); }

		// The host's click names a control by its text, or by its style when it has none.
		static bool Clicked(string text, GUIStyle style)
		{
			string name = string.IsNullOrEmpty(text) ? (style != null ? style.styleName : null) : text;
			if (name == null || name != Engine.click) return false;
			Engine.click = null;
			return true;
		}

		public static void Label(Rect position, string text) { Record(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(text); }
		public static void Box(Rect position, string text) { Record(text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record(text); }
		public static bool Button(Rect position, string text) { return Button(position, text, null); }
		public static bool Button(Rect position, string text, GUIStyle style) { Record(text); return Clicked(text, style); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			Record(text);
			return Clicked(text, style) ? !value : value;
		}
		/// <summary>
		/// This stub returns the text it was given, so no typing reaches it, while Unity's TextArea
		/// returns the text as the user edited it.
		/// </summary>
		public static string TextArea(Rect position, string text) { Record(text); return text; }
		public static void DrawTexture(Rect position, Texture image) { if (image != null) Record(image.name); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }

		public static void BeginGroup(Rect position) { groups++; }
		public static void BeginGroup(Rect position, string text) { Record(text); groups++; }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { Record(text); groups++; }
		public static void BeginGroup(Rect position, Texture image) { DrawTexture(position, image); groups++; }
		public static void EndGroup()
		{
			if (groups == 0) throw new InvalidOperationException("EndGroup without BeginGroup");
			groups--;
		}
	}
}
