// Stand-in for the copying behind Unity's Object.Instantiate: a deep copy of a GameObject hierarchy
// whose serialized fields (public or [SerializeField]) are copied, with references to objects
// inside the copied hierarchy pointed at their copies. Awake and OnEnable run once the copy is
// complete and placed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
				return original.ShallowCopy();
			var map = new Dictionary<Object, Object>();
			var copy = CopyObjects(srcGo, map);
			foreach (var pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			copy.name = srcGo.name + "(Clone)";
			if (parent != null)
				copy.transform.SetParent(parent, worldPositionStays);
			else
			{
				copy.isAsset = false;
				PlayerLoop.AddRoot(copy);
				PlayerLoop.HierarchyActivityChanged(copy, false);
			}
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			go.layer = src.layer;
			go.tag = src.tag;
			if (!src.activeSelf)
				go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
				if (!(c is Transform) && !c.destroyed)
					map[c] = go.AddComponentInactive(c.GetType());
			foreach (var child in src.transform.Children)
				if (!child.destroyed)
					CopyObjects(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
		{
			for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (Serialized(f))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			// A struct is copied whole, so an object reference inside it still points into the
			// original hierarchy, where Unity would point it at the copy.
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			var obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			var type = value.GetType();
			if (type.IsArray)
			{
				var src = (Array)value;
				var arr = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					arr.SetValue(CopyValue(src.GetValue(i), map), i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IDictionary))
			{
				var copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, type, map);
				return copy;
			}
			// Any other class, and any dictionary, is shared with the original here, where Unity
			// does not carry over a value it cannot serialize.
			return value;
		}
	}
}
