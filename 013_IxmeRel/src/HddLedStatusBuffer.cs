namespace IxmeRel
{
	/// <summary>
	/// 1台分のHDDエラーLEDの状態
	/// </summary>
	public struct HddLedInfo
	{
		public bool error;		// true: エラーLED点灯
	}

	/// <summary>
	/// HDD error LEDs of the Kiri platform: the normal pattern (what setHddLedOnOff last set) and the
	/// "I'm here" pattern, a light that steps across the bays, IMHERE_PATTERN_LENGTH steps per round
	/// (PriteTor's timer scrolls it 6 times per loop, then puts the normal pattern back).
	/// </summary>
	public class HddLedStatusBuffer
	{
		private const int IMHERE_PATTERN_LENGTH = 6;

		private HddLedInfo[] normalStatus = new HddLedInfo[0];
		private HddLedInfo[] imhereStatus = new HddLedInfo[0];
		private int imherePosition = 0;

		public HddLedInfo[] NormalStatus
		{
			get { return normalStatus; }
		}

		public HddLedInfo[] ImhereStatus
		{
			get { return imhereStatus; }
		}

		/// <summary>
		/// HDD数分のバッファを作る (全LED消灯)
		/// </summary>
		public void init(int _max)
		{
			normalStatus = new HddLedInfo[_max];
			imhereStatus = new HddLedInfo[_max];
			reset_imhere_pattern();
		}

		public void setError(int _index, bool _error)
		{
			normalStatus[_index].error = _error;
		}

		/// <summary>
		/// パターンを先頭に戻す: bays 1, 7, ... lit
		/// </summary>
		public void reset_imhere_pattern()
		{
			imherePosition = 0;
			fill_imhere_pattern();
		}

		/// <summary>
		/// パターンを1つずらす
		/// </summary>
		public void scroll_imhere_pattern()
		{
			imherePosition = (imherePosition + 1) % IMHERE_PATTERN_LENGTH;
			fill_imhere_pattern();
		}

		private void fill_imhere_pattern()
		{
			for (int i = 0; i < imhereStatus.Length; i++)
			{
				imhereStatus[i].error = (i % IMHERE_PATTERN_LENGTH) == imherePosition;
			}
		}
	}
}
