/*
 * Backs one gacha panel on the top screen. Its child objects are looked up once in Awake by name.
 * After the list reply sets its data and controller, it picks the play button sprite by payment
 * type and loads the banner image from the server.
 */
using UnityEngine;
using Lanleto.Constant;

public class GachaTopInfoController : MonoBehaviour {
	#region 定数
	private const string ObjectNameGachaInfoBg		= "GachaInfoBg";		// ガチャ画像オブジェクト名
	private const string ObjectNameGachaPlayButton	= "GachaPlayButton";	// ガチャボタンオブジェクト名
	private const string SpriteNameBtnGachalistPlayDaia = "BtnGachalistDaiaPlay";	// スプライト名 ガチャ詳細：ダイヤ消費
	private const string SpriteNameBtnGachalistPlayPero = "BtnGachalistPeroPlay";	// スプライト名 ガチャ詳細：ペロ消費

	#endregion

	#region メンバ変数
	private GameObject	GachaImage;
	private GameObject	GachaPlayButton;
	#endregion
	#region プロパティ
	public Gacha GachaData { get; set; }				// ガチャデータ
	public GachaTopController TopController { get; set; }	// ガチャトップコントローラ
	#endregion
	#region 関数

	private void Awake() {
		GachaImage		= this.gameObject.transform.Find(ObjectNameGachaInfoBg).gameObject;
		GachaPlayButton	= this.gameObject.transform.Find(ObjectNameGachaPlayButton).gameObject;
	}

	public void SetGachaImage() {
		// Without data or an image file name, the panel is left unchanged.
		if (GachaData != null && ! string.IsNullOrEmpty(GachaData.ListImage)) {

			// ガチャ切り替えタイプ判定
			UISprite PlayBtnSprite	= GachaPlayButton.transform.FindChild("Background").GetComponent<UISprite>();
			bool isUseAppliPoint = false;

			// Gachas paid with points show the pero button sprite; all others show the diamond
			// one.
			isUseAppliPoint = GachaKeepData.isUseAppliPointGacha (GachaData);

			if(isUseAppliPoint) {
				PlayBtnSprite.spriteName = SpriteNameBtnGachalistPlayPero;
			} else {
				PlayBtnSprite.spriteName = SpriteNameBtnGachalistPlayDaia;
			}

			string gachaImageUrl = "http://room.game.example/" + GachaData.ListImage;
			// The image is loaded in a coroutine and placed at the image object's current local
			// position.
			StartCoroutine(NGUIImageSetter.ImgSetUrl(gachaImageUrl, GachaImage, GachaImage.transform.localPosition));
		}
	}

	/// <summary>
	/// Does nothing until a gacha has been assigned; TopController is set in the same step, so it
	/// is available here as well.
	/// </summary>
	private void OnSelectBtn() {
		if(GachaData != null){
			TopController.SetSelectGachaData(GachaData);
		}
	}
	#endregion
}
