/*
 * Holds one shared lookup object, built on the first GetInstance call, that maps scene names (the
 * string form of Config.SceneList values) to display titles and to BGM file names. The constructor
 * fills both tables. After that the title table stays fixed, while UpdateBGMNames rewrites the BGM
 * entries so that a changed PlayerPrefs flag takes effect. Lookups for unknown names return fixed
 * defaults instead of throwing. CheckEllipsisText is a separate text helper on the same instance.
 */
using UnityEngine;
using System.Collections.Generic;

//***********************************************************
// 共通処理
public class CommonUtility
{
	// プロパティー *************************************
	private static CommonUtility _instance;

	// フィールド ***************************************
	
	// 画面とタイトル名の対応リスト
	private Dictionary<string,string> _dicSceneNames;
	// 画面とBGMファイル名の対応リスト
	private Dictionary<string,string> _dicBGMNames;

	// メソッド ****************************************

	// コンストラクタ
	private CommonUtility()
	{
		// 画面名リストの作成
		_dicSceneNames = new Dictionary<string,string>();
		// Entries are written through the indexer, so a repeated key overwrites instead of
		// throwing. This is also what lets _MakeBGMNames run again later.
		_MakeSceneNames();
		
		// 画面別BGMファイル名リストの作成
		_dicBGMNames = new Dictionary<string,string>();
		// Both tables build their keys from Config.SceneList member names via ToString, so
		// renaming an enum member changes the key that callers must pass.
		_MakeBGMNames();
	}
	
	// CommonUtilityのインスタンスを取得
	public static CommonUtility GetInstance()
	{
		// Created lazily on first use; every later call returns the same object and its tables.
		if(_instance == null){
			_instance = new CommonUtility();
		}

		return _instance;
	}

	// 画面名からタイトルページに表示する画面名を取得
	public string GetSceneName(string aSceneName)
	{
		// Unlisted scenes fall back to this placeholder title, and a null aSceneName makes
		// ContainsKey throw.
		string ret = "ページ名無し";
		
		if(_dicSceneNames.ContainsKey(aSceneName)){
			ret = _dicSceneNames[aSceneName];
		}
		
		return ret;
	}
	
	// 画面名に対応するBGMファイル名を返す
	public string GetBGMFileName(string aSceneName)
	{
		string ret = "bgm02.mp3";
		
		// A present key wins even when its value is null, so GachaPlayAnimation and FlashPlay
		// return null rather than bgm02.mp3. The default applies only to scenes with no entry,
		// such as Mypage.
		if(_dicBGMNames.ContainsKey(aSceneName)){
			ret = _dicBGMNames[aSceneName];
		}
		
		return ret;
	}
	
	// テキストの長さをチェックして、規定以上の場合は省略する
	public string CheckEllipsisText(string text, int length)
	{
		string str = string.Empty;
		
		// Over the limit, the first length characters are kept and one ellipsis character is
		// appended; for example, ("abcdef", 4) gives "abcd…", five characters long. Text at or
		// under the limit is returned as is.
		if (text.Length > length)
		{
			str = text.Substring(0, length) + "…";
		}
		else
		{
			str = text;
		}
		
		return str;
	}
	
	// BGMを再生している最中に、画面に遷移して変更することがあるため関数化
	public void UpdateBGMNames()
	{
		// Re-reads is_happy_end_clear and rewrites the BGM entries. Entries are only overwritten,
		// never removed, and the title table is left unchanged.
		_MakeBGMNames();
	}
	
	// PRIVATE *****************************************

	// 画面名リストを作成
	private void _MakeSceneNames()
	{
		// ログイン・ダウンロード
		_dicSceneNames[Config.SceneList.Top.ToString()] = "TOP";
		_dicSceneNames[Config.SceneList.TopDownload.ToString()] = "素材DL通信";

		// FLASH再生
		_dicSceneNames[Config.SceneList.MoviePlay.ToString()] = "Movie再生";

		// マイページ
		_dicSceneNames[Config.SceneList.Mypage.ToString()] = "マイページ";

		// 仲間一覧
		_dicSceneNames[Config.SceneList.MateList.ToString()] = "仲間一覧";
		_dicSceneNames[Config.SceneList.MateMypage.ToString()] = "仲間マイページ";

		// アルバム
		_dicSceneNames[Config.SceneList.CollectionTop.ToString()] = "アルバム";

		// イラストコレクション
		_dicSceneNames[Config.SceneList.CollectionIllustCharaList.ToString()] = "イラスト キャラ選択";
		_dicSceneNames[Config.SceneList.CollectionIllustList.ToString()] = "イラスト選択";

		// お忍びコレクション
		_dicSceneNames[Config.SceneList.CollectionStoryCharaList.ToString()] = "お忍び&盗み見コレクション";
		_dicSceneNames[Config.SceneList.CollectionStoryList.ToString()] = "ストーリー選択";

		// お忍びコレクション-再生
		_dicSceneNames[Config.SceneList.CollectionStoryPlay.ToString()] = "ストーリー再生";

		// 受取box
		_dicSceneNames[Config.SceneList.StockBox.ToString()] = "受取BOX";

		// アバター作成
		_dicSceneNames[Config.SceneList.AvatarCreate.ToString()] = "アバター作成";
		_dicSceneNames[Config.SceneList.AvatarClosetTop.ToString()] = "クローゼット";
		
		// ストーリー
		_dicSceneNames[Config.SceneList.StoryCharaList.ToString()] = "キャラ一覧";
		_dicSceneNames[Config.SceneList.StoryCharaDetail.ToString()] = "キャラ詳細";
		_dicSceneNames[Config.SceneList.StoryDownLoad.ToString()] = "ストーリーDL";
		// Several scenes share a title; for example, StoryPlay and CollectionStoryPlay both map to
		// the same text, as do GachaPlay and GachaResult.
		_dicSceneNames[Config.SceneList.StoryPlay.ToString()] = "ストーリー再生";
		_dicSceneNames[Config.SceneList.StoryResult.ToString()] = "ストーリー";
		_dicSceneNames[Config.SceneList.StoryMission.ToString()] = "ミッション";

		// FlashPlay
		_dicSceneNames[Config.SceneList.FlashPlay.ToString()] = "Flash再生";

		// 共用ガチャ
		_dicSceneNames[Config.SceneList.GachaTop.ToString()] = "ガチャ";
		_dicSceneNames[Config.SceneList.GachaPlay.ToString()] = "ギャラガチャ";
		_dicSceneNames[Config.SceneList.GachaResult.ToString()] = "ギャラガチャ";
		
		// 登録
		_dicSceneNames[Config.SceneList.UserNameRegist.ToString()] = "名前登録";

		// メニュー
		_dicSceneNames[Config.SceneList.OthersTop.ToString()] = "メニュー";
		_dicSceneNames[Config.SceneList.OthersOption.ToString()] = "オプション";
		_dicSceneNames[Config.SceneList.OthersSupport.ToString()] = "サポート";
		_dicSceneNames[Config.SceneList.OthersAgreement.ToString()] = "利用規約";
		_dicSceneNames[Config.SceneList.OthersPurchaseHistory.ToString()] = "購入履歴";

		// ガチャ専用
		_dicSceneNames[Config.SceneList.GachaPlayAnimation.ToString()] = "ガチャアニメーション";

		// ガチャ専用コレクションシート
		_dicSceneNames[Config.SceneList.GachaSheet.ToString()] = "コレクションシート";
		
		// 仲間リビング
		_dicSceneNames[Config.SceneList.TownMainMate.ToString()] = "仲間リビング";

		// 1st event
		_dicSceneNames[Config.SceneList.DalsanixMypage.ToString()] = "イベントマイページ";
		_dicSceneNames[Config.SceneList.DalsanixOthersSupport.ToString()] = "イベントサポート";
	}
	
	// 画面別BGMファイル名リストの作成
	private void _MakeBGMNames()
	{
		// ログイン・ダウンロード
		_dicBGMNames[Config.SceneList.Top.ToString()] = "bgm06.mp3";
		_dicBGMNames[Config.SceneList.TopDownload.ToString()] = "bgm06.mp3";

		// マイページ・ストーリー
		_dicBGMNames[Config.SceneList.StoryPlay.ToString()] = "bgm01.mp3";
		_dicBGMNames[Config.SceneList.StoryResult.ToString()] = "bgm01.mp3";
		_dicBGMNames[Config.SceneList.StoryDownLoad.ToString()] = "bgm01.mp3";
		_dicBGMNames[Config.SceneList.TownMain.ToString()] = "bgm01.mp3";
		_dicBGMNames[Config.SceneList.TownFarm.ToString()] = "bgm01.mp3";
		
		// 誕生日
		_dicBGMNames[Config.SceneList.TownParty.ToString()] = "bgm08.mp3";
		
		// fes1
		_dicBGMNames[Config.SceneList.DalsanixMypage.ToString()] = "bgm06.mp3";
		
		// イラストレーション
		_dicBGMNames[Config.SceneList.CollectionIllustList.ToString() + "_1"] = "bgm09.mp3";
		// The illustration list also has keys with the suffixes _1 to _4, so a caller must append
		// the suffix to get bgm09 or bgm10. The bare CollectionIllustList key is set separately
		// below, depending on the clear flag.
		_dicBGMNames[Config.SceneList.CollectionIllustList.ToString() + "_2"] = "bgm09.mp3";
		_dicBGMNames[Config.SceneList.CollectionIllustList.ToString() + "_3"] = "bgm10.mp3";
		_dicBGMNames[Config.SceneList.CollectionIllustList.ToString() + "_4"] = "bgm10.mp3";
		
		// ギャラガチャ
		_dicBGMNames[Config.SceneList.GachaPlayAnimation.ToString()] = null;
		// フラッシュ
		_dicBGMNames[Config.SceneList.FlashPlay.ToString()] = null;
		
		// アルバム他
		
		int he_cleared_state = PlayerPrefs.GetInt("is_happy_end_clear");
		// PlayerPrefs.GetInt returns 0 for a missing key, so a player with no stored flag gets
		// bgm06.mp3 for the album scenes. Any other value selects bgm10.mp3.
		if(he_cleared_state == 0)
		{
			_dicBGMNames[Config.SceneList.CollectionTop.ToString()] = "bgm06.mp3";
			_dicBGMNames[Config.SceneList.CollectionIllustCharaList.ToString()] = "bgm06.mp3";
			_dicBGMNames[Config.SceneList.CollectionIllustList.ToString()] = "bgm06.mp3";
			_dicBGMNames[Config.SceneList.CollectionStoryCharaList.ToString()] = "bgm06.mp3";
			_dicBGMNames[Config.SceneList.CollectionStoryList.ToString()] = "bgm06.mp3";
			_dicBGMNames[Config.SceneList.CollectionVoiceCharaList.ToString()] = "bgm06.mp3";
			_dicBGMNames[Config.SceneList.CollectionVoiceList.ToString()] = "bgm06.mp3";
		}
		else{
			_dicBGMNames[Config.SceneList.CollectionTop.ToString()] = "bgm10.mp3";
			_dicBGMNames[Config.SceneList.CollectionIllustCharaList.ToString()] = "bgm10.mp3";
			_dicBGMNames[Config.SceneList.CollectionIllustList.ToString()] = "bgm10.mp3";
			_dicBGMNames[Config.SceneList.CollectionStoryCharaList.ToString()] = "bgm10.mp3";
			_dicBGMNames[Config.SceneList.CollectionStoryList.ToString()] = "bgm10.mp3";
			_dicBGMNames[Config.SceneList.CollectionVoiceCharaList.ToString()] = "bgm10.mp3";
			_dicBGMNames[Config.SceneList.CollectionVoiceList.ToString()] = "bgm10.mp3";
		}

	}
}
