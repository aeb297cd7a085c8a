using UnityEngine;

// One edge of a shape's outline.
public class Line {

	public Vector3 p1;
	public Vector3 p2;
}
