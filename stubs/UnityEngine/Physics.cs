// Stand-in for Unity's physics (Physics, Rigidbody, colliders, hits and contacts), part of the engine stand-in: see
// README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		internal Vector3 force, torque;
		bool sleeping;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { throw new NotSupportedException(); }
		public void AddRelativeForce(Vector3 force) { throw new NotSupportedException(); }
		public void AddTorque(Vector3 torque) { throw new NotSupportedException(); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { throw new NotSupportedException(); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { throw new NotSupportedException(); }
		public Vector3 ClosestPointOnBounds(Vector3 position) { throw new NotSupportedException(); }
		public bool IsSleeping() { return sleeping; }
		public void WakeUp() { sleeping = false; }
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
		public virtual Bounds bounds { get { throw new NotSupportedException(); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { throw new NotSupportedException(); }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { throw new NotSupportedException(); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class MeshCollider : Collider { }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Vector2 textureCoord;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, -5); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, -5); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { throw new NotSupportedException(); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { throw new NotSupportedException(); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { throw new NotSupportedException(); }
		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { throw new NotSupportedException(); }

		// One fixed step: rigidbodies move, then triggers and collisions are reported.
		internal static void Simulate(float dt) { }

		// Mouse clicks on colliders reaching OnMouseDown, once a frame.
		internal static void MouseEvents() { }
	}
}
