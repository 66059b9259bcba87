// Stand-in for Unity's Transform (UnityEngine): hierarchy, local and world placement.
// Written from this project's scripts, not from Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// These are fields here, where Unity has properties, so setting one component in place, as
		/// in localPosition.x = 1f, compiles and changes the transform here, while Unity rejects
		/// it.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				if (parentValue != null)
					parentValue.children.Remove(this);
				parentValue = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				foreach (Transform t in SelfAndDescendants())
					foreach (Component c in t.gameObject.components.ToArray())
						if (c is Behaviour b)
							Host.Refresh(b);
			}
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws List's ArgumentOutOfRangeException here; Unity throws a
			// UnityException instead.
			return children[index];
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentValue == null ? local : parentValue.localToWorldMatrix * local;
			}
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				localRotation = localRotation * turn;
			else
				rotation = turn * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			Vector3 forward = target.position - position;
			if (forward.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(forward, worldUp);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentValue == null ? local : parentValue.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = (parentValue == null ? p : parentValue.InverseTransformPoint(p)) - localPosition;
			local = Quaternion.Inverse(localRotation) * local;
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in children.ToArray())
				foreach (Transform t in child.SelfAndDescendants())
					yield return t;
		}

		// UI objects carry a RectTransform in place of the plain one.
		internal RectTransform BecomeRect()
		{
			RectTransform r = new RectTransform();
			r.owner = owner;
			r.localPosition = localPosition;
			r.localRotation = localRotation;
			r.localScale = localScale;
			r.parentValue = parentValue;
			if (parentValue != null)
				parentValue.children[parentValue.children.IndexOf(this)] = r;
			foreach (Transform child in children)
			{
				child.parentValue = r;
				r.children.Add(child);
			}
			owner.components[0] = r;
			return r;
		}
	}

	public sealed class RectTransform : Transform
	{
		// Size in screen pixels; the UI raycast takes the rectangle of this size centred on the
		// position.
		public Vector2 sizeDelta = new Vector2(100f, 100f);
	}
}
