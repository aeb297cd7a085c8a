/*
 * Drives the ice scene with swipes and checks the pieces that replace a cut shape: their meshes,
 * borders, physics and the objects tied to them. Piece finds a cut piece by the shape letter in
 * its name and its x position. Falls tells a loose piece by a non-kinematic body together with a
 * FallingObject component. An engine object tests false once destroyed, so Assert.False on an
 * object checks that it was removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's scene is one for the process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The ice scene: ice_a spans (0..2, 0..2) with a static point at (1, 1.5), ice_b spans (4..6, 0..2).
public class IceCutTests
{
	/// <summary>
	/// Pieces of ice_a sit at x 0 and those of ice_b at x 4, the left edges of their shapes. Last
	/// returns the newest match once several cuts share a name.
	/// </summary>
	static GameObject Piece(Main main, string part, float x) => main.slice_object_list.Last(p => p.name.StartsWith("slice_object_" + part) && p.transform.position.x == x);

	static bool Falls(GameObject piece) => !piece.rigidbody.isKinematic && piece.GetComponent("FallingObject");

	[Fact]
	public void SwipeAcrossAShapePutsTwoPiecesInItsPlace()
	{
		Main main = Scenes.Ice();
		GameObject ice_a = main.slice_object_list[0];
		// The swipe at y 1 runs from x -1 to 3. It crosses ice_a (0..2) from edge to edge and
		// misses ice_b (4..6).
		Scenes.Swipe(-1, 1, 3, 1);

		Assert.False(ice_a);
		// ice_b plus the two halves of ice_a.
		Assert.Equal(3, main.slice_object_list.Count);
		GameObject lower = Piece(main, "a", 0), upper = Piece(main, "b", 0);
		Assert.All(main.bisectMeshGeometry(lower.GetComponent<MeshFilter>().mesh).vertices, v => Assert.InRange(v.y, 0, 1));
		Assert.All(main.bisectMeshGeometry(upper.GetComponent<MeshFilter>().mesh).vertices, v => Assert.InRange(v.y, 1, 2));
		Assert.Equal("01", main.cuts_text_a.text);
		Assert.Equal("03", main.cuts_text_b.text);
		Assert.True(GameObject.Find("cuts_text_slash").renderer.enabled);
		Assert.Contains(Assert.Single(AudioSource.played), new[] { "ICEFOLEY_6095_81_3", "ICEFOLEY_6095_82_2" });
		// Either sound can be picked: the random number takes both ends.
		Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, 100).Select(_ => main.globals.getRandomInteger(1, 2)).Distinct().OrderBy(n => n));
		// The upper piece lies over the static point.
		Assert.True(upper.rigidbody.isKinematic);
		Assert.False(upper.GetComponent("FallingObject"));
		Assert.True(Falls(lower));
	}

	[Fact]
	public void SwipeThatStopsInsideAShapeCutsNothing()
	{
		Main main = Scenes.Ice();
		// The swipe ends at (1.5, 1.2), inside ice_a.
		Scenes.Swipe(-1, 1, 1.5f, 1.2f);

		Assert.Equal(new[] { "ice_a", "ice_b" }, main.slice_object_list.Select(p => p.name));
		Assert.Equal(0, main.cuts_count);
		Assert.Empty(AudioSource.played);
	}

	[Fact]
	public void PieceOverAConjunctionPointHangsOnAHinge()
	{
		Main main = Scenes.Ice();
		// The conjunction point lies in the lower half of ice_b, and the longer swipe to x 7 cuts
		// both shapes.
		main.conjunction_points_list.Add(Scenes.Point("conjunction", 5, 0.5f));
		Scenes.Swipe(-1, 1, 7, 1);

		GameObject hanging = Piece(main, "a", 4);
		HingeJoint hinge = hanging.GetComponent<HingeJoint>();
		// The anchor is relative to the piece at x 4: (5 − 4, 0.5 − 0, 0).
		Assert.Equal(new Vector3(1, 0.5f, 0), hinge.anchor);
		Assert.Equal(new Vector3(0, 0, 1), hinge.axis);
		Assert.Equal(150, hanging.rigidbody.mass);
		Assert.Equal(4, hanging.layer);
		Assert.False(hanging.GetComponent("FallingObject"));
		Assert.True(Falls(Piece(main, "b", 4)));
	}

	[Fact]
	public void CuttingAPieceAgainHalvesItsGeometryAndHidesItsBorder()
	{
		Main main = Scenes.Ice();
		Scenes.Swipe(-1, 1, 3, 1);
		GameObject lower = Piece(main, "a", 0), upper = Piece(main, "b", 0);
		// At y 0.5 only the lower piece (y 0..1) is crossed; the upper piece spans y 1..2.
		Scenes.Swipe(-1, 0.5f, 3, 0.5f);

		Assert.False(lower);
		// The removed piece keeps its entry in border_lines, with its width set to 0.
		Assert.Equal(0, main.border_lines.Single(b => b.game_object == lower).vl.lineWidth);
		VectorLine upper_border = main.border_lines.Single(b => b.game_object == upper).vl;
		Assert.Equal(1, upper_border.lineWidth);
		// The outline of the 2 by 1 upper piece, without the edges inside it.
		Assert.Equal(6, Enumerable.Range(0, upper_border.points3.Length / 2).Sum(i => Vector3.Distance(upper_border.points3[2 * i], upper_border.points3[2 * i + 1])), 4);
		// Its three triangles are each crossed and make three, nine in all, doubled in the two new pieces.
		GameObject[] pieces = main.slice_object_list.Skip(2).ToArray();
		Assert.Equal(18, pieces.Sum(p => p.GetComponent<MeshFilter>().mesh.triangles.Length / 3));
		Assert.All(pieces, p => Assert.True(Falls(p)));
		// Second cut, so the count reads 02.
		Assert.Equal("02", main.cuts_text_a.text);
	}

	[Fact]
	public void JetBalloonAndNutUnderAPieceAreTiedToIt()
	{
		Main main = Scenes.Ice();
		// The jet sits in ice_b's lower half. Its zero point starts kinematic and carries a
		// ConstantForce.
		GameObject jet = Scenes.Point("jet", 4.5f, 0.5f);
		Scenes.Point("jet_ray_point", 4.5f, 0.5f).transform.parent = jet.transform;
		GameObject zero = Scenes.Point("jet_zero_point", 4.5f, 0.6f);
		zero.transform.parent = jet.transform;
		zero.AddComponent<Rigidbody>().isKinematic = true;
		zero.AddComponent<ConstantForce>();
		main.jet_list.Add(jet);

		// The connector at (5, 1.5) lies in ice_b's upper half. The rope runs from the balloon's
		// base connector down to it.
		GameObject connector = Scenes.Point("connector_1", 5, 1.5f);
		connector.AddComponent<Rigidbody>().isKinematic = true;
		GameObject balloon = Scenes.Point("baloon_1", 5, 5);
		balloon.AddComponent<Rigidbody>().drag = 2;
		GameObject base_connector = Scenes.Point("baloon_base_connector_1", 5, 4.5f);
		base_connector.transform.parent = balloon.transform;
		base_connector.AddComponent<Rigidbody>();
		Rope rope = new GameObject("rope").AddComponent<Rope>();
		rope.pointA = base_connector;
		rope.pointB = connector;
		main.ropes.Add(rope);
		main.baloon_ice_connector_list.Add(connector);

		// The nut lies in ice_a's lower half and carries a shine child.
		GameObject nut = Scenes.Point("nut", 1, 0.5f);
		nut.AddComponent<Rigidbody>();
		nut.AddComponent<FallingObject>();
		GameObject shine = Scenes.Point("shine", 1, 0.5f);
		shine.transform.parent = nut.transform;
		main.nut_object_list.Add(nut);

		Scenes.Swipe(-1, 1, 7, 1);

		GameObject jet_piece = Piece(main, "a", 4);
		Assert.Equal(jet_piece.transform, jet.transform.parent);
		ConfigurableJoint joint = zero.GetComponent<ConfigurableJoint>();
		Assert.Same(jet_piece.rigidbody, joint.connectedBody);
		Assert.Equal(ConfigurableJointMotion.Free, joint.angularZMotion);
		Assert.Equal(ConfigurableJointMotion.Locked, joint.xMotion);
		Assert.False(zero.rigidbody.isKinematic);
		// 150 × 150 = 22500 upward.
		Assert.Equal(new Vector3(0, 150 * 150, 0), zero.constantForce.force);

		GameObject balloon_piece = Piece(main, "b", 4);
		// The rope is rebuilt as a chain of three joints. The first joins the base connector, each
		// next joint joins the one before, and the piece's hinge holds the last.
		Assert.Equal(3, rope.ropeJoints.Count);
		Assert.Same(connector.rigidbody, rope.ropeJoints[2].GetComponent<CharacterJoint>().connectedBody);
		Assert.Same(base_connector.rigidbody, rope.ropeJoints[0].GetComponent<CharacterJoint>().connectedBody);
		Assert.Same(rope.ropeJoints[0].rigidbody, rope.ropeJoints[1].GetComponent<CharacterJoint>().connectedBody);
		Assert.Same(balloon_piece, rope.pointB);
		Assert.Equal(balloon_piece.transform, connector.transform.parent);
		Assert.Same(rope.ropeJoints[2].rigidbody, balloon_piece.GetComponent<HingeJoint>().connectedBody);
		Assert.Equal(0.0025f, balloon_piece.rigidbody.mass);
		Assert.False(balloon_piece.GetComponent("FallingObject"));
		Assert.Equal(0, balloon.rigidbody.drag);
		GameObject nail = GameObject.Find("rope_nail");
		// The nail takes the connector's x and y, with z at 51.
		Assert.Equal(new Vector3(5, 1.5f, 51), nail.transform.position);
		Assert.True(nail.renderer.enabled);

		// The nut rides on ice_a's lower piece, held kinematic, with FallingObject removed and its
		// shine destroyed.
		Assert.Equal(Piece(main, "a", 0).transform, nut.transform.parent);
		Assert.True(nut.rigidbody.isKinematic);
		Assert.False(nut.GetComponent("FallingObject"));
		Assert.False(shine);
	}
}
