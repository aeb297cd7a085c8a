// Stand-in for the Unity engine: rigid bodies, colliders, joints and ray casts.
// There is no simulation beyond moving each non-kinematic body by its velocity (Engine.Frame):
// no gravity, no collisions, and joints only hold their settings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;

		// A force, applied over this frame's deltaTime.
		public void AddForce(float x, float y, float z) => velocity += new Vector3(x, y, z) * (Time.deltaTime / mass);
	}

	public class ConstantForce : Component
	{
		public Vector3 force;
	}

	public class Joint : Component
	{
		public Vector3 anchor, axis;
		public Rigidbody connectedBody;
	}

	public class HingeJoint : Joint { }

	public class CharacterJoint : Joint { }

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
	}

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public PhysicMaterial material;
	}

	// Its shape is the mesh of its object's MeshFilter.
	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction / direction.magnitude;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		// One hit for each live MeshCollider whose triangles the ray meets within distance, at the nearest point.
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject g in Engine.Live())
			{
				Mesh mesh = g.GetComponent<MeshFilter>()?.mesh;
				Collider collider = g.GetComponent<MeshCollider>();
				if (!collider || mesh == null) continue;
				Vector3[] world = mesh.vertices.Select(v => g.transform.position + g.transform.rotation * v).ToArray();
				float nearest = float.PositiveInfinity;
				for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
					nearest = Math.Min(nearest, Along(ray, world[mesh.triangles[i]], world[mesh.triangles[i + 1]], world[mesh.triangles[i + 2]]));
				if (nearest <= distance) hits.Add(new RaycastHit { collider = collider, point = ray.origin + ray.direction * nearest });
			}
			return hits.ToArray();
		}

		// How far along the ray it meets triangle a b c, from either face; infinity when it misses.
		static float Along(Ray ray, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2), s = ray.origin - a, q = Vector3.Cross(s, e1);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-9f) return float.PositiveInfinity;
			float u = Vector3.Dot(s, p) / det, v = Vector3.Dot(ray.direction, q) / det, t = Vector3.Dot(e2, q) / det;
			return u < 0 || v < 0 || u + v > 1 || t < 0 ? float.PositiveInfinity : t;
		}
	}
}
