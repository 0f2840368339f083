/*
 * Plays a scripted two-sided conversation. SetParam takes rows keyed "1", "2" and so on, and each
 * row picks a side, a character or the player's own avatar, an animation and a line of text.
 * SetConversation shows only the speaking side and loads avatar images while keeping them
 * off-screen until the picture finishes. avatarStop then plays the row's animation on all four
 * avatars one frame later. ConversationTap moves to the next row, and when that key is missing it
 * notifies the callback and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class CharaConversationController : MonoBehaviour {
	
	private const string ObjectNameLeftChara = "LeftChara";
	private const string ObjectNameLeftCharaAvatar = "LeftCharaAvatar";
	private const string ObjectNameLeftSelfAvatar = "LeftSelfAvatar";
	private const string ObjectNameLeftConversation = "LeftCharaConversation";
	private const string ObjectNameLeftConversationLabel = "LeftConversationLabel";

	private const string ObjectNameRightChara = "RightChara";
	private const string ObjectNameRightCharaAvatar = "RightCharaAvatar";
	private const string ObjectNameRightSelfAvatar = "RightSelfAvatar";
	private const string ObjectNameRightConversation = "RightCharaConversation";
	private const string ObjectNameRightConversationLabel = "RightConversationLabel";

	private const string ColumnCharaId = "chara_id";
	private const string ColumnCharaPosition = "chara_position";
	private const string ColumnCharaAnimation = "chara_animation";
	private const string ColumnBody = "body";
	private const string ColumnRouteId = "m_route_id";
	private const string ColumnCharaAvatarId = "chara_avatar_id";
	
	private GameObject leftChara;
	private GameObject leftCharaAvatar;
	private GameObject leftSelfAvatar;
	private GameObject leftConversation;
	private UILabel leftConversationLabel;

	private GameObject rightChara;	
	private GameObject rightCharaAvatar;
	private GameObject rightSelfAvatar;
	private GameObject rightConversation;
	private UILabel rightConversationLabel;
	
	private GameObject callBackObject;
	private string callBackFunctionName;
	private IDictionary conversationList;
	private int messageIndex;
	/// <summary>
	/// Indexed by the row's chara_animation value, so that value must be 0 to 7. Each name is a
	/// message sent to AnimationController.
	/// </summary>
	private string[] AnimationMethodName = {
		"PlayWalkAnimation2D",
		"PlayIdleAnimation2D",
		"PlayCryingWalkAnimation2D",
		"PlaySkipAnimation2D",
		"PlaySitDownAnimation2D",
		"PlayStandUpAnimation2D",
		"PlayHappyAnimation2D",
		"PlayLoveAnimation2D"
	};
	private AvatarAnimationController AnimationController;

	/// <summary>
	/// Matches the row's chara_position value. Any other value leaves both sides as they are, but
	/// the animation step still runs.
	/// </summary>
	private enum ECharaPositionType {
		right = 1,
		left = 2
	};
	
	/// <summary>
	/// The self-avatar picture loads once for each side, and these flags stop later rows from
	/// loading it again.
	/// </summary>
	private bool isLoadLeftSelfAvatar = false;
	private bool isLoadRightSelfAvatar = false;
	private string selfAvatarUserId = string.Empty;

	private AvatarSelfController LeftSelfAvatarController;
	private AvatarSelfController RightSelfAvatarController;
	private AvatarCharaController LeftCharaAvatarController;
	private AvatarCharaController RightCharaAvatarController;

	// 左右のキャラクターIDを保持し、同じ場合はAPIコールをしない
	private int oldLeftCharaId = -1;
	private int oldRightCharaId = -1;

	// *************************
	// Awake
	// *************************
	void Awake() {
		leftChara = transform.FindChild(ObjectNameLeftChara).gameObject;
		leftCharaAvatar = leftChara.transform.FindChild(ObjectNameLeftCharaAvatar).gameObject;
		leftSelfAvatar = leftChara.transform.FindChild(ObjectNameLeftSelfAvatar).gameObject;
		leftConversation = leftChara.transform.FindChild(ObjectNameLeftConversation).gameObject;
		leftConversationLabel = leftConversation.transform.FindChild(ObjectNameLeftConversationLabel).gameObject.GetComponent<UILabel>();
		
		rightChara = transform.FindChild(ObjectNameRightChara).gameObject;
		rightCharaAvatar = rightChara.transform.FindChild(ObjectNameRightCharaAvatar).gameObject;
		rightSelfAvatar = rightChara.transform.FindChild(ObjectNameRightSelfAvatar).gameObject;
		rightConversation = rightChara.transform.FindChild(ObjectNameRightConversation).gameObject;
		rightConversationLabel = rightConversation.transform.FindChild(ObjectNameRightConversationLabel).gameObject.GetComponent<UILabel>();
		
		AnimationController = GameObject.Find("AvatarAnimationController").GetComponent<AvatarAnimationController>();
		
		LeftSelfAvatarController = leftSelfAvatar.GetComponent<AvatarSelfController>();
		RightSelfAvatarController = rightSelfAvatar.GetComponent<AvatarSelfController>();
		LeftCharaAvatarController = leftCharaAvatar.GetComponent<AvatarCharaController>();
		RightCharaAvatarController = rightCharaAvatar.GetComponent<AvatarCharaController>();

		// Both sides start hidden and empty until SetParam shows the first row. -1 marks that no
		// character picture has been loaded on that side yet.
		leftChara.SetActive(false);
		rightChara.SetActive(false);
		leftConversationLabel.text = string.Empty;
		rightConversationLabel.text = string.Empty;
		isLoadLeftSelfAvatar = false;
		isLoadRightSelfAvatar = false;
		oldLeftCharaId = -1;
		oldRightCharaId = -1;
	}

	// *************************
	// Start
	// *************************
	private void Start() {
		//	****************************************
		//	アバター操作用データ
		//	****************************************
		// 左側アバター
		LeftSelfAvatarController.MoveFlag = false;
		// Along with MoveFlag = false, this is reset for all four avatars here and again in
		// SetConversation and avatarStop.
		LeftSelfAvatarController.NextLotTime = 0;
		
		// 右側アバター
		RightSelfAvatarController.MoveFlag = false;
		RightSelfAvatarController.NextLotTime = 0;

		// 左側アバター(キャラ
		LeftCharaAvatarController.MoveFlag = false;
		LeftCharaAvatarController.NextLotTime = 0;
		
		// 右側アバター(キャラ
		RightCharaAvatarController.MoveFlag = false;
		RightCharaAvatarController.NextLotTime = 0;
	}

	// *************************
	// Update
	// *************************
	private void Update() {
	}


	/// <summary>
	/// messageIndex starts at 1, so commentList must contain a "1" row. snsId becomes the self
	/// avatars' UserID, and funcName is sent to callBack when the rows run out.
	/// </summary>
	public void SetParam(IDictionary commentList, string snsId, GameObject callBack = null, string funcName = "") {
		conversationList = commentList;
		callBackObject = callBack;
		callBackFunctionName = funcName;
		messageIndex = 1;

		selfAvatarUserId = snsId;

		IDictionary firstMessage = (IDictionary)conversationList[messageIndex.ToString()];
		// Row values go through Convert, so numbers may arrive as strings or as numeric types.
		int firstCharaId = System.Convert.ToInt32(firstMessage[ColumnCharaId]);
		int firstCharaPositionType = System.Convert.ToInt32(firstMessage[ColumnCharaPosition]);
		int firstCharaAnimationSeries = System.Convert.ToInt32(firstMessage[ColumnCharaAnimation]);
		string firstBody = (string)firstMessage[ColumnBody];
		// The route ID goes through ToInt16, so a value above 32767 throws OverflowException even
		// though the result is stored in an int.
		int RouteId = System.Convert.ToInt16(firstMessage[ColumnRouteId]);
		string CharaAvatarId = (string)firstMessage[ColumnCharaAvatarId];

		SetConversation(firstCharaId, firstCharaPositionType, firstCharaAnimationSeries, firstBody, RouteId ,CharaAvatarId);
	}

	/// <summary>
	/// charaId 0 means the player's own avatar speaks. Any other value shows a character whose look
	/// comes from routeId and charaAvatarId.
	/// </summary>
	public void SetConversation(int charaId, int positionType, int animationSeries, string message, int routeId = 0 , string charaAvatarId = "") {
		if(positionType == (int)ECharaPositionType.left) {
			// left
			if(charaId != 0) {
				leftCharaAvatar.SetActive(true);
				leftSelfAvatar.SetActive(false);

				// The character is set up again only when its side was hidden or the route
				// differs. For example, two left rows in a row with route 3 skip this block the
				// second time.
				if(!leftChara.activeSelf || LeftCharaAvatarController.CharaId != routeId) {
					Debug.Log("left chara conversation");
					LeftCharaAvatarController.CharaId = routeId;
					LeftCharaAvatarController.CharaSnsId = charaAvatarId;
					LeftCharaAvatarController.MoveFlag = false;
					LeftCharaAvatarController.NextLotTime = 0;

					// The picture reload depends on charaId, not routeId, so a new route with the
					// same charaId updates the fields without fetching the picture again.
					if( oldLeftCharaId != charaId ){
						StartCoroutine(LeftCharaAvatarController.ChangeAvatarImg());
						StartCoroutine(CheckCharaImage(LeftCharaAvatarController));
					}
					oldLeftCharaId = charaId;
				}
			} else {
				leftCharaAvatar.SetActive(false);
				leftSelfAvatar.SetActive(true);

				LeftSelfAvatarController.MoveFlag = false;
				LeftSelfAvatarController.NextLotTime = 0;
				LeftSelfAvatarController.UserID = selfAvatarUserId;
				// Only the first self-avatar row on this side loads the picture, but UserID is set
				// again on every row.
				if(!isLoadLeftSelfAvatar) {
					StartCoroutine(LeftSelfAvatarController.ChangeAvatarImg());
					StartCoroutine(CheckSelfImage(LeftSelfAvatarController));
					isLoadLeftSelfAvatar = true;
				}
			}
			
			// {0} becomes the player's saved first name on the left side only. A stray brace in a
			// left message makes Format throw FormatException, while right-side text is shown as
			// it is.
			leftConversationLabel.text = string.Format(message, PlayerPrefs.GetString("first_name"));
			// Only the speaking side is visible.
			leftChara.SetActive(true);
			rightChara.SetActive(false);
		} else if(positionType == (int)ECharaPositionType.right) {
			// right
			if(charaId != 0) {
				rightCharaAvatar.SetActive(true);
				rightSelfAvatar.SetActive(false);
				
				if(!rightChara.activeSelf || RightCharaAvatarController.CharaId != routeId) {
					Debug.Log("right chara conversation");
					RightCharaAvatarController.CharaId = routeId;
					RightCharaAvatarController.CharaSnsId = charaAvatarId;
					RightCharaAvatarController.MoveFlag = false;
					RightCharaAvatarController.NextLotTime = 0;

					if( oldRightCharaId != charaId) {
						StartCoroutine(RightCharaAvatarController.ChangeAvatarImg());
						StartCoroutine(CheckCharaImage(RightCharaAvatarController));
					}
					oldRightCharaId = charaId;
				}
			} else {
				rightCharaAvatar.SetActive(false);
				rightSelfAvatar.SetActive(true);
				
				RightSelfAvatarController.MoveFlag = false;
				RightSelfAvatarController.NextLotTime = 0;
				RightSelfAvatarController.UserID = selfAvatarUserId;
				if(!isLoadRightSelfAvatar) {
					StartCoroutine(RightSelfAvatarController.ChangeAvatarImg());
					StartCoroutine(CheckSelfImage(RightSelfAvatarController));
					isLoadRightSelfAvatar = true;
				}
			}
			rightConversationLabel.text = message;
			leftChara.SetActive(false);
			rightChara.SetActive(true);
		}
		// Runs for every row, even when the position matched neither side.
		StartCoroutine(avatarStop(animationSeries));
	}

	/// <summary>
	/// Applies the row's animation to all four avatars, whether visible or not, and fixes their
	/// scale at 120.
	/// </summary>
	private IEnumerator avatarStop(int animationSeries) {
		//	webとレスポンスが被って、アニメーションが止まってしまう。Updateの更新終了を待つ。
		yield return 0;
		// An animationSeries outside 0 to 7 throws IndexOutOfRangeException here, which ends the
		// coroutine before any avatar is changed.
		string animationMethodName = AnimationMethodName[animationSeries];
		
		LeftCharaAvatarController.MoveFlag = false;
		LeftCharaAvatarController.NextLotTime = 0;
		LeftCharaAvatarController.BaseAnimation = leftCharaAvatar.GetComponent<Animation>();
		// Automatic play is turned off so that the default clip does not start by itself alongside
		// the sent animation.
		LeftCharaAvatarController.BaseAnimation.playAutomatically = false;
		AnimationController.SendMessage(animationMethodName, LeftCharaAvatarController.BaseAnimation);
		leftCharaAvatar.transform.localScale = new Vector3(120.0f, 120.0f, 1.0f);

		LeftSelfAvatarController.MoveFlag = false;
		LeftSelfAvatarController.NextLotTime = 0;
		LeftSelfAvatarController.BaseAnimation = leftSelfAvatar.GetComponent<Animation>();
		LeftSelfAvatarController.BaseAnimation.playAutomatically = false;
		AnimationController.SendMessage(animationMethodName, LeftSelfAvatarController.BaseAnimation);
		leftSelfAvatar.transform.localScale = new Vector3(120.0f, 120.0f, 1.0f);

		RightCharaAvatarController.MoveFlag = false;
		RightCharaAvatarController.NextLotTime = 0;
		RightCharaAvatarController.BaseAnimation = rightCharaAvatar.GetComponent<Animation>();
		RightCharaAvatarController.BaseAnimation.playAutomatically = false;
		AnimationController.SendMessage(animationMethodName, RightCharaAvatarController.BaseAnimation);
		rightCharaAvatar.transform.localScale = new Vector3(120.0f, 120.0f, 1.0f);

		RightSelfAvatarController.MoveFlag = false;
		RightSelfAvatarController.NextLotTime = 0;
		RightSelfAvatarController.BaseAnimation = rightSelfAvatar.GetComponent<Animation>();
		RightSelfAvatarController.BaseAnimation.playAutomatically = false;
		AnimationController.SendMessage(animationMethodName, RightSelfAvatarController.BaseAnimation);
		rightSelfAvatar.transform.localScale = new Vector3(120.0f, 120.0f, 1.0f);
	}
	
	private void ConversationTap() {
		// Moves to the next numbered row. Keys must run without gaps, because a missing number
		// ends the conversation early.
		messageIndex++;
		
		IDictionary nextMessage = (IDictionary)conversationList[messageIndex.ToString()];
		if(nextMessage != null) {
			int charaId = System.Convert.ToInt32(nextMessage[ColumnCharaId]);
			int charaPositionType = System.Convert.ToInt32(nextMessage[ColumnCharaPosition]);
			int charaAnimationSeries = System.Convert.ToInt32(nextMessage[ColumnCharaAnimation]);
			string body = (string)nextMessage[ColumnBody];
			int RouteId = System.Convert.ToInt16(nextMessage[ColumnRouteId]);
			string CharaAvatarId = (string)nextMessage[ColumnCharaAvatarId];

			SetConversation(charaId, charaPositionType, charaAnimationSeries, body, RouteId, CharaAvatarId);
		} else {
			if(callBackObject != null) {
				// The callback is sent before Destroy, which takes effect at the end of the frame.
				callBackObject.SendMessage(callBackFunctionName);
			}
			Destroy(gameObject);

			// Frees loaded assets that no object refers to any more once the conversation is over.
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Moves the character 1000 units up and out of view while its picture downloads, then moves it
	/// back. For example, y 50 becomes 1050 and then returns to 50.
	/// </summary>
	private IEnumerator CheckCharaImage(AvatarCharaController avatarCharaController) {
		Vector3 charaPos = avatarCharaController.transform.localPosition;
		avatarCharaController.transform.localPosition = new Vector3(charaPos.x, charaPos.y + 1000, charaPos.z);
		
		// Polls about once a frame until the download finishes.
		while( !avatarCharaController.PicGetter.isDone ) {
			yield return new WaitForSeconds( 0.0f );
		}
		// The position is read again, so any move made during the wait is kept and only the offset
		// is undone.
		charaPos = avatarCharaController.transform.localPosition;
		avatarCharaController.transform.localPosition = new Vector3(charaPos.x, charaPos.y - 1000, charaPos.z);
		yield return null;
	}
	
	/// <summary>
	/// Hides the player's avatar the same way as CheckCharaImage until its picture is ready.
	/// </summary>
	private IEnumerator CheckSelfImage(AvatarSelfController avatarSelfController) {
		Vector3 charaPos = avatarSelfController.transform.localPosition;
		avatarSelfController.transform.localPosition = new Vector3(charaPos.x, charaPos.y + 1000, charaPos.z);
		
		while( !avatarSelfController.PicGetter.isDone ) {
			yield return new WaitForSeconds( 0.0f );
		}
		charaPos = avatarSelfController.transform.localPosition;
		avatarSelfController.transform.localPosition = new Vector3(charaPos.x, charaPos.y - 1000, charaPos.z);
		yield return null;
	}
}
