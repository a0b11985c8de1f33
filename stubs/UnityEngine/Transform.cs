// Stand-in for the Unity engine's Transform: position, rotation and scale in a parent chain,
// left-handed with y up and z forward, as the engine keeps them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The parent setter keeps world position and rotation but leaves localScale as it is, so under
	/// a scaled parent the world scale changes; Unity's parent setter also adjusts the local scale
	/// to keep the world scale.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root
		{
			get { return parentTransform ? parentTransform.root : this; }
		}

		Vector3 Scale
		{
			get { return parentTransform ? Vector3.Scale(parentTransform.Scale, localScale) : localScale; }
		}

		public Vector3 position
		{
			get { return parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>
		/// Scales each axis by the product of the chain's local scales, so with a rotated parent
		/// and unequal scale the point can differ from Unity's, which applies the full matrix.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(Scale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = Scale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void LookAt(Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation(worldPosition - position);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void Rotate(float x, float y, float z)
		{
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToList())
			{
				child.parent = null;
			}
		}

		/// <summary>
		/// Finds a descendant by a path of child names, "a/b"; an empty path is this transform.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/').Where(p => p.Length > 0))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}
}
