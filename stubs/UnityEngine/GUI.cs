// Stand-in for Unity 4's immediate-mode GUI (GUI, GUIUtility, Event, GUISkin, GUIStyle, GUIContent).
// Each frame runs a Layout pass, one pass for the frame's mouse event and a Repaint pass over the
// enabled behaviours, lower GUI.depth first; skins are blank art that answer every style name, and
// what the last Repaint drew is kept in GUI.Drawn: the screen a person reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown,
		MouseUp,
		MouseDrag,
		Repaint,
		Layout,
		Used,
		mouseDown = MouseDown,
		mouseUp = MouseUp,
		mouseDrag = MouseDrag,
		repaint = Repaint
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public sealed class Event
	{
		public static Event current;
		public EventType type;
		internal Vector2 screenDelta;

		public Vector2 mousePosition
		{
			get { return GUI.ToLocal(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)); }
		}

		public Vector2 delta
		{
			get { return GUI.matrix.inverse.MultiplyVector(screenDelta); }
		}

		public void Use()
		{
			type = EventType.Used;
		}
	}

	public sealed class GUIStyle
	{
		public readonly string name;

		public GUIStyle(string name)
		{
			this.name = name;
		}

		public static GUIStyle none
		{
			get { return new GUIStyle("none"); }
		}

		public static implicit operator GUIStyle(string name)
		{
			return GUI.skin.GetStyle(name);
		}
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle GetStyle(string styleName)
		{
			return new GUIStyle(styleName);
		}

		public GUIStyle FindStyle(string styleName)
		{
			return new GUIStyle(styleName);
		}
	}

	public class GUIContent
	{
		public string text;

		/// <summary>
		/// The image argument is dropped here, unlike Unity's GUIContent, which keeps it in its
		/// image field.
		/// </summary>
		public GUIContent(string text, Texture image = null)
		{
			this.text = text;
		}
	}

	public sealed class GUIRecord
	{
		public string kind, text, style;
		public Rect screen;
		public Color color;

		public override string ToString()
		{
			return kind + " '" + (text ?? string.Empty).Replace("\n", "\\n") + "' [" + style + "] at " + Mathf.RoundToInt(screen.x) + "," + Mathf.RoundToInt(screen.y) + " " + Mathf.RoundToInt(screen.width) + "x" + Mathf.RoundToInt(screen.height) + (color.a < 0.99f ? " alpha " + color.a.ToString("0.00") : string.Empty) + (color.r < 0.99f ? " dimmed" : string.Empty);
		}
	}

	public static class GUI
	{
		struct Frame
		{
			public Vector2 offset;
			public Rect clip;
		}

		static readonly GUISkin defaultSkin = new GUISkin();
		static readonly Stack<Frame> frames = new Stack<Frame>();
		static readonly Dictionary<Behaviour, int> depths = new Dictionary<Behaviour, int>();
		static List<GUIRecord> drawing;
		static GUISkin currentSkin;
		internal static Vector2 mouseDelta;
		// The behaviour whose OnGUI runs and how many buttons it has drawn in this pass; the button
		// that took the last press is known by the same two, until its release.
		static Behaviour owner, hotOwner;
		static int controls, hotControl;

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static int depth;
		public static List<GUIRecord> Drawn = new List<GUIRecord>();

		public static GUISkin skin
		{
			get { return currentSkin ?? defaultSkin; }
			set { currentSkin = value; }
		}

		internal static void Clear()
		{
			depths.Clear();
			Drawn = new List<GUIRecord>();
		}

		internal static void RunPasses(EventType? input)
		{
			List<Behaviour> behaviours = Engine.SceneBehaviours().FindAll(b => b.enabled && b.started && Engine.FindMethod(b.GetType(), "OnGUI") != null);
			Pass(behaviours, EventType.Layout);
			if (input == EventType.MouseDown)
				hotOwner = null;
			if (input.HasValue)
				Pass(behaviours, input.Value);
			drawing = new List<GUIRecord>();
			Pass(behaviours, EventType.Repaint);
			Drawn = drawing;
			drawing = null;
		}

		static int DepthOf(Behaviour b)
		{
			int d;
			return depths.TryGetValue(b, out d) ? d : 0;
		}

		static void Pass(List<Behaviour> behaviours, EventType type)
		{
			Event.current = new Event { type = type, screenDelta = type == EventType.MouseDrag ? mouseDelta : Vector2.zero };
			List<Behaviour> ordered = new List<Behaviour>(behaviours);
			// Every pass, Repaint included, runs lower depth first here, so Drawn lists
			// lower-depth behaviours before higher ones; Unity repaints higher depth first so that
			// lower depths end up drawn on top.
			ordered.Sort((a, b) => DepthOf(a) != DepthOf(b) ? DepthOf(a).CompareTo(DepthOf(b)) : a.order.CompareTo(b.order));
			foreach (Behaviour b in ordered)
			{
				if (b.destroyed || !b.enabled)
					continue;
				matrix = Matrix4x4.identity;
				color = Color.white;
				depth = 0;
				currentSkin = null;
				frames.Clear();
				frames.Push(new Frame { offset = Vector2.zero, clip = new Rect(0, 0, Screen.width, Screen.height) });
				owner = b;
				controls = 0;
				Engine.Send(b, "OnGUI");
				depths[b] = depth;
			}
		}

		static Frame Top
		{
			get { return frames.Count > 0 ? frames.Peek() : new Frame { clip = new Rect(0, 0, Screen.width, Screen.height) }; }
		}

		internal static Vector2 ToLocal(Vector2 screen)
		{
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0));
			return new Vector2(p.x, p.y) - Top.offset;
		}

		static Rect ToScreen(Rect r)
		{
			Vector2 o = Top.offset;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (Vector2 corner in new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax) })
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3(corner.x + o.x, corner.y + o.y, 0));
				minX = Mathf.Min(minX, p.x);
				minY = Mathf.Min(minY, p.y);
				maxX = Mathf.Max(maxX, p.x);
				maxY = Mathf.Max(maxY, p.y);
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x = Mathf.Max(a.xMin, b.xMin), y = Mathf.Max(a.yMin, b.yMin);
			return new Rect(x, y, Mathf.Max(0, Mathf.Min(a.xMax, b.xMax) - x), Mathf.Max(0, Mathf.Min(a.yMax, b.yMax) - y));
		}

		static void Record(string kind, Rect position, string text, string style)
		{
			if (drawing == null || color.a <= 0.01f)
				return;
			Rect screen = ToScreen(position);
			Rect visible = Intersect(screen, Top.clip);
			if (visible.width <= 0 || visible.height <= 0)
				return;
			drawing.Add(new GUIRecord { kind = kind, text = text, style = style, screen = screen, color = color });
		}

		// A press on a button makes it the hot one and uses the event; it fires on the release of that
		// press, if the release is inside it too.
		static bool Pressed(Rect position)
		{
			int control = ++controls;
			Event e = Event.current;
			if (e == null || (e.type != EventType.MouseDown && e.type != EventType.MouseUp))
				return false;
			Vector2 screen = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			bool inside = position.Contains(e.mousePosition) && Top.clip.Contains(screen);
			if (e.type == EventType.MouseDown)
			{
				if (inside)
				{
					hotOwner = owner;
					hotControl = control;
					e.Use();
				}
				return false;
			}
			if (hotOwner != owner || hotControl != control)
				return false;
			hotOwner = null;
			e.Use();
			return inside;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("Label", position, text, style.name);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Record("Box", position, text, style.name);
		}

		public static void Box(Rect position, Texture image, GUIStyle style)
		{
			Record("Box", position, image != null ? image.name : string.Empty, style.name);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("Button", position, text, style.name);
			return Pressed(position);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return Button(position, content.text, style);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Button(position, image != null ? image.name : string.Empty, style);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			Record("Toggle", position, text, style.name);
			return Pressed(position) ? !value : value;
		}

		/// <summary>
		/// The whole position rectangle is recorded whatever the scaleMode, unlike Unity, which
		/// shrinks or crops the drawn image to keep the texture's aspect for ScaleToFit and
		/// ScaleAndCrop.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true)
		{
			Record("Texture", position, image != null ? image.name : null, null);
		}

		/// <summary>
		/// The texCoords are ignored here; Unity draws only that part of the texture.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend = true)
		{
			DrawTexture(position, image);
		}

		public static void BeginGroup(Rect position)
		{
			BeginGroup(position, string.Empty, GUIStyle.none);
		}

		public static void BeginGroup(Rect position, string text)
		{
			BeginGroup(position, text, GUIStyle.none);
		}

		public static void BeginGroup(Rect position, GUIStyle style)
		{
			BeginGroup(position, string.Empty, style);
		}

		public static void BeginGroup(Rect position, string text, GUIStyle style)
		{
			if (style.name != "none")
				Record("Group", position, text, style.name);
			Push(position, Vector2.zero);
		}

		static void Push(Rect position, Vector2 scroll)
		{
			Frame top = Top;
			frames.Push(new Frame { offset = top.offset + position.position - scroll, clip = Intersect(top.clip, ToScreen(position)) });
		}

		public static void EndGroup()
		{
			// An EndGroup with no open group is silently ignored here, while Unity reports an
			// error for unmatched group calls.
			if (frames.Count > 1)
				frames.Pop();
		}

		/// <summary>
		/// Only the clamp and the offset are applied here: no scrollbars are drawn and drags or the
		/// wheel never change the returned position, unlike Unity's scroll view.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			Push(position, scrollPosition);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			EndGroup();
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0);
			GUI.matrix = GUI.matrix * Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
		}
	}
}
