using UnityEngine;

using SmoothMoves;

public class RabbitController : BasePetController {

	private const string SePetTap = "se.u17.mp3";

	// Use this for initialization
	void Awake() {
		base.Awake();
	}

	// Use this for initialization
	void Start() {
		base.Start();
	}

	// Update is called once per frame
	void Update() {
		base.Update();

		if (this.moveFlag) {
			if (!this.reverseFlag) {
				// WalkAnimation + 移動
				this.gameObject.transform.localScale = new Vector3(this.PetScale.x * -1, this.PetScale.y, this.PetScale.z);
			} else {
				this.gameObject.transform.localScale = this.PetScale;
			}
		}
	}

	protected override void OnTouched() {
		// The tap sound plays before the base handler starts the special animation.
		this.petSoundPlayer.Play(SePetTap, SoundPlayer.UseType.ExclusiveSE);

		base.OnTouched();
	}
}
