// Stand-in of the Unity engine (3.x API): animation states, audio, cameras and the parts that render.
// Nothing is drawn or heard: each keeps the values it is given; animation states and sounds keep time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationClip : Object
	{
		public float length;
	}

	[Serializable]
	public class AnimationState
	{
		internal string name;
		internal float time;
		internal bool playing;
		internal WrapMode stateWrapMode;
		public float speed = 1;
		public int layer;
		public AnimationClip clip;
		public AnimationBlendMode blendMode;
		public WrapMode wrapMode { get { return stateWrapMode; } set { stateWrapMode = value; } }
		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
		/// <summary>
		/// Does nothing here; in Unity it limits the state to animating the given transform and its
		/// children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState>();
		WrapMode m_wrapMode;
		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; foreach (AnimationState s in states) s.wrapMode = value; }
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public bool Play()
		{
			return states.Count > 0 && Play(states[0].name);
		}

		// Starts the state (from its end when it plays backwards) and stops the others on its layer.
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s && o.layer == s.layer) o.playing = false;
			if (!s.playing) s.time = s.speed < 0 ? s.clip.length : 0;
			s.playing = true;
			return true;
		}

		/// <summary>
		/// Both CrossFade overloads switch at once through Play, with no fade; Unity blends the new
		/// state in over fadeLength seconds (0.3 when none is given).
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }
		public void Stop() { foreach (AnimationState s in states) s.playing = false; }
		/// <summary>
		/// Empty here; Unity synchronises the playback of the states on that layer.
		/// </summary>
		public void SyncLayer(int layer) { }

		internal override void Tick()
		{
			if (!enabled) return;
			foreach (AnimationState s in states)
			{
				if (!s.playing) continue;
				s.time += Time.deltaTime * s.speed;
				bool ended = s.speed >= 0 ? s.time >= s.clip.length : s.time <= 0;
				WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (!ended) continue;
				if (w == WrapMode.Loop) s.time = Mathf.Repeat(s.time, Math.Max(s.clip.length, 1e-3f));
				else if (w != WrapMode.ClampForever) s.playing = false;
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, maxVolume = 1;
		float playingUntil = -1;

		/// <summary>
		/// Playback counts as running for clip.length real seconds whatever pitch is, while in
		/// Unity the time a clip takes changes with pitch.
		/// </summary>
		public bool isPlaying { get { return clip != null && Time.realtimeSinceStartup < playingUntil; } }
		public void Play()
		{
			if (clip == null) return;
			playingUntil = Time.realtimeSinceStartup + clip.length;
			Engine.sounds.Add(clip.name);
		}
		public void Stop() { playingUntil = -1; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) Engine.sounds.Add(clip.name); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null) Engine.sounds.Add(clip.name); }
	}

	public class Camera : Behaviour
	{
		internal float fieldOfView = 60;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent(typeof(Camera)) as Camera;
					if (c && c.enabled) return c;
				}
				return null;
			}
		}

		float tanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.rotation.inverse * (p - transform.position);
			return new Vector3(0.5f + l.x / (l.z * tanHalf * aspect) / 2, 0.5f + l.y / (l.z * tanHalf) / 2, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 l = new Vector3((p.x / Screen.width * 2 - 1) * tanHalf * aspect * p.z, (p.y / Screen.height * 2 - 1) * tanHalf * p.z, p.z);
			return transform.position + transform.rotation * l;
		}
	}

	public class Light : Behaviour { }
	public class GUITexture : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class ParticleRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length) Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Follows the SystemInfo flag, which this stub always sets false, so every shader reports
		/// unsupported; Unity checks each shader against the hardware.
		/// </summary>
		public bool isSupported { get { return SystemInfo.supportsImageEffects; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public int passCount = 1;
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// The shader source in contents is ignored; Unity compiles it into the new material's
		/// shader.
		/// </summary>
		public Material(string contents) { shader = new Shader(); }
		public bool SetPass(int pass) { return true; }
		/// <summary>
		/// SetColor and SetTexture store nothing, so the color field keeps its value; in Unity
		/// SetColor with "_Color" changes color.
		/// </summary>
		public void SetColor(string propertyName, Color color) { }
		public void SetTexture(string propertyName, Texture texture) { }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			RenderTexture t = new RenderTexture();
			t.width = width;
			t.height = height;
			return t;
		}
		public static void ReleaseTemporary(RenderTexture texture) { }
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultiTexCoord2(int unit, float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Vertex(Vector3 v) { }
		public static void Color(Color c) { }
	}

	public struct BoneWeight
	{
		public float weight0, weight1, weight2, weight3;
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public int vertexCount { get { return vertices.Length; } }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public struct Particle
	{
		public Vector3 position, velocity;
		public Color color;
		public float energy, size;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission = 10, maxEmission = 10, minEnergy = 1, maxEnergy = 1, minSize = 0.1f, maxSize = 0.1f;
		List<Particle> list = new List<Particle>();
		float owed;

		public int particleCount { get { return list.Count; } }
		public Particle[] particles { get { return list.ToArray(); } set { list = new List<Particle>(value); } }

		public void Emit() { Emit((int)Math.Round(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.color = Color.white;
				p.energy = Random.Range(minEnergy, maxEnergy);
				p.size = Random.Range(minSize, maxSize);
				list.Add(p);
			}
		}

		// Particles move and age; with emit on, new ones come at the emission rate per second.
		internal override void Tick()
		{
			Vector3 force = Vector3.zero;
			ParticleAnimator animator = GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
			if (animator) force = animator.force;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				Particle p = list[i];
				p.velocity += force * Time.deltaTime;
				p.position += p.velocity * Time.deltaTime;
				p.energy -= Time.deltaTime;
				if (p.energy <= 0) list.RemoveAt(i); else list[i] = p;
			}
			if (!emit) return;
			owed += Random.Range(minEmission, maxEmission) * Time.deltaTime;
			Emit((int)owed);
			owed -= (int)owed;
		}
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return false; } }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public class ExecuteInEditMode : Attribute { }
	public class HideInInspector : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
