/*
 * Runs the controller as a Windows service. OnStart starts two threads: a startup thread and a
 * thread that polls the power button every 100 ms. The startup thread loads the settings,
 * initializes Micon, hooks file, network and cooling-failure events and opens a named pipe, then
 * loops. Each pass of that loop ticks the ControllerIntervals counters, runs the sleep-mode, LCD
 * date and disk capacity tasks whose counters have run out, and sleeps mainInterval milliseconds.
 * A cooling failure sets a static flag that makes the loop count down shutdownDelay and then force
 * a shutdown; holding the power button for about 10 s forces one as well. OnStop clears
 * doMonitoring to end both loops, then unhooks the watchers and handlers.
 */
using SelreNex;
using GarriNix;
using MiriNex;
using AltaLin;
using LorreRio;
using LanbeLixLibrary;
using QuaviMex;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

namespace BufController
{
    /// <summary>
    /// Groups the three periodic counters that DoRegularMonitoring reads, so one Tick call advances
    /// all of them; each counter is built from a count read from LanbeLixMicon.items.interval.
    /// </summary>
    public class ControllerIntervals
    {
        public TimeInterval SleepModeCheck;
        public TimeInterval UpdateDate;
        public TimeInterval UpdateDiskCapacity;

        public ControllerIntervals()
        {
            // Counts are in main-loop passes, not time: a count of 6 with a mainInterval of 10 s
            // runs the task about once a minute, plus the time each pass itself takes.
            SleepModeCheck = new TimeInterval(LanbeLixMicon.items.interval.sleepMode);
            UpdateDate = new TimeInterval(LanbeLixMicon.items.interval.lcdClock);
            UpdateDiskCapacity = new TimeInterval(LanbeLixMicon.items.interval.hddCapacity);

            intervals.Add(SleepModeCheck);
            intervals.Add(UpdateDate);
            intervals.Add(UpdateDiskCapacity);
        }

        public void ResetAll()
        {
            intervals.ForEach((i) => i.Reset());
        }

        public void Tick()
        {
            intervals.ForEach((i) => i.Tick());
        }

        /// <summary>
        /// Holds the same objects as the three public fields, so ticking through the list moves the
        /// counters that DoRegularMonitoring checks.
        /// </summary>
        List<TimeInterval> intervals = new List<TimeInterval>();
    }

    /// <summary>
    /// Countdown in whole ticks: Reset loads the configured count, Tick subtracts one, and Elapsed
    /// is true once the value is at or below zero. With a count of 3, the third Tick after a Reset
    /// leaves 0 and Elapsed turns true; a count of 0 or less is elapsed at once, before any Tick.
    /// </summary>
    public class TimeInterval
    {
        public TimeInterval(int value)
        {
            interval = value;
            Reset();
        }

        public void Reset()
        {
            current = interval;
        }

        public void Tick()
        {
            // There is no lower bound, so the value keeps falling below zero until Reset, and
            // Elapsed stays true meanwhile.
            current--;
        }

        public bool Elapsed()
        {
            return current <= 0;
        }

        /// <summary>
        /// Value restored by every Reset; fixed at construction.
        /// </summary>
        int interval = 0;
        /// <summary>
        /// Ticks left before Elapsed turns true.
        /// </summary>
        int current = 0;
    }

    public class Service : ServiceBase
    {
        /// <summary>
        /// Folder checked for the debug-log marker file; the file's existence switches logging to
        /// level 8, and its removal switches it to level 5.
        /// </summary>
        private static readonly string EnableBufControllerDebugLogPath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/";
        private const string EnableBufControllerDebugLogFilename = "EnableBufControllerDebugLog.txt";
        /// <summary>
        /// Windows service flag ORed into ServiceBase's accepted commands in the constructor, so
        /// the service control manager sends preshutdown notices.
        /// </summary>
        private const int SERVICE_ACCEPT_PRESHUTDOWN = 0x100;
        /// <summary>
        /// Control code of the preshutdown notice; it reaches OnCustomCommand.
        /// </summary>
        private const int SERVICE_CONTROL_PRESHUTDOWN = 0x0000000F;
        private System.ComponentModel.IContainer components = null;
        private EventLog eventLog;

        /// <summary>
        /// Static because the static cooling-failure handler resets it; it is created in
        /// ReadSettingFiles and counted down only while orderedToForceShutdown is set.
        /// </summary>
        private static TimeInterval shutdownDelay;
        /// <summary>
        /// Milliseconds slept between monitoring passes: the configured seconds times 1000.
        /// </summary>
        private int mainInterval;

        /// <summary>
        /// Cleared by OnStop; both the monitoring loop and the power button loop test it before
        /// each pass.
        /// </summary>
        private bool doMonitoring = true;
        /// <summary>
        /// Set or cleared by the cooling-failure handler on another thread; read and cleared by
        /// DoRegularMonitoring.
        /// </summary>
        private static bool orderedToForceShutdown = false;
        private FileSystemWatcher settingFileWatcher = null;
        private FileSystemWatcher errorActionFileWatcher = null;
        private FileSystemWatcher lcdFreeMessageFileWatcher = null;
        /// <summary>
        /// Built as a field initializer, so it reads LanbeLixMicon.items before
        /// ReadSettingFiles has reloaded the file; later setting changes do not rebuild these
        /// intervals.
        /// </summary>
        private ControllerIntervals intervals = new ControllerIntervals();
        /// <summary>
        /// Startup thread, which ends up running DoRegularMonitoringLoop; OnStop waits on it.
        /// </summary>
        private Thread Mainthread = null;
        /// <summary>
        /// One server stream is reused for every client, because ConnectionCallback waits on it
        /// again after each connection.
        /// </summary>
        private NamedPipeServerStream pipeServer;
        private FileSystemWatcher enableDebugLogWatcher = new FileSystemWatcher();

        public Service()
        {
            InitializeComponent();
            try
            {
                // Sets the starting log level from the marker file. Only level 8 is set here, so
                // without the file the logger keeps whatever level it starts with.
                if (File.Exists(EnableBufControllerDebugLogPath + EnableBufControllerDebugLogFilename))
                {
                    Logger.Instance.SetLogLevel(8);
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
            // Reacts only to file-name events (create, delete) for the marker file;
            // DebugLogFileCheck re-reads whether the file exists rather than relying on the event
            // type.
            enableDebugLogWatcher.Path = EnableBufControllerDebugLogPath;
            enableDebugLogWatcher.Filter = EnableBufControllerDebugLogFilename;
            enableDebugLogWatcher.EnableRaisingEvents = true;
            enableDebugLogWatcher.IncludeSubdirectories = false;
            enableDebugLogWatcher.NotifyFilter = (NotifyFilters.FileName);
            enableDebugLogWatcher.Created += DebugLogFileCheck;
            enableDebugLogWatcher.Deleted += DebugLogFileCheck;

            // Up to 11 attempts (retryCount 0 through 10), with a 3 s sleep after each failure, so
            // giving up can take about 33 s. The first attempt that throws nothing returns, so the
            // error below is logged only when every attempt fails.
            int retryMax = 10;
            for (int retryCount = 0; retryCount <= retryMax; retryCount++)
            {
                try
                {
                    // If ServiceBase has a private instance field named acceptedCommands, the
                    // preshutdown flag is ORed into its current value by reflection. When GetField
                    // finds no such field, nothing changes and the constructor still returns as if
                    // it had succeeded.
                    FieldInfo iFieldAcceptedCommands = typeof(ServiceBase).GetField("acceptedCommands", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (iFieldAcceptedCommands != null)
                    {
                        int iAcceptedCommands = (int)iFieldAcceptedCommands.GetValue(this);
                        iFieldAcceptedCommands.SetValue(this, iAcceptedCommands | SERVICE_ACCEPT_PRESHUTDOWN);
                    }
                    // success
                    return;
                }
                catch (Exception e)
                {
                    Logger.ExceptionError(e);
                    Thread.Sleep(3000); // 3 sec, wait for processing ServiceBase
                }
            }
            Logger.Error("PRESHUTDOWN event registration failed.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CanShutdown lets system shutdown reach OnShutdown; ServiceName must equal the name given
        /// in ProjectInstaller.
        /// </summary>
        private void InitializeComponent()
        {
            this.eventLog = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog)).BeginInit();
            // BufController
            this.CanShutdown = true;
            this.ServiceName = "BufController";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog)).EndInit();

        }

        // サービスに来たリクエストを処理するメソッド。OSからのリクエストで始まる。
        #region Service Requests
        protected override void OnStart(string[] args)
        {
            Logger.Notice("Service launch.");

            // Startup work runs on Mainthread so OnStart returns at once. The power button thread
            // is not kept in a field, so OnStop can end it only through doMonitoring.
            Mainthread = new Thread(StartupThread);
            Mainthread.Start();
            Thread powerButtonThread = new Thread(PowerButtonMonitoringThread);
            powerButtonThread.Start();
        }

        void StartupThread()
        {
            // Order matters. ReadSettingFiles sets mainInterval and shutdownDelay before the
            // handler that resets shutdownDelay is hooked and before the loop uses them. Micon is
            // initialized before the first LCD message. The pipe server opens before
            // DoRegularMonitoringLoop because that loop returns only once doMonitoring is cleared.
            // Most steps catch and log their own exceptions, so one failure does not stop the
            // later ones.
            ReadSettingFiles();
            InitializeMicon();
            ShowFreeMsg();
            StartMonitoringFiles();
            StartMonitoringNetwork();
            WriteBootUpEventLog();
            SendBootupMail();
            SetCoolingFailureEventHandler();
            BootUpNamedPipeServer();

            DoRegularMonitoringLoop();
        }

        void PowerButtonMonitoringThread()
        {
            try
            {
                using (var bt = new PriteTorWrapper())
                {
                    // buttonstatus holds the previous reading, so the buzzer sounds only on the
                    // change from not pressed to pressed, not on every pass while the button is
                    // held.
                    var buttonstatus = BT_BUTTON_STATUS.BN_NOT_PRESSED;
                    var powerbuttonpushed = false;
                    var powerButtonCount = 0;
                    while (doMonitoring)
                    {
                        // Tested before the new reading, so the first increment comes on the pass
                        // after the press was seen, and the 10000 mark is reached 100 passes after
                        // it.
                        if (powerbuttonpushed)
                        {
                            // Each pass is about 100 ms, so 10000 means about 10 s of holding. The
                            // count starts again from zero when the button is released.
                            powerButtonCount += 100;

                            if (powerButtonCount >= 10000)
                            {
                                Logger.Notice("ForceShutdown");
                                ForceShutdown();
                                // Leaves the loop after the forced shutdown, whose OnStop has
                                // already cleared doMonitoring.
                                break;
                            }
                        }
                        var newstatus = BT_BUTTON_STATUS.BN_NOT_PRESSED;
                        bt.GetPowerButtonStatus(out newstatus);
                        if ((newstatus == BT_BUTTON_STATUS.BN_PRESSED) && (buttonstatus != newstatus))
                        {
                            powerbuttonpushed = true;
                            AltaLin.Micon.BuzzerOnBoot(bt);
                        }
                        else if (newstatus != BT_BUTTON_STATUS.BN_PRESSED)
                        {
                            powerbuttonpushed = false;
                            powerButtonCount = 0;
                        }
                        buttonstatus = newstatus;
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from creating PriteTorWrapper, ends power button
                // polling for the rest of the service's run.
                Logger.ExceptionError(e);
            }
        }

        // BufControllerサービス開始時に設定ファイルを読み込む
        void ReadSettingFiles()
        {
            try
            {
                // All three reloads share one try, so an exception from LanbeLixMicon.Reload skips
                // the later steps and leaves mainInterval and shutdownDelay as they were
                // (mainInterval is 0 on first start).
                LanbeLixMicon.Reload();
                // The setting is in seconds; 5 becomes 5000 ms for Thread.Sleep.
                mainInterval = LanbeLixMicon.items.interval.mainInterval * 1000;
                // Builds a fresh countdown, so any progress made on an earlier one is dropped.
                shutdownDelay = new TimeInterval(LanbeLixMicon.items.interval.shutdownDelay);
                LanbeLixActionList.Reload();
                LcdFreeMessageFile.Reload();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        void InitializeMicon()
        {
            try
            {
                Micon.Initialize();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        void ShowFreeMsg()
        {
            try
            {
                Micon.UpdateLcdFreeMessage();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // 強制シャットダウンを行う
        void ForceShutdown()
        {
            // Writes the event log entry first, then lets OnStop stop the loops and watchers, and
            // only then launches shutdown.exe. WriteShutdownEventLog and CallShutdownExe catch
            // their own errors; an exception escaping OnStop skips the launch.
            try
            {
                WriteShutdownEventLog();
                OnStop();
                CallShutdownExe();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // シャットダウン開始ログの記録
        void WriteShutdownEventLog()
        {
            try
            {
                WriteInfoEventLog(300, "Shutting down start"); // ID : 300 WRITE_EVENTID_SYSTEM_PWOFF_INIT
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        void WriteInfoEventLog(int eventId, string description)
        {
            string eventSourceName = "EventCreate";
            // Writes an Information entry to the Application log under the source EventCreate,
            // registering the source first if it is missing; registering needs administrative
            // rights, which the LocalSystem account set in ProjectInstaller has. Errors are logged
            // here rather than thrown.
            try
            {
                if (!EventLog.SourceExists(eventSourceName))
                {
                    EventLog.CreateEventSource(eventSourceName, "Application");
                }
                EventLog.WriteEntry(eventSourceName, description, EventLogEntryType.Information, eventId);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // 「shutdown」コマンドの呼出し
        void CallShutdownExe()
        {
            try
            {
                // Starts the program without a window and without the shell, and does not wait for
                // it to exit.
                var startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/shutdown.exe", "shutdown");
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                Process.Start(startInfo);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // 「BufBoot」コマンドの呼出し
        void CallBufBoot()
        {
            try
            {
                // Launched the same way as shutdown.exe but with no arguments; SendBootupMail
                // calls it only when no BufBoot process is running.
                var startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BufBoot.exe", "");
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                Process.Start(startInfo);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // 各設定ファイルの監視開始
        void StartMonitoringFiles()
        {
            try
            {
                // An existing watcher ends the method here, before the later watchers are looked
                // at.
                if (settingFileWatcher != null)
                {
                    return;
                }
                settingFileWatcher = new FileSystemWatcher();
                // Setting Path throws ArgumentException when the folder does not exist; that case
                // is logged at debug level below, and no watcher after it is created.
                settingFileWatcher.Path = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";
                settingFileWatcher.Filter = "micon.xml";
                // 変更されやすいプロパティ。見た目はどちらも同じだった
                settingFileWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.LastWrite);
                // Both Created and Changed trigger a reload, since a file can be replaced or
                // rewritten in place; one save can raise several events, and each causes its own
                // reload.
                settingFileWatcher.Created += EditSettingFile;
                settingFileWatcher.Changed += EditSettingFile;

                // 監視の開始
                settingFileWatcher.EnableRaisingEvents = true;

                if (errorActionFileWatcher != null)
                {
                    return;
                }
                errorActionFileWatcher = new FileSystemWatcher();
                errorActionFileWatcher.Path = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";
                errorActionFileWatcher.Filter = "ErrorAction.xml";
                // 変更されやすいプロパティ。見た目はどちらも同じだった
                errorActionFileWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.LastWrite);
                errorActionFileWatcher.Created += EditErrorActionFile;
                errorActionFileWatcher.Changed += EditErrorActionFile;

                // 監視の開始
                errorActionFileWatcher.EnableRaisingEvents = true;

                if (lcdFreeMessageFileWatcher != null)
                {
                    return;
                }
                lcdFreeMessageFileWatcher = new FileSystemWatcher();
                lcdFreeMessageFileWatcher.Path = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/var/";
                lcdFreeMessageFileWatcher.Filter = "lcdmsglist.txt";
                // 変更されやすいプロパティ。見た目はどちらも同じだった
                lcdFreeMessageFileWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.LastWrite);
                // Unlike the other two watchers, this one also handles Deleted, so removing the
                // message list reloads it and refreshes the LCD.
                lcdFreeMessageFileWatcher.Created += EditLcdFreeMessageFile;
                lcdFreeMessageFileWatcher.Deleted += EditLcdFreeMessageFile;
                lcdFreeMessageFileWatcher.Changed += EditLcdFreeMessageFile;

                // 監視の開始
                lcdFreeMessageFileWatcher.EnableRaisingEvents = true;
            }
            catch(ArgumentException e)
            {
                Logger.Debug(e.Message);
            }
            catch(Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        private void EditSettingFile(object source, FileSystemEventArgs e)
        {
            // Runs on a watcher thread alongside the monitoring loop. It reloads micon.xml and
            // applies it through ReflectSettingFile, but does not rebuild mainInterval,
            // shutdownDelay or the ControllerIntervals counters.
            try
            {
                LanbeLixMicon.Reload();
                AltaLin.Micon.ReflectSettingFile();
            }
            catch (Exception x)
            {
                Logger.ExceptionError(x);
            }
        }

        private void EditErrorActionFile(object source, FileSystemEventArgs e)
        {
            try
            {
                // Only the action list is reloaded; nothing on the LCD is refreshed.
                LanbeLixActionList.Reload();
            }
            catch (Exception x)
            {
                Logger.ExceptionError(x);
            }
        }

        private void EditLcdFreeMessageFile(object source, FileSystemEventArgs e)
        {
            try
            {
                // Reloads the list before UpdateLcdFreeMessage so the LCD shows the new contents;
                // this also runs when the file is deleted.
                LcdFreeMessageFile.Reload();
                AltaLin.Micon.UpdateLcdFreeMessage();
            }
            catch (Exception x)
            {
                Logger.ExceptionError(x);
            }
        }

        void StartMonitoringNetwork()
        {
            try
            {
                // Both events lead to the same LCD network refresh; NetworkChange raises them on
                // threads other than the monitoring loop.
                System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
                System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // IPアドレスが変わったときのイベント
        void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            try
            {
                Micon.UpdateLcdNetworkStatus();
            }
            catch (Exception x)
            {
                Logger.ExceptionError(x);
            }
        }

        // NICによりネットワーク有効・無効が変わったときのイベント
        void NetworkChange_NetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
        {
            try
            {
                Micon.UpdateLcdNetworkStatus();
            }
            catch (Exception x)
            {
                Logger.ExceptionError(x);
            }
        }

        void WriteBootUpEventLog()
        {
            try
            {
                // Event ID 1 is written at start, while ForceShutdown writes ID 300.
                WriteInfoEventLog(1, "Starting Tera");
                Logger.Debug("Starting Tera");
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // 起動メールを送る
        void SendBootupMail()
        {
            try
            {
                // Any running BufBoot process ends the method before the launch and before the
                // boot mail, so mail goes out only from a start that also launched BufBoot.
                Process[] bufBootProcesses = Process.GetProcessesByName("BufBoot");
                if (bufBootProcesses.Length != 0)
                {
                    return;
                }
                CallBufBoot();

                // （起動時に送るメールの情報ファイルを検索）
                ValbetiaErrorStructDetail det = new ValbetiaErrorStructDetail(0, 1); // eventID : 0, level : ERROR
                ErrorAction infoAction = LanbeLixActionList.GetErrorInfoAction(det);
                // The action found for the boot event decides whether mail is sent; when sendmail
                // is false, nothing is sent.
                if (infoAction.sendmail)
                {
                    ActionSendMail mailaction = new ActionSendMail();
                    // The script argument joins forward and backward with an asterisk; for
                    // example, forward "a" and backward "b" give "a*b".
                    mailaction.DoAction(infoAction.sendmailScript.forward + "*" + infoAction.sendmailScript.backward);
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        void SetCoolingFailureEventHandler()
        {
            // Hooked after ReadSettingFiles, so shutdownDelay already exists when the handler
            // resets it.
            ErrorActionList.CoolingFailureOccured += CoolingFanFailureOccured;
        }

        public static void CoolingFanFailureOccured(object obj, CoolingFailureEventArgs e)
        {
            // Only sets or clears the flag and resets the countdown; DoRegularMonitoring does the
            // counting and the shutdown. A failure with enableShutdownOnTempError on arms the
            // shutdown without resetting shutdownDelay, so a repeated failure event keeps the
            // count already used up. A recovery, or the option being off, disarms the shutdown and
            // resets the countdown.
            if (LanbeLixMicon.items.dashboard.enableShutdownOnTempError)
            {
                if(!e.Recovery)
                {
                    orderedToForceShutdown = true;
                }
                else
                {
                    orderedToForceShutdown = false;
                    shutdownDelay.Reset();
                }
            }
            else
            {
                orderedToForceShutdown = false;
                shutdownDelay.Reset();
            }
        }

        // 名前付きパイプの起動
        void BootUpNamedPipeServer()
        {
            try
            {
                // Opens pipe BUF_CONTROLLER for both directions in byte mode, with up to 254
                // server instances. Asynchronous mode lets BeginWaitForConnection return at once,
                // so the startup thread goes on to the loop.
                pipeServer = new NamedPipeServerStream("BUF_CONTROLLER", PipeDirection.InOut, 254, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                pipeServer.BeginWaitForConnection(ConnectionCallback, this);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // 名前付きパイプのコールバック
        void ConnectionCallback(IAsyncResult ar)
        {
            try
            {
                // Completes the pending wait. Listen then serves this client on the callback
                // thread, and the next wait starts only after Listen returns or throws, so clients
                // on this stream are served one at a time.
                pipeServer.EndWaitForConnection(ar);
                var namedPipeServer = new ValbetiaNamedPipeServer();
                namedPipeServer.Listen(pipeServer);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }

            try
            {
                // Waits again in its own try, so a failure while serving a client still re-arms
                // the server; a failure here leaves no pending wait and ends pipe service.
                pipeServer.BeginWaitForConnection(ConnectionCallback, this);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        // 定期監視処理のループ
        void DoRegularMonitoringLoop()
        {
            while (doMonitoring)
            {
                // Sleep sits inside the try, so a pass that throws goes straight to the next pass
                // without sleeping; the loop ends after the pass during which doMonitoring is
                // cleared.
                try
                {
                    DoRegularMonitoring();

                    Thread.Sleep(mainInterval);
                }
                catch (Exception e)
                {
                    Logger.ExceptionError(e);
                }
            }
        }

        void DoRegularMonitoring()
        {
            // All counters tick once first, so a task with count N runs on every Nth pass after
            // its last Reset; each task resets only its own counter.
            intervals.Tick();

            if (intervals.SleepModeCheck.Elapsed())
            {
                intervals.SleepModeCheck.Reset();

                // The check fires only when its pass lands in minute 0 of an hour; a pass outside
                // that minute still resets the counter, so the check waits for the next time the
                // counter runs out. With a count of 1 and a 60 s mainInterval, about one pass per
                // hour lands in minute 0.
                if (DateTime.Now.Minute == 0)
                {
                    Micon.CheckSleepMode();
                }
            }
            if (intervals.UpdateDate.Elapsed())
            {
                intervals.UpdateDate.Reset();

                Micon.UpdateLcdDateTime();
            }
            if (intervals.UpdateDiskCapacity.Elapsed())
            {
                intervals.UpdateDiskCapacity.Reset();

                Micon.UpdateLcdDiskCapacity();
            }

            // With shutdownDelay 3, the third pass after its last reset finds it elapsed, clears
            // the flag and forces the shutdown, so the call is made once; a shutdownDelay of 0 or
            // less shuts down on the first pass.
            if (orderedToForceShutdown)
            {
                shutdownDelay.Tick();

                if (shutdownDelay.Elapsed())
                {
                    orderedToForceShutdown = false;
                    ForceShutdown();
                }
            }
        }

        protected override void OnStop()
        {
            Logger.Notice("OnStop");
            // Clearing doMonitoring first lets both loops end after their current pass. The wait
            // for Mainthread is capped at 10 s, and teardown then goes on whether or not the loop
            // has ended.
            doMonitoring = false;

            if (Mainthread != null)
            {
                Mainthread.Join(10000);
            }

            StopMonitoringFile();
            StopMonitoringNetwork();
            UnsetCoolingFailureEventHandler();

            // Runs after the loop has had time to stop and after the file, network and
            // cooling-failure sources are unhooked.
            Micon.Terminate();

            Logger.Notice("Service exit.");
        }

        void StopMonitoringFile()
        {
            // One try covers all three watchers, so an exception on one skips the rest. Each
            // watcher is disabled before its handlers are removed and it is disposed, and the
            // fields are not set back to null.
            try
            {
                if (settingFileWatcher != null)
                {
                    settingFileWatcher.EnableRaisingEvents = false;
                    settingFileWatcher.Created -= EditSettingFile;
                    settingFileWatcher.Changed -= EditSettingFile;
                    settingFileWatcher.Dispose();
                }
                if (errorActionFileWatcher != null)
                {
                    errorActionFileWatcher.EnableRaisingEvents = false;
                    errorActionFileWatcher.Created -= EditErrorActionFile;
                    errorActionFileWatcher.Changed -= EditErrorActionFile;
                    errorActionFileWatcher.Dispose();
                }
                if (lcdFreeMessageFileWatcher != null)
                {
                    lcdFreeMessageFileWatcher.EnableRaisingEvents = false;
                    lcdFreeMessageFileWatcher.Created -= EditLcdFreeMessageFile;
                    lcdFreeMessageFileWatcher.Deleted -= EditLcdFreeMessageFile;
                    lcdFreeMessageFileWatcher.Changed -= EditLcdFreeMessageFile;
                    lcdFreeMessageFileWatcher.Dispose();
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        void StopMonitoringNetwork()
        {
            try
            {
                System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
                System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        void UnsetCoolingFailureEventHandler()
        {
            try
            {
                ErrorActionList.CoolingFailureOccured -= CoolingFanFailureOccured;
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        protected override void OnShutdown()
        {
            Logger.Notice("OnShutdown");

            // System shutdown runs the same teardown as a stop; it arrives here because
            // CanShutdown is set in InitializeComponent.
            OnStop();
        }

        protected override void OnCustomCommand(int command)
        {
            // Preshutdown arrives as a custom command because the constructor added its accept
            // flag by reflection. Stop takes the service through the normal stop path, which calls
            // OnStop; every other code goes to the base class.
            if (command == SERVICE_CONTROL_PRESHUTDOWN)
            {
                Logger.Notice("OnCustomCommand(PreShutdown)");

                // OnShutdownとほぼ同じ処理ではある
                Stop();
            }
            else base.OnCustomCommand(command);
        }
        #endregion Service Requests
        /// <summary>
        /// DebugLog切り替え用ファイルの監視
        /// </summary>
        public void DebugLogFileCheck(object _obj, FileSystemEventArgs e)
        {
            try
            {
                // Reads whether the file exists instead of using the event type, so a quick create
                // followed by a delete ends at the level for the final state: level 8 with the
                // file, level 5 without it.
                if (File.Exists(EnableBufControllerDebugLogPath + EnableBufControllerDebugLogFilename))
                {
                    Logger.Instance.SetLogLevel(8);
                }
                else
                {
                    Logger.Instance.SetLogLevel(5);
                }
            }
            catch (Exception x)
            {
                Logger.ExceptionError(x);
            }
        }
    }
}
