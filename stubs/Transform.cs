// Stand-in for the Unity engine: Transform. Position and rotation are in world space; the parent is a link
// only, so children are not moved with it, and there is no scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentLink;
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get => parentLink;
			set
			{
				parentLink?.children.Remove(this);
				parentLink = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);
		public void Translate(Vector3 translation) => position += rotation * translation;

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Quaternion back = rotation.inverse;
				return new Matrix4x4
				{
					column0 = back * new Vector3(1, 0, 0),
					column1 = back * new Vector3(0, 1, 0),
					column2 = back * new Vector3(0, 0, 1),
					column3 = -(back * position)
				};
			}
		}
	}
}
