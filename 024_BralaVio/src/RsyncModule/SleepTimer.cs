using System.Threading;

namespace RsyncModule
{
	/// <summary>
	/// One-shot wait that ends either when the time runs out or when timerBreak is called; call
	/// SetTimer before each StartTimer.
	/// </summary>
	class SleepTimer
	{

		private TimerCallback dgtTimer;
		private Timer timer;
		private AutoResetEvent TimerFinish;
		/// <summary>
		/// Set by the callback thread and read by the waiting thread.
		/// </summary>
		private bool Result;

		public SleepTimer()
		{

		}


		/*========================================================
		 *	　関	数	名:	SetTimer
		 *	　関数の説明:	タイマーの起動を行う
		 * 
		 * 　IN	引数	:	_msec	: タイムアウトする時間
		 * 　OUT	引数:　	－
		 * 　戻	り 値:	true	: 正常完了
		 *        		　false	: 異常完了
		 *========================================================*/
		public bool SetTimer(int _msec)
		{
			//ここで、TimerFinish、dgtTimer、timerをそれぞれ
			//新しいインスタンスで初期化します。

			// Reset before the timer is armed, so that a break reports false and a timeout that
			// comes before StartTimer keeps its true.
			Result = false;

			//AutoResetEventは、T(待機)/F(待機解除)を切替するオブジェクト。
			TimerFinish = new AutoResetEvent(false);

			//dgtTimerは、タイマー終了時に呼ばれるメソッドを登録します。
			dgtTimer = new TimerCallback(TimeOutCallback);

			//timerは、タイマーを起動します。Timerに引数として
			//「メソッド、メソッドに渡す引数、初回呼出しまでの待ち時間、定期的メソッド呼出し間隔」
			timer = new Timer(dgtTimer, this, _msec, -1);
			// Never returns false; bad values throw instead.
			return true;
		}

		/*========================================================
		 *　関	数	名:	StartTimer
		 *　関数の説明:	タイマーの満了または中断を待機する
		 * 
		 * 　IN	引数	:	－
		 * 　OUT	引数:　	－
		 * 　戻	り 値:	Result	: 時間満了を検出したらtrue
		 *
		 *  【戻り値説明】
		 *  Result			:	時間満了を検出したらtrue
		 *
		 *			dgtTimer.Invoke()が実行される=>TimeOutCallback()が実行される
		 *			別スレッドでTimeOutCallbackが呼ばれて終了した場合、自動的にSET
		 *========================================================*/
		public bool StartTimer()
		{
			//TimeOutCallback()またはtimerBreak()でSetされるまで待機
			TimerFinish.WaitOne();

			return Result;
		}

		/*========================================================
		 *　関	数	名:	ClearTimer
		 *　関数の説明:	タイマー関連の参照をクリアする
		 *
		 * 　IN	引数	:	－
		 * 　OUT	引数:　	－
		 * 　戻	り 値:	－
		 *========================================================*/
		public void ClearTimer()
		{
			// The timer is not disposed here; call timerBreak first to stop it.
			dgtTimer = null;
			timer = null;
			TimerFinish = null;
		}

		/*========================================================
		 *　関	数	名:	timerBreak
		 *　関数の説明:	タイマーの中断
		 *
		 * 　IN	引数	:	－
		 * 　OUT	引数:　	－
		 * 　戻	り 値:	－
		 *
		 *			タイマーを破棄して、待機を解除する
		 *========================================================*/
		public void timerBreak()
		{
			//タイマー終了します。
			timer.Dispose();
			// Wakes StartTimer with Result still false, which marks a break rather than a timeout.
			TimerFinish.Set();
		}

		/*========================================================
		 *　関	数	名:	TimeOutCallback
		 *　関数の説明:	指定時間の待機終了時の処理
		 *
		 * 　IN	引数	:	－
		 * 　OUT	引数:　	－
		 * 　戻	り 値:	－
		 *
		 *			引数_objに渡されたインスタンスからタイマー終了時に
		 *			値を評価して、Set()でタイマー解除
		 *========================================================*/
		private void TimeOutCallback(object _obj)
		{


			// The state object is this same instance, passed in SetTimer.
			SleepTimer _st = (SleepTimer)_obj;			//タイマー満了時
			AutoResetEvent _ev = _st.TimerFinish;
			if (_ev == null)
			{
				return;
			}
			_st.Result = true;
			_ev.Set();
		}

	}
}
