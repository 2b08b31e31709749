// Stand-in for the Unity engine: UnityEngine.Transform (parent and children; local and world
// position, rotation and scale composed through the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation;
		internal Vector3 m_LocalScale;

		internal Transform()
		{
			m_LocalPosition = new Vector3(0f, 0f, 0f);
			m_LocalRotation = Quaternion.identity;
			m_LocalScale = new Vector3(1f, 1f, 1f);
		}

		// ---- hierarchy ----

		/// <summary>Setting the parent keeps the world position, rotation and scale (as Unity's parent setter).</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			for (Transform p = parent; p != null; p = p.m_Parent) {
				if (p == this) {
					Debug.LogError("Cannot make a transform the child of itself or of its own descendant.");
					return;
				}
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Engine.ChangeActivity(m_GameObject, delegate {
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = parent;
				if (parent != null) parent.m_Children.Add(this);
			});
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
				m_LocalScale = Divide(ws, ps);
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		/// <summary>A child by name, or a descendant by path "a/b/c" (inactive ones too).</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			string[] parts = name.Split('/');
			for (int p = 0; p < parts.Length && t != null; p++) {
				Transform next = null;
				for (int i = 0; i < t.m_Children.Count; i++) {
					Transform c = t.m_Children[i];
					if (!c.m_Destroyed && c.m_GameObject.name == parts[p]) { next = c; break; }
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void SetAsLastSibling()
		{
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Add(this);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		// ---- local and world pose ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : (m_Parent.rotation * m_LocalRotation); }
			set { m_LocalRotation = m_Parent == null ? value : (Quaternion.Inverse(m_Parent.rotation) * value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return (rotation * new Vector3(0f, 0f, 1f)); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return (rotation * new Vector3(1f, 0f, 0f)); }
		}

		public Vector3 up
		{
			get { return (rotation * new Vector3(0f, 1f, 0f)); }
			set { rotation = Quaternion.FromToRotation(new Vector3(0f, 1f, 0f), value); }
		}

		public Vector3 TransformPoint(Vector3 position) { return TransformPoint(position, null); }

		/// <summary>Carries a point in this transform's local space up through the parents into space's local space (world space when space is null).</summary>
		internal Vector3 TransformPoint(Vector3 position, Transform space)
		{
			for (Transform t = this; t != null && t != space; t = t.m_Parent)
				position = (t.m_LocalPosition + (t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position)));
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			p = (Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition));
			return Divide(p, m_LocalScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return (rotation * direction);
		}

		// ---- moving ----

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation)
		{
			position = (position + TransformDirection(translation));
		}

		/// <summary>Turns by Euler angles in degrees about the object's own axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = (m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle));
		}

		/// <summary>Rotates by angle degrees around an axis given in local space.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			m_LocalRotation = (m_LocalRotation * Quaternion.AngleAxis(angle, axis));
		}

		/// <summary>Rotates by angle degrees around a world axis through a world point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = (point + (q * (position - point)));
			rotation = (q * rotation);
		}

		/// <summary>The old API: rotates by angle radians around an axis given in local space.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			Rotate(axis, angle * (180f / (float)System.Math.PI));
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = (worldPosition - position);
			if (d.x == 0f && d.y == 0f && d.z == 0f) return;
			rotation = Quaternion.LookRotation(d);
		}
	}
}
