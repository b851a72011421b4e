namespace OnlineUpdateTool
{
    /// <summary>
    /// カウンタ汎用クラス
    /// </summary>
    public class FirmwareCountInterval
    {
        private int interval;   //カウンタ値保持
        private int current;    //カウンタの現在値保持　

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="value">指定値</param>
        public FirmwareCountInterval(int value)
        {
            // The starting value is kept so Reset can restore it; a value of zero or less makes
            // Elapsed true immediately.
            interval = value;
            Reset();

            return;
        }

        /// <summary>
        /// カウンタリセット処理
        /// </summary>
        public void Reset()
        {

            current = interval;

            return;
        }

        /// <summary>
        /// カウンタ条件値比較処理
        /// </summary>
        /// <returns>true=止める時間,false=進める時間</returns>
        public bool Elapsed()
        {
            // With a start of 3, Elapsed becomes true after three Tick calls.
            return current <= 0;
        }

        /// <summary>
        /// カウンタ増減計算処理
        /// </summary>
        public void Tick()
        {
            // There is no lower bound, so current keeps decreasing below zero until Reset.
            current--;

            return;
        }
    }
}
