namespace Mate
{
	namespace Common
	{
		/// <summary>
		/// Holds only enums with explicit values. EMateStatus, EMateTabButton and ESortType start
		/// at 1, so 0 matches none of their members. In ESearchConditionType, 0 is Recommend and
		/// None is 99, so an int left at 0 means Recommend.
		/// </summary>
		public class MateCommonConfig
		{
			public MateCommonConfig ()
			{
			}

			/// <summary>
			/// 各イベント時のステータス
			/// </summary>
			public enum EMateStatus
			{
				/// <summary>
				/// 成功
				/// </summary>
				Complete = 1,
				
				/// <summary>
				/// データがない
				/// </summary>
				NoData = 2,
				
				/// <summary>
				/// エラー・失敗系
				/// </summary>
				Error = 3,
				
				/// <summary>
				/// 自分の最大数に達している
				/// </summary>
				MaxOverOwn = 4,
				
				/// <summary>
				/// 相手の最大数に達している
				/// </summary>
				MaxOverTarget = 5,
				
				/// <summary>
				/// すでにパートナーになっている場合
				/// </summary>
				AlreadyMate = 6
			}

			//URL指定のタブ、フィルターボタンのインデックス
			public enum EMateTabButton
			{
				//パートナー
				Mate = 1,
				//さがす
				Search = 2,
				//申請中
				Apply = 3,
				//申請
				Approve = 4,
				//招待
				Invite = 5
			}
			
			/// <summary>
			/// さがすタブでの検索条件絞込みタイプ
			/// </summary>
			public enum ESearchConditionType
			{
				//ペットのいない人のおすすめ
				Recommend = 0,
				//犬を飼っている人
				PetDog = 1,
				//猫を飼っている人
				PetCat = 2,
				//ウサギを飼っている人
				PetRabbit = 3,
				//ペットを飼っているかの指定なし
				None = 99,
			}
			
			/// <summary>
			/// さがすタブでの並べ替えタイプ
			/// </summary>
			public enum ESortType
			{
				//犬を飼っている人
				Dog = 1,
				//猫を飼っている人
				Cat = 2,
				//ウサギを飼っている人
				Rabbit = 3,
				//自分のLv近い順
				Level = 4,
				//最近ログインした順
				Login = 5,
			}
		}
	}
}
