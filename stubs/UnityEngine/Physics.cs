// Stand-in for Unity 4's physics queries and trigger messages: raycasts against box, sphere and mesh
// colliders in world space, and OnTriggerEnter/Exit from overlapping world bounds. No simulation.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Vector2 textureCoord;
		public Collider collider;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public abstract Bounds bounds { get; }

		internal abstract bool LocalRaycast(Vector3 origin, Vector3 direction, out float t, out Vector3 normal, out Vector2 uv);

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 origin = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 direction = toLocal.MultiplyVector(ray.direction);
			float t;
			Vector3 normal;
			Vector2 uv;
			if (!LocalRaycast(origin, direction, out t, out normal, out uv) || t < 0 || t > maxDistance)
				return false;
			hitInfo.point = ray.GetPoint(t);
			hitInfo.distance = t;
			hitInfo.normal = transform.localToWorldMatrix.inverse.transpose.MultiplyVector(normal).normalized;
			hitInfo.textureCoord = uv;
			hitInfo.collider = this;
			return true;
		}

		protected Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return WorldBounds(center, size); }
		}

		internal override bool LocalRaycast(Vector3 origin, Vector3 direction, out float t, out Vector3 normal, out Vector2 uv)
		{
			uv = Vector2.zero;
			normal = Vector3.zero;
			float near = float.MinValue, far = float.MaxValue;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Mathf.Abs(direction[axis]) < 1e-9f)
				{
					if (origin[axis] < min[axis] || origin[axis] > max[axis])
					{
						t = 0;
						return false;
					}
					continue;
				}
				float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
				Vector3 n = Vector3.zero;
				n[axis] = t1 < t2 ? -1 : 1;
				if (Mathf.Min(t1, t2) > near)
				{
					near = Mathf.Min(t1, t2);
					normal = n;
				}
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			t = near;
			return near <= far && far >= 0;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				float scale = Mathf.Max(m.GetColumn(0).magnitude, Mathf.Max(m.GetColumn(1).magnitude, m.GetColumn(2).magnitude));
				return new Bounds(m.MultiplyPoint3x4(center), Vector3.one * (2 * radius * scale));
			}
		}

		/// <summary>
		/// The ray is solved in local space, so under non-uniform scale the shape hit is an
		/// ellipsoid, unlike Unity, whose sphere collider stays round with the largest scale axis.
		/// </summary>
		internal override bool LocalRaycast(Vector3 origin, Vector3 direction, out float t, out Vector3 normal, out Vector2 uv)
		{
			uv = Vector2.zero;
			Vector3 o = origin - center;
			float a = Vector3.Dot(direction, direction), b = 2 * Vector3.Dot(o, direction), c = Vector3.Dot(o, o) - radius * radius;
			float disc = b * b - 4 * a * c;
			t = disc < 0 ? -1 : (-b - Mathf.Sqrt(disc)) / (2 * a);
			normal = (o + direction * t).normalized;
			return disc >= 0;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds
		{
			get
			{
				Bounds local = sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
				return WorldBounds(local.center, local.size);
			}
		}

		/// <summary>
		/// Triangles are hit from either face and the normal is turned toward the ray, unlike
		/// Unity, whose mesh collider raycasts miss back faces.
		/// </summary>
		internal override bool LocalRaycast(Vector3 origin, Vector3 direction, out float t, out Vector3 normal, out Vector2 uv)
		{
			t = float.MaxValue;
			normal = Vector3.zero;
			uv = Vector2.zero;
			if (sharedMesh == null)
				return false;
			Vector3[] v = sharedMesh.vertices;
			int[] tri = sharedMesh.triangles;
			Vector2[] uvs = sharedMesh.uv;
			bool hit = false;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
				Vector3 p = Vector3.Cross(direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-9f)
					continue;
				Vector3 s = origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(direction, q) / det;
				float d = Vector3.Dot(e2, q) / det;
				if (u < 0 || w < 0 || u + w > 1 || d < 0 || d >= t)
					continue;
				hit = true;
				t = d;
				normal = Vector3.Cross(e1, e2).normalized;
				if (Vector3.Dot(normal, direction) > 0)
					normal = -normal;
				if (uvs.Length == v.Length)
					uv = uvs[tri[i]] * (1 - u - w) + uvs[tri[i + 1]] * u + uvs[tri[i + 2]] * w;
			}
			return hit;
		}
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in Engine.SceneComponents())
				if (c is Collider col && col.enabled)
					list.Add(col);
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders())
			{
				RaycastHit hit;
				if (c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		internal static void Clear()
		{
			touching.Clear();
		}

		/// <summary>
		/// Overlap uses world axis-aligned bounds, needs no Rigidbody and sends no OnTriggerStay.
		/// Unity instead needs a Rigidbody on one of the pair, tests the real shapes and sends
		/// Stay.
		/// </summary>
		internal static void UpdateTriggers()
		{
			List<Collider> all = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].bounds.Intersects(all[j].bounds))
						now.Add((all[i], all[j]));
			foreach ((Collider a, Collider b) in now)
				if (!touching.Contains((a, b)))
					Notify(a, b, "OnTriggerEnter");
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains((a, b)) && a && b)
					Notify(a, b, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Notify(Collider a, Collider b, string message)
		{
			foreach (Behaviour s in a.GetComponents<Behaviour>())
				if (a && b)
					Engine.Send(s, message, b);
			foreach (Behaviour s in b.GetComponents<Behaviour>())
				if (a && b)
					Engine.Send(s, message, a);
		}
	}
}
