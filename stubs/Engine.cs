// Stand-in for the game engine's host loop (the engine itself is not rebuilt): the object registry,
// scene builders and level loads, the frame (fixed steps, Start, Update, navigation, coroutines,
// Invoke, LateUpdate, UI fades, destroys, loads) and the trace of what the game writes out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> all = new List<GameObject> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static readonly List<(string name, bool additive)> loads = new List<(string, bool)> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly List<Object> toDestroy = new List<Object> ();
		static readonly List<Component> pendingAwake = new List<Component> ();
		static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo> ();
		static bool building;
		static float fixedClock;
		internal static int frameCount;
		internal static float realTime;

		/// <summary>Every line the game writes out: logs, clips, loads, analytics, achievements, quit.</summary>
		public static readonly List<string> Trace = new List<string> ();
		/// <summary>Where the host shows the trace as it happens (the console, in the example).</summary>
		public static Action<string> Output;
		public static bool QuitRequested { get; internal set; }

		internal static IEnumerable<GameObject> SceneObjects => all.Where (g => !g.asset);

		public static void Write (string line)
		{
			Trace.Add (line);
			Output?.Invoke (line);
		}

		public static void RegisterScene (string name, Action builder) => scenes[name] = builder;

		/// <summary>Builds objects as one scene: Awake runs after the builder, so it can set fields first.</summary>
		public static void Build (Action builder)
		{
			building = true;
			try { builder (); } finally { building = false; }
			var pending = pendingAwake.ToList ();
			pendingAwake.Clear ();
			foreach (var c in pending) AwakeIfReady (c);
		}

		/// <summary>Marks an object and its children as an asset (a prefab): in no scene, no callbacks.</summary>
		public static GameObject Asset (GameObject g)
		{
			foreach (var o in Hierarchy (g)) o.asset = true;
			return g;
		}

		/// <summary>Loads a scene at once, as a level load at the end of a frame would.</summary>
		public static void Load (string name)
		{
			loads.Add ((name, false));
			ProcessLoads ();
		}

		public static void Frame (float dt)
		{
			frameCount++;
			Time.unscaledDeltaTime = dt;
			realTime += dt;
			float delta = dt * Time.timeScale;
			foreach (var b in Behaviours ())
				if (b.awoken && !b.started && b.enabled) { b.started = true; b.Call ("Start"); }
			fixedClock += delta;
			// The fixed step is always 0.02 s here, while Unity takes it from Time.fixedDeltaTime,
			// which can be changed.
			while (fixedClock >= 0.02f - 1e-6f) {
				fixedClock -= 0.02f;
				Time.deltaTime = 0.02f;
				foreach (var b in Behaviours ()) if (b.started && b.enabled) b.Call ("FixedUpdate");
				Physics.Step ();
			}
			Time.deltaTime = delta;
			Time.time += delta;
			foreach (var b in Behaviours ()) if (b.started && b.enabled && Live (b)) b.Call ("Update");
			foreach (var agent in SceneObjects.Where (g => g.activeInHierarchy).SelectMany (g => g.GetComponents<NavMeshAgent> ()).ToList ())
				if (agent.enabled) agent.Advance (delta);
			foreach (var co in coroutines.ToList ())
				if (frameCount >= co.resumeFrame && Time.time >= co.resumeAt) Step (co);
			foreach (var inv in invokes.Where (i => Time.time >= i.at).ToList ()) {
				invokes.Remove (inv);
				if (inv.owner) inv.owner.Call (inv.method);
			}
			foreach (var b in Behaviours ()) if (b.started && b.enabled && Live (b)) b.Call ("LateUpdate");
			UI.Graphic.AdvanceAll (dt, delta);
			foreach (var o in toDestroy.ToList ()) DestroyNow (o);
			toDestroy.Clear ();
			ProcessLoads ();
			Input.EndFrame ();
		}

		/// <summary>The app loses or regains focus.</summary>
		public static void Focus (bool focus)
		{
			foreach (var b in Behaviours ()) b.Call ("OnApplicationFocus", focus);
		}

		/// <summary>Forgets every object and all state, for the next test.</summary>
		public static void Reset ()
		{
			foreach (var g in all) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			all.Clear (); coroutines.Clear (); invokes.Clear (); loads.Clear (); scenes.Clear ();
			toDestroy.Clear (); pendingAwake.Clear (); Trace.Clear ();
			Output = null; QuitRequested = false; fixedClock = realTime = 0; building = false;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.timeScale = 1;
			Application.loadedLevelName = null;
			Input.Clear ();
			QualitySettings.SetQualityLevel (0, true);
			Physics.contacts.Clear ();
			UI.Graphic.tweens.Clear ();
			Social.Active = null;
		}

		static bool Live (Component c) => !c.destroyed && !c.gameObject.destroyed && c.gameObject.activeInHierarchy;

		static List<MonoBehaviour> Behaviours () =>
			SceneObjects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();

		internal static IEnumerable<GameObject> Hierarchy (GameObject g)
		{
			yield return g;
			foreach (var child in g.transform.children.ToList ())
				foreach (var d in Hierarchy (child.gameObject)) yield return d;
		}

		internal static MethodInfo Callback (Type type, string name)
		{
			if (callbacks.TryGetValue ((type, name), out var found)) return found;
			MethodInfo m = null;
			for (Type t = type; m == null && t != null && t != typeof (MonoBehaviour); t = t.BaseType)
				m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault (x => x.Name == name);
			return callbacks[(type, name)] = m;
		}

		internal static void AwakeIfReady (Component c)
		{
			if (!(c is MonoBehaviour b) || b.awoken || b.destroyed || c.gameObject.asset) return;
			if (building) { pendingAwake.Add (c); return; }
			if (!c.gameObject.activeInHierarchy) return;
			b.awoken = true;
			b.Call ("Awake");
		}

		internal static void AwakeHierarchy (GameObject g)
		{
			foreach (var o in Hierarchy (g).ToList ())
				foreach (var c in o.components.ToList ()) AwakeIfReady (c);
		}

		internal static void Step (Coroutine co)
		{
			if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove (co); return; }
			bool more;
			try { more = co.routine.MoveNext (); } catch (Exception e) { Write ($"[exception] {co.owner.GetType ().Name} coroutine: {e}"); more = false; }
			if (!more) { coroutines.Remove (co); return; }
			co.resumeFrame = frameCount + 1;
			// Only WaitForSeconds delays a coroutine; any other yielded value, a nested coroutine
			// included, resumes it on the next frame, unlike Unity, where yielding a started
			// coroutine waits for it to finish.
			co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			if (!coroutines.Contains (co)) coroutines.Add (co);
		}

		internal static void Destroy (Object o)
		{
			if (o != null && !toDestroy.Contains (o)) toDestroy.Add (o);
		}

		static void DestroyNow (Object o)
		{
			if (o.destroyed) return;
			if (o is Component c) {
				c.gameObject.components.Remove (c);
				c.destroyed = true;
				if (c is MonoBehaviour b) b.Call ("OnDestroy");
				return;
			}
			var g = (GameObject)o;
			var parent = g.transform.parent;
			foreach (var d in Hierarchy (g).ToList ()) {
				foreach (var b in d.components.OfType<MonoBehaviour> ().ToList ()) b.Call ("OnDestroy");
				foreach (var comp in d.components) comp.destroyed = true;
				d.destroyed = true;
				all.Remove (d);
			}
			parent?.children.Remove (g.transform);
		}

		static void ProcessLoads ()
		{
			while (loads.Count > 0) {
				var (name, additive) = loads[0];
				loads.RemoveAt (0);
				if (!additive) {
					foreach (var g in SceneObjects.Where (g => g.transform.parent == null && !g.transform.root.gameObject.kept).ToList ())
						DestroyNow (g);
					Application.loadedLevelName = name;
				}
				Write ("[load] " + name);
				if (scenes.TryGetValue (name, out var builder)) Build (builder);
				else Write ("[load] no scene named " + name);
			}
		}

		internal static GameObject Copy (GameObject source, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object> ();
			var copy = Clone (source, null, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map.Where (p => p.Key is Component && !(p.Key is Transform)).ToList ())
				CopyFields ((Component)pair.Key, (Component)pair.Value, map);
			AwakeHierarchy (copy);
			return copy;
		}

		static GameObject Clone (GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (g.name) { tag = g.tag, layer = g.layer, activeSelfValue = g.activeSelf };
			map[g] = copy;
			if (g.transform.GetType () != typeof (Transform)) copy.Add (g.transform.GetType ());
			map[g.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localRotation = g.transform.localRotation;
			copy.transform.localScale = g.transform.localScale;
			foreach (var c in g.components.Where (c => !(c is Transform)))
				map[c] = copy.Add (c.GetType ());
			foreach (var child in g.transform.children.ToList ())
				Clone (child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			bool script = from is MonoBehaviour;
			for (Type t = from.GetType (); t != typeof (Component); t = t.BaseType)
				foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (t == typeof (MonoBehaviour)) continue;
					if (script && t != typeof (Behaviour) && !f.IsPublic && f.GetCustomAttribute<SerializeField> () == null) continue;
					f.SetValue (to, Map (f.GetValue (from), map));
				}
			if (to is Renderer r) r.Unshare ();
		}

		/// <summary>
		/// Values that are neither engine objects, arrays nor lists, such as an instance of a
		/// serializable class, go to the copy by reference and are shared with the original, unlike
		/// Unity's Instantiate, which gives the copy its own instance.
		/// </summary>
		static object Map (object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue (o, out var m) ? m : o;
			if (v is Array a) {
				var copy = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue (Map (a.GetValue (i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType ().GetConstructor (Type.EmptyTypes) != null) {
				var copy = (IList)Activator.CreateInstance (v.GetType ());
				foreach (var item in list) copy.Add (Map (item, map));
				return copy;
			}
			return v;
		}
	}
}
