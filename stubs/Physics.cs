// Stand-in for Unity's engine, written for this project: plain physics. Every collider is an
// axis-aligned box round its object (rotation ignored); rigid bodies fall, slide, turn and sleep;
// the character controller moves and slides; rays, sweeps and overlap tests.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		/// <summary>
		/// The hit collider's own transform is returned even when the collider sits under a
		/// rigidbody. Unity instead returns the transform of the attached rigidbody when there is
		/// one.
		/// </summary>
		public Transform transform { get { return collider ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	/// <summary>What OnCollisionEnter hears about the other side.</summary>
	public class Collision {
		internal Collider other;

		public Collider collider { get { return other; } }
		public Transform transform { get { return other.transform; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public Rigidbody rigidbody { get { return other.attachedRigidbody; } }
	}

	public class Collider : Component {
		private bool isEnabled = true;
		public bool isTrigger;

		[NonSerialized] internal bool registered, dirty, big, inCells;
		[NonSerialized] internal Vector3 boxMin, boxMax;
		[NonSerialized] internal int cellX0, cellZ0, cellX1, cellZ1;
		[NonSerialized] internal int stamp;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				if (!value) Physics.WakeAround(this);
				isEnabled = value;
				Physics.MarkDirty(this);
			}
		}

		/// <summary>The world box: the object's position plus the turned center, extents as given.</summary>
		public Bounds bounds {
			get {
				GetBox(out Vector3 center, out Vector3 extents);
				return new Bounds(center, extents * 2);
			}
		}

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t is not null; t = t.parentTransform) {
					Rigidbody body = t.owner.GetComponent<Rigidbody>();
					if (body) return body;
				}
				return null;
			}
		}

		/// <summary>This collider only; a ray starting inside it does not hit it.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			// Distances are cut to 1e5 in this stub. A collider farther away is never hit, unlike
			// Unity, where an infinite maxDistance has no such cap.
			float distance = Math.Min(maxDistance, 1e5f);
			if (!isEnabled || !gameObject.activeInHierarchy || distance <= 0) return false;
			GetBox(out Vector3 center, out Vector3 extents);
			Vector3 d = ray.direction * distance;
			if (!Physics.Slab(ray.origin, Vector3.zero, d, center - extents, center + extents, out float t, out Vector3 normal)) return false;
			hitInfo = new RaycastHit { collider = this, point = ray.origin + d * t, normal = normal, distance = t * distance };
			return true;
		}

		internal virtual void GetLocalBox(out Vector3 center, out Vector3 extents) {
			center = Vector3.zero;
			extents = Vector3.zero;
		}

		/// <summary>
		/// Only the center goes through the transform. Extents come straight from the local size,
		/// so the object's scale is ignored here, while Unity scales every collider's size with the
		/// transform's scale.
		/// </summary>
		internal void GetBox(out Vector3 center, out Vector3 extents) {
			GetLocalBox(out Vector3 local, out extents);
			center = transform.TransformPoint(local);
		}
	}

	public class BoxCollider : Collider {
		private Vector3 boxSize = Vector3.one;
		private Vector3 boxCenter;

		public Vector3 size { get { return boxSize; } set { boxSize = value; Physics.MarkDirty(this); } }
		public Vector3 center { get { return boxCenter; } set { boxCenter = value; Physics.MarkDirty(this); } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 extents) {
			center = boxCenter;
			extents = new Vector3(Math.Abs(boxSize.x), Math.Abs(boxSize.y), Math.Abs(boxSize.z)) * 0.5f;
		}
	}

	public class SphereCollider : Collider {
		private float sphereRadius = 0.5f;
		private Vector3 sphereCenter;

		public float radius { get { return sphereRadius; } set { sphereRadius = value; Physics.MarkDirty(this); } }
		public Vector3 center { get { return sphereCenter; } set { sphereCenter = value; Physics.MarkDirty(this); } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 extents) {
			center = sphereCenter;
			extents = Vector3.one * Math.Abs(sphereRadius);
		}
	}

	/// <summary>Upright along y.</summary>
	public class CapsuleCollider : Collider {
		private float capsuleRadius = 0.5f;
		private float capsuleHeight = 2;
		private Vector3 capsuleCenter;

		public float radius { get { return capsuleRadius; } set { capsuleRadius = value; Physics.MarkDirty(this); } }
		public float height { get { return capsuleHeight; } set { capsuleHeight = value; Physics.MarkDirty(this); } }
		public Vector3 center { get { return capsuleCenter; } set { capsuleCenter = value; Physics.MarkDirty(this); } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 extents) {
			center = capsuleCenter;
			extents = new Vector3(capsuleRadius, Math.Max(capsuleHeight / 2, capsuleRadius), capsuleRadius);
		}
	}

	/// <summary>The box of its mesh's bounds, moved to the object's position (rotation ignored).</summary>
	public class MeshCollider : Collider {
		private Mesh colliderMesh;

		public Mesh sharedMesh { get { return colliderMesh; } set { colliderMesh = value; Physics.MarkDirty(this); } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 extents) {
			Bounds box = colliderMesh ? colliderMesh.bounds : new Bounds();
			center = box.center;
			extents = box.extents;
		}
	}

	/// <summary>An upright box (radius across, height tall) moved by Move and SimpleMove.</summary>
	public class CharacterController : Collider {
		private float controllerRadius = 0.5f;
		private float controllerHeight = 2;
		private Vector3 controllerCenter;
		[NonSerialized] internal Vector3 moveVelocity;
		[NonSerialized] internal bool grounded;
		[NonSerialized] private float fallSpeed;
		[NonSerialized] internal HashSet<Collider> triggers = new HashSet<Collider>(ReferenceEqualityComparer.Instance);

		public float radius { get { return controllerRadius; } set { controllerRadius = value; Physics.MarkDirty(this); } }
		public float height { get { return controllerHeight; } set { controllerHeight = value; Physics.MarkDirty(this); } }
		public Vector3 center { get { return controllerCenter; } set { controllerCenter = value; Physics.MarkDirty(this); } }
		public Vector3 velocity { get { return moveVelocity; } }
		public bool isGrounded { get { return grounded; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 extents) {
			center = controllerCenter;
			extents = new Vector3(controllerRadius, Math.Max(controllerHeight / 2, controllerRadius), controllerRadius);
		}

		/// <summary>Moves as far as the first solid collider allows, sliding along it.</summary>
		public CollisionFlags Move(Vector3 motion) { return Physics.MoveController(this, motion); }

		/// <summary>Horizontal speed plus gravity that keeps it on the ground; returns isGrounded.</summary>
		public bool SimpleMove(Vector3 speed) {
			if (grounded) fallSpeed = 0;
			fallSpeed -= 9.81f * Time.deltaTime;
			Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
			if (grounded) fallSpeed = 0;
			return grounded;
		}
	}

	public class Rigidbody : Component {
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		private bool kinematic;
		private bool gravity = true;
		[NonSerialized] internal Vector3 linear;
		[NonSerialized] internal Vector3 angular;
		[NonSerialized] internal bool sleeping;
		[NonSerialized] internal float restTime;
		[NonSerialized] internal HashSet<Collider> contacts = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
		[NonSerialized] internal HashSet<Collider> triggers = new HashSet<Collider>(ReferenceEqualityComparer.Instance);

		public Vector3 velocity { get { return linear; } set { linear = value; WakeUp(); } }

		/// <summary>Radians per second about world axes.</summary>
		public Vector3 angularVelocity { get { return angular; } set { angular = value; WakeUp(); } }

		public bool isKinematic { get { return kinematic; } set { kinematic = value; WakeUp(); } }
		public bool useGravity { get { return gravity; } set { gravity = value; WakeUp(); } }

		/// <summary>At rest, or kinematic.</summary>
		public bool IsSleeping() { return kinematic || sleeping; }

		public void WakeUp() {
			sleeping = false;
			restTime = 0;
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode) {
			if (kinematic) return;
			linear += Change(force, mode, mass);
			WakeUp();
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode) {
			if (kinematic) return;
			// Torque is divided by the single number from Inertia on every axis. Unity divides by
			// the body's inertia tensor, which can differ per axis.
			angular += Change(torque, mode, Physics.Inertia(this));
			WakeUp();
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

		/// <summary>The force, and the torque of it about the body's position.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) {
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}

		/// <summary>Sweeps the body's box; colliders it already overlaps and its own hierarchy's are skipped.</summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float distance = Math.Min(maxDistance, 1e5f);
			if (distance <= 0 || direction.sqrMagnitude < 1e-12f) return false;
			if (!Physics.BodyBox(this, out Vector3 center, out Vector3 extents, out bool sphere, out Collider own)) return false;
			Vector3 d = direction.normalized * distance;
			if (!Physics.Cast(center, extents, d, gameObject, false, out Collider hit, out float t, out Vector3 normal)) return false;
			Vector3 face = new Vector3(normal.x * extents.x, normal.y * extents.y, normal.z * extents.z);
			hitInfo = new RaycastHit { collider = hit, point = center + d * t - face, normal = normal, distance = t * distance };
			return true;
		}

		private static Vector3 Change(Vector3 amount, ForceMode mode, float inertia) {
			switch (mode) {
				case ForceMode.Force: return amount * (Engine.FixedTime / inertia);
				case ForceMode.Acceleration: return amount * Engine.FixedTime;
				case ForceMode.Impulse: return amount / inertia;
				default: return amount;
			}
		}
	}

	public static class Physics {
		private const float CellSize = 4;
		private const float Touch = 1e-4f;
		private const float MaxAngularSpeed = 7;
		private static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		private static Dictionary<long, List<Collider>> cells = new Dictionary<long, List<Collider>>();
		private static List<Collider> bigColliders = new List<Collider>();
		private static List<Collider> allColliders = new List<Collider>();
		private static List<Collider> dirtyColliders = new List<Collider>();
		private static List<Rigidbody> bodies = new List<Rigidbody>();
		private static readonly List<Collider> castList = new List<Collider>();
		private static readonly List<Collider> liftList = new List<Collider>();
		private static readonly List<Collider> touched = new List<Collider>();
		private static readonly List<Collider> bodyColliders = new List<Collider>();
		private static int queryStamp;
		internal static bool isMovingBody;

		/// <summary>The nearest collider (triggers too) the ray meets; one containing the origin is not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) {
			hitInfo = new RaycastHit();
			// Rays are cut to 1e5 in this stub, so a collider beyond that is missed even with an
			// infinite maxDistance, unlike Unity, which has no such cap.
			float distance = Math.Min(maxDistance, 1e5f);
			if (distance <= 0 || ray.direction.sqrMagnitude == 0) return false;
			Vector3 d = ray.direction * distance;
			if (!Cast(ray.origin, Vector3.zero, d, null, true, out Collider hit, out float t, out Vector3 normal)) return false;
			hitInfo = new RaycastHit { collider = hit, point = ray.origin + d * t, normal = normal, distance = t * distance };
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
		}

		/// <summary>Colliders (triggers too) whose box comes within radius of position.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			Vector3 reach = Vector3.one * radius;
			Query(position - reach, position + reach, found);
			found.RemoveAll(c => SqrDistance(position, c.boxMin, c.boxMax) > radius * radius);
			return found.ToArray();
		}

		// ---- The world's colliders: a grid on x and z ----

		internal static void Clear() {
			cells = new Dictionary<long, List<Collider>>();
			bigColliders = new List<Collider>();
			allColliders = new List<Collider>();
			dirtyColliders = new List<Collider>();
			bodies = new List<Rigidbody>();
		}

		internal static void AddCollider(Collider c) {
			c.registered = true;
			allColliders.Add(c);
			MarkDirty(c);
		}

		internal static void AddBody(Rigidbody body) { bodies.Add(body); }

		internal static void MarkDirty(Collider c) {
			if (!c.registered || c.dirty) return;
			c.dirty = true;
			dirtyColliders.Add(c);
		}

		internal static void RemoveCollider(Collider c) {
			if (!c.registered) return;
			WakeAround(c);
			Unplace(c);
			c.registered = false;
		}

		internal static void Cleanup() {
			allColliders.RemoveAll(c => !c.registered);
			bodies.RemoveAll(b => !b.isAlive);
		}

		/// <summary>Sleeping bodies touching this collider wake (it goes away or is switched off).</summary>
		internal static void WakeAround(Collider c) {
			if (!c.registered) return;
			Flush();
			Vector3 margin = Vector3.one * 0.05f;
			List<Collider> near = new List<Collider>();
			Query(c.boxMin - margin, c.boxMax + margin, near);
			foreach (Collider other in near) {
				Rigidbody body = other.attachedRigidbody;
				if (body && body.sleeping) body.WakeUp();
			}
		}

		private static void Flush() {
			if (dirtyColliders.Count == 0) return;
			foreach (Collider c in dirtyColliders) {
				c.dirty = false;
				if (!c.registered) continue;
				c.GetBox(out Vector3 center, out Vector3 extents);
				c.boxMin = center - extents;
				c.boxMax = center + extents;
				Place(c);
			}
			dirtyColliders.Clear();
		}

		private static int Cell(float v) { return (int)Math.Floor(v / CellSize); }
		private static long Key(int x, int z) { return ((long)x << 32) ^ (uint)z; }

		private static bool Finite(Vector3 v) { return float.IsFinite(v.x) && float.IsFinite(v.y) && float.IsFinite(v.z); }

		private static void Place(Collider c) {
			bool isBig = !Finite(c.boxMin) || !Finite(c.boxMax) || c.boxMax.x - c.boxMin.x > 64 || c.boxMax.z - c.boxMin.z > 64;
			if (isBig) {
				if (c.big) return;
				Unplace(c);
				bigColliders.Add(c);
				c.big = true;
				return;
			}
			int x0 = Cell(c.boxMin.x), x1 = Cell(c.boxMax.x), z0 = Cell(c.boxMin.z), z1 = Cell(c.boxMax.z);
			if (c.inCells && x0 == c.cellX0 && x1 == c.cellX1 && z0 == c.cellZ0 && z1 == c.cellZ1) return;
			Unplace(c);
			c.cellX0 = x0; c.cellX1 = x1; c.cellZ0 = z0; c.cellZ1 = z1;
			c.inCells = true;
			for (int x = x0; x <= x1; x++) {
				for (int z = z0; z <= z1; z++) {
					if (!cells.TryGetValue(Key(x, z), out List<Collider> list)) cells[Key(x, z)] = list = new List<Collider>();
					list.Add(c);
				}
			}
		}

		private static void Unplace(Collider c) {
			if (c.big) {
				bigColliders.Remove(c);
				c.big = false;
			}
			if (!c.inCells) return;
			for (int x = c.cellX0; x <= c.cellX1; x++)
				for (int z = c.cellZ0; z <= c.cellZ1; z++)
					if (cells.TryGetValue(Key(x, z), out List<Collider> list)) list.Remove(c);
			c.inCells = false;
		}

		/// <summary>Enabled colliders on active objects whose box meets min..max.</summary>
		private static void Query(Vector3 min, Vector3 max, List<Collider> result) {
			result.Clear();
			Flush();
			queryStamp++;
			if (!Finite(min) || !Finite(max) || ((double)max.x - min.x) * ((double)max.z - min.z) > 400 * CellSize * CellSize) {
				foreach (Collider c in allColliders) Consider(c, min, max, result);
				return;
			}
			int x0 = Cell(min.x), x1 = Cell(max.x), z0 = Cell(min.z), z1 = Cell(max.z);
			for (int x = x0; x <= x1; x++)
				for (int z = z0; z <= z1; z++)
					if (cells.TryGetValue(Key(x, z), out List<Collider> list)) foreach (Collider c in list) Consider(c, min, max, result);
			foreach (Collider c in bigColliders) Consider(c, min, max, result);
		}

		private static void Consider(Collider c, Vector3 min, Vector3 max, List<Collider> result) {
			if (c.stamp == queryStamp) return;
			c.stamp = queryStamp;
			if (c.boxMax.x < min.x || c.boxMin.x > max.x || c.boxMax.y < min.y || c.boxMin.y > max.y || c.boxMax.z < min.z || c.boxMin.z > max.z) return;
			if (!c.registered || !c.enabled || !c.gameObject.activeInHierarchy) return;
			result.Add(c);
		}

		private static float SqrDistance(Vector3 p, Vector3 min, Vector3 max) {
			float dx = Math.Max(Math.Max(min.x - p.x, 0), p.x - max.x);
			float dy = Math.Max(Math.Max(min.y - p.y, 0), p.y - max.y);
			float dz = Math.Max(Math.Max(min.z - p.z, 0), p.z - max.z);
			return dx * dx + dy * dy + dz * dz;
		}

		/// <summary>One is the other or above it in the hierarchy.</summary>
		private static bool Related(GameObject a, GameObject b) {
			for (Transform t = b.transform; t is not null; t = t.parentTransform) if (ReferenceEquals(t.owner, a)) return true;
			for (Transform t = a.transform.parentTransform; t is not null; t = t.parentTransform) if (ReferenceEquals(t.owner, b)) return true;
			return false;
		}

		// ---- Sweeps ----

		/// <summary>
		/// A box (center c, extents e) moving by d meets the box min..max at t in [0, 1]. A box already
		/// inside it deeper than a touch does not meet it; one just touching meets it at 0 when moving in.
		/// </summary>
		internal static bool Slab(Vector3 c, Vector3 e, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal) {
			t = 0;
			normal = Vector3.zero;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity, sign = 0;
			int axis = -1;
			for (int i = 0; i < 3; i++) {
				float lo = min[i] - e[i], hi = max[i] + e[i], o = c[i], di = d[i];
				if (Math.Abs(di) < 1e-9f) {
					if (o <= lo + Touch || o >= hi - Touch) return false;
					continue;
				}
				float t0 = (lo - o) / di, t1 = (hi - o) / di, s = -1;
				if (t0 > t1) {
					(t0, t1) = (t1, t0);
					s = 1;
				}
				if (t0 > enter) {
					enter = t0;
					axis = i;
					sign = s;
				}
				if (t1 < exit) exit = t1;
			}
			if (axis < 0 || enter > exit || enter > 1 || exit <= 0) return false;
			if (enter < 0) {
				if (-enter * Math.Abs(d[axis]) > Touch) return false;
				enter = 0;
			}
			t = enter;
			normal[axis] = sign;
			return true;
		}

		/// <summary>The first collider a box moving by d meets, skipping those related to self and, unless asked, triggers.</summary>
		internal static bool Cast(Vector3 c, Vector3 e, Vector3 d, GameObject self, bool triggers, out Collider hit, out float t, out Vector3 normal) {
			hit = null;
			t = float.PositiveInfinity;
			normal = Vector3.zero;
			Vector3 end = c + d;
			Vector3 margin = e + Vector3.one * Touch;
			Vector3 min = new Vector3(Math.Min(c.x, end.x), Math.Min(c.y, end.y), Math.Min(c.z, end.z)) - margin;
			Vector3 max = new Vector3(Math.Max(c.x, end.x), Math.Max(c.y, end.y), Math.Max(c.z, end.z)) + margin;
			Query(min, max, castList);
			foreach (Collider other in castList) {
				if (!triggers && other.isTrigger) continue;
				if (self is not null && Related(other.gameObject, self)) continue;
				if (Slab(c, e, d, other.boxMin, other.boxMax, out float tOther, out Vector3 n) && tOther < t) {
					t = tOther;
					normal = n;
					hit = other;
				}
			}
			return hit is not null;
		}

		/// <summary>How far to lift a box sunk (from above) into a solid collider below its middle.</summary>
		private static float GroundLift(Vector3 c, Vector3 e, GameObject self) {
			float lift = 0, bottom = c.y - e.y;
			Query(c - e, c + e, liftList);
			foreach (Collider other in liftList) {
				if (other.isTrigger || other is CharacterController || Related(other.gameObject, self)) continue;
				Rigidbody body = other.attachedRigidbody;
				if (body && !body.isKinematic) continue;
				float top = other.boxMax.y;
				if (top > c.y || top <= bottom + Touch) continue;
				if (other.boxMin.x >= c.x + e.x - Touch || other.boxMax.x <= c.x - e.x + Touch) continue;
				if (other.boxMin.z >= c.z + e.z - Touch || other.boxMax.z <= c.z - e.z + Touch) continue;
				lift = Math.Max(lift, top - bottom);
			}
			return lift;
		}

		/// <summary>Moves a box by d, stopping at solid colliders and sliding along them; onHit hears of each.</summary>
		private static Vector3 Slide(Vector3 c, Vector3 e, Vector3 d, GameObject self, Action<Collider, Vector3> onHit) {
			for (int i = 0; i < 4 && d.sqrMagnitude > 1e-14f; i++) {
				if (!Cast(c, e, d, self, false, out Collider hit, out float t, out Vector3 n)) return c + d;
				c += d * t;
				onHit(hit, n);
				d *= 1 - t;
				float dn = Vector3.Dot(d, n);
				if (dn < 0) d -= n * dn;
			}
			return c;
		}

		internal static CollisionFlags MoveController(CharacterController controller, Vector3 motion) {
			GameObject self = controller.gameObject;
			controller.GetBox(out Vector3 start, out Vector3 e);
			Vector3 c = start + Vector3.up * GroundLift(start, e, self);
			CollisionFlags flags = CollisionFlags.None;
			// Each hit only adds to the returned flags. Unity also sends OnControllerColliderHit
			// to the controller's object for each collider it hits while moving, which this stub
			// never does.
			c = Slide(c, e, motion, self, (hit, n) => flags |= n.y > 0.7f ? CollisionFlags.Below : n.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides);
			self.transform.position = self.transform.position + (c - start);
			controller.moveVelocity = Time.deltaTime > 0 ? (c - start) / Time.deltaTime : Vector3.zero;
			controller.grounded = (flags & CollisionFlags.Below) != 0;
			Triggers(controller, c, e, self, controller.triggers);
			return flags;
		}

		/// <summary>OnTriggerEnter to both sides for each trigger the mover's box has come into.</summary>
		private static void Triggers(Collider mover, Vector3 c, Vector3 e, GameObject self, HashSet<Collider> inside) {
			List<Collider> found = new List<Collider>();
			Query(c - e, c + e, found);
			found.RemoveAll(other => !other.isTrigger || Related(other.gameObject, self));
			List<Collider> entered = new List<Collider>();
			foreach (Collider other in found) if (!inside.Contains(other)) entered.Add(other);
			inside.Clear();
			foreach (Collider other in found) inside.Add(other);
			foreach (Collider other in entered) {
				if (!other || !mover) continue;
				// Only OnTriggerEnter is ever sent. Leaving a trigger just drops it from the set,
				// whereas Unity also sends OnTriggerStay while inside and OnTriggerExit on
				// leaving.
				Engine.SendMessage(other.gameObject, "OnTriggerEnter", mover, SendMessageOptions.DontRequireReceiver);
				Engine.SendMessage(self, "OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			}
		}

		// ---- Bodies ----

		/// <summary>The box round the body's solid colliders (its own object's and its children's without a body of their own).</summary>
		internal static bool BodyBox(Rigidbody body, out Vector3 center, out Vector3 extents, out bool sphere, out Collider own) {
			bodyColliders.Clear();
			Gather(body.gameObject, true);
			sphere = false;
			own = null;
			Vector3 min = Vector3.zero, max = Vector3.zero;
			bool any = false;
			foreach (Collider c in bodyColliders) {
				if (own is null || own.isTrigger) own = c;
				if (c.isTrigger) continue;
				c.GetBox(out Vector3 cc, out Vector3 ce);
				if (c is SphereCollider) sphere = true;
				min = any ? new Vector3(Math.Min(min.x, cc.x - ce.x), Math.Min(min.y, cc.y - ce.y), Math.Min(min.z, cc.z - ce.z)) : cc - ce;
				max = any ? new Vector3(Math.Max(max.x, cc.x + ce.x), Math.Max(max.y, cc.y + ce.y), Math.Max(max.z, cc.z + ce.z)) : cc + ce;
				any = true;
			}
			center = (min + max) * 0.5f;
			extents = (max - min) * 0.5f;
			return any;
		}

		private static void Gather(GameObject g, bool top) {
			if (!top && g.GetComponent<Rigidbody>()) return;
			foreach (Component c in g.components) if (c is Collider collider && collider.enabled && collider.registered) bodyColliders.Add(collider);
			foreach (Transform child in g.transform.children) Gather(child.owner, false);
		}

		internal static float Inertia(Rigidbody body) {
			float mass = Math.Max(body.mass, 1e-4f);
			if (!BodyBox(body, out Vector3 center, out Vector3 extents, out bool sphere, out Collider own)) return mass * 0.1f;
			return Math.Max(mass * extents.sqrMagnitude / 3, mass * 1e-4f);
		}

		internal static void Step(float dt) {
			if (bodies.Count == 0) return;
			foreach (Rigidbody body in bodies.ToArray()) {
				if (!body.isAlive || body.isKinematic || body.sleeping || !body.gameObject.activeInHierarchy) continue;
				StepBody(body, dt);
			}
		}

		private static void StepBody(Rigidbody body, float dt) {
			GameObject self = body.gameObject;
			Transform transform = self.transform;
			bool hasBox = BodyBox(body, out Vector3 c, out Vector3 e, out bool sphere, out Collider own);
			if (body.useGravity) body.linear += gravity * dt;
			body.linear *= Math.Max(0, 1 - body.drag * dt);
			body.angular *= Math.Max(0, 1 - body.angularDrag * dt);

			Vector3 start = c;
			bool supported = false;
			touched.Clear();
			if (hasBox) {
				c.y += GroundLift(c, e, self);
				c = Slide(c, e, body.linear * dt, self, (hit, n) => {
					if (!touched.Contains(hit)) touched.Add(hit);
					if (n.y > 0.7f) supported = true;
					Rigidbody other = hit.attachedRigidbody;
					if (other && !other.isKinematic) Exchange(body, other, n);
					float vn = Vector3.Dot(body.linear, n);
					if (vn < 0) body.linear -= n * vn;
				});
			} else c += body.linear * dt;

			Quaternion rotation = transform.rotation;
			if (supported) Rest(body, sphere, e, dt, ref rotation);
			float spin = body.angular.magnitude;
			if (spin > MaxAngularSpeed) {
				body.angular *= MaxAngularSpeed / spin;
				spin = MaxAngularSpeed;
			}
			if (spin > 1e-6f) rotation = (Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, body.angular) * rotation).Normalized();
			isMovingBody = true;
			transform.SetWorld(transform.position + (c - start), rotation);
			isMovingBody = false;

			Contacts(body, own, self);
			if (hasBox) Triggers(own, c, e, self, body.triggers);

			if (body.linear.sqrMagnitude < 0.01f && body.angular.sqrMagnitude < 0.01f) {
				body.restTime += dt;
				if (body.restTime >= 0.3f) {
					body.sleeping = true;
					body.linear = Vector3.zero;
					body.angular = Vector3.zero;
				}
			} else body.restTime = 0;
		}

		/// <summary>Two bodies meeting share their speed along the normal.</summary>
		private static void Exchange(Rigidbody a, Rigidbody b, Vector3 n) {
			float va = Vector3.Dot(a.linear, n), vb = Vector3.Dot(b.linear, n);
			if (va >= vb) return;
			float common = (a.mass * va + b.mass * vb) / (a.mass + b.mass);
			a.linear += n * (common - va);
			b.linear += n * (common - vb);
			if (b.sleeping) b.WakeUp();
		}

		/// <summary>
		/// A body on something below: friction slows it (a sphere rolls on with little), and a box
		/// turns onto the face nearest the ground.
		/// </summary>
		private static void Rest(Rigidbody body, bool sphere, Vector3 e, float dt, ref Quaternion rotation) {
			Vector3 v = body.linear;
			Vector3 flat = new Vector3(v.x, 0, v.z);
			float speed = flat.magnitude;
			float slowing = (sphere ? 0.05f : 0.6f) * 9.81f * dt;
			flat = speed > slowing ? flat * (1 - slowing / speed) : Vector3.zero;
			body.linear = new Vector3(flat.x, v.y, flat.z);
			if (sphere) {
				body.angular = Vector3.Cross(Vector3.up, flat) / Math.Max(e.y, 1e-3f);
				return;
			}
			Vector3[] axes = { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward };
			Vector3 best = Vector3.up;
			float bestDot = -1;
			foreach (Vector3 axis in axes) {
				float dot = axis.y;
				if (Math.Abs(dot) <= bestDot) continue;
				bestDot = Math.Abs(dot);
				best = dot < 0 ? -axis : axis;
			}
			float angle = Vector3.Angle(best, Vector3.up);
			if (angle < 0.5f) {
				rotation = (Quaternion.FromTo(best, Vector3.up) * rotation).Normalized();
				body.angular = Vector3.zero;
			} else body.angular = Vector3.Cross(best, Vector3.up).normalized * Math.Min(angle * Mathf.Deg2Rad * 10, MaxAngularSpeed);
		}

		/// <summary>OnCollisionEnter to both sides for each new contact.</summary>
		private static void Contacts(Rigidbody body, Collider own, GameObject self) {
			List<Collider> entered = new List<Collider>();
			foreach (Collider other in touched) if (!body.contacts.Contains(other)) entered.Add(other);
			body.contacts.Clear();
			foreach (Collider other in touched) body.contacts.Add(other);
			foreach (Collider other in entered) {
				if (!other || !self) continue;
				// Only OnCollisionEnter goes out, and only for contacts that are new this step.
				// Unity also sends OnCollisionStay for lasting contacts and OnCollisionExit when
				// they end.
				Engine.SendMessage(self, "OnCollisionEnter", new Collision { other = other }, SendMessageOptions.DontRequireReceiver);
				if (own) Engine.SendMessage(other.gameObject, "OnCollisionEnter", new Collision { other = own }, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
