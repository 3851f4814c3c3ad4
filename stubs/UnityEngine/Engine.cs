// Stand-in of the Unity engine: the engine's own loop, message dispatch, cloning and scene loading.
// Engine is the one class the project's scripts never call: the host registers scenes, loads one,
// runs frames, sets input, clicks GUI controls and reads what the last frame drew.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour target; public string method; public float time;
			public Invocation(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<string> sceneOrder = new List<string>();
		static List<Component> awakeQueue;
		static string pendingLevel;
		internal static int frameCount;
		internal static bool inFixedStep;

		/// <summary>Seconds each frame lasts, before Time.timeScale.</summary>
		public const float FrameStep = 1f / 60f;
		internal const float FixedStep = 0.02f;

		/// <summary>While true, new GameObjects are prefabs: templates that get no messages and only serve Instantiate.</summary>
		public static bool buildingPrefabs;

		/// <summary>Project settings: layer names by number, input axes (negative and positive key) and buttons (key).</summary>
		public static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "Ignore Raycast", 2 } };
		public static Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
		public static Dictionary<string, string> buttons = new Dictionary<string, string>();

		/// <summary>The web page around the player, against which relative URLs resolve; null outside a page.</summary>
		public static string pageUrl;

		/// <summary>The file PlayerPrefs persist in; null keeps them in memory.</summary>
		public static string prefsPath { get { return PlayerPrefs.path; } set { PlayerPrefs.Load(value); } }

		/// <summary>What the last frame drew, in order: texts of GUI controls and names of textures.</summary>
		public static List<string> drawn = new List<string>();
		internal static List<string> drawing = new List<string>();
		internal static string click;
		/// <summary>The names of the clips played, in order.</summary>
		public static List<string> sounds = new List<string>();
		/// <summary>Every line Debug wrote.</summary>
		public static List<string> log = new List<string>();

		internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static HashSet<string> tapped = new HashSet<string>();
		internal static bool mouseDown;

		public static void Scene(string name, Action build) { if (!scenes.ContainsKey(name)) sceneOrder.Add(name); scenes[name] = build; }

		/// <summary>Loads a scene at once (Application.LoadLevel waits for the end of the frame).</summary>
		public static void Load(string name)
		{
			pendingLevel = null;
			foreach (GameObject go in Live())
				if (!go.transform.root.gameObject.keep) DestroyNow(go);
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Time.timeSinceLevelLoad = 0;
			List<GameObject> kept = Live();
			awakeQueue = new List<Component>();
			scenes[name]();
			List<Component> queued = awakeQueue;
			awakeQueue = null;
			foreach (Component c in queued) Awaken(c);
			Message(kept.ToArray(), "OnLevelWasLoaded", Application.loadedLevel, SendMessageOptions.DontRequireReceiver);
		}

		internal static void LoadLater(string name) { pendingLevel = name; }

		/// <summary>Forgets every object, input, timer and pref, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Live()) DestroyNow(go);
			coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			held.Clear(); down.Clear(); up.Clear(); tapped.Clear(); drawn.Clear(); log.Clear(); sounds.Clear();
			click = null; mouseDown = false; pendingLevel = null; pageUrl = null;
			Time.Reset();
			Random.InitState(1);
			PlayerPrefs.Load(null);
		}

		public static void Press(string key) { Hold(key); tapped.Add(key); }
		public static void Hold(string key) { held.Add(key); down.Add(key); }
		public static void Release(string key) { if (held.Remove(key)) up.Add(key); }
		/// <summary>Clicks, in the next frame, the GUI control with this text (or this style name when it has no text).</summary>
		public static void Click(string text) { click = text; mouseDown = true; }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Seconds(float s) { Frames((int)Math.Ceiling(s / FrameStep)); }

		public static void Frame()
		{
			frameCount++;
			// Each frame advances by the fixed FrameStep here, unlike Unity, where a frame's
			// deltaTime follows the real time that passed.
			Time.Advance();
			RunStarts();
			while (Time.fixedTime + FixedStep <= Time.time)
			{
				Time.fixedTime += FixedStep;
				inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(FixedStep);
				foreach (Coroutine c in coroutines.ToArray())
					if (c.wait is WaitForFixedUpdate) c.Step();
				inFixedStep = false;
			}
			RunStarts();
			Broadcast("Update");
			foreach (Invocation i in invokes.ToArray())
				if (i.time <= Time.time && invokes.Remove(i) && i.target) Send(i.target, i.method, null, false);
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready()) c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (GameObject go in Live())
				if (go.active) foreach (Component c in go.components.ToArray()) c.Tick();
			Broadcast("LateUpdate");
			drawing = new List<string>();
			GUI.Reset();
			// OnGUI is sent once per frame in this stub, unlike Unity, which calls OnGUI several
			// times a frame, once for each GUI event such as layout, repaint and input.
			Broadcast("OnGUI");
			drawn = drawing;
			click = null;
			mouseDown = false;
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time && destroyQueue.Remove(d)) DestroyNow(d.Key);
			down.Clear(); up.Clear();
			foreach (string k in tapped) Release(k);
			tapped.Clear();
			if (pendingLevel != null) Load(pendingLevel);
		}

		// A copy, since scripts create and destroy objects while it is walked; destroyed ones are already out.
		internal static List<GameObject> Live() { return new List<GameObject>(objects); }

		static void RunStarts()
		{
			foreach (GameObject go in Live())
				if (go.active)
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b == null || b.started || !b.awoken || !b.enabled || b.destroyed) continue;
						b.started = true;
						MethodInfo m = Find(b.GetType(), "Start", false);
						if (m == null) continue;
						object r = Invoke(b, m, null);
						if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
					}
		}

		static void Broadcast(string message)
		{
			foreach (GameObject go in Live())
				if (go.active)
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.enabled && b.started && !b.destroyed && go.active) Send(b, message, null, false);
					}
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.gameObject.prefab || !c.gameObject.active) return;
			if (awakeQueue != null) { if (!awakeQueue.Contains(c)) awakeQueue.Add(c); return; }
			c.awoken = true;
			if (!(c is MonoBehaviour)) return;
			Send(c, "Awake", null, false);
			if (((Behaviour)c).enabled && !c.destroyed) Send(c, "OnEnable", null, false);
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// The most derived method of that name, of any access; with an argument one that takes one is preferred.
		static MethodInfo Find(Type type, string name, bool withArgument)
		{
			string key = type.FullName + ":" + name + ":" + withArgument;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				MethodInfo[] all = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name && m.GetParameters().Length <= 1);
				found = Array.Find(all, m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? (all.Length > 0 ? all[0] : null);
			}
			methods[key] = found;
			return found;
		}

		static object Invoke(Component target, MethodInfo m, object value)
		{
			try
			{
				if (m.GetParameters().Length == 0) return m.Invoke(target, null);
				return m.Invoke(target, new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static bool Send(Component c, string message, object value, bool withArgument)
		{
			MethodInfo m = Find(c.GetType(), message, withArgument);
			if (m == null) return false;
			Invoke(c, m, value);
			return true;
		}

		internal static void Message(GameObject[] targets, string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
				if (go.active && !go.destroyed)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) received |= Send(c, method, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in go.transform.Hierarchy())
				{
					foreach (Component c in g.components.ToArray()) DestroyNow(c);
					g.destroyed = true;
					objects.Remove(g);
				}
				return;
			}
			Behaviour b = o as Behaviour;
			// Only OnDisable is sent. This stub never sends OnDestroy, which Unity sends to a
			// destroyed script whose object had been active.
			if (b != null && b.awoken && b.enabled && b.gameObject.active) Send(b, "OnDisable", null, false);
			o.destroyed = true;
			Component comp = o as Component;
			if (comp != null && !(comp is Transform)) comp.gameObject.components.Remove(comp);
		}

		// Instantiate: copies the whole hierarchy with all its components; references to objects inside it
		// point at their copies, and serialized data is copied deep.
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			Component comp = original as Component;
			GameObject src = comp != null ? comp.gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			bool building = buildingPrefabs;
			buildingPrefabs = false;
			GameObject copy = CloneTree(src.transform, null, map, pairs);
			buildingPrefabs = building;
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			copy.name = src.name + "(Clone)";
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
			else { copy.transform.position = src.transform.position; copy.transform.rotation = src.transform.rotation; }
			foreach (KeyValuePair<Component, Component> p in pairs) Awaken(p.Value);
			return comp != null ? (Object)map[comp] : copy;
		}

		static GameObject CloneTree(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.gameObject.name);
			go.tag = src.gameObject.tag;
			go.layer = src.gameObject.layer;
			map[src.gameObject] = go;
			map[src] = go.transform;
			for (int i = 1; i < src.gameObject.components.Count; i++)
			{
				Component from = src.gameObject.components[i];
				Component to = (Component)Activator.CreateInstance(from.GetType());
				to.gameObject = go;
				go.components.Add(to);
				map[from] = to;
				pairs.Add(new KeyValuePair<Component, Component>(from, to));
			}
			if (parent != null) { go.transform.parent = parent; }
			go.transform.m_localPosition = src.m_localPosition;
			go.transform.m_localRotation = src.m_localRotation;
			go.transform.m_localScale = src.m_localScale;
			foreach (Transform child in src.children) CloneTree(child, go.transform, map, pairs);
			if (!src.gameObject.active) { go.active = false; }
			return go;
		}

		static bool IsEngine(Type t) { return t.Assembly == typeof(Engine).Assembly; }

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Of a script's own fields, only public ones not marked NonSerialized are
					// copied. Unity's Instantiate also copies private fields marked
					// SerializeField.
					bool serialized = IsEngine(t) || !(from is Component) || (f.IsPublic && !f.IsNotSerialized);
					if (serialized) f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object) return v;
			Type type = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v, c = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CloneValue(a.GetValue(i), map), i);
				return c;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList c = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) c.Add(CloneValue(e, map));
				return c;
			}
			if (!IsSerializable(type)) return v;
			object copy = RuntimeHelpers.GetUninitializedObject(type);
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}

		static bool IsSerializable(Type t)
		{
			// Only serializable classes in the global or UnityEngine namespace are copied deep;
			// others are shared. Unity serializes Serializable classes from any namespace.
			return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && (t.Namespace == null || t.Namespace == "UnityEngine");
		}

		// Public fields of serializable class types, arrays, lists and strings start out empty, not null.
		internal static void FillSerializedFields(object o)
		{
			if (IsEngine(o.GetType())) return;
			foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(o) != null || f.IsNotSerialized) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null && t != o.GetType())
				{
					object v = Activator.CreateInstance(t);
					FillSerializedFields(v);
					f.SetValue(o, v);
				}
			}
		}

		/// <summary>How fast a body's velocity dies away by itself, per second.</summary>
		public static void Drag(Rigidbody body, float drag) { body.drag = drag; }

		/// <summary>Blank assets for the host's placeholders.</summary>
		public static AudioClip Clip(string name, float length) { AudioClip c = new AudioClip(); c.name = name; c.length = length; return c; }
		public static Texture Texture(string name, int width, int height) { Texture t = new Texture(); t.name = name; t.width = width; t.height = height; return t; }
		public static AnimationState AddState(Animation animation, string name, float length)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = length;
			AnimationState s = new AnimationState(name, clip);
			animation.states.Add(s);
			return s;
		}
	}
}
