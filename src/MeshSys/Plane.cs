using UnityEngine;

namespace MeshSys
{
	// A unit quad made on this object's MeshFilter, in the XY plane (useXY) or the XZ plane;
	// SetColor sets the material color named name_color
	public class Plane : MonoBehaviour
	{
		public bool useXY = false;
		public string name_color = "_TintColor";

		void Start()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null)
				return;

			Mesh mesh = new Mesh();
			if (useXY)
			{
				mesh.vertices = new Vector3[] {
					new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f),
					new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
				mesh.normals = new Vector3[] { Vector3.back, Vector3.back, Vector3.back, Vector3.back };
			}
			else
			{
				mesh.vertices = new Vector3[] {
					new Vector3(-0.5f, 0f, -0.5f), new Vector3(-0.5f, 0f, 0.5f),
					new Vector3(0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, -0.5f) };
				mesh.normals = new Vector3[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };
			}
			// The indices 0,1,2 and 0,2,3 split the quad along the diagonal from vertex 0 to
			// vertex 2.
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			filter.mesh = mesh;
		}

		public void SetColor(Color col)
		{
			// With no property name, SetColor does nothing.
			if (string.IsNullOrEmpty(name_color))
				return;
			renderer.material.SetColor(name_color, col);
		}
	}
}
