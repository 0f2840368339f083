using UnityEngine;

/// <summary>
/// 友達アシスト画面のオブジェクトクラス
/// </summary>
public class MateAssistHistoryObject : MonoBehaviour
{

   /// <summary>
   /// ボタンプレイ
   /// </summary>
   private GameObject _BtnPlay;
   /// <summary>
   /// 友達SNSID
   /// </summary>
   private string _mateSnsId;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	/// <summary>
	/// 友達SNS IDセット
	/// </summary>
	/// <param name='mateId'>
	/// Mate identifier.
	/// </param>
	public void SetMateSnsId(string mateId)
	{
	   _mateSnsId = mateId;
	}

   /// <summary>
   /// クリックされたら友達のSNS IDを保存して遷移を行う
   /// </summary>
   private void OnClick()
   {
      // MateMypageController.Start reads this key back, so it has to be written before the fade to
      // scene 38 loads that controller.
      PlayerPrefs.SetString("town_mate_sns_id", _mateSnsId);

      NGUIFadeInAndOut.FadeOutApplicationLoadLevel(38);
   }

}
