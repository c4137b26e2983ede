// Stand-in for Unity's engine, written for this project: the camera, and plain holders for
// renderers, materials, meshes, lights, projectors, sound, text, textures, particles and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	/// <summary>A perspective view from its transform; fieldOfView is vertical, in degrees.</summary>
	public sealed class Camera : Behaviour {
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		/// <summary>
		/// Read-only here and always the whole screen's width over its height, while Unity's
		/// Camera.aspect can also be set and otherwise follows the camera's viewport rect.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main {
			get {
				foreach (Camera c in Engine.cameras)
					if (c.isAlive && c.enabled && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy) return c;
				return null;
			}
		}

		/// <summary>From the near plane through the viewport point (0..1 across, 0..1 up).</summary>
		public Ray ViewportPointToRay(Vector3 position) {
			float halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * nearClipPlane;
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x * 2 - 1) * halfWidth, (position.y * 2 - 1) * halfHeight, nearClipPlane);
			Vector3 origin = transform.TransformPoint(local);
			return new Ray(origin, origin - transform.position);
		}

		/// <summary>Pixels, y counted from the bottom.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0));
		}

		/// <summary>x and y 0..1 across the view, z the depth along forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = transform.InverseTransformPoint(position);
			float tanHalf = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			if (local.z == 0) return new Vector3(0.5f, 0.5f, 0);
			return new Vector3((local.x / (local.z * tanHalf * aspect) + 1) / 2, (local.y / (local.z * tanHalf) + 1) / 2, local.z);
		}
	}

	public class Renderer : Component {
		private bool isEnabled = true;
		private Material[] shared = new Material[0];
		[NonSerialized] private bool ownCopies;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public Material sharedMaterial {
			get { return shared.Length > 0 ? shared[0] : null; }
			set {
				shared = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
				shared[0] = value;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>The object's own copy, made on first access.</summary>
		public Material material {
			get {
				if (shared.Length == 0) shared = new Material[] { new Material() };
				MakeOwnCopies();
				return shared[0];
			}
			set {
				sharedMaterial = value;
				ownCopies = true;
			}
		}

		/// <summary>The object's own copies, made on first access.</summary>
		public Material[] materials {
			get {
				MakeOwnCopies();
				return (Material[])shared.Clone();
			}
			set {
				sharedMaterials = value;
				ownCopies = true;
			}
		}

		private void MakeOwnCopies() {
			if (ownCopies) return;
			ownCopies = true;
			for (int i = 0; i < shared.Length; i++) if (shared[i]) shared[i] = new Material(shared[i]);
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class Material : Object {
		public Color color = Color.white;
		public Vector2 mainTextureOffset;

		public Material() { }

		public Material(Material source) {
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public sealed class Mesh : Object {
		private Vector3[] meshVertices = new Vector3[0];
		private int[] meshTriangles = new int[0];
		private Vector2[] meshUV = new Vector2[0];
		private Vector3[] meshNormals = new Vector3[0];
		private Vector4[] meshTangents = new Vector4[0];

		public Vector3[] vertices { get { return (Vector3[])meshVertices.Clone(); } set { meshVertices = Copy(value); } }
		public int[] triangles { get { return (int[])meshTriangles.Clone(); } set { meshTriangles = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])meshUV.Clone(); } set { meshUV = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])meshNormals.Clone(); } set { meshNormals = Copy(value); } }
		public Vector4[] tangents { get { return (Vector4[])meshTangents.Clone(); } set { meshTangents = Copy(value); } }
		public Bounds bounds { get; set; }

		private static T[] Copy<T>(T[] value) { return value == null ? new T[0] : (T[])value.Clone(); }

		public void Clear() {
			meshVertices = new Vector3[0];
			meshTriangles = new int[0];
			meshUV = new Vector2[0];
			meshNormals = new Vector3[0];
			meshTangents = new Vector4[0];
		}

		public void RecalculateBounds() {
			if (meshVertices.Length == 0) {
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = meshVertices[0], max = meshVertices[0];
			foreach (Vector3 v in meshVertices) {
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Each vertex gets the sum of its triangles' face normals, normalised.</summary>
		public void RecalculateNormals() {
			Vector3[] sums = new Vector3[meshVertices.Length];
			for (int i = 0; i + 2 < meshTriangles.Length; i += 3) {
				int a = meshTriangles[i], b = meshTriangles[i + 1], c = meshTriangles[i + 2];
				Vector3 face = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
				sums[a] += face;
				sums[b] += face;
				sums[c] += face;
			}
			for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
			meshNormals = sums;
		}

		/// <summary>A copy; the arrays can be shared, as they are only ever replaced, never written into.</summary>
		internal Mesh Duplicate() { return (Mesh)ShallowCopy(); }
	}

	public sealed class MeshFilter : Component {
		private Mesh filterMesh;
		[NonSerialized] private bool ownCopy;

		public Mesh sharedMesh { get { return filterMesh; } set { filterMesh = value; ownCopy = false; } }

		/// <summary>The object's own copy, made on first access.</summary>
		public Mesh mesh {
			get {
				if (!ownCopy) {
					filterMesh = filterMesh ? filterMesh.Duplicate() : new Mesh();
					ownCopy = true;
				}
				return filterMesh;
			}
			set {
				filterMesh = value;
				ownCopy = true;
			}
		}
	}

	public sealed class Light : Behaviour {
		public float intensity = 1;
		public LightShadows shadows = LightShadows.None;
	}

	public sealed class Projector : Behaviour {
		public float orthographicSize = 10;
		public float aspectRatio = 1;
	}

	/// <summary>Plays nothing; counts what it is asked to play.</summary>
	public sealed class AudioSource : Behaviour {
		[NonSerialized] public int playCount;
		[NonSerialized] public int oneShotCount;
		[NonSerialized] public AudioClip lastOneShotClip;
		[NonSerialized] private bool playing;

		/// <summary>
		/// Stays true after Play until Stop is called, since no clip length is tracked in this
		/// stub; in Unity isPlaying turns false once a non-looping clip has finished.
		/// </summary>
		public bool isPlaying { get { return playing; } }

		public void Play() {
			playing = true;
			playCount++;
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

		/// <summary>
		/// volumeScale is ignored and nothing is heard here; Unity plays the clip once with its
		/// volume scaled by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			oneShotCount++;
			lastOneShotClip = clip;
		}
	}

	public sealed class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public sealed class AudioClip : Object {
	}

	public class TextAsset : Object {
		private string content = "";

		public TextAsset(string text) { content = text ?? ""; }

		public string text { get { return content; } }
	}

	public class Texture : Object {
		public int width;
		public int height;
	}

	public sealed class Texture2D : Texture {
		/// <summary>
		/// Only the size is kept and there is no pixel data in this stub, unlike Unity's Texture2D,
		/// which allocates pixels of that size.
		/// </summary>
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public sealed class ParticleEmitter : Component {
		public bool emit = true;
	}

	/// <summary>Kept in PlayerPrefs.txt beside the program, loaded on first use, written by Save and on Application.Quit.</summary>
	public static class PlayerPrefs {
		private static Dictionary<string, object> values;

		private static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

		private static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath)) {
					string[] parts = line.Split('\t');
					if (parts.Length != 3) continue;
					if (parts[1] == "int") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
					else if (parts[1] == "float") values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) {
			object value;
			return Values.TryGetValue(key, out value) && value is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static float GetFloat(string key) { return GetFloat(key, 0); }

		public static float GetFloat(string key, float defaultValue) {
			object value;
			return Values.TryGetValue(key, out value) && value is float f ? f : defaultValue;
		}

		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void DeleteAll() { Values.Clear(); }

		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values) {
				string kind = pair.Value is int ? "int" : "float";
				lines.Add(pair.Key + "\t" + kind + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}
}
