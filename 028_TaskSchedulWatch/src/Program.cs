/*
 * Hosts the watch as a Windows service. OnStart loads the event message table, checks the
 * application folder and makes it the current directory. It then starts a one-minute timer and
 * launches CheckThread.Read_Task_Log on its own thread. Each timer tick decides whether a new hour
 * has begun and, if so, raises the thread's Log_Read_flag so the worker checks the previous hour's
 * log. OnStop clears thread_flag and waits for the worker, ProjectInstaller registers the service
 * to start automatically under LocalSystem, and Main hands the service to the Service Control
 * Manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Timers;
using System.Threading;
using System.IO;

namespace TaskSchedulWatch
{
    public class Service : ServiceBase
    {
        private Thread thread_check;
        private int Set_hour;
        private int Time_Counter;
        private System.ComponentModel.IContainer components;
        private System.Timers.Timer timer1;

        private CheckThread Check_Thre = new CheckThread();
        private ErrorString EventStr = new ErrorString();

        
        public Service()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            String xmlpath;


            //--------------------------------------------------------
            // Description :XMLfile Open
            //--------------------------------------------------------

            xmlpath = DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication/err/TaskScheduleWatch.xml";

            // Each startup failure logs an event and ends the process with exit code -1 instead of
            // returning from OnStart.
            if (!File.Exists(xmlpath))
            {
                EventStr.XML_Open_Error(xmlpath);
                System.Environment.Exit(-1);
            }

            //--------------------------------------------------------
            // Description :XMLfile read
            //--------------------------------------------------------

            if (!EventStr.XML_Reader(xmlpath))
            {
                System.Environment.Exit(-1);
            }

            //Description :Directory confirmation
            if (!Directory.Exists(DataList.ProgramFiles_Path() + DataList.StartupPath))
            {
                // This check comes after the XML load because its message text and source name
                // come from the loaded table.
                RsyncModule.EventUtil.Error(EventStr.Source_Names, EventStr.EventID_2000[3] + DataList.ProgramFiles_Path() + DataList.StartupPath,2003);
                System.Environment.Exit(-1);
            }

            //--------------------------------------------------------
            // Description :file Initialize
            //--------------------------------------------------------
            

            try
            {
                //実行パスをStartupPathに変更する。
                Directory.SetCurrentDirectory(DataList.ProgramFiles_Path() + DataList.StartupPath);
                     
                // timer settings
                this.timer1.Interval = DataList.timer_pace;
                this.timer1.Enabled = true;
                timer1.Start();                                 //スタート処理をここで行うと拡張子が.exeや.serviceでも動かすことができた。


                Time_Counter = 0;

                DateTime dt = DateTime.Now;
                // Set_hour records the starting hour, so the first check request comes when the
                // clock reaches the next hour.
                Set_hour = dt.Hour;

                // create thread settings
                thread_check = new Thread(Check_Thre.Read_Task_Log);
                // Both flags are set before Start so the worker's loop runs from its first test
                // and no pass starts right away.
                Check_Thre.thread_flag = true;     //while文を回す
                Check_Thre.Log_Read_flag = false;  //和訳：ログ読み取りフラグ
                thread_check.Start();               //スレッド開始
                
            }
            catch (Exception exception)
            {
                RsyncModule.EventUtil.ExceptionError(EventStr.Source_Names, exception, DataList.info_error_message);
                RsyncModule.EventUtil.Error(EventStr.Source_Names, EventStr.EventID_2000[4],2004);
                System.Environment.Exit(-1);
            }
        }

        protected override void OnStop()
        {
            //--------------------------------------------------------
            // Description :thread Abort
            //--------------------------------------------------------

            timer1.Stop();

            // Clearing thread_flag lets the loop end after its current sleep or pass; Join waits
            // up to 30 seconds, after which event 2005 is logged and the thread aborted.
            Check_Thre.thread_flag = false;

            if (!thread_check.Join(DataList.thread_wait))
            {
                RsyncModule.EventUtil.Error(EventStr.Source_Names, EventStr.EventID_2000[5],2005);
                thread_check.Abort();
            }
        }

        /// <summary>
        /// Runs every 60 seconds. For example, with Set_hour 13 the first tick at 14:00 sees 14,
        /// requests a pass and stores 14. At midnight, hour 0 after 23 is treated as 24, so it
        /// still counts as a later hour.
        /// </summary>
        private void timer1_Elapsed(object sender, ElapsedEventArgs e)
        {
            Time_Counter++;

            DateTime dt = DateTime.Now;
            int check_hour = dt.Hour;
            if (Set_hour == 23 && check_hour == 0)
            {
                check_hour = 24;
            }

            if (check_hour > Set_hour)
            {
                Check_Thre.Log_Read_flag = true;
                Set_hour = dt.Hour;
                Time_Counter = 0;
            }
            else if (check_hour < Set_hour)  //hour is over
            {
                // A clock moved back only resyncs Set_hour without requesting a pass.
                Set_hour = dt.Hour;
            }

            // Time_Counter resets only when a pass is requested, so 111 ticks without one, about
            // 111 minutes at the one-minute pace, force a pass.
            if (Time_Counter > 110)
            {
                Check_Thre.Log_Read_flag = true;
                Set_hour = dt.Hour;
                Time_Counter = 0;
            }

            //タイマーの実装は直接ここで行うと上手くいかない
            //thread_checkで処理しないとダメみたい・・・



        }

        /// <summary>
        /// 使用されているリソースに、後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード
       
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.timer1 = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
            // 
            // Timer 
            // 
            // timer for schedule watching
            this.timer1.Enabled = true;
            this.timer1.Elapsed += new ElapsedEventHandler(this.timer1_Elapsed);
            // 
            // Service
            // 
            this.ServiceName = "TaskScheduleWatch";
            ((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();

        }
        #endregion

    }

    /// <summary>
    /// RunInstaller lets the installer tool find this class; the service name it registers matches
    /// the ServiceName set in Service.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private System.ComponentModel.IContainer components;

        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller serviceInstaller;

        /// <summary>
        /// 使用されているリソースに、後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller
            // 
            this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            // 
            // serviceInstaller
            // 
            this.serviceInstaller.Description = "TaskScheduleLogWatch_Service";
            this.serviceInstaller.DisplayName = "Task Schedule Watch";
            this.serviceInstaller.ServiceName = "TaskScheduleWatch";
            this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller,
            this.serviceInstaller});

        }

        #endregion

        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }

    static class Program
    {

        /// <summary>
        /// ServiceBase.Run blocks while the service runs and is meant to be called in a process
        /// started by the Service Control Manager.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
            { 
                new Service() 
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
