// Stand-in for UnityEngine (Unity engine): colliders, rigidbodies, raycasts and collision messages. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A collider with no shape never hits; SphereCollider and BoxCollider give the shapes.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public Collider() { Physics.Register(this); }

		// Live, enabled and on an active object.
		internal bool IsLive { get { return !destroyed && owner != null && !owner.destroyed && enabled && owner.activeInHierarchy; } }

		// The nearest Rigidbody on this object or a parent.
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// World-space centre of a local offset: the offset is scaled by the world scale and turned by the rotation.
		internal Vector3 WorldCenter(Vector3 localCenter)
		{
			if (localCenter == Vector3.zero) return transform.position;
			Vector3 s = WorldScale();
			return transform.position + transform.rotation * new Vector3(localCenter.x * s.x, localCenter.y * s.y, localCenter.z * s.z);
		}

		// The product of the local scales up the parent chain.
		internal Vector3 WorldScale()
		{
			Vector3 s = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
			{
				Vector3 l = t.localScale;
				s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
			}
			return s;
		}

		// Sweeps a sphere of the given radius (0: a ray) from origin along the unit direction.
		// Gives the distance travelled before contact, the contact point on this collider's
		// surface and the surface normal. A ray that starts inside misses (as Unity's Raycast);
		// a sphere that starts overlapping hits at distance 0 when startOverlap is asked for.
		internal virtual bool Cast(Vector3 origin, Vector3 direction, float radius, bool startOverlap, out float distance, out Vector3 point, out Vector3 normal)
		{
			distance = 0f;
			point = Vector3.zero;
			normal = Vector3.zero;
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal Vector3 WorldCenter() { return WorldCenter(center); }

		// Scaled by the largest absolute component of the world scale.
		internal float WorldRadius()
		{
			Vector3 s = WorldScale();
			return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}

		internal override bool Cast(Vector3 origin, Vector3 direction, float castRadius, bool startOverlap, out float distance, out Vector3 point, out Vector3 normal)
		{
			Vector3 c = WorldCenter();
			float r = WorldRadius();
			float reach = r + castRadius;
			Vector3 oc = origin - c;
			float cc = Vector3.Dot(oc, oc) - reach * reach;
			distance = 0f;
			point = Vector3.zero;
			normal = Vector3.zero;
			if (cc <= 0f)
			{
				if (!startOverlap) return false;
				normal = oc.sqrMagnitude > 0f ? oc.normalized : -direction;
				point = c + normal * r;
				return true;
			}
			float b = Vector3.Dot(oc, direction);
			if (b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (origin + direction * distance - c).normalized;
			point = c + normal * r;
			return true;
		}
	}

	// Boxes are treated as axis-aligned in world space: the object's rotation is ignored for
	// the box's extents (its centre offset still follows the rotation).
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = WorldCenter(center);
			Vector3 s = WorldScale();
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2f;
			min = c - half;
			max = c + half;
		}

		// A swept sphere is tested against the box grown by its radius on every side (corners
		// included, so a sphere passing close by a corner may count as a hit).
		internal override bool Cast(Vector3 origin, Vector3 direction, float castRadius, bool startOverlap, out float distance, out Vector3 point, out Vector3 normal)
		{
			Vector3 min, max;
			WorldBox(out min, out max);
			distance = 0f;
			point = Vector3.zero;
			normal = Vector3.zero;
			Vector3 grow = new Vector3(castRadius, castRadius, castRadius);
			Vector3 gmin = min - grow, gmax = max + grow;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] lo = { gmin.x, gmin.y, gmin.z };
			float[] hi = { gmax.x, gmax.y, gmax.z };
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axis = 0;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				float entrySign = -1f;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					entrySign = 1f;
				}
				if (t1 > tNear) { tNear = t1; axis = i; sign = entrySign; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			bool inside = tNear < 0f || float.IsNegativeInfinity(tNear);
			if (inside)
			{
				if (!(o[0] >= lo[0] && o[0] <= hi[0] && o[1] >= lo[1] && o[1] <= hi[1] && o[2] >= lo[2] && o[2] <= hi[2]))
					return false;
				if (!startOverlap || castRadius <= 0f) return false;
				point = new Vector3(Mathf.Clamp(origin.x, min.x, max.x), Mathf.Clamp(origin.y, min.y, max.y), Mathf.Clamp(origin.z, min.z, max.z));
				normal = (origin - point).sqrMagnitude > 0f ? (origin - point).normalized : -direction;
				return true;
			}
			distance = tNear;
			float[] n = { 0f, 0f, 0f };
			n[axis] = sign;
			normal = new Vector3(n[0], n[1], n[2]);
			Vector3 at = origin + direction * distance;
			point = new Vector3(Mathf.Clamp(at.x, min.x, max.x), Mathf.Clamp(at.y, min.y, max.y), Mathf.Clamp(at.z, min.z, max.z));
			return true;
		}
	}

	public enum ForceMode
	{
		VelocityChange,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		// Radians per second, about a world axis.
		public Vector3 angularVelocity { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;

		public Rigidbody() { Physics.Register(this); }

		internal bool IsLive { get { return !destroyed && owner != null && !owner.destroyed && owner.activeInHierarchy; } }

		// Forces take effect at once rather than at the next physics step.
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }

		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }

		// A sleeping body has no velocity.
		public void Sleep()
		{
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}
	}

	public class Collision
	{
		internal Collider other;

		internal Collision(Collider other) { this.other = other; }

		public Collider collider { get { return other; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public Transform transform { get { return other.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Register(Collider c) { colliders.Add(c); }
		internal static void Register(Rigidbody b) { bodies.Add(b); }

		// Enabled colliders on active objects whose layer bit is in the mask.
		static List<Collider> Candidates(int layerMask)
		{
			colliders.RemoveAll(c => c.destroyed);
			List<Collider> found = new List<Collider>();
			foreach (Collider c in colliders)
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.IsLive) found.Add(c);
			return found;
		}

		static RaycastHit MakeHit(Collider c, float distance, Vector3 point, Vector3 normal)
		{
			RaycastHit hit = new RaycastHit();
			hit.collider = c;
			hit.distance = distance;
			hit.point = point;
			hit.normal = normal;
			return hit;
		}

		// The nearest collider the ray meets within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f) return false;
			bool found = false;
			foreach (Collider c in Candidates(layerMask))
			{
				float distance;
				Vector3 point, normal;
				if (!c.Cast(origin, dir, 0f, false, out distance, out point, out normal)) continue;
				if (distance > maxDistance || (found && distance >= hitInfo.distance)) continue;
				hitInfo = MakeHit(c, distance, point, normal);
				found = true;
			}
			return found;
		}

		// Every collider a capsule (spheres of radius around the segment point1-point2) meets when
		// swept along direction for maxDistance; one hit a collider. The capsule is swept as
		// spheres placed along its segment at most radius apart. Colliders the capsule overlaps at
		// the start are hit at distance 0, with the point on their surface nearest the start.
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			if (dir.sqrMagnitude == 0f) return hits.ToArray();
			float length = (point2 - point1).magnitude;
			int steps = radius > 0f ? (int)Math.Ceiling(length / radius) : (length > 0f ? 1 : 0);
			foreach (Collider c in Candidates(layerMask))
			{
				bool found = false;
				RaycastHit best = new RaycastHit();
				for (int i = 0; i <= steps; i++)
				{
					Vector3 origin = steps == 0 ? point1 : Vector3.Lerp(point1, point2, (float)i / steps);
					float distance;
					Vector3 point, normal;
					if (!c.Cast(origin, dir, radius, true, out distance, out point, out normal)) continue;
					if (distance > maxDistance || (found && distance >= best.distance)) continue;
					best = MakeHit(c, distance, point, normal);
					found = true;
				}
				if (found) hits.Add(best);
			}
			return hits.ToArray();
		}

		// One fixed step: bodies move by their velocity and turn by their
		// angular velocity (capped at maxAngularVelocity); then OnCollisionEnter(Collision) goes to
		// both objects of each pair of colliders that starts to overlap, when at least one of the
		// two has a Rigidbody. No gravity.
		internal static void Simulate(float dt)
		{
			bodies.RemoveAll(b => b.destroyed);
			foreach (Rigidbody b in bodies.ToArray())
			{
				if (!b.IsLive) continue;
				Vector3 w = b.angularVelocity;
				if (w.magnitude > b.maxAngularVelocity) b.angularVelocity = w = w.normalized * b.maxAngularVelocity;
				Transform t = b.transform;
				Vector3 v = b.velocity;
				if (v.sqrMagnitude > 0f) t.position = t.position + v * dt;
				float angle = w.magnitude * dt * (float)(180.0 / Math.PI);
				if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, w) * t.rotation;
			}

			List<Collider> live = Candidates(-1);
			Rigidbody[] attached = new Rigidbody[live.Count];
			for (int i = 0; i < live.Count; i++) attached[i] = live[i].attachedRigidbody;
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<KeyValuePair<Collider, Collider>> begun = new List<KeyValuePair<Collider, Collider>>();
			bool[] dynamic = new bool[live.Count];
			for (int i = 0; i < live.Count; i++) dynamic[i] = attached[i] != null;
			for (int i = 0; i < live.Count; i++)
			{
				if (!dynamic[i]) continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (j == i || (dynamic[j] && j < i)) continue;
					Rigidbody a = attached[i], b = attached[j];
					if (a == b) continue;
					if (!Overlap(live[i], live[j])) continue;
					(Collider, Collider) key = live[i].GetInstanceID() < live[j].GetInstanceID() ? (live[i], live[j]) : (live[j], live[i]);
					now.Add(key);
					if (!touching.Contains(key)) begun.Add(new KeyValuePair<Collider, Collider>(live[i], live[j]));
				}
			}
			touching = now;
			foreach (KeyValuePair<Collider, Collider> pair in begun)
			{
				Receiver(pair.Key).SendMessage("OnCollisionEnter", new Collision(pair.Value));
				Receiver(pair.Value).SendMessage("OnCollisionEnter", new Collision(pair.Key));
			}
		}

		// The message goes to the object of the collider's Rigidbody (which may be a parent), or to
		// the collider's own object when it has none.
		static GameObject Receiver(Collider c)
		{
			Rigidbody b = c.attachedRigidbody;
			return b != null ? b.gameObject : c.gameObject;
		}

		static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			BoxCollider ba = a as BoxCollider, bb = b as BoxCollider;
			if (sa != null && sb != null)
			{
				float r = sa.WorldRadius() + sb.WorldRadius();
				return (sa.WorldCenter() - sb.WorldCenter()).sqrMagnitude <= r * r;
			}
			if (sa != null && bb != null) return SphereBox(sa, bb);
			if (ba != null && sb != null) return SphereBox(sb, ba);
			if (ba != null && bb != null)
			{
				Vector3 minA, maxA, minB, maxB;
				ba.WorldBox(out minA, out maxA);
				bb.WorldBox(out minB, out maxB);
				return minA.x <= maxB.x && maxA.x >= minB.x && minA.y <= maxB.y && maxA.y >= minB.y && minA.z <= maxB.z && maxA.z >= minB.z;
			}
			return false;
		}

		static bool SphereBox(SphereCollider s, BoxCollider box)
		{
			Vector3 min, max;
			box.WorldBox(out min, out max);
			Vector3 c = s.WorldCenter();
			Vector3 nearest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			float r = s.WorldRadius();
			return (c - nearest).sqrMagnitude <= r * r;
		}
	}
}
