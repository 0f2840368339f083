// Stand-in for SmoothMoves (2D bone animation): BoneAnimation plays its clips for their length on game time, calls the
// user-trigger delegates at each trigger's time, then loops (WrapMode.Loop) or stops; nothing is drawn. Clips are the prefab's data:
// a clip that the game plays and the object lacks is made blank (ClipLength seconds, no triggers).
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

	public class UserTriggerEvent
	{
		public string tag;
	}

	[System.Serializable]
	public class UserTrigger
	{
		public float time;
		public string tag;
	}

	[System.Serializable]
	public class BoneAnimationClip
	{
		public string animationName;
		public float length = BoneAnimation.ClipLength;
		public List<UserTrigger> userTriggers = new List<UserTrigger>();
	}

	public class BoneAnimation : MonoBehaviour
	{
		public const float ClipLength = 1f;

		public List<BoneAnimationClip> clips = new List<BoneAnimationClip>();
		public List<Material> materials = new List<Material>();
		public WrapMode wrapMode;

		BoneAnimationClip playing;
		float time;
		bool fresh;
		int plays;
		UserTriggerDelegate userTriggers;

		public void Play(int animationIndex)
		{
			while (clips.Count <= animationIndex)
				clips.Add(new BoneAnimationClip { animationName = clips.Count.ToString() });
			Begin(clips[animationIndex]);
		}

		public void Play(string animationName)
		{
			BoneAnimationClip clip = clips.Find(c => c.animationName == animationName);
			if (clip == null)
			{
				clip = new BoneAnimationClip { animationName = animationName };
				clips.Add(clip);
			}
			Begin(clip);
		}

		void Begin(BoneAnimationClip clip)
		{
			playing = clip;
			time = 0f;
			fresh = true;
			plays++;
		}

		public void RegisterUserTriggerDelegate(UserTriggerDelegate d)
		{
			userTriggers += d;
		}

		public void SwapMaterial(Material fromMaterial, Material toMaterial)
		{
			for (int i = 0; i < materials.Count; i++)
				if (materials[i] == fromMaterial)
					materials[i] = toMaterial;
		}

		void Update()
		{
			if (playing == null)
				return;
			BoneAnimationClip clip = playing;
			int play = plays;
			float to = time + Time.deltaTime;
			foreach (UserTrigger trigger in clip.userTriggers.ToArray())
			{
				if ((fresh ? trigger.time < time : trigger.time <= time) || trigger.time > System.Math.Min(to, clip.length))
					continue;
				if (userTriggers != null)
					userTriggers(new UserTriggerEvent { tag = trigger.tag });
				if (play != plays)
					return;
			}
			fresh = false;
			time = to;
			if (to < clip.length)
				return;
			if (wrapMode == WrapMode.Loop)
			{
				time = clip.length > 0f ? to % clip.length : 0f;
				fresh = true;
			}
			else
				playing = null;
		}
	}
}
