// Stand-in for the Unity engine (transforms): Transform hierarchy with local/world position, rotation, scale; RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		internal Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		internal Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localRotation * Vector3.Scale(localScale, position) + localPosition;
			return parentT == null ? p : parentT.TransformPoint(p);
		}
		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(localRotation) * ((parentT == null ? position : parentT.InverseTransformPoint(position)) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}
		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void SetParent(Transform parent) => SetParent(parent, true);
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
			go.AwakeTree();
		}

		internal void SetParentRaw(Transform parent)
		{
			parentT?.children.Remove(this);
			parentT = parent;
			parent?.children.Add(this);
		}

		internal Transform ReplaceWith(Transform t)
		{
			t.localPosition = localPosition;
			t.localRotation = localRotation;
			t.localScale = localScale;
			t.parentT = parentT;
			if (parentT != null)
				parentT.children[parentT.children.IndexOf(this)] = t;
			foreach (Transform c in children.ToArray())
				c.SetParentRaw(t);
			go.comps[go.comps.IndexOf(this)] = t;
			destroyed = true;
			return t;
		}
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// anchoredPosition is stored apart from localPosition here, so setting one leaves the
		/// other unchanged. In Unity the two move together.
		/// </summary>
		public Vector2 anchoredPosition { get; set; }
		// Where the rectangle's corners sit in its parent's (0..1); a rectangle stretched over its parent has (0, 0) and (1, 1).
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
	}
}
