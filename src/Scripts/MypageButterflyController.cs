/*
 * Plays clip 0 once as the lovepass animation. When that clip raises its "LovepassAnimationEnd"
 * trigger, it switches to clip 1 and loops it.
 */
using UnityEngine;

using SmoothMoves;

public class MypageButterflyController : MonoBehaviour {

	private const string AnimationEndTriggerTagName = "LovepassAnimationEnd";

	public BoneAnimation BoneAnimation;
	// Use this for initialization
	void Start() {
		BoneAnimation.RegisterUserTriggerDelegate(new UserTriggerDelegate(AnimationEnd));
	}

	public void AnimationEnd(UserTriggerEvent trigger) {
		if (trigger.tag == AnimationEndTriggerTagName) {
			PlayNonLovepassAnimation();
		}
	}

	public void PlayLovepassAnimation() {
		// The wrap mode is set before each Play so the one-shot clip and the looping clip do not
		// take on each other's mode.
		BoneAnimation.wrapMode = WrapMode.Once;
		BoneAnimation.Play(0);
	}

	public void PlayNonLovepassAnimation() {
		BoneAnimation.wrapMode = WrapMode.Loop;
		BoneAnimation.Play(1);
	}
}
