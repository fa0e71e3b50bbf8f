// Stand-in for Unity's rendering assets: Shader, Material, Mesh and MeshFilter. Nothing is drawn;
// a material keeps its textures and float values by property name, a mesh its normals and the
// triangles of each submesh.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		// Every shader that is asked for exists; the same name gives the same shader.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader) || !shader)
				shaders[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { name = shader == null ? "" : shader.name; }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture texture;
			return textures.TryGetValue(propertyName, out texture) ? texture : null;
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] meshNormals = new Vector3[0];
		readonly List<int[]> submeshes = new List<int[]> { new int[0] };

		// Like Unity, the getter hands out a copy.
		public Vector3[] normals
		{
			get { return (Vector3[])meshNormals.Clone(); }
			set { meshNormals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int subMeshCount
		{
			get { return submeshes.Count; }
			set
			{
				while (submeshes.Count < value)
					submeshes.Add(new int[0]);
				if (value >= 0 && submeshes.Count > value)
					submeshes.RemoveRange(value, submeshes.Count - value);
			}
		}

		public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { submeshes[submesh] = (int[])triangles.Clone(); }
	}

	public sealed class MeshFilter : Component
	{
		Mesh ownMesh;

		// A filter without a mesh makes an empty one when it is asked for it.
		public Mesh mesh
		{
			get
			{
				if (!ownMesh)
					ownMesh = new Mesh();
				return ownMesh;
			}
			set { ownMesh = value; }
		}
	}
}
