// Stand-in for Unity's prefab and scene assets: a prefab or scene here is a JSON description of
// objects, their components and the values that the scripts look up (see DESIGN.md):
//   { "name": "View", "active": true, "tag": "...", "layer": 5,
//     "components": { "UIWidget": { "width": 1280 }, "MyView": { "button": "Panel/Yes" } },
//     "children": [ ... ] }
// A value sets the public or [SerializeField] field, or the public property, of that name: a
// number, bool, string or enum name; for an Object field, the path of an object in the same file
// (the component of the field's type on it) or "@Path" for an asset loaded through Resources;
// [x, y, z] for a vector, [r, g, b, a] for a colour; an array for an array or list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class PrefabFormat
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static Dictionary<string, Type> componentTypes;

		/// <summary>Reads a prefab file as an asset: a hierarchy that is in no scene and runs nothing.</summary>
		public static GameObject LoadPrefab(string file)
		{
			using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
				return Build(new[] { doc.RootElement }, true)[0];
		}

		/// <summary>Builds a scene file's root objects (an object, or an array of them) and wakes them.</summary>
		public static List<GameObject> LoadScene(string file)
		{
			using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				var root = doc.RootElement;
				var roots = Build(root.ValueKind == JsonValueKind.Array ? root.EnumerateArray().ToArray() : new[] { root }, true);
				foreach (var go in roots)
				{
					go.isAsset = false;
					PlayerLoop.AddRoot(go);
				}
				foreach (var go in roots)
					PlayerLoop.HierarchyActivityChanged(go, false);
				return roots;
			}
		}

		class Pending
		{
			public Component component;
			public JsonElement values;
			public GameObject root;
		}

		// The roots of the file being built: a path may also start with another root's name.
		[ThreadStatic] static List<GameObject> fileRoots;

		static List<GameObject> Build(JsonElement[] descriptions, bool asAsset)
		{
			var pending = new List<Pending>();
			var roots = new List<GameObject>();
			foreach (var description in descriptions)
			{
				var go = MakeObject(description, null, pending, asAsset);
				roots.Add(go);
				foreach (var p in pending.Where(p => p.root == null))
					p.root = go;
			}
			fileRoots = roots;
			foreach (var p in pending)
				foreach (var v in p.values.EnumerateObject())
					SetMember(p.component, v.Name, v.Value, p.root);
			return roots;
		}

		static GameObject MakeObject(JsonElement description, Transform parent, List<Pending> pending, bool asAsset)
		{
			JsonElement v;
			var go = new GameObject(description.TryGetProperty("name", out v) ? v.GetString() : "GameObject", asAsset);
			if (parent != null)
				go.transform.SetParent(parent, false);
			if (description.TryGetProperty("active", out v) && !v.GetBoolean())
				go.SetActive(false);
			if (description.TryGetProperty("tag", out v))
				go.tag = v.GetString();
			if (description.TryGetProperty("layer", out v))
				go.layer = v.GetInt32();
			if (description.TryGetProperty("components", out v))
			{
				foreach (var c in v.EnumerateObject())
				{
					var type = ComponentType(c.Name);
					var component = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponentInactive(type);
					pending.Add(new Pending { component = component, values = c.Value });
				}
			}
			if (description.TryGetProperty("children", out v))
				foreach (var child in v.EnumerateArray())
					MakeObject(child, go.transform, pending, asAsset);
			return go;
		}

		static Type ComponentType(string name)
		{
			if (componentTypes == null)
			{
				componentTypes = new Dictionary<string, Type>();
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in types.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
					{
						componentTypes[t.FullName] = t;
						if (!componentTypes.ContainsKey(t.Name) || t.Namespace == null)
							componentTypes[t.Name] = t;
					}
				}
			}
			Type found;
			if (!componentTypes.TryGetValue(name, out found))
				throw new InvalidDataException("No component type named " + name);
			return found;
		}

		static void SetMember(Component c, string name, JsonElement value, GameObject root)
		{
			for (var t = c.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
				{
					f.SetValue(c, Convert(value, f.FieldType, root));
					return;
				}
				var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite)
				{
					p.SetValue(c, Convert(value, p.PropertyType, root));
					return;
				}
			}
			throw new InvalidDataException(c.GetType().Name + " has no member named " + name);
		}

		static object Convert(JsonElement v, Type type, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return null;
			if (type == typeof(string))
				return v.GetString();
			if (type == typeof(bool))
				return v.GetBoolean();
			if (type.IsEnum)
				return Enum.Parse(type, v.GetString());
			if (type.IsPrimitive)
				return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type))
				return Reference(v.GetString(), type, root);
			var numbers = v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(e => e.ValueKind == JsonValueKind.Number ? e.GetSingle() : 0f).ToArray() : null;
			if (type == typeof(Vector3))
				return new Vector3(numbers[0], numbers[1], numbers.Length > 2 ? numbers[2] : 0f);
			if (type == typeof(Vector2))
				return new Vector2(numbers[0], numbers[1]);
			if (type == typeof(Vector4))
				return new Vector4(numbers[0], numbers[1], numbers[2], numbers[3]);
			if (type == typeof(Color))
				return new Color(numbers[0], numbers[1], numbers[2], numbers.Length > 3 ? numbers[3] : 1f);
			if (type == typeof(Rect))
				return new Rect(numbers[0], numbers[1], numbers[2], numbers[3]);
			if (type == typeof(Quaternion))
				return Quaternion.Euler(numbers[0], numbers[1], numbers[2]);
			if (type.IsArray)
			{
				var items = v.EnumerateArray().ToArray();
				var arr = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
					arr.SetValue(Convert(items[i], type.GetElementType(), root), i);
				return arr;
			}
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in v.EnumerateArray())
					list.Add(Convert(item, type.GetGenericArguments()[0], root));
				return list;
			}
			// A plain serializable object: its fields from the JSON object's members.
			var obj = Activator.CreateInstance(type, true);
			foreach (var m in v.EnumerateObject())
			{
				var f = type.GetField(m.Name, Members);
				if (f == null)
					throw new InvalidDataException(type.Name + " has no field named " + m.Name);
				f.SetValue(obj, Convert(m.Value, f.FieldType, root));
			}
			return obj;
		}

		static Object Reference(string path, Type type, GameObject root)
		{
			if (path.StartsWith("@"))
			{
				var asset = Resources.Load(path.Substring(1), typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type);
				if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
					return ((GameObject)asset).GetComponent(type);
				return asset;
			}
			var t = path == "" || path == "." ? root.transform : root.transform.Find(path);
			if (t == null)
			{
				var head = path.Split('/')[0];
				var other = fileRoots.FirstOrDefault(r => r.name == head);
				if (other != null)
					t = head == path ? other.transform : other.transform.Find(path.Substring(head.Length + 1));
			}
			if (t == null)
				throw new InvalidDataException("No object at " + path + " in " + root.name);
			if (type == typeof(GameObject))
				return t.gameObject;
			if (type == typeof(Transform))
				return t;
			var c = t.gameObject.GetComponent(type);
			if (c == null)
				throw new InvalidDataException("No " + type.Name + " on " + path + " in " + root.name);
			return c;
		}
	}
}
