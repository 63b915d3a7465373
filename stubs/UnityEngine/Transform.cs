// Stand-in for the Unity engine: Transform and RectTransform, a hierarchy of positions, rotations
// about z and scales, as a 2D game uses them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only the world position is kept; localEulerAngles and localScale stay as they were, so the
	/// world rotation and scale change with the new parent. Unity keeps all three.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private Transform m_parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Vector3 localEulerAngles { get; set; } = Vector3.zero;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position, as the engine does.
		/// </summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 world = position;
				Attach(value);
				position = world;
				gameObject.AwakeAll();
			}
		}

		internal void Attach(Transform newParent)
		{
			m_parent?.children.Remove(this);
			m_parent = newParent;
			m_parent?.children.Add(this);
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Vector3 eulerAngles
		{
			// Angles simply add and are not wrapped, so a world z can go past 360. Unity returns
			// eulerAngles in the range 0 to 360.
			get { return m_parent == null ? localEulerAngles : m_parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
		}

		public Quaternion rotation
		{
			get { return new Quaternion(eulerAngles); }
			set { eulerAngles = value.eulerAngles; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void Rotate(Vector3 eulers)
		{
			Vector3 e = localEulerAngles + eulers;
			localEulerAngles = new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f));
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			// Only the z angle is applied; Unity rotates by the full rotation.
			point = localPosition + RotateZ(Vector3.Scale(localScale, point), localEulerAngles.z);
			return m_parent == null ? point : m_parent.TransformPoint(point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (m_parent != null) point = m_parent.InverseTransformPoint(point);
			point = RotateZ(point - localPosition, -localEulerAngles.z);
			return new Vector3(point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
		}

		private static Vector3 RotateZ(Vector3 v, float degrees)
		{
			if (degrees == 0f) return v;
			float r = degrees * Mathf.Deg2Rad, cos = Mathf.Cos(r), sin = Mathf.Sin(r);
			return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}
	}

	/// <summary>
	/// A UI object's transform; anchoredPosition is its local x and y.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			// Anchors and pivot are ignored, so this is plain localPosition. Unity measures
			// anchoredPosition from the anchor reference point.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
