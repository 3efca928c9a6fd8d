// Stand-in for the Unity engine: the transform hierarchy; the world pose is the parent's composed with the local one, with no scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform mParent;
		private readonly List<Transform> mChildren = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>
		/// Setting it keeps the world pose.
		/// </summary>
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				mParent?.mChildren.Remove(this);
				mParent = value;
				mParent?.mChildren.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition; }
			set { localPosition = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		/// <summary>
		/// A descendant by a path of child names such as "a/b", inactive ones included.
		/// </summary>
		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string childName in path.Split('/'))
			{
				found = found?.mChildren.Find(child => child.name == childName);
			}
			return found;
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToList().GetEnumerator();
		}
	}
}
