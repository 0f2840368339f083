/*
 * Holds one gacha series parsed from an API response dictionary, with a nested type for each
 * character comment entry. The data constructors read each key through its constant. When a value
 * is null they fall back to 0, false or an empty string. The parameterless constructors leave
 * every property at its default so it can be filled in by hand.
 */
using System;
using System.Collections;

public class Gacha {
  public enum SceneImgType {
    top,
    list
  }
    
  public class Comment {
    public const string ApiReturnKeyCharaComment = "chara_comment";
    public const string ApiReturnKeyCharaImage = "chara_image";

    public Comment() {}

    /// <summary>
    /// Expects one IDictionary element of the comment list. A null value under either key yields an
    /// empty string.
    /// </summary>
    public Comment(IDictionary data) {
      this.CharaComment = (data[Gacha.Comment.ApiReturnKeyCharaComment] != null ? data[Gacha.Comment.ApiReturnKeyCharaComment].ToString() : string.Empty);
      this.CharaImage = (data[Gacha.Comment.ApiReturnKeyCharaImage] != null ? data[Gacha.Comment.ApiReturnKeyCharaImage].ToString() : string.Empty);
    }
    public string CharaComment { get; set; }

    public string CharaImage { get; set; }
  }

  public const string ApiReturnKeyCollectionSeriesId = "m_collection_series_id";

  public const string ApiReturnKeySeriesType = "series_type";

  public const string ApiReturnKeyTitile = "title";

  public const string ApiReturnKeyUseAppliPoint = "use_appli_point";

  public const string ApiReturnKeyUseExchangeCoin = "use_exchange_coin";

  public const string ApiReturnKeyIsFreePlay = "daily_free_play_flag";

  public const string ApiReturnKeySceneImg = "scene_img";

  public const string ApiReturnKeyComment = "comment";

  public const string ApiReturnKeyDetailUrl = "detail_url";

  public const string ApiReturnKeyIsPossibleFreePlay = "first_free_flag";

  public const string ApiReturnFixCount = "gacha_count";

  public const string ApiReturnNextGacha = "exchange_coin_count";

  public Gacha() {}

  public Gacha(IDictionary data) {
    // Convert.ToInt32 accepts both boxed numbers and numeric strings, so 3 and "3" both give 3. A
    // non-numeric string throws FormatException.
    this.CollectionSeriesId = (data[ApiReturnKeyCollectionSeriesId] != null ? Convert.ToInt32(data[ApiReturnKeyCollectionSeriesId]) : 0);
    this.SeriesType = (data[ApiReturnKeySeriesType] != null ? Convert.ToInt32(data[ApiReturnKeySeriesType]) : 0);
    this.Title = (data[ApiReturnKeyTitile] != null ? data[ApiReturnKeyTitile].ToString() : string.Empty);
    this.UseAppliPoint = (data[ApiReturnKeyUseAppliPoint] != null ? Convert.ToInt32(data[ApiReturnKeyUseAppliPoint]) : 0);
    this.UseExchangeCoin = (data[ApiReturnKeyUseExchangeCoin] != null ? Convert.ToInt32(data[ApiReturnKeyUseExchangeCoin]) : 0);
    this.IsDailyFreePlay = (data[ApiReturnKeyIsFreePlay] != null ? Convert.ToInt32(data[ApiReturnKeyIsFreePlay]) : 0);
    // Convert.ToBoolean turns any nonzero number into true and parses "true" and "false" strings,
    // so a flag of 1 gives true.
    this.IsPossibleFreePlay = (data[ApiReturnKeyIsPossibleFreePlay] != null ? Convert.ToBoolean(data[ApiReturnKeyIsPossibleFreePlay]) : false);
    this.FixCount = (data[ApiReturnFixCount] != null ? Convert.ToInt32(data[ApiReturnFixCount]) : 0);
    this.NextGacha = (data[ApiReturnNextGacha] != null ? Convert.ToInt32(data[ApiReturnNextGacha]) : 0);

    // When scene_img is null, TopImage and ListImage stay null rather than empty. Inside it, the
    // keys are the enum names "top" and "list".
    if (data[ApiReturnKeySceneImg] != null) {
      var sceneImg = data[ApiReturnKeySceneImg] as IDictionary;
      this.TopImage = (sceneImg[Gacha.SceneImgType.top.ToString()] != null ? sceneImg[Gacha.SceneImgType.top.ToString()].ToString() : string.Empty);
      this.ListImage = (sceneImg[Gacha.SceneImgType.list.ToString()] != null ? sceneImg[Gacha.SceneImgType.list.ToString()].ToString() : string.Empty);
    }

    // Comments stays null when the key is null. Otherwise the array has the same length as the
    // list, with one Comment per element in the same order.
    if (data[ApiReturnKeyComment] != null) {
      var comments = data[ApiReturnKeyComment] as IList;
      this.Comments = new Gacha.Comment[comments.Count];
      for (int i = 0; i < comments.Count; i++) {
        var commentInfo = comments[i] as IDictionary;
        Gacha.Comment comment = new Gacha.Comment(commentInfo);
        this.Comments[i] = comment;
      }
    }
      
    this.DetailUrl = (data[Gacha.ApiReturnKeyDetailUrl] != null ? data[Gacha.ApiReturnKeyDetailUrl].ToString() : string.Empty);

  }

  public int CollectionSeriesId { get; set; }

  public int SeriesType { get; set; }

  public string Title { get; set; }

  public int UseAppliPoint { get; set; }

  public int UseExchangeCoin { get; set; }

  /// <summary>
  /// Kept as the raw integer flag, unlike IsPossibleFreePlay, which is converted to bool.
  /// </summary>
  public int IsDailyFreePlay { get; set; }

  public string TopImage { get; set; }

  public string ListImage { get; set; }


  public Gacha.Comment[] Comments { get; set; }

  public string DetailUrl { get; set; }

  public bool IsPossibleFreePlay { get; set; }

  public int FixCount { get; set; }

  public int NextGacha { get; set; }
}
