/*
 * Shows one of six kinds of mate notification in a popup: an exchange request, a gift, a mate
 * request, a finished exchange, a title rank-up, or an accepted mate request. Awake caches the
 * shared title and message labels and each kind's child panel by name. SetParam must run after
 * Awake. It stores the API dictionary and reads the integer "screen_type" to pick a branch. That
 * branch activates one panel, fills the labels from the dictionary, places the message label, and
 * notes up to two image URLs with their target objects. Those images are then loaded by
 * coroutines. A type of 0 or an unlisted value changes no panel, label or image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Mypage
{
	/// <summary>
	/// ペロ友情報ポップアップウィンドウ制御.
	/// </summary>
	public class MateInformationPopUpWindowController : MonoBehaviour
	{
		#region 定数
		/// <summary>
		/// TitleLabel名.
		/// </summary>
		private const string ObjectNameTitleLabel = "TitleLabel";
		
		/// <summary>
		/// MessageLabel名.
		/// </summary>
		private const string ObjectNameMessageLabel = "MessageLabel";
		
		/// <summary>
		/// 交換オブジェクト名.
		/// </summary>
		private const string ObjectNameExchange = "Exchange";
		
		/// <summary>
		/// 自分の懐き度アイテム名.
		/// </summary>
		private const string ObjectNameMyPetItemImage = "MyPetItemImage";
		
		/// <summary>
		/// 交換許可ボタン.
		/// </summary>
		private const string ObjectNameExchangeConsentButton = "ExchangeConsentButton";
		
		/// <summary>
		/// 交換アイテム画像名.
		/// </summary>
		private const string ObjectNameExchangeItemImage = "ExchangeItemImage";
		
		/// <summary>
		/// 交換アイテム数ラベル名.
		/// </summary>
		private const string ObjectNameCountLabel = "CountLabel";
		
		/// <summary>
		/// 贈り物オブジェクト名.
		/// </summary>
		private const string ObjectNamePresent = "Present";
		
		/// <summary>
		/// 贈り物ボタン名.
		/// </summary>
		private const string ObjectNamePresentItemImage = "PresentItemImage";
		
		/// <summary>
		/// ペロトモ申請オブジェクト名.
		/// </summary>
		private const string ObjectNameMateRequest = "MateRequest";
		
		/// <summary>
		/// ペロトモ申請ユーザー画像名.
		/// </summary>
		private const string ObjectNameRequestUserImage = "RequestUserImage";
		
		/// <summary>
		/// ペロトモ申請ペットアイコン名.
		/// </summary>
		private const string ObjectNameRequestUserPetImage = "RequestUserPetImage";
		
		/// <summary>
		/// 称号UPオブジェクト名.
		/// </summary>
		private const string ObjectNameRankUp = "RankUp";
		
		/// <summary>
		/// 詳細背景名.
		/// </summary>
		private const string ObjectNameDetailBackground = "DetailBackground";
		
		/// <summary>
		/// 交換完了名.
		/// </summary>
		private const string ObjectNameExchangeComlete = "ExchangeComplete";
		
		/// <summary>
		/// 交換完了ペットアイテム名.
		/// </summary>
		private const string ObjectNameExchangeCompItemImage = "ExchangeCompleteItemImage";
		
		/// <summary>
		/// ペロトモ申請完了オブジェクト名.
		/// </summary>
		private const string ObjectNameMateRequestFinish = "MateRequestFinish";
		
		/// <summary>
		/// タイトルテキスト（交換）.
		/// </summary>
		private const string TextExchangeTitle = "{0}さんからお願いが来てるよ！";
		
		/// <summary>
		/// 詳細テキスト（交換）.
		/// </summary>
		private const string TextExchangeMessage = "[f7398e]「{0}」[5c4a54]が欲しいん\nだけど、交換してくれない？";
		
		/// <summary>
		/// タイトルテキスト（プレゼント）.
		/// </summary>
		private const string TextPresentTitle = "{0}さんからの贈り物が来てるよ！";
		
		/// <summary>
		/// 詳細テキスト（プレゼント）.
		/// </summary>
		private const string TextPresentMessage = "[f7398e]「{0}」[5c4a54]をあげるよ!";
		
		/// <summary>
		/// タイトルテキスト（ペロトモ）.
		/// </summary>
		private const string TextMateRequestTitle = "{0}さんから仲間申請が来てるよ！";
		
		/// <summary>
		/// 詳細テキスト（ペロトモ）.
		/// </summary>
		private const string TextMateRequestMessage = "[f7398e]{0} さん[5c4a54]\n\nおうち Lv:{1}\n魅力     :{2}";
		
		/// <summary>
		/// タイトルテキスト（称号UP）.
		/// </summary>
		private const string TextRankUpTitle = "おめでとう!\n魅力UPで称号が上がったよ";
		
		/// <summary>
		/// 詳細テキスト（称号UP）.
		/// </summary>
		private const string TextRankUpMessage = "「{0}」\n↓\n「[f7398e]{1}[5c4a54]」\n収穫時ペロ{2}UP";
		
		/// <summary>
		/// アイテム数テキスト.
		/// </summary>
		private const string TextCountLabel = "1/{0}";
		
		/// <summary>
		/// タイトルテキスト（交換完了）.
		/// </summary>
		private const string TextReceieveCompTitle = "{0}さんが\n{1}と交換してくれたよ!";
		
		/// <summary>
		/// タイトルテキスト（ペロトモ申請完了）.
		/// </summary>
		private const string TextMateRequestFinishTitle = "{0}さんが仲間承認をしてくれたよ！";
		
		/// <summary>
		/// apiから受け取るデータのキー"screen_type".
		/// </summary>
		private const string ApiReceiveDataKeyScreenType = "screen_type";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_id".
		/// </summary>
		private const string ApiReceiveDataKeyMateId = "mate_id";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_name".
		/// </summary>
		private const string ApiReceiveDataKeyMateName = "mate_name";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_avatar_url".
		/// </summary>
		private const string ApiReceieveDataKeyMateThumbUrl = "mate_avatar_url";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_pet_item_id".
		/// </summary>
		private const string ApiReceiveDataKeyMatePetItemId = "mate_pet_item_id";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_pet_item_name".
		/// </summary>
		private const string ApiReceiveDataKeyMatePetItemName = "mate_pet_item_name";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_pet_item_url".
		/// </summary>
		private const string ApiReceiveDataKeyMatePetItemUrl = "mate_pet_item_url";
		
		/// <summary>
		/// apiから受け取るデータのキー"pet_item_id".
		/// </summary>
		private const string ApiReceiveDataKeyPetItemId = "pet_item_id";
		
		/// <summary>
		/// apiから受け取るデータのキー"pet_item_name".
		/// </summary>
		private const string ApiReceiveDataKeyPetItemName = "pet_item_name";
		
		/// <summary>
		/// apiから受け取るデータのキー"pet_item_count".
		/// </summary>
		private const string ApiReceiveDataKeyPetItemCount = "pet_item_count";
		
		/// <summary>
		/// apiから受け取るデータのキー"pet_item_url".
		/// </summary>
		private const string ApiReceiveDataKeyPetItemUrl = "pet_item_url";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_pet_type".
		/// </summary>
		private const string ApiReceiveDataKeyMatePetType = "mate_pet_type";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_avatar_pet_id".
		/// </summary>
		private const string ApiReceiveDataKeyMateAvatarPetId = "mate_avatar_pet_id";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_town_level_id".
		/// </summary>
		private const string ApiReceiveDataKeyMateTownLevelId = "mate_town_level_id";
		
		/// <summary>
		/// apiから受け取るデータのキー"mate_charm".
		/// </summary>
		private const string ApiReceiveDataKeyMateCharm = "mate_charm";
	
		/// <summary>
		/// スプライト名のベース_ペットアイコン.
		/// </summary>
		private const string SpriteNamePetIconBase = "IconFriendPet";
		#endregion
		
		#region 変数
		/// <summary>
		/// タイトルラベルのオブジェクト.
		/// </summary>
		private UILabel titleLabel;
		
		/// <summary>
		/// メッセージラベルのオブジェクト.
		/// </summary>
		private UILabel messageLabel;
		
		/// <summary>
		/// 交換オブジェクト.
		/// </summary>
		private GameObject exchange;
		
		/// <summary>
		/// 交換時の自分のアイテム名.
		/// </summary>
		private GameObject myPetItemImage;
		
		/// <summary>
		/// 交換時許可ボタン.
		/// </summary>
		private GameObject exchangeConsentButton;
		
		/// <summary>
		/// 交換アイテム名.
		/// </summary>
		private GameObject exchangeItemImage;
		
		/// <summary>
		/// アイテム数ラベル名.
		/// </summary>
		private UILabel countLabel;
		
		/// <summary>
		/// 贈り物オブジェクト.
		/// </summary>
		private GameObject present;
		
		/// <summary>
		/// 贈り物アイテム名.
		/// </summary>
		private GameObject presentItemImage;
		
		/// <summary>
		/// ペロトモ申請オブジェクト.
		/// </summary>
		private GameObject mateRequest;
		
		/// <summary>
		/// ペロトモ申請ユーザー画像.
		/// </summary>
		private GameObject requestUserImage;
		
		/// <summary>
		/// ペロトモ申請ユーザーペット名.
		/// </summary>
		private UISprite requestUserPetImage;
		
		/// <summary>
		/// 称号UPオブジェクト.
		/// </summary>
		private GameObject rankUp;
		
		/// <summary>
		/// 詳細背景.
		/// </summary>
		private GameObject detailBackground;
		
		/// <summary>
		/// 交換完了名.
		/// </summary>
		private GameObject exchangeComplete;
		
		/// <summary>
		/// 交換完了ペットアイテム名.
		/// </summary>
		private GameObject exchangeCompImage;
		
		/// <summary>
		/// ペロトモ申請完了オブジェクト.
		/// </summary>
		private GameObject mateRequestFinish;
		
		/// <summary>
		/// 申請完了ユーザー画像名.
		/// </summary>
		private GameObject requestFinishUserImage;
		
		/// <summary>
		/// 申請完了ペットアイコン名.
		/// </summary>
		private UISprite requestFinishUserPetImage;
		
		/// <summary>
		/// 交換andペロ友申請情報パラメータ.
		/// </summary>
		private IDictionary informationParam;
		
		/// <summary>
		/// 交換andペロ友申請情報タイプ.
		/// </summary>
		private int informationType;
		
		/// <summary>
		/// MessageLabelの座標（交換）.
		/// </summary>
		private readonly Vector3 MessageLabelPosExchange = new Vector3(-40.0f, 47.0f, -4.0f);
		
		/// <summary>
		/// MessageLabelの指示（交換）.
		/// </summary>
		private readonly Vector3 MessageLabelScaleExchange = new Vector3(17.0f, 17.0f, 0.0f);
		
		/// <summary>
		/// MessageLabelの座標（プレゼント）.
		/// </summary>
		private readonly Vector3 MessageLabelPosPresent = new Vector3(-10.0f, 29.0f, -4.0f);
		
		/// <summary>
		/// MessageLabelの指示（プレゼント）.
		/// </summary>
		private readonly Vector3 MessageLabelScalePresent = new Vector3(20.0f, 20.0f, 0.0f);
		
		/// <summary>
		/// MessageLabelの指示（ペロトモ申請）.
		/// </summary>
		private readonly Vector3 MessageLabelScaleMateRequest = new Vector3(20.0f, 20.0f, 0.0f);
		#endregion
		
		#region Enum
		/// <summary>
		/// ポップアップタイプ列挙.
		/// </summary>
		private enum EMateInformationStatusType
		{
			/// <summary>
			/// screen_type is compared against these members as integers, so None is 0 and the rest
			/// count up from Exchange = 1 to MateRequestFinish = 6; reordering or inserting a
			/// member changes which panel a given server value opens.
			/// </summary>
			None = 0,                                               // 無し.
			Exchange,				                                // 交換時.
			Present,         	                                    // プレゼント時.
			MateRequest, 	                                        // ペロトモ申請時.
			ExchangeComplete,                                       // 交換完了時.
			RankUp,                                                 // 称号UP.
			MateRequestFinish,                                      // ペロトモ申請完了.
		}
		#endregion
		
		#region Mono
		/// <summary>
		/// Awake処理.
		/// </summary>
		private void Awake()
		{
			// ポップアップウィンドウのオブジェクト取得
			titleLabel = transform.FindChild(ObjectNameTitleLabel).gameObject.GetComponent<UILabel>();
			// Each lookup calls .gameObject or GetComponent on the Transform that FindChild
			// returns, so a renamed or missing child throws here and leaves every later field
			// unassigned, which then makes SetParam fail.
			messageLabel = transform.FindChild(ObjectNameMessageLabel).gameObject.GetComponent<UILabel>();
			exchange = transform.FindChild(ObjectNameExchange).gameObject;
			myPetItemImage = exchange.transform.FindChild(ObjectNameMyPetItemImage).gameObject;
			exchangeConsentButton = exchange.transform.FindChild(ObjectNameExchangeConsentButton).gameObject;
			// The exchange item image sits under the consent button rather than directly under the
			// exchange panel, so its lookup starts from exchangeConsentButton.
			exchangeItemImage = exchangeConsentButton.transform.FindChild(ObjectNameExchangeItemImage).gameObject;
			countLabel = exchange.transform.FindChild(ObjectNameCountLabel).gameObject.GetComponent<UILabel>();
			present = transform.FindChild(ObjectNamePresent).gameObject;
			presentItemImage = present.transform.FindChild(ObjectNamePresentItemImage).gameObject;
			mateRequest = transform.FindChild(ObjectNameMateRequest).gameObject;
			requestUserImage = mateRequest.transform.FindChild(ObjectNameRequestUserImage).gameObject;
			requestUserPetImage = mateRequest.transform.FindChild(ObjectNameRequestUserPetImage).gameObject.GetComponent<UISprite>();
			rankUp = transform.FindChild(ObjectNameRankUp).gameObject;
			detailBackground = transform.FindChild(ObjectNameDetailBackground).gameObject;
			// Find with a plain name resolves a direct child just as FindChild does in the other
			// lookups.
			exchangeComplete = transform.Find(ObjectNameExchangeComlete).gameObject;
			exchangeCompImage = exchangeComplete.transform.Find(ObjectNameExchangeCompItemImage).gameObject;
			mateRequestFinish = transform.FindChild(ObjectNameMateRequestFinish).gameObject;
			// The finish panel's children reuse the mate request panel's child names but are
			// searched under mateRequestFinish, so the two panels keep separate user images and
			// pet icons.
			requestFinishUserImage = mateRequestFinish.transform.FindChild(ObjectNameRequestUserImage).gameObject;
			requestFinishUserPetImage = mateRequestFinish.transform.FindChild(ObjectNameRequestUserPetImage).gameObject.GetComponent<UISprite>();
		}

		/// <summary>
		/// アクティブ状態遷移時処理.
		/// </summary>
		/// <param name='dictionary'>
		/// Api受取データ.
		/// </param>
		public void SetParam(IDictionary dictionary)
		{
			// パラメータ格納
			this.informationParam = dictionary;

			// ポップアップの種類を設定
			this.informationType = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyScreenType]);

			// These four start empty or null. A branch that sets no URL skips the matching image
			// load at the end, and an object here is only dereferenced when its URL is non-empty.
			// RankUp sets none, Exchange sets both, and every other branch sets only the user
			// image.
			string userImageUrl = string.Empty;					    // 交換/ペロ友申請/ランクUP申請時のユーザー画像URL	
			GameObject userImageObj = null;							// 交換/ペロ友申請/ランクUP申請時のユーザー画像設置オブジェクト			
			string exchangeImageUrl = string.Empty;					// 交換/ランクUP時の交換アイテム画像URL
			GameObject exchangeImageObj = null;						// 交換/ランクUP申請時の交換アイテム画像設置オブジェクト

			// Each branch sets all six panels' active states explicitly, so only the chosen panel
			// is shown whatever state the hierarchy held before this call.
			if(informationType == (int)EMateInformationStatusType.Exchange)
			{
				this.exchange.SetActive(true);
				this.present.SetActive(false);
				this.mateRequest.SetActive(false);
				this.rankUp.SetActive(false);
				this.exchangeComplete.SetActive(false);
				this.mateRequestFinish.SetActive(false);
				
				// ●●さんからお願いが来てるよ！
				this.titleLabel.text = string.Format(TextExchangeTitle, this.informationParam[ApiReceiveDataKeyMateName].ToString());
				
				// ■■が欲しいんだけど、交換してくれない？
				this.messageLabel.text = string.Format(TextExchangeMessage, this.informationParam[ApiReceiveDataKeyPetItemName].ToString());

				// ペットアイテム数
				this.countLabel.text = string.Format(TextCountLabel, this.informationParam[ApiReceiveDataKeyPetItemCount].ToString());
				
				// 設定データ退避
				userImageUrl = this.informationParam[ApiReceiveDataKeyPetItemUrl].ToString();			// 交換アイテムのURL
				// For Exchange the user-image slot actually carries this player's item
				// (pet_item_url into myPetItemImage), while the second slot carries the item the
				// mate offers (mate_pet_item_url into the image on the consent button). The count
				// label just above turns a pet_item_count of 3 into "1/3".
				userImageObj = this.myPetItemImage;
				exchangeImageUrl = this.informationParam[ApiReceiveDataKeyMatePetItemUrl].ToString();	// 相手が交換したいアイテムのURL
				exchangeImageObj = this.exchangeItemImage;

				// MessageLabelの位置, スケール<補正用>
				this.messageLabel.transform.localPosition = this.MessageLabelPosExchange;
				// Position and scale are assigned absolute values rather than offsets, so repeated
				// calls do not accumulate changes.
				this.messageLabel.transform.localScale = this.MessageLabelScaleExchange;
			}
			else if(informationType == (int)EMateInformationStatusType.Present)
			{
				this.exchange.SetActive(false);
				this.present.SetActive(true);
				this.mateRequest.SetActive(false);
				this.rankUp.SetActive(false);
				this.exchangeComplete.SetActive(false);
				this.mateRequestFinish.SetActive(false);
				
				// ●●さんからの贈り物が来てるよ！
				this.titleLabel.text = string.Format(TextPresentTitle, this.informationParam[ApiReceiveDataKeyMateName] as string);
				
				// ■■をあげるよ!
				this.messageLabel.text = string.Format(TextPresentMessage, this.informationParam[ApiReceiveDataKeyMatePetItemName] as string);

				// 設定データ退避
				userImageUrl = this.informationParam[ApiReceiveDataKeyMatePetItemUrl].ToString();
				// Title and message here use "as string", so a non-string value such as a number
				// becomes null and string.Format renders it as empty text, whereas the URL uses
				// ToString and throws on a null value.
				userImageObj = this.presentItemImage;

				// MessageLabelの位置, スケール<補正用>
				this.messageLabel.transform.localPosition = this.MessageLabelPosPresent;
				// Present and ExchangeComplete share this position and scale; Exchange uses a
				// slightly higher, smaller setting.
				this.messageLabel.transform.localScale = this.MessageLabelScalePresent;
			}
			else if(informationType == (int)EMateInformationStatusType.MateRequest)
			{
				this.exchange.SetActive(false);
				this.present.SetActive(false);
				this.mateRequest.SetActive(true);
				this.rankUp.SetActive(false);
				this.exchangeComplete.SetActive(false);
				this.mateRequestFinish.SetActive(false);
				
				// ●●さんから仲間申請が来てるよ
				this.titleLabel.text = string.Format(TextMateRequestTitle, this.informationParam[ApiReceiveDataKeyMateName] as string);
				
				// ●●さん
				// 
				// おうち：{0}
				// 魅力 ：{1}
				this.messageLabel.text = string.Format(TextMateRequestMessage, 
				                                    	this.informationParam[ApiReceiveDataKeyMateName].ToString(), 
				                                    	this.informationParam[ApiReceiveDataKeyMateTownLevelId].ToString(), 
				                                    	this.informationParam[ApiReceiveDataKeyMateCharm].ToString());
				
				
				// 設定データ退避
				userImageUrl = this.informationParam[ApiReceieveDataKeyMateThumbUrl].ToString();

				// The mate request panel shows the mate's avatar from mate_avatar_url; house level
				// and charm appear as text in the message label.
				userImageObj = this.requestUserImage;
				
				// アイコンのスプライト差替え
				string matePetType = System.Convert.ToString(informationParam[ApiReceiveDataKeyMatePetType]);
				// Convert.ToString turns a missing or null value into an empty string, so either
				// key being absent falls through to the else branch instead of throwing.
				string matePetId   = System.Convert.ToString(informationParam[ApiReceiveDataKeyMateAvatarPetId]);
				if (!string.IsNullOrEmpty(matePetType) && !string.IsNullOrEmpty(matePetId)) {
					// The sprite name is built by concatenation, e.g. a pet type of 2 and an
					// avatar pet id of 5 give "IconFriendPet2_5"; that sprite must exist in the
					// atlas the UISprite uses.
					requestUserPetImage.spriteName = SpriteNamePetIconBase + matePetType + "_" + matePetId;
				} else {
					// Without both values the icon is hidden by making it fully transparent; the
					// object itself stays active.
					requestUserPetImage.alpha=0.0f;
				}
				
				// MessageLabelの位置, スケール<補正用>
				this.messageLabel.transform.localScale = this.MessageLabelScaleMateRequest;
			}
			else if(informationType == (int)EMateInformationStatusType.ExchangeComplete)
			{
				// Only the message label's scale is set in the mate request branch above, so there
				// the label keeps whatever local position it already had.
				this.exchange.SetActive(false);
				this.present.SetActive(false);
				this.mateRequest.SetActive(false);
				this.rankUp.SetActive(false);
				this.exchangeComplete.SetActive(true);
				this.mateRequestFinish.SetActive(false);
				
				// ●●さんが\n■■と交換してくれたよ!
				this.titleLabel.text = string.Format(TextReceieveCompTitle, this.informationParam[ApiReceiveDataKeyMateName].ToString(), this.informationParam[ApiReceiveDataKeyPetItemName].ToString());
				
				// ■■をあげるよ!
				this.messageLabel.text = string.Format(TextPresentMessage, this.informationParam[ApiReceiveDataKeyPetItemName].ToString());
				
				// 設定データ退避
				userImageUrl = this.informationParam[ApiReceiveDataKeyPetItemUrl].ToString();
				// ExchangeComplete shows the item this player gave (pet_item_url), and
				// pet_item_name appears in both the title and the message.
				userImageObj = this.exchangeCompImage;

				// MessageLabelの位置, スケール<補正用>
				this.messageLabel.transform.localPosition = this.MessageLabelPosPresent;
				this.messageLabel.transform.localScale = this.MessageLabelScalePresent;
			}
			else if(informationType == (int)EMateInformationStatusType.RankUp)
			{
				// RankUp reads the literal keys old_rank_name, new_rank_name and effect_point_up
				// rather than the constants above, and it loads no images.
				this.exchange.SetActive(false);
				this.present.SetActive(false);
				this.mateRequest.SetActive(false);
				this.rankUp.SetActive(true);
				this.exchangeComplete.SetActive(false);
				this.mateRequestFinish.SetActive(false);

				// おめでとう!\n魅力UPで称号が上がったよ
				this.titleLabel.text = TextRankUpTitle;

				// 「{0}」\n↓\n「{1}」\n収穫時ペロ{2}UP
				this.messageLabel.text = string.Format(
					TextRankUpMessage, 
					this.informationParam["old_rank_name"].ToString(), 
					this.informationParam["new_rank_name"].ToString(), 
					this.informationParam["effect_point_up"].ToString());

				// MessageLabelの位置
				this.messageLabel.gameObject.transform.localPosition = new Vector3(-192.0f, 50.0f, -4.0f);

				// TitleLabelの位置
				titleLabel.transform.localPosition = new Vector3(titleLabel.transform.localPosition.x, 125.0f, titleLabel.transform.localPosition.z);

				// DetailBackgroundの位置、スケール
				this.detailBackground.transform.localPosition = new Vector3(this.detailBackground.transform.localPosition.x, 12.0f, this.detailBackground.transform.localPosition.z);
				// Only the y values of the background's position and scale are replaced; x and z
				// keep their current values. No other branch sets the pivot, title position or
				// background transform changed here, so these changes remain on the instance.
				this.detailBackground.transform.localScale = new Vector3(this.detailBackground.transform.localScale.x, 148.0f, this.detailBackground.transform.localScale.z);

				// 表示位置を合わせるため
				messageLabel.pivot = UIWidget.Pivot.Center;

				// MessageLabelの位置
				messageLabel.transform.localPosition = new Vector3(0.0f, 13.0f, this.messageLabel.transform.localPosition.z);
			}
			else if(informationType == (int)EMateInformationStatusType.MateRequestFinish)
			{
				// MateRequestFinish repeats the MateRequest layout and text, targeting the finish
				// panel's own image and icon.
				this.exchange.SetActive(false);
				this.present.SetActive(false);
				this.mateRequest.SetActive(false);
				this.rankUp.SetActive(false);
				this.exchangeComplete.SetActive(false);
				this.mateRequestFinish.SetActive(true);
				
				// ●●さんが仲間承認をしてくれたよ！
				this.titleLabel.text = string.Format(TextMateRequestFinishTitle, this.informationParam[ApiReceiveDataKeyMateName] as string);
				
				// ●●さん
				// 
				// おうち：{0}
				// 魅力 ：{1}
				this.messageLabel.text = string.Format(TextMateRequestMessage, 
				                                    	this.informationParam[ApiReceiveDataKeyMateName].ToString(), 
				                                    	this.informationParam[ApiReceiveDataKeyMateTownLevelId].ToString(), 
				                                    	this.informationParam[ApiReceiveDataKeyMateCharm].ToString());
				
				
				// 設定データ退避
				userImageUrl = this.informationParam[ApiReceieveDataKeyMateThumbUrl].ToString();

				// This is the finish panel's avatar object, looked up in Awake under
				// mateRequestFinish.
				userImageObj = this.requestFinishUserImage;
				
				// アイコンのスプライト差替え
				string matePetType = System.Convert.ToString(informationParam[ApiReceiveDataKeyMatePetType]);
				string matePetId   = System.Convert.ToString(informationParam[ApiReceiveDataKeyMateAvatarPetId]);
				// This uses the same sprite naming rule as MateRequest, e.g. type 1 and id 3 give
				// "IconFriendPet1_3".
				if (!string.IsNullOrEmpty(matePetType) && !string.IsNullOrEmpty(matePetId)) {
					requestFinishUserPetImage.spriteName = SpriteNamePetIconBase + matePetType + "_" + matePetId;
				} else {
					// The finish icon is hidden the same way, by setting its alpha to 0 rather
					// than deactivating it.
					requestFinishUserPetImage.alpha=0.0f;
				}
				
				// MessageLabelの位置, スケール<補正用>
				this.messageLabel.transform.localScale = this.MessageLabelScaleMateRequest;
			}
			
			// ユーザー画像設置
			if (!string.IsNullOrEmpty(userImageUrl))
			{
				// The target's current local position is captured before the load starts and
				// passed as both position arguments, together with its current scale. The
				// coroutine runs on this MonoBehaviour, so deactivating this object stops the
				// load.
				Vector3 userImagePos = new Vector3(userImageObj.transform.localPosition.x, userImageObj.transform.localPosition.y, userImageObj.transform.localPosition.z);
				Vector3 userImageScale = userImageObj.transform.localScale;
				StartCoroutine(NGUIImageSetter.ImgSetUrl(userImageUrl, userImageObj, userImagePos, userImagePos, userImageScale));
			}

			// 交換アイテム/ランクUP申請時の相手が交換したいアイテム画像設置
			if (!string.IsNullOrEmpty(exchangeImageUrl))
			{
				// Only the Exchange branch sets this URL, placing the mate's offered item on the
				// consent button.
				Vector3 exchangeImagePos = new Vector3(exchangeImageObj.transform.localPosition.x, exchangeImageObj.transform.localPosition.y, exchangeImageObj.transform.localPosition.z);
				Vector3 exchangeImageScale = exchangeImageObj.transform.localScale;
				StartCoroutine(NGUIImageSetter.ImgSetUrl(exchangeImageUrl, exchangeImageObj, exchangeImagePos, exchangeImagePos, exchangeImageScale));
			}
		}
		#endregion
	}
}
