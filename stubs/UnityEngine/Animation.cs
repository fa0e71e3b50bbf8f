// Stand-in for Unity's animation types: Keyframe and AnimationCurve (evaluated as Unity does, with
// Hermite segments between keys), AnimationClip and the legacy Animation component, which keeps
// its clips and moves nothing, and ParticleSystem, which keeps its settings and emits nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		Keyframe[] curveKeys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])curveKeys.Clone(); }
			set
			{
				curveKeys = (Keyframe[])(value ?? new Keyframe[0]).Clone();
				System.Array.Sort(curveKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		/// <summary>The curve's value at a time; before the first key and after the last, the end values.</summary>
		public float Evaluate(float time)
		{
			if (curveKeys.Length == 0)
				return 0f;
			if (time <= curveKeys[0].time)
				return curveKeys[0].value;
			for (int i = 1; i < curveKeys.Length; i++)
			{
				Keyframe a = curveKeys[i - 1], b = curveKeys[i];
				if (time > b.time)
					continue;
				float dt = b.time - a.time;
				float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
					+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return curveKeys[curveKeys.Length - 1].value;
		}
	}

	public sealed class AnimationClip : Object
	{
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

		public void AddClip(AnimationClip added, string newName) { clips[newName] = added; }

		/// <summary>Plays the default clip; false when there is none.</summary>
		public bool Play() { return clip; }
	}

	public sealed class ParticleSystem : Component
	{
		public float startSize = 1f;
	}
}
