// Stand-in of the Unity engine (3.x API): time, coroutines, input, logging, prefs, the application and WWW.
// Time is simulated by Engine's loop, never read from the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		static float m_deltaTime, m_time;
		// Inside a fixed step, time is the fixed step's time.
		public static float time { get { return Engine.inFixedStep ? fixedTime : m_time; } }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1;
		internal static float fixedTime;
		public static float deltaTime { get { return Engine.inFixedStep ? Engine.FixedStep : m_deltaTime; } }

		internal static void Advance()
		{
			m_deltaTime = Engine.FrameStep * timeScale;
			m_time += m_deltaTime;
			timeSinceLevelLoad += m_deltaTime;
			realtimeSinceStartup += Engine.FrameStep;
		}

		internal static void Reset() { m_time = realtimeSinceStartup = timeSinceLevelLoad = fixedTime = m_deltaTime = 0; timeScale = 1; }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForFixedUpdate { }

	public class Coroutine
	{
		internal MonoBehaviour owner;
		IEnumerator routine;
		internal object wait;
		internal bool done;
		float until;
		int frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal bool Ready()
		{
			if (done || frame == Engine.frameCount) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is WaitForFixedUpdate) return false;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is WWW) return ((WWW)wait).isDone;
			return true;
		}

		internal void Step()
		{
			frame = Engine.frameCount;
			bool more = false;
			try { more = owner && routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); }
			if (!more) { done = true; return; }
			wait = routine.Current;
			if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
		}
	}

	public static class Debug
	{
		static void Write(string line) { Engine.log.Add(line); Console.WriteLine(line); }
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void Break() { Write("Debug.Break"); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public enum RuntimePlatform { OSXWebPlayer, WindowsWebPlayer, LinuxPlayer }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(string name) { Engine.LoadLater(name); }
		// There is no web page around the player.
		public static void ExternalCall(string functionName, params object[] args) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		internal static string path;

		internal static void Load(string file)
		{
			path = file;
			ints = new Dictionary<string, int>();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int eq = line.LastIndexOf('=');
				if (eq > 0) ints[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Every call rewrites the whole file when a path was loaded, while Unity keeps changes in
		/// memory until PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			ints[key] = value;
			if (path == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> p in ints) lines.Add(p.Key + "=" + p.Value);
			File.WriteAllLines(path, lines);
		}
	}

	public enum KeyCode { C, H, J, K, Space }

	public static class Input
	{
		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }
		public static bool anyKeyDown { get { return Engine.down.Count > 0 || Engine.mouseDown; } }
		/// <summary>
		/// Any button but 0 always reads as not pressed in this stub, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
		public static bool GetKey(string name) { return Engine.held.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(string name) { return Engine.down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }

		static string Button(string name) { string key; return Engine.buttons.TryGetValue(name, out key) ? key : name; }
		public static bool GetButton(string name) { return GetKey(Button(name)); }
		public static bool GetButtonDown(string name) { return GetKeyDown(Button(name)); }
		public static bool GetButtonUp(string name) { return Engine.up.Contains(Button(name)); }

		public static float GetAxisRaw(string name)
		{
			string[] keys;
			if (!Engine.axes.TryGetValue(name, out keys)) return 0;
			return (GetKey(keys[1]) ? 1 : 0) - (GetKey(keys[0]) ? 1 : 0);
		}
		/// <summary>
		/// There is no smoothing, so the value jumps straight to -1, 0 or 1. Unity's GetAxis eases
		/// keyboard axes in and out.
		/// </summary>
		public static float GetAxis(string name) { return GetAxisRaw(name); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		Task<string> request;
		public string url;

		public WWW(string url)
		{
			this.url = url;
			// A relative URL is taken from the page around the player, when there is one.
			try { request = client.GetStringAsync(Engine.pageUrl == null ? new Uri(url) : new Uri(new Uri(Engine.pageUrl), url)); }
			catch (Exception e) { request = Task.FromException<string>(e); }
		}

		internal bool isDone { get { return request.IsCompleted; } }
		public string data { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
		public string error
		{
			get { return request.IsFaulted ? request.Exception.InnerException.Message : request.IsCanceled ? "canceled" : null; }
		}
		public void Dispose() { }
	}
}
