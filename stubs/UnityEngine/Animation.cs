// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState, AnimationClip, WrapMode — an animation "plays" its clip for the clip's length on game time; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>Blank art: no keys.</summary>
		public float length { get { return 0f; } }
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal float started = -1f;

		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip.length; } }

		internal bool playing
		{
			get
			{
				if (started < 0f) return false;
				return wrapMode == WrapMode.Loop || (Time.time - started) * System.Math.Abs(speed) < length;
			}
		}
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> _states;
		int statesOwner;

		/// <summary>This animation's own states (fresh copies once the animation has been cloned).</summary>
		Dictionary<string, AnimationState> states
		{
			get
			{
				if (statesOwner != GetInstanceID())
				{
					var own = new Dictionary<string, AnimationState>();
					if (_states != null)
						foreach (var pair in _states)
							own[pair.Key] = new AnimationState { clip = pair.Value.clip, wrapMode = pair.Value.wrapMode, speed = pair.Value.speed };
					_states = own;
					statesOwner = GetInstanceID();
				}
				return _states;
			}
		}

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		/// <summary>The named state; a clip that the prefab would have held is made blank when first asked for.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					states[name] = s = new AnimationState { clip = c };
				}
				return s;
			}
		}

		public AnimationClip GetClip(string name) { return this[name].clip; }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			foreach (AnimationState s in states.Values) s.started = -1f;
			this[animation].started = Time.time;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.playing;
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}
}
