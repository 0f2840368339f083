/*
 * Groups story-wide constants: mission and request-mission enums, a fixed lookup from character id
 * to display name, and a plain route record. StoryMissionConfig casts the EMissionType values into
 * its own mission enums.
 */
namespace Dalsanix.Story.Common
{
	using Common;

	/// <summary>
	/// ストーリー系共通定数クラス
	/// </summary>
	public class StoryCommonConfig
	{
		/// <summary>
		/// ミッションのタイプ
		/// </summary>
		public enum EMissionType
		{
			/// <summary>
			/// その他
			/// </summary>
			Other				= 0,		//その他
			/// <summary>
			/// These values are reused by StoryMissionConfig.MissionType and MissionStoryType, so
			/// changing a number here changes those enums too.
			/// </summary>
			Avatar				= 1,		//アバター
			FarmPoint			= 2,		//収穫pt
			Dia					= 3,		//duia
			SpecialFarmPoint	= 4,		//Sp収穫pt
		}
		/// <summary>
		/// ランクアップ依頼ミッション：部屋のランクアップ
		/// お願い(farm):畑収穫
		/// お願い(pet):ペット育成
		/// お願い(cleaning):掃除
		/// お手伝い(mate_help):会話
		/// お願い(town_game):ミニゲーム
		/// お願い(party):パーティ開催
		/// お願い(atelier):合成
		/// </summary>
		public enum ERequestMissionType
		{
			GradeUp = 1,
			Farm = 2,
			Pet = 3,
			Cleaning = 4,
			MateHelp = 5,
			TownGame = 6,
			Party = 7,
			Atelier = 8,
		}

		/// <summary>
		/// ミッションカテゴリータイプ
		/// </summary>
		public enum ERequestMissionCategoryType
		{
			Main = 1,
			Tutorial = 2,
			Daily = 3,
			Hunt = 4,
		}

		/// <summary>
		/// ミッション種別
		/// story:ランクストーリー
		/// </summary>
		public enum ERequestMissionClearType
		{
			Story = 1,
		}

		/// <summary>
		/// キャラクター名を返す
		/// </summary>
		/// <param name="charaId">キャラクターID</param>
		/// <returns>キャラ名</returns>
		public static string GetCharacterName(int charaId)
		{
			// Starts empty so unlisted ids return an empty string rather than null.
			string charaName = string.Empty;
			//キャラクター情報は決めうちが早そうなのでスタティックに…
			switch (charaId)
			{
				case 1:
					charaName = "清田創一";
					break;
				case 2:
					charaName = "栗巻文太";
					break;
				case 3:
					charaName = "菊原千尋";
					break;
				case 4:
					charaName = "桜庭裕介";
					break;
				case 5:
					charaName = "朝比奈大輔";
					break;
				case 6:
					charaName = "宝来和人";
					break;
				case 8:
					charaName = "椿アキオ";
					break;
				case 11:
					charaName = "砂原智也";
					break;
				case 14:
					charaName = "黒瀬真央";
					break;
				// Ids not listed, such as 7, 9 or 10, log the id and return the empty string,
				// since the mapping is not contiguous.
				default:
					UnityEngine.Debug.Log("chara id = "+ charaId.ToString());
					break;
			}
			return charaName;
		}

		/// <summary>
		/// Field-only holder for one route's id, character, title, image paths and four end-clear
		/// flags, with no logic of its own.
		/// </summary>
		public class RouteInfo
		{
			public int routeID;
			public int charaID;
			public string title;
			public string standImg;
			public string detailCharaImg;
			public string detailTextImg;
			public bool isClearSweetEnd;
			public bool isClearHoneyEnd;
			public bool isClearSecretSweetEnd;
			public bool isClearSecretHoneyEnd;
		}
	}
}
