/*
 * Plain data for one loaded story: scenarios keyed by number, each with numbered texts and an
 * optional set of choices, plus resource bytes keyed by file name.
 */
using System.Collections.Generic;

namespace Calbezo
{
	/// <summary>
	/// ストーリーデータ（BinaryXmlLoaderが読み込んだシナリオ・テキスト・選択肢・リソース）
	/// </summary>
	public class VStory
	{
		public int GameId;
		public string GameName;
		public int AppName;
		public int PlayMax;
		public List<string> ViewNames = new List<string>();
		public string TextImage;

		// シナリオ一覧（シナリオ番号順）
		public SortedDictionary<int, Scenario> Scenarios = new SortedDictionary<int, Scenario>();

		// リソース一覧（ファイル名→データ）
		public Dictionary<string, Resource> Resources = new Dictionary<string, Resource>();

		/// <summary>
		/// シナリオ：テキストを番号順に読み、最後に選択肢か次のシナリオへ進む
		/// </summary>
		public class Scenario
		{
			public int No;
			/// <summary>
			/// Scenario to enter after the last text when there is no selector; VStoryPlayer ends
			/// the story on 0 or a number that is not in Scenarios.
			/// </summary>
			public int NextNo;
			public Selector Selector;
			/// <summary>
			/// Kept sorted by text number because VStoryPlayer finds the next text by taking the
			/// first one with a higher No.
			/// </summary>
			public SortedDictionary<int, Text> Texts = new SortedDictionary<int, Text>();
		}

		/// <summary>
		/// テキスト：背景・立ち絵・ボイスと、[NEXT]で区切られた行
		/// </summary>
		public class Text
		{
			public enum Effect
			{
				None,
				In,
				Out,
			}

			public enum ScreenMode
			{
				Normal,
				FullScreen,
			}

			public int No;
			public string BackImg;
			public string CharImgLeft;
			public string CharImgRight;
			public string Voice;
			public ScreenMode Mode;
			public Effect Blind;
			public string[] Lines;
			/// <summary>
			/// VStoryPlayer stops the story at a text with IsEnd set, even if more texts or a
			/// selector follow it.
			/// </summary>
			public bool IsEnd;
		}

		/// <summary>
		/// 選択肢の集まり
		/// </summary>
		public class Selector
		{
			public int BeginNo;
			public List<Choice> Choices = new List<Choice>();
		}

		/// <summary>
		/// 選択肢：表示文・ポイント・選んだときに進むシナリオ番号
		/// </summary>
		public class Choice
		{
			public string Text;
			public int Point;
			/// <summary>
			/// As with Scenario.NextNo, 0 or an unknown number ends the story.
			/// </summary>
			public int NextNo;
		}

		/// <summary>
		/// 同梱リソース（画像・音声）
		/// </summary>
		public class Resource
		{
			public string Name;
			public string Ext;
			public byte[] Data;
		}
	}
}
