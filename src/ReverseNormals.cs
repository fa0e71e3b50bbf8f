/*
 * Turns a mesh inside out at start by negating every normal and reversing the winding of each
 * triangle in every submesh. The MeshCollider then gets the altered mesh, so collisions match what
 * renders.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour {	// Use this for initialization
	void Start () {
		MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (filter != null)
			{
			Mesh mesh = filter.mesh;
		
			// Reflect normals
			Vector3[] normals = mesh.normals;
			for (int i=0;i<normals.Length;i++)
				normals[i] = -normals[i];
			mesh.normals = normals;
		
			// Invert triangles
			for (int m=0;m<mesh.subMeshCount;m++)
				{
				int[] triangles = mesh.GetTriangles(m);
				for (int i=0;i<triangles.Length;i+=3)
					{
					// Swapping the first two indices reverses the winding, so (0,1,2) becomes
					// (1,0,2).
					int temp = triangles[i + 0];
					triangles[i + 0] = triangles[i + 1];
					triangles[i + 1] = temp;
					}
				mesh.SetTriangles(triangles, m);
				}
			}

		GetComponent<MeshCollider>().sharedMesh = filter.mesh;
	}
}
