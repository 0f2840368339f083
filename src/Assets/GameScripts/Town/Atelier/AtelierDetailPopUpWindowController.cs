/*
 * Fills and keeps updating the detail popup for an atelier in progress. Awake caches the child
 * widgets by name. SetParam then fills them: it stores the reply and the start and end times,
 * picks the character sprite from the route id in PlayerPrefs, and writes the name, point text,
 * remaining-time label and bar. Each frame, Update recounts the seconds left against endTime. Once
 * endTime has passed, it disables and greys out the time-short button instead.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// お手伝い詳細ポップアップウィンドウController.
/// </summary>
public class AtelierDetailPopUpWindowController : MonoBehaviour
{
	/// <summary>
	/// Child names looked up under this panel in Awake; FindChild gives null for a missing name, so
	/// a renamed child makes Awake throw.
	/// </summary>
	private const string ObjectNameAtelierNameLabel = "AtelierNameLabel";					//アトリエ名ラベル名.
	private const string ObjectNameIncentiveAppliPoint = "IncentiveAppliPointLabel";		//獲得応援ポイント名.
	private const string ObjectNameCharaImage = "CharaImage";								//キャライメージ名.
	private const string ObjectNameRemainingTimeLabel = "RemainingTimeLabel";				//残り時間数値名.
	private const string ObjectNameRemainingTimeBar = "RemainingTimeBar";					//残り時間バー名.
	private const string ObjectNameTimeShortButton = "TimeShortButton";						//時短使用ボタン名.

	/// <summary>
	/// Format strings for the point text and the three remaining-time layouts; the bracketed hex
	/// codes are NGUI colour markup around the number part.
	/// </summary>
	private const string TextIncentiveAppliPoint = "{0}ペロ獲得できるよ";					//獲得応援ポイントテキスト.
	private const string TextRemainingTimeHour = "[FF00FF]あと{0}時間{1}分{2}秒[000000]で\n完成";//残り時間数値(時間)テキスト.
	private const string TextRemainingTimeMinute = "[FF00FF]あと{0}分{1}秒[000000]で\n完成";//残り時間数値(分)テキスト.
	private const string TextRemainingTimeSecond = "[FF00FF]あと{0}秒[000000]で\n完成";	//残り時間数値(秒)テキスト.

	private const string ApiRecieveDataKeyAtelierName = "atelier_name";						//アトリエ名受信データキー.
	private const string ApiRecieveDataKeyCreateTime = "create_time";						//作成時間受信データキー.
	private const string ApiRecieveDataKeyRemainingTime = "remaining_time";					//残り時間受信データキー.
	private const string ApiRecieveDataKeyIncentiveAppliPoint = "incentive_appli_point";	//獲得応援ポイント受信データキー.
	private const string ApiRecieveDataKeyRouletteFlag = "roulette_flag";					//ルーレットフラグ受信データキー.
	private const string ApiRecieveDataKeyTownAtelieId = "town_atelie_id";					//町アトリエID受信データキー.
	private const string ApiRecieveDataKeyRouteId = "route_id";								//ルートID受信データキー.
	private const string ApiRecieveDataKeyLevelId = "level_id";								//グレードID受信データキー.
	private const string ApiRecieveDataKeyCharaId = "chara_id";								//コラボキャラID受信データキー.
	private const string ApiRecieveDataKeyTownLevel = "town_level";							//町レベル受信データキー.
	private const string ApiRecieveDataKeyFeverScore = "fever_score";						//フィーバースコア受信データキー.
	private const string ApiRecieveDataKeyScore = "score";									//スコア受信データキー.

	private UILabel atelierNameLabel;			//アトリエ名ラベル.
	private UILabel incentiveAppliPointLabel;	//獲得応援ポイントラベル.
	private GameObject charaImage;				//キャライメージ.
	private UILabel remainingTimeLabel;			//残り時間数値.
	private GameObject remainingTimeBar;		//残り時間バー.
	private GameObject timeShortButton;		//時短使用ボタン.
	private IDictionary atelierParam;			//アトリエパラメータ.
	private DateTime startTime;					// 残り時間バー計測用 開始時間
	private DateTime endTime;					// 残り時間バー計測用 終了時間


	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake ()
	{
		atelierNameLabel = transform.FindChild(ObjectNameAtelierNameLabel).gameObject.GetComponent<UILabel> ();
		incentiveAppliPointLabel = transform.FindChild(ObjectNameIncentiveAppliPoint).gameObject.GetComponent<UILabel> ();
		charaImage = transform.FindChild(ObjectNameCharaImage).gameObject;
		remainingTimeLabel = transform.FindChild(ObjectNameRemainingTimeLabel).gameObject.GetComponent<UILabel> ();
		remainingTimeBar = transform.FindChild(ObjectNameRemainingTimeBar).gameObject;
		timeShortButton = transform.FindChild(ObjectNameTimeShortButton).gameObject;
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		//	残り時間計算
		TimeSpan timeDiff = endTime - System.DateTime.Now;
		// The cast truncates toward zero, so 59.9 seconds left shows as 59; the label stops
		// changing once the difference turns negative.
		if ( timeDiff.TotalSeconds >= 0 ) {
			SetRemainingLabel( ( int )timeDiff.TotalSeconds );
		} else {
			//	0:無効表示
			if (timeShortButton.GetComponent<BoxCollider>().enabled) {
				timeShortButton.GetComponent<BoxCollider>().enabled = false; 
				timeShortButton.GetComponentInChildren<UILabel>().color = new Color(0.5f,0.5f,0.5f, 1f);
				timeShortButton.GetComponentInChildren<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
		}
	}

	/// <summary>
	/// Sets the param.
	/// </summary>
	/// <param name="dictionary">Dictionary.</param>
	/// <param name="createStartTime">Create start time.</param>
	/// <param name="createEndTime">Create end time.</param>
	public void SetParam (IDictionary dictionary, DateTime createStartTime, DateTime createEndTime)
	{
		atelierParam = dictionary;
		startTime = createStartTime;
		endTime = createEndTime;

		// キャラクターイラスト
		switch(PlayerPrefs.GetInt("m_route_id")){
			case 2:	// マンガ版
				charaImage.GetComponent<UISprite>().spriteName = "IconMission1";	// ヨミマル
				break;
			case 3:	// カク版
				charaImage.GetComponent<UISprite>().spriteName = "IconMission3";	// デコ助
				break;
			case 4:	// フォーム版
				charaImage.GetComponent<UISprite>().spriteName = "IconMission4";	// サクヤ
				break;
			case 5:	// カラバリ版
				charaImage.GetComponent<UISprite>().spriteName = "IconMission5";	// クレンゲ
				break;


		}

		// The name is cast directly, so it must be stored as a string; the point value goes
		// through Convert.ToInt32, which accepts other numeric types and gives 0 for a missing
		// key.
		atelierNameLabel.text = ( string )atelierParam [ApiRecieveDataKeyAtelierName];
		incentiveAppliPointLabel.text = string.Format (TextIncentiveAppliPoint, Convert.ToInt32( atelierParam [ApiRecieveDataKeyIncentiveAppliPoint]).ToString());

		// 残り時間
		TimeSpan timeDiff = endTime - System.DateTime.Now;
		SetRemainingLabel( ( int )timeDiff.TotalSeconds );
		
		// 残りバー
		remainingTimeBar.GetComponent<ProgressBarTimerController>().setProgress( startTime, endTime, null );
	}

	/// <summary>
	/// 残り時間のラベルをセットする
	/// </summary>
	/// <param name="remainingTime">Remaining time.</param>
	private void SetRemainingLabel (int remainingTime)
	{
		// Splits seconds into parts: 3725 gives 1 hour, 2 minutes, 5 seconds and uses the hour
		// layout; 125 gives 0, 2, 5 and uses the minute layout; 45 uses the seconds layout.
		if ( remainingTime >= 0 ) {
			int hourLabel = remainingTime / 60 / 60;
			int minuteLabel = ( remainingTime / 60 ) - ( hourLabel * 60 );
			int secondLabel = remainingTime - ( hourLabel * 60 * 60 ) - ( minuteLabel * 60 );
			
			if ( hourLabel > 0 ) {
						remainingTimeLabel.text = string.Format (TextRemainingTimeHour, hourLabel, minuteLabel, secondLabel);
			} else if ( minuteLabel > 0 ) {
						remainingTimeLabel.text = string.Format (TextRemainingTimeMinute, minuteLabel, secondLabel);
			} else {
						remainingTimeLabel.text = string.Format (TextRemainingTimeSecond, secondLabel);
				}
		} else {
			// SetParam can pass a negative value when endTime is already past; it is shown as zero
			// seconds.
			remainingTimeLabel.text = string.Format (TextRemainingTimeSecond, 0);
		}
	}
}
