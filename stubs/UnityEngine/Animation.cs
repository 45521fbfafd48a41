// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and AnimationEvent. There are no curves: a
// clip lasts until its last event. Play runs the state over game time (its speed; isPlaying true meanwhile) to its
// end and raises each event it passes by SendMessage to the object's components, as Unity does; a state with no
// clip ends at once. With playAutomatically the default clip plays each time the object is shown.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> clipped = new List<Animation>();
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;
		AnimationState playing;
		bool shown;

		public bool playAutomatically { get; set; } = true;

		public AnimationClip clip
		{
			get
			{
				if (defaultClip == null)
					defaultClip = new AnimationClip();
				return defaultClip;
			}
			set { defaultClip = value; AddClip(value, value.name); }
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

		public void AddClip(AnimationClip clip, string newName)
		{
			this[newName].clip = clip;
			if (!clipped.Contains(this))
				clipped.Add(this);
		}

		public bool isPlaying { get { return playing != null; } }

		public bool Play()
		{
			foreach (AnimationState state in states)
			{
				if (defaultClip != null && state.clip == defaultClip)
					return Play(state.name);
			}
			return true;
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			playing = state.length > 0f ? state : null;
			if (playing != null && (state.speed < 0f ? state.time <= 0f : state.time >= state.length))
				state.time = state.speed < 0f ? state.length : 0f;
			return true;
		}

		public bool Play(string animation, PlayMode mode)
		{
			return Play(animation);
		}

		public void Stop(string name)
		{
			if (playing != null && playing.name == name)
				playing = null;
		}

		public void Stop()
		{
			playing = null;
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		// Each frame after Update, as Unity evaluates animations: plays the default clip on show, moves the playing
		// state on and raises the events it passes.
		internal static void Advance(float dt)
		{
			clipped.RemoveAll(a => !a);
			foreach (Animation a in clipped.ToArray())
			{
				bool show = a.enabled && a.gameObject.activeInHierarchy;
				if (show && !a.shown && a.playAutomatically && a.defaultClip != null)
					a.Play();
				else if (!show)
					a.playing = null;
				a.shown = show;
				AnimationState state = a.playing;
				if (state == null)
					continue;
				float from = state.time;
				state.time = Mathf.Clamp(from + dt * state.speed, 0f, state.length);
				foreach (AnimationEvent e in state.clip.events.ToArray())
				{
					if (state.speed >= 0f ? from < e.time && e.time <= state.time : state.time <= e.time && e.time < from)
						a.gameObject.SendMessage(e.functionName);
				}
				if (a.playing == state && (state.speed >= 0f ? state.time >= state.length : state.time <= 0f))
					a.playing = null;
			}
		}
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name)
		{
			this.name = name;
		}

		internal AnimationClip clip;

		public string name { get; private set; }

		public float length { get { return clip == null ? 0f : clip.length; } }

		public float time { get; set; }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : time; }
			set { time = length > 0f ? value * length : value; }
		}

		public float speed { get; set; } = 1f;

		// Unity's TrackedReference: a state tests true while it exists.
		public static implicit operator bool(AnimationState state)
		{
			return state != null;
		}
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public float length
		{
			get
			{
				float end = 0f;
				foreach (AnimationEvent e in events)
					end = Mathf.Max(end, e.time);
				return end;
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }

		public float time { get; set; }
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
