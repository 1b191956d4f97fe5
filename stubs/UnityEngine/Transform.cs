// Stand-in for the Unity engine: Transform and RectTransform (the hierarchy, positions, rotations and scales).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

		public Vector3 position {
			get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation {
			get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		/// <summary>The world scale, leaving rotations out.</summary>
		public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent is null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent is null ? p : m_Parent.InverseTransformPoint(p);
			return _divide(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
		}

		static Vector3 _divide(Vector3 v, Vector3 s) =>
			new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

		// ---------- hierarchy

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent { get => m_Parent; set => SetParent(value, true); }

		public Transform root {
			get {
				var t = this;
				while (!(t.m_Parent is null)) t = t.m_Parent;
				return t;
			}
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent)) return;
			for (var p = parent; !(p is null); p = p.m_Parent) {
				if (ReferenceEquals(p, this)) {
					Debug.LogError("Can't set " + name + " as a child of itself or of one of its children.");
					return;
				}
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			var go = m_GameObject;
			bool wasLive = go.IsLive;

			if (m_Parent is null) Engine.roots.Remove(go); else m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (parent is null) Engine.roots.Add(go); else parent.m_Children.Add(this);

			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				m_LocalScale = parent is null ? ws : _divide(ws, parent.lossyScale);
			}
			if (Engine.loading) return;
			bool isLive = go.IsLive;
			if (isLive && !wasLive) Engine.Activate(go);
			else if (wasLive && !isLive) Engine.Deactivate(go);
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		/// <summary>A relative path of child names ("a/b"); inactive children are found too, empty segments skipped.</summary>
		public Transform Find(string name)
		{
			var t = this;
			foreach (var segment in name.Split('/')) {
				if (segment.Length == 0) continue;
				var next = t.m_Children.Find(c => c.m_GameObject.m_Name == segment);
				if (next is null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) => Find(name);

		public void SetSiblingIndex(int index)
		{
			if (m_Parent is null) {
				Engine.roots.Remove(m_GameObject);
				Engine.roots.Insert(Mathf.Clamp(index, 0, Engine.roots.Count), m_GameObject);
			} else {
				var list = m_Parent.m_Children;
				list.Remove(this);
				list.Insert(Mathf.Clamp(index, 0, list.Count), this);
			}
		}

		/// <summary>Walks the children by index, so children leaving during the walk are passed over.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
		}
	}

	/// <summary>A UI object's Transform. anchoredPosition is the local x and y.</summary>
	public sealed class RectTransform : Transform
	{
		internal RectTransform() { }

		/// <summary>
		/// Unity measures this from the anchors and pivot. This stub has neither, so here it is the
		/// plain local x and y.
		/// </summary>
		public Vector2 anchoredPosition {
			get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
			set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
