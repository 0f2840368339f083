using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 見学訪問モードのデータを管理するクラス
/// </summary>
public class TrialVisitData : MonoBehaviour
{

   /// <summary>
   /// 検索結果仲間リストデータ
   /// </summary>
   private IDictionary mateSearchData;

   /// <summary>
   /// 利用した検索条件
   /// </summary>
   private int conditionType;
   /// <summary>
   /// ソートタイプ
   /// </summary>
   private int sortType = 1;

   void Awake()
   {
      // Keeping this object across scene loads carries the search results, condition type and sort
      // type into the following scenes.
      DontDestroyOnLoad(this.gameObject);
   }


   // Use this for initialization

   void Start()
   {

   }

   // Update is called once per frame

   void Update()
   {

   }

   /// <summary>
   /// シーン遷移時のメソッド
   /// </summary>
   void OnLevelWasLoaded(int sceneLevel)
   {
      // Only scenes 5, 38, 43 and 36 keep this object. Any other scene destroys it together with
      // the stored search data.
      switch (sceneLevel)
      {
         // 仲間一覧シーン
      case 5:
         break;
      case 38:
         // Town活動モードの保存データなので削除しない
         break;
      case 43:					// 他の人の家に遊びに行くとき
         // Town活動モードの保存データなので削除しない
         break;
      case 36:
         // Town活動モードの保存データなので削除しない
         break;

      default:
         Destroy(this.gameObject);
         break;
      }
   }

   /// <summary>
   /// 検索結果仲間リストデータをセットする
   /// </summary>
   /// <param name='mateData'>セットする仲間リスト</param>
   public void SetMateSearchData(IDictionary mateData)
   {
      this.mateSearchData = mateData;
   }

   /// <summary>
   /// 検索結果仲間リストデータを送る
   /// </summary>
   /// <returns>
   /// The send mate search data.
   /// </returns>
   public IDictionary GetMateSearchData()
   {
      return this.mateSearchData;
   }

   /// <summary>
   /// 検索タイプをセットする
   /// </summary>
   /// <param name='type'></param>
   public void SetConditionType(int type)
   {
      this.conditionType = type;
   }

   /// <summary>
   /// 検索タイプを送る
   /// </summary>
   /// <returns>
   /// The send condition type.
   /// </returns>
   public int GetConditionType()
   {
      return this.conditionType;
   }

   /// <summary>
   /// ソートタイプをセットする
   /// </summary>
   /// <param name='type'></param>
   public void SetSortType(int type)
   {
      // sortType starts at 1 and conditionType at 0 until they are set.
      this.sortType = type;
   }

   /// <summary>
   /// ソートタイプを送る
   /// </summary>
   /// <returns>
   /// The send sort type.
   /// </returns>
   public int GetSortType()
   {
      return this.sortType;
   }


}
