/*
 * Shows the replication list as a grid of source and destination folder pairs, lets the user edit,
 * delete and save those pairs, and runs a one-off resynchronization of every pair with rsync while
 * showing each row's state. The constructor loads the language file, adds the two folder columns
 * and starts Rsync_Control on a background thread, which idles until a resync click sets
 * thread_flag. Load then fills the grid, and a 3-second timer keeps the status column in step with
 * the "Replication" Windows service. A resync click stops that service, sets Repli_Now_cnt and
 * Repli_Set_cnt and then raises thread_flag; the worker runs rsync row by row, updates the grid
 * through Invoke, and at the end restarts the service and the timer. Apply runs the list through
 * the DataList checks, writes it together with the password and shows a progress dialog. The flags
 * and counters are public statics read and written by both the UI thread and the worker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Reflection;
using System.ServiceProcess;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using BralaVioGui;
using LanguageXML;

namespace BralaVio
{
    /// <summary>
    /// BralaVioの設定画面クラス
    /// </summary>
    public class DlgMainSetting : Form
    {
        //-------------------------------------------------------------------
        // 定数・定義
        //-------------------------------------------------------------------
        // バックアップフォルダ切替ツールのパス
        private static readonly string PATH_SETBACKUPFOLDER = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/Backup_Replication/SetBackupFolder.exe";

        // リストのカラムインデックス   2017-07-05
        private const int COLIDX_CHK = 0;   // チェックボックス
        private const int COLIDX_STS = 1;   // ステータス
        /// <summary>
        /// The designer creates only columns 0 and 1; the constructor appends columns 2 and 3, so
        /// these two indexes are valid only once the constructor has run.
        /// </summary>
        private const int COLIDX_SRC = 2;   // 送信側
        private const int COLIDX_DST = 3;   // 受信側

        // 共通処理オブジェクト 2017-05-13
        private BralaVioCore m_CoreObj;

        // 各アイテムリスト
        private DataList m_ListObj;

        //-------------------------------------------------------------------
        // メンバ変数
        //-------------------------------------------------------------------
        private ComCreate Rsync_Com = new ComCreate();
        /// <summary>
        /// Opened in the constructor and handed to the core object, DataList and the child dialogs,
        /// so every status string compared in CellPainting comes from this same file.
        /// </summary>
        private LanguageXML.CLanguage cLanguage = new LanguageXML.CLanguage();
        /// <summary>
        /// Filled from the error XML in the constructor, then passed to the rsync command builder
        /// and to Error_Code_Check for each attempt.
        /// </summary>
        private RsyncModule.ErrorString EventStr = new RsyncModule.ErrorString();
        /// <summary>
        /// Started in the constructor, stopped by the Close button or FormClosing, and replaced by
        /// a new thread when a close is cancelled after the worker was already stopped.
        /// </summary>
        private Thread thread_rsync;
        /// <summary>
        /// Created only for the wait between rsync attempts and set back to null afterwards; the
        /// stop branch of the resync click breaks it under a lock to cut that wait short.
        /// </summary>
        private RsyncModule.SleepTimer sleeptimer ;

        //2016_08_23 start
        private List<HostFolderInfo> m_listHostFolder = new List<HostFolderInfo>();   //送信先ターゲット選択で使用（リスト）
        //2016_08_23 end

        //2016_01_13 start for password
        private String Password = "";
        //2016_01_13 end

        //2016-08-07 lscpu cygwinエラー回避
        public StreamReader error;
        //2016-08-07

        //2016-09-19
        public static string error_log;
        //2016-09-19

        // 状態フラグ・カウンタ
        public static int LCD_flag = 0;
        /// <summary>
        /// Number of rows that failed in the current run; when it is still 0 at the end, the worker
        /// restarts the service and the status timer.
        /// </summary>
        public static int Repli_Err_cnt = 0;
        /// <summary>
        /// Index of the row the worker processes next; reset to 0 when a run starts and when a run
        /// is aborted while the command is being built.
        /// </summary>
        public static int Repli_Now_cnt = 0;
        /// <summary>
        /// Number of grid rows that count as entries: RowCount minus the trailing new row, or all
        /// 32 rows when the grid is full and its last row holds data.
        /// </summary>
        public static int Repli_Set_cnt = 0;
        /// <summary>
        /// Set to true before each rsync attempt and to false only when the process is killed
        /// because the run was stopped.
        /// </summary>
        public static bool rsync_end = true;
        /// <summary>
        /// The worker loop keeps running while this is true; clearing it ends Rsync_Control.
        /// </summary>
        public static bool thread_end = true;
        /// <summary>
        /// True while a resync run is active; the worker idles while it is false and kills a
        /// running rsync as soon as it sees it cleared.
        /// </summary>
        public static bool thread_flag = false;
        /// <summary>
        /// Checked only by the closing and tab-switch handlers here; when true they refuse the
        /// request.
        /// </summary>
        public static bool ls_sonar_flag = false;
        /// <summary>
        /// Cleared by the Close button so that FormClosing skips its busy check and its second
        /// worker stop.
        /// </summary>
        public static bool apli_flag = true;
        /// <summary>
        /// Set once Load has filled the grid; the close and tab-switch warnings apply only after
        /// that.
        /// </summary>
        public static bool replication_flag = false;
        public static string Password_String = null;

        //-------------------------------------------------------------------
        // コントロール
        //-------------------------------------------------------------------
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_BtnOk;
        private System.Windows.Forms.ProgressBar m_ProgBarReplication;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        /// <summary>
        /// Drives timer1_Tick every 3000 ms; it is switched off whenever the list is edited or a
        /// run is active so polling does not overwrite those row states.
        /// </summary>
        private System.Windows.Forms.Timer timerReadFile;
        private System.Windows.Forms.DataGridView m_GridReplicationList;
        private System.Windows.Forms.ToolStripLabel m_TLblReplicationListTitle;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripButton m_TBtnDeleteReplicationRecord;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripButton m_TBtnResync;
        private System.Windows.Forms.ToolStripButton m_TBtnApply;
        private System.Windows.Forms.ToolStrip m_TStripReplication;
        private System.Windows.Forms.Button m_BtnSetBackupFolder;
        private System.Windows.Forms.DataGridViewCheckBoxColumn m_ClmCheckInRepList;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_ClmStatusInRepList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton PasswordButton;

        /// <summary>
        /// BralaVio設定画面コンストラクタ
        /// </summary>
        /// <param name="CoreObj">BralaVio共通処理オブジェクト</param>
        internal DlgMainSetting(BralaVioCore CoreObj)
        {
            // The core object receives this dialog's language object once the file has loaded,
            // further down.
            m_CoreObj = CoreObj;        //2017-05-13

            // Builds the grid with only the checkbox and status columns; the folder columns are
            // added below.
            InitializeComponent();

            // コントロールの一時表示を抑制して設定画面を復元
            this.SuspendLayout();

            // 言語ファイルのロード
            int iRet = cLanguage.Open("ReplicationSetting.xml");
            // エラー
            if (iRet != 0)
            {
                // Open returns 0 on success; a negative value is shown as a missing file and a
                // positive value is put into the message as a line number.
                if (iRet < 0)
                {
                    // 言語ファイル未検出
                    MessageBox.Show("Don't found Masseage xml.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // 言語ファイルエラー
                    MessageBox.Show("Error xml code " + iRet.ToString() + " line.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Ends the whole process, so no part of the dialog is built when the language file
                // cannot be used.
                System.Environment.Exit(-1);
            }

            //2017-05-13
            this.m_CoreObj.m_cLanguage = this.cLanguage;

            /* GUI要素へ設定項目を反映 */
            m_GridReplicationList.Columns[1].HeaderText = cLanguage.GetLangText("Column_ReplicationStatus");		// コラム2: ステータス

            // 行ヘッダーの幅調整(ソート番号表示)
            m_GridReplicationList.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            // Row headers are fixed at 30 px because CellPainting draws the row number in them.
            m_GridReplicationList.RowHeadersWidth = 30;

            // コラム3,4の設定
            m_ClmStatusInRepList.MinimumWidth = 60;

            // Column 2 (source) uses the custom folder-editing column; column 3 (destination) is a
            // button column whose click opens the target dialog in CellContentClick.
            BralaVioGui.CustomCtrl.FolderEditingColumn SenderColumn = new BralaVioGui.CustomCtrl.FolderEditingColumn();
            SenderColumn.HeaderText = "";
            SenderColumn.MinimumWidth = 100;
            m_GridReplicationList.Columns.Add(SenderColumn);
            DataGridViewButtonColumn ListCombo = new DataGridViewButtonColumn();
            ListCombo.HeaderText = "";
            ListCombo.MinimumWidth = 100;
            m_GridReplicationList.Columns.Add(ListCombo);

            // 各カラムのソート設定
            this.m_GridReplicationList.Columns[0].SortMode = DataGridViewColumnSortMode.Automatic;
            // Sorting is set to Automatic on all four columns, which replaces the NotSortable mode
            // the designer gave the status column.
            this.m_GridReplicationList.Columns[1].SortMode = DataGridViewColumnSortMode.Automatic;
            this.m_GridReplicationList.Columns[2].SortMode = DataGridViewColumnSortMode.Automatic;
            this.m_GridReplicationList.Columns[3].SortMode = DataGridViewColumnSortMode.Automatic;

            // ツールバー表示
            m_TStripReplication.Visible = true;

            /* 各コントロールの文言設定 */
            // タイトル
            this.Text = cLanguage.GetLangText("Title");
            // タスクの編集ツールバー
            m_TLblReplicationListTitle.Text = cLanguage.GetLangText("Label_ReplicationList");
            m_TBtnApply.Text = cLanguage.GetLangText("Bottun_SaveReplicationList");
            m_TBtnResync.Text = cLanguage.GetLangText("Bottun_ReSynchroReplicationList");
            m_TBtnDeleteReplicationRecord.Text = cLanguage.GetLangText("Bottun_DeleteReplicationList");
            m_GridReplicationList.Columns[1].HeaderText = cLanguage.GetLangText("Column_ReplicationStatus");
            m_GridReplicationList.Columns[2].HeaderText = cLanguage.GetLangText("Column_ReplicationSender");
            m_GridReplicationList.Columns[3].HeaderText = cLanguage.GetLangText("Column_ReplicationRecive");
            // ダイアログボタン（OK,キャンセル）
            m_BtnOk.Text = cLanguage.GetLangText("Bottun_Close");           // Close
            m_BtnSetBackupFolder.Text = cLanguage.GetLangText("Bottun_SetBackupFolder");
            PasswordButton.Text = cLanguage.GetLangText("Title_SearchPass");

            // コントロールの復元
            this.ResumeLayout(false);

            //2017-03
            this.thread_rsync = new Thread(this.Rsync_Control);
            // thread_end must be true before Start or the worker loop would exit at once;
            // thread_flag is still false, so the new thread only wakes every 500 ms.
            thread_end = true;
            thread_rsync.Start();
            //2017-03

            //2017-05-13
            this.m_ListObj = new DataList(this.cLanguage);

            // ファイル確認、作成
            m_ListObj.FileCheck();

            // バックアップリストを読み込む
            m_ListObj.Backup_List_Read(false);

            // エラーに関する処理
            //2016-08-09
            String ErrorXmlfilePath = DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication/err/BralaVio.xml";
            // A missing error XML and an unreadable one each show their own message; in both cases
            // the dialog keeps loading.
            if (!File.Exists(ErrorXmlfilePath))
            {
                EventStr.XML_Open_Error(ErrorXmlfilePath);

                MessageBox.Show(this, cLanguage.GetLangText("Msg_Error_40"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                //ファイル読み込みエラー
            }

            else
            {
                if (!EventStr.XML_Reader(ErrorXmlfilePath))
                {
                    MessageBox.Show(this, cLanguage.GetLangText("Msg_Error_41"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    //ファイル読み込みエラー
                }
            }

            // The 3-second timer stays off here; Load switches it on after the first status pass.
            timerReadFile.Interval = 3000;
            timerReadFile.Enabled = false;
            //2017-05-13

            //2016_01_13 start for password
            Password = DataList.password_read();
        }


        //2017-03
        private void Rsync_Control()
        {
            //2017-03 変数宣言
            string this_Rsync_Command = null;
            string this_Source = null;
            string this_Destination = null;
            bool this_errflag;
            bool this_errflag2;
            int i;
            int j;

            // Each pass does one of three things: idles, finishes the run once every counted row
            // is done, or processes the row at Repli_Now_cnt.
            while (thread_end == true)
            {
                // Sleeping 500 ms between checks keeps the idle thread cheap while still reacting
                // within half a second to a resync click.
                if(thread_flag == false)
                {
                    System.Threading.Thread.Sleep(500);
                    continue;
                }

                //2017-03 自動同期中
                if (Repli_Now_cnt >= Repli_Set_cnt)
                {
                    //Control______________________
                    //終了処理
                    this.Invoke(new MethodInvoker(delegate {
                        // Reached when Repli_Now_cnt has passed the last counted row; with
                        // Repli_Set_cnt 0 this happens on the first pass. The block runs on the UI
                        // thread through Invoke and ends by clearing thread_flag, so the next pass
                        // idles.
                        try {
                            // Only a run without a single failed row restarts the service and the
                            // status timer; after a failure the rows keep their Error states.
                            if (Repli_Err_cnt == 0)
                            {
                                //2017-02-08  _タイムアウトエラー回避
                                ServiceController sc_1 = new ServiceController("Replication");
                                try
                                {
                                    // When Start throws, every counted row is marked Stop and an
                                    // error is shown, and the wait below still runs.
                                    sc_1.Start();
                                }
                                catch
                                {
                                    this.Invoke(new MethodInvoker(delegate {
                                        for (int row_1 = 0; row_1 < Repli_Set_cnt; row_1++)
                                        {
                                            m_GridReplicationList.Rows[row_1].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationStop");
                                        }
                                        MessageBox.Show(this, cLanguage.GetLangText("Msg_Error_05"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }));

                                }

                                //2017-01-14 E
                                i = 0;
                                // Refreshes the service state up to ten times with a 500 ms sleep
                                // after each check that does not break, so the UI thread waits at
                                // most about five seconds and then continues whatever the state.
                                while (sc_1.Status != ServiceControllerStatus.Running)
                                {
                                    sc_1.Refresh();     //2015-07-28 resume操作
                                    i++;
                                    if (i > 10)
                                    {
                                        break;
                                    }
                                    Thread.Sleep(500);
                                }

                                // Status polling resumes only after the service restart was
                                // attempted.
                                timerReadFile.Enabled = true;
                            }
                            //for GUI element from thread_flag
                            m_ProgBarReplication.Style = ProgressBarStyle.Blocks;
                            PasswordButton.Enabled = true;
                            m_TBtnResync.Text = cLanguage.GetLangText("Bottun_ReSynchroReplicationList");
                            m_GridReplicationList.Enabled = true;
                            m_TBtnApply.Enabled = true;
                            m_BtnOk.Enabled = true;
                            m_TBtnDeleteReplicationRecord.Enabled = true;
                            // Clearing the flag here, inside the Invoke, returns the worker to
                            // idling on its next pass.
                            thread_flag = false;
                        }
                        //終了処理エラー処理
                        catch (Exception e)
                        {
                            MessageBox.Show(cLanguage.GetLangText("Msg_Error_37") + "\r\n" + e.Message, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    ));
                    // Skips the row processing below; Repli_Now_cnt is left as it is until the
                    // next run resets it.
                    continue;
                }

                //2017-03 自動同期中_Control
                this.Invoke(new MethodInvoker(delegate {
                    //Setting rsync parameter._____________
                    //1.監視フォルダ（送信元フォルダ）
                    //2.送信先フォルダ（ホスト&共有フォルダ）
                    m_GridReplicationList.CurrentCell = m_GridReplicationList[COLIDX_STS, Repli_Now_cnt];
                }));

                // Source and destination come from columns 2 and 3 of the row selected just above.
                this_Source = (string)m_GridReplicationList.Rows[Repli_Now_cnt].Cells[COLIDX_SRC].Value;        //src
                this_Destination = (string)m_GridReplicationList.Rows[Repli_Now_cnt].Cells[COLIDX_DST].Value;     //dst

                //Resynchronize process_________________
                this_Rsync_Command = Rsync_Com.Rsync_command(this_Source, this_Destination, Repli_Now_cnt, EventStr);

                this_errflag = false;
                // Rsync_command returns either the rsync argument string or one of four fixed
                // marker strings; any marker means the row cannot be synchronized.
                this_errflag |= ("Error_ls_sonar" == this_Rsync_Command);       //lsch -U error
                this_errflag |= ("Not_Find_HostIP" == this_Rsync_Command);      //not found the ipaddress connect backup drive
                this_errflag |= ("Not_Find_File" == this_Rsync_Command);
                this_errflag |= ("Not_Find_PutternFile" == this_Rsync_Command);
                if (this_errflag)
                {
                    //rsync command is Missing_____________
                    //-----------------------------------------
                    //rsync command is error, rsync process has aborted.___
                    if (Rsync_Com.thread_flag)
                    {
                        // Rsync_Com.thread_flag is still set while the run is active: the row is
                        // marked Error, counted and skipped, and the run continues with the next
                        // row.
                        this.Invoke(new MethodInvoker(delegate {
                            m_GridReplicationList.Rows[Repli_Now_cnt].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationError");
                        }));
                        Repli_Now_cnt++;

                        LCD_flag++;
                        Repli_Err_cnt++;

                        //2017-02  エラー音
                        if (LCD_flag == 1)
                        {
                            // LCD_flag counts errors in the run, so the display is triggered only
                            // when it is exactly 1, that is on the first failure.
                            RsyncModule.LCD_Display.LCD_Error_display();
                        }
                    }
                    else
                    {
                        // The run was stopped: this and every later counted row are marked Abort.
                        this.Invoke(new MethodInvoker(delegate {
                            for (int Next_cnt = Repli_Now_cnt; Next_cnt < Repli_Set_cnt; Next_cnt++)
                            {
                                m_GridReplicationList.Rows[Next_cnt].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationAbort");
                            }
                        }));

                        // With thread_flag already cleared by the stop click, the next pass idles,
                        // and a new run resets this counter again.
                        Repli_Now_cnt = 0;
                    }
                    continue;
                }
                //-----------------------------------------
                this.Invoke(new MethodInvoker(delegate {
                    // The row shows Running from here until its last rsync attempt ends.
                    m_GridReplicationList.Rows[Repli_Now_cnt].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationRunning");      // 実行中
                }));

                //2017-02
                this_errflag2 = true;
                // The loop makes MaxRetry + 1 attempts; with MaxRetry 2, j runs 0, 1, 2.
                // this_errflag2 starts true, and its value after the last attempt decides between
                // Complete and Error.
                for (i = RsyncModule.RsyncSetting.MaxRetry + 1, j = 0; j < i; j++)
                {
                    //2017-02
                    try
                    {
                        // rsync_end stays true unless this attempt is killed because the run was
                        // stopped.
                        rsync_end = true;

                        //2017-02
                        Process process = new Process();
                        // rsync.exe is started under the system drive with no window; stdin is
                        // redirected for the password and stderr for errors, stdout is not
                        // captured.
                        process.StartInfo.FileName = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/bin/rsync.exe";
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardInput = true;
                        process.StartInfo.RedirectStandardOutput = false;
                        process.StartInfo.RedirectStandardError = true;
                        //2017-08_07 lscpu cygwinエラー回避　start
                        // 標準エラーの文字コードを設定
                        process.StartInfo.StandardErrorEncoding = System.Text.Encoding.UTF8;
                        //2017-08_07 lscpu cygwinエラー回避　end

                        //2017-02
                        process.StartInfo.Arguments = this_Rsync_Command;

                        // Arguments are the string built by Rsync_command for this row.
                        process.Start();

                        //2017-02
                        process.StandardInput.WriteLine(DataList.password_read());
                        // The password read from the stored file is written as one line, then
                        // stdin is closed so nothing more is sent.
                        process.StandardInput.Close();

                        //2017-02
                        error = process.StandardError;
                        // stderr is read on its own thread into the static error_log through the
                        // error field, so the process is not held up by a full pipe while this
                        // loop polls HasExited.
                        Thread ErrorThread = new Thread(Error_Stream_Read);
                        ErrorThread.Start();

                        //rsync running now
                        while (!process.HasExited)
                        {
                            Thread.Sleep(500);
                            // A stop click clears thread_flag; the process is then killed within
                            // about 500 ms, and the loop ends once HasExited reports true.
                            if (thread_flag == false)
                            {
                                rsync_end = false;
                                process.Kill();
                            }
                            process.Refresh();
                        }

                        //2017-02
                        if (!ErrorThread.Join(200))
                        {
                            // The reader thread gets 200 ms after the process exits to finish
                            // filling error_log.
                            ErrorThread.Abort();
                        }

                        // Empty stderr ends the retries as a success; non-empty stderr goes to
                        // Error_Code_Check.
                        if (0 < error_log.Length)
                        { 
                            //2017-02
                            this_errflag2 = Rsync_Com.Error_Code_Check(error_log, this_Source, this_Destination, EventStr);     //エラーコードチェック
                            if (this_errflag2)
                            {
                                // When Error_Code_Check returns true, the next attempt starts at
                                // once without the retry wait.
                                continue;
                            }

                            //リトライ______________
                            sleeptimer = null;
                            sleeptimer = new RsyncModule.SleepTimer();
                            // RetryInterval is in seconds; 10 becomes 10000 ms for the timer.
                            int waittime = RsyncModule.RsyncSetting.RetryInterval * 1000;
                            sleeptimer.SetTimer(waittime);
                            // The wait runs only while the run is still active; a stop click can
                            // break it through timerBreak.
                            if (thread_flag == true)
                            {
                                sleeptimer.StartTimer();
                            }
                            sleeptimer.ClearTimer();
                            sleeptimer = null;
                        }
                        else
                        {
                            // No stderr output, including output that was only the password
                            // prompt, counts as success.
                            this_errflag2 = true;
                            break;
                        }
                    }
                    catch
                    {
                        // Any exception in an attempt marks it as failed, and the loop moves on to
                        // the next attempt.
                        this_errflag2 = false;
                    }
                }

                //rsync command is error, rsync process has aborted.___
                if (!this_errflag2)
                {
                    // A row whose last attempt failed is marked Error and counted in both LCD_flag
                    // and Repli_Err_cnt.
                    this.Invoke(new MethodInvoker(delegate {
                        m_GridReplicationList.Rows[Repli_Now_cnt].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationError");
                    }));
                    //-----------------------------------------
                    LCD_flag++;
                    Repli_Err_cnt++;

                }
                else
                {
                    this.Invoke(new MethodInvoker(delegate {
                        // this_errflag2 still true after the attempts marks the row Complete.
                        m_GridReplicationList.Rows[Repli_Now_cnt].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationComplete");
                    }));
                }

                //-------------------------------------------------------
                if (thread_flag == false)
                {
                    //-------------------------------------------------------
                    this.Invoke(new MethodInvoker(delegate {
                        // On a stop, the current row is marked Abort as well, replacing the state
                        // just set, along with all later counted rows.
                        for (int Next_cnt = Repli_Now_cnt; Next_cnt < Repli_Set_cnt; Next_cnt++)
                        {
                            m_GridReplicationList.Rows[Next_cnt].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationAbort");
                        }
                    }));
                }
                //エラーする
                else
                {
                    // The error display is triggered when the error count of this run is exactly
                    // 1.
                    if (LCD_flag == 1)
                    {
                        RsyncModule.LCD_Display.LCD_Error_display();
                    }
                }

                // 次のタスクへ
                Repli_Now_cnt++;
            }    
        }


        //2016-08-07 lscpu cygwinエラー回避
        /// <summary>
        /// エラー出力スレッド(cygwin内エラー出力読込み方法)
        /// </summary>
        private void Error_Stream_Read()
        {
            try
            {
                // Blocks until rsync closes its stderr, which happens when the process ends or is
                // killed.
                error_log = error.ReadToEnd();
                // Output that is only the "Password:" prompt is cleared, so that attempt counts as
                // error-free.
                if (error_log.Trim() == "Password:")
                {
                    error_log = "";
                }
                // LF line ends become CRLF before the text reaches Error_Code_Check.
                error_log = error_log.Replace("\n", "\r\n");
            }
            catch (System.Exception ex)
            {
                //2017-02-08 ExceptionError_ID変更 start_ID=10099 「Thread_Error_Close_ID=10099」
                RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, ex, 10099);
                //2017-02-08 ExceptionError_ID変更 end
            }
        }

        //2016-09-19
        /// <summary>
        /// サービス状態を監視
        /// </summary>
        private void m_Replication_StatusChange()
        {
            // 特定のサービスに関する情報を保持し、ローカル サービス マネージャに接続します。
            ServiceController service_obj = new ServiceController("Replication");

            // Runs from Load and from every timer tick. A running service with no reported error
            // leaves the status column unchanged; errors or a stopped service overwrite it.
            try
            {
                //2016-09-19
                bool flag = false;
                // Filled by Replication_Status_Read with the row indexes it reports; for a system
                // error, -1 in the first slot means every row.
                List<int> index_list = null;

                // サービスが起動している場合
                if (service_obj.Status == ServiceControllerStatus.Running)
                {
                    //2017-05-13 解析エラーチェック追加 start
                    // リアルタイム同期サービスエラーチェック
                    if (!m_ListObj.Replication_Status_Read(ref flag, ref index_list, DataList.ReplicationStatus.SystemError))
                    {
                        // On a read failure the timer is switched off so this message does not
                        // come back every 3 seconds.
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_39"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        timerReadFile.Enabled = false;     //2016-05-27
                        return;
                    }

                    // リアルタイム同期システムエラーの場合
                    if (flag)
                    {
                        // 全タスクエラーランプ表示
                        if (index_list[0] == -1)
                        {
                            // A system error reported with -1 marks every counted row SyncError;
                            // any other system error returns without changing rows.
                            for (int i = 0; i < Repli_Set_cnt; i++)
                            {
                                m_GridReplicationList.Rows[i].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationSyncError");
                            }
                        }
                        return;
                    }
                    //2017-05-13 解析エラーチェック追加_end

                    //2017-05-13 タスクエラーチェック追加_start
                    // リアルタイム同期タスクエラーチェック
                    if (!m_ListObj.Replication_Status_Read(ref flag, ref index_list, DataList.ReplicationStatus.TaskError))
                    {
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_39"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        timerReadFile.Enabled = false;     //2016-05-27
                        return;
                    }

                    // リアルタイム同期タスクエラーの場合
                    if (flag)
                    {
                        // Only counted rows whose index appears in index_list are marked; other
                        // rows keep their state.
                        for (int i = 0; i < Repli_Set_cnt; i++)
                        {
                            // 該当するタスクエラーランプ表示
                            if (index_list.Contains(i))
                            {
                                m_GridReplicationList.Rows[i].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationSyncError");
                            }
                        }

                        return;
                    }
                    //2017-05-13 タスクエラーチェック追加_end
                }
                // サービスが停止している場合
                else
                {
                    //2016-09-19
                    for (int i = 0; i < Repli_Set_cnt; i++)
                    {
                        // Any state other than Running, such as stopped or pending, marks every
                        // counted row Stop.
                        m_GridReplicationList.Rows[i].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationStop");
                    }
                    //2016-09-19
                }
            }
            catch (Exception e)
            {
                // Covers failures of the service query or the status read; the timer is stopped so
                // the error is shown once.
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_37") + "\r\n" + e.Message, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                timerReadFile.Enabled = false;     //2016-05-27
            }
        }

        /// <summary>
        /// リアルタイム同期リストを表示
        /// </summary>
        /// <param name="Host_Folder">フォルダ一覧</param>
        private void m_Replication_Load(List<HostFolderInfo> Host_Folder)
        {
            // Reads the saved pairs into a fresh list on each call and rebuilds the grid from it.
            List<BackupFolderPare> replication_list = new List<BackupFolderPare>();
            DataList data_obj = new DataList(cLanguage);

            //txtリストを読み込む
            data_obj.Replication_List_Read(ref replication_list);

            // Existing rows are cleared so that reloading does not append the list a second time.
            if (m_GridReplicationList.Rows.Count > 0)
            {
                m_GridReplicationList.Rows.Clear();
            }

            if (replication_list != null)
            {
                String notFoundHostName = null;
                String[] strlist = new String[3];
                foreach (BackupFolderPare item in replication_list)
                {
                    //2017-08-24_checkbox修正 start
                    strlist[0] = "";
                    strlist[1] = item.m_StrMyFolderPath;
                    strlist[2] = item.m_StrSendHostName;
                    // Each pair becomes a row with the checkbox cleared, an empty status, the
                    // source path and the destination host name; Load fills the status afterwards.
                    m_GridReplicationList.Rows.Add(new object[] { false, strlist[0], strlist[1], strlist[2] });
                    //2017-08-24_checkbox修正 end

                    //2016_08_24 start 
                   if (strlist[2] == null)
                    {
                        // Pairs without a destination host name are collected into one error
                        // message shown after the loop.
                        notFoundHostName = notFoundHostName + item.m_StrSendHostName + "\r\n";                  //2016_08_24
                    }
                    //2016_08_24 end
                    
                }

                // 今回設定されたリスト数によってAllowUserToAddRowsを使い分ける
                if (m_GridReplicationList.Rows.Count > 32)
                {
                    // リスト上限を超えた場合は追加させない
                    m_GridReplicationList.AllowUserToAddRows = false;
                }
                else
                {
                    // リスト上限以下の場合は追加可能にする
                    m_GridReplicationList.AllowUserToAddRows = true;
                }

                //2016_08_24 start
                if (notFoundHostName != null)
                {
                    // One message lists every entry collected above.
                    MessageBox.Show(cLanguage.GetLangText("Msg_Error_01") + "\r\n" + notFoundHostName, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);         //2016_08_24
                }
                //2016_08_24 end
            }
        }

        /// <summary>
        /// 再同期ボタンの操作
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_TBtnResync_Click(object sender, EventArgs e)
        {
            // The same button starts a run when thread_flag is false and stops it when true; its
            // text changes to match.
            try
            {
                if (thread_flag == false)
                {

                    //2017-03　自動同期開始
                    DialogResult Resync_result1 = MessageBox.Show(cLanguage.GetLangText("Msg_Question_02"), cLanguage.GetLangText("Msg_Title_Question"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    // Nothing changes unless the user confirms with OK.
                    if (Resync_result1 == DialogResult.OK)
                    {
                        //start rsync
                        RsyncModule.RsyncSetting.RsyncSetting_Initialize(EventStr);

                        //2016-09-19 サービスチェック
                        ServiceController sc3 = new ServiceController("Replication");
                        // サービスが起動している
                        if (sc3.Status != ServiceControllerStatus.Stopped)
                        {
                            // The service must be stopped before rsync runs; if Stop throws, the
                            // run is not started.
                            try
                            {
                                sc3.Stop();     //2016-01-29 lscpu delete
                            }
                            catch
                            {
                                MessageBox.Show(cLanguage.GetLangText("Msg_Error_04"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                //2017-03 自動同期開始キャンセル
                                return;
                            }
                        }

                        // Polls every 500 ms until the service reports Stopped; if it is found
                        // Running again, waits 3 s and sends Stop once more. This loop has no
                        // count limit and runs on the UI thread.
                        while (sc3.Status != ServiceControllerStatus.Stopped)
                        {
                            sc3.Refresh();

                            if (sc3.Status == ServiceControllerStatus.Running)
                            {
                                System.Threading.Thread.Sleep(3000);            //for interval
                                try
                                {
                                    sc3.Stop();     //2016-01-29 lscpu delete
                                }
                                catch
                                {
                                    MessageBox.Show(cLanguage.GetLangText("Msg_Error_04"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }

                            Thread.Sleep(500);
                        }

                        // A marquee bar shows activity, since the run has no known length.
                        m_ProgBarReplication.Style = ProgressBarStyle.Marquee;

                        //2016_01_13 passwordボタンの回避
                        PasswordButton.Enabled = false;

                        // The button now stops the run on its next click.
                        m_TBtnResync.Text = cLanguage.GetLangText("Bottun_ReSynchroReplicationStop");

                        //変数を初期化する
                        Repli_Now_cnt = 0;
                        // The trailing new row is left out: 5 entries plus the new row give
                        // RowCount 6 and Repli_Set_cnt 5. With 32 rows whose row 31 is complete,
                        // all 32 are counted.
                        Repli_Set_cnt = m_GridReplicationList.RowCount - 1;

                        if (m_GridReplicationList.RowCount == 32 &&
                            VerifyCellData(Repli_Set_cnt))
                        {
                            Repli_Set_cnt = m_GridReplicationList.RowCount;
                        }

                        //ステータス表示は再同期中
                        for (int i = 0; i < Repli_Set_cnt; i++)
                        {
                            // Every counted row shows ReSync until the worker reaches it.
                            m_GridReplicationList.Rows[i].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationReSync");
                        }

                        //frag_processs
                        Rsync_Com.thread_flag = true;
                        // The counters are set above before these flags are raised, because the
                        // worker begins reading them as soon as it sees thread_flag true.
                        thread_flag = true;

                        // The timer is stopped so status polling does not overwrite the per-row
                        // progress.
                        timerReadFile.Enabled = false;      //2016-05-27

                        //okバタンをキャンセルして始める
                        m_BtnOk.Enabled = false;

                        //cell part
                        m_GridReplicationList.Enabled = false;
                        //作業ボタン
                        m_TBtnApply.Enabled = false;
                        // Editing, saving, deleting and closing are locked for the run; only the
                        // resync button stays usable, to stop it.
                        m_TBtnDeleteReplicationRecord.Enabled = false;
                        //再同期ボタン解除
                        m_TBtnResync.Enabled = true;

                        // Error counters start at 0 so the first failure in this run triggers the
                        // error display again.
                        LCD_flag = 0;
                        Repli_Err_cnt = 0;

                        //2017-02　エラー音消音
                        RsyncModule.LCD_Display.LCD_Error_clear();
                    }

                    //thread_flag=trueの場合

                }
                else if (thread_flag)
                {
                    //2017-02 自動同期中止

                    //開始キャンセル
                    DialogResult Resync_result2 = MessageBox.Show(cLanguage.GetLangText("Msg_Question_03"), cLanguage.GetLangText("Msg_Title_Question"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    // Only an OK answer stops the run.
                    if (Resync_result2 == DialogResult.OK)
                    {
                        //sleep timer disable
                        try
                        {
                            if (sleeptimer != null)
                            {
                                // Breaks a retry wait that is in progress so the worker can see
                                // the cleared flag sooner.
                                lock (sleeptimer)
                                {
                                    sleeptimer.timerBreak();
                                }
                            }
                        }
                        catch (Exception ex)    //2016-09-29 rsyncエラー取りこぼし防止
                        {
                            // A failure here is written to the event log under ID 5004 instead of
                            // being shown to the user.
                            string message = ex.Message;
                            //2017-02-08 EventID変更 start_ID=5004「Rsync_timer_delete_ID=5004」
                            RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[4] + "\r\n" + message, 5004);
                            //2017-02-08 EventID変更 end
                        }


                        //for GUI element from thread_flag
                        m_ProgBarReplication.Style = ProgressBarStyle.Blocks;
                        PasswordButton.Enabled = true;

                        //2017-03
                        Rsync_Com.thread_flag = false;
                        // Clearing both flags makes the worker kill the running rsync within its
                        // 500 ms poll and mark the remaining rows Abort.
                        thread_flag = false;

                        // The UI thread pauses 1 s before the controls are unlocked.
                        System.Threading.Thread.Sleep(1000);        //2015-08-24 自動同期きどう修正


                        //cell part
                        m_GridReplicationList.Enabled = true;
                        //作業ボタン
                        m_TBtnApply.Enabled = true;
                        m_BtnOk.Enabled = true;
                        m_TBtnDeleteReplicationRecord.Enabled = true;

                        //2017-03
                        m_TBtnResync.Text = cLanguage.GetLangText("Bottun_ReSynchroReplicationList");
                    }

                }

            }
            catch(Exception ee)
            {
                // Any exception in either branch is shown with its message; controls already
                // changed stay as they are.
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_37") + "\r\n" + ee.Message, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Empty handler wired to the form's Shown event.
        /// </summary>
        private void DlgMainSetting_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 選択削除ボタンの操作
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_TBtnDeleteReplicationRecord_Click(object sender, EventArgs e)
        {
            //チェックマークの付けたのフォルダを削除
            m_GridReplicationList.CommitEdit(DataGridViewDataErrorContexts.Commit);

            //チェックマークが付けたかどうか
            bool check_flag = false;

            // Walks from the bottom up so that RemoveAt does not shift rows not yet visited.
            for (int i = m_GridReplicationList.Rows.Count - 1; i >= 0; i--)
            {

                // A row is removed when its checkbox is ticked and it is not the new row; the
                // CommitEdit above makes a box ticked just now count.
                if ((m_GridReplicationList.Rows[i].Cells[0].FormattedValue != null) && ((bool)m_GridReplicationList.Rows[i].Cells[0].FormattedValue == true)
                && (m_GridReplicationList.Rows[i].IsNewRow == false))
                {
                    m_GridReplicationList.Rows.RemoveAt(i);
                    check_flag = true;
                }
            }

            // With nothing ticked, the warning is shown and the buttons and timer are left as they
            // were.
            if (check_flag == false)
            {
                //チェックなしマークが付いていないエラー
                MessageBox.Show(cLanguage.GetLangText("Msg_Warning_01"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            //実行ボタン
            m_TBtnApply.Enabled = VerifyCellData();
            // After a deletion the list differs from the saved one, so resync stays off and
            // polling stops until Apply saves it.
            m_TBtnResync.Enabled = false;
            timerReadFile.Enabled = false;      //2016-05-27

            // 今回設定されたリスト数によってAllowUserToAddRowsを使い分ける
            if (m_GridReplicationList.Rows.Count < 31)
            {
                // 追加可能にする
                m_GridReplicationList.AllowUserToAddRows = true;
            }
            //最後のリストの扱い
            else if (m_GridReplicationList.Rows.Count == 31)
            {

                //最終行が空の場合
                if (!Delete_VerifyCellData(30))
                {
                    // Index 30 is the last row when 31 rows remain.
                    DataGridViewRow repRow = m_GridReplicationList.Rows[30];

                    // An empty last row that is not the new row is removed, and adding rows is
                    // allowed again.
                    if (!repRow.IsNewRow)
                    {
                        //空行は削除する
                        m_GridReplicationList.Rows.Remove(repRow);
                        m_GridReplicationList.AllowUserToAddRows = true;
                    }
                }
                //最終行に入力がある場合
                else
                {
                    // A last row holding data gets a blank row added after it.
                    m_GridReplicationList.Rows.Add();
                }
            }

        }

        /// <summary>
        /// ＤａｔａＧｒｉｄＶｉｅｗＣｅｌｌの値が変更された
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Wired to both CellValueChanged and CellEndEdit, so it runs after every edit of a
            // cell value.
            int row = e.RowIndex;
            // Header-row events carry -1 and are ignored.
            if (row < 0)
            {
                return;
            }

            //新たにレプリケーションを登録した際は、何かを入力するまで登録できないようにする
            m_TBtnApply.Enabled = VerifyCellData();

            // Apply stays disabled while a run is active, even when every row is complete.
            if (thread_flag)
            {
                m_TBtnApply.Enabled = false;
            }

            // Adding rows is allowed again below 32 rows; RowValidating enforces the upper limit.
            if (m_GridReplicationList.Rows.Count < 32)
            {
                m_GridReplicationList.AllowUserToAddRows = true;
            }
        }

        /// <summary>
        /// ＤａｔａＧｒｉｄＶｉｅｗＣｅｌｌのバリデート
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Fires as the user leaves a cell; nothing is checked when there is no formatted
            // value.
            if (e.FormattedValue == null)
            {
                return;
            }

            // Changes are ignored while a run is active, because the grid is locked then.
            if (!thread_flag)
            {
                DataGridView dgv = (DataGridView)sender;

                // 編集対象がチェックボックスならば、無視
                if (dgv.CurrentCell.ColumnIndex < 2)
                {
                    // Columns 0 and 1 (checkbox and status) are not folder values, so editing them
                    // does not mark the row edited.
                    return;
                }

                // The stored value is compared with the value being committed; null becomes "" so
                // null and empty are not treated as a change.
                string shareName = (string)dgv.CurrentCell.Value;
                string cellValue = (string)e.FormattedValue;

                if (shareName == null)
                {
                    shareName = "";
                }
                if (cellValue == null)
                {
                    cellValue = "";
                }

                // A real change marks the row Edit, stops polling so that state stays visible,
                // disables resync until the list is saved, and unlocks the row's checkbox.
                if (shareName != cellValue)
                {
                    //////////////////////////
                    // 未実行にする
                    //////////////////////////
                    m_GridReplicationList.Rows[dgv.CurrentRow.Index].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationEdit");
                    timerReadFile.Enabled = false;      //2016-05-27
                    m_TBtnResync.Enabled = false;

                    // チェックボックスを編集可能にする
                    m_GridReplicationList.Rows[dgv.CurrentRow.Index].Cells[0].ReadOnly = false;
                }
            }
        }

        /// <summary>
        /// フォルダリストが空かどうか
        /// </summary>
        private bool IsFolderListEmpty
        {
            // Rows.Count includes the trailing new row: only the new row gives 1, so true; one
            // entry plus the new row gives 2, so false.
            get
            {
                // 行がデフォルト以上ある場合は新たに行が追加されていると判断する
                if (m_GridReplicationList.Rows.Count > 1)
                {
                    return false;
                }
                // 行がデフォルト以下の場合は新たな行の追加はないと判断する
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// DataGridViewにRowを追加した
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // The delete button is available only when at least one row besides the new row
            // exists; the grid's last row, which is the new row while one exists, gets a read-only
            // checkbox until an edit unlocks it.
            m_TBtnDeleteReplicationRecord.Enabled = !IsFolderListEmpty;
            // 追加した行は入力させない
            m_GridReplicationList.Rows[m_GridReplicationList.Rows.Count - 1].Cells[0].ReadOnly = true;
        }

        /// <summary>
        /// DataGridViewから行が削除された
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Recomputed after every removal so that the delete button turns off once only the new
            // row is left.
            m_TBtnDeleteReplicationRecord.Enabled = !IsFolderListEmpty;
        }

        /// <summary>
        /// DataGridViewの項目データが正しく入力されているか（通常操作用）
        /// </summary>
        /// <returns></returns>
        private bool VerifyCellData()
        {
            // リスト行数取得
            int rowCount = m_GridReplicationList.Rows.Count;

            // Listが32行の場合、最終行も確認対象にする
            if (rowCount == 32)
            {
                // The loop below stops one row short of rowCount to skip the new row; at exactly
                // 32 rows there is none, so the count is raised to 33 and rows 0 to 31 are all
                // checked. With 10 rows, rows 0 to 8 are checked.
                rowCount++;
            }

            if (rowCount < 0)
            {
                return false;
            }
            // Listが空行の場合
            if (rowCount == 1 || rowCount == 0)
            {
                // A grid with no rows, or with only the new row, counts as valid.
                return true;
            }

            /////////////////////////////////
            // Listを一行ずつ確認する
            /////////////////////////////////
            bool flag = true;
            for (int seq = 0; seq < rowCount - 1; seq++)
            {
                if(!VerifyCellData(seq))
                {
                    // A failing row makes the result false, with one exception: row 31 left
                    // completely blank, when no earlier row has failed. A half-filled row 31 still
                    // fails because Delete_VerifyCellData returns true for it.
                    if( (seq != 31) || !flag || Delete_VerifyCellData(seq) )
                    {
                        flag = false;
                    }
                }
            }

            // true only if every checked row passed or was the blank row 31.
            return flag;

        }

        /// <summary>
        /// DataGridViewの項目データが正しく入力されているか（指定行）
        /// </summary>
        /// <returns></returns>
        private bool VerifyCellData(Int32 rowindex)
        {
            // A row is complete only when both column 2 (source) and column 3 (destination) hold
            // non-empty text; a null cell and an empty string both fail.
            bool flag = true;

            DataGridViewRow repRow = m_GridReplicationList.Rows[rowindex];

            // リストの項目１
            if (repRow.Cells[2].Value == null)
            {
                flag = false;
            }
            else if (String.IsNullOrEmpty(repRow.Cells[2].Value.ToString()))
            {
                flag = false;
            }

            // リストの項目２
            if (repRow.Cells[3].Value == null)
            {
                flag = false;
            }
            else if (String.IsNullOrEmpty(repRow.Cells[3].Value.ToString()))
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// DataGridViewの項目データが正しく入力されているか（不要行削除用）
        /// </summary>
        /// <returns></returns>
        private bool Delete_VerifyCellData(Int32 rowindex)
        {
            // Returns true when either folder column has text, so false means the row is
            // completely blank; this is a different test from VerifyCellData(int), which needs
            // both.
            bool flag = false;

            DataGridViewRow repRow = m_GridReplicationList.Rows[rowindex];

            // リストの項目１
            if (repRow.Cells[2].Value != null)
            {
                if (!String.IsNullOrEmpty(repRow.Cells[2].Value.ToString()))
                {
                    flag = true;
                }
            }

            // リストの項目２
            if (repRow.Cells[3].Value != null)
            {
                if (!String.IsNullOrEmpty(repRow.Cells[3].Value.ToString()))
                {
                    flag = true;
                }
            }

            return flag;
        }

        /// <summary>
        /// DataGridViewCellを描画する直前
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // カラムの数が-1、つまりHeader部のRowの数が0以上の場合（その部分のセルは、Buttonの形状)
            if ((e.ColumnIndex < 0) && (e.RowIndex >= 0))
            {
                // セル背景の描画                
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);

                //(RowIndex+1)の数値を描画するのに使用する矩形を作成する
                Rectangle indexRect = e.CellBounds;
                // The row header is inset by 2 px and shows the row index plus 1, right-aligned,
                // so the first row shows 1.
                indexRect.Inflate(-2, -2);

                // (RowIndex+1)の数値を描画する
                TextRenderer.DrawText(e.Graphics,
                (e.RowIndex + 1).ToString(),
                e.CellStyle.Font,
                indexRect,
                e.CellStyle.ForeColor,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

                // 描画が完了したことを知らせる
                e.Handled = true;
            }

            // ステータス以降のカラム、かつRowの数が0以上の場合
            if ((e.ColumnIndex >= COLIDX_STS) && (e.RowIndex >= 0))
            {
                // Columns 1 to 3 are fully drawn by hand, button column 3 included, which
                // therefore shows a folder icon and text instead of a button.
                DataGridView dgv = (DataGridView)sender;

                SolidBrush backBrush;
                Color tmpForeColor;

                // 選択されているかどうか
                if (dgv.Rows[e.RowIndex].Selected)
                {
                    // 選択されている場合は選択されている時の背景色で塗りつぶす
                    backBrush = new SolidBrush(e.CellStyle.SelectionBackColor);
                    // Selected rows use the selection colours for both background and text.
                    tmpForeColor = e.CellStyle.SelectionForeColor;

                }
                else
                {
                    // 選択されていない場合は背景色で塗りつぶす
                    backBrush = new SolidBrush(e.CellStyle.BackColor);
                    tmpForeColor = e.CellStyle.ForeColor;
                }

                // セルの背景色で矩形を塗りつぶす
                e.Graphics.FillRectangle(backBrush, e.CellBounds);

                // 使用したオブジェクトを破棄して後始末する
                if (backBrush != null)
                {
                    // The brush is disposed at once because a new one is created for every painted
                    // cell.
                    backBrush.Dispose();
                }

                // セルを囲む矩形を描画する矩形を作る
                Rectangle borderRect = e.CellBounds;

                // 左上を少しずらす
                borderRect.X -= 1;
                // DrawRectangle covers width + 1 by height + 1 pixels; moving the origin up and
                // left by 1 keeps the right and bottom edges on the cell's last pixel.
                borderRect.Y -= 1;

                // 少しずらした矩形をセルに描画する
                e.Graphics.DrawRectangle(Pens.Black, borderRect);

                // アイコンの描画をする判定
                if (e.Value != null && !String.IsNullOrEmpty(e.Value.ToString()))
                {
                    // Filled below by the column switch; it stays null when no icon applies.
                    Bitmap iconObj = null;              // 使用するアイコン（Bit図格）
                    String strDraw = e.Value.ToString();// 描画する文字列

                    // ステータスによりアイコン表示を切り替える
                    switch (e.ColumnIndex)
                    {
                        case COLIDX_STS:   // リアルタイム同期ステータス

                            // ステータスに応じたアイコン   2017-07-05
                            {
                                // The status text is matched against the same localized strings
                                // the code writes into the cells; a value that matches none of
                                // them leaves iconObj null.
                                if (strDraw == cLanguage.GetLangText("Status_ReplicationStop"))
                                {
                                    // 同期停止
                                    iconObj = new Bitmap(Properties.Resources.StateStop);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationRunning"))
                                {
                                    // 自動同期中
                                    iconObj = new Bitmap(Properties.Resources.StateRunning);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationError"))
                                {
                                    // 同期エラー
                                    iconObj = new Bitmap(Properties.Resources.StateError);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationAbort"))
                                {
                                    // 同期中止
                                    iconObj = new Bitmap(Properties.Resources.StateAborted);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationComplete"))
                                {
                                    // 自動同期済
                                    iconObj = new Bitmap(Properties.Resources.StateFinished);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationSync"))
                                {
                                    // リアルタイム同期中
                                    iconObj = new Bitmap(Properties.Resources.StateSynchronize);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationSyncError"))
                                {
                                    // 同期エラー
                                    iconObj = new Bitmap(Properties.Resources.StateSyncError);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationReSync"))
                                {
                                    // 再同期中
                                    iconObj = new Bitmap(Properties.Resources.StateSynchronizing);
                                }
                                else if (strDraw == cLanguage.GetLangText("Status_ReplicationEdit"))
                                {
                                    // 編集後、 未実行
                                    iconObj = new Bitmap(Properties.Resources.StateEditing);
                                }
                            }
                            break;
                        case COLIDX_SRC:   // 送信側
                            // Both folder columns use the same folder icon.
                            iconObj = new Bitmap(Properties.Resources.Folder);
                            break;
                        case COLIDX_DST:   // 受信側
                            iconObj = new Bitmap(Properties.Resources.Folder);
                            break;
                    }

                    // アイコンの矩形範囲
                    Rectangle iconRect = e.CellBounds;

                    // 渡すアイコンがNULLでなければ、アイコンを描画する
                    if (iconObj != null)
                    {
                        // アイコンを左端に表示させるため、セルの左端とのマージンを設定する
                        iconRect.X += 3;
                        // The icon sits 3 px from the left and 1 px from the top edge, at the
                        // bitmap's own size, so DrawImage does not scale it.
                        iconRect.Y += 1;

                        // アイコンの大きさを設定する
                        iconRect.Width = iconObj.Width;
                        iconRect.Height = iconObj.Height;

                        // アイコンを描画する
                        e.Graphics.DrawImage(iconObj, iconRect);

                    }// if (iconObj != null)

                    // 文字列の矩形範囲を作成する
                    Rectangle textRect = e.CellBounds;

                    // 文字列が見える範囲を短くするので、アイコンの幅 　+ アイコンのマージン2倍分の長さを引く
                    textRect.Width -= iconRect.Width + 3 + 3;
                    // 文字列のセル表示開始場所を短くするので、アイコンの幅＋アイコンのマージン2倍の長さを足す
                    textRect.X += iconRect.Width + 3 + 3;

                    // 文字列を描画する
                    TextRenderer.DrawText(e.Graphics,
                        strDraw,
                        e.CellStyle.Font,
                        textRect,
                        tmpForeColor,
                        TextFormatFlags.VerticalCenter);

                }// if (e.Value != null && !String.IsNullOrEmpty(e.Value.ToString()))

                // 描画が完了したことを知らせる
                e.Handled = true;

            }// if ((e.ColumnIndex >= COLIDX_STS)&&(e.RowIndex >= 0))
        }

        /// <summary>
        /// 登録ボタンの操作
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_TBtnApply_Click(object sender, EventArgs e)
        {
            // Ends any open edit first so that the value being typed is part of the save.
            m_GridReplicationList.EndEdit();
            DialogResult result = MessageBox.Show(cLanguage.GetLangText("Msg_Question_01"), cLanguage.GetLangText("Msg_Title_Question"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (result == DialogResult.OK)
            {
                // The list is written first; the progress dialog and status changes below happen
                // only when the write succeeds.
                bool flag = m_Replication_Write();
                timerReadFile.Enabled = false;      //2016-05-27

                if (flag)
                {
                    //-----------------------------------------------------------------------
                    // プログレスバーダイアログをオープン
                    //-----------------------------------------------------------------------
                    DlgProgress_ls_sonar dlgProgress = new DlgProgress_ls_sonar(cLanguage);
                    // The progress dialog cannot be closed from its title bar; ReStart_Thread is
                    // called before it is shown modally, and its error flag is read after it
                    // closes.
                    dlgProgress.ControlBox = false;
                    dlgProgress.SubMsg = cLanguage.GetLangText("Status_PleaseWait");
                    dlgProgress.ReStart_Thread();
                    dlgProgress.ShowDialog();

                    // Same counting rule as the resync click: the new row is excluded unless 32
                    // rows exist and row 31 is complete.
                    Repli_Set_cnt = m_GridReplicationList.RowCount - 1;

                    if (m_GridReplicationList.RowCount == 32 &&
                        VerifyCellData(Repli_Set_cnt))
                    {
                        Repli_Set_cnt = m_GridReplicationList.RowCount;
                    }

                    //2016-09-16 rsync path error
                    if (dlgProgress.error)
                    {
                        for (int row = 0; row < Repli_Set_cnt; row++)
                        {
                            // When the dialog's error flag is set, every counted row shows Sync
                            // and the error display is cleared; otherwise every counted row shows
                            // Stop.
                            m_GridReplicationList.Rows[row].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationSync");
                        }

                        //2017-02
                        RsyncModule.LCD_Display.LCD_Error_clear();
                    }
                    else
                    {
                        for (int row = 0; row < Repli_Set_cnt; row++)
                        {
                            m_GridReplicationList.Rows[row].Cells[COLIDX_STS].Value = cLanguage.GetLangText("Status_ReplicationStop");
                        }
                    }

                    if (m_GridReplicationList.RowCount != 32)
                    {
                        // Below 32 rows, index Repli_Set_cnt is the row after the counted ones;
                        // when its source is an empty string, its status text is cleared.
                        string srcfolder = (string)m_GridReplicationList.Rows[Repli_Set_cnt].Cells[2].Value;
                        if(srcfolder == "")
                        {
                            m_GridReplicationList.Rows[Repli_Set_cnt].Cells[1].Value = "";
                        }
                    }

                    // Polling starts again only after a successful save.
                    timerReadFile.Enabled = true;      //2016-05-27

                }

                // 再同期ボタンの有無
                m_TBtnResync.Enabled = flag;
            }
        }

        /// <summary>
        /// リアルタイム同期リストを書き出し
        /// </summary>
        /// <returns>true:書き出し成功　false:書き出し失敗</returns>
        private bool m_Replication_Write()
        {
            // Builds the pair list from the grid and passes it through each DataList check before
            // anything is written.
            DataList data_obj = new DataList(cLanguage);
            List<BackupFolderPare> replication_list = new List<BackupFolderPare>();

            // An empty grid writes nothing and counts as a failure.
            if (m_GridReplicationList.Rows.Count <= 0)
            {
                return false;
            }

            // リスト数
            int forcnt = m_GridReplicationList.Rows.Count;

            // 最終行にデータが存在しない場合、そのリストの書き込みはしない
            if (!VerifyCellData(forcnt - 1))
            {
                // The last row is left out when it is not complete, usually because it is the new
                // row.
                forcnt--;
            }

            String tmp_file_path = "";                  //ネットワークドライブの設定ファイルパス
            string source = "";
            string destination = "";

            //------------------------------------------
            for (int cnt = 0; cnt < forcnt; cnt++)
            {
                // Reset for each row so that a skipped row carries nothing from the one before.
                source = "";
                destination = "";

                //描画されているセルの値の取得
                DataGridViewRow repRow = m_GridReplicationList.Rows[cnt];

                //------------------------------------------
                if (VerifyCellData(cnt))
                {
                    // Incomplete rows in the middle of the grid are skipped without a message.
                    source = repRow.Cells[2].Value.ToString();         //src
                    destination = repRow.Cells[3].Value.ToString();    //dst
                    // フォルダ名を正規化された形に変換する (コンピュータ名とドライブ名に置き換える)
                    tmp_file_path = DataList.GetExactPathName(source);
                    //リストの格納
                    replication_list.Add(new BackupFolderPare(tmp_file_path, destination));
                }

            }// for (int cnt = 0; cnt < forcnt; cnt++)

            //リアルタイム同期リストのファイル書き込み関数
            if (replication_list.Count >= 0)
            {
                // The checks run in this order, and the first one that fails ends the save: path
                // format, duplicate targets, exclude control, exclude files, pattern files, then
                // the password.
                if (!data_obj.WindowsPath_Check(replication_list))      //入力されたパスの"\"チェック
                {
                    return false;
                }

                //2017-02
                if (!data_obj.DuplicateTarget_Check(replication_list))    //２重送信チェック
                {
                    return false;
                }

                if (!data_obj.Exclude_Control(replication_list))        //除外フォルダの制御
                {
                    return false;
                }
                if (!data_obj.Exclude_MakeFile())        //除外フォルダの実体ファイル生成
                {
                    return false;
                }

                // Pattern files are created under the "\exclude\Replication" path for the pairs in
                // the list.
                if (!Pattern.Create_PtnFiles("\\exclude\\Replication", false, replication_list, cLanguage))
                {
                    return false;
                }

                data_obj.ErrorListClear();

                //2016_01_13 start for password
                if (!DataList.password_write(Password))
                {
                    // The password is written before the list, so a failed password write leaves
                    // the saved list unchanged.
                    return false;
                }

                //2016_01_13 end

                return data_obj.Replication_List_Write(replication_list);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ＯＫボタンの操作
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_BtnOk_Click(object sender, EventArgs e)
        {
            //3終了処理
            thread_end = false;
            // The worker gets 10 ms to leave its loop before it is aborted.
            if (!thread_rsync.Join(10))
            {
                thread_rsync.Abort();
            }

            // フォーム閉じるフラグを立てる
            apli_flag = false;
            // apli_flag is already false here, so FormClosing neither refuses the close nor stops
            // the worker a second time.
            Close();
        }

        /// <summary>
        /// フォームを閉じる前の処理
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void FormClosing_Click(object sender, FormClosingEventArgs e)
        {
            // リアルタイム同期タブ表示中、再同期ボタン非表示中、バツボタン押下
            if (replication_flag && (!m_TBtnResync.Enabled))
            {
                // After Load, a disabled resync button (the list was edited and not saved, or a
                // save failed) leads to an OK/Cancel warning before closing.
                DialogResult result = MessageBox.Show(cLanguage.GetLangText("Msg_Warning_06"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                // サーバ停止キャンセル
                if (result == DialogResult.Cancel)
                {
                    // A cancelled close keeps the form open; if the Close button had already
                    // stopped the worker, a new worker thread is started so that resync works
                    // again.
                    e.Cancel = true;
                    // 閉じるボタンで停止済みのワーカーを再開する
                    if (!thread_end)
                    {
                        apli_flag = true;
                        thread_end = true;
                        thread_rsync = new Thread(this.Rsync_Control);
                        thread_rsync.Start();
                    }
                    return;
                }
            }

            // apli_flag is still true when the close did not come from the Close button, for
            // example from the title-bar button.
            if (apli_flag)
            {
                // ls_sonarが走っている場合は終了エラー 
                if (ls_sonar_flag || thread_flag)
                {
                    // While a run is active, or ls_sonar_flag is set, the close is refused without
                    // a message.
                    e.Cancel = true;
                    return;
                }

                //自動削除停止処理
                thread_end = false;
                // Same stop sequence as the Close button: 10 ms to finish, then abort.
                if (!thread_rsync.Join(10))
                {
                    thread_rsync.Abort();
                }
            }
        }

        /// <summary>
        /// タブページの表示を切り替える場合の処理
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_TabCtrlMainSetting_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // ログ画面と各設定以外のタブ表示中、再同期ボタン非表示中、他タブ切り替え要求
            if ((e.TabPageIndex != 2) && replication_flag && (!m_TBtnResync.Enabled))
            {
                // Leaving for any tab other than index 2 with an unsaved list asks first; Cancel
                // keeps the current tab.
                DialogResult result = MessageBox.Show(cLanguage.GetLangText("Msg_Warning_06"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                // サーバ停止キャンセル
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }

            if (ls_sonar_flag || thread_flag)
            {
                // Switching tabs is refused while a run is active or ls_sonar_flag is set.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// フォームのロード
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void DlgMainSetting_Load(object sender, EventArgs e)
        {
            // The destination host folders are read first so that m_listHostFolder is ready before
            // the grid is filled and before the target dialog is opened.
            List<IpAddressPare> LsList = new List<IpAddressPare>();
            //2016_08_23
            DataList data_obj = new DataList(cLanguage);

            // 送信先フォルダの取得　子要素
            data_obj.lslist_read(ref LsList);

            //2016_08_23
            data_obj.dstlist_read(ref m_listHostFolder, LsList, false);

            //リアルタイム同期リストを読み込み
            m_Replication_Load(m_listHostFolder);

            // フォーム表示が終了した場合
            replication_flag = true;

            // Row -1
            // last row part
            Repli_Set_cnt = m_GridReplicationList.RowCount - 1;

            //2018-12-05_start
            if (m_GridReplicationList.RowCount == 32 &&
                Delete_VerifyCellData(Repli_Set_cnt))
            //2018-12-05_end
            {
                // Here any text in row 31 is enough to count all 32 rows, while the resync click
                // and Apply need row 31 to be complete.
                Repli_Set_cnt = m_GridReplicationList.RowCount;
            }

            // ステータス表示をするため
            ServiceController sc = new ServiceController("Replication");
            try
            {
                // Every counted row first shows Sync or Stop from the service state, and
                // m_Replication_StatusChange then marks any reported errors over it.
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    //2017-02-08 リアルタイム同期サービス起動中は「同期中」 start
                    for (int i = 0; i < Repli_Set_cnt; i++)
                    {
                        m_GridReplicationList.Rows[i].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationSync");
                    }
                    //2017-02-08 end
                }
                else
                {
                    for (int i = 0; i < Repli_Set_cnt; i++)
                    {
                        m_GridReplicationList.Rows[i].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationStop");
                    }
                }

                m_Replication_StatusChange();

            }
            catch (Exception ex)
            {
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_37") + "\r\n" + ex.Message, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Polling starts even when the status pass above failed.
            timerReadFile.Enabled = true;      //2016-05-27

            //2016_01_08
            //ボタンの表示・非表示
            m_TBtnApply.Enabled = VerifyCellData();
            // Apply and resync both start enabled only when every checked row is complete; an
            // empty list also counts as complete.
            m_TBtnResync.Enabled = VerifyCellData();
        }

        /// <summary>
        /// DataGridViewをValidationする直前
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // 行数が３２を超えることは出来ない
            if (m_GridReplicationList.Rows.Count > 32)
            {
                // More than 32 rows cancels leaving the row and turns off adding, which keeps the
                // list at 32 entries or fewer.
                e.Cancel = true;
                m_GridReplicationList.AllowUserToAddRows = false;
            }
        }

        /// <summary>
        /// DataGridViewにRowにFocusが来た
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// ＬＳＶｉｅｗＣｏｌｕｍｎＷｉｄｔｈが変更される時
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_LstDetectedList_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // 幅の変更を許可しない
            e.Cancel = true;
        }

        /// <summary>
        /// ＬｓＶｉｅｗＣｏｌｕｍｎＷｉｄｔｈが変更される時
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_LstTargetIpList_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Column widths of this list view cannot be changed by the user.
            e.Cancel = true;
        }

        /// <summary>
        /// ＬｓＶｉｅｗＩｔｅｍをSelectedが変更された
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_LstDetectedList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // 選択状態にしない
            if (e.IsSelected)
            {
                // Items are deselected as soon as they are selected, so the list never shows a
                // selection.
                e.Item.Selected = false;
            }
        }


        /// <summary>
        /// ＤａｔａＧｒｉｄＶｉｅｗＣｅｌｌにＦｏｃｕｓが来た
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Editing starts on entering a single cell of an existing row, which the checks below
            // allow.
            DataGridView dgv = (DataGridView)sender;

            // The grid takes the keyboard focus, so that a keystroke starts the edit. On Mono no control
            // has the focus once a dialog has closed, and a click does not focus the grid again while it
            // is still the form's active control.
            dgv.Focus();

            // 選択セルが複数ある場合は、セレクトモードを抜ける
            if (dgv.SelectedCells.Count != 1 || dgv.CurrentRow.IsNewRow)
            {
                // With several cells selected, edit mode is not entered. Nor in the new row, where a
                // keystroke starts the edit: Mono's grid adds the new row to the list whenever an edit
                // in it ends, typed in or not, and moves to the next new row, so an edit forced here
                // leaves an empty row behind.
                return;
            }

            // 本来はクリック一回で編集モードに入る設定にしたい
            // しかし、なぜかクリック一回で入か入らない　二回めから編集に入る
            // なので、EnterEventを拾い、強制的に編集モードに入る
            m_GridReplicationList.BeginEdit(true);      // ここで編集モードに入る
        }

        /// <summary>
        /// ＤａｔａＧｒｉｄＶｉｅｗＲｏｗのヘッダー領域でマウスのボタンが押された
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking a row header ends the current edit, so the edited value is committed before
            // the row is selected.
            m_GridReplicationList.EndEdit();
        }

        /// <summary>
        /// ＤａｔａＧｒｉｄＶｉｅｗ選択が変更された
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// コンテンツの矩形範囲内でクリックされた
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on header cells carry -1 and are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }

            // クリックされたカラム
            int colIndex = e.ColumnIndex;

            // 受信側フォルダの選択
            if (colIndex == 3)
            {
                // p2p対応に伴い、ListBox情報の取得方法が変わる
                List<IpAddressPare> LsList = new List<IpAddressPare>();
                // The host list is read again on each click so that the dialog shows the current
                // destinations.
                DataList data_obj = new DataList(cLanguage);

                // 送信先フォルダの取得　子要素
                data_obj.lslist_read(ref LsList);

                //2016_08_23
                data_obj.dstlist_read(ref m_listHostFolder, LsList, false);

                //2016_08_23 start
                DlgReplicationTarget dlg = new DlgReplicationTarget(cLanguage);

                //2016_01_13 passwordを渡す
                dlg.Password = Password;
                // The dialog gets the password and the host list; the list is read back afterwards
                // even when the dialog is cancelled.
                dlg.ListHostFolder = m_listHostFolder;
                dlg.ShowDialog();

                m_listHostFolder = dlg.ListHostFolder;

                if (dlg.DialogResult == DialogResult.OK)
                {
                    //選択されたフォルダをセルにセットする
                    DataGridView dgv = (DataGridView)sender;

                    // Only a different selection changes the current cell; choosing the same
                    // folder again leaves the row's status and buttons untouched.
                    if (((string)dgv.CurrentCell.Value) != dlg.SelectedHostFolder.GetHostFolder())
                    {
                        dgv.CurrentCell.Value = dlg.SelectedHostFolder.GetHostFolder();
                        // The new destination marks the row Edit, as a typed change does in
                        // CellValidating.
                        dgv.Rows[dgv.CurrentRow.Index].Cells[1].Value = cLanguage.GetLangText("Status_ReplicationEdit");

                        // 変更を確定する
                        dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);        //チェックマーク反映用


                        //////////////////////////
                        // ボタンの表示・非表示 リストの変更 //////////////////////////
                        m_TBtnApply.Enabled = VerifyCellData();

                        timerReadFile.Enabled = false;  //2016-05-27
                        // After the change the list differs from the saved one, so polling and
                        // resync stay off until Apply.
                        m_TBtnResync.Enabled = false;

                        // チェックボックスを編集可能にする
                        m_GridReplicationList.Rows[dgv.CurrentRow.Index].Cells[0].ReadOnly = false;
                    }//if (dgv.CurrentCell.Value != dlg.SelectedHostFolder.GetHostFolder())

                }//if (dlg.DialogResult == DialogResult.OK)

                //2016_08_23 end

            }//if (colIndex == 3)
        }

        /// <summary>
        /// セルの編集中に値が変更された
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_GridReplicationList_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            //0番目のColumnで編集中の物ならばValueが設定される前に、先に値を反映しておく
            if (dgv.CurrentCellAddress.X == 0 && dgv.IsCurrentCellDirty)
            {
                // Checkbox edits are committed at once, so CellValueChanged runs on every tick and
                // the delete button reads the ticked state.
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            // 未実行のセルがある場合、ボタンを無効にする
            if (!VerifyCellData())
            {
                // An incomplete row turns both buttons off; a complete list does not turn them
                // back on here.
                m_TBtnApply.Enabled = false;
                m_TBtnResync.Enabled = false;
            }

        }

        /// <summary>
        /// バックアップフォルダ切替ツールボタンの操作
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void m_BtnSetBackupFolder_Click(object sender, EventArgs e)
        {
            // プロセス起動
            ExecProcess(PATH_SETBACKUPFOLDER);
        }

        /// <summary>
        /// プロセス起動
        /// </summary>
        /// <param name="strPath">バックアップフォルダ切替ツールのパス</param>
        private bool ExecProcess(string strPath)
        {
            // Returns false when Process.Start throws; the exception is discarded, and the click
            // handler does not use the result.
            bool rtn = false;

            try
            {
                // 切替ツール起動
                System.Diagnostics.Process.Start(
                    new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = strPath,     // 実行するプログラム
                        CreateNoWindow = true,  // 実行時にコンソールウィンドウを開かない
                        UseShellExecute = true  // シェル機能を使用して実行する
                    }
                );
                rtn = true;
            }
            catch
            {
            }

            return rtn;
        }

        /// <summary>
        /// 定期タイマー処理
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">ＥＶｅｎｔ情報</param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs every 3 s while the timer is enabled.
            m_Replication_StatusChange();
        }

        //2016_01_13 password設定ボタン
        /// <summary>
        /// パスワード検索ボタンの押下処理
        /// </summary>
        /// <param name="sender">この操作を呼び出した元オブジェクト</param>
        /// <param name="e">EVentデータ</param>
        private void PasswordButton_Click(object sender, EventArgs e)
        {
            // The dialog starts from the password held in memory and is disposed when the using
            // block ends.
            using (GUI.DlgSettingSearchPassword dlg = new GUI.DlgSettingSearchPassword())
            {
                dlg.cLanguage = cLanguage;
                dlg.Password = Password;
                dlg.StartPosition = FormStartPosition.CenterParent;

                // ダイログ表示
                dlg.ShowDialog(this);

                // OKの場合　  //2019-07-29 Bug#1613 修正
                if (dlg.DialogResult == DialogResult.OK)
                {
                    // The new password stays in memory until Apply writes it; the worker reads the
                    // password from the stored file, so resync is disabled until the list is
                    // saved.
                    Password = dlg.Password;

                    m_TBtnResync.Enabled = false;
                }
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer-created components, such as the timer, before the base form is
            // disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナー サポートに必要なメソッド
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgMainSetting));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_BtnOk = new System.Windows.Forms.Button();
            this.m_ProgBarReplication = new System.Windows.Forms.ProgressBar();
            this.timerReadFile = new System.Windows.Forms.Timer(this.components);
            this.m_GridReplicationList = new System.Windows.Forms.DataGridView();
            this.m_ClmCheckInRepList = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_ClmStatusInRepList = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_TLblReplicationListTitle = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.m_TBtnDeleteReplicationRecord = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.m_TBtnResync = new System.Windows.Forms.ToolStripButton();
            this.m_TBtnApply = new System.Windows.Forms.ToolStripButton();
            this.m_TStripReplication = new System.Windows.Forms.ToolStrip();
            this.m_BtnSetBackupFolder = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.PasswordButton = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridReplicationList)).BeginInit();
            this.m_TStripReplication.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_BtnOk
            // 
            resources.ApplyResources(this.m_BtnOk, "m_BtnOk");
            this.m_BtnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_BtnOk.Name = "m_BtnOk";
            this.m_BtnOk.UseVisualStyleBackColor = true;
            this.m_BtnOk.Click += new System.EventHandler(this.m_BtnOk_Click);
            // 
            // m_ProgBarReplication
            // 
            resources.ApplyResources(this.m_ProgBarReplication, "m_ProgBarReplication");
            this.m_ProgBarReplication.Name = "m_ProgBarReplication";
            // 
            // timerReadFile
            // 
            this.timerReadFile.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // m_GridReplicationList
            // 
            this.m_GridReplicationList.AllowUserToResizeRows = false;
            this.m_GridReplicationList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_GridReplicationList.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_GridReplicationList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_GridReplicationList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_GridReplicationList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_ClmCheckInRepList,
            this.m_ClmStatusInRepList});
            this.m_GridReplicationList.EnableHeadersVisualStyles = false;
            this.m_GridReplicationList.GridColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_GridReplicationList, "m_GridReplicationList");
            this.m_GridReplicationList.Name = "m_GridReplicationList";
            this.m_GridReplicationList.RowTemplate.Height = 21;
            this.m_GridReplicationList.ShowEditingIcon = false;
            this.m_GridReplicationList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_GridReplicationList_CellValueChanged);
            this.m_GridReplicationList.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_GridReplicationList_RowEnter);
            this.m_GridReplicationList.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.m_GridReplicationList_RowValidating);
            this.m_GridReplicationList.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.m_GridReplicationList_CellValidating);
            this.m_GridReplicationList.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.m_GridReplicationList_RowsAdded);
            this.m_GridReplicationList.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_GridReplicationList_CellValueChanged);
            this.m_GridReplicationList.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.m_GridReplicationList_CellPainting);
            this.m_GridReplicationList.CurrentCellDirtyStateChanged += new System.EventHandler(this.m_GridReplicationList_CurrentCellDirtyStateChanged);
            this.m_GridReplicationList.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_GridReplicationList_CellEnter);
            this.m_GridReplicationList.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.m_GridReplicationList_RowsRemoved);
            this.m_GridReplicationList.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.m_GridReplicationList_RowHeaderMouseClick);
            this.m_GridReplicationList.SelectionChanged += new System.EventHandler(this.m_GridReplicationList_SelectionChanged);
            this.m_GridReplicationList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_GridReplicationList_CellContentClick);
            // 
            // m_ClmCheckInRepList
            // 
            this.m_ClmCheckInRepList.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.m_ClmCheckInRepList.FillWeight = 1.565619F;
            resources.ApplyResources(this.m_ClmCheckInRepList, "m_ClmCheckInRepList");
            this.m_ClmCheckInRepList.Name = "m_ClmCheckInRepList";
            // 
            // m_ClmStatusInRepList
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.m_ClmStatusInRepList.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_ClmStatusInRepList.FillWeight = 42.49537F;
            resources.ApplyResources(this.m_ClmStatusInRepList, "m_ClmStatusInRepList");
            this.m_ClmStatusInRepList.Name = "m_ClmStatusInRepList";
            this.m_ClmStatusInRepList.ReadOnly = true;
            this.m_ClmStatusInRepList.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_ClmStatusInRepList.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_TLblReplicationListTitle
            // 
            resources.ApplyResources(this.m_TLblReplicationListTitle, "m_TLblReplicationListTitle");
            this.m_TLblReplicationListTitle.Name = "m_TLblReplicationListTitle";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // m_TBtnDeleteReplicationRecord
            // 
            resources.ApplyResources(this.m_TBtnDeleteReplicationRecord, "m_TBtnDeleteReplicationRecord");
            this.m_TBtnDeleteReplicationRecord.Name = "m_TBtnDeleteReplicationRecord";
            this.m_TBtnDeleteReplicationRecord.Click += new System.EventHandler(this.m_TBtnDeleteReplicationRecord_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // m_TBtnResync
            // 
            this.m_TBtnResync.Image = global::BralaVio.Properties.Resources.refresh;
            resources.ApplyResources(this.m_TBtnResync, "m_TBtnResync");
            this.m_TBtnResync.Name = "m_TBtnResync";
            this.m_TBtnResync.Click += new System.EventHandler(this.m_TBtnResync_Click);
            // 
            // m_TBtnApply
            // 
            resources.ApplyResources(this.m_TBtnApply, "m_TBtnApply");
            this.m_TBtnApply.Name = "m_TBtnApply";
            this.m_TBtnApply.Click += new System.EventHandler(this.m_TBtnApply_Click);
            // 
            // m_TStripReplication
            // 
            this.m_TStripReplication.BackColor = System.Drawing.SystemColors.Control;
            this.m_TStripReplication.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_TLblReplicationListTitle,
            this.toolStripSeparator5,
            this.toolStripSeparator8,
            this.m_TBtnDeleteReplicationRecord,
            this.toolStripSeparator9,
            this.m_TBtnResync,
            this.m_TBtnApply,
            this.toolStripSeparator1,
            this.PasswordButton});
            resources.ApplyResources(this.m_TStripReplication, "m_TStripReplication");
            this.m_TStripReplication.Name = "m_TStripReplication";
            // 
            // m_BtnSetBackupFolder
            // 
            resources.ApplyResources(this.m_BtnSetBackupFolder, "m_BtnSetBackupFolder");
            this.m_BtnSetBackupFolder.Name = "m_BtnSetBackupFolder";
            this.m_BtnSetBackupFolder.UseVisualStyleBackColor = true;
            this.m_BtnSetBackupFolder.Click += new System.EventHandler(this.m_BtnSetBackupFolder_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn1.FillWeight = 30F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // PasswordButton
            // 
            this.PasswordButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.PasswordButton, "PasswordButton");
            this.PasswordButton.Name = "PasswordButton";
            this.PasswordButton.Click += new System.EventHandler(this.PasswordButton_Click);
            // 
            // DlgMainSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_BtnOk;
            this.Controls.Add(this.m_BtnSetBackupFolder);
            this.Controls.Add(this.m_TStripReplication);
            this.Controls.Add(this.m_GridReplicationList);
            this.Controls.Add(this.m_BtnOk);
            this.Controls.Add(this.m_ProgBarReplication);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgMainSetting";
            this.Load += new System.EventHandler(this.DlgMainSetting_Load);
            this.Shown += new System.EventHandler(this.DlgMainSetting_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosing_Click);
            ((System.ComponentModel.ISupportInitialize)(this.m_GridReplicationList)).EndInit();
            this.m_TStripReplication.ResumeLayout(false);
            this.m_TStripReplication.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
