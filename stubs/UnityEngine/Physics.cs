// Stand-in for Unity's physics (Physics, Rigidbody, colliders, hits and contacts), part of the engine stand-in: see
// README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 force, torque;
		bool sleeping;

		public void AddForce(Vector3 force) { this.force += force; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
		public void AddTorque(Vector3 torque) { this.torque += torque; }
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
			AddTorque(Vector3.Cross(position - transform.position, force));
		}
		// Unity's: scaled down linearly with the distance to the body's bounds, none outside the radius; the upwards
		// modifier moves the point the push comes from down along y.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			float distance = Vector3.Distance(ClosestPointOnBounds(explosionPosition), explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 direction = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce(direction * explosionForce * scale);
		}
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Vector3 closest = transform.position;
			float best = Mathf.Infinity;
			foreach (Collider c in GetComponentsInChildren(typeof(Collider)))
			{
				if (c.attachedRigidbody != this) continue;
				Vector3 point = c.ClosestPointOnBounds(position);
				if ((point - position).sqrMagnitude < best) { best = (point - position).sqrMagnitude; closest = point; }
			}
			return closest;
		}
		public bool IsSleeping() { return sleeping; }
		public void WakeUp() { sleeping = false; }

		// One fixed step. The inertia is taken as the mass about every axis; the spin is capped at Unity's default
		// maxAngularVelocity of 7 radians a second. No gravity: the game is flat, seen from above, and never relies on it.
		internal void Integrate(float dt)
		{
			velocity = (velocity + force / mass * dt) / (1f + drag * dt);
			angularVelocity = (angularVelocity + torque / mass * dt) / (1f + angularDrag * dt);
			if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
			force = torque = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if ((constraints & (RigidbodyConstraints)(2 << i)) != 0) velocity[i] = 0f;
				if ((constraints & (RigidbodyConstraints)(16 << i)) != 0) angularVelocity[i] = 0f;
			}
			transform.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = (Rigidbody)t.GetComponent(typeof(Rigidbody));
					if (body != null) return body;
				}
				return null;
			}
		}
		public virtual Bounds bounds { get { return Box(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Min(Vector3.Max(position, b.min), b.max);
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float t;
			if (!Hit(ray, ref hitInfo, out t) || t < 0f || t > distance) return false;
			hitInfo.distance = t;
			hitInfo.point = ray.GetPoint(t);
			hitInfo.collider = this;
			return true;
		}

		// The entry of the ray into this shape (a ray starting inside misses, as in Unity), with the uv.
		internal virtual bool Hit(Ray ray, ref RaycastHit hit, out float t) { t = 0f; return false; }

		// The world bounds of a local box, through all eight corners.
		internal Bounds Box(Vector3 center, Vector3 size) { return Renderer.Transformed(new Bounds(center, size), transform.localToWorldMatrix); }

		// Ray against a local box: the ray goes into local space; uv across a local XY face.
		internal bool HitBox(Ray ray, Vector3 center, Vector3 size, ref RaycastHit hit, out float t)
		{
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction), lo = center - size * 0.5f, hi = center + size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-06f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { t = 0f; return false; }
					continue;
				}
				float t1 = Mathf.Min((lo[i] - o[i]) / d[i], (hi[i] - o[i]) / d[i]), t2 = Mathf.Max((lo[i] - o[i]) / d[i], (hi[i] - o[i]) / d[i]);
				if (t1 > enter) { enter = t1; axis = i; }
				exit = Mathf.Min(exit, t2);
			}
			t = enter;
			if (enter > exit || enter < 0f) return false;
			Vector3 p = o + d * enter;
			if (axis == 2) hit.textureCoord = new Vector2((p.x - lo.x) / size.x, (p.y - lo.y) / size.y);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		public override Bounds bounds { get { return Box(center, size); } }
		internal override bool Hit(Ray ray, ref RaycastHit hit, out float t) { return HitBox(ray, center, size, ref hit, out t); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
		public override Bounds bounds { get { float r = worldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }
		internal override bool Hit(Ray ray, ref RaycastHit hit, out float t)
		{
			Vector3 c = transform.TransformPoint(center), o = ray.origin - c;
			float r = worldRadius, b = Vector3.Dot(o, ray.direction), disc = b * b - (o.sqrMagnitude - r * r);
			t = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			return disc >= 0f && o.sqrMagnitude >= r * r;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Vector2 textureCoord;
		public Collider collider { get; internal set; }
		// The rigidbody's transform where the collider has one (Unity's), else the collider's.
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		class Touch { internal Collider a, b; internal bool trigger; }
		static readonly HashSet<KeyValuePair<Object, Object>> ignored = new HashSet<KeyValuePair<Object, Object>>();
		// Triggers by pair of colliders; collisions by pair of bodies (a rigidbody or a lone collider), once for all
		// their colliders, as PhysX 2 reports them.
		static readonly Dictionary<KeyValuePair<Object, Object>, Touch> touching = new Dictionary<KeyValuePair<Object, Object>, Touch>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, -5); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		// Triggers are hit too (Unity 3); the hits come nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			RaycastHit hit;
			foreach (Collider c in Colliders(layerMask))
				if (c.Raycast(new Ray(origin, direction), out hit, distance)) hits.Add(hit);
			hits.Sort(delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits.ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
		// As Unity 3 documents it: against the colliders' bounds, not their shapes.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).FindAll(delegate (Collider c) { return c.bounds.SqrDistance(position) <= radius * radius; }).ToArray();
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore) ignored.Add(Pair(collider1, collider2));
			else ignored.Remove(Pair(collider1, collider2));
		}

		static KeyValuePair<Object, Object> Pair(Object a, Object b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Object, Object>(a, b) : new KeyValuePair<Object, Object>(b, a);
		}

		// The colliders of active objects in the mask.
		static List<Collider> Colliders(int layerMask)
		{
			return new List<Collider>((Collider[])Object.FindObjectsOfType(typeof(Collider))).FindAll(delegate (Collider c) { return (layerMask & (1 << c.gameObject.layer)) != 0; });
		}

		static bool Overlap(Collider a, Collider b, Bounds ba, Bounds bb)
		{
			if (a is SphereCollider && b is SphereCollider)
				return Vector3.Distance(ba.center, bb.center) <= ((SphereCollider)a).worldRadius + ((SphereCollider)b).worldRadius;
			return ba.Intersects(bb);
		}

		// To the collider's object and to its rigidbody's object when that is another.
		static void Tell(Collider to, string message, object value)
		{
			Messages.Send(to.gameObject, message, value);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject) Messages.Send(body.gameObject, message, value);
		}

		static Collision Contact(Collider other, Bounds bs, Bounds bo)
		{
			Collision collision = new Collision();
			ContactPoint contact = new ContactPoint();
			Vector3 middle = (bs.center + bo.center) * 0.5f;
			contact.point = Vector3.Min(Vector3.Max(Vector3.Min(Vector3.Max(middle, bs.min), bs.max), bo.min), bo.max);
			collision.collider = other;
			collision.contacts = new ContactPoint[] { contact };
			return collision;
		}

		// One fixed step: rigidbodies move, then triggers (Enter, Stay on later steps, Exit) and collisions (Enter) are
		// reported for overlapping pairs with a rigidbody on one side (a non-kinematic one for collisions).
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody body in (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody)))
				if (!body.isKinematic && !body.destroyed) body.Integrate(dt);
			ignored.RemoveWhere(delegate (KeyValuePair<Object, Object> p) { return p.Key.destroyed || p.Value.destroyed; });
			List<Collider> all = Colliders(-1);
			Bounds[] bounds = all.ConvertAll(delegate (Collider c) { return c.bounds; }).ToArray();
			Rigidbody[] bodies = all.ConvertAll(delegate (Collider c) { return c.attachedRigidbody; }).ToArray();
			HashSet<KeyValuePair<Object, Object>> now = new HashSet<KeyValuePair<Object, Object>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb || ignored.Contains(Pair(a, b)) || !Overlap(a, b, bounds[i], bounds[j])) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					KeyValuePair<Object, Object> key = trigger ? Pair(a, b) : Pair(ra != null ? (Object)ra : a, rb != null ? (Object)rb : b);
					if (!now.Add(key) && !trigger) continue;
					Touch touch;
					if (touching.TryGetValue(key, out touch))
					{
						if (trigger) { Tell(a, "OnTriggerStay", b); Tell(b, "OnTriggerStay", a); }
						continue;
					}
					touch = new Touch();
					touch.a = a;
					touch.b = b;
					touch.trigger = trigger;
					touching[key] = touch;
					if (trigger) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
					else { Tell(a, "OnCollisionEnter", Contact(b, bounds[i], bounds[j])); Tell(b, "OnCollisionEnter", Contact(a, bounds[j], bounds[i])); }
				}
			foreach (KeyValuePair<KeyValuePair<Object, Object>, Touch> gone in new List<KeyValuePair<KeyValuePair<Object, Object>, Touch>>(touching))
			{
				if (now.Contains(gone.Key)) continue;
				touching.Remove(gone.Key);
				if (!gone.Value.trigger) continue;
				if (!gone.Value.a.destroyed) Tell(gone.Value.a, "OnTriggerExit", gone.Value.b);
				if (!gone.Value.b.destroyed) Tell(gone.Value.b, "OnTriggerExit", gone.Value.a);
			}
		}

		// Mouse clicks on colliders reaching OnMouseDown, once a frame: the nearest collider under the mouse in the
		// view of the cameras, the one drawn on top (highest depth) first.
		internal static void MouseEvents()
		{
			if (!Input.GetMouseButtonDown(0)) return;
			List<Camera> cameras = new List<Camera>(Camera.allCameras);
			cameras.Sort(delegate (Camera a, Camera b) { return b.depth.CompareTo(a.depth); });
			foreach (Camera camera in cameras)
			{
				RaycastHit hit;
				if (!camera.rect.Contains(new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height))) continue;
				if (Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, camera.farClipPlane, camera.cullingMask & -5))
				{
					Messages.Send(hit.collider.gameObject, "OnMouseDown", null);
					return;
				}
			}
		}
	}
}
