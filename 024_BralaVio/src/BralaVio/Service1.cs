/*
 * Runs as a service that watches up to 32 configured local folders and hands every changed path to
 * worker threads through a shared queue on Rep_Thre. OnStart loads the resource string XML, checks
 * the install folder, resets the status file and reads the replication list into
 * Rep_Thre.Thre_Data. It then sets up one FileSystemWatcher for each configured entry whose folder
 * exists, and starts the timer and three threads. Any fatal start-up failure shows the LCD error
 * and ends the process with Environment.Exit(-1). Watcher handlers enqueue paths under a lock, and
 * create and delete events also feed a folder list that timer1 clears. OnStop clears the run
 * flags, signals the threads and waits for them with time limits.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ServiceProcess;
using System.Reflection.Emit;
using System.Security.Principal;
using System.Security.Permissions;
using System.Timers;
using Microsoft.Win32;
using RsyncModule;

namespace BralaVio
{
    /// <summary>
    /// Each OnStart step depends on the one before it: EventStr must be loaded before its message
    /// arrays are used, and the current directory is set before the status file is touched.
    /// </summary>
    public class Service1 : ServiceBase //サービス処理
    {
        //メンバー変数定義
        public int count = 0;

        //スレッド定義
        private System.Threading.Thread thread_queue;
        private System.Threading.Thread thread_rsync;
        private System.Threading.Thread thread_lcdDisplay;
        //コンポーネント
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Interval is set to 2200 ms in OnStart, and the timer stays disabled until Flag_Set
        /// enables it.
        /// </summary>
        private System.Timers.Timer timer1;

        /// <summary>
        /// Shared by both sides: the watcher callbacks on this class add to its queue and folder
        /// list, and its Control methods run as the three worker threads.
        /// </summary>
        RepThread Rep_Thre = new RepThread();
        ListFile Rep_List = new ListFile();
        /// <summary>
        /// Filled by XML_Reader in OnStart. Every later log message takes its text from the ID
        /// arrays loaded here.
        /// </summary>
        RsyncModule.ErrorString EventStr = new ErrorString();

        /// <summary>
        /// Slot i serves Replication_List[i]. All 32 are created in InitializeComponent, but
        /// OnStart sets Path and handlers only for entries whose folder exists.
        /// </summary>
        FileSystemWatcher[] fileSystemWatchers = new FileSystemWatcher[32];

        public Service1()
        {
            InitializeComponent();
        }
        //サービス開始
        protected override void OnStart(string[] args)
        {
            string flExe = DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication/err/Replication.xml";
            //リソース文字列ファイルファイルチェック
            if (File.Exists(flExe) == false)
            {
                // The XML is missing, so no message strings can be loaded; the error text comes
                // from XML_Open_Error instead.
                EventStr.XML_Open_Error(flExe);
                LCD_Display.LCD_Error_display();
                Environment.Exit(-1);
            }
            //リソース文字列ファイルリード
            if (EventStr.XML_Reader(flExe) == false)
            {
                LCD_Display.LCD_Error_display();
                Environment.Exit(-1);
            }
            //フォルダーの存在チェック
            if (Directory.Exists(DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication") == false)
            {
                // Message 4 of the 3000 group is followed by the missing folder path and logged as
                // event 3004 before exiting.
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[4] + DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication", 3004);
                LCD_Display.LCD_Error_display();
                Environment.Exit(-1);
            }
            //カレントフォルダーの設定
            Directory.SetCurrentDirectory(DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication");

            //システムステータスファイル初期化
            if (Rep_List.Replication_Status_Clear() == false)
            {
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[8], 3008);
                LCD_Display.LCD_Error_display();
                Environment.Exit(-1);
            }


           
            // Replication_List_Read fills Thre_Data by ref. A false result takes the else branch,
            // which starts the threads anyway unless the status write also fails.
            if (Rep_List.Replication_List_Read(ref Rep_Thre.Thre_Data,EventStr) == true)
            {
                // Collects one line per watched folder and is written once as event 10000 after
                // the loop.
                string strData = "Replication Service Started\r\n";

                //リモートホストとの接続が正しいかのチェック処理
                RsyncSetting.RsyncSetting_Initialize(EventStr);

                for (int i = 0; i < 32; i++)
                {
                    // A null My_Folder_Path marks an unused slot, so its watcher is left
                    // unconfigured.
                    if (Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path != null)
                    {
                        //定義ファイルの共有フォルダチェック
                        if (Directory.Exists(WindowsPath.Local_Path(Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path)) == false)
                        {
                            // A missing shared folder is logged as 3001 but is not fatal; that
                            // entry is simply not watched.
                            string strPath = "[" + Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path + "]";
                            EventUtil.Error(EventStr.Source_Names, EventStr.EventID_3000[1] + strPath, 3001);
                        }
                        else
                        {
                            try
                            {
                                // Raising is turned off while Path and handlers change and turned
                                // on again only after all five handlers are attached.
                                fileSystemWatchers[i].EnableRaisingEvents = false;
                                fileSystemWatchers[i].Path = WindowsPath.Local_Path(Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path);
                                fileSystemWatchers[i].IncludeSubdirectories = true;
                                // 0x10000 is a 65536-byte buffer; when the buffer overflows, the
                                // watcher raises its Error event.
                                fileSystemWatchers[i].InternalBufferSize = 0x10000;
                                fileSystemWatchers[i].Error += new ErrorEventHandler(this.filesystemwatcher_error);
                                fileSystemWatchers[i].Changed += new FileSystemEventHandler(this.filesystemwatcher_changed);
                                fileSystemWatchers[i].Created += new FileSystemEventHandler(this.filesystemwatcher_create);
                                fileSystemWatchers[i].Deleted += new FileSystemEventHandler(this.filesystemwatcher_delete);
                                fileSystemWatchers[i].Renamed += new RenamedEventHandler(this.filesystemwatcher_rename);
                                fileSystemWatchers[i].EnableRaisingEvents = true;
                            }
                            catch (Exception a)
                            {
                                EventUtil.ExceptionError(EventStr.Error_Source_Names, a, 10099);
                                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[3], 3003);
                                // The status key is the zero-based index padded to three digits,
                                // for example i = 5 gives "005".
                                if (Rep_List.Replication_Status_Add((i).ToString().PadLeft(3, '0'), ListFile.ReplicationStatus.TaskError) == false)
                                {
                                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[9], 3009);
                                }
                                LCD_Display.LCD_Error_display();
                                Environment.Exit(-1);
                            }
                            // Numbering shown in the log is one-based with two digits, for example
                            // i = 0 gives "No.01".
                            strData = strData + "No." + (i + 1).ToString("00")
                                + "[Original]" + Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path;
                            strData = strData + " -> [Destination]"
                                + Rep_Thre.Thre_Data.Replication_List[i].Send_Host_Name + "\r\n";
                        }
                    }
                }

                EventLog.WriteEntry(EventStr.Source_Names, strData, EventLogEntryType.Information, 10000, (short)0);

                #region 無効な監視フォルダチェック

                // Bit i of enable stands for Replication_List[i] once Replication_Log_check has
                // filled it.
                uint enable = 0;
                if (Rep_List.Replication_Log_check(ref enable, EventStr) == false)
                {
                    string strData1 = null;
                    for (int i = 0; i < 32; i++)
                    {
                        // Tests the lowest bit and then shifts right, so enable = 5 (binary 101)
                        // lists entries 0 and 2.
                        if ((enable & 1) == 1)
                        {
                            strData1 = strData1 + "\r\n[" + 
                                Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path 
                                + "] -> [" 
                                + Rep_Thre.Thre_Data.Replication_List[i].Send_Host_Name 
                                + "]";
                        }
                        enable = enable >> 1;
                    }
                    // strData1 stays null when no bit was set, and then no 1009 warning is
                    // written.
                    if(strData1 != null)
                    {
                        EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_1000[9] + strData1, EventLogEntryType.Warning, 1009, (short)0);
                    }
                } 

                #endregion
            }
            else
            {
                // Not fatal here: the service goes on to start the timer and threads unless
                // recording the SystemError status also fails.
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[7], 1007);
                //ファイルの中に、フォルダに関係する記述がひとつも無かった。または設定ファイル読み込み失敗
                LCD_Display.LCD_Error_display();
                if (Rep_List.Replication_Status_Add("Error", ListFile.ReplicationStatus.SystemError) == false)
                {
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[9], 3009);
                    Environment.Exit(-1);
                }
            } 

            // Start followed by Enabled = false leaves the timer stopped but with its interval
            // set; Flag_Set enables it on the first create or delete event.
            timer1.Interval = 2200d;
            timer1.Start();
            timer1.Enabled = false;

            thread_queue = new Thread(new ThreadStart(Rep_Thre.QueueBuffer_Control)); //Create thread     
            thread_rsync = new Thread(new ThreadStart(Rep_Thre.Rsync_Control)); //Create thread 
            thread_lcdDisplay = new Thread(new ThreadStart(Rep_Thre.LcdDisplay_Control)); //Create thread 
            // The run flags are set before the threads start, so they are already true when each
            // thread begins; OnStop sets them back to false.
            Rep_Thre.thread_flag = true;
            Rep_Thre.Rsync_obj.Rsycn_flag = true;
            Rep_Thre.Rsync_Com.thread_flag = true;

            // Baseline for timer1_Elapsed, which compares the current time against Del_Make_Time.
            Rep_Thre.Del_Make_Time = DateTime.Now;

            thread_queue.Start();
            thread_rsync.Start();
            thread_lcdDisplay.Start();
        }

        #region FileSystemWatcher
        //ファイルリネーム
        private void filesystemwatcher_rename(object sender, RenamedEventArgs e)
        {
            try
            {
                // Watcher events are raised on thread-pool threads, so every enqueue takes the
                // Queue1 lock. A failure is only logged as 5003, and watching continues.
                lock (Rep_Thre.Queue1) Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
            }
            catch (System.Exception ex)
            {
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[3] + "\r\n" + "[Rename event]" 
                    + ex.Message, 5003);
            }
        } 

        private void filesystemwatcher_delete(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Unlike rename and change, create and delete also record the path in
                // Del_Make_Folder before it is queued.
                Flag_Set(e.FullPath.ToString());
                lock (Rep_Thre.Queue1) Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
            }
            catch (System.Exception ex)
            {
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[3] + "\r\n" + "[Delete event]" 
                    + ex.Message, 5003);
            }
        }

        private void filesystemwatcher_create(object sender, FileSystemEventArgs e)
        {
            try
            {
                Flag_Set(e.FullPath.ToString());
                lock (Rep_Thre.Queue1) Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
            }
            catch (Exception ex)
            {
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[3] + "\r\n" + "[Create event]" 
                    + ex.Message, 5003);
            }
        }

        private void filesystemwatcher_changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                lock (Rep_Thre.Queue1) Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
            }
            catch (System.Exception ex)
            {
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[3] + "\r\n" + "[Change event]" 
                    + ex.Message, 5003);
            }
        }

        private void filesystemwatcher_error(object sender, ErrorEventArgs e)
        {
            // The exception message is put on its own line after the 3000 text.
            string err_txt = "\r\n" + e.GetException().Message;
            //通信エラー
            Rep_Thre.err_flag = false;
            Rep_Thre.LCD_flag = true;
            EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[0] + err_txt, 3000);
            // Only a failed status write is fatal here; otherwise the watcher error is logged and
            // the service keeps running.
            if (Rep_List.Replication_Status_Add("Error", ListFile.ReplicationStatus.SystemError) == false)
            {
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[9], 3009);
                LCD_Display.LCD_Error_display();
                Environment.Exit(-1);
            }
        }
        #endregion

        /// <summary>
        /// Repeated calls keep adding paths. Enabling happens only on the first call while the
        /// timer is idle, so a running timer is not reset.
        /// </summary>
        private void Flag_Set(string strpt)
        {
            Rep_Thre.Del_Make_Folder.Add(strpt);
            if (timer1.Enabled == false)
            {
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Runs every 2.2 s while enabled. If Del_Make_Time is 3 s old, then 3 &gt; 1, so both
        /// folder lists are cleared, Del_Make_flag is reset and the timer is disabled. If it is
        /// less than a second old, the state is kept until the next tick.
        /// </summary>
        private void timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DateTime time1 = DateTime.Now;
            TimeSpan time2 = time1 - Rep_Thre.Del_Make_Time;
            if (time2.TotalSeconds > 1)
            {
                Rep_Thre.Top_Folder.Clear();
                Rep_Thre.Del_Make_Folder.Clear();
                Rep_Thre.Del_Make_flag = false;
                timer1.Enabled = false;
            }
        }

        /// <summary>
        /// Shutdown order: stop the timer, signal eventExit, clear the run flags, break any
        /// sleeptimer wait, then join the threads with time limits.
        /// </summary>
        protected override void OnStop()
        {
            //タイマー停止
            timer1.Stop();

            Rep_Thre.eventExit.Set();
            Rep_Thre.thread_flag = false;
            Rep_Thre.Rsync_obj.Rsycn_flag = false;
            Rep_Thre.Rsync_Com.thread_flag = false;
            try
            {
                // sleeptimer can be null when no wait is in progress, so timerBreak is called only
                // when it exists. An error here is logged as 5004 and shutdown continues.
                if (Rep_Thre.sleeptimer != null)
                {
                    lock (Rep_Thre.sleeptimer)
                    {
                        //待ち状態を解除
                        Rep_Thre.sleeptimer.timerBreak();
                    }
                }
            }
            catch (System.Exception ex)
            {
                string strData = ex.Message;
                EventUtil.Error(EventStr.Error_Source_Names, strData, 5004);
            }
            //スレッド終了チェック
            if (thread_queue.Join(5000) == false)
            {
                //Queue1:スレッドが終了しなかったので異常終了します
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[19], 1019);
                // The queue thread gets 5 s to finish before Abort is called.
                thread_queue.Abort();
            }

            //スレッド終了チェック
            if (thread_rsync.Join(15000) == false)
            {
                //Rsync送信:スレッドが終了しなかったので異常終了します
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[30], 1030);
                // The rsync thread gets 15 s before Abort is called.
                thread_rsync.Abort();
            }

            //終了のEventログ
            string strLog = "Replication Service End";
            // Event 10001 pairs with the 10000 start entry written in OnStart.
            EventLog.WriteEntry(EventStr.Source_Names, strLog, EventLogEntryType.Information, 10001, (short)0);
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates all 32 watchers and the timer and attaches timer1_Elapsed. ServiceName
        /// "Replication" matches the ServiceName set by ProjectInstaller.
        /// </summary>
        private void InitializeComponent()
        {
            for (int i = 0; i < 32; i++)
            {
                this.fileSystemWatchers[i] = new System.IO.FileSystemWatcher();
                ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatchers[i])).BeginInit();
                this.fileSystemWatchers[i].EnableRaisingEvents = true;
                ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatchers[i])).EndInit();
            }
            this.timer1 = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
            this.timer1.Enabled = true;
            this.timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.timer1_Elapsed);

            // 
            // Service1
            // 
            this.ServiceName = "Replication";
            ((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();
        }
        #endregion
    }
}
