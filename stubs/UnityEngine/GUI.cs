// Stand-in for the Unity engine (IMGUI): GUI and GUILayout record the texts drawn in a frame; buttons answer host presses.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft }

	public sealed class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			alignment = other.alignment;
			fontSize = other.fontSize;
		}
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		/// <summary>
		/// This stub ignores the name and returns a default style, unlike Unity, which looks up the
		/// style of that name in the current skin.
		/// </summary>
		public static implicit operator GUIStyle(string str) => new GUIStyle();
	}

	public class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUI
	{
		internal static List<string> drawing = new List<string>(), buttons = new List<string>();
		internal static readonly List<(string text, int nth)> pressed = new List<(string text, int nth)>();

		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();

		internal static void Draw(string text) => drawing.Add(text);
		internal static bool Press(string text)
		{
			drawing.Add(text);
			buttons.Add(text);
			return pressed.Remove((text, buttons.Count(b => b == text)));
		}

		public static void Box(Rect position, string text, GUIStyle style) => Draw(text);
		public static void Label(Rect position, string text, GUIStyle style) => Draw(text);
		/// <summary>
		/// This overload and DrawTexture draw and record nothing in this stub, unlike Unity, which
		/// draws the image.
		/// </summary>
		public static void Label(Rect position, Texture image, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Press(text);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Press(text);
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Draw(text);
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
	}
}
