using UnityEngine;
using System.Collections.Generic;

// The rest of Main: the fields that a level sets, the swipe that starts a cut, and the geometry that splitObjects uses.
public partial class Main : MonoBehaviour {

	public Vector3 old_mouse_line_from_pos;
	public Vector3 old_mouse_line_to_pos;
	public List<GameObject> objects_in_line 				= new List<GameObject>();
	public List<GameObject> doubled_geometry_object_list 	= new List<GameObject>();
	public List<GameObject> slice_object_list 				= new List<GameObject>();
	public List<GameObject> conjunction_points_list 		= new List<GameObject>();
	public List<GameObject> static_points_list 				= new List<GameObject>();
	public List<GameObject> jet_list 						= new List<GameObject>();
	public List<GameObject> baloon_ice_connector_list 		= new List<GameObject>();
	public List<GameObject> nut_object_list 				= new List<GameObject>();
	public List<Rope> ropes 								= new List<Rope>();
	public List<BorderLine> border_lines 					= new List<BorderLine>();
	public bool showTrace;
	public GameObject level_base;
	public GameObject rope_nail_base;
	public Material material_ice;
	public float object_depth;
	public float gravity_factor;
	public int cuts_count;
	public int level_cut_count_for_bad;
	public TextMesh cuts_text_a;
	public TextMesh cuts_text_b;
	public Globals globals;

	Vector3 mouse_down_pos;

	// A swipe is the pointer's way from button 0 down to button 0 up; letting go cuts every shape it crosses.
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
			mouse_down_pos 			= mouseWorldPoint();
		if(Input.GetMouseButtonUp(0))
		{
			old_mouse_line_from_pos = mouse_down_pos;
			old_mouse_line_to_pos 	= mouseWorldPoint();
			objects_in_line 		= new List<GameObject>(slice_object_list);
			splitObjects();
		}
	}

	Vector3 mouseWorldPoint()
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, object_depth));
	}

	// Where segment a-b crosses segment c-d in the x-y plane, on c-d; Vector3.zero when they do not cross.
	public Vector3 FindLineIntersection(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		float denominator 	= (b.x - a.x) * (d.y - c.y) - (b.y - a.y) * (d.x - c.x);
		if(denominator == 0)
			return Vector3.zero;

		float along_ab 		= ((c.x - a.x) * (d.y - c.y) - (c.y - a.y) * (d.x - c.x)) / denominator;
		float along_cd 		= ((c.x - a.x) * (b.y - a.y) - (c.y - a.y) * (b.x - a.x)) / denominator;
		if(along_ab < 0 || along_ab > 1 || along_cd < 0 || along_cd > 1)
			return Vector3.zero;

		return c + (d - c) * along_cd;
	}

	public Vector3 PrintLineIntersection(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		Vector3 point 		= FindLineIntersection(a, b, c, d);
		if(showTrace)
			print("intersection of " + a + " - " + b + " with " + c + " - " + d + ": " + point);
		return point;
	}

	// Each triangle owns its three vertices, so that vertex i, i+1, i+2 is one triangle.
	public void addTriangle(Vector3 one, Vector3 two, Vector3 three, ref List<Vector3> vertices, ref List<Vector2> uv, ref List<int> triangles, ref int index)
	{
		foreach(Vector3 corner in new Vector3[]{one, two, three})
		{
			vertices.Add(corner);
			uv.Add(new Vector2(corner.x, corner.y));
			triangles.Add(index++);
		}
	}

	// Points on the line count as on both sides.
	public bool OnSameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
	{
		float side_one 		= (b.x - a.x) * (p1.y - a.y) - (b.y - a.y) * (p1.x - a.x);
		float side_two 		= (b.x - a.x) * (p2.y - a.y) - (b.y - a.y) * (p2.x - a.x);
		return side_one * side_two >= 0;
	}

	public bool PointInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
	{
		return OnSameSide(p, a, b, c) && OnSameSide(p, b, a, c) && OnSameSide(p, c, a, b);
	}

	// Whether edge p1-p2 belongs to only one triangle of vertices (read in threes), so that it is on the outline.
	public bool checkForExternalSide(Vector3[] vertices, Vector3 p1, Vector3 p2)
	{
		int owners 				= 0;
		for(int i = 0; i < vertices.Length; i += 3)
		{
			int corners 		= 0;
			for(int j = i; j < i + 3; j++)
				if(vertices[j] == p1 || vertices[j] == p2)
					corners++;
			if(corners == 2)
				owners++;
		}
		return owners == 1;
	}

	// Every triangle also facing the other way: the turned copy follows the original.
	public Mesh doubleMeshGeometry(Mesh mesh)
	{
		int count 				= mesh.vertices.Length;
		List<Vector3> vertices 	= new List<Vector3>(mesh.vertices);
		List<Vector2> uv 		= new List<Vector2>(mesh.uv);
		List<int> triangles 	= new List<int>(mesh.triangles);
		vertices.AddRange(mesh.vertices);
		uv.AddRange(mesh.uv);
		for(int i = 0; i < mesh.triangles.Length; i += 3)
		{
			triangles.Add(mesh.triangles[i] + count);
			triangles.Add(mesh.triangles[i + 2] + count);
			triangles.Add(mesh.triangles[i + 1] + count);
		}

		Mesh doubled 			= new Mesh();
		doubled.vertices 		= vertices.ToArray();
		doubled.uv 				= uv.ToArray();
		doubled.triangles 		= triangles.ToArray();
		return doubled;
	}

	// The first half of a doubled mesh, which is the mesh before doubling.
	public Mesh bisectMeshGeometry(Mesh mesh)
	{
		Mesh half 				= new Mesh();
		half.vertices 			= mesh.vertices[..(mesh.vertices.Length / 2)];
		half.uv 				= mesh.uv[..(mesh.uv.Length / 2)];
		half.triangles 			= mesh.triangles[..(mesh.triangles.Length / 2)];
		return half;
	}

	public void renderShapeBorder(float width, List<Line> lines, ref GameObject shape, string name)
	{
		List<Vector3> points 	= new List<Vector3>();
		foreach(Line line in lines)
		{
			points.Add(line.p1);
			points.Add(line.p2);
		}

		BorderLine border 		= new BorderLine();
		border.game_object 		= shape;
		border.vl 				= new VectorLine(name, points.ToArray(), width);
		border_lines.Add(border);
	}
}
