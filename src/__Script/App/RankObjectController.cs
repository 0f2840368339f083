/*
 * Fills one row of a ranking list from a server record. Awake caches the row's sprites, labels and
 * button by child name. SetParam is then called with the record, the owning RankListManager and
 * the ranking type, and writes the icons, avatar image, name, house level, charm, rank and points,
 * and configures the button. House level and charm are cast directly to string, so they must
 * arrive as strings or null. The record is kept so OnVisitButton can hand it back to the manager.
 * SetParam relies on Awake having run, since it uses every cached reference.
 */
using UnityEngine;
using System.Collections;

public class RankObjectController : MonoBehaviour
{
	/// <summary>
	/// API受信データKeyID.
	/// </summary>
	private const string ApiRecieveDataKeyId = "sns_id";
	/// <summary>
	/// API受信データkey苗字.
	/// </summary>
	private const string ApiRecieveDataKeyLastName = "last_name";
	/// <summary>
	/// API受信データkey名前.
	/// </summary>
	private const string ApiRecieveDataKeyFirstName = "first_name";
	/// <summary>
	/// API受信データkey最終ログイン時間.
	/// </summary>
	private const string ApiRecieveDataKeyLastLogin = "last_login";
	/// <summary>
	/// API受信データkeyおうちLv.
	/// </summary>
	private const string ApiRecieveDataKeyTownLevelId = "town_level_id";
	/// <summary>
	/// API受信データkeyアバターURL.
	/// </summary>
	private const string ApiRecieveDataKeyAvatarUrl = "avatar_url";
	/// <summary>
	/// API受信データkey魅力.
	/// </summary>
	private const string ApiRecieveDataKeyCharm = "charm";
	/// <summary>
	/// API受信データkeyアバターIDペットID.
	/// </summary>
	private const string ApiRecieveDataKeyMPetAvatarId = "m_pet_avatar_id";
	/// <summary>
	/// API受信データkeyアバターペットID.
	/// </summary>
	private const string ApiRecieveDataKeyAvatarPetId = "avatar_pet_id";
	/// <summary>
	/// API受信データkeyペット種別.
	/// </summary>
	private const string ApiRecieveDataKeyPetType = "pet_type";
	/// <summary>
	/// API受信データkey累計耕作ポイント.
	/// </summary>
	private const string ApiRecieveDataKeyFarmPoint = "total_farm_point";
	/// <summary>
	/// API受信データkeyランキング.
	/// </summary>
	private const string ApiRecieveDataKeyRank = "ranking_number";
	/// <summary>
	/// APIデータ受信データkey相棒固定フラグ.
	/// </summary>
	private const string ApiRecieveDataKeyMateFlag = "mate_flag";
	/// <summary>
	/// API受信データkey累計特殊耕作ポイント.
	/// </summary>
	private const string ApiRecieveDataKeySpFarmPoint = "total_special_farm_point";
	/// <summary>
	/// API受信データkey畑ステータス.
	/// </summary>
	private const string ApiRecieveDatakeyFarmStatus = "farm_status";
	
	/// <summary>
	/// ユーザー画像オブジェクト名.
	/// </summary>
	private const string ObjectNameUserImage = "UserImage";
	/// <summary>
	/// ユーザアイコンペットオブジェクト名.
	/// </summary>
	private const string ObjectNameUserPetIcon = "UserPetIcon";
	/// <summary>
	/// ユーザーランクアイコンオブジェクト名.
	/// </summary>
	private const string ObjectNameUserRankIcon = "UserRankIcon";
	/// <summary>
	/// オブジェクト名ユーザ各オブジェクトBasePanel.
	/// </summary>
	private const string ObjectNameBasePanel = "BasePanel";
	/// <summary>
	/// ユーザ名ラベルオブジェクト名.
	/// </summary>
	private const string ObjectNameUserNameLabel = "UserNameLabel";
	/// <summary>
	/// Houseレベルラベル.
	/// </summary>
	private const string ObjectNameHouseLevelLabel = "HouseLevelLabel";
	/// <summary>
	/// オブジェクト名ルートラベル.
	/// </summary>
	private const string ObjectNameRouteLabel = "RouteLabel";
	/// <summary>
	/// オブジェクト名魅力ラベル.
	/// </summary>
	private const string ObjectNameCharmLabel = "CharmLabel";
	/// <summary>
	/// Farmポイントラベル.
	/// </summary>
	private const string ObjectNameFarmPointLabel = "FarmPointLabel";
	/// <summary>
	/// ユーザランクラベルオブジェクト名.
	/// </summary>
	private const string ObjectNameRankLabel = "RankLabel";
	/// <summary>
	/// お導きパネルオブジェクト名.
	/// </summary>
	private const string ObjectNameButtonPanel = "ButtonPanel";
	/// <summary>
	/// ボタン1オブジェクト名.
	/// </summary>
	private const string ObjectNameButton1 = "Button1";
	/// <summary>
	/// ボタンオブジェクト名.
	/// </summary>
	private const string ObjectNameButtonLabel = "ButtonLabel";
	/// <summary>
	/// 耕作ポイントアイコンオブジェクトキー名.
	/// </summary>
	private const string ObjectNameFarmPointIcon = "FarmPointIcon";
	
	/// <summary>
	/// リソース名ペットアイコン.
	/// </summary>
	private const string ResourceNamePetIcon = "IconFriendPet";
	
	/// <summary>
	/// リソース名ランクアイコン.
	/// </summary>
	private const string ResourceNameRankIcon = "IconRanking";
	
	/// <summary>
	/// スプライト名耕作ポイントアイコン.
	/// </summary>
	private const string SpriteNameFarmIcon = "IconEvePickUp";
	/// <summary>
	/// スプライト名特殊耕作ポイントアイコン.
	/// </summary>
	private const string SpriteNameSpFarmIcon = "IconEvePickUpPt_p";
	
	/// <summary>
	/// おうちLv.
	/// </summary>
	private const string TextHouseLevel = "おうちLv.{0}";
	/// <summary>
	/// 魅力.
	/// </summary>
	private const string TextCharm = "魅力:{0}";
	/// <summary>
	/// 耕作ポイント.
	/// </summary>
	private const string TextFarmPoint = "{0}pt";
	/// <summary>
	/// ランク.
	/// </summary>
	private const string TextRank = "{0}位";
	/// <summary>
	/// 遊びに行く.
	/// </summary>
	private const string TextVisit = "遊びに行く";
	/// <summary>
	/// 耕作ポイント無い場合.
	/// </summary>
	private const string TextNoFarmMessage = "まだイベント\n畑が解放\nされてないよ";
	
	/// <summary>
	/// 関数名visit.
	/// </summary>
	private const string TextFunctionNameVisit = "OnVisitButton";

	/// <summary>
	/// ユーザ画像.
	/// </summary>
	private GameObject userImage;
	/// <summary>
	/// ユーザペットアイコン.
	/// </summary>
	private UISprite userPetIcon;
	/// <summary>
	/// ユーザランクアイコン.
	/// </summary>
	private UISprite userRankIcon;
	/// <summary>
	/// ユーザ名ラベル.
	/// </summary>
	private UILabel userNameLabel;
	/// <summary>
	/// おうちレベルラベル.
	/// </summary>
	private UILabel userHouseLvLabel;
	/// <summary>
	/// 魅力ラベル.
	/// </summary>
	private UILabel userCharmLabel;
	/// <summary>
	/// ユザー耕作ポイントラベル.
	/// </summary>
	private UILabel userFarmPointLabel;
	/// <summary>
	/// ユザーランクラベル.
	/// </summary>
	private UILabel userRankLabel;
	/// <summary>
	/// 耕作ポイントアイコン.
	/// </summary>
	private UISprite farmIcon;
	/// <summary>
	/// ボタン1.
	/// </summary>
	private GameObject button1;
	/// <summary>
	/// ボタン ラベル1.
	/// </summary>
	private UILabel button1Label;
	/// <summary>
	/// パラメータ.
	/// </summary>
	private IDictionary rankParam;
	/// <summary>
	/// ランキングマネージャ.
	/// </summary>
	private RankListManager rankListManager;
	
	/// <summary>
	/// オブジェクトの初期化を行う.
	/// </summary>
	private void Awake()
	{
		// Every lookup below assumes the prefab hierarchy has children with exactly these names. A
		// missing child makes FindChild return null, and the next member access throws.
		GameObject basePanel = this.transform.FindChild(ObjectNameBasePanel).gameObject;

		// The avatar image, pet icon and rank icon sit under a child named Icon inside the base
		// panel. The labels and the point icon sit directly under the base panel.
		this.userImage = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameUserImage).gameObject;
		this.userPetIcon = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameUserPetIcon).gameObject.GetComponent<UISprite>();
		this.userRankIcon = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameUserRankIcon).gameObject.GetComponent<UISprite>();
		this.userNameLabel = basePanel.transform.FindChild(ObjectNameUserNameLabel).gameObject.GetComponent<UILabel>();
		this.userHouseLvLabel = basePanel.transform.FindChild(ObjectNameHouseLevelLabel).gameObject.GetComponent<UILabel>();
		this.userCharmLabel = basePanel.transform.FindChild(ObjectNameCharmLabel).gameObject.GetComponent<UILabel>();
		this.userFarmPointLabel = basePanel.transform.FindChild(ObjectNameFarmPointLabel).gameObject.GetComponent<UILabel>();
		this.userRankLabel = basePanel.transform.FindChild(ObjectNameRankLabel).gameObject.GetComponent<UILabel>();
		farmIcon = basePanel.transform.FindChild(ObjectNameFarmPointIcon).gameObject.GetComponent<UISprite>();
		// The button panel is found from this row's own transform, as a sibling of the base panel
		// rather than a child of it.
		GameObject buttonPanel = this.transform.FindChild(ObjectNameButtonPanel).gameObject;
		this.button1 = buttonPanel.transform.FindChild(ObjectNameButton1).gameObject;
		this.button1Label = this.button1.transform.FindChild(ObjectNameButtonLabel).gameObject.GetComponent<UILabel>();
	}
	
	/// <summary>
	/// パラメータセットする.
	/// </summary>
	/// <param name="dictionary">データ</param>
	/// <param name="manager">ランキングマネージャ.</param>
	public void SetParam(IDictionary dictionary, RankListManager manager, RankListManager.RankType rankType)
	{
		// The same dictionary instance and manager are stored for OnVisitButton, which passes the
		// record back unchanged.
		this.rankParam = dictionary;
		this.rankListManager = manager;

		// Convert.ToInt32 turns a null value into 0, so a record without a pet type takes the
		// hidden-icon branch.
		int petType = System.Convert.ToInt32(rankParam[ApiRecieveDataKeyPetType]);
		int avatarPetId = System.Convert.ToInt32(rankParam[ApiRecieveDataKeyAvatarPetId]);
		if (0 < petType) {
			// Pet type 2 with avatar pet id 15, for example, gives the sprite name
			// IconFriendPet2_15.
			userPetIcon.spriteName = ResourceNamePetIcon + System.Convert.ToString(petType) + "_" + System.Convert.ToString(avatarPetId);
		} else {
			// The icon is hidden through zero alpha; its object stays active.
			userPetIcon.alpha = 0f;
		}
		// Only a rank of 3 or less gets a medal sprite, for example rank 2 gives IconRanking2. A
		// null rank converts to 0 and also takes this branch.
		if (System.Convert.ToInt32(rankParam[ApiRecieveDataKeyRank]) <= 3) {
			userRankIcon.spriteName = ResourceNameRankIcon + (System.Convert.ToInt32(rankParam[ApiRecieveDataKeyRank])).ToString();
		} else {
			userRankIcon.alpha = 0f;
		}
		// ユーザアイコン
		string avaterUrl = System.Convert.ToString(rankParam[ApiRecieveDataKeyAvatarUrl]);
		// The avatar image is loaded in a coroutine run on this component, so it may finish after
		// SetParam returns. The image object's current local position is passed twice, along with
		// its scale.
		StartCoroutine(NGUIImageSetter.ImgSetUrl(avaterUrl, this.userImage, this.userImage.transform.localPosition, this.userImage.transform.localPosition, this.userImage.transform.localScale));
		// ユーザ名
		userNameLabel.text = System.Convert.ToString(rankParam[ApiRecieveDataKeyFirstName]);
		// おうちレベル
		userHouseLvLabel.text = string.Format(TextHouseLevel, (string)rankParam[ApiRecieveDataKeyTownLevelId]);
		// 魅力
		userCharmLabel.text = string.Format(TextCharm, (string)rankParam[ApiRecieveDataKeyCharm]);
		// ランク
		userRankLabel.text = string.Format(TextRank, System.Convert.ToInt32(rankParam[ApiRecieveDataKeyRank]));
		
		// Only FarmRank and SpFarmRank write the point label and icon. For any other rank type,
		// both keep whatever the prefab shows.
		if (rankType == RankListManager.RankType.FarmRank) {
			// When Helper.IsEmpty reports the total farm point field as empty or absent, the label
			// shows 0.
			userFarmPointLabel.text = !Helper.IsEmpty(rankParam, ApiRecieveDataKeyFarmPoint) ? System.Convert.ToString(rankParam[ApiRecieveDataKeyFarmPoint]) : "0";
			farmIcon.spriteName = SpriteNameFarmIcon;
		} else if (rankType == RankListManager.RankType.SpFarmRank) {
			// Same rule as above, but it reads the special farm point total and uses the special
			// point sprite.
			userFarmPointLabel.text = !Helper.IsEmpty(rankParam, ApiRecieveDataKeySpFarmPoint) ? System.Convert.ToString(rankParam[ApiRecieveDataKeySpFarmPoint]) : "0";
			farmIcon.spriteName = SpriteNameSpFarmIcon;
		}
		
		// The button takes one of three states. The player's own row, whose sns_id matches the one
		// saved in PlayerPrefs, hides the button entirely. A row whose farm_status is 1 shows a
		// visit button. Any other row, including one without a farm_status, turns the button into
		// a notice.
		if (!Helper.IsEmpty(rankParam, ApiRecieveDataKeyId) && PlayerPrefs.GetString(ApiRecieveDataKeyId).Equals(System.Convert.ToString(rankParam[ApiRecieveDataKeyId]))) {
			this.button1.SetActive(false);
		} else if (!Helper.IsEmpty(rankParam, ApiRecieveDatakeyFarmStatus)
				&& (System.Convert.ToInt32(rankParam[ApiRecieveDatakeyFarmStatus]) == 1)) {
			// ボタン1
			this.button1.SetActive(true);
			// UIButtonMessage is pointed at the method name OnVisitButton, so a tap reaches the
			// handler at the end of this class.
			this.button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameVisit;
			// The label is set here because the notice branch below rewrites the same label.
			this.button1Label.text = TextVisit;
		} else {
			// アイコン非表示
			this.button1.GetComponentInChildren<UISprite>().gameObject.SetActive(false);
			// text変更
			this.button1Label.text = "[5c4a54]" + TextNoFarmMessage;
			// The notice borrows the name label's font, and the hex prefix on its text is an NGUI
			// colour tag. The fixed scale and position replace the label's prefab layout, and they
			// persist if this row is filled again.
			this.button1Label.font = this.userNameLabel.font;
			this.button1Label.transform.localScale = new Vector3(15f, 15f, 1f);
			this.button1Label.transform.localPosition = new Vector3(-3f, -15f, -15f);
		}
	}

	/// <summary>
	/// 訪問ボタン.
	/// </summary>
	public void OnVisitButton()
	{
		// The whole stored record goes back to the manager. If this runs before SetParam, the
		// manager field is still null.
		this.rankListManager.OnVisitButton(this.rankParam);
	}
}
