namespace BralaVio
{
	using System;
	using System.Windows.Forms;
	using LanguageXML;

	/// <summary>
	/// 処理待ちのダイアログ (DlgReplicationTarget の検索スレッド終了待ち)。
	/// 自分では何もせず、呼び出し元が Close で閉じる。
	/// </summary>
	public class DlgWait_task : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Windows.Forms.Label MessageLabel;
		private CLanguage cLanguage;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="m_cLanguage">言語情報クラス</param>
		public DlgWait_task(CLanguage m_cLanguage)
		{
			// 言語クラス
			this.cLanguage = m_cLanguage;

			InitializeComponent();
		}

		/// <summary>
		/// 表示子メッセージ
		/// </summary>
		public string SubMsg
		{
			set
			{
				this.MessageLabel.Text = value;
			}
		}

		private void InitializeComponent()
		{
			ProgressBar = new System.Windows.Forms.ProgressBar();
			MessageLabel = new System.Windows.Forms.Label();
			SuspendLayout();
			// 
			// ProgressBar
			// 
			ProgressBar.Location = new System.Drawing.Point(12, 28);
			ProgressBar.Name = "ProgressBar";
			ProgressBar.Size = new System.Drawing.Size(174, 23);
			ProgressBar.Style = ProgressBarStyle.Marquee;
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
			// DlgWait_task
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(198, 66);
			ControlBox = false;
			Controls.Add(MessageLabel);
			Controls.Add(ProgressBar);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DlgWait_task";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
