namespace Dalsanix.Story
{
    /// <summary>
    /// フェスストーリーの定義値（サーバーとPlayerPrefsの値）
    /// </summary>
    public static class DalsanixStoryConfig
    {
        /// <summary>
        /// ミッション演出の再生フラグ
        /// </summary>
        public enum STORY_MISSINO_ANIMATION
        {
            UNUSED = 0,
            MUST_PLAY = 1,
        }

        /// <summary>
        /// ストーリーミッションの種類（story_mission_type）
        /// </summary>
        public enum STORY_MISSION_TYPE
        {
            NORMAL = 0,
        }

        /// <summary>
        /// ストーリー開始APIのストーリー状態（dalsanix_story_status）
        /// </summary>
        public enum STORY_STATUS
        {
            NEW_MISSION = 0,    // ストーリー再生
            COMPLETE = 2,       // ミッション
            GIVEUP = 3,         // ルート未選択
        }
    }
}
