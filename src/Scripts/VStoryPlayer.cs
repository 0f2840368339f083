/*
 * Steps through a VStory. SelectScenario enters a scenario at its lowest-numbered text. Next moves
 * to the next higher text or, after the last one, to the scenario's selector or its NextNo
 * scenario. SelectChoice follows the chosen option's NextNo. PrevBand keeps the band that was
 * current before each move.
 */
namespace Calbezo
{
	/// <summary>
	/// VStoryの再生位置を管理する
	/// CurrentBandはテキスト(VStory.Text)、選択肢(VStory.Selector)、終了(null)のいずれか
	/// </summary>
	public class VStoryPlayer
	{
		private VStory _Story;
		private VStory.Scenario _Scenario;

		public object CurrentBand { get; private set; }
		public object PrevBand { get; private set; }
		public int TextNo { get; private set; }

		public int ScenarioNo
		{
			get { return _Scenario != null ? _Scenario.No : 0; }
		}

		public VStoryPlayer(VStory story)
		{
			_Story = story;
		}

		// シナリオの先頭から再生する　なければfalse
		public bool SelectScenario(int no)
		{
			VStory.Scenario scenario;
			// A null story or an unknown number leaves the current position unchanged.
			if (_Story == null || !_Story.Scenarios.TryGetValue(no, out scenario))
				return false;

			PrevBand = CurrentBand;
			Enter(scenario);
			return true;
		}

		// 次のテキストへ（シナリオの最後なら選択肢か次のシナリオへ）
		public void Next()
		{
			VStory.Text text = CurrentBand as VStory.Text;
			if (text == null)
				return;

			PrevBand = CurrentBand;
			if (text.IsEnd)
			{
				CurrentBand = null;
				return;
			}
			// Texts iterate in ascending order, so the first one with a higher number comes next;
			// with texts 1, 3 and 7, Next from 3 goes to 7.
			foreach (VStory.Text t in _Scenario.Texts.Values)
			{
				if (t.No > text.No)
				{
					SetText(t);
					return;
				}
			}
			EndOfScenario(_Scenario);
		}

		// 選択肢を選んでその先のシナリオへ
		public void SelectChoice(int index)
		{
			VStory.Selector selector = CurrentBand as VStory.Selector;
			if (selector == null || index < 0 || index >= selector.Choices.Count)
				return;

			PrevBand = CurrentBand;
			GoTo(selector.Choices[index].NextNo);
		}

		private void Enter(VStory.Scenario scenario)
		{
			_Scenario = scenario;
			TextNo = 0;
			// Takes only the first, lowest-numbered text; a scenario with no texts goes straight
			// to its selector or its next scenario.
			foreach (VStory.Text t in scenario.Texts.Values)
			{
				SetText(t);
				return;
			}
			EndOfScenario(scenario);
		}

		private void SetText(VStory.Text text)
		{
			TextNo = text.No;
			CurrentBand = text;
		}

		private void EndOfScenario(VStory.Scenario scenario)
		{
			// A selector takes priority, and NextNo is followed only when the selector is null.
			if (scenario.Selector != null)
				CurrentBand = scenario.Selector;
			else
				GoTo(scenario.NextNo);
		}

		// シナリオ番号へ進む　0や存在しない番号なら終了
		private void GoTo(int no)
		{
			VStory.Scenario next;
			if (no != 0 && _Story.Scenarios.TryGetValue(no, out next))
				Enter(next);
			else
				CurrentBand = null;
		}
	}
}
