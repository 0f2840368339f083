/*
 * Base behavior for walking pets. Awake picks a wider walk range in three scene indexes. Start
 * records the start position and derives the x range the pet patrols. Update walks the pet back
 * and forth at a random speed, turning at the ends of that range. A touch starts a special
 * animation and stops the walk, and the matching end trigger resumes it. Every animation change is
 * sent as a message to the object named "AvatarAnimationController".
 */
using UnityEngine;
using System.Collections;

using SmoothMoves;

public class BasePetController : MonoBehaviour {

	/// <summary>
	/// When PetLevel equals this value, the LvMax walk and special animations are chosen.
	/// </summary>
	private const int PET_MAX_LEVEL = 5;

	public BoneAnimation BoneAnimation;
	public Material[] BaseMaterials;

	protected GameObject animController;
	protected bool reverseFlag = false;

	protected float originX;
	protected float originY;
	protected float targetMaxX;
	protected float targetMinX;

	protected SoundPlayer petSoundPlayer;

	/// <summary>
	/// Index into BaseMaterials of the material that ChangeImg will swap out. It starts at 0, so
	/// the first swap replaces element 0.
	/// </summary>
	private int currentMatNum = 0;
	/// <summary>
	/// Set only in the scenes listed in Awake. A pet starting near the center then walks no further
	/// left than -30.
	/// </summary>
	private bool isLiving = false;

	public bool ReverseFlag {
		get { return this.reverseFlag; }
	}

	protected bool moveFlag = true;
	[SerializeField]
	public bool MoveFlag {
		set { this.moveFlag = value; }
	}

	public float LeftEndX = -427.0f;
	public float RightEndX = 427.0f;
	public int PetLevel { get; set; }

	public Vector3 PetScale = Vector3.one;

	public GameObject AnimController {
		get { return this.animController; }
		set { this.animController = value; }
	}

	private const float modifyLeftEndX = -80.0f;
	private const float modifyRightEndX = 744.0f;
	private const float leftEndPanelX = -30.0f;
	private const float sizePerPanel = 427.0f;
	private const float sizeCalcRange = 400.0f;

	// Use this for initialization
	protected void Awake() {
		// Found once by name, and used as the target of every animation message.
		this.animController = GameObject.Find("AvatarAnimationController");

		// フィーバー or ルーレット抽選結果or結果は位置を変更
		switch (Application.loadedLevel) {
			case 37: // BUT_I001002: ミッション抽選結果
			case 39: // SCR_K001017: 宝箱抽選
			case 43: // SCR_K001033: フィーバー抽選・表示
				this.LeftEndX = modifyLeftEndX;
				this.RightEndX = modifyRightEndX;
				this.isLiving = true;
				break;
		}
	}

	// Use this for initialization
	protected void Start() {
		this.BoneAnimation.RegisterUserTriggerDelegate(new UserTriggerDelegate(AnimationEnd));

		this.originX = this.gameObject.transform.localPosition.x;
		this.originY = this.gameObject.transform.localPosition.y;

		// 教科書タップとその左右にしかペットが表示されないため、それ以外のパネルの場合
		// 右端と左端にペットが表示されないように初期位置を調整する
		float tmpCenterX = (this.LeftEndX + this.RightEndX) / 2;

		// A start within one 427-unit step of the middle patrols the whole end-to-end range. For
		// example, originX 200 with the defaults gives 0.47.
		if ((((this.originX - tmpCenterX) / sizePerPanel < 1) && ((this.originX - tmpCenterX) / sizePerPanel > -1))) {
			if (this.isLiving) {
				this.targetMinX = leftEndPanelX;
			} else {
				this.targetMinX = this.LeftEndX;
			}
			this.targetMaxX = this.RightEndX;
		} else if (this.originX > this.RightEndX) {
			if (Mathf.FloorToInt((this.originX - tmpCenterX) / sizePerPanel) % 2 == 1) {
				this.targetMinX = Mathf.FloorToInt((this.originX - tmpCenterX) / sizePerPanel) * sizePerPanel + tmpCenterX;
			} else {
				this.targetMinX = (Mathf.FloorToInt((this.originX - tmpCenterX) / sizePerPanel) - 1) * sizePerPanel + tmpCenterX;
			}
			this.targetMaxX = this.targetMinX + sizeCalcRange * 2;
		} else if (this.originX < this.LeftEndX) {
			if (Mathf.Abs(Mathf.CeilToInt((this.originX - tmpCenterX) / sizePerPanel)) % 2 == 1) {
				this.targetMaxX = Mathf.CeilToInt((this.originX - tmpCenterX) / sizePerPanel) * sizePerPanel + tmpCenterX;
			} else {
				this.targetMaxX = (Mathf.CeilToInt((this.originX - tmpCenterX) / sizePerPanel) + 1) * sizePerPanel + tmpCenterX;
			}
			this.targetMinX = this.targetMaxX - sizeCalcRange * 2;
		}

		// ペットの歩行音
		if (this.petSoundPlayer == null) {
			this.petSoundPlayer = SoundPlayer.GetInstance();
		}
	}

	// Update is called once per frame
	protected void Update() {
		// The integer Random.Range excludes its upper bound, so each frame the pet moves at 20 to
		// 49 units per second, picked anew every frame.
		if (this.moveFlag) {
			if (!this.reverseFlag) {
				// WalkAnimation + 移動
				this.gameObject.transform.localPosition = new Vector3(
						this.gameObject.transform.localPosition.x - Time.deltaTime * Random.Range(20, 50),
						this.gameObject.transform.localPosition.y,
						this.gameObject.transform.localPosition.z
				);

				// Turns only after passing the bound, so the pet can overshoot by one frame's
				// step.
				if (this.gameObject.transform.localPosition.x < targetMinX) {
					this.reverseFlag = true;
				}
			} else {
				// WalkAnimation + 移動
				this.gameObject.transform.localPosition = new Vector3(
						this.gameObject.transform.localPosition.x + Time.deltaTime * Random.Range(20, 50),
						this.gameObject.transform.localPosition.y,
						this.gameObject.transform.localPosition.z
				);

				if (this.gameObject.transform.localPosition.x >= targetMaxX) {
					this.reverseFlag = false;
				}
			}
		}
	}

	/// <summary>
	/// The pet subclasses play a tap sound before calling this.
	/// </summary>
	protected virtual void OnTouched() {
		this.SetSpecialAnimation();
	}

	/// <summary>
	/// Each special end tag resumes walking with the matching walk animation. Other tags change
	/// nothing.
	/// </summary>
	protected void AnimationEnd(UserTriggerEvent triggerEvent) {
		// スペシャルアニメーション終了時
		if (triggerEvent.tag == "SpecialAnimationEnd") {
			moveFlag = true;
			animController.SendMessage("PetPlayWalkAnimation", this.BoneAnimation);
		}

		if (triggerEvent.tag == "LvMaxSpecialAnimationEnd") {
			moveFlag = true;
			animController.SendMessage("PetPlayWalkLvMaxAnimation", this.BoneAnimation);
		}
	}

	/// <summary>
	/// changeNum is 1-based, so 1 selects BaseMaterials[0]. Values below 1 or above the array
	/// length are ignored.
	/// </summary>
	public void ChangeImg(int changeNum) {
		if (changeNum < 1 || changeNum > this.BaseMaterials.Length) {
			return;
		}

		changeNum--;

		Material beforeMaterial = this.BaseMaterials[this.currentMatNum];
		Material afterMaterial = this.BaseMaterials[changeNum];

		this.BoneAnimation.SwapMaterial(beforeMaterial, afterMaterial);

		this.currentMatNum = changeNum;
	}

	/// <summary>
	/// Waits one frame, then picks the walk animation by level.
	/// </summary>
	public IEnumerator SetWalkAnimation() {
		yield return 0;
		if (this.PetLevel == PET_MAX_LEVEL) {
			animController.SendMessage("PetPlayWalkLvMaxAnimation", this.BoneAnimation);
		} else {
			animController.SendMessage("PetPlayWalkAnimation", this.BoneAnimation);
		}
	}

	/// <summary>
	/// Walking stays stopped until AnimationEnd receives the matching end tag.
	/// </summary>
	public void SetSpecialAnimation() {
		moveFlag = false;
		if (this.PetLevel == PET_MAX_LEVEL) {
			animController.SendMessage("PetPlaySpecialLvMaxAnimation", this.BoneAnimation);
		} else {
			animController.SendMessage("PetPlaySpecialAnimation", this.BoneAnimation);
		}
	}
}
