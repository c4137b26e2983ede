// Stand-in for Unity's engine, written for this project: Object, Component, Behaviour,
// MonoBehaviour, GameObject, Transform and the coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public enum Space { World = 0, Self = 1 }

	public class Object {
		[NonSerialized] internal bool isDestroyed;
		[NonSerialized] internal int generation = Engine.generation;
		[NonSerialized] private string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>Not destroyed, and made since the last Engine.Reset.</summary>
		internal bool isAlive { get { return !isDestroyed && generation == Engine.generation; } }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.isAlive; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) {
			if (other is Object o) return this == o;
			return other == null && IsNull(this);
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		/// <summary>Copies a GameObject's whole hierarchy (or a component's object), made active, Awake run.</summary>
		public static T Instantiate<T>(T original) where T : Object {
			return (T)Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Engine.Instantiate(original, true, position, rotation);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }

		/// <summary>Takes effect after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

		/// <summary>Active GameObjects, or the components of that type on active objects.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject g in Engine.objects) {
				if (!g.isAlive || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>A plain copy for assets (materials, meshes and the like).</summary>
		internal Object ShallowCopy() {
			Object copy = (Object)MemberwiseClone();
			copy.isDestroyed = false;
			copy.generation = Engine.generation;
			return copy;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component {
		private bool isEnabled = true;

		/// <summary>
		/// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on a
		/// MonoBehaviour when enabled changes on an active object.
		/// </summary>
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal Messages messages;

		public bool useGUILayout { get; set; }

		/// <summary>Runs the routine up to its first yield now; it belongs to this behaviour.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running routine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object waitFor;
		internal double wakeTime;
		internal long yieldFrame;
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		[NonSerialized] private Transform ownTransform;
		[NonSerialized] private string tagName = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		/// <summary>A new active object at the origin.</summary>
		public GameObject(string name) : this(name, true) {
		}

		internal GameObject(string name, bool register) {
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			if (register) Engine.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		/// <summary>
		/// Any string is accepted in this stub; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = ownTransform; t is not null; t = t.parentTransform) if (!t.owner.active) return false;
				return true;
			}
		}

		/// <summary>Activating runs Awake on behaviours not yet awoken; deactivating calls OnDisable and stops coroutines.</summary>
		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, was);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>On an active object a behaviour's Awake runs at once.</summary>
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Engine.RegisterComponent(c);
			if (c is MonoBehaviour b && activeInHierarchy) Engine.Awake(b);
			return c;
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, options); }
		public void BroadcastMessage(string methodName) { Engine.BroadcastMessage(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Engine.BroadcastMessage(this, methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.BroadcastMessage(this, methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.BroadcastMessage(this, methodName, parameter, options); }

		/// <summary>The first active object with that name.</summary>
		public static GameObject Find(string name) {
			// Only a whole name matches here; Unity's GameObject.Find also takes a path with '/'
			// separators and walks down the hierarchy.
			foreach (GameObject g in Engine.objects) if (g.isAlive && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag) {
			foreach (GameObject g in Engine.objects) if (g.isAlive && g.tagName == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (g.isAlive && g.tagName == tag && g.activeInHierarchy) found.Add(g);
			return found.ToArray();
		}

		/// <summary>The transform moved: colliders need new boxes, a resting body wakes.</summary>
		internal void Moved() {
			foreach (Component c in components) {
				if (c is Collider collider) Physics.MarkDirty(collider);
				else if (c is Rigidbody body && !Physics.isMovingBody) body.WakeUp();
			}
		}
	}

	/// <summary>Position and rotation (no scale), local to the parent.</summary>
	public sealed class Transform : Component {
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] internal Vector3 localPos;
		[NonSerialized] internal Quaternion localRot = Quaternion.identity;
		[NonSerialized] internal Vector3 worldPos;
		[NonSerialized] internal Quaternion worldRot = Quaternion.identity;

		public Vector3 position {
			get { return worldPos; }
			set { SetWorld(value, worldRot); }
		}

		public Quaternion rotation {
			get { return worldRot; }
			set { SetWorld(worldPos, value); }
		}

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; UpdateWorld(); }
		}

		public Quaternion localRotation {
			get { return localRot; }
			set { localRot = value; UpdateWorld(); }
		}

		public Vector3 eulerAngles {
			get { return worldRot.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return worldRot * Vector3.forward; } }
		public Vector3 up { get { return worldRot * Vector3.up; } }
		public Vector3 right { get { return worldRot * Vector3.right; } }

		/// <summary>Setting keeps the world pose; null makes it a root.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				if (!value) value = null;
				if (value == parentTransform) return;
				for (Transform t = value; t is not null; t = t.parentTransform) if (t == this) return;
				bool was = owner.activeInHierarchy;
				if (parentTransform is not null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value is not null) value.children.Add(this);
				SetWorld(worldPos, worldRot);
				Engine.ActiveChanged(owner, was);
			}
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.parentTransform is not null) t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		/// <summary>The direct child with that name.</summary>
		public Transform Find(string name) {
			// Only a direct child's exact name matches in this stub; Unity's Transform.Find also
			// follows a path such as "Arm/Hand" through several levels.
			foreach (Transform child in children) if (child.owner.name == name) return child;
			return null;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo) {
			position = worldPos + (relativeTo == Space.Self ? worldRot * translation : translation);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo) {
			Quaternion turn = Quaternion.Euler(eulers);
			rotation = relativeTo == Space.Self ? worldRot * turn : turn * worldRot;
		}

		/// <summary>Turns position and rotation by angle degrees about axis through point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			SetWorld(point + turn * (worldPos - point), turn * worldRot);
		}

		/// <summary>
		/// No scale is applied because this stub has none, whereas Unity's TransformPoint and
		/// InverseTransformPoint also apply the transform's scale.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return worldPos + worldRot * p; }
		public Vector3 InverseTransformPoint(Vector3 p) { return Quaternion.Inverse(worldRot) * (p - worldPos); }
		public Vector3 TransformDirection(Vector3 d) { return worldRot * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(worldRot) * d; }

		internal void SetWorld(Vector3 p, Quaternion q) {
			worldPos = p;
			worldRot = q;
			if (parentTransform is null) {
				localPos = p;
				localRot = q;
			} else {
				Quaternion inverse = Quaternion.Inverse(parentTransform.worldRot);
				localPos = inverse * (p - parentTransform.worldPos);
				localRot = inverse * q;
			}
			owner.Moved();
			foreach (Transform child in children) child.UpdateWorld();
		}

		internal void UpdateWorld() {
			if (parentTransform is null) {
				worldPos = localPos;
				worldRot = localRot;
			} else {
				worldPos = parentTransform.worldPos + parentTransform.worldRot * localPos;
				worldRot = parentTransform.worldRot * localRot;
			}
			owner.Moved();
			foreach (Transform child in children) child.UpdateWorld();
		}
	}
}
