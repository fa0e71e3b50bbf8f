// Stand-in for Unity's 3D physics as far as the game needs it: Bounds, Collider, BoxCollider,
// MeshCollider, and a step, run once a frame by the PlayerLoop, that sends OnTriggerEnter when a
// trigger collider starts to overlap another collider. Bodies do not move or collide.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		Vector3 half;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			half = size / 2f;
		}

		public Vector3 size { get { return half * 2f; } set { half = value / 2f; } }
		public Vector3 min { get { return center - half; } }
		public Vector3 max { get { return center + half; } }

		public void Encapsulate(Vector3 point)
		{
			var lo = Vector3.Min(min, point);
			var hi = Vector3.Max(max, point);
			center = (lo + hi) / 2f;
			half = (hi - lo) / 2f;
		}

		public bool Intersects(Bounds other)
		{
			return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y
				&& min.z <= other.max.z && max.z >= other.min.z;
		}

		public override string ToString() { return "Center: " + center + ", Extents: " + half; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The box around the collider in world space.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		// In the object's local space.
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				var e = size / 2f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public static class Physics
	{
		// The pairs (trigger, other) that overlapped in the last step.
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		internal static void Step()
		{
			var colliders = new List<Collider>();
			foreach (var go in PlayerLoop.AllGameObjects())
				if (go.activeInHierarchy)
					colliders.AddRange(go.Live.OfType<Collider>().Where(c => c.enabled));
			var now = new HashSet<Tuple<Collider, Collider>>();
			var live = colliders.Any(c => c.isTrigger) ? colliders.Select(c => new KeyValuePair<Collider, Bounds>(c, c.bounds)).ToList() : new List<KeyValuePair<Collider, Bounds>>();
			foreach (var trigger in live.Where(p => p.Key.isTrigger))
				foreach (var other in live)
					if (other.Key != trigger.Key && other.Key.gameObject != trigger.Key.gameObject && trigger.Value.Intersects(other.Value)
						&& !now.Contains(Tuple.Create(other.Key, trigger.Key)))
						now.Add(Tuple.Create(trigger.Key, other.Key));
			var previous = touching;
			touching = now;
			foreach (var pair in now)
				if (!previous.Contains(pair) && !previous.Contains(Tuple.Create(pair.Item2, pair.Item1)))
				{
					// Each side hears of the other, as in Unity.
					Enter(pair.Item1, pair.Item2);
					Enter(pair.Item2, pair.Item1);
				}
		}

		static void Enter(Collider self, Collider other)
		{
			if (!self || !other)
				return;
			foreach (var b in self.gameObject.Live.OfType<MonoBehaviour>().ToList())
				PlayerLoop.Send(b, "OnTriggerEnter", other);
		}
	}
}
