// Stand-in for the Unity engine's Transform and RectTransform (no engine can be had here).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 eulerAngles { get; set; }

		public Transform parent
		{
			get => m_parent;
			set => SetParent(value);
		}

		public Transform root => m_parent is null ? this : m_parent.root;

		public Vector3 position
		{
			get => m_parent is null ? localPosition : m_parent.position + localPosition;
			set => localPosition = m_parent is null ? value : value - m_parent.position;
		}

		public int childCount => m_children.Count;

		public Transform GetChild(int _index) => m_children[_index];

		public void SetParent(Transform _parent) => SetParent(_parent, true);

		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			if (m_parent is not null)
			{
				m_parent.m_children.Remove(this);
			}
			else
			{
				Engine.roots.Remove(gameObject);
			}
			m_parent = _parent;
			if (_parent is not null)
			{
				_parent.m_children.Add(this);
			}
			else if (!gameObject.asset)
			{
				Engine.roots.Add(gameObject);
			}
		}

		public void SetAsLastSibling()
		{
			List<Transform> _siblings = m_parent?.m_children;
			if (_siblings != null)
			{
				_siblings.Remove(this);
				_siblings.Add(this);
			}
			else if (Engine.roots.Remove(gameObject))
			{
				Engine.roots.Add(gameObject);
			}
		}

		public void DetachChildren()
		{
			foreach (Transform _child in m_children.ToArray())
			{
				_child.SetParent(null);
			}
		}

		public void Rotate(Vector3 _eulers) => eulerAngles += _eulers;
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; }

		public Vector2 offsetMax
		{
			get => anchoredPosition + sizeDelta * 0.5f;
			set
			{
				Vector2 _offset = value - offsetMax;
				sizeDelta += _offset;
				anchoredPosition += _offset * 0.5f;
			}
		}
	}
}
