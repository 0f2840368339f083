/*
 * Drives the love-check result screen: a heart, a mini-heart and a sparkle animation, plus the
 * character sprite and name, all chosen from AppData. Awake caches child objects by name. Start
 * checks AppData, sets the sprites and the label, derives the clip names from the score rise and
 * plays the three animations. For a rise of 100 or more it starts a coroutine that fades in a
 * smiling sprite. The StoryResultController setter must run before Start, because Start calls the
 * controller when the data is invalid.
 */
using UnityEngine;

public class LoveCheckController : MonoBehaviour {
	private const int RANGE_SCORE_UP_MAX = 100;
	
	private const string RANGE_MAX_ANIMATION_NAME = "Max";
	
	private GameObject objChara;
	
	private GameObject objCharaSimle;

	private GameObject objCharaName;

	private UILabel StoryNameLabel;
	
	private GameObject objAnimationHeart;
	
	private GameObject objAnimationMiniHeart;
	
	private GameObject objAnimationKirakira;
	
	private Animation animHeart;
	
	private Animation animKirakira;
	
	private Animation animMiniHeart;
	
	private string animationHeartClip;
	
	private string animationKirakiraClip;
	
	private string animationMiniHeartClip;
	
	private MoveObjectHandler moveObjectHandlerCharaSmile;
	
	private int rangeScoreUp;

	private StoryResultController controller;

	bool DebugWindowOpen = false;
	
	public StoryResultController StoryResultController
	{
		set{this.controller = value;}
	}
	
	void Awake()
	{
		// Every child is found by name, so a missing StoryNameLabel, Chara, CharaSmile, CharaName
		// or animation child makes the .gameObject access throw here.
		this.StoryNameLabel = this.gameObject.transform.FindChild("StoryNameLabel").gameObject.GetComponent<UILabel> ();
		
		this.objChara = this.gameObject.transform.FindChild("Chara").gameObject;

        this.objCharaSimle = this.gameObject.transform.FindChild("CharaSmile").gameObject;

        this.objCharaName = this.gameObject.transform.FindChild("CharaName").gameObject;
	

		this.moveObjectHandlerCharaSmile = this.objCharaSimle.GetComponent<MoveObjectHandler> ();
		
        
        
		this.objAnimationHeart = this.gameObject.transform.FindChild ("AnimationHeart").gameObject;   
		
		this.objAnimationMiniHeart = this.gameObject.transform.FindChild ("AnimationMiniHeart").gameObject;
		
		this.objAnimationKirakira = this.gameObject.transform.FindChild ("AnimationKirakira").gameObject;

		this.animHeart = this.objAnimationHeart.GetComponent<Animation> ();

		this.animKirakira = this.gameObject.transform.FindChild ("AnimationKirakira").gameObject.GetComponent<Animation>();

        this.animMiniHeart = this.objAnimationMiniHeart.GetComponent<Animation>();

	
		
		
	}
	
	// Use this for initialization
	void Start () {
		
		//最初は非表示にしておく
		this.objAnimationHeart.SetActive (false);
		this.objAnimationMiniHeart.SetActive (false);
		this.objAnimationKirakira.SetActive (false);
		
		this.objChara.SetActive (false);
		this.objCharaSimle.SetActive (false);
		this.objCharaName.SetActive (false);



		//エラー（エラー確認用に）
		if((AppData.RangeStoryGameScoreUp <= 0) || (AppData.CharaIDTemp <= 0)){
			// A score rise or character id of zero or less takes the error path before any sprite
			// is shown. controller is null unless the setter ran first.
			this.controller.errFatalToTop();
			return;
		}
		
		//キャラ表示
		UISprite uisprite1 = this.objChara.GetComponent<UISprite>();
		// Sprite names are built from the character id; for example, id 3 gives
		// StoryResultChara_Normal_3 here and Charaname3 for the name sprite.
		uisprite1.spriteName = "StoryResultChara_Normal_" + AppData.CharaIDTemp;
        
		//キャラ名表示
        UISprite uisprite2 = this.objCharaName.GetComponent<UISprite>();
        uisprite2.spriteName = "Charaname" + AppData.CharaIDTemp;

		//表示
		this.objAnimationHeart.SetActive (true);
		this.objAnimationMiniHeart.SetActive (true);
		this.objAnimationKirakira.SetActive (true);
		
		this.objChara.SetActive (true);
		this.objCharaName.SetActive (true);

		//表示テキスト
        this.StoryNameLabel.text = string.Format("[5c4a54]次は\n「[7750dc]{0}[5c4a54]」です", PlayerPrefs.GetString(Config.StoryScenarioName));

		//アニメーションは必ず再生
		this.rangeScoreUp = AppData.RangeStoryGameScoreUp;
		// Clip names come from the score rise. For 30, the heart plays clip 30, the mini heart
		// plays Config.AnimationStringKb followed by 30, and the sparkle plays 90-10. For 100 or
		// more, all three play Max.
		this.animationHeartClip = AnimationClipName(string.Empty);	//心
		this.animationKirakiraClip = AnimationKirakiraClipName();				//キラキラ(別要素)
		this.animationMiniHeartClip = AnimationClipName(Config.AnimationStringKb);//小さな心
		
		Debug.Log(string.Format("Heart:{0}, Kirakira:{1}, MiniHeart:{2}", this.animationHeartClip, this.animationKirakiraClip, this.animationMiniHeartClip));
		
		//アニメーション再生
		this.animHeart.clip = (this.animHeart.GetClip(this.animationHeartClip));
		this.animKirakira.clip = (this.animKirakira.GetClip(this.animationKirakiraClip));
		
		this.animMiniHeart.clip = (this.animMiniHeart.GetClip(this.animationMiniHeartClip));
		
		this.animHeart.Play();
		this.animKirakira.Play();
		this.animMiniHeart.Play();
		
		//上限到達の場合はキャラ変化
		if((this.rangeScoreUp >= RANGE_SCORE_UP_MAX) && (AppData.CharaIDTemp != (int)CharaIdDef.Gaiya)
           && (AppData.CharaIDTemp != (int)CharaIdDef.Iduna)){
			
			//遅延実行を行う
			StartCoroutine (this.SetCharaSmile());
		}
	}
	
	/// <summary>
	/// アニメーションクリップ名を作って返す
	/// </summary>
	/// <returns>The clip name.</returns>
	/// <param name="prefix">ハートならprefix空文字、小さなハートなら'Kb'</param>
	private string AnimationClipName(string prefix)
	{
		// Any value at or above RANGE_SCORE_UP_MAX becomes Max. Below it, the number itself is the
		// suffix, so each possible rise needs a clip of that name for GetClip to find.
		var animationSuffix = this.rangeScoreUp >= RANGE_SCORE_UP_MAX ? RANGE_MAX_ANIMATION_NAME : System.Convert.ToString(rangeScoreUp);
		return string.Format("{0}{1}", prefix, animationSuffix);
	}
	
	/// <summary>
	/// 'キラキラ'アニメーションクリップ名を作って返す
	/// </summary>
	/// <returns>The kirakira clip name.</returns>
	private string AnimationKirakiraClipName()
	{
		// The sparkle uses only two clip names: Max at or above the cap, and 90-10 for every lower
		// rise.
		return this.rangeScoreUp >= RANGE_SCORE_UP_MAX ? RANGE_MAX_ANIMATION_NAME : "90-10";
	}
	
	/// <summary>
	/// 笑顔キャラに変身するのを遅延実行する。
	/// </summary>
	/// <returns>The chara smile.</returns>
	private System.Collections.IEnumerator SetCharaSmile()
	{
		// The smile sprite is named before the wait, so it is ready when activated. The wait is a
		// tenth of the heart clip's length; for example, a 2-second clip gives 0.2 seconds.
		UISprite uispriteCharaSmile = this.objCharaSimle.GetComponent<UISprite>();
		uispriteCharaSmile.spriteName = "StoryResultChara_Smile_" + AppData.CharaIDTemp;
		
		//少し待つ
		yield return new WaitForSeconds(this.animHeart.GetComponent<Animation>()[this.animationHeartClip].length /10);
		
		this.objCharaSimle.SetActive(true);
		//fadeInして表示
		this.moveObjectHandlerCharaSmile.SetAlpha(0.0f, 1.0f, 1000, 0);
		this.moveObjectHandlerCharaSmile.MoveStart();
	}
	
	private void DeleteLoveCheckKey()
	{
		PlayerPrefs.DeleteKey(Config.ChoiceID);
		PlayerPrefs.DeleteKey(Config.ChoiceStoryGameScore);
	}

	private void OnGUI()
	{
	}
}
