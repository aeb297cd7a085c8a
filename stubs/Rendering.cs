// Stand-in for the Unity engine: meshes, renderers, materials, text meshes and the camera.
// Nothing is drawn; these hold what the scripts set and read.
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
	}

	public class Camera : Component
	{
		// The first live camera of the scene.
		public static Camera main => Engine.Live().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// One screen unit is one world unit; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + position;
	}
}
