// Stand-in for the game engine's object model (host not rebuilt): objects, game objects, components,
// behaviours with their callbacks found by name, transforms, prefabs and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// The required type is ignored in this stub, so adding a component never adds the components
	/// it requires; Unity adds them automatically.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent (Type t) { } }
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }

	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }

		static bool Dead (Object o) => ReferenceEquals (o, null) || o.destroyed;
		public static bool operator == (Object a, Object b) => Dead (a) ? Dead (b) : ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !Dead (o);
		public override bool Equals (object o) => o is Object obj ? this == obj : o == null && destroyed;
		public override int GetHashCode () => base.GetHashCode ();
		public override string ToString () => name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Engine.Copy (source, position, rotation);
			return original is Component c ? copy.GetComponent (c.GetType ()) : copy;
		}
		public static void Destroy (Object o) => Engine.Destroy (o);
		public static void DontDestroyOnLoad (Object o) => (o as GameObject ?? ((Component)o).gameObject).transform.root.gameObject.kept = true;
		public static Object FindObjectOfType (Type t) => FindObjectsOfType (t).FirstOrDefault ();
		public static Object[] FindObjectsOfType (Type t) =>
			Engine.SceneObjects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).Where (t.IsInstanceOfType).Cast<Object> ().ToArray ();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool asset, kept, activeSelfValue = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			Attach (transform);
			Engine.all.Add (this);
		}

		void Attach (Component c) { c.gameObject = this; components.Add (c); }

		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			// Deactivating sets the flag and calls nothing else in this stub; Unity sends
			// OnDisable to the object's behaviours.
			if (value) Engine.AwakeHierarchy (this);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));
		public Component AddComponent (Type t)
		{
			var c = Add (t);
			Engine.AwakeIfReady (c);
			return c;
		}
		internal Component Add (Type t)
		{
			var c = (Component)Activator.CreateInstance (t, true);
			if (c is Transform tr) { tr.CopyPose (transform); components.Remove (transform); transform = tr; components.Insert (0, tr); tr.gameObject = this; } else Attach (c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public Component GetComponent (Type t) => components.FirstOrDefault (t.IsInstanceOfType);
		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();
		public T GetComponentInChildren<T> () => GetComponentsInChildren<T> ().FirstOrDefault ();
		public T[] GetComponentsInChildren<T> () =>
			Engine.Hierarchy (this).Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();

		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag (tag).FirstOrDefault ();
		public static GameObject FindWithTag (string tag) => FindGameObjectWithTag (tag);
		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from
		/// FindGameObjectWithTag, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) =>
			Engine.SceneObjects.Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public T GetComponentInChildren<T> () => gameObject.GetComponentInChildren<T> ();
		public T[] GetComponents<T> () => gameObject.GetComponents<T> ();
		public T[] GetComponentsInChildren<T> () => gameObject.GetComponentsInChildren<T> ();
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled {
			get => enabledValue;
			// Disabling calls nothing in this stub; Unity sends OnDisable when a behaviour goes
			// from enabled to disabled.
			set { bool was = enabledValue; enabledValue = value; if (value && !was) OnEnabled (); }
		}
		internal virtual void OnEnabled () { }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int resumeFrame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			Engine.Step (co);
			return co;
		}
		public void Invoke (string methodName, float time) => Engine.invokes.Add ((this, methodName, Time.time + time));

		internal bool Call (string method, params object[] args)
		{
			MethodInfo m = Engine.Callback (GetType (), method);
			if (m == null) return false;
			try {
				m.Invoke (this, m.GetParameters ().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Engine.Write ($"[exception] {GetType ().Name}.{method}: {e.InnerException}");
			}
			return true;
		}
	}

	public class Transform : Component
	{
		Vector3 localPositionValue, localScaleValue = Vector3.one;
		Quaternion localRotationValue = Quaternion.identity;
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform> ();

		internal void CopyPose (Transform t)
		{
			localPositionValue = t.localPositionValue; localRotationValue = t.localRotationValue; localScaleValue = t.localScaleValue;
			parentValue = t.parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf (t)] = this;
			foreach (var c in t.children) { c.parentValue = this; children.Add (c); }
		}

		public Transform parent {
			get => parentValue;
			set {
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				parentValue?.children.Remove (this);
				parentValue = value;
				value?.children.Add (this);
				position = p; rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScaleValue = new Vector3 (s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		public Transform root => parentValue == null ? this : parentValue.root;
		public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
		public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
		public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
		public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale (parentValue.lossyScale, localScaleValue);
		public Vector3 position {
			get => parentValue == null ? localPositionValue : parentValue.TransformPoint (localPositionValue);
			set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint (value);
		}
		public Quaternion rotation {
			get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
			set => localRotationValue = parentValue == null ? value : Quaternion.Inverse (parentValue.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler (value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS (position, rotation, lossyScale);
		public Matrix4x4 worldToLocalMatrix {
			get {
				Vector3 s = lossyScale;
				Quaternion r = Quaternion.Inverse (rotation);
				return Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (1 / s.x, 1 / s.y, 1 / s.z))
					* Matrix4x4.TRS (r * -position, r, Vector3.one);
			}
		}
		public Vector3 TransformPoint (Vector3 p) => localToWorldMatrix.MultiplyPoint (p);
		public Vector3 InverseTransformPoint (Vector3 p) => worldToLocalMatrix.MultiplyPoint (p);
		public void LookAt (Vector3 target) => rotation = Quaternion.LookRotation (target - position);
	}

	public class RectTransform : Transform { }
}
