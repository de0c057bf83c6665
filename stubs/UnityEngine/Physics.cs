// Stand-in for the Unity engine (physics): box colliders, raycasts, overlap, collision messages, layers, frustum tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		// The transform of the collider's rigidbody, or of the collider itself when it has none.
		public Transform transform => collider ? (collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform) : null;
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~4;
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();

		internal static List<Collider> Colliders() => EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.enabled).ToList();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			float best = maxDistance;
			bool found = false;
			// Each collider is tested as its axis-aligned bounds. Spheres, meshes and rotated
			// boxes are therefore hit where their box would be, not along their real shape as in
			// Unity.
			foreach (Collider c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Hit(ray, c.bounds, out float t, out Vector3 n) && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, normal = n, distance = t, collider = c };
				}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end) => Raycast(start, end - start, out RaycastHit _, (end - start).magnitude);

		public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c =>
		{
			Bounds b = c.bounds;
			Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
			return (p - position).sqrMagnitude <= radius * radius;
		}).ToArray();

		static float C(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		static bool Hit(Ray r, Bounds b, out float near, out Vector3 normal)
		{
			near = float.NegativeInfinity;
			normal = Vector3.zero;
			float far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = C(r.origin, i), d = C(r.direction, i), lo = C(b.min, i), hi = C(b.max, i);
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d, s = -1;
				if (t1 > t2)
				{
					(t1, t2) = (t2, t1);
					s = 1;
				}
				if (t1 > near)
				{
					near = t1;
					normal = new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0);
				}
				far = Math.Min(far, t2);
			}
			return near <= far && near >= 0;
		}

		// One fixed step: rigidbodies move by their velocity; overlapping boxes with a rigidbody get OnCollisionEnter, then OnCollisionStay.
		internal static void Step(float dt)
		{
			// Bodies move by their velocity alone here. There is no gravity, and overlapping boxes
			// are never pushed apart, unlike Unity's physics step.
			foreach (GameObject go in EngineHost.Live().Where(g => g.activeInHierarchy))
				foreach (Rigidbody rb in go.GetComponents<Rigidbody>())
					rb.transform.position += rb.velocity * dt;
			List<Collider> cols = Colliders();
			Bounds[] boxes = cols.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = cols.Select(c => c.attachedRigidbody).ToArray();
			Func<int, bool> dynamic = i => bodies[i] != null;
			var now = new HashSet<(int, int)>();
			for (int i = 0; i < cols.Count; i++)
				if (dynamic(i))
					for (int j = 0; j < cols.Count; j++)
					{
						if (j == i || (dynamic(j) && j < i) || (bodies[j] != null && bodies[j] == bodies[i]) || !boxes[i].Intersects(boxes[j]))
							continue;
						var key = (Math.Min(cols[i].id, cols[j].id), Math.Max(cols[i].id, cols[j].id));
						now.Add(key);
						string msg = touching.Contains(key) ? "OnCollisionStay" : "OnCollisionEnter";
						Vector3 lo = new Vector3(Math.Max(boxes[i].min.x, boxes[j].min.x), Math.Max(boxes[i].min.y, boxes[j].min.y), Math.Max(boxes[i].min.z, boxes[j].min.z));
						Vector3 hi = new Vector3(Math.Min(boxes[i].max.x, boxes[j].max.x), Math.Min(boxes[i].max.y, boxes[j].max.y), Math.Min(boxes[i].max.z, boxes[j].max.z));
						Send(cols[i], bodies[i], cols[j], bodies[j], msg, (lo + hi) * 0.5f);
						Send(cols[j], bodies[j], cols[i], bodies[i], msg, (lo + hi) * 0.5f);
					}
			// A pair that stops touching is simply dropped from the set. No OnCollisionExit is
			// sent, which Unity would send.
			touching = now;
		}

		static void Send(Collider self, Rigidbody body, Collider other, Rigidbody otherBody, string msg, Vector3 point)
		{
			var c = new Collision { collider = other, body = otherBody, contacts = new[] { new ContactPoint { point = point } } };
			foreach (GameObject go in new[] { self.gameObject, body ? body.gameObject : self.gameObject }.Distinct())
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (!mb.destroyed)
						Msg.Call(mb, msg, c, true);
		}

		internal static void Reset() => touching.Clear();
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Chunk", 8 } };

		public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int i) ? i : -1;
	}

	public static class GeometryUtility
	{
		// Planes in Unity's order (left, right, bottom, top, near, far), normals pointing into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			float ty = camera.TanY, tx = ty * camera.aspect;
			Transform t = camera.transform;
			Vector3 p = t.position;
			Quaternion r = t.rotation;
			Vector3 fwd = r * Vector3.forward;
			return new[]
			{
				new Plane(r * new Vector3(1, 0, tx), p), new Plane(r * new Vector3(-1, 0, tx), p),
				new Plane(r * new Vector3(0, 1, ty), p), new Plane(r * new Vector3(0, -1, ty), p),
				new Plane(fwd, p + fwd * camera.nearClipPlane), new Plane(-fwd, p + fwd * camera.farClipPlane)
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal;
				if (Vector3.Dot(n, c) + pl.distance + Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z < 0)
					return false;
			}
			return true;
		}
	}
}
