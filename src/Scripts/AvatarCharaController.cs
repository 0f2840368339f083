/*
 * Builds a character avatar from a per-character sprite sheet fetched by ChangeAvatarImg. The
 * image is cut into parts using the rectangles of a local template sheet and the CharaSpritePivot
 * pivots. The parts are assigned to the SpriteRenderers under the "_All" child by object name, and
 * the eye, eyebrow and mouth variants are kept for the expression methods. Awake loads the
 * template and wires the download callback and the blink delegate. changeTexture sets
 * isInitialize, and until then every expression method does nothing. While moveFlag is set, Update
 * mirrors the object horizontally to match the walking direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SmoothMoves;

public class AvatarCharaController : BaseAvatarController {

	// キャラアバターのテクスチャ
	private const string TextureSelfAvatarPath = "Avatar/2DCharaAvatar";

	public int CharaId { get; set; }
	public String CharaSnsId { get; set; }

	/// <summary>
	/// Filled by changeTexture with the eye, eyebrow and mouth variants, keyed by part, and read by
	/// the expression methods.
	/// </summary>
	private Dictionary<AvatarConfig.CharaSpriteParts, Sprite> expressionSprite;
	public Dictionary<AvatarConfig.CharaSpriteParts,Sprite> ExpressionSprite { get { return this.expressionSprite; } set { this.expressionSprite = value; } }

	/// <summary>
	/// Slots 0, 1 and 2 hold the eyebrow, eye and mouth renderers found by changeTexture, and the
	/// expression methods write to these fixed positions.
	/// </summary>
	private SpriteRenderer[] expressionRenderer;
	public SpriteRenderer[] ExpressionRenderer { get { return this.expressionRenderer; } set { this.expressionRenderer = value; } }
	/// <summary>
	/// Rectangle of each template sprite, indexed like BaseSprite. The same rectangles are cut from
	/// the downloaded texture.
	/// </summary>
	private Rect[] baseRects;

	// デリゲート
	private TextureDownloadEndDelegate textureDownkloadEnd;

	#region Unity EventHandler method

	private void Awake() {
		Debug.Log("CharaAvatar Awake() ");
		base.Awake();

		this.expressionSprite = new Dictionary<AvatarConfig.CharaSpriteParts, Sprite>();
		this.expressionRenderer = new SpriteRenderer[3];

		// The template's sprite order gives the part index, so it has to line up with the
		// CharaSpriteParts values and the CharaSpritePivot entries that changeTexture uses.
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
				// An x scale of -100 or 100 mirrors the sprite. These signs are the reverse of the
				// ones AvatarSelfController uses for the same reverseFlag.
				this.gameObject.transform.localScale = new Vector3(-100, 100, 1);
			} else {
				this.gameObject.transform.localScale = new Vector3(100, 100, 1);
			}
		}
	}

	#endregion

	public IEnumerator ChangeAvatarImg() {
		// Without an id nothing is fetched, and the avatar keeps its template sprites.
		if (string.IsNullOrEmpty(this.CharaSnsId)) {
			yield break;
		}

		String avatarUrl = string.Format("{0}{1}{2}{3}?v={4}",
				"http://avatar.example/public_api/self_image/9/",
				this.CharaSnsId,
				"_spritecharasmall",
				".png",
				46.ToString()
		);

		this.PicGetter = new WWW(avatarUrl);

		yield return this.PicGetter;

		float elapsedTime = 0;

		// Polls every frame until the request is done, and gives up once the summed frame time
		// reaches 10 seconds.
		while (!this.PicGetter.isDone) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 10.0f) {
				break;
			}
			yield return null;
		}

		// A timeout or any error text ends the coroutine before changeTexture, so isInitialize
		// stays false and expressions stay disabled.
		if (!(this.PicGetter.isDone && string.IsNullOrEmpty(this.PicGetter.error))) {
			Debug.Log("error");
			yield break;
		}

		// LoadImageIntoTexture replaces the texture's contents with the image, so 1024x1024 is
		// only the starting size.
		Texture2D tex = new Texture2D(1024, 1024, TextureFormat.ARGB4444, false);
		this.PicGetter.LoadImageIntoTexture(tex);

		this.textureDownkloadEnd(tex);
	}

	private delegate void TextureDownloadEndDelegate(Texture2D tex);

	/// <summary>
	/// Creates one sprite per template rectangle, then sets sprites on renderers by name.
	/// Underscores are stripped and the rest is parsed as a CharaSpriteParts name, whose value
	/// indexes the sprites; for example "_Eye" becomes "Eye". A name that is not a part name makes
	/// Enum.Parse throw.
	/// </summary>
	private void changeTexture(Texture2D tex) {
		Sprite[] sprites = new Sprite[this.BaseSprite.Length];
		// -- SpriteSheetを構成しているそれぞれのボーン単位のSpriteに
		//    サムネの画像を貼り付ける。
		for (int index = 0; index < this.baseRects.Length; index++) {
			// The downloaded image must share the template's layout, because each part is cut at
			// the template rectangle's position.
			sprites[index] = Sprite.Create(tex, this.baseRects[index], AvatarConfig.CharaSpritePivot[index]);
			switch (index) {
				case (int)AvatarConfig.CharaSpriteParts.Eye:
					expressionSprite[AvatarConfig.CharaSpriteParts.Eye] = sprites[index];
					break;
				case (int)AvatarConfig.CharaSpriteParts.Eye2:
					expressionSprite[AvatarConfig.CharaSpriteParts.Eye2] = sprites[index];
					break;
				case (int)AvatarConfig.CharaSpriteParts.Eye3:
					expressionSprite[AvatarConfig.CharaSpriteParts.Eye3] = sprites[index];
					break;
				case (int)AvatarConfig.CharaSpriteParts.Eyebrow:
					expressionSprite[AvatarConfig.CharaSpriteParts.Eyebrow] = sprites[index];
					break;
				case (int)AvatarConfig.CharaSpriteParts.Eyebrow2:
					expressionSprite[AvatarConfig.CharaSpriteParts.Eyebrow2] = sprites[index];
					break;
				case (int)AvatarConfig.CharaSpriteParts.Mouth:
					expressionSprite[AvatarConfig.CharaSpriteParts.Mouth] = sprites[index];
					break;
				case (int)AvatarConfig.CharaSpriteParts.Mouth2:
					expressionSprite[AvatarConfig.CharaSpriteParts.Mouth2] = sprites[index];
					break;
			}
		}

		// Only the children of "_All" and their own children are visited. Deeper objects keep
		// their sprites.
		Transform tmp_transfoam = this.gameObject.transform.FindChild("_All");
		foreach (Transform child in tmp_transfoam) {
			// -- 子オブジェクト: Head の差し替え
			if (child.gameObject.GetComponent<SpriteRenderer>() != null) {
				string FixTransfoamName = child.gameObject.name.Replace("_","");
				child.gameObject.GetComponent<SpriteRenderer>().sprite = sprites[(int)Enum.Parse(typeof(AvatarConfig.CharaSpriteParts),FixTransfoamName)];
			}

			// Tests the avatar root, which already has "_All" as a child, so the children of every
			// child are visited.
			if (this.gameObject.transform.childCount > 0 ) {
				foreach (Transform innerChild in child) {
					string FixTransfoamName = innerChild.gameObject.name.Replace("_","");
					// Only the base Eyebrow, Eye and Mouth renderers are captured, into slots 0, 1
					// and 2.
					if ( FixTransfoamName == Enum.GetName(typeof(AvatarConfig.CharaSpriteParts),AvatarConfig.CharaSpriteParts.Eyebrow)){ //眉毛
						this.expressionRenderer[0] = innerChild.GetComponent<SpriteRenderer>();
					}else if (FixTransfoamName == Enum.GetName(typeof(AvatarConfig.CharaSpriteParts),AvatarConfig.CharaSpriteParts.Eye)){ //目
						this.expressionRenderer[1] = innerChild.GetComponent<SpriteRenderer>();
					}else if (FixTransfoamName == Enum.GetName(typeof(AvatarConfig.CharaSpriteParts),AvatarConfig.CharaSpriteParts.Mouth)){ //口
						this.expressionRenderer[2] = innerChild.GetComponent<SpriteRenderer>();
					}

					if (innerChild.gameObject.GetComponent<SpriteRenderer>() != null) {
						innerChild.GetComponent<SpriteRenderer>().sprite = sprites[(int)Enum.Parse(typeof(AvatarConfig.CharaSpriteParts),FixTransfoamName)];
					}
				}
			}
		}
		// Set only after every renderer has its sprite, which enables the expression methods and
		// the blink.
		isInitialize = true;
	}

	// 表情
	// 笑
	public void ExpressionChangeSmile() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[0].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eyebrow]; 
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eye3]; 
			this.expressionRenderer[2].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Mouth]; 
		}
	}

	// 通常
	public void ExpressionChangeNormal() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[0].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eyebrow];
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eye];
			this.expressionRenderer[2].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Mouth];
		}
	}

	// 悲しみ
	public void ExpressionChangeSad() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[0].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eyebrow];
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eye];
			this.expressionRenderer[2].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Mouth2];
		}
	}

	// 瞬き
	public IEnumerator ExpressionChangeBlink() {
		if (expressionRenderer != null && isInitialize) {
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eye2];
			yield return new WaitForSeconds(0.2f);
			this.expressionRenderer[1].sprite = this.expressionSprite[AvatarConfig.CharaSpriteParts.Eye];		
		}

		yield return null;
	}
}
