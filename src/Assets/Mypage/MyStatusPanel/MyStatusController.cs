/*
 * Shows the player's status pop-up on the my page screen. DisplayStatusPopUp first builds the
 * panel from a Resources prefab and caches its labels, the labels' initial text as format
 * templates, and the avatar and pet objects. It then asks the MyStatusDataAccess on the same
 * GameObject to call the status API. When the reply is parsed, that component calls
 * DisplayMyStatusData, which fills the labels, shows or hides the route, character and pet
 * sections, and animates the panel in. The panel's buttons send their messages to this GameObject,
 * and the Reset methods overwrite single labels afterwards.
 */
using System.Text;
using UnityEngine;


namespace Mypage
{
	/// <summary>
	/// マイステータス
	/// </summary>
	public class MyStatusController : MonoBehaviour
	{
		/// <summary>
		/// API name passed to MyStatusDataAccess and matched there in ApiFinish; both sides must
		/// use this constant for the reply to be shown.
		/// </summary>
		public const string ApiNameMyStatus = "mypage_detail_status_api";

		/// <summary>ペットの種類</summary>
		enum PetType {
			/// <summary>
			/// These numbers are compared with the pet type from the API: Dog is 1, Cat 2, Rabbit
			/// 3. DisplayMyStatusData casts them to int to pick the icon scale.
			/// </summary>
			Dog = 1,
			Cat,
			Rabbit,
		}
		
		/// <summary>リソースパス</summary>
		const string ResorcePathMyStatusPanel = "Mypage/MyStatusPanel";
		
		// パーツID
		const string ObjectMyNameChangeButton = "MyNameChangeButton";
		const string ObjectCommentChangeButton = "CommentChangeButton";
		const string ObjectMateButton = "MateButton";
		const string ObjectPetNameChangeButton = "PetNameChangeButton";
		// テキスト
		const string ObjectMyNameLabel = "MyNameLabel";
		const string ObjectCommentLabel = "CommentLabel";
		const string ObjectRankNameLabel = "RankLabel";
		const string ObjectCharmLabel = "CharmLabel";
		const string ObjectMateLabel = "MateLabel";
		const string ObjectRouteLabel = "RouteLabel";
		const string ObjectCharaAvatar = "CharaAvatar";
		const string ObjectRouteGameScoreLabel = "StoryGameScoreLabel";
		// ペット
		const string ObjectPet = "Pet";
		const string ObjectPetNameLabel = "PetNameLabel";
		const string ObjectPetLevelLabel = "PetLevelLabel";
		const string ObjectPetAvatar = "PetAvatar";
		/// <summary>
		/// Formatted with pet type, then pet ID, so type 2 with pet ID 5 gives the sprite name
		/// IconStatusPet2_5.
		/// </summary>
		const string SpritePrefixPetFormat = "IconStatusPet{0}_{1}";
		/// <summary>
		/// Filled with CharaId plus one, so CharaId 3 selects IconStatusChara4.
		/// </summary>
		const string SpritePrefixCharaFormat = "IconStatusChara{0}";
		/// <summary>
		/// Local scales for the pet icon, one per type, because each pet's image has its own size.
		/// </summary>
		readonly Vector3 SpriteDogScale = new Vector3(84f, 90f, 1f);
		readonly Vector3 SpriteCatScale = new Vector3(71f, 92f, 1f);
		readonly Vector3 SpriteRabbitScale = new Vector3(76f, 101f, 1f);

		/// <summary>
		/// Name of the API last requested through ExecuteApi, copied to the data access component.
		/// </summary>
		private string callApi;
		// 選択されたコメント番号(最新のAPI結果から取得できない場合に利用)
		private int selectMessageNumber;		//たまにevolve_createのAPIで取得できない時があるのでセーブ扱いにしておく
		
		// ポップアップウィンドウ
		private GameObject popUpWindow;
		// マイステータスパネル
		private GameObject myStatusPanel;
		// API
		private MyStatusDataAccess myStatusDataAccess;
		// マイステータス情報
		private UStatusDetail myStatusInfoData;
		
		// キャラアバター
		private GameObject charaAvatar;
		private Texture2D charaAvatarTexture;
		// キャラアバター移動ハンドラ
		private MoveObjectHandler charaAvatarMoveHandler;

		// ペットアバター
		private GameObject petAvatar;
		private Texture2D petAvatarTexture;
		// ペットアバター移動ハンドラ
		private MoveObjectHandler petAvatarMoveHandler;
		// ロードイメージ
		private GameObject loadImage;

		// 自分の名前ラベル
		private UILabel myNameLabel;
		// ひとことラベル
		private UILabel commentLabel;
		// 階級ラベル
		private UILabel rankLabel;
		// 魅力ラベル
		private UILabel charmLabel;
		// 彼氏ラベル
		private UILabel mateLabel;
		// ルートラベル
		private UILabel routeLabel;
		// ルートゲーム成績ラベル
		private UILabel storyRouteScoreLabel;
		// ラベルの書式
		private string myNameFormat, commentFormat, rankFormat, charmFormat, mateFormat, routeFormat, storyRouteScoreFormat, petNameFormat, petLevelFormat;

		// ペット
		private GameObject petObject;
		// ペット名ラベル
		private UILabel petNameLabel;
		// ペットレベルラベル
		private UILabel petLevelLabel;
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
		}

		/// <summary>
		/// マイステータス起動
		/// </summary>
		public void DisplayStatusPopUp()
		{
			// The panel must exist before the API call, because the reply leads to
			// DisplayMyStatusData, which writes into the labels cached while building it.
			CreateMyStatusPanelPopUpWindow();
			ExecuteApi(ApiNameMyStatus);
		}
		
		/// <summary>
		/// DisplayMyStatusData overwrites this value with each new status, and
		/// OnCommentChangeButton passes it to the comment change pop-up.
		/// </summary>
		public int SelectMessageNumber
		{
			get { return this.selectMessageNumber; }
			set { this.selectMessageNumber = value; }
		}
		
		/// <summary>
		/// API実行処理
		/// </summary>
		/// <param name="callApiName"></param>
		private void ExecuteApi(string callApiName)
		{
			this.callApi = callApiName;
			// Uses the MyStatusDataAccess on this same GameObject and gives it the API name and a
			// reference back to this controller, so its ApiFinish can call DisplayMyStatusData.
			this.myStatusDataAccess = base.gameObject.GetComponent<MyStatusDataAccess>();
			this.myStatusDataAccess.CallApi = this.callApi;
			this.myStatusDataAccess.MyStatusController = base.gameObject.GetComponent<MyStatusController>();
			this.myStatusDataAccess.ApiBegin(false);
		}

		/// <summary>
		/// マイステータスデータ表示
		/// </summary>
		public void DisplayMyStatusData()
		{
			// MyStatusDataAccess fills Status before it calls this method; if Status is null,
			// nothing is shown or animated.
			myStatusInfoData = myStatusDataAccess.Status;
			
			if(myStatusInfoData != null) {
				// Each format is the label's original prefab text, so the prefab's placeholders
				// decide where values appear; here last name is {0} and first name is {1}.
				myNameLabel.text = string.Format(myNameFormat, myStatusInfoData.LastName, myStatusInfoData.FirstName);
				commentLabel.text = string.Format(commentFormat, myStatusInfoData.Comment);
				rankLabel.text = string.Format(rankFormat, myStatusInfoData.RankName);
				charmLabel.text = string.Format(charmFormat, myStatusInfoData.Charm.ToString());
				mateLabel.text = string.Format(mateFormat, myStatusInfoData.MateCount.ToString(), myStatusInfoData.MateMaxCount.ToString());
				// Keeps the server's message number so the comment change pop-up can start from
				// the current comment.
				selectMessageNumber = myStatusInfoData.MessageNum;
				Debug.Log("DisplayMyStatusData : " + selectMessageNumber);
				
				// An empty route name, which is also the default when the API sends none, hides
				// the route label, the score label and the character avatar together.
				if(!string.IsNullOrEmpty(myStatusInfoData.RouteName)) {
					routeLabel.gameObject.SetActive(true);
					storyRouteScoreLabel.gameObject.SetActive(true);
					routeLabel.text = string.Format(routeFormat, myStatusInfoData.RouteName);
					storyRouteScoreLabel.text = string.Format(storyRouteScoreFormat, myStatusInfoData.StoryGameScore.ToString());
					
					UISprite sprite = charaAvatar.GetComponent<UISprite>();
					// CharaId 0, the default for a missing chara_id, hides the avatar even when a
					// route is set.
					if(myStatusInfoData.CharaId > 0) {
						this.charaAvatar.SetActive(true);
						sprite.spriteName = string.Format(SpritePrefixCharaFormat, myStatusInfoData.CharaId+1);
					} else {
						this.charaAvatar.SetActive(false);
					}
				} else {
					storyRouteScoreLabel.gameObject.SetActive(false);
					routeLabel.gameObject.SetActive(false);
					this.charaAvatar.SetActive(false);	//ルート未選択ならアバターも非表示
				}
				
				// ペットを保有している場合
				if(myStatusInfoData.PetId != 0) {
					petObject.SetActive(true);
					petNameLabel.text = string.Format(petNameFormat, myStatusInfoData.PetName);
					petLevelLabel.text = string.Format(petLevelFormat, myStatusInfoData.PetLevel.ToString());
					
					// テイムペットアイコン変更処理
					UISprite sprite = petAvatar.GetComponent<UISprite>();
					sprite.spriteName = string.Format(SpritePrefixPetFormat, myStatusInfoData.PetType, myStatusInfoData.PetId);
					
					switch(myStatusInfoData.PetType) {		//ペットによって表示画像の大きさが変わるのでアイコン独自のスケールに変更する
					case (int)PetType.Dog:
						petAvatar.transform.localScale = SpriteDogScale;
						break;
					case (int)PetType.Cat:
						petAvatar.transform.localScale = SpriteCatScale;
						break;
					case (int)PetType.Rabbit:
						petAvatar.transform.localScale = SpriteRabbitScale;
						break;
					// A pet type outside 1 to 3 hides only the icon; the name and level labels
					// stay visible.
					default:
						petAvatar.SetActive(false);
						break;
					}
				} else {
					petObject.SetActive(false);
				}

				// Unity's SendMessage calls a method named Active, with true, on the panel's
				// components. The panel's MoveObjectHandler then moves it from x 160 to x 90, the
				// position set at creation, and fades alpha from 0 to 1, with 300 as the duration
				// argument.
				myStatusPanel.SendMessage("Active", true);
				MoveObjectHandler moveHandler = myStatusPanel.GetComponent<MoveObjectHandler>();
				moveHandler.SetMovePosition(new Vector3(160, -20, -90), new Vector3(90, -20, -90), 300);
				moveHandler.SetScale(1.0f, 1.0f);
				moveHandler.SetAlpha(0.0f, 1.0f, 300, 0);
				moveHandler.MoveStart();
			}
		}

		/// <summary>
		/// マイステータスパネル生成
		/// </summary>
		private void CreateMyStatusPanelPopUpWindow()
		{
			// Unity's bool test on a GameObject is false once it is destroyed, so the panel is
			// built once and rebuilt only after destruction, and the format strings are read from
			// untouched prefab text.
			if(! myStatusPanel) {
				this.myStatusPanel = (GameObject)Instantiate(Resources.Load(ResorcePathMyStatusPanel), Vector3.zero, Quaternion.identity);
				this.myStatusPanel.layer = 0;
				// Parented to the scene object named Anchor; GameObject.Find returns null when
				// none is active, and this line then throws.
				this.myStatusPanel.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				this.myStatusPanel.transform.localPosition = new Vector3(90, -20, -90);
				// Starts at zero scale, so the panel stays invisible until DisplayMyStatusData
				// gives its MoveObjectHandler a scale of 1.
				this.myStatusPanel.transform.localScale = new Vector3(0, 0, 0);
				
				// ラベル
				myNameLabel = myStatusPanel.transform.FindChild(ObjectMyNameLabel).GetComponent<UILabel>();
				commentLabel = myStatusPanel.transform.FindChild(ObjectCommentLabel).GetComponent<UILabel>();
				rankLabel    = myStatusPanel.transform.Find(ObjectRankNameLabel).GetComponent<UILabel>();
				charmLabel   = myStatusPanel.transform.FindChild(ObjectCharmLabel).GetComponent<UILabel>();
				mateLabel    = myStatusPanel.transform.FindChild(ObjectMateLabel).GetComponent<UILabel>();
				routeLabel   = myStatusPanel.transform.FindChild(ObjectRouteLabel).GetComponent<UILabel>();
				storyRouteScoreLabel = myStatusPanel.transform.Find(ObjectRouteGameScoreLabel).GetComponent<UILabel>();
				// The labels' prefab text is captured as format strings before any value is
				// written, since DisplayMyStatusData overwrites the same text.
				myNameFormat = myNameLabel.text;
				commentFormat = commentLabel.text;
				rankFormat = rankLabel.text;
				charmFormat = charmLabel.text;
				mateFormat = mateLabel.text;
				routeFormat = routeLabel.text;
				storyRouteScoreFormat = storyRouteScoreLabel.text;
				// Avatar
				this.charaAvatar = myStatusPanel.transform.FindChild(ObjectCharaAvatar).gameObject;
				this.charaAvatarMoveHandler = charaAvatar.GetComponent<MoveObjectHandler>();

				//ペット関連
				this.petObject = myStatusPanel.transform.FindChild(ObjectPet).gameObject;
				this.petNameLabel = petObject.transform.FindChild(ObjectPetNameLabel).GetComponent<UILabel>();
				this.petLevelLabel = petObject.transform.FindChild(ObjectPetLevelLabel).GetComponent<UILabel>();
				petNameFormat = petNameLabel.text;
				petLevelFormat = petLevelLabel.text;
				this.petAvatar = petObject.transform.FindChild(ObjectPetAvatar).gameObject;
				this.petAvatarMoveHandler = petAvatar.GetComponent<MoveObjectHandler>();
				
				// ボタン
				GameObject myNameChangeButton = myStatusPanel.transform.FindChild(ObjectMyNameChangeButton).gameObject;
				GameObject commentChangeButton = myStatusPanel.transform.FindChild(ObjectCommentChangeButton).gameObject;
				GameObject mateButton = myStatusPanel.transform.FindChild(ObjectMateButton).gameObject;
				GameObject petNameChangeButton = petObject.transform.FindChild(ObjectPetNameChangeButton).gameObject;
				// Every button targets this GameObject, so its click message reaches the handler
				// methods on this component.
				myNameChangeButton.GetComponent<UIButtonMessage>().target = gameObject;
				commentChangeButton.GetComponent<UIButtonMessage>().target = gameObject;
				mateButton.GetComponent<UIButtonMessage>().target = gameObject;
				petNameChangeButton.GetComponent<UIButtonMessage>().target = gameObject;
				
				// 彼氏ボタンの表示切替
				if(!UserData.IsBtnMateMenuBarEnable) {
					mateButton.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// 名前変更ボタン
		/// </summary>
		void OnMyNameChangeButton()
		{
			// NameChangeController is looked up on this same GameObject, and its pop-up runs as a
			// coroutine owned by this component.
			NameChangeController nameChangeController = GetComponent<NameChangeController>();
			StartCoroutine(nameChangeController.DisplayNameChangePopUp());
		}

		/// <summary>
		/// ひとことボタン
		/// </summary>
		void OnCommentChangeButton()
		{
			CommentChangeController commentController = GetComponent<CommentChangeController>();
			Debug.Log("OnCommentChangeButton :" + selectMessageNumber);
			// Passes the stored number, which may have been set through SelectMessageNumber rather
			// than read from the last status.
			commentController.DisplayCommentChangePopUp(selectMessageNumber);
		}

		/// <summary>
		/// 彼氏一覧ボタン
		/// </summary>
		void OnMateButton()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(5);
		}

		/// <summary>
		/// ペット名変更ボタン
		/// </summary>
		void OnPetNameChangeButton()
		{
			PetNameChangeController petNameChangeController = GetComponent<PetNameChangeController>();
			// Hands over the label's current text, which holds either the formatted pet name or a
			// name set later by ResetPetName.
			petNameChangeController.DisplayNameChangePopUp(petNameLabel.text);
		}

		/// <summary>
		/// 名前を設定する
		/// </summary>
		public void ResetMyName()
		{
			// Rebuilds the name from the last_name and first_name PlayerPrefs keys with a fixed
			// space rather than myNameFormat, so prefab text around the placeholders is not kept.
			myNameLabel.text = string.Format("{0} {1}", PlayerPrefs.GetString("last_name"), PlayerPrefs.GetString("first_name"));
		}

		/// <summary>
		/// コメントを設定する
		/// </summary>
		public void ResetComment(int messageID)
		{
			// Uses messageID directly as the index into MessageList.UserMessageList.
			commentLabel.text = MessageList.UserMessageList[messageID];
		}

		/// <summary>
		/// ペット名を設定する
		/// </summary>
		public void ResetPetName(string petName)
		{
			// Writes the name as given, without petNameFormat.
			petNameLabel.text = petName;
		}
	}
}
