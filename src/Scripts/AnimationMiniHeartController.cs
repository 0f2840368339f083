/*
 * Listens for user triggers from the assigned bone animation: a "ToLoopMax" trigger switches to
 * the "[Loop]Max" clip, and an "UnActive" trigger deactivates this game object. Any other tag is
 * ignored. The listener is registered in Start, so BoneAnimation must be assigned by then.
 */
using UnityEngine;

using SmoothMoves;

public class AnimationMiniHeartController : MonoBehaviour {

	private const string AnimationEndTriggerTagName = "ToLoopMax";
	private const string AnimationUnActiveTriggerTagName = "UnActive";

	public BoneAnimation BoneAnimation;

	// ミニハートに関しての処理
	void Start() {
		BoneAnimation.RegisterUserTriggerDelegate(new UserTriggerDelegate(AnimationEnd));
	}

	public void AnimationEnd(UserTriggerEvent trigger) {
		switch (trigger.tag)
		{
			case AnimationEndTriggerTagName:
				PlayLoopMaxAnimation();
				break;
			case AnimationUnActiveTriggerTagName:
				UnActiveObj();
				break;
		}
	}

	private void PlayLoopMaxAnimation() {
		Debug.Log("PlayLoopMaxAnimation");
		BoneAnimation.Play("[Loop]Max");
	}

	private void UnActiveObj() {
		this.gameObject.SetActive(false);
	}
}
