/*
 * Sets up tutorial hints for a menu screen. Start instantiates a pop-up window prefab under the
 * Anchor object, and StartTutorial then decides from PlayerPrefs and UserData which touch hints to
 * show. The chain StartTutorial, SetStatus, ButtonEnable, TouchButton must run in that order,
 * because each step reads what the one before it stored: flagDic first, then tutorialStatus.
 * ButtonEnable greys out and disables the buttons that UserData marks as off. TouchButton places a
 * touch icon and a finger icon for the Living and Story hints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mypage
{
	public class MypageTutorialController : MonoBehaviour {
		
		private const	string FIND_PATH_AVATR_ROOM_BUTTON		= "Mypage/AvatarRoomButton/Button";
		private const	string FIND_PATH_LESSON_BUTTON			= "Mypage/LessonButton";
		private const	string PATH_POPUPWINDOW					= "Prefab/PopUpWindowNGUI";
		private const	string PATH_TOUCH_IMG					= "Prefab/TouchIcon";
		private const	string PATH_FINGER_IMG_LEFT				= "Prefab/FingerIconLeft";
		private const	string PATH_FINGER_IMG_TOP				= "Prefab/FingerIconTop";
		private const	string PATH_FINGER_IMG_RIGHT			= "Prefab/FingerIconRight";
		/// <summary>
		/// Used as flagDic keys; SetStatus checks only whether a key is present, not its value.
		/// </summary>
		private const	string IS_STORY_TOUCH_ICON				= "is_story_touch_icon_display_flag";
		private const	string IS_STORY_MISSION_TOUCH_ICON		= "is_story_mission_touch_icon_display_flag";
		private const	string IS_LIVING_TOUCH_ICON				= "is_living_touch_icon_display_flag";
		private const	string IS_BTN_RECEIVE_BOX_ENABLE		= "is_btn_receive_box_enable_flag";
		private const	string IS_BTN_LIVING_ENABLE			= "is_btn_living_enable_flag";
		private const	string IS_BTN_MAP_MENUBAR_ENABLE		= "is_btn_map_menubar_enable_flag";
		private const	string IS_BTN_ITEM_MENUBAR_ENABLE		= "is_btn_item_menubar_enable_flag";
		private const	string IS_BTN_SHOP_MENUBAR_ENABLE		= "is_btn_shop_menubar_enable_flag";
		private const	string IS_BTN_CLOSET_ENABLE			= "is_btn_closet_enable_flag";
		private const	string IS_BTN_GACHA_ENABLE				= "is_btn_gacha_enable_flag";
		private const	string NAME_ANCHOR = "Anchor";
		
		private const	int CommonRouteId					= 1;
		
		/// <summary>
		/// Member names must match scene object names, because ButtonEnable finds each button with
		/// GameObject.Find on the enum name.
		/// </summary>
		private enum MypageButton {
			MyAvatar,
			AvatarRoomButton,
			ClosetButton,
			GachaButton,
			StartButton,
			PortalButton,
			RankingButton,
			RecieveBoxButton,
		}
		
		/// <summary>
		/// Cast to int to key tutorialStatus; SetStatus adds entries only for Living and Story.
		/// </summary>
		private enum TutorialVariety {
			Story,
			ReceiveBox,
			Living,
			MapMenuBar,
			ItemMenuBar,
			ShopMenuBar,
			Closet,
			Gacha,
		}
		
		private enum TutorialStatus{
			BUTTON_DISABLE,
			POPUP_DISPLAY,
			TOUCH_DISPLAY,
			END,
		}
		
		private Dictionary<string,bool> flagDic;
		/// <summary>
		/// Non-generic, so the TutorialStatus values are boxed, and TouchButton casts them back to
		/// int to compare.
		/// </summary>
		private IDictionary tutorialStatus;
		
		private GameObject PopUpMessageClone = null;
		private GameObject TouchImgLiving    = null;
		private GameObject FingerImgLiving   = null;
		private GameObject TouchImgStory     = null;
		private GameObject FingerImgStory    = null;
		private GameObject TouchImgGacha     = null;
		private GameObject TouchImgLesson    = null;
		private GameObject LookImgGacha      = null;
		
		// Use this for initialization
		void Start ()
		{
		
			//ポップアップ表示
			if (PopUpMessageClone == null)
			{
				// Loaded from Resources, then parented under the object named Anchor at local (0,
				// 0, -100), with unit scale and the name TutorialPopUpWindow.
				PopUpMessageClone = (GameObject)Instantiate(
					Resources.Load(PATH_POPUPWINDOW),
					Vector3.zero,
					Quaternion.identity
					);
				
			    PopUpMessageClone.layer = 0;
				PopUpMessageClone.transform.parent = GameObject.Find(NAME_ANCHOR).gameObject.transform;
				PopUpMessageClone.transform.localPosition = new Vector3(0, 0, -100);
				PopUpMessageClone.transform.localScale = new Vector3(1, 1, 1);
				PopUpMessageClone.name = "TutorialPopUpWindow";			
			}
		}
		
		private void StartTutorial(IDictionary dic)
		{
			// A new dictionary on each call, so flags from an earlier call do not carry over.
			flagDic = new Dictionary<string,bool> ();
			
			//条件を満たす場合、リビングボタンにお知らせアラートを表示する
			int is_must_mission = PlayerPrefs.GetInt("is_must_play_story_mission_animation");
			
			if(UserData.IsFirstInteriorSet && UserData.IsBtnLivingEnable && (int)is_must_mission == 0)
			{
				flagDic[IS_LIVING_TOUCH_ICON] = true;
			}
			
			// The Living hint takes priority: the Story hint is set only when no Living hint was,
			// so at most one of the two is on.
			if(PlayerPrefs.GetInt("is_story_tutorial") == 1 && ! flagDic.ContainsKey(IS_LIVING_TOUCH_ICON))
			{
				flagDic[IS_STORY_TOUCH_ICON] = true;
			}
			
			if (PlayerPrefs.GetInt("is_mission") == 1 && UserData.IsFirstInteriorSet == false)
			{
				// Mission steps 7, 8 and 9 also call for the Story hint, but only while the first
				// interior is not set; other steps add nothing.
				switch(PlayerPrefs.GetInt("tutorial_mission_step"))
                {
                    case 7:
                    case 8:
                    case 9:
                        if(! flagDic.ContainsKey(IS_LIVING_TOUCH_ICON))	flagDic[IS_STORY_TOUCH_ICON] = true;
                        break;
                }
			}
			
			SetStatus();
		}
		
		private void SetStatus()
		{
			tutorialStatus = new Dictionary<int,TutorialStatus>();
			
			// Any hint that is not flagged is marked END, and TouchButton skips it.
			if(flagDic.ContainsKey(IS_LIVING_TOUCH_ICON))
			{
				tutorialStatus[(int)TutorialVariety.Living] = TutorialStatus.TOUCH_DISPLAY;
			}else
			{
				tutorialStatus[(int)TutorialVariety.Living] = TutorialStatus.END;
			}
			
			// Either story key turns on the Story hint.
			if(flagDic.ContainsKey(IS_STORY_TOUCH_ICON) || flagDic.ContainsKey(IS_STORY_MISSION_TOUCH_ICON))
			{
				tutorialStatus[(int)TutorialVariety.Story] = TutorialStatus.TOUCH_DISPLAY;
			}else
			{
				tutorialStatus[(int)TutorialVariety.Story] = TutorialStatus.END;
			}

			// Runs whether or not any hint is on, so disabled buttons are greyed out in every
			// case.
			ButtonEnable();
		}
		
		/**
		 * 無効フラグのついたボタンをグレーアウトし、押せないようにする
		 */
		private void ButtonEnable()
		{
			// Each UserData flag that is false adds one button. For example, with the receive box
			// and gacha off, the list holds RecieveBoxButton and GachaButton.
			List<MypageButton> disableButtonList = new List<MypageButton>();
			
			if (UserData.IsBtnReceiveBoxEnable == false)
			{
				disableButtonList.Add(MypageButton.RecieveBoxButton);
			}
			
			if (UserData.IsBtnLivingEnable == false)
			{
				disableButtonList.Add(MypageButton.AvatarRoomButton);
			}

			if(UserData.IsBtnClosetEnable == false)
			{
			    disableButtonList.Add(MypageButton.ClosetButton);
			}
			
			if (UserData.IsBtnGachaEnable == false)
			{
				disableButtonList.Add(MypageButton.GachaButton);
			}
			
			//スタートボタン・ポータル・ランキングの無効フラグは未定義
			
			for (int ii=0; ii<disableButtonList.Count; ii++)
			{
				string strName = disableButtonList[ii].ToString();
				
				// GameObject.Find returns null when no active object has this name, and reading
				// its transform then throws, which ends the loop.
				GameObject gobj    = GameObject.Find(strName);
				GameObject Backgrownd = gobj.transform.Find("Background").gameObject;
				UISprite bgSprite = Backgrownd.GetComponent<UISprite>();
				
				//ボタンの色をグレーアウトしたものに変更
				bgSprite.spriteName = bgSprite.spriteName + "Gray";

				//押しても反応しないしそもそもボタンタッチが起こらないようにする
				gobj.GetComponent<Collider>().enabled = false;
			}
			
			//タッチアイコンと指アイコンを表示
			TouchButton();	
		}
		
		//タッチアイコンと指アイコンを表示する
		private void TouchButton()
		{
			// Each active hint gets a touch icon and a FingerIconRight finger under the object
			// named Mypage, at fixed local positions; the Living finger sits 183 units below and 6
			// to the left of its touch icon.
			if ((int)tutorialStatus[(int)TutorialVariety.Living] == (int)TutorialStatus.TOUCH_DISPLAY)
			{
				TouchImgLiving = Instantiate(
					Resources.Load(PATH_TOUCH_IMG),
					Vector3.zero,
					Quaternion.identity
					) as GameObject;
				
				TouchImgLiving.layer = 0;
				TouchImgLiving.transform.parent = GameObject.Find("Mypage").gameObject.transform;
				TouchImgLiving.transform.localPosition = new Vector3(-34, 23, -20);
				TouchImgLiving.transform.localScale = new Vector3(1, 1, 1);
				TouchImgLiving.name = "TouchImgLiving";
				
				//触れてアニメーションさせる
				RepeatObjectHandler TouchImgScript = TouchImgLiving.GetComponent<RepeatObjectHandler>();
				// Vec3PositionStart is copied from the position just set, so placing the icon must
				// come first.
				TouchImgScript.Vec3PositionStart = TouchImgLiving.transform.localPosition;
				TouchImgScript.IsSwing = true;
				
				//触れてアニメーションさせる指下部
				FingerImgLiving = Instantiate(
					Resources.Load(PATH_FINGER_IMG_RIGHT),
					Vector3.zero,
					Quaternion.identity
					) as GameObject;
					
				FingerImgLiving.layer = 0;
				FingerImgLiving.transform.parent = GameObject.Find("Mypage").gameObject.transform;
				FingerImgLiving.transform.localPosition = new Vector3(-40, -160, -20);
				FingerImgLiving.transform.localScale = new Vector3(1,1,1);
				FingerImgLiving.name = "FingerImgLiving";
				
				//触れてアニメーションさせる
				RepeatObjectHandler FingerImgscript = FingerImgLiving.GetComponent<RepeatObjectHandler>();
				FingerImgscript.Vec3PositionStart = FingerImgLiving.transform.localPosition;
				FingerImgscript.IsSwing = true;
			}
			
			//上記同様
			if((int)tutorialStatus[(int)TutorialVariety.Story] == (int)TutorialStatus.TOUCH_DISPLAY)
			{
				TouchImgStory = (GameObject)Instantiate(
					Resources.Load(PATH_TOUCH_IMG),
					Vector3.zero,
					Quaternion.identity
					);
				
				TouchImgStory.layer = 0;
				TouchImgStory.transform.parent = GameObject.Find("Mypage").gameObject.transform;
				TouchImgStory.transform.localPosition = new Vector3(290f, 0f, -20f);
				TouchImgStory.transform.localScale = new Vector3(1, 1, 1);
				
				//アニメーションさせる
				RepeatObjectHandler TouchImgScript = TouchImgStory.GetComponent<RepeatObjectHandler>();
				TouchImgScript.Vec3PositionStart = TouchImgStory.transform.localPosition;
				TouchImgScript.IsSwing = true;
				TouchImgStory.name = "TouchImgStory";

				FingerImgStory = (GameObject)Instantiate(
					Resources.Load(PATH_FINGER_IMG_RIGHT),
					Vector3.zero,
					Quaternion.identity
					);
				
				FingerImgStory.layer = 0;
				FingerImgStory.transform.parent = GameObject.Find("Mypage").gameObject.transform;
				FingerImgStory.transform.localPosition = new Vector3(290, -88, -20);
				FingerImgStory.transform.localScale = new Vector3(1, 1, 1);
				FingerImgStory.name = "FingerImgStory";
				
				//触れてアニメーションさせる
				RepeatObjectHandler FingerImgScript = FingerImgStory.GetComponent<RepeatObjectHandler>();
				FingerImgScript.Vec3PositionStart = FingerImgStory.transform.localPosition;
				FingerImgScript.IsSwing = true;
			}
		}
	}
}
