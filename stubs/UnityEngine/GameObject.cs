// Stand-in for UnityEngine.GameObject: a named object in the scene with its components, active
// state, layer and tag. Components join through AddComponent; Awake and OnEnable run as soon as the
// object is active in the hierarchy, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		internal bool isAsset;
		bool active = true;
		Transform ownTransform;

		/// <summary>
		/// Any int is kept as the layer here, while Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer;
		public bool isStatic;
		/// <summary>
		/// Any string is kept as the tag here, while Unity throws when an object is given a tag
		/// that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] types) : this(name, false)
		{
			foreach (var t in types)
				AddComponent(t);
		}
		internal GameObject(string name, bool asAsset)
		{
			this.name = name;
			isAsset = asAsset;
			ownTransform = new Transform();
			AttachComponent(ownTransform);
			if (!asAsset)
				PlayerLoop.AddRoot(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy); }
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool wasActive = activeInHierarchy;
			active = value;
			PlayerLoop.HierarchyActivityChanged(this, wasActive);
		}

		void AttachComponent(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			var c = AddComponentInactive(type);
			if (activeInHierarchy)
				PlayerLoop.Activate(c);
			return c;
		}

		internal Component AddComponentInactive(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform)
			{
				// A RectTransform takes the place of the object's Transform, as in Unity.
				ownTransform.MoveTo((Transform)c);
				components[components.IndexOf(ownTransform)] = c;
				c.owner = this;
				ownTransform = (Transform)c;
				return c;
			}
			AttachComponent(c);
			return c;
		}

		internal IEnumerable<Component> Live { get { return components.Where(c => !c.destroyed); } }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ComponentsBelow(this, typeof(T), includeInactive).Cast<T>().ToArray(); }

		static IEnumerable<object> ComponentsBelow(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				yield break;
			foreach (var c in go.Live)
				if (type.IsInstanceOfType(c))
					yield return c;
			foreach (var child in go.transform.Children.ToList())
				foreach (var c in ComponentsBelow(child.gameObject, type, includeInactive))
					yield return c;
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				var c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object && !(Object)(object)c))
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var go in Hierarchy(this).ToList())
				received |= Deliver(go, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			if (!go.activeInHierarchy)
				yield break;
			yield return go;
			foreach (var child in go.transform.Children.ToList())
				foreach (var g in Hierarchy(child.gameObject))
					yield return g;
		}

		// Calls the named method on every MonoBehaviour of the object, private ones too.
		static bool Deliver(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (var c in go.Live.OfType<MonoBehaviour>().ToList())
			{
				var m = PlayerLoop.FindMethod(c.GetType(), methodName, value);
				if (m == null)
					continue;
				received = true;
				var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is System.Collections.IEnumerator)
					c.StartCoroutine((System.Collections.IEnumerator)result);
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			foreach (var go in PlayerLoop.AllGameObjects())
				if (go.activeInHierarchy && (go.name == name || go.transform.PathFromRoot() == name.TrimStart('/')))
					return go;
			return null;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			foreach (var child in transform.Children.ToList())
				child.gameObject.DestroyNow();
			if (activeInHierarchy)
				foreach (var c in Live.ToList())
					PlayerLoop.Deactivate(c);
			foreach (var c in Live.ToList())
			{
				PlayerLoop.SendDestroy(c);
				c.destroyed = true; // its components go with it, as in Unity
			}
			if (transform.parent != null)
				transform.parent.RemoveChild(transform);
			PlayerLoop.RemoveRoot(this);
			base.DestroyNow();
			// As in Unity, the components of a destroyed object compare equal to null too.
			foreach (var c in Live.ToList())
				c.destroyed = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
