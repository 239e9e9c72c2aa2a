// Stand-in for the game engine's physics (namespace UnityEngine). Plain: axis-aligned boxes, no
// gravity and no contact solving; bodies move by their velocity, which fades a little each step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass); }
		public void AddExplosionForce(float force, Vector3 position, float radius)
		{
			Vector3 d = transform.position - position;
			float m = d.magnitude;
			if (m <= radius) AddForce((m > 0 ? d / m : Vector3.up) * force * (1f - m / radius));
		}
	}

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material;
		internal Vector3 box = Vector3.one;
		internal Vector3 min { get { return transform.position - box / 2f; } }
		internal Vector3 max { get { return transform.position + box / 2f; } }
		internal bool HasBody { get { for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() != null) return true; return false; } }
		internal Vector3 Closest(Vector3 p) { return new Vector3(Math.Max(min.x, Math.Min(max.x, p.x)), Math.Max(min.y, Math.Min(max.y, p.y)), Math.Max(min.z, Math.Min(max.z, p.z))); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get { return box; } set { box = value; } }
	}

	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public struct ContactPoint { public Vector3 point; }

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public class ControllerColliderHit
	{
		public GameObject gameObject;
	}

	public static class Physics
	{
		static List<Collider[]> touching = new List<Collider[]>();

		static Collider[] Colliders() { return Engine.Live().SelectMany(g => g.GetComponents<Collider>()).ToArray(); }

		/// <summary>
		/// The overload without a mask passes -1, so all layers are tested, unlike Unity, whose
		/// default mask leaves out the Ignore Raycast layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				float t0 = 0, t1 = distance;
				for (int i = 0; i < 3 && t0 <= t1; i++)
				{
					float o = ray.origin[i], d = ray.direction[i], lo = c.min[i], hi = c.max[i];
					// A ray that starts inside a box hits it at distance 0 here; Unity does not
					// report colliders that contain the ray's origin.
					if (Math.Abs(d) < 1e-6f) { if (o < lo || o > hi) t0 = float.MaxValue; continue; }
					float a = (lo - o) / d, b = (hi - o) / d;
					t0 = Math.Max(t0, Math.Min(a, b));
					t1 = Math.Min(t1, Math.Max(a, b));
				}
				if (t0 > t1 || (found && t0 >= hit.distance)) continue;
				found = true;
				hit.collider = c; hit.distance = t0; hit.point = ray.origin + ray.direction * t0;
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().Where(c => (c.Closest(position) - position).magnitude <= radius).ToArray();
		}

		static bool Overlap(Collider a, Collider b)
		{
			for (int i = 0; i < 3; i++) if (a.max[i] < b.min[i] || b.max[i] < a.min[i]) return false;
			return true;
		}

		static void Send(Collider to, string message, object arg)
		{
			foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>()) Engine.Call(b, message, arg);
		}

		static Collision Hit(Collider a, Collider b)
		{
			return new Collision { gameObject = b.gameObject, collider = b, contacts = new ContactPoint[] { new ContactPoint { point = b.Closest(a.transform.position) } } };
		}

		// One step: joints hold their bodies, bodies move, then overlapping boxes raise trigger and collision messages.
		internal static void Step()
		{
			// This joint only copies its body's velocity, or zero when its object has no
			// Rigidbody, onto the connected body; Unity's fixed joint holds the two bodies'
			// relative pose.
			foreach (FixedJoint j in Engine.Live().SelectMany(g => g.GetComponents<FixedJoint>()))
				if (j.connectedBody != null) j.connectedBody.velocity = j.rigidbody != null ? j.rigidbody.velocity : Vector3.zero;
			foreach (Rigidbody r in Engine.Live().SelectMany(g => g.GetComponents<Rigidbody>()))
			{
				r.transform.position += r.velocity * Time.deltaTime;
				r.velocity *= 0.98f;
			}
			Collider[] all = Colliders();
			List<Collider[]> now = new List<Collider[]>();
			for (int i = 0; i < all.Length; i++)
				for (int k = i + 1; k < all.Length; k++)
				{
					Collider a = all[i], b = all[k];
					if (!Overlap(a, b) || !(a.HasBody || b.HasBody)) continue;
					bool was = touching.Any(p => p[0] == a && p[1] == b || p[0] == b && p[1] == a);
					now.Add(new Collider[] { a, b });
					if (a.isTrigger || b.isTrigger)
					{
						Send(a, was ? "OnTriggerStay" : "OnTriggerEnter", b);
						Send(b, was ? "OnTriggerStay" : "OnTriggerEnter", a);
					}
					else if (!was)
					{
						Send(a, "OnCollisionEnter", Hit(a, b));
						Send(b, "OnCollisionEnter", Hit(b, a));
					}
				}
			foreach (Collider[] p in touching)
				if (p[0] && p[1] && (p[0].isTrigger || p[1].isTrigger) && !now.Any(q => q[0] == p[0] && q[1] == p[1] || q[0] == p[1] && q[1] == p[0]))
				{
					Send(p[0], "OnTriggerExit", p[1]);
					Send(p[1], "OnTriggerExit", p[0]);
				}
			touching = now;
		}
	}
}
