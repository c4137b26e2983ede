// Stand-in for Unity's engine, written for this project: the host's Engine (one world, the frame,
// life cycle, messages, coroutines, Instantiate and Destroy) and Time, Input, Screen, Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>One method a behaviour answers to, with or without its one parameter.</summary>
	internal sealed class Message {
		internal MethodInfo method;
		internal Type parameterType;

		internal object Call(MonoBehaviour target, object argument) {
			object[] arguments = null;
			if (parameterType != null) {
				if (argument != null && !parameterType.IsInstanceOfType(argument) && argument is IConvertible && parameterType.IsPrimitive)
					argument = Convert.ChangeType(argument, parameterType);
				arguments = new object[] { argument };
			}
			// As in Unity, a script's exception is logged and the frame goes on.
			try {
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				return null;
			}
		}
	}

	/// <summary>The messages of one behaviour type, found by name (public or private, inherited) once per type.</summary>
	internal sealed class Messages {
		private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		private readonly Type type;
		private readonly Dictionary<string, Message[]> byName = new Dictionary<string, Message[]>();
		/// <summary>
		/// Only these seven messages are looked up for the life cycle, so this stub never calls
		/// OnEnable or OnDestroy. Unity calls OnEnable after Awake and on each activation, and
		/// OnDestroy when an object is destroyed.
		/// </summary>
		internal readonly Message awake, start, update, fixedUpdate, lateUpdate, onGUI, onDisable;

		internal static Messages Of(Type type) {
			if (!cache.TryGetValue(type, out Messages messages)) cache[type] = messages = new Messages(type);
			return messages;
		}

		private Messages(Type type) {
			this.type = type;
			awake = Find("Awake", false);
			start = Find("Start", false);
			update = Find("Update", false);
			fixedUpdate = Find("FixedUpdate", false);
			lateUpdate = Find("LateUpdate", false);
			onGUI = Find("OnGUI", false);
			onDisable = Find("OnDisable", false);
		}

		/// <summary>The form taking one parameter when there is an argument, else the form taking none; the other form if that is all there is.</summary>
		internal Message Find(string name, bool withArgument) {
			if (!byName.TryGetValue(name, out Message[] forms)) {
				forms = new Message[2];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						ParameterInfo[] parameters = m.GetParameters();
						if (parameters.Length > 1 || forms[parameters.Length] != null) continue;
						forms[parameters.Length] = new Message { method = m, parameterType = parameters.Length == 1 ? parameters[0].ParameterType : null };
					}
				}
				byName[name] = forms;
			}
			return withArgument ? (forms[1] ?? forms[0]) : (forms[0] ?? forms[1]);
		}
	}

	/// <summary>The host's side: one world per process, run a frame at a time.</summary>
	public static class Engine {
		/// <summary>
		/// Every frame lasts exactly this long in game time, so Time.deltaTime in Update is always
		/// 1/60. In Unity it is the measured length of the last frame.
		/// </summary>
		internal const float FrameTime = 1f / 60;
		internal const float FixedTime = 0.02f;

		internal static int generation = 1;
		internal static long frame;
		internal static double time;
		private static long fixedSteps;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Camera> cameras = new List<Camera>();
		private static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		private static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<Object> pendingDestroy = new List<Object>();
		private static List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();
		private static bool anyDestroyed;

		private static bool quit;
		private static List<string> lastTexts = new List<string>();

		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> buttonsNow = new HashSet<string>();
		private static HashSet<string> buttonsNext = new HashSet<string>();
		internal static float mouseX, mouseY;
		internal static bool mouseHeld;
		private static bool downPending, upPending, guiHasPress;
		private static GameObject mouseTarget;

		/// <summary>Application.Quit was called.</summary>
		public static bool isQuit { get { return quit; } }

		/// <summary>The texts the GUI drew in the last frame, in order.</summary>
		public static IReadOnlyList<string> guiTexts { get { return lastTexts; } }

		/// <summary>Input.GetAxis(name) returns value until it is set again.</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }

		/// <summary>Input.GetButtonDown(name) is true during the next frame only.</summary>
		public static void PressButton(string name) { buttonsNext.Add(name); }

		/// <summary>The pointer in screen pixels, origin top left.</summary>
		public static void MoveMouse(float x, float y) { mouseX = x; mouseY = y; }

		/// <summary>The button goes down; the next frame sees it.</summary>
		public static void MouseDown() { downPending = true; }

		/// <summary>The button goes up; the next frame sees it.</summary>
		public static void MouseUp() { upPending = true; }

		/// <summary>
		/// This only sets a flag for the host to read. Frames go on if the host keeps stepping, and
		/// no OnApplicationQuit is sent, unlike a Unity player, which stops running.
		/// </summary>
		internal static void Quit() { quit = true; }

		/// <summary>A new empty world: old objects equal null, time 0, input and GUI cleared, screen 800 x 600, Random reseeded.</summary>
		public static void Reset() {
			generation++;
			objects.Clear();
			behaviours.Clear();
			cameras.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			delayedDestroy.Clear();
			anyDestroyed = false;
			Physics.Clear();
			GUI.Clear();
			frame = 0; time = 0; fixedSteps = 0;
			Time.now = 0; Time.delta = FrameTime;
			quit = false;
			lastTexts = new List<string>();
			axes.Clear(); buttonsNow.Clear(); buttonsNext.Clear();
			mouseX = 0; mouseY = 0;
			mouseHeld = false; downPending = false; upPending = false; guiHasPress = false;
			mouseTarget = null;
			Screen.SetResolution(800, 600, false);
			AudioListener.volume = 1;
			Random.Reseed();
		}

		/// <summary>Frames of 1/60 s until that much game time has passed.</summary>
		public static void Run(float seconds) {
			int frames = (int)Math.Ceiling(seconds * 60 - 1e-3);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>One frame of 1/60 s.</summary>
		public static void Step() {
			frame++;
			time = frame / 60.0;
			Time.now = (float)time;
			Time.delta = FrameTime;

			HashSet<string> buttons = buttonsNow;
			buttonsNow = buttonsNext;
			buttonsNext = buttons;
			buttonsNext.Clear();
			HandleMouse();

			RunStarts();
			MonoBehaviour[] snapshot = behaviours.ToArray();

			while ((fixedSteps + 1) * (double)FixedTime <= time + 1e-9) {
				fixedSteps++;
				Time.now = (float)(fixedSteps * (double)FixedTime);
				Time.delta = FixedTime;
				Physics.Step(FixedTime);
				foreach (MonoBehaviour b in snapshot) if (b.messages.fixedUpdate != null && Runs(b)) b.messages.fixedUpdate.Call(b, null);
			}
			Time.now = (float)time;
			Time.delta = FrameTime;

			foreach (MonoBehaviour b in snapshot) if (b.messages.update != null && Runs(b)) b.messages.update.Call(b, null);
			ResumeCoroutines();
			foreach (MonoBehaviour b in snapshot) if (b.messages.lateUpdate != null && Runs(b)) b.messages.lateUpdate.Call(b, null);

			GUI.BeginFrame();
			foreach (MonoBehaviour b in snapshot) {
				if (b.messages.onGUI == null || !Runs(b)) continue;
				GUI.BeginBehaviour(b);
				b.messages.onGUI.Call(b, null);
			}
			lastTexts = GUI.EndFrame();

			ProcessDestroys();
		}

		private static bool Runs(MonoBehaviour b) {
			return b.started && b.enabled && b.isAlive && b.owner.activeInHierarchy;
		}

		private static void HandleMouse() {
			if (downPending) {
				downPending = false;
				mouseHeld = true;
				mouseTarget = null;
				guiHasPress = GUI.Press(new Vector2(mouseX, mouseY));
				if (!guiHasPress) {
					Camera camera = Camera.main;
					if (camera && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, camera.farClipPlane)) {
						mouseTarget = hit.collider.gameObject;
						SendMessage(mouseTarget, "OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
					}
				}
			} else if (mouseHeld && !upPending && mouseTarget) SendMessage(mouseTarget, "OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			if (upPending) {
				upPending = false;
				if (mouseHeld) {
					mouseHeld = false;
					if (guiHasPress) GUI.Release();
					else if (mouseTarget) SendMessage(mouseTarget, "OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				}
				guiHasPress = false;
				mouseTarget = null;
			}
		}

		private static void RunStarts() {
			if (pendingStart.Count == 0) return;
			MonoBehaviour[] waiting = pendingStart.ToArray();
			pendingStart.Clear();
			foreach (MonoBehaviour b in waiting) {
				if (!b.isAlive || b.started) continue;
				if (!b.enabled || !b.owner.activeInHierarchy) {
					pendingStart.Add(b);
					continue;
				}
				b.started = true;
				if (b.messages.start == null) continue;
				IEnumerator routine = b.messages.start.Call(b, null) as IEnumerator;
				if (routine != null) StartCoroutine(b, routine);
			}
		}

		// ---- Life cycle ----

		internal static void RegisterComponent(Component c) {
			if (c is MonoBehaviour b) {
				b.messages = Messages.Of(b.GetType());
				behaviours.Add(b);
			} else if (c is Collider collider) Physics.AddCollider(collider);
			else if (c is Rigidbody body) Physics.AddBody(body);
			else if (c is Camera camera) cameras.Add(camera);
		}

		internal static void Awake(MonoBehaviour b) {
			if (b.awoken) return;
			b.awoken = true;
			pendingStart.Add(b);
			if (b.messages.awake != null) b.messages.awake.Call(b, null);
		}

		private static void AwakeTree(GameObject g) {
			if (!g.active || !g.isAlive) return;
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b && b.isAlive) Awake(b);
			foreach (Transform child in g.transform.children.ToArray()) AwakeTree(child.owner);
		}

		/// <summary>The object's activeInHierarchy may have changed from was.</summary>
		internal static void ActiveChanged(GameObject g, bool was) {
			bool now = g.activeInHierarchy;
			if (!was && now) AwakeTree(g);
			else if (was && !now) DisableTree(g, true);
		}

		private static void DisableTree(GameObject g, bool top) {
			if (!top && !g.active) return;
			foreach (Component c in g.components.ToArray()) {
				if (!(c is MonoBehaviour b) || !b.awoken) continue;
				if (b.enabled && b.messages.onDisable != null) b.messages.onDisable.Call(b, null);
				StopCoroutines(b);
			}
			foreach (Transform child in g.transform.children.ToArray()) DisableTree(child.owner, false);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source is null && original is Component component) source = component.owner;
			if (source is null) {
				Object asset = original.ShallowCopy();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, map);
			List<KeyValuePair<object, object>> pairs = new List<KeyValuePair<object, object>>(map);
			foreach (KeyValuePair<object, object> pair in pairs) if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			// The clone's root is always made active here. In Unity, a copy of an inactive object
			// stays inactive.
			copy.active = true;
			copy.transform.SetWorld(placed ? position : source.transform.position, placed ? rotation : source.transform.rotation);
			Register(copy);
			AwakeTree(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
			GameObject copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.localPos = source.transform.localPos;
			copy.transform.localRot = source.transform.localRot;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.owner = copy;
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CopyTree(child.owner, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		private static void Register(GameObject g) {
			objects.Add(g);
			foreach (Component c in g.components) if (!(c is Transform)) RegisterComponent(c);
			foreach (Transform child in g.transform.children) Register(child.owner);
		}

		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>Instance fields, public and private, of the type and its bases, leaving out [NonSerialized] ones.</summary>
		private static FieldInfo[] FieldsOf(Type type) {
			// Private fields without [SerializeField] are copied too, and so are readonly ones.
			// Unity's Instantiate carries over only serialized fields and leaves the rest as the
			// new object's initializers set them.
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map) {
			foreach (FieldInfo f in FieldsOf(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		/// <summary>Objects inside the copied hierarchy map to their copies, other Objects are shared; arrays, lists and serializable classes are copied.</summary>
		private static object CopyValue(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			object seen;
			if (value is Object asObject) return map.TryGetValue(asObject, out seen) ? seen : value;
			Type type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (map.TryGetValue(value, out seen)) return seen;
			if (value is Array array && array.Rank == 1) {
				Array made = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = made;
				for (int i = 0; i < array.Length; i++) made.SetValue(CopyValue(array.GetValue(i), map), i);
				return made;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList made = (IList)Activator.CreateInstance(type);
				map[value] = made;
				foreach (object item in (IList)value) made.Add(CopyValue(item, map));
				return made;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(value is Delegate)) {
				object made = RuntimeHelpers.GetUninitializedObject(type);
				map[value] = made;
				CopyFields(value, made, map);
				return made;
			}
			return value;
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj, float delay) {
			if (!obj) return;
			if (delay > 0) delayedDestroy.Add(new KeyValuePair<Object, double>(obj, time + delay));
			else pendingDestroy.Add(obj);
		}

		private static void ProcessDestroys() {
			for (int i = delayedDestroy.Count - 1; i >= 0; i--) {
				if (time + 1e-6 < delayedDestroy[i].Value) continue;
				pendingDestroy.Add(delayedDestroy[i].Key);
				delayedDestroy.RemoveAt(i);
			}
			for (int i = 0; i < pendingDestroy.Count; i++) DestroyNow(pendingDestroy[i]);
			pendingDestroy.Clear();
			if (!anyDestroyed) return;
			anyDestroyed = false;
			objects.RemoveAll(o => !o.isAlive);
			behaviours.RemoveAll(b => !b.isAlive);
			cameras.RemoveAll(c => !c.isAlive);
			pendingStart.RemoveAll(b => !b.isAlive);
			Physics.Cleanup();
		}

		private static void DestroyNow(Object obj) {
			if (!obj.isAlive) return;
			anyDestroyed = true;
			if (obj is GameObject g) {
				bool wasActive = g.activeInHierarchy;
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.owner);
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, wasActive);
				if (g.transform.parentTransform is not null) g.transform.parentTransform.children.Remove(g.transform);
				g.isDestroyed = true;
			} else if (obj is Component c) {
				// Destroying a Transform is ignored without a word, where Unity refuses it with an
				// error message.
				if (c is Transform) return;
				DestroyComponent(c, c.owner.activeInHierarchy);
				c.owner.components.Remove(c);
			} else obj.isDestroyed = true;
		}

		private static void DestroyComponent(Component c, bool wasActive) {
			if (c is MonoBehaviour b) {
				if (wasActive && b.awoken && b.enabled && b.messages.onDisable != null) b.messages.onDisable.Call(b, null);
				StopCoroutines(b);
			} else if (c is Collider collider) Physics.RemoveCollider(collider);
			c.isDestroyed = true;
		}

		// ---- Messages ----

		internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options) {
			// The object's own active state is not checked, so an inactive object still receives
			// the message. Unity sends no messages to inactive objects.
			bool found = Deliver(g, name, value);
			// A missing receiver throws here, unlike Unity, which logs an error and goes on.
			if (!found && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("SendMessage " + name + " has no receiver on " + g.name + "!");
		}

		internal static void BroadcastMessage(GameObject g, string name, object value, SendMessageOptions options) {
			bool found = BroadcastTree(g, name, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("BroadcastMessage " + name + " has no receiver on " + g.name + "!");
		}

		private static bool BroadcastTree(GameObject g, string name, object value) {
			bool found = Deliver(g, name, value);
			foreach (Transform child in g.transform.children.ToArray()) if (child.owner.active && BroadcastTree(child.owner, name, value)) found = true;
			return found;
		}

		private static bool Deliver(GameObject g, string name, object value) {
			bool found = false;
			foreach (Component c in g.components.ToArray()) {
				if (!(c is MonoBehaviour b) || !b.isAlive) continue;
				Message m = (b.messages ?? Messages.Of(b.GetType())).Find(name, value != null);
				if (m == null) continue;
				found = true;
				m.Call(b, value);
			}
			return found;
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) throw new ArgumentNullException("routine");
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
		}

		private static void Advance(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				c.done = true;
				Console.Error.WriteLine(e);
				return;
			}
			if (c.done) return;
			if (!more) {
				c.done = true;
				return;
			}
			// Any yielded value other than WaitForSeconds or a Coroutine waits one frame and
			// resumes after the next Update. Unity resumes WaitForEndOfFrame after the frame is
			// drawn and WaitForFixedUpdate after FixedUpdate.
			c.waitFor = c.routine.Current;
			c.yieldFrame = frame;
			if (c.waitFor is WaitForSeconds wait) c.wakeTime = time + wait.seconds;
		}

		private static void ResumeCoroutines() {
			if (coroutines.Count == 0) return;
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (!c.owner.isAlive) {
					c.done = true;
					continue;
				}
				if (c.yieldFrame >= frame) continue;
				if (c.waitFor is WaitForSeconds && time + 1e-6 < c.wakeTime) continue;
				if (c.waitFor is Coroutine other && !other.done) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}

	public static class Time {
		internal static float now;
		internal static float delta = Engine.FrameTime;

		/// <summary>Game time in seconds (the fixed step's time inside FixedUpdate).</summary>
		public static float time { get { return now; } }

		/// <summary>1/60 in Update and the like, 0.02 inside FixedUpdate.</summary>
		public static float deltaTime { get { return delta; } }
	}

	public static class Input {
		/// <summary>
		/// A button never pressed or not defined gives false here. Unity throws an
		/// ArgumentException for a button not set up in the input settings.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return Engine.buttonsNow.Contains(buttonName); }

		public static float GetAxis(string axisName) {
			// The value set by the host comes back unsmoothed, and an axis never set gives 0.
			// Unity smooths keyboard axes and throws for an axis not set up.
			return Engine.axes.TryGetValue(axisName, out float value) ? value : 0;
		}

		/// <summary>Pixels, y counted from the bottom.</summary>
		public static Vector3 mousePosition { get { return new Vector3(Engine.mouseX, Screen.height - Engine.mouseY, 0); } }
	}

	public static class Screen {
		private static int screenWidth = 800;
		private static int screenHeight = 600;

		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }

		/// <summary>
		/// The size changes at once and fullscreen is ignored. In Unity the switch happens only
		/// once the current frame has finished.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			screenWidth = width;
			screenHeight = height;
		}
	}

	public static class Application {
		/// <summary>
		/// Always false, as in a built player; Unity gives true when running inside the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		/// <summary>Writes PlayerPrefs, as Unity does on quitting, and ends the run.</summary>
		public static void Quit() { PlayerPrefs.Save(); Engine.Quit(); }
	}
}
