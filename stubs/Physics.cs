// Stand-in for the game engine's physics and navigation (host not rebuilt), plain: axis-aligned
// collider bounds, raycasts, trigger and collision messages each fixed step, no forces; a navmesh
// agent that walks straight toward its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Bounds? LocalBounds => null;
		/// <summary>
		/// Rotation is ignored here: the local box is only scaled and moved, whereas Unity's bounds
		/// encloses the rotated collider.
		/// </summary>
		public Bounds bounds {
			get {
				Bounds b = LocalBounds ?? new Bounds ();
				Vector3 s = transform.lossyScale;
				s = new Vector3 (Math.Abs (s.x), Math.Abs (s.y), Math.Abs (s.z));
				return new Bounds (transform.position + Vector3.Scale (s, b.center), Vector3.Scale (s, b.size));
			}
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds? LocalBounds => new Bounds (center, size);
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// The sphere is taken as its enclosing cube in this stub, so raycasts and overlaps also
		/// meet the cube's corners; Unity tests the sphere itself.
		/// </summary>
		internal override Bounds? LocalBounds => new Bounds (center, Vector3.one * (radius * 2));
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override Bounds? LocalBounds => sharedMesh?.bounds;
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void MovePosition (Vector3 p) => transform.position = p;
		public void MoveRotation (Quaternion q) => transform.rotation = q;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Rigidbody rigidbody => collider.GetComponent<Rigidbody> ();
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>
		/// An unknown name is given a new layer here; Unity returns -1.
		/// </summary>
		public static int NameToLayer (string name)
		{
			int i = names.IndexOf (name);
			if (i >= 0) return i;
			names.Add (name);
			return names.Count - 1;
		}
		public static int GetMask (params string[] layers) => layers.Aggregate (0, (m, n) => m | 1 << NameToLayer (n));
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)> ();

		static IEnumerable<Collider> Live () => Engine.SceneObjects.Where (g => g.activeInHierarchy)
			.SelectMany (g => g.GetComponents<Collider> ()).Where (c => c.enabled && (c.LocalBounds.HasValue)).ToList ();

		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
			=> Raycast (ray.origin, ray.direction, out hit, maxDistance, layerMask);

		/// <summary>
		/// The default mask of -1 includes the Ignore Raycast layer, which Unity's default mask
		/// leaves out.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach (var c in Live ()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				float t = Enter (c.bounds, origin, d);
				if (t >= 0 && t <= maxDistance && t < hit.distance)
					hit = new RaycastHit { distance = t, point = origin + d * t, collider = c };
			}
			return hit.collider != null;
		}

		// Distance at which the ray enters the box; -1 when it misses or starts inside.
		static float Enter (Bounds b, Vector3 o, Vector3 d)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (ds[i]) < 1e-9f) {
					if (os[i] < mins[i] || os[i] > maxs[i]) return -1;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
			}
			return near > far || near < 0 ? -1 : near;
		}

		// One fixed step: trigger and collision messages for overlapping pairs with a rigidbody.
		internal static void Step ()
		{
			var list = Live ().ToList ();
			var now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++) {
					Collider a = list[i], b = list[j];
					if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody> () == null && b.GetComponent<Rigidbody> () == null) continue;
					if (!a.bounds.Intersects (b.bounds)) continue;
					now.Add ((a, b));
					bool first = !contacts.Contains ((a, b));
					// This stub sends no exit messages when a pair separates and no
					// OnCollisionStay; Unity sends OnTriggerExit, OnCollisionStay and
					// OnCollisionExit.
					if (a.isTrigger || b.isTrigger) {
						if (first) { Send (a, "OnTriggerEnter", b); Send (b, "OnTriggerEnter", a); }
						Send (a, "OnTriggerStay", b); Send (b, "OnTriggerStay", a);
					} else if (first) {
						Send (a, "OnCollisionEnter", new Collision { collider = b });
						Send (b, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			contacts.Clear ();
			contacts.UnionWith (now);
		}

		static void Send (Collider to, string message, object arg)
		{
			if (!to.gameObject.activeInHierarchy) return;
			foreach (var b in to.gameObject.GetComponents<MonoBehaviour> ()) b.Call (message, arg);
		}
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		Vector3 target;
		bool hasTarget, stopped;

		public Vector3 destination {
			get => hasTarget ? target : transform.position;
			set { target = value; hasTarget = true; }
		}
		public float remainingDistance => hasTarget ? Flat (target - transform.position).magnitude : 0;
		public NavMeshPath path => new NavMeshPath { corners = hasTarget ? new[] { transform.position, target } : new[] { transform.position } };
		public void Stop () => stopped = true;
		public void Resume () => stopped = false;

		static Vector3 Flat (Vector3 v) => new Vector3 (v.x, 0, v.z);

		internal void Advance (float dt)
		{
			if (stopped || !hasTarget) return;
			Vector3 to = Flat (target - transform.position);
			float dist = to.magnitude;
			if (dist <= Math.Max (stoppingDistance, 1e-4f)) return;
			transform.position += to / dist * Math.Min (speed * dt, dist);
			transform.rotation = Quaternion.LookRotation (to);
		}
	}
}
