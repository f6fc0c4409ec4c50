// Stand-in for the game engine's runtime services (host not rebuilt): time, input set by the host,
// camera rays, audio written out, animator parameters, lights, renderers, meshes, the application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log (object message) => Engine.Write (message?.ToString ());
		/// <summary>
		/// Draws nothing in this stub; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Input as the host sets it for the coming frame.</summary>
	public static class Input
	{
		static readonly Dictionary<int, Touch> fingers = new Dictionary<int, Touch> ();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode> ();
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => fingers.Values.OrderBy (t => t.fingerId).ToArray ();
		public static int touchCount => fingers.Count;
		public static Touch GetTouch (int index) => touches[index];
		public static bool GetKeyUp (KeyCode key) => keysUp.Contains (key);

		/// <summary>A finger is down at a screen point this frame: Began, then Moved or Stationary.</summary>
		public static void Press (Vector2 position, int finger = 0)
		{
			TouchPhase phase = !fingers.TryGetValue (finger, out var old) || old.phase == TouchPhase.Ended ? TouchPhase.Began
				: (old.position - position).magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
			fingers[finger] = new Touch { fingerId = finger, position = position, phase = phase };
			mousePosition = position;
		}
		/// <summary>The finger lifts this frame (Ended at its last point).</summary>
		public static void Release (int finger = 0)
		{
			if (fingers.TryGetValue (finger, out var t)) fingers[finger] = new Touch { fingerId = finger, position = t.position, phase = TouchPhase.Ended };
		}
		public static void KeyUp (KeyCode key) => keysUp.Add (key);

		internal static void EndFrame ()
		{
			keysUp.Clear ();
			foreach (var t in fingers.Values.ToList ()) {
				if (t.phase == TouchPhase.Ended) fingers.Remove (t.fingerId);
				else if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) fingers[t.fingerId] = new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary };
			}
		}
		internal static void Clear () { fingers.Clear (); keysUp.Clear (); mousePosition = Vector3.zero; }
	}

	public class Camera : Behaviour
	{
		public static Camera main => Engine.SceneObjects.Where (g => g.activeInHierarchy && g.tag == "MainCamera")
			.Select (g => g.GetComponent<Camera> ()).FirstOrDefault (c => c != null && c.enabled);

		// Orthographic over a 1280 x 720 screen, 5 world units from the centre to the top edge.
		public Ray ScreenPointToRay (Vector3 p) =>
			new Ray (transform.position + transform.right * ((p.x - 640) / 72f) + transform.up * ((p.y - 360) / 72f), transform.forward);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object> ();
		public int playing = -1;
		public void SetBool (string name, bool value) => parameters[name] = value;
		public bool GetBool (string name) => parameters.TryGetValue (name, out var v) && (bool)v;
		public void SetInteger (string name, int value) => parameters[name] = value;
		public int GetInteger (string name) => parameters.TryGetValue (name, out var v) ? (int)v : 0;
		public void Play (int stateNameHash) => playing = stateNameHash;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here; Unity returns null when no shader has that name.
		/// </summary>
		public static Shader Find (string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material (Shader shader) { this.shader = shader; name = shader?.name; }
		public Material (Material source) { shader = source.shader; color = source.color; name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		bool own;
		public Material material {
			get {
				if (!own) { sharedMaterial = sharedMaterial == null ? new Material (Shader.Find ("Standard")) : new Material (sharedMaterial); own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = true; }
		}
		internal void Unshare () => own = false;
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] points = new Vector3[0];
		public void SetVertexCount (int count) => Array.Resize (ref points, count);
		public void SetPosition (int index, Vector3 position) => points[index] = position;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] verticesValue = new Vector3[0];
		Bounds? boundsValue;
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Vector3[] vertices { get => verticesValue; set { verticesValue = value; boundsValue = null; } }
		public Bounds bounds {
			get {
				if (boundsValue.HasValue || verticesValue.Length == 0) return boundsValue ?? new Bounds ();
				Vector3 min = verticesValue[0], max = verticesValue[0];
				foreach (var v in verticesValue) {
					min = new Vector3 (Math.Min (min.x, v.x), Math.Min (min.y, v.y), Math.Min (min.z, v.z));
					max = new Vector3 (Math.Max (max.x, v.x), Math.Max (max.y, v.y), Math.Max (max.z, v.z));
				}
				return new Bounds ((min + max) * 0.5f, max - min);
			}
			set => boundsValue = value;
		}
		public void Clear () { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
		public void MarkDynamic () { }
		/// <summary>
		/// Only vertices and triangles are combined, and uv keeps its previous value; Unity also
		/// merges uv and the other vertex data.
		/// </summary>
		public void CombineMeshes (CombineInstance[] combine)
		{
			var verts = new List<Vector3> ();
			var tris = new List<int> ();
			foreach (var c in combine.Where (c => c.mesh != null)) {
				tris.AddRange (c.mesh.triangles.Select (i => i + verts.Count));
				verts.AddRange (c.mesh.vertices.Select (v => c.transform.MultiplyPoint (v)));
			}
			vertices = verts.ToArray ();
			triangles = tris.ToArray ();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh ??= new Mesh (); set => sharedMesh = value; }
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public class Font : Object
	{
		public Font (string name) { this.name = name; }
	}
	public class TextMesh : Component
	{
		public string text;
		public FontStyle fontStyle;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool playOnAwake = true;
		float until = -1;
		public bool isPlaying => Engine.realTime < until;

		internal override void OnEnabled () { if (playOnAwake && clip != null) Play (); }
		public void Play () { if (clip != null) Sound (clip, volume); }
		public void PlayOneShot (AudioClip c, float volumeScale) => Sound (c, volumeScale);
		public void Stop () => until = -1;
		/// <summary>
		/// Pausing is the same as stopping here, so a later Play starts the clip over; Unity's
		/// Pause keeps the playback position.
		/// </summary>
		public void Pause () => until = -1;

		void Sound (AudioClip c, float v)
		{
			until = Math.Max (until, Engine.realTime + c.length);
			Engine.Write ($"[sound] {c.name} on {name}");
		}
	}

	public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, Unknown = 42 }
	public enum RuntimePlatform { Android = 11 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static RuntimePlatform platform => RuntimePlatform.Android;
		// The store's integrity check: this build is never the genuine store build.
		public static bool genuine => false;
		public static string persistentDataPath => Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH") is string p && p != "" ? p : Environment.CurrentDirectory;
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch {
			"ko" => SystemLanguage.Korean, "ja" => SystemLanguage.Japanese, "en" => SystemLanguage.English, _ => SystemLanguage.Unknown
		};
		public static void LoadLevel (string name) => Engine.loads.Add ((name, false));
		public static void LoadLevelAdditive (string name) => Engine.loads.Add ((name, true));
		public static void Quit ()
		{
			Engine.Write ("[quit]");
			Engine.QuitRequested = true;
		}
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel (int index, bool applyExpensiveChanges) => level = index;
		public static int GetQualityLevel () => level;
	}
}
