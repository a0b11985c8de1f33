// Stand-in for the Unity engine's immediate-mode GUI: no drawing, each control writes its line of
// the screen and takes the click or text that the device side (Device) sent for it.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class GUISkin : Object
	{
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin;

		internal class Action
		{
			public string target;
			public string text;
			public int seen;
			public bool armed;
		}

		internal static List<Action> actions = new List<Action>();
		internal static List<string> lines = new List<string>();
		static List<string> drawing = new List<string>();
		static string nextName;

		internal static void BeginPass()
		{
			drawing = new List<string>();
			foreach (Action a in actions)
			{
				a.seen = 0;
			}
		}

		internal static void EndPass()
		{
			lines = drawing;
			actions.Clear();
		}

		internal static void Reset()
		{
			actions.Clear();
			lines.Clear();
			skin = null;
		}

		internal static void Draw(string line)
		{
			if (line.Length > 0)
			{
				drawing.Add(line);
			}
		}

		/// <summary>
		/// The pending action for a control that shows this text: one aimed at it (the n-th such
		/// control for "text#n"), at its control name, or at the label just before it.
		/// </summary>
		internal static Action Take(string shown, bool isLabel)
		{
			string name = nextName;
			nextName = null;
			foreach (Action a in actions)
			{
				string[] parts = a.target.Split('#');
				bool named = shown == parts[0] && ++a.seen == (parts.Length > 1 ? int.Parse(parts[1]) : 1);
				if (isLabel)
				{
					a.armed |= named;
				}
				else if (a.armed || named || name != null && a.target == name)
				{
					actions.Remove(a);
					return a;
				}
			}
			return null;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Draw(text);
			Take(text, true);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			Action a = Take(null, false);
			if (a != null && a.text != null)
			{
				text = a.text.Length > maxLength ? a.text.Substring(0, maxLength) : a.text;
			}
			Draw("<" + text + ">");
			return text;
		}

		public static void SetNextControlName(string name)
		{
			nextName = name;
		}

		/// <summary>
		/// Does nothing because there is no focus here, where Unity moves keyboard focus to the
		/// named control.
		/// </summary>
		public static void FocusControl(string name)
		{
		}

		/// <summary>
		/// Windows never move here, while in Unity this lets the user drag the window by that area.
		/// </summary>
		public static void DragWindow(Rect position)
		{
		}
	}

	public static class GUILayout
	{
		public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.Draw("== " + text + " ==");
			GUI.Take(text, true);
			func(id);
			return clientRect;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Draw(text ?? "");
			GUI.Take(text, true);
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
			GUI.Draw("(" + (image ? image.name : "") + ")");
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Draw("[" + text + "]");
			return GUI.Take(text, false) != null;
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			if (GUI.Take(text, false) != null)
			{
				value = !value;
			}
			GUI.Draw((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			return GUI.TextField(new Rect(), text, maxLength);
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			GUI.Action a = GUI.Take(null, false);
			if (a != null && a.text != null)
			{
				value = Mathf.Clamp(float.Parse(a.text, CultureInfo.InvariantCulture), leftValue, rightValue);
			}
			GUI.Draw("<" + value.ToString(CultureInfo.InvariantCulture) + " of " + leftValue + " to " + rightValue + ">");
			return value;
		}

		public static void Space(float pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		/// <summary>
		/// The position comes back unchanged and nothing scrolls, where Unity returns it as the
		/// user has scrolled it.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		/// <summary>
		/// Width, Height and MinWidth give empty options that size nothing, where Unity's constrain
		/// the control's size.
		/// </summary>
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption MinWidth(float minWidth)
		{
			return new GUILayoutOption();
		}
	}
}
