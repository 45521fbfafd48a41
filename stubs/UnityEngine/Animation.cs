// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: states are created on demand by
// name; Play returns true at once and nothing animates (isPlaying stays false).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;

		public AnimationClip clip
		{
			get
			{
				if (defaultClip == null)
					defaultClip = new AnimationClip();
				return defaultClip;
			}
			set { defaultClip = value; }
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in states)
				{
					if (state.name == name)
						return state;
				}
				var created = new AnimationState(name);
				states.Add(created);
				return created;
			}
		}

		public bool isPlaying { get { return false; } }

		public bool Play()
		{
			return true;
		}

		public bool Play(string animation)
		{
			return this[animation] != null;
		}

		public bool Play(string animation, PlayMode mode)
		{
			return Play(animation);
		}

		public void Stop(string name)
		{
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name)
		{
			this.name = name;
		}

		public string name { get; private set; }

		public float length { get { return 0f; } }

		public float time { get; set; }

		public float normalizedTime { get; set; }

		public float speed { get; set; } = 1f;

		// Unity's TrackedReference: a state tests true while it exists.
		public static implicit operator bool(AnimationState state)
		{
			return state != null;
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length { get { return 0f; } }
	}

	public enum PlayMode
	{
		StopSameLayer = 0
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4
	}
}
