using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Story.Common
{
	/// <summary>
	/// Story common config class.
	/// </summary>
	public class StoryCommonConfig
	{
		/// <summary>
		/// ミッションの種類enum型
		/// </summary>
		public enum EMissionType
		{
			/// <summary>
			/// その他
			/// </summary>
			Other = 0,
			/// <summary>
			/// アバターミッション
			/// </summary>
			Avatar = 1,
			/// <summary>
			/// タウンパーツミッション
			/// </summary>
			TownParts = 2,
			/// <summary>
			/// ストーリースコア
			/// </summary>
			StoryScore = 3,
			/// <summary>
			/// ミックスミッション
			/// </summary>
			Mix = 4,
		}

		/// <summary>
		/// 依頼ミッションのカテゴリータイプ
		/// </summary>
		public enum ERequestMissionCategoryType
		{
			/// <summary>
			/// メインミッション
			/// </summary>
			Main = 1,
			/// <summary>
			/// チュートリアル
			/// </summary>
			Tutorial = 2,
			/// <summary>
			/// デイリー
			/// </summary>
			Daily = 3,
			/// <summary>
			/// スペシャルハント
			/// </summary>
			Hunt = 4,
		}

		/// <summary>
		/// 依頼ミッションのクリアタイプ
		/// </summary>
		public enum ERequestMissionClearType
		{
			/// <summary>
			/// ストーリー進行
			/// </summary>
			Story = 1,
		}

		/// <summary>
		/// 依頼ミッションのタイプ
		/// </summary>
		public enum ERequestMissionType
		{
			/// <summary>
			/// ランクアップ
			/// </summary>
			GradeUp = 1,
			/// <summary>
			/// 農場
			/// </summary>
			Farm = 2,
			/// <summary>
			/// ペット
			/// </summary>
			Pet = 3,
			/// <summary>
			/// おかたずけ
			/// </summary>
			Cleaning = 4,
			/// <summary>
			/// キャラと交流
			/// </summary>
			MateHelp = 5,
			/// <summary>
			/// ミニゲーム
			/// </summary>
			TownGame = 6,
			/// <summary>
			/// パーティー
			/// </summary>
			Party = 7,
			/// <summary>
			/// アトリエ
			/// </summary>
			Atelier = 8,
		}

		/// <summary>
		/// ExportStoryBrunchType_cs.nettから
		/// ブランチタイプ
		/// m_story_branch_typeテーブル
		/// </summary>
		public enum EStoryBrunchType
		{
			/// <summary>
			/// Normal ending.
			/// </summary>
			NomalEnd = 1,
			/// <summary>
			/// Happy ending.
			/// </summary>
			HappyEnd = 2,
			/// <summary>
			/// First(avatar mission)
			/// </summary>
			FirstAvatarMission = 8,
			/// <summary>
			/// First(town parts mission).
			/// </summary>
			FirstTownPartsMission = 9,
			/// <summary>
			/// Normal(mission bonus).
			/// </summary>
			NormalMission = 10,
			/// <summary>
			/// Sweet(mission bonus)
			/// </summary>
			SweetMission = 11,
			/// <summary>
			/// Others.
			/// </summary>
			Other = 99,
		}

		/// <summary>
		/// Root info.
		/// </summary>
		public class RouteInfo
		{

			/// <summary>
			/// The stage identifier.
			/// </summary>
			public int stageId;

			/// <summary>
			/// The route I.
			/// </summary>
			public int routeID;

			/// <summary>
			/// The chara I.
			/// </summary>
			public int charaID;

			/// <summary>
			/// The is clear happy end.
			/// </summary>
			public bool isClearHappyEnd;

			/// <summary>
			/// The is clear nomal end.
			/// </summary>
			public bool isClearNomalEnd;
			/// <summary>
			/// The secret endings have their own clear flags, independent of isClearHappyEnd and
			/// isClearNomalEnd. A route can hold any combination of these bools.
			/// </summary>
			public bool isClearSecretHappyEnd;
			public bool isClearSecretNormalEnd;
			/// <summary>
			/// The digest file name and the digest file path are stored separately; this class does
			/// not join or check them.
			/// </summary>
			public string main_route_digest_file_name;
			public string main_route_digest_file_path;
		}

		/// <summary>
		/// title : パラメータが無いので絶対無いはずのキー
		///　value : Hashtable or ArrayList のvalueにNull入ってた場合のチェック
		/// </summary>
		/// <returns><c>true</c>, if empty was ised, <c>false</c> otherwise.</returns>
		/// <param name="checkData">Check data.</param>
		/// <param name="key">Key.</param>
		public static bool isEmpty(IDictionary checkData, string key)
		{
			// The conditions run left to right, so a null dictionary or a missing key never
			// reaches the indexer. A key that is present with a null value also counts as empty.
			if(checkData != null && checkData.Contains(key) && checkData[key] != null)
			{
				return false;
			}
			// Returns true for a null dictionary, a missing key or a null value. Any non-null
			// value returns false, including zero and an empty string.
			return true;
		}
	}
}
