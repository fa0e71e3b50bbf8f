// Stand-in for UnityEngine.Resources and TextAsset: assets read from the Resources folder beside the
// game's output (Resources/<path>.<ext>); a missing asset is null. Loaded assets are kept, as
// Unity keeps them, so a second load gives the same object.
// Images (.png, .jpg) load as Texture2D, audio files (.wav, .mp3) as AudioClip; a material
// (.mat) or animation clip (.anim) loads as a blank one; a mesh (.mesh, JSON: { "normals": one
// [x, y, z] per vertex, "triangles": each submesh's vertex indices }) as a Mesh.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.Name;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset)
				return asset;
			asset = null;
			var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			var stem = Path.GetFileName(path);
			if (Directory.Exists(dir))
			{
				foreach (var file in Directory.GetFiles(dir, stem + ".*").OrderBy(f => f))
				{
					asset = Read(file, type);
					if (asset != null)
						break;
				}
			}
			if (asset != null)
			{
				asset.name = stem;
				loaded[key] = asset;
			}
			return asset;
		}

		static Object Read(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".prefab" && type.IsAssignableFrom(typeof(GameObject)))
				return PrefabFormat.LoadPrefab(file);
			if (TextExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllBytes(file));
			if ((ext == ".png" || ext == ".jpg") && (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)))
			{
				var texture = new Texture2D(2, 2);
				if (!texture.LoadImage(File.ReadAllBytes(file)))
					return null;
				return type == typeof(Sprite) ? new Sprite { texture = texture } : (Object)texture;
			}
			if (ext == ".mat" && type.IsAssignableFrom(typeof(Material)))
				return new Material((Shader)null);
			if (ext == ".anim" && type.IsAssignableFrom(typeof(AnimationClip)))
				return new AnimationClip();
			if (ext == ".mesh" && type.IsAssignableFrom(typeof(Mesh)))
				using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					var mesh = new Mesh();
					mesh.normals = doc.RootElement.GetProperty("normals").EnumerateArray()
						.Select(n => new Vector3(n[0].GetSingle(), n[1].GetSingle(), n[2].GetSingle())).ToArray();
					var submeshes = doc.RootElement.GetProperty("triangles").EnumerateArray().ToArray();
					mesh.subMeshCount = submeshes.Length;
					for (int i = 0; i < submeshes.Length; i++)
						mesh.SetTriangles(submeshes[i].EnumerateArray().Select(e => e.GetInt32()).ToArray(), i);
					return mesh;
				}
			if ((ext == ".wav" || ext == ".mp3") && type.IsAssignableFrom(typeof(AudioClip)))
				return AudioClip.Read(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
