/*
 * Downloads one file from FileURL to FilePath while showing a percentage bar and an estimated time
 * left, and leaves the outcome in DownloadProgressResult for the caller. Loading the form starts a
 * background STA thread that runs DownloadStart. DownloadStart begins an asynchronous WebClient
 * download, then polls once per cycle until the completion handler sets isDownloadEnd or the
 * FirmwareCountInterval reports Elapsed. The progress handler refreshes the bar and the estimate
 * in remaining, and resets that interval, so a download ends as TIMEOUT only when no progress
 * arrives. Control changes go to the form's thread through Invoke, and the worker closes and
 * disposes the form when it leaves.
 */
using System;
using System.Net;
using System.Windows.Forms;
using LanguageXML;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;

namespace OnlineUpdateTool
{
    public partial class DownloadProgressForm : Form
    {
        public delegate bool EiDelegate(int nParam);
        /// <summary>
        /// Starts as CANCEL, so a form closed before any outcome is recorded reports CANCEL; the
        /// completion handler or the timeout branch overwrites it.
        /// </summary>
        public DOWNLOADPROGRESS_RESULT DownloadProgressResult = DOWNLOADPROGRESS_RESULT.CANCEL;
        public CLanguage Language;
        public string FileURL;
        public string FilePath;

        /// <summary>
        /// Created by DownloadStart and null until then, which is why the cancel button checks it
        /// before use.
        /// </summary>
        WebClient webClient = null;
        private Stopwatch watch;
        /// <summary>
        /// Set by the completion handler whatever the outcome, and polled by the DownloadStart loop
        /// to stop waiting.
        /// </summary>
        bool isDownloadEnd = false;
        int timeoutSec = 100;
        private FirmwareCountInterval interval;
        /// <summary>
        /// Loop period in milliseconds: the worker sleeps this long per pass and subtracts it from
        /// remaining, so the shown estimate keeps counting down between progress events.
        /// </summary>
        private long cycle = 1000L;
        /// <summary>
        /// Estimated milliseconds left; written by the progress handler on the form's thread, and
        /// read and decremented by the worker loop, with no lock between them.
        /// </summary>
        private long remaining = 0L;
        private Thread thread;

        public DownloadProgressForm()
        {
            this.InitializeComponent();
        }

        private void FinishedForm_Load(object sender, EventArgs e)
        {
            this.SetItemName();
            this.ResetProgressState();

            // A background thread does not keep the process alive if the application exits while a
            // download is still pending.
            this.thread = new Thread(new ThreadStart(this.DownloadStart));
            this.thread.IsBackground = true;
            this.thread.SetApartmentState(ApartmentState.STA);
            this.thread.Start();
        }

        public void SetItemName()
        {
            if (this.Language != null)
            {
                this.Text = "";
                this.mainlabel.Text = Language.GetLangText("DOWNLOADDIALOG_MESSAGE").Replace("\\n", "\n");
                this.sublabel.Text = "";
                this.button.Text = Language.GetLangText("CANCEL");
            }
        }

        public void ResetProgressState()
        {
            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = 100;
            this.progressBar.Value = 0;
            this.progressBar.Style = ProgressBarStyle.Continuous;
        }

        public void DownloadStart()
        {
            // Null input records FAILED, but the try block still runs: new Uri(null), or
            // DownloadFileAsync with a null path, throws, the catch logs it, and the form closes
            // with FAILED kept.
            if (this.FileURL == null || this.FilePath == null)
            {
                this.DownloadProgressResult = DOWNLOADPROGRESS_RESULT.FAILED;
            }
            try
            {
                var uri = new Uri(this.FileURL);
                this.webClient = new WebClient();
                this.webClient.DownloadProgressChanged += this.webClient_DownloadProgressChanged;
                this.webClient.DownloadFileCompleted += this.webClient_DownloadFileCompleted;
                this.interval = new FirmwareCountInterval(timeoutSec);
                this.watch = new Stopwatch();
                this.watch.Start();
                this.isDownloadEnd = false;
                this.webClient.DownloadFileAsync(uri, this.FilePath);
                while (true)
                {
                    // Once the estimate reaches zero or below, the label is left showing its last
                    // text.
                    if (this.remaining > 0L)
                    {
                        this.Invoke(new MethodInvoker(delegate { this.sublabel.Text = this.getTimerText(this.remaining); }));
                    }

                    if (this.isDownloadEnd)
                    {
                        SelreNex.Logger.Notice("Download success.");
                        break;
                    }
                    if (this.interval.Elapsed())
                    {
                        SelreNex.Logger.Notice("Download timeout.");
                        this.DownloadProgressResult = DOWNLOADPROGRESS_RESULT.TIMEOUT;
                        // The stalled download is cancelled, and its completion, which would record
                        // CANCEL over TIMEOUT and touch the closed form, is no longer handled.
                        this.webClient.DownloadFileCompleted -= this.webClient_DownloadFileCompleted;
                        this.webClient.CancelAsync();
                        break;
                    }

                    this.interval.Tick();
                    System.Threading.Thread.Sleep((int)this.cycle);
                    this.remaining -= this.cycle;
                }
            }
            catch (Exception ex)
            {
                SelreNex.Logger.ExceptionError(ex);
            }

            // Reached after success, timeout or a caught exception alike. The form is closed on its own
            // thread, as its controls are changed only there: from another thread, Mono's X11 driver
            // hangs or exits (the modal loop waits forever for the window to unmap).
            this.Invoke(new MethodInvoker(delegate
            {
                this.Close();
                this.Dispose();
            }));
        }

        private void button_Click(object sender, EventArgs e)
        {
            // Cancelling makes WebClient complete with Cancelled set, so the completion handler
            // records CANCEL and sets isDownloadEnd, which ends the worker loop and closes the
            // form.
            if (this.webClient != null)
            {
                this.webClient.CancelAsync();
            }
        }

        private void FinishedForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // NONE is turned into CANCEL; any other recorded result is kept.
            if (this.DownloadProgressResult == DOWNLOADPROGRESS_RESULT.NONE)
            {
                this.DownloadProgressResult = DOWNLOADPROGRESS_RESULT.CANCEL;
            }
        }

        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                // Event data and elapsed time are copied into locals before they are handed to the
                // form's thread through Invoke.
                long watchMillisec = this.watch.ElapsedMilliseconds;
                int percentage = e.ProgressPercentage;
                long totalBytesToReceive = e.TotalBytesToReceive;
                long bytesReceived = e.BytesReceived;

                this.Invoke(new MethodInvoker(delegate
                {
                    // The estimate and the label are recomputed only when the whole percentage
                    // changes, not on every progress event.
                    if (this.progressBar.Value != percentage)
                    {
                        this.remaining = this.getRemainingTime(watchMillisec, percentage);
                        this.progressBar.Value = percentage;
                        this.sublabel.Text = this.getTimerText(this.remaining);
                    }
                }));

                // Any progress restarts the stall count, so the timeout measures time without data
                // rather than total download time.
                this.interval.Reset();
            }
            catch (Exception ex)
            {
                SelreNex.Logger.ExceptionError(ex);
            }
        }

        private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // Cancellation is checked before Error, so a cancelled download records CANCEL
                // even if an error is also reported.
                if (e.Cancelled == true)
                {
                    SelreNex.Logger.Notice("Download Cancel.");
                    this.DownloadProgressResult = DOWNLOADPROGRESS_RESULT.CANCEL;
                }
                else if (e.Error != null)
                {
                    SelreNex.Logger.ExceptionError(e.Error);
                    SelreNex.Logger.Notice("Download Error.");
                    this.DownloadProgressResult = DOWNLOADPROGRESS_RESULT.FAILED;
                }
                else
                {
                    SelreNex.Logger.Notice("Download Finished.");
                    this.DownloadProgressResult = DOWNLOADPROGRESS_RESULT.SUCCESS;
                }

                // Clears the bar and leaves only the time label prefix, since getTimerText(0) adds
                // no time parts.
                this.Invoke(new MethodInvoker(delegate
                {
                    this.progressBar.Value = 0;
                    this.sublabel.Text = this.getTimerText(0L);
                }));
            }
            catch (Exception ex)
            {
                SelreNex.Logger.ExceptionError(ex);
            }
            // Set after the try block so the worker loop ends even when logging or Invoke throws.
            this.isDownloadEnd = true;
        }

        /// <summary>
        /// Assumes a constant rate: total = elapsed × 100 / percent. For example, 20000 ms at 25%
        /// gives 80000 ms total and 60000 ms left. Zero elapsed time or zero percent returns 0,
        /// which also avoids dividing by zero.
        /// </summary>
        private long getRemainingTime(long watchMillisec, int percentage)
        {
            long totalMillisec = 0L;
            long remainingTime = 0L;
            if (watchMillisec > 0L && percentage > 0)
            {
                totalMillisec = watchMillisec * 100 / (long)percentage;
                remainingTime = totalMillisec - watchMillisec;
            }
            return remainingTime;
        }

        /// <summary>
        /// Truncates to whole seconds and appends units from the largest non-zero one down: hours
        /// only when there are any, minutes when hours or minutes are non-zero, seconds whenever
        /// any part is. For example, 3725000 ms gives 1 h 2 min 5 s, 60000 ms gives 1 min 0 s, and
        /// 0 or a negative value gives only the label. Language must not be null here.
        /// </summary>
        private string getTimerText(long Millisec)
        {
            string text = "";
            int sec = 0;
            if (Millisec > 0L)
            {
                sec = (int)(Millisec / 1000L);
            }
            var ts = new TimeSpan(0, 0, sec);

            text += this.Language.GetLangText("DOWNLOADDIALOG_TIMEFORMAT_LABEL");
            if (ts.Hours > 0)
            {
                text += string.Format(this.Language.GetLangText("DOWNLOADDIALOG_TIMEFORMAT_HOUR"), ts.Hours.ToString());
            }
            if (ts.Hours > 0 || ts.Minutes > 0)
            {
                text += string.Format(this.Language.GetLangText("DOWNLOADDIALOG_TIMEFORMAT_MINUTE"), ts.Minutes.ToString());
            }
            if ((ts.Hours > 0 || ts.Minutes > 0 || ts.Seconds > 0))
            {
                text += string.Format(this.Language.GetLangText("DOWNLOADDIALOG_TIMEFORMAT_SECOND"), ts.Seconds.ToString());
            }
            return text;
        }
    }
}
