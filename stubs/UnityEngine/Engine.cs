// Stand-in for the Unity 4 player loop: the one world of objects, messages, coroutines, levels and
// the host's calls (screen, input, frames). Written from the game's callers and Unity's documented order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<double, Object>> timedDestroy = new List<KeyValuePair<double, Object>>();
		static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		static readonly Queue<KeyValuePair<EventType, Vector2>> inputs = new Queue<KeyValuePair<EventType, Vector2>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int order;
		static bool building;
		static int? pendingLevel;
		static AsyncOperation pendingLoad;
		internal static double clock;

		public static readonly List<string> Errors = new List<string>();

		internal static int NextOrder()
		{
			return ++order;
		}

		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			timedDestroy.Clear();
			pendingAwake.Clear();
			levels.Clear();
			inputs.Clear();
			Errors.Clear();
			pendingLevel = null;
			pendingLoad = null;
			clock = 0;
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.Clear();
			Physics.Clear();
			GUI.Clear();
			Resources.assets.Clear();
			Handheld.Movies.Clear();
			Application.persistentDataPath = persistentDataPath;
			Application.loadedLevel = -1;
		}

		public static void SetScreen(int width, int height, float dpi)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		public static void RegisterLevel(int index, Action builder)
		{
			levels[index] = builder;
		}

		public static bool HasLevel(int index)
		{
			return levels.ContainsKey(index);
		}

		// The host's first load: like the player's start, no OnLevelWasLoaded.
		public static void LoadLevel(int index)
		{
			Load(index, false);
		}

		// Runs a scene builder's work with Awake deferred until it returns (for tests that build parts).
		public static void Build(Action builder)
		{
			building = true;
			try
			{
				builder();
			}
			finally
			{
				building = false;
			}
			AwakePending();
		}

		// Marks a hierarchy as a prefab: kept out of the scene loop until instantiated.
		public static GameObject Prefab(GameObject root)
		{
			root.prefab = true;
			return root;
		}

		public static void MouseDown(float x, float y)
		{
			inputs.Enqueue(new KeyValuePair<EventType, Vector2>(EventType.MouseDown, new Vector2(x, y)));
		}

		public static void MouseMove(float x, float y)
		{
			inputs.Enqueue(new KeyValuePair<EventType, Vector2>(EventType.MouseDrag, new Vector2(x, y)));
		}

		public static void MouseUp(float x, float y)
		{
			inputs.Enqueue(new KeyValuePair<EventType, Vector2>(EventType.MouseUp, new Vector2(x, y)));
		}

		public static bool InputPending
		{
			get { return inputs.Count > 0; }
		}

		public static void Run(float seconds, float step = 1f / 30f)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / step));
			for (int i = 0; i < frames; i++)
				Frame(step);
		}

		public static void Frame(float dt)
		{
			clock += dt;
			Time.time = (float)clock;
			Time.deltaTime = dt;
			Time.frameCount++;

			EventType? guiEvent = null;
			if (inputs.Count > 0)
			{
				KeyValuePair<EventType, Vector2> input = inputs.Dequeue();
				guiEvent = Input.Apply(input.Key, input.Value);
			}

			foreach (Behaviour b in SceneBehaviours())
			{
				if (b.enabled && b.awoken && !b.started && b.gameObject.InScene)
				{
					b.started = true;
					Send(b, "Start");
				}
			}

			for (int i = timedDestroy.Count - 1; i >= 0; i--)
			{
				if (timedDestroy[i].Key <= clock + 1e-6)
				{
					pendingDestroy.Add(timedDestroy[i].Value);
					timedDestroy.RemoveAt(i);
				}
			}

			Physics.UpdateTriggers();
			Each("Update");
			ResumeCoroutines();
			Each("LateUpdate");
			GUI.RunPasses(guiEvent);

			DestroyPending();
			Input.EndFrame();

			if (pendingLevel.HasValue)
			{
				int level = pendingLevel.Value;
				pendingLevel = null;
				Load(level, true);
				if (pendingLoad != null)
				{
					pendingLoad.isDone = true;
					pendingLoad = null;
				}
			}
		}

		static void Each(string message)
		{
			foreach (Behaviour b in SceneBehaviours())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.InScene)
					Send(b, message);
		}

		internal static List<Behaviour> SceneBehaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (Component c in components)
				if (c is Behaviour b && !c.destroyed && c.gameObject.InScene)
					list.Add(b);
			return list;
		}

		internal static List<Component> SceneComponents()
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (!c.destroyed && c.gameObject.InScene)
					list.Add(c);
			return list;
		}

		internal static void RequestLevel(int index, AsyncOperation operation)
		{
			if (!levels.ContainsKey(index))
				throw new ArgumentException("Level " + index + " is not registered");
			pendingLevel = index;
			pendingLoad = operation;
		}

		static void Load(int index, bool notify)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep)
					DestroyNow(go);
			DestroyPending();
			Application.loadedLevel = index;
			Build(levels[index]);
			if (notify)
				foreach (Behaviour b in SceneBehaviours())
					Send(b, "OnLevelWasLoaded", index);
		}

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null)
				return;
			if (building)
				pendingAwake.Add(b);
			else if (c.gameObject.InScene)
				AwakeNow(b);
		}

		static void AwakePending()
		{
			List<Behaviour> list = new List<Behaviour>(pendingAwake);
			pendingAwake.Clear();
			foreach (Behaviour b in list)
				if (!b.destroyed && b.gameObject.InScene)
					AwakeNow(b);
		}

		internal static void AwakeNow(Behaviour b)
		{
			if (b.awoken)
				return;
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && !b.destroyed)
				Send(b, "OnEnable");
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		public static void Send(Component target, string message, object argument = null)
		{
			MethodInfo m = FindMethod(target.GetType(), message);
			if (m == null)
				return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Errors.Add(target.GetType().Name + "." + message + ": " + e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (name == null || co.name == name))
					co.done = true;
		}

		static void Advance(Coroutine co)
		{
			co.frame = Time.frameCount;
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				Errors.Add(co.owner.GetType().Name + " coroutine: " + e);
				return;
			}
			object current = co.routine.Current;
			co.wakeAt = 0;
			co.waitFor = null;
			if (current is WaitForSeconds w)
				co.wakeAt = clock + w.seconds;
			else if (current is Coroutine c)
				co.waitFor = c;
			else if (current is AsyncOperation a)
				co.waitLoad = a;
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed)
				{
					co.done = true;
					continue;
				}
				if (co.frame == Time.frameCount || co.wakeAt > clock + 1e-6)
					continue;
				if ((co.waitFor != null && !co.waitFor.done) || (co.waitLoad != null && !co.waitLoad.isDone))
					continue;
				Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null))
				return;
			if (t > 0)
				timedDestroy.Add(new KeyValuePair<double, Object>(clock + t, obj));
			else
				pendingDestroy.Add(obj);
		}

		// OnDestroy may destroy more (a behaviour's own mesh, say): those go in the same pass.
		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] destroying = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in destroying)
					DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component comp)
			{
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken && b.enabled && c.gameObject.InScene)
				Send(b, "OnDisable");
			if (b != null && b.awoken && c.gameObject.InScene)
				Send(b, "OnDestroy");
			c.destroyed = true;
			components.Remove(c);
			foreach (Coroutine co in coroutines)
				if (co.owner == c)
					co.done = true;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal double wakeAt;
		internal int frame;
		internal bool done;
		internal Coroutine waitFor;
		internal AsyncOperation waitLoad;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static float dpi { get; internal set; }
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static int loadedLevel { get; internal set; }

		// The host only ever plays the game; there is no editor here.
		public static bool isPlaying
		{
			get { return true; }
		}

		public static void LoadLevel(int index)
		{
			// An index with no registered builder throws ArgumentException here, while Unity's
			// LoadLevel logs an error and stays on the current level.
			Engine.RequestLevel(index, null);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			// Here the level is built at the end of the current frame and isDone turns true then,
			// unlike Unity, where an async load runs in the background and finishes in a later
			// frame.
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLevel(index, operation);
			return operation;
		}
	}

	public static class Input
	{
		static bool held, down, up;

		/// <summary>
		/// The position moves only when a queued host event is applied, at most one per frame,
		/// whereas Unity reads the pointer anew every frame.
		/// </summary>
		public static Vector3 mousePosition { get; private set; }

		internal static void Clear()
		{
			held = down = up = false;
			mousePosition = Vector3.zero;
		}

		// Takes a point in screen pixels from the top left, as the host reads it; Input is y-up.
		internal static EventType? Apply(EventType type, Vector2 topLeft)
		{
			Vector3 previous = mousePosition;
			mousePosition = new Vector3(topLeft.x, Screen.height - topLeft.y, 0);
			GUI.mouseDelta = new Vector2(mousePosition.x - previous.x, previous.y - mousePosition.y);
			switch (type)
			{
				case EventType.MouseDown:
					held = down = true;
					return type;
				case EventType.MouseUp:
					held = false;
					up = true;
					return type;
				default:
					return held ? EventType.MouseDrag : (EventType?)null;
			}
		}

		internal static void EndFrame()
		{
			down = up = false;
		}

		public static bool GetMouseButton(int button)
		{
			// Only button 0 is ever true here, since the queued host events carry no button; Unity
			// also reports the right (1) and middle (2) buttons.
			return button == 0 && held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}
	}

	// The game's log lines go nowhere: the host reads the screen, not the log.
	public static class Debug
	{
		public static void Log(object message)
		{
		}
	}
}
