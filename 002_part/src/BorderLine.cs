using UnityEngine;

// The outline drawn around a shape, kept so that it can be hidden when the shape is cut.
public class BorderLine {

	public GameObject game_object;
	public VectorLine vl;
}
