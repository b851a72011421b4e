/*
 * Runs the replication Windows service: it watches the source folders in the replication list and
 * hands changed paths to worker threads in RepThread. Each list slot, up to 32, gets its own
 * FileSystemWatcher, whose events push the full path onto Rep_Thre.Queue1. Creations and deletions
 * also go into Del_Make_Folder and arm timer1, which later clears that bookkeeping. OnStart loads
 * messages, sets the working directory and reads the list before starting the queue, rsync and LCD
 * threads; OnStop clears the shared run flags and then waits for the queue and rsync threads.
 */
namespace Replication
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.ServiceProcess;
    using System.Threading;
    using System.Timers;
    using Microsoft.Win32;
    using RsyncModule;
    

    public class Service1 : ServiceBase
    {
        /// <summary>
        /// Shared state and thread bodies for the workers; the watcher handlers and timer1 write
        /// into it from their own threads.
        /// </summary>
        private RepThread Rep_Thre = new RepThread();
        public int count;
        private ListFile Rep_List = new ListFile();
        private IContainer components;
        private ErrorString EventStr = new ErrorString();
        /// <summary>
        /// Slot i of Replication_List uses fileSystemWatchers[i]; 0x20 gives 32 slots.
        /// </summary>
        private FileSystemWatcher[] fileSystemWatchers = new FileSystemWatcher[0x20];
        private Thread thread_queue;
        private Thread thread_rsync;
        private Thread thread_lcdDisplay;
        /// <summary>
        /// Clears the create/delete bookkeeping after a quiet spell; only Flag_Set turns it on once
        /// OnStart has left it off.
        /// </summary>
        private System.Timers.Timer timer1;

        public Service1()
        {
          this.InitializeComponent();
        }

        /// <summary>
        /// Records a created or deleted path for the workers and arms timer1 if it is idle.
        /// </summary>
        private void Flag_Set(string strpt)
        {
          this.Rep_Thre.Del_Make_Folder.Add(strpt);
          if (!this.timer1.Enabled)
          {
            this.timer1.Enabled = true;
          }
        }

        /// <summary>
        /// Queue failures are logged rather than rethrown, so the watcher keeps delivering events.
        /// </summary>
        private void filesystemwatcher_changed(object sender, FileSystemEventArgs e)
        {
          try
          {
            this.Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
          }
          catch (Exception exception)
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_5000[3] + "\r\n[Change event]" + exception.Message, 0x138b);
          }
        }

        /// <summary>
        /// Creations go through Flag_Set before the path is queued; the delete handler does the
        /// same.
        /// </summary>
        private void filesystemwatcher_create(object sender, FileSystemEventArgs e)
        {
          try
          {
            this.Flag_Set(e.FullPath.ToString());
            this.Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
          }
          catch (Exception exception)
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_5000[3] + "\r\n[Create event]" + exception.Message, 0x138b);
          }
        }

        private void filesystemwatcher_delete(object sender, FileSystemEventArgs e)
        {
          try
          {
            this.Flag_Set(e.FullPath.ToString());
            this.Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
          }
          catch (Exception exception)
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_5000[3] + "\r\n[Delete event]" + exception.Message, 0x138b);
          }
        }

        /// <summary>
        /// FileSystemWatcher raises this on failure, for example an internal buffer overflow. The
        /// handler sets err_flag false and LCD_flag true, logs the message and records a
        /// SystemError status. If that status cannot be written either, the LCD shows an error and
        /// the process exits with -1.
        /// </summary>
        private void filesystemwatcher_error(object sender, ErrorEventArgs e)
        {
          string message = "\r\n" + e.GetException().Message;
          this.Rep_Thre.err_flag = false;
          this.Rep_Thre.LCD_flag = true;
          EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_3000[0] + message, 0xbb8);
          if (!this.Rep_List.Replication_Status_Add("Error", ListFile.ReplicationStatus.SystemError))
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_3000[9], 0xbc1);
            LCD_Display.LCD_Error_display();
            Environment.Exit(-1);
          }
        }

        private void filesystemwatcher_rename(object sender, RenamedEventArgs e)
        {
          try
          {
            this.Rep_Thre.Queue1.Enqueue(e.FullPath.ToString());
          }
          catch (Exception exception)
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_5000[3] + "\r\n[Rename event]" + exception.Message, 0x138b);
          }
        }

        protected override void OnStart(string[] args)
        {
          // The message XML must exist and parse first, because every later log call takes its
          // text from EventStr.
          string str = DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication/err/Replication.xml";
          if (!File.Exists(str))
          {
            this.EventStr.XML_Open_Error(str);
            LCD_Display.LCD_Error_display();
            Environment.Exit(-1);
          }
          if (!this.EventStr.XML_Reader(str))
          {
            LCD_Display.LCD_Error_display();
            Environment.Exit(-1);
          }
          if (!Directory.Exists(DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication"))
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_3000[4] + DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication", 0xbbc);
            LCD_Display.LCD_Error_display();
            Environment.Exit(-1);
          }
          // Relative names used elsewhere, such as ls_list.lsw, replication_dstlist.lsw and
          // ls_sonar_w.exe, resolve against this working directory.
          Directory.SetCurrentDirectory(DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication");
          if (!this.Rep_List.Replication_Status_Clear())
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_3000[8], 0xbc0);
            LCD_Display.LCD_Error_display();
            Environment.Exit(-1);
          }
          if (this.Rep_List.Replication_List_Read(ref this.Rep_Thre.Thre_Data, this.EventStr))
          {
            string message = "Replication Service Started\r\n";
            RsyncSetting.RsyncSetting_Initialize(this.EventStr);
            uint list_flag = 0;
            // Slots with a null path are empty. A slot whose folder is missing is logged and left
            // unwatched, and start-up continues.
            for (int i = 0; i < 0x20; i++)
            {
              if (this.Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path != null)
              {
                if (!Directory.Exists(this.Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path))
                {
                  string str3 = "[" + this.Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path + "]";
                  EventUtil.Error(this.EventStr.Source_Names, this.EventStr.EventID_3000[1] + str3, 0xbb9);
                }
                else
                {
                  try
                  {
                    // Events stay off while the path and handlers change, and come on only after
                    // every handler is attached.
                    this.fileSystemWatchers[i].EnableRaisingEvents = false;
                    this.fileSystemWatchers[i].Path = this.Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path;
                    this.fileSystemWatchers[i].IncludeSubdirectories = true;
                    // 64 KB buffer, so more pending changes fit before the watcher raises Error.
                    this.fileSystemWatchers[i].InternalBufferSize = 0x10000;
                    this.fileSystemWatchers[i].Error += new ErrorEventHandler(this.filesystemwatcher_error);
                    this.fileSystemWatchers[i].Changed += new FileSystemEventHandler(this.filesystemwatcher_changed);
                    this.fileSystemWatchers[i].Created += new FileSystemEventHandler(this.filesystemwatcher_create);
                    this.fileSystemWatchers[i].Deleted += new FileSystemEventHandler(this.filesystemwatcher_delete);
                    this.fileSystemWatchers[i].Renamed += new RenamedEventHandler(this.filesystemwatcher_rename);
                    this.fileSystemWatchers[i].EnableRaisingEvents = true;
                  }
                  catch (Exception exception)
                  {
                    EventUtil.ExceptionError(this.EventStr.Error_Source_Names, exception, 0x2773);
                    EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_3000[3], 0xbbb);
                    // The status key is the zero-based slot index padded to three digits, so slot
                    // 5 gives "005"; the process then exits.
                    if (!this.Rep_List.Replication_Status_Add(i.ToString("000"), ListFile.ReplicationStatus.TaskError))
                    {
                      EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_3000[9], 0xbc1);
                    }
                    LCD_Display.LCD_Error_display();
                    Environment.Exit(-1);
                  }
                  // The start-up message numbers slots from one, so slot 0 appears as "No.01".
                  message = message + "No." + (i + 1).ToString("00") + "[Original]" + this.Rep_Thre.Thre_Data.Replication_List[i].My_Folder_Path;
                  message = message + " -> [Destination]" + this.Rep_Thre.Thre_Data.Replication_List[i].Send_Host_Name + "\r\n";
                }
              }
            }
            EventLog.WriteEntry(this.EventStr.Source_Names, message, EventLogEntryType.Information, 0x2710, 0);
            // When the check fails, list_flag has bit j set for each slot j to report; the loop
            // tests the low bit and shifts right. For example, 0b101 lists slots 0 and 2, and a
            // warning is written only if some bit was set.
            if (!this.Rep_List.Replication_Log_check(ref list_flag, this.EventStr))
            {
              string str4 = null;
              for (int j = 0; j < 0x20; j++)
              {
                if ((list_flag & 1) == 1)
                {
                  str4 = str4 + "\r\n[" + this.Rep_Thre.Thre_Data.Replication_List[j].My_Folder_Path + "] -> [" + this.Rep_Thre.Thre_Data.Replication_List[j].Send_Host_Name + "]";
                }
                list_flag = list_flag >> 1;
              }
              if (str4 != null)
              {
                EventLog.WriteEntry(this.EventStr.Source_Names, this.EventStr.EventID_1000[9] + str4, EventLogEntryType.Warning, 0x3f1, 0);
              }
            }
          }
          else
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[7], 0x3ef);
            LCD_Display.LCD_Error_display();
            // After a failed list read the service still starts its threads; it exits only if
            // recording the SystemError status also fails.
            if (!this.Rep_List.Replication_Status_Add("Error", ListFile.ReplicationStatus.SystemError))
            {
              EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_3000[9], 0xbc1);
              Environment.Exit(-1);
            }
          }
          // Interval 2.2 s. Start followed by Enabled = false leaves the timer stopped until
          // Flag_Set enables it.
          this.timer1.Interval = 2200.0;
          this.timer1.Start();
          this.timer1.Enabled = false;
          this.thread_queue = new Thread(new ThreadStart(this.Rep_Thre.QueueBuffer_Control));
          this.thread_rsync = new Thread(new ThreadStart(this.Rep_Thre.Rsync_Control));
          this.thread_lcdDisplay = new Thread(new ThreadStart(this.Rep_Thre.LcdDisplay_Control));
          // Run flags are set before the threads start, so their loops see true from the first
          // check. Del_Make_Time gives timer1_Elapsed its reference time.
          this.Rep_Thre.thread_flag = true;
          this.Rep_Thre.Rsync_obj.Rsycn_flag = true;
          this.Rep_Thre.Rsync_Com.Sonar_flag = true;
          this.Rep_Thre.Del_Make_Time = DateTime.Now;
          this.thread_queue.Start();
          this.thread_rsync.Start();
          this.thread_lcdDisplay.Start();
        }

        /// <summary>
        /// Stops the timer, signals eventExit and clears the run flags so the workers leave their
        /// loops and a running ls_sonar_w.exe child is killed. The sleep timer is then interrupted.
        /// </summary>
        protected override void OnStop()
        {
          this.timer1.Stop();
          this.Rep_Thre.eventExit.Set();
          this.Rep_Thre.thread_flag = false;
          this.Rep_Thre.Rsync_obj.Rsycn_flag = false;
          this.Rep_Thre.Rsync_Com.Sonar_flag = false;
          try
          {
            if (this.Rep_Thre.sleeptimer != null)
            {
              RsyncModule.SleepTimer sleeptimer;
              // timerBreak runs while the sleeptimer's lock is held; an exception here is logged
              // so the joins below still happen.
              Monitor.Enter((object) (sleeptimer = this.Rep_Thre.sleeptimer));
              try
              {
                this.Rep_Thre.sleeptimer.timerBreak();
              }
              finally
              {
                Monitor.Exit((object) sleeptimer);
              }
            }
          }
          catch (Exception exception)
          {
            string message = exception.Message;
            EventUtil.Error(this.EventStr.Error_Source_Names, message, 0x138c);
          }
          // Waits 5 s for the queue thread and 15 s for the rsync thread, logging and aborting
          // each one that has not finished.
          if (!this.thread_queue.Join(0x1388))
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[0x13], 0x3fb);
            this.thread_queue.Abort();
          }
          if (!this.thread_rsync.Join(0x3a98))
          {
            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[30], 0x406);
            this.thread_rsync.Abort();
          }
          string str2 = "Replication Service End";
          EventLog.WriteEntry(this.EventStr.Source_Names, str2, EventLogEntryType.Information, 0x2711, 0);
        }

        /// <summary>
        /// Compares the Seconds component (0–59) of the time since Del_Make_Time with 1. For
        /// example, 2.5 s gives 2, which clears Top_Folder, Del_Make_Folder and Del_Make_flag and
        /// disarms the timer; 1.8 s gives 1 and waits for the next 2.2 s tick.
        /// </summary>
        private void timer1_Elapsed(object sender, ElapsedEventArgs e)
        {
          if ((DateTime.Now - this.Rep_Thre.Del_Make_Time).Seconds > 1)
          {
            this.Rep_Thre.Top_Folder.Clear();
            this.Rep_Thre.Del_Make_Folder.Clear();
            this.Rep_Thre.Del_Make_flag = false;
            this.timer1.Enabled = false;
          }
        }

        /// <summary>
        /// Releases designer components when disposing, then lets the base service dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
          if (disposing && (this.components != null))
          {
            this.components.Dispose();
          }
          base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the 32 watchers and timer1 and attaches timer1_Elapsed; OnStart later gives each
        /// used watcher its path and handlers.
        /// </summary>
        private void InitializeComponent()
        {
          for (int i = 0; i < 0x20; i++)
          {
            this.fileSystemWatchers[i] = new FileSystemWatcher();
            this.fileSystemWatchers[i].BeginInit();
            this.fileSystemWatchers[i].EnableRaisingEvents = true;
            this.fileSystemWatchers[i].EndInit();
          }
          this.timer1 = new System.Timers.Timer();
          this.timer1.BeginInit();
          this.timer1.Enabled = true;
          this.timer1.Elapsed += new ElapsedEventHandler(this.timer1_Elapsed);
          base.ServiceName = "Service1";
          this.timer1.EndInit();
        }
    }
}
