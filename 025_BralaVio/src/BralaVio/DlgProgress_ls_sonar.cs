/*
 * Restarts the Windows service named "Replication" while showing a small progress dialog.
 * ReStart_Thread runs Service_ReStart on a worker thread, which stops the service, waits for
 * Stopped, starts it, waits for Running, and moves a four-step bar through Invoke. At its end the
 * worker clears Thread_flag. The 500 ms timer then sees the flag, joins or aborts the thread and
 * closes the form. The error field starts true and is set false when Stop or Start is refused.
 */
namespace BralaVio
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using System.ServiceProcess;
	using System.Threading;
	using System.Security.Principal;
	using LanguageXML;

	/// <summary>
	/// ステータス表示のダイアログ
	/// </summary>
	public class DlgProgress_ls_sonar : System.Windows.Forms.Form
	{
		// 必要なデザイナ変数です。
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Windows.Forms.Label MessageLabel;
		private System.Windows.Forms.Timer timer;
		private CLanguage cLanguage;
		/// <summary>
		/// Worker created by ReStart_Thread; timer_Tick joins it or aborts it before closing.
		/// </summary>
		private System.Threading.Thread Wait_thread;
		/// <summary>
		/// Set true by the constructor and cleared by the worker when it finishes; timer_Tick
		/// closes the dialog once it reads false.
		/// </summary>
		private bool Thread_flag;
		public List<HostFolderInfo> Host_Folder;
		public List<IpAddressPare> IPaddress;
		public bool backUp;
		/// <summary>
		/// True while no Stop or Start has been refused; it is also part of the stop-wait loop
		/// condition, so a refusal ends that wait.
		/// </summary>
		public bool error;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="m_cLanguage">言語情報クラス</param>
		public DlgProgress_ls_sonar(CLanguage m_cLanguage)
		{
			// 言語クラス
			this.cLanguage = m_cLanguage;

			InitializeComponent();

			// タイマ設定
			timer.Interval = 500;
			// The timer runs from construction onward, so polling of Thread_flag begins before the
			// worker starts.
			timer.Enabled = true;

			// フラグの初期化
			Thread_flag = true;
			backUp = false;

		} // End of Method

		/// <summary>
		/// Thread生成
		/// </summary>
		public void ReStart_Thread()
		{
			// Reset before each run so a refusal from an earlier run does not carry over.
			error = true;
			// The worker sets the bar through Invoke, which needs the window handle, and the caller
			// starts it before ShowDialog.
			if (!this.IsHandleCreated)
			{
				this.CreateHandle();
			}
			Wait_thread = new System.Threading.Thread(new ThreadStart(this.Service_ReStart));
			Wait_thread.Start();
		}

		/// <summary>
		/// Sonarの再起動を行う
		/// </summary>
		private void Service_ReStart()
		{
			ServiceController ctr;
			int timeout_count;

			try
			{
				// If no service has this name, reading Status throws and the outer catch shows
				// Msg_Error_37.
				ctr = new ServiceController("Replication");

				this.Invoke(new MethodInvoker(delegate()
				{
					ProgressBar.Minimum = 0;
					// Four matches the four increments: after Stop is sent, after the stop wait,
					// after Start, and after the run wait.
					ProgressBar.Maximum = 4;
					ProgressBar.Value = 0;
				}));

				// An already stopped service skips Stop and goes straight on to the start step.
				if (ctr.Status != ServiceControllerStatus.Stopped)
				{
					try	//サービスが停止可能か？を確認
					{
						ctr.Stop();
					}
					catch
					{
						this.Invoke(new MethodInvoker(delegate()
						{
							// Invoke is synchronous, so the worker sees this value when it next
							// checks the loop condition.
							error = false;
							MessageBox.Show(this, cLanguage.GetLangText("Msg_Error_04"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}));
					}
				}

				this.Invoke(new MethodInvoker(delegate() { ProgressBar.Value += 1; }));
				// It polls every 500 ms until the service reports Stopped, and if the service is
				// seen Running again, it waits 3 s and sends Stop once more. A refused Stop, or
				// about 30 s of polls, ends the wait; the Start below then fails and says so.
				timeout_count = 0;
				while (ctr.Status != ServiceControllerStatus.Stopped && error)
				{
					ctr.Refresh();
					timeout_count += 1;
					// The count rises before the test, so the loop breaks on the 61st poll.
					if (timeout_count > 60)
					{
						break;
					}
					if (ctr.Status == ServiceControllerStatus.Running)
					{
						Thread.Sleep(3000); //なんかStartした直後にStartが発生したため、連続起動禁止（3sec）。
						try	//サービスが停止可能か？を確認
						{
							ctr.Stop();
						}
						catch
						{
							this.Invoke(new MethodInvoker(delegate()
							{
								error = false;
								MessageBox.Show(this, cLanguage.GetLangText("Msg_Error_04"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}));
						}
					}
					Thread.Sleep(500);
				}
				this.Invoke(new MethodInvoker(delegate() { ProgressBar.Value += 1; }));

				Thread.Sleep(1000);
				try
				{
					ctr.Start();
				}
				catch
				{
					this.Invoke(new MethodInvoker(delegate()
					{
						error = false;
						MessageBox.Show(this, cLanguage.GetLangText("Msg_Error_05"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}));
				}
				this.Invoke(new MethodInvoker(delegate() { ProgressBar.Value += 1; }));

				timeout_count = 0;
				// This wait does not check error, so a refused Start still polls; the count
				// reaches 11 on the eleventh poll, after about 10 × 500 ms = 5 s.
				while (ctr.Status != ServiceControllerStatus.Running)
				{
					ctr.Refresh();
					timeout_count += 1;
					if (timeout_count > 10)
					{
						break;
					}
					Thread.Sleep(500);
				}
				this.Invoke(new MethodInvoker(delegate()
				{
					ProgressBar.Value += 1;

					// Whatever count was reached, the bar is left full before the timer closes the
					// dialog.
					ProgressBar.Value = ProgressBar.Maximum;
				}));
			}
			catch (Exception e)
			{
				// Runs on the worker thread with no owner window, unlike the other message boxes.
				MessageBox.Show(this.cLanguage.GetLangText("Msg_Error_37") + "\r\n" + e.Message, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Reached after both the normal path and the catch, so the timer closes the dialog in
			// either case.
			this.Thread_flag = false;
		}

		/// <summary>
		/// 表示子メッセージ
		/// </summary>
		public string SubMsg
		{
			set
			{
				// Writes the label directly, so the setter must be called on the UI thread.
				this.MessageLabel.Text = value;
			}
		}

		/// <summary>
		/// Event
		/// </summary>
		public class SonarEventArgs : EventArgs
		{
			public List<HostFolderInfo> HostFolderList;
			public SonarEventArgs() { }
		}

		public event SonarEventHandler SonarEvent;
		public delegate void SonarEventHandler(object sender, SonarEventArgs e);
		//イベントハンドラ実行メソッド

		private void SonarEvent_Execute(List<HostFolderInfo> hostlist)
		{
			// With no subscribers nothing is raised.
			if (SonarEvent != null)
			{
				/* イベントハンドラを提供したいクラスのインスタンスを生成 */
				SonarEventArgs e = new SonarEventArgs();
				/* 初期化も同時におこなうことが可能 */
				e.HostFolderList = hostlist;

				// イベント通知情報の設定
				SonarEvent(this, e);
			}

		} // End of Method

		/// <summary>
		/// Monitorに渡すEvent
		/// </summary>
		public class ProgressEventArgs : EventArgs
		{
			public int ProgressValue;
			public string ProgressText;
			public ProgressEventArgs() { }
		}

		public event ProgressEventHandler ProgressEvent;
		public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
		//イベントハンドラ実行メソッド

		private void Event_ProgressChanged(object sender, ProgressEventArgs e)
		{
			// ProgressBar throws ArgumentOutOfRangeException if the value lies outside
			// Minimum..Maximum.
			this.ProgressBar.Value = e.ProgressValue;
			this.MessageLabel.Text = e.ProgressText;
		}

		/// <summary>
		/// Threadによるログ作成
		/// </summary>
		/// <param name="message"></param>
		private void Test_Log_Creat_Delegate(string message)
		{
			// The file work runs on the UI thread and the caller waits for it. The log path is
			// relative to the current directory. Each line holds the time, " : ", the message and
			// CRLF, written in shift_jis.
			this.Invoke(new MethodInvoker(delegate()
			{
				StreamWriter sw;
				if (!File.Exists("ReplicationTest.log"))
				{
					// ファイルを作る
					FileStream fs = File.Create("ReplicationTest.log");
					fs.Close();
				}

				try
				{
					// ファイルを追加書き込み
					sw = new StreamWriter("ReplicationTest.log", true,Encoding.GetEncoding("shift_jis"));
					// 追加の文字列
					sw.Write(DateTime.Now.ToString());
					sw.Write(" : " + message);

					sw.Write("\r\n");
					// ファイルを閉じる
					sw.Close();
				}
				catch
				{
					// Write failures are dropped. File.Create above is outside this try.
					return;
				}
			}));
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ProgressBar = new System.Windows.Forms.ProgressBar();
			MessageLabel = new System.Windows.Forms.Label();
			timer = new System.Windows.Forms.Timer(components);
			SuspendLayout();
			// 
			// ProgressBar
			// 
			ProgressBar.Location = new System.Drawing.Point(12, 28);
			ProgressBar.Name = "ProgressBar";
			ProgressBar.Size = new System.Drawing.Size(174, 23);
			ProgressBar.TabIndex = 0;
			// 
			// MessageLabel
			// 
			MessageLabel.AutoSize = true;
			MessageLabel.Location = new System.Drawing.Point(13, 13);
			MessageLabel.Name = "MessageLabel";
			MessageLabel.Size = new System.Drawing.Size(50, 12);
			MessageLabel.TabIndex = 1;
			MessageLabel.Text = "Message";
			// 
			// timer
			// 
			timer.Tick += new System.EventHandler(timer_Tick);
			// 
			// DlgProgress_ls_sonar
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			CausesValidation = false;
			ClientSize = new System.Drawing.Size(198, 98);
			ControlBox = false;
			Controls.Add(MessageLabel);
			Controls.Add(ProgressBar);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MaximumSize = new System.Drawing.Size(200, 100);
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(200, 100);
			Name = "DlgProgress_ls_sonar";
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			ResumeLayout(false);
			PerformLayout();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			if (this.Thread_flag == false)
			{
				// The thread gets 10 ms to finish; if it has not returned, it is aborted.
				if (this.Wait_thread.Join(10) == false)
				{
					this.Wait_thread.Abort();
				}
				// Disabled before Close so no further tick runs against the closing form.
				this.timer.Enabled = false;
				this.Close();
			}
		}

	} // End of Class
} // End of Namespace
