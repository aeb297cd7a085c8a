/*
 * Splits each ice object crossed by the last mouse stroke into two meshes, then rebuilds the
 * physics and attachments of every new piece. For each object, splitObjects moves the stroke into
 * the object's local space and runs a first pass over the triangles to check that the stroke
 * crosses the mesh cleanly. A second pass then files or cuts every triangle into one of two vertex
 * lists by which side of the stroke it lies on. Part A is always built; part B is built only when
 * its list got triangles. Each piece gets a doubled mesh, a convex collider, the ice material and
 * border lines, and is frozen or given a dynamic rigidbody depending on static points under it.
 * Jets, balloon connectors and nuts under a piece are reparented to it, and source objects and the
 * shared lists are updated only after every object is processed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Main : MonoBehaviour {

	// Primary function to cut the ice
	public void splitObjects()
	{
		// The stroke comes from old_mouse_line_from_pos and old_mouse_line_to_pos, which must hold
		// the last cut line in world space before this runs. Only from_pos and to_pos decide the
		// cut below.
		Vector3 from_pos 		= old_mouse_line_from_pos;
		Vector3 to_pos 			= old_mouse_line_to_pos;		
		Vector3 additional_pos 	= old_mouse_line_from_pos + (old_mouse_line_to_pos - old_mouse_line_from_pos) / 2 + Vector3.Cross(old_mouse_line_to_pos, old_mouse_line_from_pos) / 5;
		Vector3 base_pos 		= old_mouse_line_from_pos + (old_mouse_line_to_pos - old_mouse_line_from_pos) / 2;
		Vector3 c_substract 	= additional_pos - base_pos;
		Vector3 d_substract 	= base_pos - c_substract;
		
		// New pieces and consumed sources are collected here and applied to slice_object_list only
		// after the loop, so the lists are not changed while objects_in_line is being enumerated.
		List<GameObject> new_parts = new List<GameObject>();
		List<GameObject> destroy_list = new List<GameObject>();
		
		// is_fixed is reused and reset for each piece. parts_created records whether any piece was
		// made, which decides below whether the cut counter advances.
		bool is_fixed 				= false;
		bool parts_created 			= false;
		// Objects that fail the crossing test are skipped and left untouched. Every object that
		// passes is replaced by new pieces and queued in destroy_list.
		foreach(GameObject s in objects_in_line)
		{
			if(s == null)
				continue;
				
			float border_length 	= 0;
			// The component is looked up by string name and cast with as, so the code assumes each
			// object in objects_in_line has a MeshFilter.
			MeshFilter s_mesh 		= s.GetComponent("MeshFilter") as MeshFilter;
			Mesh m 					= s_mesh.mesh;
			
			// Pieces made by an earlier cut are listed in doubled_geometry_object_list after going
			// through doubleMeshGeometry. For these pieces, the mesh used for cutting is the one
			// returned by bisectMeshGeometry, not the stored mesh.
			if(doubled_geometry_object_list.Contains(s))
				m = bisectMeshGeometry(s_mesh.mesh);
			
			// Both stroke ends are moved into the object's local space, so they can be compared
			// directly with m.vertices, which are local coordinates.
			Vector3 a_local 		= s.transform.worldToLocalMatrix.MultiplyPoint3x4(from_pos);		
			Vector3 b_local 		= s.transform.worldToLocalMatrix.MultiplyPoint3x4(to_pos);				
			Vector3 c_local 		= s.transform.worldToLocalMatrix.MultiplyPoint3x4(additional_pos);	
			Vector3 base_pos_local 	= s.transform.worldToLocalMatrix.MultiplyPoint3x4(base_pos);			
			Vector3 c_sub_local 	= s.transform.worldToLocalMatrix.MultiplyPoint3x4(c_substract);		
			Vector3 d_sub_local 	= s.transform.worldToLocalMatrix.MultiplyPoint3x4(d_substract);
			
			if(showTrace)
				print("local mouse: from " + a_local + " to " + b_local);
				
			// First pass: it counts how many triangle edges the stroke segment hits.
			// FindLineIntersection is read as returning Vector3.zero when there is no hit, and
			// every check below relies on that.
			int intersect_count 	= 0;
			for(int i = 0; i < m.triangles.Length;i += 3)
			{				
				Vector3 one 		= m.vertices[m.triangles[i]];
				Vector3 two 		= m.vertices[m.triangles[i + 1]];
				Vector3 three 		= m.vertices[m.triangles[i + 2]];
				
				Vector3 intersect_one 		= FindLineIntersection(a_local,b_local,one,two);			
				if(intersect_one != Vector3.zero)
					intersect_count++;
					
				Vector3 intersect_two 		= FindLineIntersection(a_local,b_local,two,three);
				if(intersect_two != Vector3.zero)
					intersect_count++;
					
				Vector3 intersect_three 	= FindLineIntersection(a_local,b_local,three,one);			
				if(intersect_three != Vector3.zero)
					intersect_count++;
					
				// intersect_count is not reset between triangles, so this tests the running total.
				// The loop stops at the first triangle that leaves the total odd. For example, two
				// triangles crossed fully give totals 2 and then 4 and the loop goes on. A
				// triangle where the stroke ends inside adds only 1 and stops the loop.
				if(intersect_count % 2 == 1)
				{
					intersect_one 			= PrintLineIntersection(a_local,b_local,one, two);
					intersect_two 			= PrintLineIntersection(a_local,b_local,two, three);					
					intersect_three 		= PrintLineIntersection(a_local,b_local,three, one);
					
					if(showTrace)
					{
						print("triangles list " + i + " : a " + one + "b " + two + "c " + three);
						print("Mouse a " + a_local + " Mouse b " + b_local);
						print("IPa " + intersect_one + " IPb " + intersect_two + " IPc " + intersect_three);
					}					
					break;
				}
			}			
			
			// An odd count means the loop above stopped on a triangle the stroke only partly
			// crosses. Zero means the stroke misses every edge. In both cases the object is not
			// cut.
			if(intersect_count % 2 == 1 || intersect_count == 0)
			{
				if(showTrace)
					print(intersect_count + " Intersection points!");
				continue;
			}
			
			// The first set of lists becomes part A, the side holding the mesh's first vertex. The
			// second set becomes part B.
			List<Vector3> new_vertices 	= new List<Vector3>();
			List<Vector2> new_uv 		= new List<Vector2>();
			List<int> new_triangles 	= new List<int>();
			
			List<Vector3> second_vertices 		= new List<Vector3>();
			List<Vector2> second_uv 			= new List<Vector2>();
			List<int> second_triangles			= new List<int>();
			
			// These counters are passed by ref to addTriangle together with their lists.
			// second_vertex_index later decides whether part B is created at all.
			int new_vertex_index 		= 0;
			int second_vertex_index 	= 0;
			// Vertex 0 is the reference point: every triangle or fragment on its side of the
			// stroke goes to part A.
			Vector3 reference_vertex 	= m.vertices[0];		
			intersect_count 			= 0;
			
			List<Vector3> intersection_points = new List<Vector3>();
			// Second pass: each triangle is either copied whole to one side or split along the
			// stroke into three smaller triangles.
			for(int i = 0; i < m.triangles.Length; i += 3)
			{
				Vector3 one 			= m.vertices[m.triangles[i]];
				Vector3 two 			= m.vertices[m.triangles[i + 1]];
				Vector3 three 			= m.vertices[m.triangles[i + 2]];				
				
				if(showTrace)
					print("triangles list: i " + i + " a " + one + "b " + two + "c " + three);				

				Vector3 intersect_one 		= FindLineIntersection(a_local, b_local, one, two);				
				Vector3 intersect_two 		= FindLineIntersection(a_local, b_local, two, three);				
				Vector3 intersect_three 	= FindLineIntersection(a_local, b_local, three, one);
				
				// Each edge hit is credited to both of that edge's end vertices. The vertex
				// credited twice is the one cut off from the other two. For example, hits on edges
				// one-two and three-one give point_a_intersections a value of 2.
				int point_a_intersections 	= 0;
				int point_b_intersections 	= 0;
				int point_c_intersections 	= 0;	
				
				// intersection_points and intersect_count are reset for every triangle, unlike in
				// the first pass.
				intersection_points.Clear();
				intersect_count = 0;
				
				if(intersect_one != Vector3.zero)
				{
					intersection_points.Add(intersect_one);					
					point_a_intersections++;
					point_b_intersections++;
					intersect_count++;
				}				
				if(intersect_two != Vector3.zero)
				{
					intersection_points.Add(intersect_two);					
					point_b_intersections++;
					point_c_intersections++;
					intersect_count++;
				}				
				if(intersect_three != Vector3.zero)
				{
					intersection_points.Add(intersect_three);
					point_c_intersections++;
					point_a_intersections++;
					intersect_count++;
				}
				
				// A triangle with a single edge hit ends the loop. Triangles not yet visited are
				// added to neither list, and the object still goes on to build pieces from what
				// has been collected so far.
				if(intersect_count == 1)
				{	
					if(showTrace)
						print(" only one intersection - skip object");
						
					break;
				}
						
				if(showTrace)
					print("a " + one + "IPa "+ intersect_one + " b " + two + " IPb " + intersect_two + " c " + three +" IPc " + intersect_three);

				if(showTrace)
					print("intersection points count " + intersection_points.Count);
					
				// A triangle the stroke does not touch goes wholly to the side of its first
				// vertex, compared with the reference vertex against the stroke line.
				if(intersection_points.Count == 0)
				{					
					if(OnSameSide(one, reference_vertex, a_local, b_local))
						addTriangle(one, two, three, ref new_vertices, ref new_uv, ref new_triangles, ref new_vertex_index);
					else
						addTriangle(one, two, three, ref second_vertices, ref second_uv, ref second_triangles, ref second_vertex_index);
				}else
				{						
					// The vertices are reordered so that triangle[0] is the vertex alone on its
					// side of the stroke. triangle[1] and triangle[2] are the pair on the other
					// side.
					Vector3[] triangle = new Vector3[]{one, two, three};

					// If b is credited twice, the order becomes b, a, c, with intersection_points
					// holding the hits on edges a-b and b-c. If c is credited twice, the order
					// becomes c, b, a. If neither is, a stays first. When all three edges report
					// hits, b has a count of 2 and this branch wins.
					if(point_b_intersections > 1) // Main point should be point locked in single pair
						triangle = new Vector3[]{two, one, three};
					else if(point_c_intersections > 1)
						triangle = new Vector3[]{three, two, one};
														
					// The side test uses the cut line through the two intersection points. The
					// lone vertex's small triangle goes to one side, and the quad formed by the
					// other two vertices and the two hit points goes to the other side.
					if(OnSameSide(triangle[0], reference_vertex, intersection_points[0], intersection_points[1]))
					{
						// The corner triangle uses the lone vertex and both hit points. The next
						// two triangles fill the quad triangle[1], ip0, ip1, triangle[2] by
						// splitting it along triangle[2]-ip0.
						addTriangle(triangle[0], intersection_points[0], intersection_points[1], ref new_vertices, ref new_uv, ref new_triangles, ref new_vertex_index);						
						addTriangle(triangle[1],intersection_points[0],triangle[2] , ref second_vertices, ref second_uv, ref second_triangles, ref second_vertex_index);
						addTriangle(triangle[2], intersection_points[0], intersection_points[1], ref second_vertices, ref second_uv, ref second_triangles, ref second_vertex_index);
					}else
					{
						// This is the same split with the sides swapped, because the lone vertex
						// lies opposite the reference vertex.
						addTriangle(triangle[0], intersection_points[0], intersection_points[1], ref second_vertices, ref second_uv, ref second_triangles, ref second_vertex_index);						
						addTriangle(triangle[1], intersection_points[0], triangle[2] , ref new_vertices, ref new_uv, ref new_triangles, ref new_vertex_index);
						addTriangle(triangle[2], intersection_points[0], intersection_points[1], ref new_vertices, ref new_uv, ref new_triangles, ref new_vertex_index);
					}
				}
			}	
			
			// The cut mesh m is overwritten with part A's geometry. The source object s is
			// destroyed at the end in any case.
			m.Clear();
			m.vertices  = new_vertices.ToArray();
			m.uv  		= new_uv.ToArray();
			m.triangles = new_triangles.ToArray();			
			
			// Part A copies the source's position and rotation, so its local vertices keep the
			// same world placement.
			GameObject part_a_game_object 			= new GameObject();
			part_a_game_object.name 				= "slice_object_a_" + Time.time;
			part_a_game_object.transform.position 	= s.transform.position;
			part_a_game_object.transform.rotation 	= s.transform.rotation;
			
			MeshFilter part_a_mesh_filter 			= part_a_game_object.AddComponent("MeshFilter") as MeshFilter;
			part_a_mesh_filter.mesh 				= new Mesh();
			part_a_mesh_filter.mesh.vertices 		= new_vertices.ToArray();
			part_a_mesh_filter.mesh.uv 				= new_uv.ToArray();
			part_a_mesh_filter.mesh.triangles 		= new_triangles.ToArray();			
			
			// border_length adds up the outline length of the piece; it is reset before each piece.
			border_length 					= 0;
			List<Vector3> border_list 		= new List<Vector3>();
			List<Line> part_a_border_list 	= new List<Line>();
			
			bool can_cut_material 	= false;			
			bool fall_material 		= true;		
			// new_vertices is read in groups of three as triangles, matching how the code uses the
			// lists built by addTriangle. Edges for which checkForExternalSide returns true become
			// part A's outline.
			for(int i = 0; i < new_vertices.Count; i += 3)
			{
				Vector3 one = new_vertices[i];
				Vector3 two = new_vertices[i + 1];
				Vector3 three = new_vertices[i + 2];
				
				foreach(GameObject conj in conjunction_points_list)
				{
					Vector3 conj_list_pos = conj.transform.position + level_base.transform.position;
					Vector3 part_a_pos = part_a_game_object.transform.position + one;
					Vector3 part_a_pos_b = part_a_game_object.transform.position + two;
					Vector3 part_a_pos_c = part_a_game_object.transform.position + three;
					Vector3 screen_center_point = new Vector3(part_a_pos.x, part_a_pos.y, conj_list_pos.z);
					Vector3 screen_center_point_b = new Vector3(part_a_pos_b.x, part_a_pos_b.y, conj_list_pos.z);
					Vector3 screen_center_point_c = new Vector3(part_a_pos_c.x, part_a_pos_c.y, conj_list_pos.z);
										
					if(PointInTriangle(conj_list_pos, screen_center_point, screen_center_point_b , screen_center_point_c))
					{
						border_list.Add(new Vector3(conj.transform.position.x, conj.transform.position.y, 0));		
						can_cut_material = true;
						break;
					}
				}
				
				if(!can_cut_material)
				{
					foreach(GameObject stat in static_points_list)
					{						
						Vector3 static_list_pos = stat.transform.position + level_base.transform.position;	
						Vector3 part_a_pos = part_a_game_object.transform.position + one;				
						Vector3 part_a_pos_b = part_a_game_object.transform.position + two;				
						Vector3 part_a_pos_c = part_a_game_object.transform.position + three;	
						Vector3 screen_center_point = new Vector3(part_a_pos.x, part_a_pos.y, static_list_pos.z);
						Vector3 screen_center_point_b = new Vector3(part_a_pos_b.x, part_a_pos_b.y, static_list_pos.z);
						Vector3 screen_center_point_c = new Vector3(part_a_pos_c.x, part_a_pos_c.y, static_list_pos.z);
						
						if(PointInTriangle(static_list_pos, screen_center_point, screen_center_point_b , screen_center_point_c))
						{						
							fall_material 		= false;
							break;
						}	
					}
				}
				
				// Each test passes a fresh array copy of all part A vertices along with one edge.
				// Edges that pass are stored as Line entries and drawn later by renderShapeBorder.
				if(checkForExternalSide(new_vertices.ToArray(), one, two))
				{
					Line border_line_1 = new Line();
						 border_line_1.p1 = one;
						 border_line_1.p2 = two;
					part_a_border_list.Add(border_line_1);
					border_length += Vector3.Distance(border_line_1.p1, border_line_1.p2);
				}
				
				if(checkForExternalSide(new_vertices.ToArray(), two, three))
				{
					Line border_line_2 = new Line();
						 border_line_2.p1 = two;
						 border_line_2.p2 = three;
					part_a_border_list.Add(border_line_2);						
					border_length += Vector3.Distance(border_line_2.p1, border_line_2.p2);
				}
				
				if(checkForExternalSide(new_vertices.ToArray(), three, one))
				{
					Line border_line_3 = new Line();
						 border_line_3.p1 = three;
						 border_line_3.p2 = one;
					part_a_border_list.Add(border_line_3);						
					border_length += Vector3.Distance(border_line_3.p1, border_line_3.p2);
				}
			}			
			
			// The outline is gathered from the single-layer vertices before doubleMeshGeometry
			// replaces the mesh.
			part_a_mesh_filter.mesh = doubleMeshGeometry(part_a_mesh_filter.mesh);
			
			// Registering the piece here makes a later cut of it take the bisectMeshGeometry path.
			doubled_geometry_object_list.Add(part_a_game_object);
			
			// The collider is convex, as Unity requires for a mesh collider on a non-kinematic
			// rigidbody. It inherits the source's physics material, so s needs a collider.
			MeshCollider part_a_mesh_collider 	= part_a_game_object.AddComponent("MeshCollider") as MeshCollider;
			part_a_mesh_collider.material 		= s.collider.material;
			part_a_mesh_collider.convex 		= true;
			
			MeshRenderer active_object_renderer = part_a_game_object.AddComponent("MeshRenderer") as MeshRenderer;
			active_object_renderer.material 	= material_ice;			
			
			// This draws the outline edges collected above onto part A with the "ice_border_line"
			// style.
			renderShapeBorder(1, part_a_border_list, ref part_a_game_object,"ice_border_line");
			
			new_parts.Add(part_a_game_object);
			
			// A piece can only become fixed if the source was not under gravity, meaning it had no
			// rigidbody or had gravity turned off. A falling piece's parts always stay dynamic.
			is_fixed = false;
			if(s.rigidbody == null || s.rigidbody.useGravity == false)
			{
				foreach(GameObject stat in static_points_list)
				{		
					// Each probe ray starts at z 54 at a static point's x and y and runs 200 units
					// along -z. If it hits this piece's collider, the piece is fixed. The break
					// only leaves the hit loop, but is_fixed stays true.
					Ray r = new Ray(new Vector3(stat.transform.position.x, stat.transform.position.y, 54), new Vector3(0, 0, -1));
					RaycastHit[] h = Physics.RaycastAll(r, 200f);
					
					foreach(RaycastHit hit in h)
					{
						if(hit.collider.gameObject.Equals(part_a_game_object))
						{
							is_fixed = true;
							break;
						}
					}
				}
			}
			
			if(!is_fixed)
			{
				// The piece can only move in the XY plane and turn about Z.
				Rigidbody r  		= part_a_game_object.AddComponent("Rigidbody") as Rigidbody;
				r.constraints  		= RigidbodyConstraints.FreezePositionZ;
				r.constraints 		|= RigidbodyConstraints.FreezeRotationX;
				r.constraints 		|= RigidbodyConstraints.FreezeRotationY;
				
				// A piece cut from a moving object keeps the source's linear and angular velocity.
				if(s.rigidbody != null)
				{
					r.velocity 			= s.rigidbody.velocity;	
					r.angularVelocity 	= s.rigidbody.angularVelocity;
				}	
				
				part_a_game_object.AddComponent("FallingObject");
				r.collisionDetectionMode 	= CollisionDetectionMode.Discrete;
				
				// A hinge is added for every conjunction point whose probe ray hits this piece, so
				// the piece can swing about that point.
				foreach(GameObject conj in conjunction_points_list)
				{					
					Ray r1 = new Ray(new Vector3(conj.transform.position.x, conj.transform.position.y, 54), new Vector3(0, 0, -1));
					
					RaycastHit[] h = Physics.RaycastAll(r1, 200f);
					foreach(RaycastHit hit in h)
					{					
						if(hit.collider.gameObject.Equals(part_a_game_object))
						{							
							HingeJoint h1 		= part_a_game_object.AddComponent("HingeJoint") as HingeJoint;
							// The hinge has no connectedBody, which in Unity pins it to a fixed
							// point in world space. The world hit point, flattened to z 0, is
							// converted to piece-local coordinates for the anchor.
							h1.anchor 			= part_a_game_object.transform.worldToLocalMatrix.MultiplyPoint3x4(new Vector3(hit.point.x, hit.point.y, 0));
							h1.axis 			= new Vector3(0,0,1);
							
							// A hinged piece is made heavy, moved to layer 4, and loses its
							// FallingObject component.
							part_a_game_object.rigidbody.mass 	= 150;							
							part_a_game_object.layer 			= 4;	
							Destroy(part_a_game_object.GetComponent("FallingObject"));
						}
					}
				}
			}else
			{					
				Rigidbody rr  				= part_a_game_object.AddComponent("Rigidbody") as Rigidbody;
				rr.constraints  			= RigidbodyConstraints.FreezePositionZ;
				rr.constraints 				|= RigidbodyConstraints.FreezeRotationX;
				rr.constraints 				|= RigidbodyConstraints.FreezeRotationY;
				rr.collisionDetectionMode 	= CollisionDetectionMode.Discrete;
				rr.isKinematic 				= true;
				rr.useGravity				= false;
			}
			
			// Each jet is matched to this piece through its child named "jet_ray_point", which is
			// probed the same way as the static points.
			foreach(GameObject jet in jet_list)	
			{	
				if(jet != null)
				{	
					GameObject gjet 					= null;
					GameObject gzero 					= null;
					
					// GetComponentsInChildren includes the jet's own Transform. If several
					// children share a name, the last one found is kept.
					Component[] jet_components 			= jet.GetComponentsInChildren(typeof(Transform));					
					foreach(Transform t  in jet_components)
					{
						if(t.name.Equals("jet_ray_point"))
							gjet 						= t.gameObject;
						if(t.name.Equals("jet_zero_point"))
							gzero 						= t.gameObject;						
					}
					
					if(gjet != null && gzero != null)
					{	
						// Jets without both marker children are skipped.
						Ray r 		= new Ray(new Vector3(gjet.transform.position.x, gjet.transform.position.y, 54 ), new Vector3(0, 0, -1));	
						RaycastHit[] h 	= Physics.RaycastAll(r, 200f);	
						foreach(RaycastHit hit in h)
						{					
							if(hit.collider.gameObject.Equals(part_a_game_object))
							{								
								// The jet is moved to object_depth and parented to the piece, so
								// it follows the piece from then on.
								jet.transform.position 				= new Vector3(jet.transform.position.x, jet.transform.position.y, object_depth);
								jet.transform.parent 				= part_a_game_object.transform;

								if(part_a_game_object.rigidbody != null)
								{
									// An existing ConfigurableJoint on the zero point is reused,
									// so cutting again does not stack joints.
									ConfigurableJoint jet_joint = gzero.GetComponent("ConfigurableJoint") == null ? 
									gzero.gameObject.AddComponent("ConfigurableJoint") as ConfigurableJoint : gzero.gameObject.GetComponent("ConfigurableJoint") as ConfigurableJoint;
									jet_joint.anchor 					= gzero.gameObject.transform.worldToLocalMatrix.MultiplyPoint3x4(new Vector3(hit.point.x, hit.point.y, 0));
									// All linear motion and X/Y rotation are locked, leaving only
									// rotation about Z. The zero point is therefore pinned to the
									// piece at the hit point but can turn.
									jet_joint.zMotion 					= jet_joint.yMotion = jet_joint.xMotion = ConfigurableJointMotion.Locked;
									jet_joint.angularYMotion 			= jet_joint.angularXMotion = ConfigurableJointMotion.Locked;
									jet_joint.angularZMotion 			= ConfigurableJointMotion.Free;
									jet_joint.connectedBody 			= part_a_game_object.rigidbody;	
									part_a_game_object.rigidbody.mass 	= 150;
									
									// The zero point is made near-massless and given a constant
									// upward force of mass times 150. With the mass of 150 set
									// just above, that is 22500 on y, which pushes the joined
									// piece.
									gzero.gameObject.rigidbody.isKinematic  = false;
									gzero.gameObject.rigidbody.mass 		= 0.0001f;
									gzero.gameObject.constantForce.force	= new Vector3(0, (part_a_game_object.rigidbody.mass * 150f), 0);
									
									// The same plane constraints are written again, replacing any
									// constraint flags set before this point.
									part_a_game_object.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
									part_a_game_object.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX;
									part_a_game_object.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationY;
								}else
									gzero.gameObject.rigidbody.isKinematic  = true;
							}							
						}			
					}					
				}		
			}
			
			// Every live connector gets the plane constraints, whether or not it lies under this
			// piece.
			foreach(GameObject conn in baloon_ice_connector_list) // Check for baloon connector
			{
				if(conn != null)
				{
					conn.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
					conn.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX;
					conn.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationY;	
					
					Ray r = new Ray(new Vector3(conn.transform.position.x, conn.transform.position.y, 54), new Vector3(0, 0, -1));
					RaycastHit[] h = Physics.RaycastAll(r, 200f);
					foreach(RaycastHit hit in h)
					{
						if(hit.collider.gameObject.Equals(part_a_game_object))
						{							
							// The balloon is found by the last character of the connector's name.
							// For example, a connector whose name ends in "3" pairs with
							// "baloon_3" and, below, "baloon_base_connector_3".
							GameObject baloon = GameObject.Find("baloon_" + conn.name.Substring(conn.name.Length - 1));
							if(baloon != null)
							{
								// On a fixed piece, the connector just becomes a child of the
								// static piece and no rope joints are changed.
								if(is_fixed)
								{
									part_a_game_object.rigidbody.isKinematic 	= true;
									part_a_game_object.rigidbody.useGravity 	= false;
									conn.transform.parent 						= part_a_game_object.transform;
								}else
								{										
									// This light mass is replaced below when a matching rope is
									// found.
									part_a_game_object.rigidbody.mass 			= 0.025f;
									Component[] baloon_componentes 				= baloon.GetComponentsInChildren(typeof(Transform));	
									
									foreach(Transform t in baloon_componentes)
									{
										if(t.gameObject.name.Equals("baloon_base_connector_" + conn.name.Substring(conn.name.Length - 1)))
										{
											Rope baloon_rope 			= null;
											// The rope is the one whose pointA is the balloon's
											// base connector. The loop does not stop at a match,
											// so each matching rope is rewired to this piece.
											foreach(Rope ropes_iteration in ropes)
											{
												if(ropes_iteration.pointA.Equals(t.gameObject))
												{
													baloon_rope 			= ropes_iteration;
													// The last rope segment's CharacterJoint is
													// reattached to the connector, and pointB is set to
													// the new piece, so the rope now holds the piece
													// instead of the destroyed source.
													baloon_rope.ropeJoints[baloon_rope.ropeJoints.Count - 1].GetComponent<CharacterJoint>().connectedBody = conn.rigidbody;
													
													conn.transform.parent 	= part_a_game_object.transform;
													// The piece's mass is scaled by gravity_factor. For
													// example, a gravity_factor of 0.5 gives 0.005.
													part_a_game_object.rigidbody.mass 
															= 0.0025f / gravity_factor;
													part_a_game_object.rigidbody.isKinematic 	= false;
													part_a_game_object.rigidbody.useGravity 	= true;
													
													if(part_a_game_object.GetComponent("FallingObject") != null)
														Destroy(part_a_game_object.GetComponent("FallingObject"));
													
													conn.rigidbody.isKinematic 	= false;													
													baloon_rope.pointB 			= part_a_game_object;													
													baloon.rigidbody.drag		= 0;
													
													// The "rope_nail" marker that GameObject.Find
													// returns is destroyed and a fresh one is created at
													// the connector, at z 51, as a child of the piece.
													if(GameObject.Find("rope_nail") != null)
														Destroy(GameObject.Find("rope_nail"));
													
													GameObject nail_ball 		= Instantiate(rope_nail_base) as GameObject;
													nail_ball.name 				= "rope_nail";
													nail_ball.renderer.enabled 	= true;
													nail_ball.transform.position= new Vector3(conn.transform.position.x, conn.transform.position.y, 51);
													nail_ball.transform.parent 	= part_a_game_object.transform;

													// This hinge joins the piece to the last rope
													// segment's rigidbody at the hit point, turning
													// about Z, so the piece hangs from the rope.
													HingeJoint fjoint 				= part_a_game_object.AddComponent("HingeJoint") as HingeJoint;		
													fjoint.connectedBody 			= baloon_rope.ropeJoints[baloon_rope.ropeJoints.Count - 1].rigidbody;
													fjoint.anchor 					= part_a_game_object.transform.worldToLocalMatrix.MultiplyPoint3x4(new Vector3(hit.point.x, hit.point.y, 0));
													fjoint.axis 					= new Vector3(0,0,1);
												}
											}
										}
									}
								}
							}
							// Only the first hit matching this piece is handled for each
							// connector.
							break;
						}						
					}
				}
			}
			
			// Nuts whose probe ray hits the piece are attached to it and stop falling on their
			// own.
			foreach(GameObject nut in nut_object_list)
			{
				if(nut != null)
				{
					Ray r = new Ray(new Vector3(nut.transform.position.x, nut.transform.position.y, 54), new Vector3(0, 0, -1));
					RaycastHit[] h = Physics.RaycastAll(r, 200f);
					
					foreach(RaycastHit hit in h)
					{
						if(hit.collider.gameObject.Equals(part_a_game_object))
						{
							nut.transform.parent = part_a_game_object.transform;
							// Being kinematic and parented, the nut moves only with the piece.
							nut.rigidbody.isKinematic = true;
							
							if(nut.GetComponent("FallingObject"))
								Destroy(nut.GetComponent("FallingObject"));
							
							// Every Transform in the nut's hierarchy, the nut's own included,
							// whose name is not exactly "nut" has its GameObject destroyed.
							Component[] nut_components 		= nut.GetComponentsInChildren(typeof(Transform));					
							foreach(Transform t  in nut_components)
							{
								if(!t.name.Equals("nut"))
									Destroy(t.gameObject);
							}							
							break;
						}
					}
				}
			}
			
			fall_material = true;
			// Part B is built only when addTriangle received at least one triangle for the second
			// lists. When the stroke leaves everything on the reference side, the source is
			// replaced by part A alone.
			if(second_vertex_index > 0)
			{				
				// Part B is set up with the same steps as part A: mesh, outline, doubled geometry,
				// collider, renderer, then physics and attachments.
				GameObject part_b_game_object 			= new GameObject();
				part_b_game_object.name 				= "slice_object_b_" + Time.time;
				part_b_game_object.transform.position 	= s.transform.position;
				part_b_game_object.transform.rotation 	= s.transform.rotation;
				
				MeshFilter part_b_mesh_filter 			= part_b_game_object.AddComponent("MeshFilter") as MeshFilter;
				part_b_mesh_filter.mesh 				= new Mesh();
				part_b_mesh_filter.mesh.vertices 		= second_vertices.ToArray();
				part_b_mesh_filter.mesh.uv 				= second_uv.ToArray();
				part_b_mesh_filter.mesh.triangles 		= second_triangles.ToArray();	
				
				
				border_length 		= 0;
				border_list 		= new List<Vector3>();				
				List<Line> second_mesh_border_lines 	= new List<Line>();
				
				
				can_cut_material 	= false;				
				for(int i = 0; i < second_vertices.Count; i += 3)
				{
					Vector3 one 		= second_vertices[i];
					Vector3 two 		= second_vertices[i + 1];
					Vector3 three 		= second_vertices[i + 2];
					
					foreach(GameObject conj in conjunction_points_list)
					{
						Vector3 conj_list_pos 		= conj.transform.position + level_base.transform.position;
						Vector3 part_b_position 	= part_b_game_object.transform.position + one;
						Vector3 part_b_position_b 	= part_b_game_object.transform.position + two;
						Vector3 part_b_position_c 	= part_b_game_object.transform.position + three;	
						Vector3 screen_center_point = new Vector3(part_b_position.x, 	part_b_position.y, conj_list_pos.z);
						Vector3 screen_center_point_b = new Vector3(part_b_position_b.x, part_b_position_b.y, conj_list_pos.z);
						Vector3 screen_center_point_c = new Vector3(part_b_position_c.x, part_b_position_c.y, conj_list_pos.z);
						if(PointInTriangle(conj_list_pos, screen_center_point, screen_center_point_b ,screen_center_point_c))
						{
							border_list.Add(new Vector3(conj.transform.position.x, conj.transform.position.y, 0));
							can_cut_material = true;
							break;
						}
					}
					if(!can_cut_material)
					{
						foreach(GameObject stat in static_points_list)
						{							
							Vector3 static_list_pos = stat.transform.position + level_base.transform.position;
							Vector3 part_b_pos 		= part_b_game_object.transform.position + one;
							Vector3 part_b_pos_b 	= part_b_game_object.transform.position + two;
							Vector3 part_b_pos_c 	= part_b_game_object.transform.position + three;														
							Vector3 screen_center_point = new Vector3(part_b_pos.x, 	part_b_pos.y, static_list_pos.z);
							Vector3 screen_center_point_b = new Vector3(part_b_pos_b.x, part_b_pos_b.y, static_list_pos.z);
							Vector3 screen_center_point_c = new Vector3(part_b_pos_c.x, part_b_pos_c.y, static_list_pos.z);							
							if(PointInTriangle(static_list_pos, screen_center_point, screen_center_point_b ,screen_center_point_c))
							{
								fall_material = false;
								break;
							}	
						}
					}
					
					// The outline of part B is gathered from second_vertices, read in groups of
					// three.
					if(checkForExternalSide(second_vertices.ToArray(), one, two))
					{
						Line border_line_1 = new Line();
							 border_line_1.p1 = one;
							 border_line_1.p2 = two;							   
						second_mesh_border_lines.Add(border_line_1);
						border_length += Vector3.Distance(border_line_1.p1, border_line_1.p2);
					}
					
					if(checkForExternalSide(second_vertices.ToArray(), two, three))
					{
						Line border_line_2 = new Line();
							 border_line_2.p1 = two;
							 border_line_2.p2 = three;						   
						second_mesh_border_lines.Add(border_line_2);						
						border_length += Vector3.Distance(border_line_2.p1, border_line_2.p2);
					}
					
					if(checkForExternalSide(second_vertices.ToArray(), three, one))
					{						
						Line border_line_3 = new Line();
							 border_line_3.p1 = three;
							 border_line_3.p2 = one;							   
						second_mesh_border_lines.Add(border_line_3);
						border_length += Vector3.Distance(border_line_3.p1, border_line_3.p2);
					}
				}
				
				// Part B is registered after doubling, so later cuts of it take the
				// bisectMeshGeometry path.
				part_b_mesh_filter.mesh 	= doubleMeshGeometry(part_b_mesh_filter.mesh);
				doubled_geometry_object_list.Add(part_b_game_object);
				
				MeshCollider part_b_mesh_collider 	= part_b_game_object.AddComponent("MeshCollider") as MeshCollider;
				part_b_mesh_collider.material 		= s.collider.material;
				part_b_mesh_collider.convex 		= true;
				
				active_object_renderer 				= part_b_game_object.AddComponent("MeshRenderer") as MeshRenderer;
				active_object_renderer.material 	= material_ice;				
				
				renderShapeBorder(1, second_mesh_border_lines, ref part_b_game_object, "ice_border_line");
				new_parts.Add(part_b_game_object);

				// is_fixed is recomputed for part B against the same static points, so the two
				// parts can end up with different physics.
				is_fixed 							= false;
				if(s.rigidbody == null || s.rigidbody.useGravity == false)
				{
					foreach(GameObject stat in static_points_list)
					{		
						Ray r = new Ray(new Vector3(stat.transform.position.x, stat.transform.position.y, 54), new Vector3(0, 0, -1));
						RaycastHit[] h = Physics.RaycastAll(r, 200f);
						
						foreach(RaycastHit hit in h)
						{
							if(hit.collider.gameObject.Equals(part_b_game_object))
							{
								is_fixed = true;
								break;
							}
						}
					}
				}
				
				// An unfixed part B gets the same dynamic rigidbody, inherited velocity,
				// FallingObject component and conjunction hinges as part A.
				if(!is_fixed)
				{
					Rigidbody r  		= part_b_game_object.AddComponent("Rigidbody") as Rigidbody;
					r.constraints  		= RigidbodyConstraints.FreezePositionZ;
					r.constraints 		|= RigidbodyConstraints.FreezeRotationX;
					r.constraints 		|= RigidbodyConstraints.FreezeRotationY;
					
					if(s.rigidbody != null)
					{
						r.velocity 			= s.rigidbody.velocity;	
						r.angularVelocity 	= s.rigidbody.angularVelocity;
					}
					part_b_game_object.AddComponent("FallingObject");
					r.collisionDetectionMode = CollisionDetectionMode.Discrete;
					
					foreach(GameObject conj in conjunction_points_list)
					{					
						Ray r1 = new Ray(new Vector3(conj.transform.position.x, conj.transform.position.y, 54), new Vector3(0, 0, -1));						
						RaycastHit[] h = Physics.RaycastAll(r1, 200f);
						
						foreach(RaycastHit hit in h)
						{
							if(hit.collider.gameObject.Equals(part_b_game_object))
							{								
								HingeJoint h1 		= part_b_game_object.AddComponent("HingeJoint") as HingeJoint;
								h1.anchor 			= part_b_game_object.transform.worldToLocalMatrix.MultiplyPoint3x4(new Vector3(hit.point.x, hit.point.y, 0));
								h1.axis 			= new Vector3(0,0,1);
								part_b_game_object.rigidbody.mass 	= 150;
								part_b_game_object.layer 			= 4;
								Destroy(part_b_game_object.GetComponent("FallingObject"));
							}
						}
					}
				}else
				{					
					Rigidbody rr  				= part_b_game_object.AddComponent("Rigidbody") as Rigidbody;
					rr.constraints  			= RigidbodyConstraints.FreezePositionZ;
					rr.constraints 				|= RigidbodyConstraints.FreezeRotationX;
					rr.constraints 				|= RigidbodyConstraints.FreezeRotationY;
					rr.collisionDetectionMode 	= CollisionDetectionMode.Discrete;
					rr.isKinematic 				= true;
					rr.useGravity				= false;
				}
				// Jets already reparented to part A are probed again here. If a jet's ray also
				// hits part B, it is moved to part B and its joint is reused and reconnected.
				foreach(GameObject jet in jet_list)	
				{	
					if(jet != null)
					{	
						GameObject gjet = null;
						GameObject gzero = null;
						Component[] jet_components = jet.GetComponentsInChildren(typeof(Transform));					
						foreach(Transform t  in jet_components)
						{
							if(t.name.Equals("jet_ray_point"))
								gjet = t.gameObject;
							if(t.name.Equals("jet_zero_point"))
								gzero = t.gameObject;						
						}
						if(gjet != null && gzero != null)
						{	
							Ray r = new Ray(new Vector3(gjet.transform.position.x, gjet.transform.position.y, 54 ), new Vector3(0, 0, -1));	
							RaycastHit[] h = Physics.RaycastAll(r, 200f);	
							foreach(RaycastHit hit in h)
							{					
								if(hit.collider.gameObject.Equals(part_b_game_object))
								{								
									jet.transform.position = new Vector3(jet.transform.position.x, jet.transform.position.y, object_depth);
									jet.transform.parent = part_b_game_object.transform;
									if(part_b_game_object.rigidbody != null)
									{
										ConfigurableJoint jet_joint 		= gzero.GetComponent("ConfigurableJoint") == null ? 
										gzero.gameObject.AddComponent("ConfigurableJoint") as ConfigurableJoint : gzero.gameObject.GetComponent("ConfigurableJoint") as ConfigurableJoint;
										jet_joint.anchor 					= gzero.gameObject.transform.worldToLocalMatrix.MultiplyPoint3x4(new Vector3(hit.point.x, hit.point.y, 0));
										jet_joint.zMotion = jet_joint.yMotion = jet_joint.xMotion = ConfigurableJointMotion.Locked;
										jet_joint.angularYMotion = jet_joint.angularXMotion = ConfigurableJointMotion.Locked;
										jet_joint.angularZMotion = ConfigurableJointMotion.Free;
										jet_joint.connectedBody = part_b_game_object.rigidbody;
										part_b_game_object.rigidbody.mass = 150;
										gzero.gameObject.rigidbody.isKinematic = false;
										gzero.gameObject.rigidbody.mass = 0.0001f;
										gzero.gameObject.constantForce.force	= new Vector3(0, (part_b_game_object.rigidbody.mass * 150f), 0);
										part_b_game_object.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
										part_b_game_object.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX;
										part_b_game_object.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationY;
									}else
										gzero.gameObject.rigidbody.isKinematic = true;
								}							
							}			
						}					
					}		
				}
				// This is the same balloon handling as for part A, and it also rewrites part B's
				// plane constraints after adding the hinge.
				foreach(GameObject conn in baloon_ice_connector_list) // Check for baloon connector
				{
					if(conn != null)
					{
						conn.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
						conn.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX;
						conn.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationY;	
							
						Ray r = new Ray(new Vector3(conn.transform.position.x, conn.transform.position.y, 54), new Vector3(0, 0, -1));
						RaycastHit[] h = Physics.RaycastAll(r, 200f);
						
						foreach(RaycastHit hit in h)
						{
							if(hit.collider.gameObject.Equals(part_b_game_object))
							{							
								GameObject baloon = GameObject.Find("baloon_" + conn.name.Substring(conn.name.Length - 1));
								if(baloon != null)
								{
									if(is_fixed)
									{
										part_b_game_object.rigidbody.isKinematic 	= true;
										part_b_game_object.rigidbody.useGravity		= false;
										conn.transform.parent = part_b_game_object.transform;
									}else
									{										
										part_b_game_object.rigidbody.mass			= 0.025f;
										
										Component[] baloon_componentes 				= baloon.GetComponentsInChildren(typeof(Transform));	
										foreach(Transform t in baloon_componentes)
										{
											if(t.gameObject.name.Equals("baloon_base_connector_" + conn.name.Substring(conn.name.Length - 1)))
											{
												Rope baloon_rope 					= null;
												foreach(Rope ropes_iteration in ropes)
												{
													if(ropes_iteration.pointA.Equals(t.gameObject))
													{
														baloon_rope = ropes_iteration;
														baloon_rope.ropeJoints[baloon_rope.ropeJoints.Count - 1].GetComponent<CharacterJoint>().connectedBody = conn.rigidbody;
														
														conn.transform.parent 				= part_b_game_object.transform;
														part_b_game_object.rigidbody.mass 	= 0.0025f / gravity_factor;
														part_b_game_object.rigidbody.isKinematic 			= false;
														part_b_game_object.rigidbody.useGravity 			= true;
														if(part_b_game_object.GetComponent("FallingObject") != null)
															Destroy(part_b_game_object.GetComponent("FallingObject"));
														conn.rigidbody.isKinematic 			= false;
														baloon_rope.pointB 					= part_b_game_object;
														
														if(GameObject.Find("rope_nail") != null)
															Destroy(GameObject.Find("rope_nail"));
														
														GameObject nail_ball 				= Instantiate(rope_nail_base) as GameObject;
														nail_ball.name 						= "rope_nail";
														nail_ball.renderer.enabled 			= true;
														nail_ball.transform.position 		= new Vector3(conn.transform.position.x, conn.transform.position.y, 51);
														nail_ball.transform.parent 			= part_b_game_object.transform;
														baloon.rigidbody.drag				= 0;
														
														HingeJoint fjoint 					= part_b_game_object.AddComponent("HingeJoint") as HingeJoint;		
														fjoint.connectedBody 				= baloon_rope.ropeJoints[baloon_rope.ropeJoints.Count - 1].rigidbody;
														fjoint.anchor 						= part_b_game_object.transform.worldToLocalMatrix.MultiplyPoint3x4(new Vector3(hit.point.x, hit.point.y, 0));
														fjoint.axis 						= new Vector3(0,0,1);
														
														part_b_game_object.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
														part_b_game_object.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX;
														part_b_game_object.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationY;
													}
												}
											}
										}
									}
								}
								break;
							}						
						}
					}
				}
				// Nuts under part B are attached to it as they would be to part A.
				foreach(GameObject nut in nut_object_list)
				{
					if(nut != null)
					{
						Ray r = new Ray(new Vector3(nut.transform.position.x, nut.transform.position.y, 54), new Vector3(0, 0, -1));
						RaycastHit[] h = Physics.RaycastAll(r, 200f);
						
						foreach(RaycastHit hit in h)
						{
							if(hit.collider.gameObject.Equals(part_b_game_object))
							{
								nut.transform.parent = part_b_game_object.transform;
								nut.rigidbody.isKinematic = true;
								if(nut.GetComponent("FallingObject"))
									Destroy(nut.GetComponent("FallingObject"));
								
								Component[] nut_components 			= nut.GetComponentsInChildren(typeof(Transform));					
								foreach(Transform t  in nut_components)
								{
									if(!t.name.Equals("nut"))
										Destroy(t.gameObject);
								}								
								break;
							}
						}
					}
				}
			}
			// s is queued for destruction whether or not part B was built, including objects whose
			// second pass ended early.
			destroy_list.Add(s);
			
			// The source's border lines are hidden by setting their width to 0. Their entries stay
			// in border_lines.
			for(int b = 0; b < border_lines.Count; b++)
			{
				if(border_lines[b].game_object.Equals(s))
					border_lines[b].vl.lineWidth = 0;
			}	
			
			// One of two ice sounds plays, chosen by whether getRandomInteger(1, 2) returns 1.
			globals.PlaySound(globals.getRandomInteger(1, 2) == 1 ? "ICEFOLEY_6095_81_3" : "ICEFOLEY_6095_82_2");
		}
		
		// Each source leaves doubled_geometry_object_list and slice_object_list as it is
		// destroyed, so neither list keeps a reference to it.
		foreach(GameObject destroy in destroy_list)
		{
			if(doubled_geometry_object_list.Contains(destroy))
				doubled_geometry_object_list.Remove(destroy);
			
			Destroy(destroy);
			slice_object_list.Remove(destroy);
		}		
		
		// Every new piece becomes cuttable by later strokes.
		foreach(GameObject p in new_parts)
		{
			slice_object_list.Add(p);
			parts_created = true;
		}
		
		// The counter goes up once per call that made any pieces, however many objects were split.
		if(parts_created)
		{
			cuts_count++;			
			// Both counters are zero-padded to two digits. For example, 7 shows as "07" and 12 as
			// "12".
			cuts_text_a.text = cuts_count < 10 ? "0" + cuts_count.ToString() : cuts_count.ToString();
			cuts_text_b.text = level_cut_count_for_bad < 10 ? "0" + level_cut_count_for_bad.ToString() : level_cut_count_for_bad.ToString();
			if(GameObject.Find("cuts_text_slash") != null)
				GameObject.Find("cuts_text_slash").renderer.enabled = true;
		}
	}
}
