// Stand-in for UnityEngine (Unity engine): the Transform hierarchy (local/world position, rotation, scale). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds only local position, rotation and scale, a parent link and a child list; world
	/// position and rotation are worked out on each read by walking up the parents, and each world
	/// write is turned back into the parent's local space.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform() { }

		internal Transform Root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (value == parentTransform) return;
				for (Transform t = value; t != null; t = t.parentTransform)
					if (t == this) return;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = LossyScale();
				EngineLoop.ChangeActive(gameObject, () => SetParentRaw(value));
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parentTransform != null ? parentTransform.LossyScale() : Vector3.one;
				localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPointRaw(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPointRaw(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Euler angles in degrees, applied in local space.
		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		// Turns by angle degrees around a local axis.
		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		// Unity 4 form: turns by angle degrees around a world axis through the object's own position.
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		// Unity 4 form: turns by angle degrees around a local axis.
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			Rotate(axis, angle);
		}

		// Points forward at the target, with up as close to worldUp as possible.
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 f = (worldPosition - position).normalized;
			if (f.sqrMagnitude == 0f) return;
			Vector3 r = Cross(worldUp, f);
			if (r.sqrMagnitude < 1e-12f) r = Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.right, f);
			r = r.normalized;
			Vector3 u = Cross(f, r);
			rotation = FromAxes(r, u, f);
		}

		internal Vector3 TransformPointRaw(Vector3 p)
		{
			Vector3 s = localScale;
			Vector3 result = localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + localPosition;
			return parentTransform == null ? result : parentTransform.TransformPointRaw(result);
		}

		internal Vector3 InverseTransformPointRaw(Vector3 world)
		{
			Vector3 p = parentTransform == null ? world : parentTransform.InverseTransformPointRaw(world);
			Vector3 r = Inverse(localRotation) * (p - localPosition);
			Vector3 s = localScale;
			return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
		}

		internal Vector3 LossyScale()
		{
			Vector3 s = localScale;
			if (parentTransform == null) return s;
			Vector3 ps = parentTransform.LossyScale();
			return new Vector3(s.x * ps.x, s.y * ps.y, s.z * ps.z);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0f) return q;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		// Rotation whose x, y, z axes are the given orthonormal vectors.
		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			float x, y, z, w;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				w = 0.25f * s; x = (u.z - f.y) / s; y = (f.x - r.z) / s; z = (r.y - u.x) / s;
			}
			else if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				w = (u.z - f.y) / s; x = 0.25f * s; y = (u.x + r.y) / s; z = (f.x + r.z) / s;
			}
			else if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				w = (f.x - r.z) / s; x = (u.x + r.y) / s; y = 0.25f * s; z = (f.y + u.z) / s;
			}
			else
			{
				float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
				w = (r.y - u.x) / s; x = (f.x + r.z) / s; y = (f.y + u.z) / s; z = 0.25f * s;
			}
			return new Quaternion(x, y, z, w);
		}
	}
}
