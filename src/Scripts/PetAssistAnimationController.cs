/*
 * Destroys its own game object on the first frame after more than one second of summed frame time
 * has passed.
 */
using UnityEngine;

using SmoothMoves;

public class PetAssistAnimationController : MonoBehaviour {

	private const float AnimationPlayTime = 1.0f;

	private float elapsedTime = 0.0f;
	private bool isDestroy = false;

	void Update() {
		this.elapsedTime += Time.deltaTime;
		if (this.elapsedTime > AnimationPlayTime) {
			this.isDestroy = true;
		}

		if (this.isDestroy) {
			this.isDestroy = false;
			Destroy(this.gameObject);
		}
	}
}
