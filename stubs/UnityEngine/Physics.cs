// Stand-in of the Unity engine (3.x API): plain physics. Colliders are axis-aligned boxes from their
// transform; rigidbodies integrate gravity, forces and velocity; overlaps send trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, CollidedBelow = 4 }

	public enum ForceMode { Force, Impulse }

	public struct LayerMask
	{
		public static int NameToLayer(string name) { int l; return Engine.layers.TryGetValue(name, out l) ? l : -1; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		internal virtual Vector3 localSize { get { return Vector3.one; } }
		internal Vector3 min { get { return transform.position - Vector3.Scale(localSize, transform.lossyScale) * 0.5f; } }
		internal Vector3 max { get { return transform.position + Vector3.Scale(localSize, transform.lossyScale) * 0.5f; } }

		public Bounds bounds
		{
			get { Bounds b = new Bounds(); b.center = transform.position; b.extents = (max - min) * 0.5f; return b; }
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent(typeof(Rigidbody)) as Rigidbody;
					if (r) return r;
				}
				return null;
			}
		}

		internal bool Overlaps(Collider o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 localSize { get { return size; } }
	}

	public class CharacterController : Collider
	{
		internal float height = 2, radius = 0.5f;
		public Vector3 velocity;
		/// <summary>
		/// The controller is a box, radius times two wide and height tall, where Unity uses a
		/// capsule.
		/// </summary>
		internal override Vector3 localSize { get { return new Vector3(radius * 2, height, radius * 2); } }

		// Moves by the motion, comes to rest on the top of a solid collider below and is stopped by
		// one at its side.
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			float oldBottom = min.y;
			transform.position = start + motion;
			CollisionFlags flags = CollisionFlags.None;
			foreach (Collider c in Physics.Colliders())
			{
				if (c == this || c.isTrigger || c.transform.IsChildOf(transform)) continue;
				Vector3 a = min, b = max, lo = c.min, hi = c.max;
				bool overXZ = a.x < hi.x && lo.x < b.x && a.z < hi.z && lo.z < b.z;
				if (overXZ && a.y <= hi.y && oldBottom >= hi.y - 0.3f)
				{
					transform.position += new Vector3(0, hi.y - a.y, 0);
					flags = CollisionFlags.CollidedBelow;
				}
				else if (Overlaps(c))
				{
					// Out along the shallower side.
					float px = Math.Min(b.x - lo.x, hi.x - a.x), pz = Math.Min(b.z - lo.z, hi.z - a.z);
					Vector3 away = transform.position - c.transform.position;
					if (px < pz) transform.position += new Vector3(away.x < 0 ? -px : px, 0, 0);
					else transform.position += new Vector3(0, 0, away.z < 0 ? -pz : pz);
				}
			}
			float dt = Time.deltaTime;
			velocity = dt > 0 ? (transform.position - start) / dt : Vector3.zero;
			return flags;
		}

		public bool SimpleMove(Vector3 speed)
		{
			// The y of speed is kept here, while Unity's SimpleMove ignores it.
			return Move((speed + Physics.gravity) * Time.deltaTime) == CollisionFlags.CollidedBelow;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 inertiaTensor = Vector3.one;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public float sleepVelocity, sleepAngularVelocity;
		const float AngularDrag = 0.05f;
		internal float drag;

		public Vector3 position { get { return transform.position; } }
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Engine.FixedStep; }
		public void AddTorque(Vector3 torque)
		{
			if (!isKinematic) angularVelocity += new Vector3(torque.x / inertiaTensor.x, torque.y / inertiaTensor.y, torque.z / inertiaTensor.z) * Engine.FixedStep;
		}
		/// <summary>
		/// The position is ignored, so no torque is added, unlike Unity, which also turns the body
		/// when the point is off its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (!isKinematic) velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Engine.FixedStep);
		}
		// A force over one step away from the centre, fading to nothing at the radius, lifted by upwardsModifier.
		public void AddExplosionForce(float force, Vector3 center, float radius, float upwardsModifier)
		{
			Vector3 away = transform.position - center;
			float d = away.magnitude;
			if (d <= radius) AddForce((away.normalized + Vector3.up * upwardsModifier).normalized * (force * (1 - d / radius)));
		}
		/// <summary>
		/// Does nothing here, since bodies never sleep in this stub. Unity wakes a sleeping body.
		/// </summary>
		public void WakeUp() { }

		internal void Integrate(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Math.Max(0, 1 - drag * dt);
			angularVelocity *= 1 - AngularDrag * dt;
			transform.position += velocity * dt;
			transform.rotation = Quaternion.Euler(angularVelocity.x * Mathf.Rad2Deg * dt, angularVelocity.y * Mathf.Rad2Deg * dt, angularVelocity.z * Mathf.Rad2Deg * dt) * transform.rotation;
		}
	}

	public static class Physics
	{
		public const int kDefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.Live())
				if (go.active)
					foreach (Component c in go.components)
						if (c is Collider && !c.destroyed) list.Add((Collider)c);
			return list;
		}

		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.Live())
			{
				Rigidbody r = go.active ? go.GetComponent(typeof(Rigidbody)) as Rigidbody : null;
				if (r) r.Integrate(dt);
			}
			List<Collider> all = Colliders();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if (all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j]))
						now.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
			foreach (KeyValuePair<Collider, Collider> p in now)
				Contact(p.Key, p.Value, touching.Contains(p) ? "Stay" : "Enter");
			foreach (KeyValuePair<Collider, Collider> p in touching)
				if (!now.Contains(p) && p.Key && p.Value) Contact(p.Key, p.Value, "Exit");
			touching = now;
		}

		static void Contact(Collider a, Collider b, string phase)
		{
			if (!a || !b) return;
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
				if (b) b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
				return;
			}
			// Collision messages are sent even when neither collider has a rigidbody, unlike
			// Unity, which needs a rigidbody on at least one side.
			Vector3 va = a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector3.zero;
			Vector3 vb = b.attachedRigidbody ? b.attachedRigidbody.velocity : Vector3.zero;
			Collision ca = new Collision(), cb = new Collision();
			ca.relativeVelocity = va - vb;
			cb.relativeVelocity = vb - va;
			a.gameObject.SendMessage("OnCollision" + phase, ca, SendMessageOptions.DontRequireReceiver);
			if (b) b.gameObject.SendMessage("OnCollision" + phase, cb, SendMessageOptions.DontRequireReceiver);
		}

		// The nearest collider the ray enters within the distance, on the layers of the mask.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = Enter(origin, d, c.min, c.max);
				if (t >= 0 && t <= best)
				{
					best = t;
					hit.collider = c;
					hit.distance = t;
					hit.point = origin + d * t;
				}
			}
			return hit.collider != null;
		}

		// Where the ray enters the box, or -1 when it misses it or starts inside it.
		static float Enter(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < los[i] || os[i] > his[i]) return -1;
					continue;
				}
				float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmax >= tmin && tmin >= 0 ? tmin : -1;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 lo = c.min, hi = c.max;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
				if ((p - position).sqrMagnitude <= radius * radius) return true;
			}
			return false;
		}
	}
}
