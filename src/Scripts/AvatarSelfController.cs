/*
 * Drives the player's own avatar. It fetches a per-user sprite sheet, cuts it with the template's
 * rectangles and the SelfSpritePivot pivots, assigns the parts by object name under "_All", and
 * swaps eyebrow, eye and mouth sprites for expressions once isInitialize is set. It also reacts
 * when it touches a character avatar. If the character's id equals the route id stored in
 * PlayerPrefs and neither avatar is locked by NextAnimStrictFlag, both stop, move to the same row
 * and are turned to match. A love animation is then requested for each, and nextLotTime is reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SmoothMoves;

public class AvatarSelfController : BaseAvatarController {

	#region define

	// Publicプロパティ
	private string userID = string.Empty;
	/// <summary>
	/// Forms part of the download URL. While it is empty, ChangeAvatarImg returns at once.
	/// </summary>
	public string UserID { get { return this.userID; } set { this.userID = value; } }
	private bool isMateAvatar = false;
	/// <summary>
	/// When true, collisions with character avatars are ignored.
	/// </summary>
	public bool IsMateAvatar { get { return this.isMateAvatar; } set { this.isMateAvatar = value; } }

	// 自分アバターのテクスチャ
	private const string TextureSelfAvatarPath = "Avatar/2DSelfAvatar";

	/// <summary>
	/// Filled by changeTexture with the eye, eyebrow and mouth variants, keyed by part.
	/// </summary>
	private Dictionary<AvatarConfig.SelfSpriteParts, Sprite> expressionSprite;
	public Dictionary<AvatarConfig.SelfSpriteParts,Sprite> ExpressionSprite { get { return this.expressionSprite; } set { this.expressionSprite = value; } }

	/// <summary>
	/// Slots 0, 1 and 2 hold the eyebrow, eye and mouth renderers found in changeTexture.
	/// </summary>
	private SpriteRenderer[] expressionRenderer;
	public SpriteRenderer[] ExpressionRenderer { get { return this.expressionRenderer; } set { this.expressionRenderer = value; } }
	/// <summary>
	/// Rectangle of each template sprite, indexed like BaseSprite, and reused to cut the downloaded
	/// image.
	/// </summary>
	private Rect[] baseRects;

	// デリゲート
	private TextureDownloadEndDelegate textureDownkloadEnd;

	private delegate void TextureDownloadEndDelegate(Texture2D tex);

	#endregion

	#region Unity EventHandler method

	private void Awake() {
		base.Awake();

		this.expressionSprite = new Dictionary<AvatarConfig.SelfSpriteParts, Sprite>();
		this.expressionRenderer = new SpriteRenderer[3];

		// The template's sprite order must line up with the SelfSpriteParts values and the
		// SelfSpritePivot entries, because changeTexture maps between them by index.
		this.BaseSprite = Resources.LoadAll<Sprite>(TextureSelfAvatarPath);
		baseRects = new Rect[this.BaseSprite.Length];

		this.textureDownkloadEnd = new TextureDownloadEndDelegate(changeTexture);

		for (int i = 0; i < this.BaseSprite.Length; i++){
			baseRects[i] = this.BaseSprite[i].rect;
		}

		// 表情変更用アニメーションを登録
		this.BlinkAnimation = new BlinkAnimationDelegate(ExpressionChangeBlink);
	}

	// Use this for initialization
	private void Start() {
		base.Start();
	}

	// Update is called once per frame
	private new void Update() {
		base.Update();

		if (moveFlag) {
			if (!this.reverseFlag) {
				// A positive x scale is used while reverseFlag is false, which is the opposite of
				// the character avatar.
				this.gameObject.transform.localScale = new Vector3(100, 100, 1);
			} else {
				this.gameObject.transform.localScale = new Vector3(-100, 100, 1);
			}
		}
	}

	/// <summary>
	/// Reacts only to colliders whose object has an AvatarCharaController, and only when this
	/// avatar is not a mate avatar.
	/// </summary>
	private void OnTriggerEnter(Collider collider) {
		if ((null != collider.GetComponent<AvatarCharaController>()) && !IsMateAvatar) {
			GameObject charaObject = collider.gameObject;
			AvatarCharaController tmpCharaController = charaObject.GetComponent<AvatarCharaController>();
			var tmpCharaAnimation = charaObject.GetComponent<Animation>();

			// Continues only when the character id and the stored m_route_id are both non-zero and
			// equal; a missing key reads as 0. For example, CharaId 3 with m_route_id 3 goes on,
			// while 3 with 5, or any id with a route of 0, returns.
			if (tmpCharaController.CharaId == 0 || PlayerPrefs.GetInt("m_route_id") == 0 || (PlayerPrefs.GetInt("m_route_id") != 0 && tmpCharaController.CharaId != PlayerPrefs.GetInt("m_route_id"))) {
				return;
			}

			// If either avatar has NextAnimStrictFlag set, neither is changed.
			if (NextAnimStrictFlag || tmpCharaController.NextAnimStrictFlag) {
				return;
			}

			// SCR003 ルーレットのみ抽選予約が無いためGO
			if (Application.loadedLevel == 39) {
				return;
			}

			// 壺トラ中で同じルートの場所にいる場合は最優先でラブ
			moveFlag = false;
			tmpCharaController.MoveFlag = false;
			// Both avatars are placed at this avatar's originY, so they end up on one row.
			this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, originY, this.gameObject.transform.localPosition.z);
			charaObject.transform.localPosition = new Vector3(charaObject.transform.localPosition.x, originY, charaObject.transform.localPosition.z);

			//それぞれの方向によって大きさを合わせる
			if ((reverseFlag == tmpCharaController.ReverseFlag) && ((!reverseFlag && this.gameObject.transform.localPosition.x < charaObject.transform.localPosition.x) || (reverseFlag && this.gameObject.transform.localPosition.x > charaObject.transform.localPosition.x))) {
				this.gameObject.transform.localScale = new Vector3(charaObject.transform.localScale.x, this.gameObject.transform.localScale.y, this.gameObject.transform.localScale.z);
			} else {
				charaObject.transform.localScale = new Vector3(this.gameObject.transform.localScale.x, charaObject.transform.localScale.y, charaObject.transform.localScale.z);
			}

			// SendMessage calls PlayLoveAnimation2D on the controller object twice, once with this
			// avatar's BaseAnimation and once with the character's Animation component.
			animController.SendMessage("PlayLoveAnimation2D", this.BaseAnimation);
			animController.SendMessage("PlayLoveAnimation2D", tmpCharaAnimation);
			this.nextLotTime = 0;
		}
	}

	public IEnumerator ChangeAvatarImg() {
		// With no user id there is nothing to fetch, and the template sprites stay in place.
		if (string.IsNullOrEmpty(this.UserID)) {
			yield break;
		}

		// The id and suffix are joined before formatting, which gives the same URL shape as the
		// character avatar's.
		String avatarUrl = string.Format("{0}{1}{2}?v={3}",
				"http://avatar.example/public_api/self_image/9/",
				this.UserID + "_spriteselfsmall",
				".png",
				46.ToString()
				);

		this.PicGetter = new WWW(avatarUrl);

		yield return this.PicGetter;

		float elapsedTime = 0;

		// Waits frame by frame until the request is done, for at most 10 seconds of summed frame
		// time.
		while (!this.PicGetter.isDone) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 10.0f) {
				break;
			}
			yield return null;
		}

		// On a timeout or an error, the URL and the error are logged and the sprites are left as
		// they are, so isInitialize stays false.
		if (!(this.PicGetter.isDone && string.IsNullOrEmpty(this.PicGetter.error))) {
			Debug.Log("error");
			Debug.Log(this.PicGetter.url);
			Debug.Log(this.PicGetter.error);
			yield break;
		}

		// LoadImageIntoTexture replaces the contents with the downloaded image, so 1024x1024 is
		// only a starting size.
		Texture2D tex = new Texture2D(1024, 1024, TextureFormat.ARGB4444, false);
		this.PicGetter.LoadImageIntoTexture(tex);

		this.textureDownkloadEnd(tex);
	}

	/// <summary>
	/// Creates a sprite for every template rectangle, stores the expression variants, and then
	/// assigns sprites by object name. Underscores are removed and the name is parsed as
	/// SelfSpriteParts to index the sprites, so "_Mouth" uses the Mouth sprite. A name that is not
	/// a part makes Enum.Parse throw.
	/// </summary>
	private void changeTexture(Texture2D tex) {
		Sprite[] sprites = new Sprite[this.BaseSprite.Length];
		// -- SpriteSheetを構成しているそれぞれのボーン単位のSpriteに
		//    サムネの画像を貼り付ける。
		for (int index = 0; index < this.baseRects.Length; index++) {
			// The downloaded sheet must use the template's layout, since each part is cut at the
			// template rectangle.
			sprites[index] = Sprite.Create(tex, this.baseRects[index], AvatarConfig.SelfSpritePivot[index]);
			switch (index) {
				case (int)AvatarConfig.SelfSpriteParts.Eye:
					expressionSprite[AvatarConfig.SelfSpriteParts.Eye] = sprites[index];
					break;
				case (int)AvatarConfig.SelfSpriteParts.Eye2:
					expressionSprite[AvatarConfig.SelfSpriteParts.Eye2] = sprites[index];
					break;
				case (int)AvatarConfig.SelfSpriteParts.Eye3:
					expressionSprite[AvatarConfig.SelfSpriteParts.Eye3] = sprites[index];
					break;
				case (int)AvatarConfig.SelfSpriteParts.Eyebrow:
					expressionSprite[AvatarConfig.SelfSpriteParts.Eyebrow] = sprites[index];
					break;
				case (int)AvatarConfig.SelfSpriteParts.Eyebrow2:
					expressionSprite[AvatarConfig.SelfSpriteParts.Eyebrow2] = sprites[index];
					break;
				case (int)AvatarConfig.SelfSpriteParts.Mouth:
					expressionSprite[AvatarConfig.SelfSpriteParts.Mouth] = sprites[index];
					break;
				case (int)AvatarConfig.SelfSpriteParts.Mouth2:
					expressionSprite[AvatarConfig.SelfSpriteParts.Mouth2] = sprites[index];
					break;
			}
		}

		// Walks two levels: the children of "_All" and their children.
		Transform tmp_transfoam = this.gameObject.transform.FindChild("_All");
		foreach (Transform child in tmp_transfoam) {
			// -- 子オブジェクト: Head の差し替え
			if (child.gameObject.GetComponent<SpriteRenderer>() != null) {
				string FixTransfoamName = child.gameObject.name.Replace("_","");
				child.gameObject.GetComponent<SpriteRenderer>().sprite = sprites[(int)Enum.Parse(typeof(AvatarConfig.SelfSpriteParts),FixTransfoamName)];
			}

			// The root always has at least the "_All" child here, so the inner loop runs for every
			// child.
			if (this.gameObject.transform.childCount > 0 ) {
				foreach (Transform innerChild in child) {
					string FixTransfoamName = innerChild.gameObject.name.Replace("_","");
					// Only the base Eyebrow, Eye and Mouth renderers fill slots 0, 1 and 2. The
					// variants are reached only through sprite swaps.
					if ( FixTransfoamName == Enum.GetName(typeof(AvatarConfig.SelfSpriteParts),AvatarConfig.SelfSpriteParts.Eyebrow)){ //眉毛
						this.expressionRenderer[0] = innerChild.GetComponent<SpriteRenderer>();
					}else if (FixTransfoamName == Enum.GetName(typeof(AvatarConfig.SelfSpriteParts),AvatarConfig.SelfSpriteParts.Eye)){ //目
						this.expressionRenderer[1] = innerChild.GetComponent<SpriteRenderer>();
					}else if (FixTransfoamName == Enum.GetName(typeof(AvatarConfig.SelfSpriteParts),AvatarConfig.SelfSpriteParts.Mouth)){ //口
						this.expressionRenderer[2] = innerChild.GetComponent<SpriteRenderer>();
					}

					if (innerChild.gameObject.GetComponent<SpriteRenderer>() != null) {
						innerChild.GetComponent<SpriteRenderer>().sprite = sprites[(int)Enum.Parse(typeof(AvatarConfig.SelfSpriteParts),FixTransfoamName)];
					}
				}
			}
		}
		// Set last, once every renderer has a sprite. The expression methods check it before
		// touching any slot.
		isInitialize = true;
	}

	#endregion

	#region 表情を変更
	// 笑
	public void ExpressionChangeSmile() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[0].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eyebrow]; 
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eye2]; 
			this.expressionRenderer[2].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Mouth]; 
		}
	}

	// 通常
	public void ExpressionChangeNormal() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[0].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eyebrow];
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eye];
			this.expressionRenderer[2].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Mouth];
		}
	}

	// 悲しみ
	public void ExpressionChangeSad() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[0].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eyebrow2];
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eye3];
			this.expressionRenderer[2].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Mouth2];
		}
	}

	// 瞬き
	public IEnumerator ExpressionChangeBlink() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eye3];
			yield return new WaitForSeconds(0.2f);
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.SelfSpriteParts.Eye];		
		}

		yield return null;
	}

	#endregion
}
