/// <summary>
/// ストーリーコレクション画面の定義
/// </summary>
public static class ICollectionStory
{
    /// <summary>
    /// 開くタブ（CollectionStoryManager.startSelectTab）
    /// </summary>
    public enum Tab
    {
        PHOTO = 5,  // ガチャで手に入れたストーリー
    }
}
