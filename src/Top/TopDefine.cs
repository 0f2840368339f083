namespace Top
{
	/// <summary>
	/// タイトルからの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum SCENE_TYPE
	{
		/// <summary>
		/// Zero marks a destination that is not yet decided, and it is also the default value of
		/// this enum.
		/// </summary>
		ErrorScene = 0,			// 遷移先未定（top_api の結果待ち）
		OpeningMovieScene = 3,	// Movie再生
	}

	/// <summary>
	/// アセットバンドルを読むシーン（scene_type）
	/// </summary>
	public enum AssetBundleScene
	{
		TOP = 0,
	}

	/// <summary>
	/// アセットバンドルのリスト種別（assetbundle_type）
	/// </summary>
	public enum AssetBundleListType
	{
		TOP = 0,
	}

	/// <summary>
	/// アセットバンドル更新完了フラグ（AssetBundleUpdateCompFlag）
	/// </summary>
	public enum AssetBundleUpdateCompFlag
	{
		INCOMPLETE = 0,
	}

	/// <summary>
	/// プラットフォームID（platform_id）
	/// </summary>
	public enum PlatformConstants
	{
		ANDROID = 2,	// 1:iOS
	}

	/// <summary>
	/// 端末ID送信フラグ（send_vid_flag）
	/// </summary>
	public enum IsSendVid
	{
		/// <summary>
		/// The enum values are written directly as the 0/1 send_vid_flag value.
		/// </summary>
		NOTSEND = 0,
		SEND = 1,
	}

	/// <summary>
	/// 端末ID送信完了フラグ（vid_send_complete_flag）
	/// </summary>
	public enum VidSendCompleteFlagState
	{
		INCOMPLETE = 0,
		COMPLETE = 1,
	}

	/// <summary>
	/// 登録ステップ（reg_step）
	/// </summary>
	public enum RegistrationStep
	{
		/// <summary>
		/// Per the existing comment, any step beyond this one goes to the opening movie when left
		/// idle.
		/// </summary>
		OLD_PLAYER = 0,		// これより先のステップなら放置でオープニングムービーへ
	}
}
