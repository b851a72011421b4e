using System;
using System.Threading;

namespace BUG.NorvaTor.Pelnotia.Nas
{
	/// <summary>
	/// Timeoutについて
	/// </summary>
	public class Timeout
	{
		/// <summary>
		/// タイムアウト付。Invokeメソッドを実行します
		/// </summary>
		/// <param name="time">タイムアウト時間</param>
		/// <param name="method">タイムアウト付き処理内容</param>
		public static object Invoke(TimeSpan time, TimedDelegate method)
		{
			// Run stores the delegate's result or exception on this object so the calling thread
			// can read them after Join returns.
			Operation op = new Operation();
			op.Method = method;
			Thread thread = new Thread(new ThreadStart(op.Run));
			// A background thread cannot keep the process alive if the timed call never returns.
			thread.IsBackground = true;
			thread.Start();
			// On timeout the worker is aborted and Result is still null, so callers get null
			// rather than an exception.
			if (!thread.Join(time)) {
				thread.Abort();
			}
			else {
				if (op.Exception != null) {
					// Exceptions thrown by the delegate are rethrown here on the calling thread;
					// DynamicInvoke wraps them in TargetInvocationException.
					throw op.Exception;
				}
			}
			return op.Result;
		}

		/// <summary>
		/// timeoutで使用される処理内容部分
		/// </summary>
		private class Operation
		{
			/// <summary>
			/// 処理内容
			/// </summary>
			public volatile Delegate Method;
			/// <summary>
			/// 例外内容
			/// </summary>
			public volatile Exception Exception;
			/// <summary>
			/// 結果
			/// </summary>
			public volatile object Result;

			/// <summary>
			/// スレッド用
			/// </summary>
			public void Run() {
				try {
					this.Result = this.Method.DynamicInvoke();
				}
				catch(Exception ex) {
					this.Exception = ex;
				}
			}
		}

		public delegate void TimedDelegate();
	}
}
