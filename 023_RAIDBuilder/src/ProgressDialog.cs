using System;
using System.Drawing;
using System.Windows.Forms;

namespace RAIDBuilder
{
	/// <summary>
	/// The small window shown while a RAID job runs: a message, a progress bar (a marquee for jobs of unknown
	/// length) and, with IsStopwatch, the time since it was shown.
	/// </summary>
	public class ProgressDialog : Form
	{
		private Label messageLabel = new Label();
		private ProgressBar progressBar = new ProgressBar();
		private Label stopwatchLabel = new Label();
		private Timer timer = new Timer();
		private DateTime shownAt;

		public ProgressDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 100);
			messageLabel.SetBounds(12, 10, 336, 30);
			progressBar.SetBounds(12, 44, 336, 20);
			stopwatchLabel.SetBounds(12, 72, 336, 20);
			Controls.AddRange(new Control[] { messageLabel, progressBar, stopwatchLabel });
			timer.Interval = 1000;
			timer.Tick += delegate { ShowElapsed(); };
		}

		public string Title { get { return Text; } set { Text = value; } }
		public string Message { get { return messageLabel.Text; } set { messageLabel.Text = value; Refresh(); } }
		public ProgressBarStyle Style { get { return progressBar.Style; } set { progressBar.Style = value; } }
		public bool IsStopwatch { get; set; }
		public int Minimum { get { return progressBar.Minimum; } set { progressBar.Minimum = value; } }
		public int Maximum { get { return progressBar.Maximum; } set { progressBar.Maximum = value; } }
		public int Value { get { return progressBar.Value; } set { progressBar.Value = value; Refresh(); } }

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			shownAt = DateTime.Now;
			if (IsStopwatch)
			{
				ShowElapsed();
				timer.Start();
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			timer.Stop();
			base.OnFormClosed(e);
		}

		private void ShowElapsed()
		{
			stopwatchLabel.Text = (DateTime.Now - shownAt).ToString(@"hh\:mm\:ss");
		}
	}
}
