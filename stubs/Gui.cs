// Stand-in for Unity's engine, written for this project: the immediate-mode GUI. Nothing is
// painted; it records the texts drawn each frame and lets the pointer press controls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Serializable]
	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
	}

	[Serializable]
	public class GUIContent {
		public string text = "";
		public string tooltip = "";

		public GUIContent(string text) { this.text = text ?? ""; }

		public GUIContent(string text, string tooltip) {
			this.text = text ?? "";
			this.tooltip = tooltip ?? "";
		}
	}

	/// <summary>
	/// A control's rect goes through the group offset and then GUI.matrix onto the screen. A press
	/// that began over a control drawn the frame before belongs to it until the button is released.
	/// </summary>
	public static class GUI {
		private struct Control {
			public MonoBehaviour owner;
			public int index;
			public Matrix4x4 inverse;
			public Rect rect;
			public Rect[] clips;
		}

		private static Matrix4x4 current = Matrix4x4.identity;
		private static Matrix4x4 currentInverse = Matrix4x4.identity;
		private static bool inverseReady = true;
		private static readonly List<Rect> groups = new List<Rect>();
		private static List<Control> controls = new List<Control>();
		private static List<Control> previousControls = new List<Control>();
		private static List<string> texts = new List<string>();
		private static MonoBehaviour owner;
		private static int controlIndex;
		private static MonoBehaviour pressOwner;
		private static int pressIndex = -1;
		private static bool releasing;

		public static Matrix4x4 matrix {
			get { return current; }
			set {
				current = value;
				inverseReady = false;
			}
		}

		/// <summary>Set when a control drawn with a GUIContent tooltip has the pointer over it; "" at each behaviour's OnGUI start.</summary>
		public static string tooltip { get; set; } = "";

		public static void Label(Rect position, string text) { Label(position, text, null); }

		public static void Label(Rect position, string text, GUIStyle style) {
			if (style == null || style.normal.textColor.a >= 0.01f) Record(text);
		}

		public static void Label(Rect position, GUIContent content) { Label(position, content, null); }

		public static void Label(Rect position, GUIContent content, GUIStyle style) {
			if (content == null) return;
			Label(position, content.text, style);
			if (!string.IsNullOrEmpty(content.tooltip) && Over(Place(position), Clips())) tooltip = content.tooltip;
		}

		/// <summary>True on the frame the button is released over it, when the press began over it.</summary>
		public static bool Button(Rect position, string text, GUIStyle style) {
			Record(text);
			return Clicked(position);
		}

		/// <summary>Flips on the frame the button is released over it, when the press began over it.</summary>
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) {
			Record(text);
			return Clicked(position) ? !value : value;
		}

		/// <summary>While held after a press on it, follows the pointer's x across the rect.</summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) {
			Rect rect = Place(position);
			int index = Register(rect);
			if (!IsPressed(index) || (!Engine.mouseHeld && !releasing) || rect.width == 0) return value;
			Vector3 pointer = Pointer();
			float fraction = Mathf.Clamp((pointer.x - rect.x) / rect.width, 0, 1);
			return leftValue + fraction * (rightValue - leftValue);
		}

		public static void DrawTexture(Rect position, Texture image) {
		}

		public static void BeginGroup(Rect position, string text) { groups.Add(Place(position)); }

		public static void EndGroup() {
			if (groups.Count > 0) groups.RemoveAt(groups.Count - 1);
		}

		// ---- The engine's side ----

		internal static void Clear() {
			controls = new List<Control>();
			previousControls = new List<Control>();
			texts = new List<string>();
			groups.Clear();
			matrix = Matrix4x4.identity;
			tooltip = "";
			owner = null;
			pressOwner = null;
			pressIndex = -1;
			releasing = false;
		}

		internal static void BeginFrame() {
			controls = new List<Control>();
			texts = new List<string>();
		}

		internal static void BeginBehaviour(MonoBehaviour behaviour) {
			owner = behaviour;
			controlIndex = 0;
			matrix = Matrix4x4.identity;
			groups.Clear();
			tooltip = "";
		}

		/// <summary>The texts drawn this frame; a finished click lets go of its control.</summary>
		internal static List<string> EndFrame() {
			previousControls = controls;
			if (releasing) {
				releasing = false;
				pressOwner = null;
				pressIndex = -1;
			}
			owner = null;
			return texts;
		}

		/// <summary>A press at the pointer (screen pixels, top left): true when a control of the last frame takes it.</summary>
		internal static bool Press(Vector2 pointer) {
			for (int i = previousControls.Count - 1; i >= 0; i--) {
				Control control = previousControls[i];
				if (!control.owner || !Over(control.inverse, control.rect, control.clips, pointer)) continue;
				pressOwner = control.owner;
				pressIndex = control.index;
				return true;
			}
			return false;
		}

		internal static void Release() { releasing = true; }

		private static void Record(string text) {
			if (!string.IsNullOrEmpty(text)) texts.Add(text);
		}

		private static bool Clicked(Rect position) {
			Rect rect = Place(position);
			int index = Register(rect);
			return releasing && IsPressed(index) && Over(rect, Clips());
		}

		private static bool IsPressed(int index) { return pressOwner is not null && ReferenceEquals(pressOwner, owner) && pressIndex == index; }

		private static int Register(Rect rect) {
			Control control = new Control();
			control.owner = owner;
			control.index = controlIndex++;
			control.inverse = Inverse();
			control.rect = rect;
			control.clips = Clips();
			controls.Add(control);
			return control.index;
		}

		/// <summary>The rect moved by the open groups.</summary>
		private static Rect Place(Rect position) {
			if (groups.Count == 0) return position;
			Rect group = groups[groups.Count - 1];
			return new Rect(position.x + group.x, position.y + group.y, position.width, position.height);
		}

		private static Rect[] Clips() { return groups.ToArray(); }

		private static Matrix4x4 Inverse() {
			if (!inverseReady) {
				currentInverse = current.inverse;
				inverseReady = true;
			}
			return currentInverse;
		}

		/// <summary>The pointer in the current GUI space.</summary>
		private static Vector3 Pointer() { return Inverse().MultiplyPoint3x4(new Vector3(Engine.mouseX, Engine.mouseY, 0)); }

		private static bool Over(Rect rect, Rect[] clips) { return Over(Inverse(), rect, clips, new Vector2(Engine.mouseX, Engine.mouseY)); }

		private static bool Over(Matrix4x4 inverse, Rect rect, Rect[] clips, Vector2 pointer) {
			Vector3 p = inverse.MultiplyPoint3x4(new Vector3(pointer.x, pointer.y, 0));
			if (!rect.Contains(p)) return false;
			foreach (Rect clip in clips) if (!clip.Contains(p)) return false;
			return true;
		}
	}
}
