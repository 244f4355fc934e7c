// Stand-in for Unity's physics (PhysX is not rebuilt here; a plain stand-in): a Rigidbody keeps its
// velocities, forces change them by mass and ForceMode, and non-kinematic bodies move by their
// velocity (with drag) at each fixed step; there is no gravity and no contact response. Colliders
// have world bounds; triggers fire OnTriggerEnter/Stay/Exit when bounds overlap; Physics.Raycast
// and OverlapSphere test against collider bounds. Joints keep their settings; a ConfigurableJoint
// also holds its body within its linear limits.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}
	public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
		public PhysicMaterialCombine frictionCombine, bounceCombine;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { m_Name = name; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f, sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;
		public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true, useConeFriction;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public int solverIterationCount = 6;
		public Vector3 centerOfMass, inertiaTensor = Vector3.one;
		[NonSerialized] bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		static Vector3 Change(Vector3 f, ForceMode mode, float mass, float dt)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * dt / mass;
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}
		static float FixedDt { get { return Time.fixedDeltaTime; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Unlike Unity, which gathers forces and applies them at the next physics step, this stub
		/// changes velocity at once, so a script that reads velocity right after AddForce already
		/// sees the change; kinematic bodies ignore it as in Unity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { velocity += Change(force, mode, mass, FixedDt); sleeping = false; } }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) { angularVelocity += Change(torque, mode, mass, FixedDt); sleeping = false; } }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = worldCenterOfMass - from;
			float dist = d.magnitude;
			if (explosionRadius > 0 && dist > explosionRadius) return;
			float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 0 ? d / dist : Vector3.up) * explosionForce * falloff, mode);
		}
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }

		/// <summary>
		/// Unlike Unity, this step adds no gravity even with useGravity set, resolves no contacts
		/// and never puts a body to sleep on its own; only Sleep does.
		/// </summary>
		internal override void EngineFixedUpdate()
		{
			if (isKinematic || sleeping) return;
			float dt = Time.fixedDeltaTime;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			Vector3 v = velocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			transform.position += v * dt;
			Vector3 w = angularVelocity;
			if (freezeRotation) w = Vector3.zero;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
			if (w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		static readonly Dictionary<int, WeakReference<Collider>> byId = new Dictionary<int, WeakReference<Collider>>();
		public bool isTrigger;
		public PhysicMaterial material, sharedMaterial;
		internal bool m_Enabled = true;
		public Collider() { byId[GetInstanceID()] = new WeakReference<Collider>(this); }
		internal static Collider ById(long id)
		{
			WeakReference<Collider> w; Collider c;
			return byId.TryGetValue((int)id, out w) && w.TryGetTarget(out c) && c ? c : null;
		}
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
		/// <summary>The shape's local box (center, size) before the transform.</summary>
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		public Bounds bounds
		{
			get
			{
				Bounds l = LocalBounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds w = new Bounds(m.MultiplyPoint3x4(l.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					w.Encapsulate(m.MultiplyPoint3x4(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return w;
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, position)); }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Physics.RaycastCollider(this, ray, distance, out hitInfo); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Bounds LocalBounds
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2;
				s[direction] = Mathf.Max(height, radius * 2);
				return new Bounds(center, s);
			}
		}
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex, smoothSphereCollisions;
		internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
	}
	/// <summary>
	/// Only the bounds act here: motorTorque, brakeTorque, steerAngle and suspension are stored and
	/// ignored, and rpm is a plain field that nothing updates, where Unity simulates the wheel and
	/// computes rpm itself.
	/// </summary>
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, motorTorque, brakeTorque, steerAngle, mass = 1f, rpm;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public Collision() { contacts = new ContactPoint[0]; }
		/// <summary>A contact with the other collider at a point (the normal points along the relative velocity, so its dot product is the speed of the impact).</summary>
		public Collision(Collider other, Vector3 point, Vector3 relativeVelocity)
		{
			collider = other;
			this.relativeVelocity = relativeVelocity;
			Vector3 n = relativeVelocity.sqrMagnitude > 0 ? relativeVelocity.normalized : Vector3.up;
			contacts = new[] { new ContactPoint { point = point, normal = n, otherCollider = other } };
		}
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Vector3 impactForceSum { get { return relativeVelocity; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName)
		{
			// Only these four built-in names are known, and any other name gives -1 in this stub,
			// whereas Unity returns the index of any layer named in the project's settings.
			switch (layerName) { case "Default": return 0; case "TransparentFX": return 1; case "Ignore Raycast": return 2; case "Water": return 4; default: return -1; }
		}
	}

	// joints: settings only
	[Serializable] public struct JointLimits { public float min, max, minBounce, maxBounce; }
	[Serializable] public struct JointSpring { public float spring, damper, targetPosition; }
	[Serializable] public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }
	[Serializable] public struct SoftJointLimit { public float limit, spring, damper, bounciness; }
	[Serializable] public struct JointDrive { public int mode; public float positionSpring, positionDamper, maximumForce; }
	public enum ConfigurableJointMotion { Locked, Limited, Free }
	/// <summary>
	/// Apart from ConfigurableJoint's linear limits, joints here only keep their settings: none
	/// constrains a body, none breaks at breakForce or breakTorque, and HingeJoint's angle and
	/// velocity are plain fields that nothing updates, unlike Unity, which simulates all of these.
	/// </summary>
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right, connectedAnchor;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}
	public class HingeJoint : Joint
	{
		public JointLimits limits;
		public JointSpring spring;
		public JointMotor motor;
		public bool useLimits, useSpring, useMotor;
		public float angle, velocity;
	}
	public class FixedJoint : Joint { }
	public class SpringJoint : Joint { public float spring = 2, damper = 0.2f, minDistance, maxDistance; }
	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
	}
	/// <summary>Holds its body on its locked linear axes and within linearLimit on its limited ones (axis, secondaryAxis and
	/// their cross product), measured from where the body was when the joint woke, in the connected body's space.</summary>
	public class ConfigurableJoint : Joint
	{
		public Vector3 secondaryAxis = Vector3.up;
		public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free,
			angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
		public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit, angularYLimit, angularZLimit;
		public JointDrive xDrive, yDrive, zDrive, angularXDrive, angularYZDrive, slerpDrive;
		public Vector3 targetPosition, targetVelocity, targetAngularVelocity;
		public Quaternion targetRotation = Quaternion.identity;
		public bool configuredInWorldSpace, swapBodies;
		[NonSerialized] Vector3 rest;

		Vector3 Frame(Vector3 p, bool toWorld)
		{
			if (connectedBody == null) return p;
			return toWorld ? connectedBody.transform.TransformPoint(p) : connectedBody.transform.InverseTransformPoint(p);
		}
		internal override void EngineAwake() { rest = Frame(transform.position, false); }
		/// <summary>
		/// Only the linear motions are enforced, as a hard clamp; the angular motions, drives,
		/// targets and the limit's spring, damper and bounciness are ignored, unlike Unity's joint.
		/// </summary>
		internal override void EngineFixedUpdate()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (body == null || body.isKinematic) return;
			Vector3 origin = Frame(rest, true), offset = transform.position - origin;
			Vector3[] axes = { transform.rotation * axis.normalized, transform.rotation * secondaryAxis.normalized, Vector3.zero };
			axes[2] = Vector3.Cross(axes[0], axes[1]).normalized;
			ConfigurableJointMotion[] motions = { xMotion, yMotion, zMotion };
			for (int i = 0; i < 3; i++)
			{
				if (motions[i] == ConfigurableJointMotion.Free) continue;
				float along = Vector3.Dot(offset, axes[i]);
				float held = motions[i] == ConfigurableJointMotion.Locked ? 0 : Mathf.Clamp(along, -linearLimit.limit, linearLimit.limit);
				if (held == along) continue;
				offset += axes[i] * (held - along);
				if (Vector3.Dot(body.velocity, axes[i]) * (along - held) > 0) body.velocity -= axes[i] * Vector3.Dot(body.velocity, axes[i]);
			}
			transform.position = origin + offset;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<long> ignoredLayers = new HashSet<long>();
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		/// <summary>
		/// The pairs are only recorded for GetIgnoreLayerCollision, and the trigger checks in this
		/// stub never read them, unlike Unity, where ignored layers stop colliding and triggering.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			long key = Math.Min(layer1, layer2) * 64 + Math.Max(layer1, layer2);
			if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(Math.Min(layer1, layer2) * 64 + Math.Max(layer1, layer2)); }
		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		/// <summary>
		/// Empty in this stub: the pair is not ignored afterwards, unlike Unity.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }

		internal static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in UnityPlayer.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider && ((Collider)c).m_Enabled && !c.destroyed) list.Add((Collider)c);
			return list;
		}
		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in UnityPlayer.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c.destroyed) continue;
					c.EngineFixedUpdate();
					if (c is Collider && ((Collider)c).m_Enabled) colliders.Add((Collider)c);
				}
			}
			UnityPlayer.UpdateTriggers(colliders);
		}

		/// <summary>
		/// Hits are taken against the axis-aligned world bounds, not the collider's shape, and a
		/// ray that starts inside the bounds hits at distance 0, whereas Unity tests the real shape
		/// and misses colliders that contain the ray's origin.
		/// </summary>
		internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float d;
			Bounds b = c.bounds;
			if (!b.IntersectRay(ray, out d) || d > maxDistance) return false;
			if (d < 0) d = 0;
			Vector3 p = ray.GetPoint(d);
			Vector3 rel = p - b.center, e = b.extents;
			Vector3 n = Vector3.zero;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float gap = Mathf.Abs(Mathf.Abs(rel[i]) - e[i]);
				if (gap < best) { best = gap; n = Vector3.zero; n[i] = Mathf.Sign(rel[i]); }
			}
			hit = new RaycastHit { point = p, distance = d, normal = n, collider = c };
			return true;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in ActiveColliders())
			{
				// Triggers are always skipped here, while Unity's raycasts hit triggers by
				// default.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (RaycastCollider(c, ray, distance, out h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			}
			return any;
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = -5) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -5) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in ActiveColliders())
			{
				RaycastHit h;
				if (!c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && RaycastCollider(c, ray, distance, out h)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return ActiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
	}
}
