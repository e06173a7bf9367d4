// Stand-in for the game engine: Transform (parent, children, positions) and RectTransform (every object's transform).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// World position: positions add up the parent chain (no rotation or scale).
		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Transform parent => parentT;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentT)
				if (ReferenceEquals(t, other))
					return true;
			return false;
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (!ReferenceEquals(p, null) && (p.destroyed || p.IsChildOf(this)))
			{
				Debug.LogError("SetParent: cannot parent " + name + " to " + p.name);
				return;
			}
			bool was = go.activeInHierarchy;
			Vector3 world = position;
			Attach(p);
			if (worldPositionStays)
				position = world;
			Player.HierarchyChanged(go, was);
		}

		internal void Attach(Transform p)
		{
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = p;
			if (p != null)
				p.children.Add(this);
		}

		// Over a copy of the children, so the loop may destroy or move them.
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}
