/*
 * Drives the "my mate" information popup on the my-page screen: it asks the server for one pending
 * mate event, shows a panel for it, and sends the player's choice back. MateRequestInfoApi runs
 * first. Its callback stores the event type, ids, update_id and a display name in shared fields,
 * then DisplayMateInformation builds the window and wires its buttons back to this object by
 * method name. Each button handler sets any needed field and calls one action API, and that API's
 * callback closes the window and shows a short completion toast or an error or warning dialog.
 * Because the action APIs read fields filled by the info callback, an info response must arrive
 * before any action button is used.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mypage
{

	/// <summary>
	/// マイページ マイメイトんの情報を操作するコントローラークラスです
	/// </summary>
	public class MateInformationController : BaseDataAccess
	{

		#region プライベート変数

		/// <summary>
		/// 仲間宛の贈り物情報取得API呼出し名
		/// </summary>
		private const string ApiNameMateRequestInfo = "mate_request_info_api";

		/// <summary>
		/// 魔石交換承認・拒否API呼出し名
		/// </summary>
		private const string ApiNameMateItemExchange = "mate_item_exchange_api";

		/// <summary>
		/// 仲間プレゼント受け取り呼出し名
		/// </summary>
		private const string ApiNameMateItemGift = "mate_item_receive_api";

		/// <summary>
		/// 仲間申請承認API呼出し名
		/// </summary>
		private const string ApiNameMateRequestAccept = "mate_request_accept_api";

		/// <summary>
		/// 仲間申請拒否API呼出し名
		/// </summary>
		private const string ApiNameMateRequestRefuse = "mate_request_refuse_api";

		/// <summary>
		/// 魔石交換完了API呼出し名
		/// </summary>
		private const string ApiNameMateItemExchangeFinish = "mate_item_exchange_finish_api";

		/// <summary>
		/// 仲間申請保留API呼出し名
		/// </summary>
		private const string ApiNameMateRequestDefer = "mate_request_defer_api";

		/// <summary>
		/// 仲間贈り物情報操作後の完了ポップアップPrefabパス
		/// </summary>
		private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";

		/// <summary>
		/// マイメイトの情報一覧パネルPrefabパス
		/// </summary>
		private const string ResourcesPathMateInformationPanel = "Mypage/MateInformationPanel";

		/// <summary>
		/// 魔石交換エラーポップアップPrefabのパス
		/// </summary>
		private const string ResourcesPathItemPopUpConfirm = "Item/PopUpConfirm";

		/// <summary>
		/// 仲間申請保留ポップアップPrefabのパス
		/// </summary>
		private const string ResourcesPathMateInformationWarningPanel = "Mypage/MateInformationWarningPanel";

		/// <summary>
		/// 魔石交換パネルオブジェクト名
		/// </summary>
		private const string ObjectNameExchange = "Exchange";

		/// <summary>
		/// 魔石交換承認ボタンオブジェクト名
		/// </summary>
		private const string ObjectNameExchangeConsentButton = "ExchangeConsentButton";

		/// <summary>
		/// 魔石交換拒否ボタンオブジェクト名
		/// </summary>
		private const string ObjectNameExchangeRefusalButton = "ExchangeRefusalButton";

		/// <summary>
		/// 魔石プレゼントパネルオブジェクト名
		/// </summary>
		private const string ObjectNamePresent = "Present";

		/// <summary>
		/// 受け取るボタンオブジェクト名
		/// </summary>
		private const string ObjectNameReceivesButton = "ReceivesButton";

		/// <summary>
		/// 仲間申請パネルオブジェクト名
		/// </summary>
		private const string ObjectNameMateRequest = "MateRequest";

		/// <summary>
		/// 仲間申請許可ボタンオブジェクト名
		/// </summary>
		private const string ObjectNameRequestConsentButton = "RequestConsentButton";

		/// <summary>
		/// 仲間申請保留ボタンオブジェクト名
		/// </summary>
		private const string ObjectNameRequestSuspensionButton = "RequestSuspensionButton";

		/// <summary>
		/// 仲間申請拒否ボタンオブジェクト名
		/// </summary>
		private const string ObjectNameRequestRefusalButton = "RequestRefusalButton";

		/// <summary>
		/// レベルアップ画面の閉じるボタンオブジェクト名
		/// </summary>
		private const string ObjectNameRankUpOkButton = "RankUp/OkBtn";

		/// <summary>
		/// 魔石交換完了パネルオブジェクト名
		/// </summary>
		private const string ObjectNameReceivesComplete = "ExchangeComplete";

		/// <summary>
		/// 交換完了パネルの交換完了ボタンオブジェクト名
		/// </summary>
		private const string ObjectNameReceivesCompleteButton = "ReceivesCompleteButton";

		/// <summary>
		/// 仲間申請完了パネルオブジェクト名
		/// </summary>
		private const string ObjectNameMateRequestFinish = "MateRequestFinish";

		/// <summary>
		/// 仲間申請完了パネルの閉じるボタンオブジェクト名
		/// </summary>
		private const string ObjectNameRequestFinishButton = "RequestFinishButton";

		/// <summary>
		/// 申請回復上限通知パネルの上部ラベルのオブジェクト名
		/// </summary>
		private const string ObjectNameWarningCommonLabel = "Common";

		/// <summary>
		/// 申請回復上限通知パネルの下部ラベルのオブジェクト名
		/// </summary>
		private const string ObjectNameWarningMessageLabel = "Message";

		/// <summary>
		/// 情報種別API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyScreenType = "screen_type";
		/// <summary>
		/// 仲間ID API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyMateId = "mate_id";
		/// <summary>
		/// 仲間名 API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyMateName = "mate_name";
		/// <summary>
		/// 仲間の魔石ID API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyMatePetItemId = "mate_pet_item_id";
		/// <summary>
		/// 仲間の魔石名 API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyMatePetItemName = "mate_pet_item_name";
		/// <summary>
		/// 魔石ID API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyPetItemId = "pet_item_id";
		/// <summary>
		/// 魔石名 API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyPetItemName = "pet_item_name";
		/// <summary>
		/// 魔石個数 API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyPetItemCount = "pet_item_count";
		/// <summary>
		/// 仲間魔石種別 API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyMatePetType = "mate_pet_type";
		/// <summary>
		/// 仲間町レベルID API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyMateTownLevelId = "mate_town_level_id";
		/// <summary>
		/// 仲間魅力度 API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyMateCharm = "mate_charm";
		/// <summary>
		/// 仲間申請ID API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyRequestId = "u_mate_item_request_id";
		/// <summary>
		/// プレゼントID API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyGiftId = "u_mate_gift_id";
		/// <summary>
		/// 更新ID API受け取りキー
		/// </summary>
		private const string ApiReceiveDataKeyUpdateId = "update_id";

		/// <summary>
		/// 交換結果 API引数キー
		/// </summary>
		private const string ApiRecieveDataKeyExchangeResult = "exchange_result";
		/// <summary>
		/// 魔石名 API引数キー
		/// </summary>
		private const string ApiRecieveDataKeyItemName = "item_name";
		/// <summary>
		/// 送る魔石名 API引数キー
		/// </summary>
		private const string ApiRecieveDataKeyMateItemName = "mate_item_name";
		/// <summary>
		/// プレゼントストック可能個数 API引数キー
		/// </summary>
		private const string ApiRecieveDataKeyStockReceivableCount = "stock_receivable_count";
		/// <summary>
		/// 申請結果 API引数キー
		/// </summary>
		private const string ApiRecieveDataKeyAcceptStatus = "accept_status";

		/// <summary>
		/// 魔石交換承認フラグステータス敵列挙型
		/// </summary>
		private enum EExchangeFlagStatus : int
		{
			/// <summary>交換</summary>
			Exchange = 1,
			/// <summary>交換拒否</summary>
			ExchangeRefuse = 2,
		}

		/// <summary>
		/// 情報種別の列挙型
		/// </summary>
		private enum EMateInformationStatusType : int
		{
			/// <summary>無</summary>
			None = 0,
			/// <summary>魔石交換</summary>
			Exchange = 1,
			/// <summary>プレゼント</summary>
			Present = 2,
			/// <summary>仲間申請</summary>
			MateRequest = 3,
			/// <summary>交換完了</summary>
			ExchangeFinish = 4,
			/// <summary>ランクアップ</summary>
			RankUp = 5,
			/// <summary>仲間申請完了</summary>
			MateRequestFinish = 6,
		}

		/// <summary>
		/// ボタン種別列挙型
		/// </summary>
		private enum EMateInformationButtonType : int
		{
			/// <summary>無</summary>
			None = 0,
			/// <summary>交換</summary>
			Exchange = 1,
			/// <summary>プレゼント</summary>
			Gift = 2,
			/// <summary>仲間申請承認</summary>
			RequestAccept = 3,
			/// <summary>仲間申請拒否</summary>
			RequestRefuse = 4,
			/// <summary>交換完了</summary>
			ExchangeComplete = 5,
			/// <summary>交換拒否</summary>
			ExchangeRefuse = 6,
			/// <summary>申請保留</summary>
			RequestDefer = 7,
		}

		/// <summary>
		/// 完了メッセージの書式 {0}はアイテム名または仲間名
		/// </summary>
		private const string TextFormatMateItemExchange = "{0}を交換しました";
		/// <summary>
		/// Each completion format takes one argument. The item formats get an item name and the
		/// person formats get a mate name; both come from replaceTxt or informationParam in
		/// DisplayCompletePopup.
		/// </summary>
		private const string TextFormatMateItemGift = "{0}を受け取りました";
		/// <summary>
		/// Used after an accept whose accept_status is neither 4 nor 5; the name is the mate name
		/// stored as replaceTxt for a MateRequest event.
		/// </summary>
		private const string TextFormatMateRequestAccept = "{0}さんと仲間になりました";
		private const string TextFormatMateRequestRefuse = "{0}さんの仲間申請を断りました";
		private const string TextFormatMateRequestDefer = "{0}さんの仲間申請を保留しました";
		private const string TextFormatItemExchangeComplete = "{0}と交換してもらいました";
		private const string TextFormatMateItemExchangeRefuse = "{0}さんのお願いを断りました";
		/// <summary>
		/// The three exchange error formats are filled by DisplayMateItemExchangeError. The {0}
		/// there is the item name already wrapped in colour tags, and the embedded \n line breaks
		/// are kept in the label.
		/// </summary>
		private const string TextFormatMateItemExchangeOwnError = "交換に必要な{0}を\n持っていないため、交換承認できませんでした。";
		private const string TextFormatMateItemExchangeOtherError = "交換に必要な{0}を\n現在仲間が持っていないため、\n交換承認できませんでした。";
		private const string TextFormatMateItemExchangeFinishError = "交換に必要な{0}を\n持っていないため、交換できませんでした。";
		/// <summary>
		/// Shared title for both capacity warnings (accept_status 4 and 5); {0} is the requesting
		/// mate's name.
		/// </summary>
		private const string TextFormatMateMaxWarningTitle = "{0}さんからの仲間申請を保留にしました。";
		/// <summary>
		/// Used when the other mate is at capacity (accept_status 5); the next constant has no
		/// placeholder because it covers the player's own limit (status 4).
		/// </summary>
		private const string TextFormatMateMaxWarningMessage = "{0}さんが仲間数上限に達しているため、\n仲間になることが出来ません";
		private const string TextFormatMyMateMaxWarningMessage = "仲間数上限に達しているため、\n仲間になることが出来ません";

		/// <summary>
		/// 仲間宛の贈り物情報のポップアップウインドウゲームオブジェクト
		/// </summary>
		private GameObject popUpWindow = null;

		/// <summary>
		/// 仲間宛の贈り物情報一覧パネルゲームオブジェクト
		/// </summary>
		private GameObject mateInformationParam = null;

		/// <summary>
		/// 完了通知のポップアップウィンドウゲームオブジェクト
		/// </summary>
		private GameObject PopUpWindowClone;

		/// <summary>
		/// 仲間宛の贈り物情報受け取りパラメータ
		/// </summary>
		private System.Collections.IDictionary informationParam = null;

		/// <summary>
		/// 仲間宛の贈り物情報種別
		/// </summary>
		private int informationType = 0;

		/// <summary>
		/// 仲間ID
		/// </summary>
		private int mateId = 0;

		/// <summary>
		/// 自分の所持している魔石のID
		/// </summary>
		private int myPetItemId = 0;

		/// <summary>
		/// 相手から送られてくる魔石のＩＤ
		/// </summary>
		private int sendItemId = 0;

		/// <summary>
		/// 交換承認フラグ
		/// 1：承認 2:却下
		/// </summary>
		private int exchangeFlag = 0;

		/// <summary>
		/// 仲間申請ID
		/// </summary>
		private int requestId = 0;

		/// <summary>
		/// プレゼントID
		/// </summary>
		private int giftId = 0;

		/// <summary>
		/// 更新ID
		/// </summary>
		private int updateId = 0;

		/// <summary>
		/// 差し替え文言格納用領域
		/// </summary>
		private string replaceTxt = string.Empty;

		/// <summary>
		/// MypageControllerコンポーネント
		/// </summary>
		private MypageController mypageController;

		#endregion
		#region コールバック・パブリック関数

		/// <summary>
		/// 起動時処理
		/// </summary>
		private void Awake()
		{
			// Cached once here and used by every callback and button handler for the side-panel
			// and stock counts, so a MypageController must sit on the same GameObject as this
			// component.
			mypageController = gameObject.GetComponent<MypageController>();
		}

		#endregion
		#region プライベート関数

		/// <summary>
		/// 完了通知ポップアップの生成
		/// </summary>
		private void instantiatePopUpWindow()
		{
			// The toast is created lazily and reused. Unity's bool conversion treats a destroyed
			// object as false, so a new one is built after SetDestroyPopupTime destroys the old
			// one.
			if (!PopUpWindowClone)
			{
				// Loads its prefab from a literal path, not ResourcesPathPopUpWindowDNGUI, so the
				// toast is a separate window from the information popUpWindow.
				PopUpWindowClone = (GameObject)Instantiate(
					Resources.Load("Prefab/PopUpWindowNGUI"),
					Vector3.zero,
					Quaternion.identity);

				PopUpWindowClone.layer = 0;
				// Needs an active scene object named "Anchor". If GameObject.Find returns null,
				// reading .gameObject throws before the rest of the setup runs.
				PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				// Uses a z of -400, against -100 for the information window and -2 for its panel,
				// so the toast is placed at its own depth relative to them.
				PopUpWindowClone.transform.localPosition = new Vector3(0f, 0f, -400f);
				PopUpWindowClone.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		/// <summary>
		/// 完了通知の表示
		/// </summary>
		/// <param name="buttonType">表示する完了種別</param>
		private void DisplayCompletePopup(EMateInformationButtonType buttonType)
		{
			// Makes sure the toast exists even when this is called without a prior
			// MateRequestInfoApi, for example from a button handler.
			if (!PopUpWindowClone)
			{
				instantiatePopUpWindow();
			}

			// No toast is shown while replaceTxt is empty. replaceTxt is only assigned in
			// MateRequestInfoApiFinish and is never cleared, so a RankUp or MateRequestFinish
			// response keeps the name from an earlier event.
			if ( !String.IsNullOrEmpty(replaceTxt) )
			{
				string completeTxt = string.Empty;

				switch (buttonType)
				{
				// The Exchange case overwrites replaceTxt with pet_item_name from the last info
				// response. For an Exchange event this is the same value the info callback stored,
				// so the toast names the player's own traded item.
				case EMateInformationButtonType.Exchange:
					replaceTxt = informationParam[ApiReceiveDataKeyPetItemName].ToString();
					completeTxt = string.Format(TextFormatMateItemExchange, replaceTxt);
					break;
				case EMateInformationButtonType.Gift:
					// Gift, RequestAccept, RequestRefuse, ExchangeComplete and RequestDefer use
					// replaceTxt exactly as the info callback left it. That is the mate's item
					// name for Present, the mate name for MateRequest, and pet_item_name for
					// ExchangeFinish.
					completeTxt = string.Format(TextFormatMateItemGift, replaceTxt);
					break;
				case EMateInformationButtonType.RequestAccept:
					completeTxt = string.Format(TextFormatMateRequestAccept, replaceTxt);
					break;
				case EMateInformationButtonType.RequestRefuse:
					completeTxt = string.Format(TextFormatMateRequestRefuse, replaceTxt);
					break;
				case EMateInformationButtonType.ExchangeComplete:
					completeTxt = string.Format(TextFormatItemExchangeComplete, replaceTxt);
					break;
				case EMateInformationButtonType.ExchangeRefuse:
					// A refusal names the person rather than the item, so replaceTxt is replaced
					// by mate_name. Later toasts then see that name until the next info response.
					replaceTxt = informationParam[ApiReceiveDataKeyMateName].ToString();
					completeTxt = string.Format(TextFormatMateItemExchangeRefuse, replaceTxt);
					break;
				case EMateInformationButtonType.RequestDefer:
					completeTxt = string.Format(TextFormatMateRequestDefer, replaceTxt);
					break;
				default:
					break;
				}

				// completeTxt stays empty only for None or an out-of-range value, which shows
				// nothing and starts no timer.
				if ( !String.IsNullOrEmpty(completeTxt) )
				{
					PopUpWindowClone.SendMessage("PULabel", completeTxt);
					PopUpWindowClone.SendMessage("SetSize", "XSmall");
					PopUpWindowClone.SendMessage("Active", true);
					// The toast closes itself after two seconds; for example, a toast opened at t
					// = 10 s is closed and destroyed at about t = 12 s.
					StartCoroutine(SetDestroyPopupTime(2));

					// 親の壁を削除する
					PopUpWindowClone.SendMessage("SetWallActive", false);
				}
			}
		}

		/// <summary>
		/// 完了ポップアップの非表示時間を指定する
		/// </summary>
		/// <param name="timeLeft">表示しておく時間</param>
		/// <returns>IEnumerator</returns>
		private IEnumerator SetDestroyPopupTime(float timeLeft)
		{
			// WaitForSeconds runs on scaled time, so a Time.timeScale of 0 holds the toast open
			// until time resumes.
			yield return new WaitForSeconds(timeLeft);

			PopUpWindowClone.SendMessage("Close");
			Destroy(PopUpWindowClone);
			// Clearing the reference lets instantiatePopUpWindow and DisplayCompletePopup build a
			// fresh toast on the next call.
			PopUpWindowClone = null;
		}

		/// <summary>
		/// 仲間宛の贈り物情報取得API
		/// </summary>
		public void MateRequestInfoApi()
		{
			// Each API method here follows the same order: it stores its own handler in
			// CallbackFunction and its API name in CallApi, optionally builds SendData, and only
			// then calls ApiBegin(false).
			CallbackFunction = MateRequestInfoApiFinish;
			CallApi = ApiNameMateRequestInfo;

			// Only the info request builds the toast up front. The action APIs rely on
			// DisplayCompletePopup creating it when needed.
			instantiatePopUpWindow();

			ApiBegin(false);
		}

		/// <summary>
		/// 魔石交換承認・拒否API
		/// </summary>
		public void MateItemExchangeApi()
		{
			CallbackFunction = MateItemExchangeApiFinish;
			CallApi = ApiNameMateItemExchange;

			IDictionary sendData = new Dictionary<string, object>();
			// PlayerPrefs.GetString returns an empty string when "device_uid" was never saved, so
			// an empty device_id is sent in that case.
			sendData["device_id"] = PlayerPrefs.GetString("device_uid");
			// mateId, sendItemId (the mate's item), myPetItemId (the player's item) and updateId
			// all come from the last Exchange-type info response. exchange_flag is 1 or 2, set by
			// the button handler just before this call.
			sendData["mate_sns_id"] = mateId;
			sendData["send_item_id"] = sendItemId;
			sendData["request_item_id"] = myPetItemId;
			sendData["exchange_flag"] = exchangeFlag;
			// Every action API sends update_id taken from the last info response. RankUp responses
			// do not refresh it, so the previous value is sent in that case.
			sendData[ApiReceiveDataKeyUpdateId] = updateId;
			SendData = sendData;

			ApiBegin(false);
		}

		/// <summary>
		/// 仲間プレゼント受け取りＡＰＩ
		/// </summary>
		public void MateItemGiftApi()
		{
			CallbackFunction = MateItemGiftApiFinish;
			CallApi = ApiNameMateItemGift;

			IDictionary sendData = new Dictionary<string, object>();
			// The gift request uses the mate id and mate item id from a Present-type info
			// response.
			sendData["mate_sns_id"] = mateId;
			sendData["send_item_id"] = sendItemId;
			sendData[ApiReceiveDataKeyUpdateId] = updateId;
			SendData = sendData;

			ApiBegin(false);
		}

		/// <summary>
		/// 仲間申請承認ＡＰＩ
		/// </summary>
		public void MateRequestAcceptApi()
		{
			CallbackFunction = MateRequestAcceptApiFinish;
			CallApi = ApiNameMateRequestAccept;

			IDictionary sendData = new Dictionary<string, object>();
			sendData["device_id"] = PlayerPrefs.GetString("device_uid");
			// The accept and refuse APIs send the mate id under "sns_id", while the exchange and
			// gift APIs use "mate_sns_id".
			sendData["sns_id"] = mateId;
			sendData[ApiReceiveDataKeyUpdateId] = updateId;
			SendData = sendData;

			ApiBegin(false);
		}

		/// <summary>
		/// 仲間申請拒否API
		/// </summary>
		public void MateRequestRefuseApi()
		{
			CallbackFunction = MateRequestRefuseApiFinish;
			CallApi = ApiNameMateRequestRefuse;

			IDictionary sendData = new Dictionary<string, object>();
			sendData["device_id"] = PlayerPrefs.GetString("device_uid");
			sendData["sns_id"] = mateId;
			sendData[ApiReceiveDataKeyUpdateId] = updateId;
			SendData = sendData;

			ApiBegin(false);
		}

		/// <summary>
		/// 魔石交換承認完了API
		/// </summary>
		public void ExchangeCompleteApi()
		{
			CallbackFunction = ExchangeCompleteApiFinish;
			CallApi = ApiNameMateItemExchangeFinish;

			IDictionary sendData = new Dictionary<string, object>();
			// requestId comes from an Exchange or ExchangeFinish info response.
			sendData["mate_item_request_id"] = requestId;
			sendData[ApiReceiveDataKeyUpdateId] = updateId;
			SendData = sendData;

			ApiBegin(false);
		}

		/// <summary>
		/// 仲間申請保留API
		/// </summary>
		public void MateRequestDeferApi()
		{
			CallbackFunction = MateRequestDeferApiFinish;
			CallApi = ApiNameMateRequestDefer;

			IDictionary sendData = new Dictionary<string, object>();
			// Deferring sends only update_id; the mate is not named in the request.
			sendData[ApiReceiveDataKeyUpdateId] = updateId;
			SendData = sendData;

			ApiBegin(false);
		}

		/// <summary>
		/// APIの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		protected override void ApiFinish(IDictionary receiveData) {}

		/// <summary>
		/// 仲間宛の贈り物情報取得APIの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		private void MateRequestInfoApiFinish(IDictionary receiveData)
		{
			// A null response is ignored: no fields change and no window opens. Otherwise
			// ticket_count is written to PlayerPrefs through a double conversion, so a value such
			// as 12.0 is stored as 12.
			if (receiveData != null)
			{
				//チケット数は即時反映させてあげる
				PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));

				// The whole response is kept in informationParam. DisplayMateInformation and
				// DisplayCompletePopup read names from it later.
				informationParam = receiveData;
				// screen_type picks the event: 0 None shows nothing, 1 Exchange, 2 Present, 3
				// MateRequest, 4 ExchangeFinish, 5 RankUp, 6 MateRequestFinish. Any non-zero value
				// opens the window.
				informationType = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyScreenType]);
				
				if (informationType != (int)EMateInformationStatusType.None)
				{
					// mate_id is read for every non-None type, so the server must send it for each
					// type, including RankUp.
					mateId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyMateId]);

					if (informationType == (int)EMateInformationStatusType.Exchange)
					{
						// For an Exchange, pet_item_id is the player's own item (request_item_id
						// in the request) and mate_pet_item_id is the item the mate offers
						// (send_item_id).
						myPetItemId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyPetItemId]);
						sendItemId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyMatePetItemId]);
						requestId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyRequestId]);
						replaceTxt = informationParam[ApiReceiveDataKeyPetItemName].ToString();
					}
					else if (informationType == (int)EMateInformationStatusType.Present)
					{
						// For a Present, the name shown later is the mate's item name rather than
						// pet_item_name.
						sendItemId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyMatePetItemId]);
						giftId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyGiftId]);
						replaceTxt = informationParam[ApiReceiveDataKeyMatePetItemName].ToString();
					}
					else if (informationType == (int)EMateInformationStatusType.MateRequest)
					{
						replaceTxt = informationParam[ApiReceiveDataKeyMateName].ToString();
					}
					else if (informationType == (int)EMateInformationStatusType.ExchangeFinish)
					{
						// ExchangeFinish needs only the request id for ExchangeCompleteApi plus
						// the item name for the toast.
						requestId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyRequestId]);
						replaceTxt = informationParam[ApiReceiveDataKeyPetItemName].ToString();
					}
					// Every type except RankUp must carry update_id, or Convert.ToInt32 on a
					// missing key fails. A RankUp leaves the previous updateId in place.
					if (informationType != (int)EMateInformationStatusType.RankUp) // レベルアップ時はupdateIdが不要
					{
						updateId = System.Convert.ToInt32(informationParam[ApiReceiveDataKeyUpdateId]);
					}
					// The window is opened only after all fields are set, so buttons pressed in it
					// see the values of this response.
					DisplayMateInformation();
				}
			}
		}

		/// <summary>
		/// 魔石交換承認・拒否APIの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		private void MateItemExchangeApiFinish(IDictionary receiveData)
		{
			// Like the other action callbacks, a null response does nothing, so the information
			// window stays open.
			if (receiveData != null)
			{
				//チケット数は即時反映させてあげる
				PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));

				// popUpWindow is built by DisplayMateInformation, so this callback assumes the
				// info window was shown first.
				popUpWindow.SendMessage("Close");
				
				// サイドパネルにおける未読カウントの更新
				mypageController.MateRequestCountUpdate();

				// exchange_result is 1 on success, 2 when the player lacks the item and 3 when the
				// mate lacks it. Any other value closes the window with no message.
				int exchangeResult = (int)System.Convert.ToDouble(receiveData[ApiRecieveDataKeyExchangeResult]);
				if ( exchangeResult==1 )
				{
					//交換結果が１　つまり交換に成功した場合
					if (exchangeFlag == (int)EExchangeFlagStatus.Exchange)
					{
						// exchangeFlag still holds what the pressed button set (1 accept, 2
						// refuse), so it selects the toast. Another value shows nothing, but the
						// stock count is still updated.
						DisplayCompletePopup(EMateInformationButtonType.Exchange);
					}
					else if (exchangeFlag == (int)EExchangeFlagStatus.ExchangeRefuse)
					{
						DisplayCompletePopup(EMateInformationButtonType.ExchangeRefuse);
					}

					//「プレゼント数」の更新を行う
					int stockReceivableCount = (int)System.Convert.ToDouble(receiveData[ApiRecieveDataKeyStockReceivableCount]);
					// The stock box count changes only for a positive count; zero or a negative
					// value leaves the side panel unchanged.
					if (0 < stockReceivableCount)
					{ mypageController.StockBoxCountUpdate(stockReceivableCount); }
				}
				else if ( exchangeResult==2 )
				{
					//交換結果が２　つまり自分の所持魔石が不足して交換に失敗した場合
					string itemName = System.Convert.ToString(receiveData[ApiRecieveDataKeyMateItemName]);
					// Result 2 names mate_item_name in the error, while result 3 uses item_name;
					// each text is built from its own key.
					DisplayMateItemExchangeError(itemName, TextFormatMateItemExchangeOwnError);
				}
				else if ( exchangeResult==3 )
				{
					//交換結果が３　つまり相手の魔石が不足して交換に失敗した場合
					string itemName = System.Convert.ToString(receiveData[ApiRecieveDataKeyItemName]);
					DisplayMateItemExchangeError(itemName, TextFormatMateItemExchangeOtherError);
				}
			}
		}

		/// <summary>
		/// 仲間プレゼント受け取りＡＰＩの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		private void MateItemGiftApiFinish(IDictionary receiveData)
		{
			if (receiveData != null)
			{
				// Gift has no ticket update and no toast here, because OnReceivesButton already
				// showed the toast when the button was pressed.
				popUpWindow.SendMessage("Close");

				//「プレゼント数」の更新を行う
				int temp  = (int)System.Convert.ToDouble(receiveData["stock_receivable_count"]);
				// Same positive-only rule as the exchange callbacks: zero leaves the stock box
				// count as it is.
				if (0 < temp) {mypageController.StockBoxCountUpdate(temp);}
			}
		}

		/// <summary>
		/// 仲間申請承認ＡＰＩの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		private void MateRequestAcceptApiFinish(IDictionary receiveData)
		{
			if (receiveData != null)
			{
				//チケット数は即時反映させてあげる
				PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
				
				// The information window is closed before any warning, and the warning reuses the
				// same popUpWindow object.
				popUpWindow.SendMessage("Close");

                // accept_status 4 means the player is at the mate limit and 5 means the mate is;
                // both open a warning instead of a toast. The title uses replaceTxt, the mate name
                // from the MateRequest info.
                if ( System.Convert.ToInt16(receiveData[ApiRecieveDataKeyAcceptStatus])==4)
				{
					//自分の仲間数が上限に達している場合
					string title = string.Format(TextFormatMateMaxWarningTitle, replaceTxt);
					string message = TextFormatMyMateMaxWarningMessage;
					DisplayMateInformationWarning(title, message);
				}
                else if ( System.Convert.ToInt16(receiveData[ApiRecieveDataKeyAcceptStatus])==5)
                {
                    //相手の仲間数が上限に達している場合
                    string title = string.Format(TextFormatMateMaxWarningTitle, replaceTxt);
                    string message = string.Format(TextFormatMateMaxWarningMessage, replaceTxt);
                    DisplayMateInformationWarning(title, message);
                }
                else
				{
					// Any other accept_status is treated as success and shows the RequestAccept
					// toast.
					DisplayCompletePopup(EMateInformationButtonType.RequestAccept);
				}

				// ビンゴ用みんなからのプレゼントがあるかどうか
				if( Application.loadedLevel == 4 &&
				    AppData.IsBingoTerm && receiveData.Contains("bingo_receive_stock")	)
				{
					// Runs only when the loaded scene index is 4, AppData.IsBingoTerm is true, and
					// the response has bingo_receive_stock. A count of 0 or less does nothing.
					int applyStockNum = Convert.ToInt32(receiveData["bingo_receive_stock"]);
					if( applyStockNum > 0 )
					{
						// ビンゴデータの補正
						GameObject bingoObj = GameObject.Find("BingoController(Clone)");
						// The bingo controller is located by its instantiated clone name. If it is
						// absent the stock value is dropped without error.
						if( bingoObj != null )
						{
							var bingoCont = bingoObj.GetComponent<BingoController>();
							bingoCont.SetStockPrivilege( applyStockNum );
						}
					}
				}
			}
		}

		/// <summary>
		/// 仲間申請拒否ＡＰＩの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		private void MateRequestRefuseApiFinish(IDictionary receiveData)
		{
			if (receiveData != null)
			{
				//チケット数は即時反映させてあげる
				PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));

				// Refusal closes the window only; its toast was already shown by
				// OnRequestRefusalButton.
				popUpWindow.SendMessage("Close");
			}
		}

		/// <summary>
		/// 魔石交換承認完了ＡＰＩの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		private void ExchangeCompleteApiFinish(IDictionary receiveData)
		{
			if (receiveData != null)
			{
				//チケット数は即時反映させてあげる
				PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
				
				// Same steps as MateItemExchangeApiFinish: save the ticket count, close the
				// window, refresh the unread count, then branch on exchange_result.
				popUpWindow.SendMessage("Close");

				// サイドパネルにおける未読カウントの更新
				mypageController.MateRequestCountUpdate();

				// Here 1 means the exchange finished and 2 means the player lacked the item, named
				// by item_name. Other values show nothing.
				int exchangeResult = (int)System.Convert.ToDouble(receiveData[ApiRecieveDataKeyExchangeResult]);
				if ( exchangeResult==1 )
				{
					//交換結果がOKの場合
					DisplayCompletePopup(EMateInformationButtonType.ExchangeComplete);
					
					//「プレゼント数」の更新を行う
					int stockReceivableCount = (int)System.Convert.ToDouble(receiveData[ApiRecieveDataKeyStockReceivableCount]);
					if (0 < stockReceivableCount)
					{mypageController.StockBoxCountUpdate(stockReceivableCount);}
				}
				else if ( exchangeResult==2 )
				{
					//交換結果がNGの場合
					string itemName = System.Convert.ToString(receiveData[ApiRecieveDataKeyItemName]);
					DisplayMateItemExchangeError(itemName, TextFormatMateItemExchangeFinishError);
				}
			}
		}

		/// <summary>
		/// 仲間申請保留ＡＰＩの完了コールバック
		/// </summary>
		/// <param name="receiveData">API受け取りパラーメータ</param>
		private void MateRequestDeferApiFinish(IDictionary receiveData)
		{
			if (receiveData != null)
			{
				// Defer has no ticket update; its toast was already shown by
				// OnRequestSuspensionButton.
				popUpWindow.SendMessage("Close");
			}
		}

		#region 仲間に関連するポップアップの生成
		/// <summary>
		/// 取得したデータを元に状態の設定を行う
		/// </summary>
		private void DisplayMateInformation()
		{
			// The outer window is created once and reused. The panel inside it is newly
			// instantiated on every call.
			if (!popUpWindow)
			{
				popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
				popUpWindow.layer = 0;
				popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpWindow.transform.localPosition = new Vector3(0f, 0f, -100f);
				popUpWindow.transform.localScale = new Vector3(1f, 1f, 1f);
			}

			// The panel is not parented here; it is handed to the window through the PUGameObject
			// message.
			mateInformationParam = (GameObject)Instantiate(Resources.Load(ResourcesPathMateInformationPanel), Vector3.zero, Quaternion.identity);
			mateInformationParam.layer = 0;
			mateInformationParam.transform.localPosition = new Vector3(0f, 0f, -2f);
			mateInformationParam.transform.localScale = new Vector3(1f, 1f, 1f);

			MateInformationPopUpWindowController mateInformation = mateInformationParam.GetComponent<MateInformationPopUpWindowController>();
			// The panel gets the full info response, so it receives the same data this class used
			// for its fields.
			mateInformation.SetParam(informationParam);

			popUpWindow.SendMessage("PUGameObject", mateInformationParam);

			//魔石交換ボタン設置
			GameObject exchangeParam = mateInformationParam.transform.FindChild(ObjectNameExchange).gameObject;
			
			// UIButtonMessage calls its target by the method name in functionName, so these
			// strings must match the handler names below. The prefab must contain every child
			// found here, or the chained FindChild and GetComponent calls throw.
			exchangeParam.transform.FindChild(ObjectNameExchangeConsentButton).GetComponent<UIButtonMessage>().target = gameObject;
			exchangeParam.transform.FindChild(ObjectNameExchangeConsentButton).GetComponent<UIButtonMessage>().functionName = "OnExchangeConsentButton";//承認
			exchangeParam.transform.FindChild(ObjectNameExchangeRefusalButton).GetComponent<UIButtonMessage>().target = gameObject;
			exchangeParam.transform.FindChild(ObjectNameExchangeRefusalButton).GetComponent<UIButtonMessage>().functionName = "OnExchangeRefusalButton";//拒否

			//魔石プレゼントボタン設置
			GameObject presentParam = mateInformationParam.transform.FindChild(ObjectNamePresent).gameObject;
			
			presentParam.transform.FindChild(ObjectNameReceivesButton).GetComponent<UIButtonMessage>().target = gameObject;
			presentParam.transform.FindChild(ObjectNameReceivesButton).GetComponent<UIButtonMessage>().functionName = "OnReceivesButton";

			//申請ボタン設置
			GameObject requestParam = mateInformationParam.transform.FindChild(ObjectNameMateRequest).gameObject;
			
			requestParam.transform.FindChild(ObjectNameRequestConsentButton).GetComponent<UIButtonMessage>().target = gameObject;
			requestParam.transform.FindChild(ObjectNameRequestConsentButton).GetComponent<UIButtonMessage>().functionName = "OnRequestConsentButton";//承認
			requestParam.transform.FindChild(ObjectNameRequestSuspensionButton).GetComponent<UIButtonMessage>().target = gameObject;
			requestParam.transform.FindChild(ObjectNameRequestSuspensionButton).GetComponent<UIButtonMessage>().functionName = "OnRequestSuspensionButton";//保留
			requestParam.transform.FindChild(ObjectNameRequestRefusalButton).GetComponent<UIButtonMessage>().target = gameObject;
			requestParam.transform.FindChild(ObjectNameRequestRefusalButton).GetComponent<UIButtonMessage>().functionName = "OnRequestRefusalButton";//拒否

			// RANKUPダイアログの「OK」ボタン
			mateInformationParam.transform.FindChild(ObjectNameRankUpOkButton).GetComponent<UIButtonMessage>().target = gameObject;

			//魔石交換完了ボタン設置
			GameObject receivesCompleteParam = mateInformationParam.transform.FindChild(ObjectNameReceivesComplete).gameObject;
			// For this button and the rank-up OK button only the target is set, so the function
			// name stays as configured on the prefab. OnReceivesCompleteButton and
			// OnRankUpOkButton are the handlers on this class for those roles.
			receivesCompleteParam.transform.Find(ObjectNameReceivesCompleteButton).GetComponent<UIButtonMessage>().target = gameObject;

			//仲間申請完了ボタン設置
			GameObject mateRequestFinishParam = mateInformationParam.transform.FindChild(ObjectNameMateRequestFinish).gameObject;
			
			mateRequestFinishParam.transform.FindChild(ObjectNameRequestFinishButton).GetComponent<UIButtonMessage>().target = gameObject;
			mateRequestFinishParam.transform.FindChild(ObjectNameRequestFinishButton).GetComponent<UIButtonMessage>().functionName = "OnMateRequestFinishOkButton";//OK

			// The window's own close button is routed to ClosePopUpWindow, which also refreshes
			// the unread count.
			popUpWindow.SendMessage("PUCloseButtonObjectSetter", gameObject);
			popUpWindow.SendMessage("PUCloseButtonMethodSetter", "ClosePopUpWindow");

			popUpWindow.SendMessage("SetSize", "Large");
			popUpWindow.SendMessage("Active", true);
		}

		/// <summary>
		/// 交換に失敗したという警告のポップアップ
		/// </summary>
		/// <param name="itemName">魔石名</param>
		/// <param name="replaceText">置換テキスト</param>
		private void DisplayMateItemExchangeError(string itemName, string replaceText)
		{
			// Same lazy creation as in DisplayMateInformation, in case the window reference was
			// lost before an error result arrived.
			if (!popUpWindow)
			{
				popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
				popUpWindow.layer = 0;
				popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpWindow.transform.localPosition = new Vector3(0f, 0f, -100f);
				popUpWindow.transform.localScale = new Vector3(1f, 1f, 1f);
			}

			// The window's label text is cleared before the confirm panel is placed, so text from
			// an earlier message does not show.
			popUpWindow.SendMessage("PULabelTextReset");

			GameObject popUpConfirmParam = (GameObject)Instantiate(Resources.Load(ResourcesPathItemPopUpConfirm), Vector3.zero, Quaternion.identity);
			popUpConfirmParam.layer = 0;
			popUpConfirmParam.transform.parent = popUpWindow.gameObject.transform;
			popUpConfirmParam.transform.localPosition = new Vector3(0f, 0f, -10f);
			popUpConfirmParam.transform.localScale = new Vector3(1f, 1f, 1f);
			// The item name is wrapped in NGUI colour tags and corner brackets before formatting.
			// For item "A", {0} becomes [f7398e]『A』[5c4a54], which colours the name and then
			// switches the colour for the rest of the text.
			popUpConfirmParam.GetComponentInChildren<UILabel>().text = string.Format(replaceText, "[f7398e]『" + itemName + "』[5c4a54]");

			popUpWindow.SendMessage("PUGameObject", popUpConfirmParam);
			// The OK button calls ClosePopUpWindow on this object. Because CloseButtonDelete
			// removes the close button, OK is the way to dismiss the error.
			popUpWindow.SendMessage("PUOkButtonMethodSetter", "ClosePopUpWindow");
			popUpWindow.SendMessage("PUOkButton", gameObject);
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("SetSize", "Medium");
			popUpWindow.SendMessage("Active", true);
		}

		/// <summary>
		/// 仲間申請が「仲間数上限」による保留時に行われる警告
		/// </summary>
		/// <param name="title">タイトル用領域</param>
		/// <param name="message">メッセージ用領域</param>
		private void DisplayMateInformationWarning(string title, string message)
		{
			if (!popUpWindow)
			{
				popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
				popUpWindow.layer = 0;
				popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpWindow.transform.localPosition = new Vector3(0f, 0f, -100f);
				popUpWindow.transform.localScale = new Vector3(1f, 1f, 1f);
			}

			// Same reset as the error dialog, before the warning panel is added.
			popUpWindow.SendMessage("PULabelTextReset");

			GameObject mateInformationWarningParam = (GameObject)Instantiate(Resources.Load(ResourcesPathMateInformationWarningPanel), Vector3.zero, Quaternion.identity);
			mateInformationWarningParam.layer = 0;
			mateInformationWarningParam.transform.parent = popUpWindow.gameObject.transform;
			mateInformationWarningParam.transform.localPosition = new Vector3(0f, 0f, -10f);
			mateInformationWarningParam.transform.localScale = new Vector3(1f, 1f, 1f);
			// The title goes to the upper "Common" label and the message to the lower "Message"
			// label; both children must exist in the warning prefab.
			mateInformationWarningParam.transform.FindChild(ObjectNameWarningCommonLabel).GetComponent<UILabel>().text = title;
			mateInformationWarningParam.transform.FindChild(ObjectNameWarningMessageLabel).GetComponent<UILabel>().text = message;

			popUpWindow.SendMessage("PUGameObject", mateInformationWarningParam);
			popUpWindow.SendMessage("PUOkButtonMethodSetter", "ClosePopUpWindow");
			popUpWindow.SendMessage("PUOkButton", gameObject);
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("SetSize", "Medium");
			popUpWindow.SendMessage("Active", true);
		}
		#endregion
		#region 仲間に関連するボタンタッチリスナ

		/// <summary>
		/// マイメイトん情報パネルを出すためのAPI叩くだけ
		/// </summary>
		public void OnMateInformationButton()
		{
			// This is the entry point for the whole flow; nothing else starts the info request.
			MateRequestInfoApi();
		}

		/// <summary>
		/// 魔石交換の承認ボタンタッチ時に呼ばれる
		/// </summary>
		public void OnExchangeConsentButton()
		{
			// The flag must be set before the API call: MateItemExchangeApi sends it, and the
			// callback reads it again to choose the toast.
			exchangeFlag = (int)EExchangeFlagStatus.Exchange;
			MateItemExchangeApi();
		}

		/// <summary>
		/// 仲間からの贈り物を自分の所持魔石と置き替える場合の拒否。ボタンタッチ用
		/// </summary>
		public void OnExchangeRefusalButton()
		{
			exchangeFlag = (int)EExchangeFlagStatus.ExchangeRefuse;
			MateItemExchangeApi();
		}

		/// <summary>
		/// 仲間からの贈り物を受け取る。API叩いてポップアップ消すだけ
		/// </summary>
		public void OnReceivesButton()
		{
			// The toast appears right away, using replaceTxt from the Present info, without
			// waiting for MateItemGiftApiFinish. That callback then sends Close to the window
			// again.
			MateItemGiftApi();
			mypageController.MateRequestCountUpdate();
			popUpWindow.SendMessage("Close");
			DisplayCompletePopup( EMateInformationButtonType.Gift);

		}

		/// <summary>
		/// 仲間申請を承認する
		/// </summary>
		public void OnRequestConsentButton()
		{
			// No toast here, since the response decides between success and a capacity warning.
			MateRequestAcceptApi();
			mypageController.MateRequestCountUpdate();
		}

		/// <summary>
		/// 申請を保留 API叩いてポップアップ消すだけ
		/// </summary>
		public void OnRequestSuspensionButton()
		{
			// The defer toast, which uses the mate name, is shown before the server replies.
			// MateRequestDeferApiFinish only closes the window.
			MateRequestDeferApi();
			mypageController.MateRequestCountUpdate();
			DisplayCompletePopup( EMateInformationButtonType.RequestDefer);
		}

		/// <summary>
		/// 申請を拒否 API叩いてポップアップ消すだけ
		/// </summary>
		public void OnRequestRefusalButton()
		{
			MateRequestRefuseApi();
			mypageController.MateRequestCountUpdate();
			DisplayCompletePopup( EMateInformationButtonType.RequestRefuse);

		}

		/// <summary>
		/// 仲間情報ポップアップを閉じる際の処理
		/// </summary>
		private void MateInformationPopUpClose()
		{
			if (informationType == (int)EMateInformationStatusType.Present)
			{
			}
		}

		/// <summary>
		/// RANKUPダイアログの「OKボタン」がおされた際に呼ばれる[ポップアップを閉じるだけ]
		/// </summary>
		void OnRankUpOkButton() {
			// Rank-up needs no server call; closing and refreshing the side-panel count is all it
			// does.
			popUpWindow.SendMessage("Close");
			
			// サイドパネルにおける未読カウントの更新
			mypageController.MateRequestCountUpdate();
		}

		/// <summary>
		/// 仲間申請完了パネルの「OK」ボタン
		/// </summary>
		void OnMateRequestFinishOkButton() {
			// Same closing steps as the rank-up OK button, for the finished-request panel.
			popUpWindow.SendMessage("Close");
			
			// サイドパネルにおける未読カウントの更新
			mypageController.MateRequestCountUpdate();
		}

		/// <summary>
		/// 交換完了ダイアログの「交換完了」が押された場合に呼ばれる
		/// </summary>
		void OnReceivesCompleteButton()
		{
			// The window stays open until ExchangeCompleteApiFinish closes it and shows the
			// result.
			ExchangeCompleteApi();
		}

		/// <summary>
		/// ウインドウを閉じるボタン
		/// </summary>
		public void ClosePopUpWindow(){
			// Shared by the information window's close button and the OK buttons of the error and
			// warning dialogs. It needs popUpWindow to exist, which is always so once one of those
			// windows has been shown.
			popUpWindow.SendMessage("Close");
			
			// サイドパネルにおける未読カウントの更新
			mypageController.MateRequestCountUpdate();
		}
		#endregion

		#endregion
	}
}
