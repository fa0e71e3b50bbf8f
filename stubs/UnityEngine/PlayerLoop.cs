// Stand-in for Unity's player loop, the part of the engine that hosts the scripts: it keeps the
// scene's root objects, sends MonoBehaviour messages in Unity's order, runs coroutines, Invoke
// timers and the destroys of the frame, loads scenes, and advances virtual time by 1/30 s a frame.
// The host program (example/) drives it with Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		/// <summary>
		/// Frame moves game time on by exactly this step, however long the frame really takes,
		/// while Unity's frame time follows the real clock.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static bool QuitRequested { get; internal set; }

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
		internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

		public static IEnumerable<GameObject> AllGameObjects()
		{
			var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
			while (stack.Count > 0)
			{
				var go = stack.Pop();
				if (go.destroyed)
					continue;
				yield return go;
				var children = go.transform.Children;
				for (int i = children.Count - 1; i >= 0; i--)
					stack.Push(children[i].gameObject);
			}
		}

		static List<Behaviour> ActiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (var go in AllGameObjects().ToList())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is Behaviour && ((Behaviour)c).isActiveAndEnabled)
							list.Add((Behaviour)c);
			return list;
		}

		// Finds a method by name on the type or its bases, private ones too, that takes no
		// argument or one that the value fits.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(flags))
				{
					if (m.Name != name)
						continue;
					var parameters = m.GetParameters();
					if (parameters.Length == 0 || (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value))))
					{
						found = m;
						if (parameters.Length == (value == null ? 0 : 1))
							break;
					}
				}
			methods[key] = found;
			return found;
		}

		// Calls a message on a component if it has it; an exception is logged, as Unity does.
		internal static void Send(Component c, string name, object value = null)
		{
			var m = FindMethod(c.GetType(), name, value);
			if (m == null)
				return;
			try
			{
				var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator && c is MonoBehaviour)
					((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Activate(Component c)
		{
			var b = c as Behaviour;
			if (b == null || b.destroyed)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
				SendEnable(b);
		}

		internal static void Deactivate(Component c)
		{
			var b = c as Behaviour;
			if (b != null && b.enableSent)
				SendDisable(b);
			if (c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c, x => true);
		}

		internal static void SendEnable(Behaviour b)
		{
			b.enableSent = true;
			Send(b, "OnEnable");
		}

		internal static void SendDisable(Behaviour b)
		{
			b.enableSent = false;
			Send(b, "OnDisable");
		}

		internal static void SendDestroy(Component c)
		{
			var b = c as Behaviour;
			if (b != null && b.awoken)
				Send(b, "OnDestroy");
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c, x => true);
				CancelInvoke((MonoBehaviour)c, null);
			}
		}

		internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive)
				return;
			foreach (var g in Subtree(go))
			{
				foreach (var c in g.components.ToList())
				{
					if (now && !go.activeInHierarchy)
						return;
					if (now)
						Activate(c);
					else
						Deactivate(c);
				}
			}
		}

		// The object and those below it that follow its activity (children that are active themselves).
		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.Children.ToList())
				if (child.gameObject.activeSelf && !child.gameObject.destroyed)
					foreach (var g in Subtree(child.gameObject))
						yield return g;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(x => x.owner == (object)owner && which(x)).ToList())
			{
				c.finished = true;
				coroutines.Remove(c);
			}
		}

		// Runs the coroutine until it waits for something or ends.
		static void Step(Coroutine c)
		{
			c.waitingFor = null;
			while (c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					c.stack.Clear();
					break;
				}
				if (c.finished)
					return;
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				var yielded = top.Current;
				// A custom yield instruction (WWW) is asked keepWaiting in the frame's pass, as Unity does.
				if (yielded is IEnumerator && !(yielded is CustomYieldInstruction))
				{
					c.stack.Push((IEnumerator)yielded);
					continue;
				}
				if (yielded is WaitForSeconds)
					c.resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
				c.waitingFor = yielded;
				return;
			}
			c.finished = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			var awaited = c.waitingFor;
			if (awaited is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (awaited is WaitForSeconds)
				return Time.time >= c.resumeAt;
			if (awaited is Coroutine)
				return ((Coroutine)awaited).finished;
			if (awaited is AsyncOperation)
				return ((AsyncOperation)awaited).isDone;
			if (awaited is CustomYieldInstruction)
				return !((CustomYieldInstruction)awaited).keepWaiting;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.finished || !coroutines.Contains(c))
					continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(c);
					continue;
				}
				if (Ready(c, endOfFrame))
					Step(c);
			}
		}
		#endregion

		#region invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (var e in invokes.ToList())
			{
				if (!invokes.Contains(e) || Time.time < e.at)
					continue;
				if (e.repeat > 0)
					e.at += e.repeat;
				else
					invokes.Remove(e);
				if (e.owner.destroyed)
				{
					invokes.Remove(e);
					continue;
				}
				Send(e.owner, e.method);
			}
		}
		#endregion

		/// <summary>Runs one frame: Start, physics triggers, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, destroys, scene loads.</summary>
		public static void Frame()
		{
			WWW.Settle();
			foreach (var b in ActiveBehaviours())
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			// Triggers are checked once a frame here, and FixedUpdate is never sent, while Unity
			// runs physics and FixedUpdate on a fixed time step, zero or more times a frame.
			Physics.Step();
			foreach (var b in ActiveBehaviours())
				if (b.started && b.isActiveAndEnabled)
					Send(b, "Update");
			RunCoroutines(false);
			RunInvokes();
			foreach (var b in ActiveBehaviours())
				if (b.started && b.isActiveAndEnabled)
					Send(b, "LateUpdate");
			GUI.BeginFrame();
			// OnGUI is sent once a frame here, while Unity sends it at least twice a frame, for
			// the layout and repaint events, and again for each input event.
			foreach (var b in ActiveBehaviours())
				if (b.started && b.isActiveAndEnabled)
					Send(b, "OnGUI");
			RunCoroutines(true);
			foreach (var d in pendingDestroys.ToList())
				if (Time.time >= d.Value)
				{
					pendingDestroys.Remove(d);
					d.Key.DestroyNow();
				}
			SceneManagement.SceneManager.LoadPending();
			Input.EndFrame();
			Time.Advance(FrameTime);
		}

		/// <summary>Runs frames until the given game time has passed or the game quits.</summary>
		public static void Run(float seconds)
		{
			float end = Time.time + seconds - FrameTime / 2;
			do
				Frame();
			while (Time.time < end && !QuitRequested);
		}

		/// <summary>Sends a message to every active MonoBehaviour, as for application pause or focus.</summary>
		public static void Broadcast(string message, object value = null)
		{
			foreach (var b in ActiveBehaviours())
				if (b is MonoBehaviour)
					Send(b, message, value);
		}

		internal static void DestroyScene()
		{
			foreach (var go in roots.ToList())
				if (!go.keptOnLoad)
					go.DestroyNow();
		}
	}
}
