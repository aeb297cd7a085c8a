// Stand-in for Vectrosity, the line-drawing asset for the Unity engine: a line keeps its name, points and
// width, and nothing is drawn.
using UnityEngine;

public class VectorLine
{
	public string name;
	public Vector3[] points3;
	public float lineWidth;

	public VectorLine(string name, Vector3[] points, float width)
	{
		this.name = name;
		points3 = points;
		lineWidth = width;
	}
}
