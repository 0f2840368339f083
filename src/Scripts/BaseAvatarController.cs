/*
 * Drives an idle 2D avatar. Update counts down a blink timer every frame and, while movement is
 * enabled, periodically draws a random action (walk, idle or sit) and moves the avatar while
 * walking. Animations are played by sending messages to a shared AvatarAnimationController found
 * by name in Awake. The sit coroutine blocks new draws until it finishes, and Start records the
 * position that bounds the walk.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 2Dアバター(自分・キャラ・お導きキャラ)の基底クラス
/// 歩く・立ち止まる・座るの抽選と左右の移動、瞬き、アバター画像の取得先(PicGetter)を持つ
/// </summary>
public class BaseAvatarController : MonoBehaviour {

	// 歩く範囲(初期位置から左へ)
	private const float WALK_RANGE = 200.0f;
	// 次の抽選までの秒数
	private const int LOT_TIME_MIN = 3;
	/// <summary>
	/// Random.Range on ints excludes the maximum, so draws come every 3 to 7 seconds and blinks
	/// every 2 to 5 seconds.
	/// </summary>
	private const int LOT_TIME_MAX = 8;
	// 座っている秒数
	private const float SIT_DOWN_TIME = 3.0f;
	// 次の瞬きまでの秒数
	private const int BLINK_TIME_MIN = 2;
	private const int BLINK_TIME_MAX = 6;

	public Sprite[] BaseSprite;
	public Animation BaseAnimation;

	protected AvatarAnimationController animController;

	// false: 右から左へ、true: 左から右へ
	protected bool reverseFlag = false;
	public bool ReverseFlag {
		get { return this.reverseFlag; }
	}

	// 抽選と移動を行うか
	protected bool moveFlag = true;
	public bool MoveFlag {
		set { this.moveFlag = value; }
	}

	// 画像の差し替えが済んだか
	protected bool isInitialize = false;
	public bool IsInitialize {
		get { return this.isInitialize; }
	}

	// 次の抽選までの秒数(0なら次のフレームで抽選)
	protected int nextLotTime = 0;
	/// <summary>
	/// Starts at 0, so the first Update with movement enabled draws an action at once.
	/// </summary>
	public int NextLotTime {
		set { this.nextLotTime = value; }
	}

	// 座る〜立つの途中は他のアニメーションを割り込ませない
	private bool nextAnimStrictFlag = false;
	public bool NextAnimStrictFlag {
		get { return this.nextAnimStrictFlag; }
	}

	// アバター画像の取得
	public WWW PicGetter { get; set; }

	// 瞬きアニメーション(派生クラスが表情の差し替えを登録する)
	public BlinkAnimationDelegate BlinkAnimation { get; set; }

	// ミッション依頼中のキャラか
	public bool IsMission { get; set; }

	protected float originX;
	protected float originY;

	/// <summary>
	/// Only Walk moves the avatar each frame in Update; Idle and SitDown leave the position alone.
	/// </summary>
	private AvatarConfig.randomAnimation currentAnimation = AvatarConfig.randomAnimation.Idle;
	private float lotElapsedTime = 0;
	private float nextBlinkTime = 0;

	protected void Awake() {
		this.animController = GameObject.Find("AvatarAnimationController").GetComponent<AvatarAnimationController>();
		this.BaseAnimation = this.gameObject.GetComponent<Animation>();
		this.nextBlinkTime = Random.Range(BLINK_TIME_MIN, BLINK_TIME_MAX);
	}

	protected void Start() {
		this.originX = this.gameObject.transform.localPosition.x;
		this.originY = this.gameObject.transform.localPosition.y;
	}

	protected void Update() {
		// 瞬き
		this.nextBlinkTime -= Time.deltaTime;
		if (this.nextBlinkTime <= 0) {
			this.nextBlinkTime = Random.Range(BLINK_TIME_MIN, BLINK_TIME_MAX);
			if (this.BlinkAnimation != null && this.isInitialize) {
				StartCoroutine(this.BlinkAnimation());
			}
		}

		// Blinking continues while movement is off, but no new action is drawn and walking stops.
		if (!this.moveFlag) {
			return;
		}

		// 次のアニメーションの抽選
		this.lotElapsedTime += Time.deltaTime;
		// Time still accumulates during a sit, but no draw happens until the sit coroutine clears
		// the strict flag.
		if (!this.nextAnimStrictFlag && this.lotElapsedTime >= this.nextLotTime) {
			this.LotAnimation();
		}

		if (this.currentAnimation == AvatarConfig.randomAnimation.Walk) {
			this.Walk();
		}
	}

	/// <summary>
	/// 歩く・立ち止まる・座るを抽選して再生する
	/// </summary>
	private void LotAnimation() {
		this.lotElapsedTime = 0;
		this.nextLotTime = Random.Range(LOT_TIME_MIN, LOT_TIME_MAX);

		// Each of the three actions has a one-in-three chance.
		switch (Random.Range(0, 3)) {
			case 0:
				this.currentAnimation = AvatarConfig.randomAnimation.Walk;
				this.animController.SendMessage("PlayWalkAnimation2D", this.BaseAnimation);
				break;
			case 1:
				this.currentAnimation = AvatarConfig.randomAnimation.Idle;
				this.animController.SendMessage("PlayIdleAnimation2D", this.BaseAnimation);
				break;
			default:
				this.currentAnimation = AvatarConfig.randomAnimation.SitDown;
				StartCoroutine(this.SitDown());
				break;
		}
	}

	/// <summary>
	/// 座って、しばらくしたら立ち上がる
	/// </summary>
	private IEnumerator SitDown() {
		this.nextAnimStrictFlag = true;
		this.animController.SendMessage("PlaySitDownAnimation2D", this.BaseAnimation);
		// Waits the sit-down clip length, looked up by its animation series name, plus
		// SIT_DOWN_TIME seconds.
		yield return new WaitForSeconds(this.BaseAnimation[AvatarConfig.AnimationSeries.SitDown.ToString()].length + SIT_DOWN_TIME);

		// If movement was switched off meanwhile, the avatar stays seated and no redraw is forced,
		// though the strict flag is still cleared.
		if (this.moveFlag) {
			this.animController.SendMessage("PlayStandUpAnimation2D", this.BaseAnimation);
			yield return new WaitForSeconds(this.BaseAnimation[AvatarConfig.AnimationSeries.StandUp.ToString()].length);
			// 立ち上がったら次を抽選
			this.nextLotTime = 0;
		}
		this.nextAnimStrictFlag = false;
	}

	/// <summary>
	/// 初期位置から左へ WALK_RANGE の間を往復する
	/// </summary>
	private void Walk() {
		Vector3 position = this.gameObject.transform.localPosition;
		// Moves left until just past originX - 200, then right until back at originX; with originX
		// 0 it turns once x drops below -200 and again once x reaches 0.
		if (!this.reverseFlag) {
			// Speed is drawn again each frame, from 20 to 49 units per second.
			position.x -= Time.deltaTime * Random.Range(20, 50);
			if (position.x < this.originX - WALK_RANGE) {
				this.reverseFlag = true;
			}
		} else {
			position.x += Time.deltaTime * Random.Range(20, 50);
			if (position.x >= this.originX) {
				this.reverseFlag = false;
			}
		}
		this.gameObject.transform.localPosition = position;
	}
}
