/*
 * Monitors the device's fans, temperatures, drives, power supply, Windows Backup events, CMOS
 * settings and online-update flags as a Windows service, and reports error and recovery entries to
 * a controller over a named pipe. OnStart hands off to StartupThread, which reads the setting
 * files, clears old boot-status and hdoff files, sizes the per-fan and per-bay state, records
 * which bays hold drives, hooks file, network and event-log callbacks, runs one forced pass, opens
 * the dashboard pipe and then loops until OnStop. Each pass holds the nasInfo lock, clears
 * errorInformation, lets every enabled check add entries and update nasInfo, sends the entries to
 * the controller and, once a dashboard has sent Init, pushes changed nasInfo to it. hddStatus
 * carries per-bay flags from pass to pass, while registry keys and hdoff/hdfail marker files
 * record drives that are broken, powered off or marked to fail.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Text;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Management;

using System.Linq;
using System.IO;
using System.IO.Pipes;

using Microsoft.Win32; 

using QuaviMex;
using LanbeLixLibrary;
using LorreRio;
using SelreNex;
using ValbetiaWinInfoLibrary;
using MiriNex;

namespace ZenriTec
{
    /// <summary>
    /// Keeps all monitoring state in instance fields shared by several threads: the start-up thread
    /// that becomes the monitoring loop, the FileSystemWatcher, NetworkChange and EventLog
    /// callbacks, the dashboard pipe callback and the thread-pool work started for hot-swapped
    /// drives. nasInfo doubles as the lock object for monitoring passes and network refreshes, and
    /// forciblyMonitorLockObject guards only the forced-pass flag.
    /// </summary>
    public class Service : ServiceBase
    {
        // -------------------------------------------------------------
        /// <summary>
        /// Boot status file directory
        /// </summary>
        private static readonly System.String VarFolderPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/var/";
        /// <summary>
        /// When this file exists at construction, enableRecheckBrokenHdd is cleared and
        /// DoCheckHddStatus stops asking the registry whether a drive was recorded as broken. Only
        /// its existence matters, and it is checked once rather than watched, so adding or removing
        /// it takes effect at the next service start.
        /// </summary>
        private static readonly System.String DisableCheckBrokenHddPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/DisableCheckBrokenHdd.txt";
        /// <summary>
        /// Folder watched by enableDebugLogWatcher; it is joined directly with
        /// EnableZenriTecDebugLogFilename to form the flag path, which is why it ends with a slash.
        /// </summary>
        private static readonly System.String EnableZenriTecDebugLogPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/";
        /// <summary>
        /// Only the existence of this file is checked: present raises the log level to
        /// DebugLogLevel, absent drops it to InfoLogLevel, both at construction and whenever
        /// DebugLogFileCheck runs.
        /// </summary>
        private const System.String EnableZenriTecDebugLogFilename = "EnableZenriTecDebugLog.txt";
        /// <summary>
        /// Parent key for broken-drive records. SetRegistoryBrokenHdd and GetRegistoryBrokenHdd
        /// append a backslash and productName_signature, so each drive identity gets its own subkey
        /// whose default value marks it broken across restarts.
        /// </summary>
        private const System.String REG_ENTORY_BROKENHDD = "HKEY_LOCAL_MACHINE\\SOFTWARE\\PELNOTIA\\BUFSERVICE\\BROKENHDD";
        /// <summary>
        /// Read once by InitializeNasInfo through GetPrivateProfileString; the Version key of its
        /// HDD section becomes SystemInfo.FwVersion, with 0.00 when the file or key is missing.
        /// </summary>
        private static readonly System.String ClientUtilIniPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/ClientUtil_Server/ClientUtil_Service.ini";

        /// <summary>
        /// Root for the daily SMART logs: both WriteSmartLog overloads write a file named
        /// YYYYMMDD.log inside SMART/YYYYMM under this folder, with month and day padded to two
        /// digits.
        /// </summary>
        private static readonly System.String LogFolderPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/log/";

        /// <summary>
        /// Pipe name of the controller
        /// </summary>
        private const System.String ControllerPipeName = "BUF_CONTROLLER";

        /// <summary>
        /// Log levels
        /// </summary>
        private const int DebugLogLevel = 8;
        /// <summary>
        /// DebugLogFileCheck sets this level when the debug flag file is gone; the constructor sets
        /// no level when the file is absent, so the logger keeps its own starting level until the
        /// first watcher event.
        /// </summary>
        private const int InfoLogLevel = 5;

        /// <summary>
        /// Windows backup event log values
        /// </summary>
        private const uint BackupEventTypeError = 1;
        /// <summary>
        /// Compared with the EventType property of Win32_NTLogEvent in DoCheckWindowsBackup; a
        /// backup event of this type marks the backup status Error whatever its event code.
        /// </summary>
        private const uint BackupEventTypeInformation = 3;
        /// <summary>
        /// Only an event of type BackupEventTypeInformation carrying this code counts as a
        /// completed backup; other information events are skipped when choosing the status.
        /// </summary>
        private const uint BackupCompletedEventCode = 14;

        // system information --------------------------------------------
        /// <summary>
        /// Dashboard driver start-up state
        /// true: start-up
        /// </summary>
        private System.Boolean dashboardIsRunning = false;

        /// <summary>
        /// Should diagnose immediately after the Dashboard activation?
        /// true: diagnosis immediately
        /// </summary>
        private System.Boolean forciblyMonitor = false;

        /// <summary>
        /// availability RAID card flag 
        /// true: uses a RAID card
        /// </summary>
        private bool hasRAIDCard = false;

        /// <summary>
        /// Maximum number of HDD of the device
        /// </summary>
        private int maxHdd;

        /// <summary>
        /// Number of Fan of the device
        /// </summary>
        private int numberOfFan;

        /// <summary>
        /// Number of Network Interface of the device 
        /// </summary>
        private int numberOfNetworkIF;

        // -------------------------------------------------------------
        // It is a value acquired from a micon setting file.
        /// <summary>
        /// Main monitoring execution interval [msec(mili second)]
        /// </summary>
        private int miconMainInterval;

        /// <summary>
        /// Número de retrys de Fanspeed
        /// </summary>
        private int miconFanSpeedRetry;

        /// <summary>
        /// HDD recognition wait time
        /// </summary>
        private int miconHddRecognitionWaitSleep;

        /// <summary>
        /// HDD Status wait/retry count ( 1 or more if required )
        /// </summary>
        private int miconHddStatusRetry;

        /// <summary>
        /// HDD Status wait/retry interval
        /// </summary>
        private int miconHddStatusSleep;

        /// <summary>
        /// Reloaded by EditSettingFile. When false, shutdownAllowed is false for every drive in
        /// DoCheckHddStatus and DoCheckDiskErrorEventLog, so failed drives are reported and marked
        /// but left powered.
        /// </summary>
        private bool miconEnableHddPowerOff;
        /// <summary>
        /// Together with featureSupportOnlineUpdate gates CheckNewFirmware. Because EditSettingFile
        /// reloads it, switching it in micon.xml takes effect on the next pass without a restart.
        /// </summary>
        private bool miconEnableOnlineUpdateCheck;
        /// <summary>
        /// Copied into OnlineUpdateInfo on each firmware check; true raises the new-firmware info
        /// (logged as I52) and false sends its recovery.
        /// </summary>
        private bool miconOnlineUpdateNewFW;
        /// <summary>
        /// Copied unchanged into OnlineUpdateInfo.OnlineUpdateCompletion by DoCheckNewFirmware; no
        /// other code here acts on it.
        /// </summary>
        private bool miconOnlineUpdateCompletion;
        private string miconOnlineUpdateStatus = null;
        
        // -------------------------------------------------------------
        // It is a value acquired from a feature setting file.
        private bool featureSupportPsu;     
        /// <summary>
        /// When false the CPU temperature is still read and its status reported, but its fan demand
        /// is ignored and only the drive temperature sets the fan speed.
        /// </summary>
        private bool featureEnableCpuTempCheck;
        /// <summary>
        /// A CPU reading strictly above this value demands FS_FULL and marks the CPU status Error.
        /// </summary>
        private int featureCpuTempLimit;
        /// <summary>
        /// Threshold for the fan failure E11: the slowest fan, taken as the higher of two readings,
        /// must stay below it for miconFanSpeedRetry consecutive passes before the error is raised.
        /// </summary>
        private int featureFanSpeedLimit;
        /// <summary>
        /// When true, bays empty at start-up get an hdoff file, so DoCheckHddConnection sends the
        /// not-found recovery for them; when false an empty bay raises the not-found error on every
        /// pass.
        /// </summary>
        private bool featureAllowBlankBay;
        /// <summary>
        /// Platform name from the feature file, defaulting to Kiri. ReadSettingFiles derives RAID
        /// card use, online update, backup and CMOS support from it, and DoCheckHddStatus gives
        /// Bios its own SMART and volume handling.
        /// </summary>
        private string featurePlatform = null;
        /// <summary>
        /// Set only when SUPPORT_BACKUP is true and the platform is not Matsu.
        /// </summary>
        private bool featureSupportWindowsBackup;
        /// <summary>
        /// Set only when SUPPORT_CMOS is true and the platform is Sugi.
        /// </summary>
        private bool featureSupportCMOS;
        /// <summary>
        /// Set for the Matsu, Sugi and Bios platforms; the firmware check also needs
        /// miconEnableOnlineUpdateCheck to be true.
        /// </summary>
        private bool featureSupportOnlineUpdate;

        // -------------------------------------------------------------
        // state

        /// <summary>
        /// Number of remaining retrys of FanSpeed
        /// </summary>
        private int fanSpeedRetryCount;

        /// <summary>
        /// FanSpeed error status
        /// </summary>
        private bool fanSpeedError;

        /// <summary>
        /// HDD Status
        /// </summary>
        private HddStatus[] hddStatus;
        
        // -------------------------------------------------------------
        private NamedPipeServerStream dashboardPipe;
        /// <summary>
        /// Watches micon.xml. StartMonitoringFiles creates it once and returns early if it already
        /// exists; StopMonitoringFile detaches and disposes it.
        /// </summary>
        private FileSystemWatcher settingFileWatcher;

        /// <summary>
        /// Last speed actually applied to the fans. DetermineFanSpeedFromDriveTemperature reads it
        /// for hysteresis, and it changes only when both temperature reads succeed, so a failed
        /// read keeps the earlier band in force for the next pass.
        /// </summary>
        protected QuaviMex.BT_FAN_SPEED previousSettingFanSpeed = 0;

        /// <summary>
        /// Dispose disposes this container only when it is not null; InitializeComponent here sets
        /// only CanShutdown and ServiceName.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // -------------------------------------------------------------
        private static readonly SettingMiconFanSpeed MiconFanSpeed = LanbeLixMicon.items.fanspeed;
        /// <summary>
        /// Loop condition for DoRegularMonitoringLoop. OnStop clears it, but the loop checks it
        /// only after finishing its current pass and sleep, so the loop can outlive OnStop by up to
        /// one pass plus miconMainInterval.
        /// </summary>
        private System.Boolean doMonitoring = true;

        /// <summary>
        /// Guards forciblyMonitor. The monitoring loop holds it for a whole pass, so
        /// ConnectionCallback's Init handling waits until the running pass ends, and the flag it
        /// then sets is consumed by the following pass.
        /// </summary>
        private object forciblyMonitorLockObject = new object();

        /// <summary>
        /// Cleared at construction by the DisableCheckBrokenHdd file; while true, every status pass
        /// asks the registry whether the drive in each analysed bay was recorded as broken.
        /// </summary>
        private System.Boolean enableRecheckBrokenHdd = true;

        /// <summary>
        /// Per-check timers. Non-forced passes call Tick once, each check runs when its timer has
        /// Elapsed and resets only that timer, and a forced pass runs every check and then calls
        /// ResetAll.
        /// </summary>
        private MonitoringIntervals intervals = new MonitoringIntervals();

        /// <summary>
        /// Entries loaded from the disk error event log setting file by ReadSettingFiles, each
        /// holding an event ID, a source, a drive-number prefix and whether that number needs
        /// converting; DoCheckDiskErrorEventLog matches written event log entries against them.
        /// </summary>
        private System.Collections.Generic.List<LanbeLixLibrary.DiskErrorEventLog> diskErrorEventLog = new System.Collections.Generic.List<LanbeLixLibrary.DiskErrorEventLog>();

        // -------------------------------------------------------------
        private NasInfo nasInfo = new NasInfo();
        /// <summary>
        /// Snapshot of nasInfo as last sent to the dashboard. SetUpdatedIfChanged compares against
        /// it, and it is replaced only after a successful send, so a failed send is retried with
        /// the same changes on the next pass.
        /// </summary>
        private NasInfo previousNasInfo = new NasInfo();


        /// <summary>
        /// Entries built during the current pass. DoRegularMonitoring clears it under the nasInfo
        /// lock, each check adds either an occurrence or its recovery, and ReportEIToController
        /// sends every entry, so each pass restates the current state rather than only its changes.
        /// </summary>
        private System.Collections.Generic.List<ValbetiaErrorStructDetail> errorInformation = new System.Collections.Generic.List<ValbetiaErrorStructDetail>();

        // ------------------------------------
        private List<RebuildVolumeInfo> rebuildVolumeList = new List<RebuildVolumeInfo>();
        /// <summary>
        /// Record of one soft-RAID volume that was Rebuilding on the last status pass; the next
        /// pass compares volume number and target type against its own list to send recoveries for
        /// volumes that have left Rebuilding.
        /// </summary>
        class RebuildVolumeInfo
        {
            /// <summary>
            /// Rebuild volume number
            /// </summary>
            public System.UInt32 volumeNo { get; set; }

            /// <summary>
            /// Rebuild Target Type(ex. Drive)
            /// </summary>
            public TargetType targetType { get; set; }

            /// <summary>
            /// Rebuild target numbers(ex. Drive number)
            /// </summary>
            public Int32 targetVolume { get; set; }

            public RebuildVolumeInfo()
            {
                // A new record starts untyped; DoCheckHddStatus sets Drive when the volume has a
                // letter and None otherwise before storing it.
                targetType = TargetType.None;
            }
        }
        // ------------------------------------

        #region EventLog

        // EventLog
        private System.Diagnostics.EventLog objEventLog = new System.Diagnostics.EventLog();

        #endregion

        /// <summary>
        /// Start/stop flag of debug log output
        /// </summary>
        private FileSystemWatcher enableDebugLogWatcher = new FileSystemWatcher();


        // -------------------------------------------------------------
        /// <summary>
        /// Constructor.
        /// </summary>
        public Service()
        {
            // Sets CanShutdown and ServiceName before anything else, so the service manager also
            // calls OnShutdown when the system shuts down.
            this.InitializeComponent();

            #region Log settings
            // Errors from the two file checks are logged and construction continues, so the
            // debug-log watcher below is still set up.
            try
            {
                if (File.Exists(EnableZenriTecDebugLogPath + EnableZenriTecDebugLogFilename))
                {
                    // Debug logging starts enabled when the flag file already exists, before any
                    // monitoring runs.
                    Logger.Instance.SetLogLevel(DebugLogLevel);
                }

                if (File.Exists(DisableCheckBrokenHddPath))
                {
                    // Turns off the registry lookup of previously broken drives for the life of
                    // this process; deleting the file later has no effect until the service
                    // restarts.
                    enableRecheckBrokenHdd = false;
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }


            // The watcher raises events only for the flag file in this folder and only for
            // file-name changes, so creating or deleting the file reaches DebugLogFileCheck while
            // edits to its contents do not.
            enableDebugLogWatcher.Path = EnableZenriTecDebugLogPath;
            enableDebugLogWatcher.Filter = EnableZenriTecDebugLogFilename;
            enableDebugLogWatcher.EnableRaisingEvents = true;
            enableDebugLogWatcher.IncludeSubdirectories = false;
            enableDebugLogWatcher.NotifyFilter = NotifyFilters.FileName;

            // Both events share one handler, which rereads the file's existence instead of relying
            // on which event fired.
            enableDebugLogWatcher.Created += new FileSystemEventHandler(DebugLogFileCheck);
            enableDebugLogWatcher.Deleted += new FileSystemEventHandler(DebugLogFileCheck);
            #endregion
        }

        // -------------------------------------------------------------
        /// <summary>
        /// Surveillance service start-up process
        /// </summary>
        /// <param name="args">Start-up argument</param>
        protected override void OnStart(String[] args)
        {
            Logger.Notice("Service launch.");

            // All start-up work runs on a separate thread so OnStart returns at once; that thread
            // turns into the monitoring loop and does not return until doMonitoring is cleared.
            System.Threading.Thread th = new System.Threading.Thread(StartupThread);
            th.Start();
        }
        private void StartupThread()
        {
            // Settings are read first because every later step depends on the intervals, retry
            // counts, feature flags and platform they set.
            ReadSettingFiles();
            // Clears boot-status files left in the var folder by a previous run.
            DeleteVarFolderFiles();
            // Old hdoff markers are removed before CheckHddConnectionOnStartup creates fresh ones
            // for empty bays, so bays powered off during the last run start this run powered and
            // unmarked.
            DeleteHdOffFiles();
            // Sizes hddStatus and the fan and disk collections; every later check indexes them by
            // fan or bay number, so this must run before any check.
            InitializeNasInfo();

            // Records which bays hold drives before the first pass, so drives already present are
            // not treated as hot-swapped and re-powered by the first DoCheckHddConnection.
            CheckHddConnectionOnStartup();

            // Callbacks are hooked only after nasInfo is sized, since the network handler writes
            // into it straight away.
            StartMonitoringFiles();
            StartMonitoringNetwork();
            StartMonitoringEventLog();

            // A forced first pass runs every enabled check regardless of timers, so the controller
            // gets a complete set of entries before the dashboard can connect.
            DoRegularMonitoring(true);

            // The dashboard pipe opens after the first pass; an Init command from it later
            // triggers another forced pass.
            BootUpDashboardCommandServer();

            // Blocks this thread until OnStop clears doMonitoring.
            DoRegularMonitoringLoop();
        }

        /// <summary>
        /// Event log output
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="description"></param>
        private void WriteInfoEventLog(int eventId, string description)
        {
            // Writes an information entry to the Application log under the EventCreate source,
            // creating that source first when it does not exist; any failure is logged and
            // otherwise ignored. DoCheckHddStatus calls it with event ID 100 when an E90 SMART
            // error is confirmed.
            String sEventSource = "EventCreate";   // Event source name

            try
            {
                // Event source existence check
                if (!System.Diagnostics.EventLog.SourceExists(sEventSource))
                {
                    //If the event source hasn't been created, create it.
                    System.Diagnostics.EventLog.CreateEventSource(sEventSource, "Application");
                }
                System.Diagnostics.EventLog.WriteEntry(sEventSource, description, System.Diagnostics.EventLogEntryType.Information, eventId);
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }
        }

        /// <summary>
        /// Load the configuration file.
        /// </summary>
        private void ReadSettingFiles()
        {
            // Micon setting file.
            try
            {
                // A failed reload is logged and the values below are still read from
                // LanbeLixMicon.items, whatever it holds after the failure.
                LanbeLixMicon.Reload();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }

            // The file gives seconds while Thread.Sleep needs milliseconds, so a mainInterval of
            // 10 becomes a 10000 ms wait between passes.
            miconMainInterval = LanbeLixMicon.items.interval.mainInterval * 1000;
            miconFanSpeedRetry = LanbeLixMicon.items.interval.fanSpeedRetry;                // Unit: Times.
            // Also converted from seconds to milliseconds; MakeUnconfiguredGood sleeps this long
            // after a hot swap before calling the library.
            miconHddRecognitionWaitSleep
                = LanbeLixMicon.items.interval.hddRecognitionWaitSleep * 1000;
            miconHddStatusRetry = LanbeLixMicon.items.interval.hddStatusRetry;              // Unit: Times.
            // Unlike the two waits above, this value is used as milliseconds without conversion.
            miconHddStatusSleep = LanbeLixMicon.items.interval.hddStatusSleep;            // Unit：[msec]
            // From here on are the only micon values that EditSettingFile rereads when micon.xml
            // changes; the intervals and retry counts above stay fixed until restart.
            miconEnableHddPowerOff = LanbeLixMicon.items.dashboard.enableHddPoweroffOnHddError;
            miconEnableOnlineUpdateCheck = LanbeLixMicon.items.onlineUpdate.enableOnlineUpdateCheck;
            miconOnlineUpdateNewFW       = LanbeLixMicon.items.onlineUpdate.onlineUpdateNewFW;
            miconOnlineUpdateCompletion  = LanbeLixMicon.items.onlineUpdate.onlineUpdateCompletion;
            miconOnlineUpdateStatus      = LanbeLixMicon.items.onlineUpdate.onlineUpdateStatus;


            // The fan failure countdown starts full; DoCheckFanSpeed decrements it on each
            // low-speed pass and refills it from miconFanSpeedRetry on a normal one.
            fanSpeedRetryCount = miconFanSpeedRetry;
            

            // Feature setting file.
            try
            {
                // Each key falls back to the default shown when missing. A value that does not
                // parse throws, which skips every later assignment in this block and leaves those
                // features at their field defaults of false, zero or null.
                FeatureSettingFile setting = new FeatureSettingFile();

                featureSupportPsu = Boolean.Parse(setting.getValue("SUPPORT_PSU", "true"));
                featureEnableCpuTempCheck = Boolean.Parse(setting.getValue("ENABLE_CPUTEMP_CHECK", "true"));
                featureCpuTempLimit = Int32.Parse(setting.getValue("CPUTEMP_LIMIT", "70"));
                featureFanSpeedLimit = Int32.Parse(setting.getValue("FANSPEED_LIMIT", "700"));
                featureAllowBlankBay = Boolean.Parse(setting.getValue("ALLOW_BLANK_BAY", "true"));
                featurePlatform = setting.getValue("PLATFORM_TYPE", "Kiri");
                // Platform rules: Kiri takes the RAID card path; Bios takes the RAID card path
                // with online update; Matsu gets online update but never the backup check; Sugi
                // gets online update and, when enabled, CMOS. Any other name uses the non-RAID
                // path and can only gain the backup check.
                if ( featurePlatform == "Kiri" )
                {
                    hasRAIDCard = true;
                }
                if ( featurePlatform == "Matsu" 
                    || featurePlatform == "Sugi" 
                    || featurePlatform == "Bios" )
                {
                    featureSupportOnlineUpdate = true;
                }
                if (Boolean.Parse(setting.getValue("SUPPORT_BACKUP", "false")) == true)
                {
                    if (featurePlatform != "Matsu")
                    {
                        featureSupportWindowsBackup = true;
                    }
                }
                if (Boolean.Parse(setting.getValue("SUPPORT_CMOS", "false")) == true)
                {
                    if (featurePlatform == "Sugi")
                    {
                        featureSupportCMOS = true;
                    }
                }
                if ( featurePlatform == "Bios" )
                {
                    hasRAIDCard = true;
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }

            // DiskErrorEventLogSetting file
            try
            {
                // getList fills diskErrorEventLog through its out parameter; a failure is logged
                // and start-up continues.
                LanbeLixLibrary.DiskErrorEventLogSettingFile xmlSetting = new DiskErrorEventLogSettingFile();
                xmlSetting.getList(out diskErrorEventLog);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }


        /// <summary>
        /// All files in the boot - status directory are deleted.
        /// </summary>
        private void DeleteVarFolderFiles()
        {
            // Only files directly inside VarFolderPath are removed and subfolders are left. A
            // missing folder is logged at debug level only, while any other failure, such as a
            // file that cannot be deleted, stops the loop and is logged as an error.
            try
            {
                // delete all of file.
                string[] files = System.IO.Directory.GetFiles(VarFolderPath);
                foreach (string delfile in files)
                {
                    System.IO.File.Delete(delfile);
                }

            }
            catch (DirectoryNotFoundException e)
            {
                Logger.Debug(e.Message);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        /// <summary>
        /// Delete all hdoff files.
        /// </summary>
        private void DeleteHdOffFiles()
        {
            try
            {
                // The library decides where hdoff files live; a failure here is logged and
                // start-up continues with whatever markers remain.
                LanbeLixLibrary.HdOffFile.DeleteAll();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        /// <summary>
        /// Initialize information on the machine.
        /// </summary>
        private void InitializeNasInfo()
        {
            // Initialize by using PriteTor.
            try
            {              
                // Each check opens its own PriteTorWrapper in a using block, so one wrapper is
                // disposed before the next check opens another.
                using (PriteTorWrapper bufBt = new PriteTorWrapper())
                {
                    // system informatio
                    System.String productName;              
                    bufBt.GetModelName(out productName);
                    nasInfo.SystemInfo.ProductName = productName;

                    System.String productId;
                    bufBt.GetProductID(out productId);
                    nasInfo.SystemInfo.ProductId = productId;

                    bufBt.GetNumberOfFan(out this.numberOfFan);
                    // maxHdd sets the length of hddStatus, DiskInfoCollection and every per-bay
                    // loop; bay index i corresponds to location or marker number i + 1 in library
                    // calls.
                    bufBt.GetMaxHdd(out this.maxHdd);

                    // Initialize HddStatus instances.
                    this.hddStatus = new HddStatus[this.maxHdd];
                    // Every slot gets an object so later checks can read and write its flags
                    // without null checks.
                    for (int i = 0; i < this.hddStatus.Length; i++)
                    {
                        this.hddStatus[i] = new HddStatus();
                    }

                    // Initialize the collection.                    
                    for (int i = 0; i < this.numberOfFan; i++)
                    {                        
                        nasInfo.FanInfoCollection.Add(new FanInfo());
                    }
                  
                    for (int i = 0; i < this.maxHdd; i++)
                    {
                        nasInfo.DiskInfoCollection.Add(new DiskInfo());
                    }

                    // Cloned after the collections are sized, so the first SetUpdatedIfChanged
                    // compares lists of the same length; if the block throws earlier,
                    // previousNasInfo keeps the empty NasInfo created with the field.
                    this.previousNasInfo = nasInfo.Clone();
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }

            // Initialize by using WMI.
            try
            {
                // UserDomainName is the domain of the account the service runs under, read once at
                // start-up.
                nasInfo.SystemInfo.ComputerName = Environment.MachineName;
                nasInfo.SystemInfo.DomainName = Environment.UserDomainName;
                ManagementClass wmi = new ManagementClass("Win32_OperatingSystem");
                ManagementObjectCollection wmiCol = wmi.GetInstances();
                // Only the first Win32_OperatingSystem instance is used; a property that is
                // missing or not a string becomes an empty string.
                foreach (ManagementObject mo in wmiCol)
                {
                    var caption = mo["Caption"] as String;
                    nasInfo.SystemInfo.OsName = (caption != null) ? caption : "";
                    var version = mo["Version"] as String;
                    nasInfo.SystemInfo.OsVersion = (version != null) ? version : "";
                    var cSDVersion = mo["CSDVersion"] as String;
                    nasInfo.SystemInfo.OsCSDVersion = (cSDVersion != null) ? cSDVersion : "";
                    var locale = mo["Locale"] as String;
                    nasInfo.SystemInfo.OsLocale = (locale != null) ? locale : "";
                    break;
                }

                //---------------------------------------------------------------------------
                //	Firmware バージョンのClientUtilini情報取得
                //---------------------------------------------------------------------------
                StringBuilder sb = new StringBuilder(16);
                // The 16-character buffer caps the result: GetPrivateProfileString copies at most
                // nSize minus one characters, so a Version value longer than 15 characters is cut
                // to 15.
                GetPrivateProfileString("HDD", "Version", "0.00", sb, (uint)sb.Capacity, ClientUtilIniPath);
                nasInfo.SystemInfo.FwVersion = sb.ToString();


            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        /// <summary>
        /// Maps straight to the Win32 function; its return value, the number of characters copied,
        /// is not checked by InitializeNasInfo.
        /// </summary>
        [DllImport("KERNEL32.DLL")]
        public static extern uint
          GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            uint nSize,
            string lpFileName
        );

        /// <summary>
        /// Obtain the HDD connection situation on Startup, and initialize HddStatus.
        /// </summary>
        private void CheckHddConnectionOnStartup()
        {
            // Runs once before the first pass. It sets only hddStatus Connected, and for empty
            // bays with featureAllowBlankBay it creates hdoff markers numbered from 1.
            try
            {                
                using (PriteTorWrapper bt = new PriteTorWrapper())
                {
                    BT_HDD_INFORMATION[] hddInfo = new BT_HDD_INFORMATION[0];
                    // On failure nothing is recorded, so Connected keeps the value HddStatus
                    // starts with and the first DoCheckHddConnection compares live presence
                    // against that.
                    if (!bt.GetHddInformation(out hddInfo))
                    {
                        Logger.Error("PriteTorWrapper.GetHddInformation() failed.");
                        return;
                    }

                    // Guards the loop below, which indexes hddInfo by bay up to maxHdd.
                    if (maxHdd > hddInfo.Length)
                    {
                        Logger.Error("DoCheckHddConnection MaxHdd Error. (maxHdd > hddInfo.Length)");
                        return;
                    }
                    Boolean isHddConnected = false;                    
                    for (int i = 0; i < this.maxHdd; i++)
                    {
                        // A bay counts as connected only when the library reports HS_PRESENCE; any
                        // other presence value counts as empty.
                        isHddConnected = (hddInfo[i].presence 
                            == QuaviMex.BT_HDD_STATUS.HS_PRESENCE) ? true : false;                        
                        hddStatus[i].Connected = isHddConnected;

                        if ((isHddConnected == false)
                            && (this.featureAllowBlankBay == true))
                        {
                            LanbeLixLibrary.HdOffFile.Create(i + 1);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        /// <summary>
        /// Setting file of monitoring was begun.
        /// 
        /// [Note] File monitoring agency actuation interval (specification value): 2 seconds or less.
        /// </summary>
        private void StartMonitoringFiles()
        {
            try
            {
                // Keeps a second call from adding a second watcher and a second pair of handlers.
                if (settingFileWatcher != null)
                {
                    return;
                }


                settingFileWatcher = new FileSystemWatcher();

                // Set the directory to watch.
                settingFileWatcher.Path = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";

                // Watch the file name and time last changed of the setting file.
                settingFileWatcher.Filter = "micon.xml";
                // Created covers a file written afresh and Changed covers edits; one save can
                // raise several events, and each one reloads the whole file.
                settingFileWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.LastWrite);

                // Set the delegate to be recalled when changed.                
                settingFileWatcher.Created += new FileSystemEventHandler(EditSettingFile);
                settingFileWatcher.Changed += new FileSystemEventHandler(EditSettingFile);

                // Start monitoring.
                settingFileWatcher.EnableRaisingEvents = true;
            }
            catch(Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        /// <summary>
        /// It is a delegate called when the setting file editing.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void EditSettingFile(Object source, FileSystemEventArgs e)
        {
            // Runs on a watcher thread and updates only the power-off and online-update values;
            // intervals, retry counts and waits keep their start-up values until the service
            // restarts. It does not take the nasInfo lock, and a reload failure leaves the
            // previous values in place.
            try
            {
                LanbeLixMicon.Reload();
                miconEnableHddPowerOff = LanbeLixMicon.items.dashboard.enableHddPoweroffOnHddError;
                miconEnableOnlineUpdateCheck = LanbeLixMicon.items.onlineUpdate.enableOnlineUpdateCheck;
                miconOnlineUpdateNewFW       = LanbeLixMicon.items.onlineUpdate.onlineUpdateNewFW;
                miconOnlineUpdateCompletion  = LanbeLixMicon.items.onlineUpdate.onlineUpdateCompletion;
                miconOnlineUpdateStatus      = LanbeLixMicon.items.onlineUpdate.onlineUpdateStatus;
            }
            catch (Exception excep)
            {
                Logger.ExceptionError(excep);
            }
        }
            
        /// <summary>
        /// Monitoring network information start.
        /// </summary>        
        private void StartMonitoringNetwork()
        {
            try
            {
                // Fills the network list before subscribing, so nasInfo holds current adapter data
                // even if no change event ever arrives.
                GetNetworkInfo();

                // NetworkChange raises these events on its own threads; both handlers simply
                // rebuild the whole list.
                NetworkChange.NetworkAvailabilityChanged += 
                    new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);

                NetworkChange.NetworkAddressChanged += 
                    new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
            
        }

        /// <summary>
        /// An event occurs when a network address changes.
        /// </summary>       
        private void NetworkChange_NetworkAddressChanged(object sender, 
            EventArgs e)
        {           
            GetNetworkInfo();
        }

        /// <summary>
        /// An event occurs when work or stop is done to a network.
        /// </summary>      
        private void NetworkChange_NetworkAvailabilityChanged(object sender,
            NetworkAvailabilityEventArgs e)
        {
            GetNetworkInfo();
        }

        /// <summary>
        /// The network information.
        /// </summary>
        private void GetNetworkInfo()
        {
            try
            {
                List<WinNicInfo> nicInfoList;
                Int32 count;

                // Held while the list is rebuilt, so a monitoring pass, which holds the same lock,
                // cannot send a half-filled network list to the dashboard.
                lock (this.nasInfo)
                {                   
                    nicInfoList = ValbetiaWinInfo.GetNicInfo();

                    // The list is cleared and rebuilt from the adapters reported now, so its
                    // length follows the current adapters rather than numberOfNetworkIF.
                    nasInfo.NetworkInfoCollection.Items.Clear();

                    for (count = 0; count < nicInfoList.Count; count++)
                    {
                        nasInfo.NetworkInfoCollection.Add(new NetworkInfo());
                        // PortNo comes from the adapter's own index, so a port number and its
                        // position in the list can differ.
                        nasInfo.NetworkInfoCollection[count].PortNo = (int)nicInfoList[count].index;
                        nasInfo.NetworkInfoCollection[count].IsTeaming = nicInfoList[count].isTeaming;
                        // Only OperationalStatus.Up counts as linked; every other state, such as
                        // Down or Dormant, counts as unlinked.
                        nasInfo.NetworkInfoCollection[count].NetworkLinked 
                            = (nicInfoList[count].operationalStatus == OperationalStatus.Up) ? true : false;
                        nasInfo.NetworkInfoCollection[count].ConnectionName = nicInfoList[count].name;
                        nasInfo.NetworkInfoCollection[count].IpAddress = nicInfoList[count].ipv4Address;
                        nasInfo.NetworkInfoCollection[count].SubnetAddress = nicInfoList[count].ipv4Mask;
                        nasInfo.NetworkInfoCollection[count].DefaultGateway = nicInfoList[count].gateway;
                        nasInfo.NetworkInfoCollection[count].LinkSpeed = nicInfoList[count].speed;
                    } 
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        /// <summary>
        /// Monitoring event log starts.
        /// </summary>
        private void StartMonitoringEventLog()
        {
            //(0)Define the variables.
			String logName = "system"; 

            try
            {              
                // Event log acquisition object configuration (0)
                objEventLog.MachineName = ".";  // local computer
                // Reads the System log of the local machine; once EnableRaisingEvents is set,
                // EntryWritten fires for each new entry on a thread other than the monitoring
                // loop.
                objEventLog.Log = logName; // “System” log.

                // In checking the event log, by setting the change of event log 
                // rise event (EventLog.EntryWritten) occurs EventLog
                objEventLog.EnableRaisingEvents = true;

                // EventLog.EntryWritten the method that is called when an event occurs to set
                objEventLog.EntryWritten += new System.Diagnostics.EntryWrittenEventHandler(EventLog_EventWrote);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }


        /// <summary>
        /// Input the event.
        /// </summary>       
        private void EventLog_EventWrote(object sender,
            System.Diagnostics.EntryWrittenEventArgs e)
        {
            // MEMO : Machine Log Win ver 2.0 
            // Don't use "System Event Log" by Specification.
            try
            {
                // The handler takes and releases the nasInfo lock without acting on the entry, so
                // System log writes change no monitoring state.
                lock (this.nasInfo)
                {
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }

        }

        /// <summary>
        /// Conduct a regular inspection.
        /// 
        /// Execute the inspection without fail immediately after the start-up.
        /// Because the inspection processing may occur in addition to the interval timer.
        /// Confusion is thus generated when process is done being interlinked each inspection processing
        /// and acquired/changing the data.
        /// </summary>
        /// <param name="force">
        /// true : Inspect even if do not set it to tick.</param>
        private void DoRegularMonitoring(System.Boolean force)
        {
            // One monitoring pass, run under the nasInfo lock so network callbacks cannot change
            // nasInfo between the checks and the send to the dashboard.
            try
            {
                // Synchronize with event processing.
                lock (this.nasInfo)
                {                   
                    // Cleared first so this pass reports only what its own checks find; a check
                    // skipped by its timer adds no entry this pass.
                    errorInformation.Clear();
                    if (force == false)
                    {
                        // Forced passes do not advance the timers; the ResetAll after the lock
                        // restarts them instead.
                        intervals.Tick();
                    }

                    if ((force == true) || (intervals.FanSpeed.Elapsed() == true))
                    {
                        intervals.FanSpeed.Reset();
                        // Each Check method catches its own exceptions, so one failing check does
                        // not stop the remaining checks or the report at the end of the pass.
                        this.CheckFanSpeed();
                    }

                    if ((force == true) || (intervals.Temperature.Elapsed() == true))
                    {
                        intervals.Temperature.Reset();
                        this.CheckTemperature();
                    }

                    if ((force == true) || (intervals.HddConnection.Elapsed() == true))
                    {
                        intervals.HddConnection.Reset();
                        // Connection runs before status so the ConnectionError, Connected and
                        // PowerOn flags that DoCheckHddStatus reads are from this pass.
                        this.CheckHddConnection();
                    }

                    if ((force == true) || (intervals.HddStatus.Elapsed() == true))
                    {
                        intervals.HddStatus.Reset();
                        this.CheckHddStatus();
                    }

                    // A disabled feature skips both the check and its timer reset.
                    if (this.featureSupportPsu == true)
                    {
                        if ((force == true) || (intervals.Psu.Elapsed() == true))
                        {
                            intervals.Psu.Reset();
                            this.CheckPsu();
                        }
                    }

                    if (this.featureSupportWindowsBackup == true)
                    {
                        if ((force == true) || (intervals.WindowsBackup.Elapsed() == true))
                        {
                            intervals.WindowsBackup.Reset();
                            this.CheckWindowsBackup();
                        }
                    }

                    if (this.featureSupportCMOS == true)
                    {
                        if ((force == true) || (intervals.CMOS.Elapsed() == true))
                        {
                            intervals.CMOS.Reset();
                            this.CheckCMOS();
                        }
                    }

                    if (this.featureSupportOnlineUpdate == true 
                        && miconEnableOnlineUpdateCheck == true )
                    {
                        if ((force == true) || (intervals.OnlineUpdate.Elapsed() == true))
                        {
                            intervals.OnlineUpdate.Reset();
                            this.CheckNewFirmware();
                        }
                    }

                    // Derived after both drive checks so DiskStatus matches the flags they have
                    // just set.
                    this.SetDiskInfoDiskStatus();

                    // Sent to the controller on every pass that produced entries, whether or not a
                    // dashboard is connected.
                    this.ReportEIToController();

                    // Dashboard updates are sent only after an Init command and stop after
                    // Terminate.
                    if (dashboardIsRunning == true)
                    {
                        if (force == true)
                        {
                            // Force send (e.g. at start up)
                            nasInfo.SetAllUpdated();
                        }
                        else
                        {
                            // Send if changed
                            nasInfo.SetUpdatedIfChanged(this.previousNasInfo);
                        }

                        if (nasInfo.IsUpdated == true)
                        {
                            // On success the update flags are cleared and a new baseline is
                            // cloned; on failure both are kept, so the next pass resends the same
                            // changes.
                            if (NasInfoUpdatedCommand.Send(nasInfo))
                            {
                                nasInfo.SetAllUnUpdated();                              
                                this.previousNasInfo = nasInfo.Clone();
                            }
                            else
                            {
                                Logger.Error("NasInfoUpdatedCommand.Send failed.");
                            }
                        }
                    }
                }

                if (force == true)
                {
                    // After a forced pass every timer restarts, so each check next runs a full
                    // interval later instead of at its old schedule.
                    intervals.ResetAll();
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        /// <summary>
        /// CheckBackup E80/I91
        /// </summary>
        private void CheckWindowsBackup()
        {
            // Runs the backup check and logs any exception, which keeps a WMI failure from
            // aborting the rest of the pass; the other Check wrappers follow the same pattern.
            try
            {
                this.DoCheckWindowsBackup();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        private void DoCheckWindowsBackup()
        {
            // Looks back 25 hours, one day plus one hour; for a check at 12:00, events generated
            // after 11:00 on the previous day are read.
            DateTime checkTime = DateTime.Now;
            checkTime -= new TimeSpan(1 /*days*/, 1 /*hours*/, 0 /*minutes*/, 0 /*seconds*/);
            // WQL compares TimeGenerated as a DMTF date string, so the cutoff is converted to that
            // form before it is placed in the query.
            String time = ManagementDateTimeConverter.ToDmtfDateTime(checkTime);            
            String query = "SELECT * FROM Win32_NTLogEvent " 
                + "WHERE Logfile = 'Microsoft-Windows-Backup' "
                + "AND TimeGenerated > '" + time + "'";

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            System.Management.ManagementObjectCollection events = searcher.Get();

            List<ManagementObject> eventList = new List<ManagementObject>();
            // The WMI results are copied into a list so they can be sorted by time.
            foreach (ManagementObject e in events)
            {
                eventList.Add(e);
            }

            // Sort descending order per date and time.
            eventList.Sort(CompareByTime);

            // -------------------------------------------------------------
            // [Priority judgement] - The generated time is new until the latest state.  
            // Doesn't exist / success
            this.nasInfo.WindowsBackupInfo.BackupStatus = SystemStatus.Unknown;

          
            // Events are scanned newest first and the first error, or information event with code
            // 14, decides the result; other events are skipped. With no such event in the window
            // the status stays Unknown and the older info fields are not touched.
            foreach (ManagementObject e in eventList)
            {
                if ((e["EventType"] != null) 
                    && (e["EventCode"] != null))
                {
                    // EventCode and EventType are parsed from their text so they compare as
                    // unsigned numbers against the constants.
                    UInt32 eventCode = UInt32.Parse(e["EventCode"].ToString());
                    UInt32 eventType = UInt32.Parse(e["EventType"].ToString());

                    if (eventType == BackupEventTypeError)
                    {
                        // E80
                        this.nasInfo.WindowsBackupInfo.BackupStatus = SystemStatus.Error;
                    }
                    else if ((eventType == BackupEventTypeInformation)
                        && (eventCode == BackupCompletedEventCode))
                    {
                        // I91
                        this.nasInfo.WindowsBackupInfo.BackupStatus = SystemStatus.Normal;
                    }
                    else
                    {
                        continue;
                    }

                    // If "ERROR" or "INFORMATION with event code 14", update the information
                    // with the latest such event.
                    this.nasInfo.WindowsBackupInfo.EventType = eventType;
                    this.nasInfo.WindowsBackupInfo.EventCode = eventCode;
                    if (e["Message"] != null)
                    {
                        this.nasInfo.WindowsBackupInfo.Message = e["Message"].ToString();
                    }
                    // Without a TimeGenerated value, the previous TimeGenerated is kept while
                    // status, type, code and message come from this event.
                    if (e["TimeGenerated"] == null)
                    {
                        break;
                    }
                    nasInfo.WindowsBackupInfo.TimeGenerated
                        = ManagementDateTimeConverter.ToDateTime(e["TimeGenerated"].ToString());
                    break;
                }                                               
            }

            // Only Error raises the backup failure info; Unknown and Normal both send its
            // recovery, so a 25-hour window with no backup events clears an earlier failure.
            if (this.nasInfo.WindowsBackupInfo.BackupStatus == SystemStatus.Unknown ||
                this.nasInfo.WindowsBackupInfo.BackupStatus == SystemStatus.Normal)
            {
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateWindowsBackupFailureInfo().CreateRecovery());
            }
            else
            {
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateWindowsBackupFailureInfo());
            }
        }
        private static int CompareByTime(ManagementObject a, ManagementObject b)
        {
            // b is compared with a, the reverse of the natural order, so List.Sort places the
            // newest event first.
            System.DateTime timeA = ManagementDateTimeConverter.ToDateTime(a["TimeGenerated"].ToString());

            return ManagementDateTimeConverter.ToDateTime(b["TimeGenerated"].ToString()).CompareTo(timeA);
        }

        private void CheckCMOS()
        {
            try
            {
                this.DoCheckCMOS();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }            
        }
        /// <summary>
        /// Reads AC power recovery, wake-on-LAN and LAN boot settings through PriteTorWrapper into
        /// CMOSInfo; a failed read reports Unknown and false for both switches.
        /// </summary>
        private void DoCheckCMOS()
        {
            // The time when a Windows shutdown never succeeds (Forced termination/power failure), this point 
            // is collected with none. 
            using (PriteTorWrapper bt = new PriteTorWrapper())
            {
                BT_CMOS_INFORMATION cmosSettings;
                if (bt.GetCMOSInformation(out cmosSettings))
                {
                    // Values outside the three known ones map to Unknown instead of keeping an
                    // older reading.
                    switch (cmosSettings.acpower) 
                    {
                        // CMOSACPowerStatus.PowerOff  = 1
                        // CMOSACPowerStatus.PowerOn   = 2
                        // CMOSACPowerStatus.LastState = 3
                        // BT_CMOS_ACPOWER.CA_POWER_OFF  = 1
                        // BT_CMOS_ACPOWER.CA_POWER_ON   = 2
                        // BT_CMOS_ACPOWER.CA_LAST_STATE = 3
                        case BT_CMOS_ACPOWER.CA_POWER_OFF:
                            this.nasInfo.CMOSInfo.ACPowerStatus = CMOSACPowerStatus.PowerOff;
                            break;
                        case BT_CMOS_ACPOWER.CA_POWER_ON:
                            this.nasInfo.CMOSInfo.ACPowerStatus = CMOSACPowerStatus.PowerOn;
                            break;
                        case BT_CMOS_ACPOWER.CA_LAST_STATE:                     
                            this.nasInfo.CMOSInfo.ACPowerStatus = CMOSACPowerStatus.LastState;
                            break;
                        default:
                            this.nasInfo.CMOSInfo.ACPowerStatus = CMOSACPowerStatus.Unknown;
                            break;
                    }

                    // Any value other than the two known ones counts as disabled, as does a failed
                    // read.
                    switch (cmosSettings.wol)
                    {
                        // BT_CMOS_WOL.CW_ENABLE = 1
                        // BT_CMOS_WOL.CW_DISABLE = 2
                        case BT_CMOS_WOL.CW_DISABLE:
                            this.nasInfo.CMOSInfo.Wol = false;
                            break;
                        case BT_CMOS_WOL.CW_ENABLE:
                            this.nasInfo.CMOSInfo.Wol = true;
                            break;
                        default:
                            this.nasInfo.CMOSInfo.Wol = false;
                            break;
                    }

                    switch (cmosSettings.Gbe_lan_boot)
                    {
                        // BT_CMOS_GBE_LAN_BOOT.CG_ENABLE  = 1
                        // BT_CMOS_GBE_LAN_BOOT.CG_DISABLE = 2
                        case BT_CMOS_GBE_LAN_BOOT.CG_DISABLE:
                            this.nasInfo.CMOSInfo.GBELanBoot = false;
                            break;
                        case BT_CMOS_GBE_LAN_BOOT.CG_ENABLE:
                            this.nasInfo.CMOSInfo.GBELanBoot = true;
                            break;
                        default:
                            this.nasInfo.CMOSInfo.GBELanBoot = false;
                            break;
                    }
                }
                else
                {
                    this.nasInfo.CMOSInfo.ACPowerStatus = CMOSACPowerStatus.Unknown;
                    this.nasInfo.CMOSInfo.Wol = false;
                    this.nasInfo.CMOSInfo.GBELanBoot = false;
                }
            }  
        }

        private void CheckNewFirmware()
        {
            try
            {
                DoCheckNewFirmware();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        /// <summary>
        /// No hardware is queried: both values come from micon.xml as last loaded, so the result
        /// changes only when that file is edited or reloaded.
        /// </summary>
        private void DoCheckNewFirmware()
        {
            this.nasInfo.OnlineUpdateInfo.OnlineUpdateNewFW = this.miconOnlineUpdateNewFW;      
            if (this.miconOnlineUpdateNewFW == true)
            {
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateNewFirmwareInfo());
                Logger.Notice("I52 occurred!");
            }
            else
            {
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateNewFirmwareInfo().CreateRecovery());
            }
            this.nasInfo.OnlineUpdateInfo.OnlineUpdateCompletion = this.miconOnlineUpdateCompletion;
        }

        /// <summary>
        /// Execute the temperature inspection.
        /// </summary>
        private void CheckTemperature()
        {
            try
            {               
                this.DoCheckTemperature();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }

        }

        /// <summary>
        /// Temperature monitoring logic.
        /// </summary>
        private void DoCheckTemperature()
        {

            // Reads the hottest drive and the CPU, turns each into a fan demand and applies the
            // higher one. Example: a drive demand of FS_HIGH with a CPU reading above
            // featureCpuTempLimit gives FS_FULL when the CPU check is enabled and FS_HIGH when it
            // is not.
            using (PriteTorWrapper bt = new PriteTorWrapper())
            {
                Boolean isSuccessGetMaxDriveTemperature = false;
                Boolean isSuccessGetMaxCpuTemperature = false;

                // The demands start at zero, below any speed the code compares against, so a
                // failed read adds no fan demand.
                BT_FAN_SPEED driveFanSpeed = 0;            
                BT_FAN_SPEED cpuFanSpeed = 0;
                BT_FAN_SPEED setFanSpeed = 0;
                Int32 driveTemp = 0;
                Int32 cpuTemp = 0;

                // GetMaxDriveTemperature
                isSuccessGetMaxDriveTemperature = GetMaxDriveTemperature(bt, out driveTemp);
                if (isSuccessGetMaxDriveTemperature == true)
                {
                    // nas System temperature can use drive temp now.
                    nasInfo.TemperatureInfo.SystemTemperature = driveTemp;

                    driveFanSpeed = DetermineFanSpeedFromDriveTemperature(driveTemp);
                }
                else
                {
                    //  nas System temperature can use drive temp now.
                    nasInfo.TemperatureInfo.SystemTemperatureStatus = TemperatureStatus.Unknown;
                }
                // The higher one is used as the speed of FAN. 
                setFanSpeed =  driveFanSpeed;

                // GetMaxCpuTemperature
                isSuccessGetMaxCpuTemperature = GetMaxCpuTemperature(bt, out cpuTemp);
                if (isSuccessGetMaxCpuTemperature == true)
                {
                    // cpu temp set
                    nasInfo.TemperatureInfo.CpuTemperature = cpuTemp;
                 
                    cpuFanSpeed = DetermineFanSpeedFromCpuTemperature(cpuTemp);
                }
                else
                {     
                    // cpu temp set
                    nasInfo.TemperatureInfo.CpuTemperatureStatus = SystemStatus.Unknown;
                }

                // Relies on the enum's numeric order, in which a larger value is the faster speed;
                // the hysteresis in DetermineFanSpeedFromDriveTemperature uses the same ordering.
                if ((featureEnableCpuTempCheck == true) && (cpuFanSpeed > setFanSpeed))  
                {
                    setFanSpeed = cpuFanSpeed;
                }


                // Alteration of the FAN speed.
                if ((isSuccessGetMaxDriveTemperature == true) && (isSuccessGetMaxCpuTemperature == true))
                {
                    // The fan is changed only when both readings succeeded; if either failed, the
                    // fan and previousSettingFanSpeed stay as they were, even though a status may
                    // already have been set to Unknown.
                    bt.SetFanSpeed(setFanSpeed);

                    previousSettingFanSpeed = setFanSpeed;                  
                }

            }
        }

        /// <summary>
        /// A value higher than the temperature of the temperature of the HDD of 2 times is taken, and it is a value
        /// of the temperature of the HDD.
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="driveTemp"></param>
        /// <returns></returns>
        private bool GetMaxDriveTemperature(PriteTorWrapper bt, out Int32 driveTemp)
        {
            // Makes one read and, on failure, up to five more 100 ms apart: six calls and about
            // half a second at worst before returning false.
            Boolean isSuccess = false;
            Int32 retryCount = 0;

            isSuccess = bt.GetMaxDriveTemperature(out driveTemp);
            while (isSuccess == false)
            {
                System.Threading.Thread.Sleep(100);

                isSuccess = bt.GetMaxDriveTemperature(out driveTemp);
                retryCount++;
                // retryCount counts only the retries, so the fifth failed retry ends the loop;
                // success on any retry leaves the loop and returns true.
                if ((isSuccess == false) && (retryCount == 5))
                {
                    Logger.Error("PriteTorWrapper.GetMaxDriveTemperature() failed 5times.");
                    return isSuccess;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// The highest value is taken from the acquired temperature of the HDD, and the speed of FAN is chosen for 
        /// the suitable one for the temperature of the richest HDD.
        /// </summary>
        /// <param name="driveTemp"></param>
        /// <returns></returns>
        private BT_FAN_SPEED DetermineFanSpeedFromDriveTemperature(Int32 driveTemp)
        {
            // Thresholds are tried from danger down to slow and the first one the reading reaches
            // decides the band. Example with full 50 and warn 55: a drive at 52 gives FS_FULL with
            // a too-hot recovery and Normal status, while 56 gives FS_FULL with I10 raised and
            // status Info.
            BT_FAN_SPEED driveFanSpeed = 0;

            // At danger both E12 and I10 are raised and the status is Error; the block at the end
            // of the method is skipped because the result is FS_FULL.
            if (driveTemp >= MiconFanSpeed.danger)
            {
                // Maximum speed.
                driveFanSpeed = BT_FAN_SPEED.FS_FULL;
                // Cannot operate the device continuously.
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateCoolingFailureError());   // E12
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateTooHotInfo());            // I10

                nasInfo.TemperatureInfo.SystemTemperatureStatus = TemperatureStatus.Error;

                Logger.Notice("E12 occurred!" + "\r\n" +
                 "MiconFanSpeed.danger: " + MiconFanSpeed.danger.ToString() + "\r\n" +
                 this.NasInfoToString(nasInfo));
                Logger.Notice("I10 occurred!");
            }
            else if (driveTemp >= MiconFanSpeed.warn)
            {
                // Maximum speed.
                driveFanSpeed = BT_FAN_SPEED.FS_FULL;              
                // Between warn and danger the cooling error E12 is recovered while the too-hot
                // info I10 stays raised.
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateCoolingFailureError().CreateRecovery());
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateTooHotInfo());            // I10

                nasInfo.TemperatureInfo.SystemTemperatureStatus = TemperatureStatus.Info;
                
                Logger.Notice("I10 occurred!");
            }
            else if (driveTemp >= MiconFanSpeed.full)
            {                
                // Maximum speed.
                driveFanSpeed = BT_FAN_SPEED.FS_FULL;

                // From full up to warn the fan runs flat out and only the too-hot info is
                // recovered; this branch adds no E12 entry of either kind.
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateTooHotInfo().CreateRecovery());

                nasInfo.TemperatureInfo.SystemTemperatureStatus = TemperatureStatus.Normal;

            }
            else if (driveTemp >= MiconFanSpeed.fast)
            {               
                // Hysteresis between the fast and full bands. The fan stays at FS_FULL only if it was
                // already above FS_HIGH and the drive is more than offs degrees over fast. For
                // example, with fast=45 and offs=3, a drive at 49 keeps FS_FULL while one at 47 drops
                // back to FS_HIGH.
                if ((previousSettingFanSpeed > BT_FAN_SPEED.FS_HIGH)
                    && (driveTemp > (MiconFanSpeed.fast + MiconFanSpeed.offs)))
                {
                    driveFanSpeed = BT_FAN_SPEED.FS_FULL;
                }
                else
                {                  
                    driveFanSpeed = BT_FAN_SPEED.FS_HIGH;
                }
            }
            else if (driveTemp >= MiconFanSpeed.slow)
            {
                // Same hysteresis one band lower. A fan already above FS_SLOW stays at FS_HIGH until the
                // drive falls to slow+offs or below.
                if ((previousSettingFanSpeed > BT_FAN_SPEED.FS_SLOW)
                    && (driveTemp > (MiconFanSpeed.slow + MiconFanSpeed.offs)))
                {
                    driveFanSpeed = BT_FAN_SPEED.FS_HIGH;
                }
                else
                {               
                    driveFanSpeed = BT_FAN_SPEED.FS_SLOW;
                }
            }
            else
            {
                // Below slow, a running fan keeps FS_SLOW until the drive is no warmer than
                // slow-offs. This stops the fan toggling on and off around the slow threshold.
                if ((previousSettingFanSpeed > BT_FAN_SPEED.FS_STOP)
                    && (driveTemp > (MiconFanSpeed.slow - MiconFanSpeed.offs)))
                {
                    driveFanSpeed = BT_FAN_SPEED.FS_SLOW;
                }
                else
                {                 
                    driveFanSpeed = BT_FAN_SPEED.FS_STOP;
                }
            }

            // Any result under FS_FULL clears both the cooling error and the too-hot info. The
            // earlier branches therefore only matter at full speed or above.
            if (driveFanSpeed < BT_FAN_SPEED.FS_FULL)
            {               
                // The alarm was also canceled in case of returning for the appropriate temperature.
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateCoolingFailureError().CreateRecovery());
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateTooHotInfo().CreateRecovery());

                nasInfo.TemperatureInfo.SystemTemperatureStatus = TemperatureStatus.Normal;
            }

            return driveFanSpeed;
        }

        /// <summary>
        /// A value higher than the temperature of the temperature of the CPU of 2 times is taken, and it is a value
        /// of the temperature of the CPU.
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="cpuTemp"></param>
        /// <returns></returns>
        private bool GetMaxCpuTemperature(PriteTorWrapper bt, out Int32 cpuTemp)
        {
            // Same retry rule as GetMaxDriveTemperature: one read plus up to five retries 100 ms
            // apart before giving up.
            Boolean isSuccess = false;
            Int32 retryCount = 0;

            isSuccess = bt.GetMaxCpuTemperature(out cpuTemp);
            while (isSuccess == false)
            {
                System.Threading.Thread.Sleep(100);
               
                isSuccess = bt.GetMaxCpuTemperature(out cpuTemp);
                retryCount++;
                if ((isSuccess == false) && (retryCount == 5))
                {
                    Logger.Error("PriteTorWrapper.GetCpuTemperature() failed 5times.");
                    return isSuccess;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// The highest value is taken from the acquired temperature of the CPU, and the speed of FAN is chosen for
        /// the suitable one for the temperature of the richest CPU.
        /// </summary>
        /// <param name="cpuTemp"></param>
        /// <returns></returns>
        private BT_FAN_SPEED DetermineFanSpeedFromCpuTemperature(Int32 cpuTemp)
        {
            // Starts at zero so a reading within the limit adds no demand and the drive
            // temperature alone decides the speed.
            BT_FAN_SPEED cpuFanSpeed = 0;

            // Strictly greater than the limit. With the default CPUTEMP_LIMIT of 70, a reading of
            // 70 is still normal and 71 forces FS_FULL.
            if (cpuTemp > this.featureCpuTempLimit)
            {
                // Maximum speed.
                cpuFanSpeed = BT_FAN_SPEED.FS_FULL;

                nasInfo.TemperatureInfo.CpuTemperatureStatus = SystemStatus.Error;                
            }
            else
            {
                nasInfo.TemperatureInfo.CpuTemperatureStatus = SystemStatus.Normal;
            }

            return cpuFanSpeed;
        }

        /// <summary>
        /// Execute an inspection of FAN.
        /// </summary>
        private void CheckFanSpeed()
        {
            try
            {               
                this.DoCheckFanSpeed();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        /// <summary>
        /// Takes the slowest fan, using the higher of two reads per fan, and raises E11 only after
        /// it stays below featureFanSpeedLimit for miconFanSpeedRetry passes in a row.
        /// </summary>
        private void DoCheckFanSpeed()
        {
            using (PriteTorWrapper bt = new PriteTorWrapper())
            {
                UInt32[] fanSpeed = new UInt32[0];
                Boolean isSuccess = false;
                isSuccess = this.GetFanSpeed(bt, out fanSpeed);
                // A failed read returns without any error or recovery entry; GetFanSpeed has
                // already marked every fan Unknown.
                if (isSuccess == false)
                {
                    return;
                }

                // The start value 10000 is replaced by any lower reading; with no fans reported it
                // stays 10000, above the default limit of 700, so the stable branch runs.
                UInt32 minFanSpeed = 10000;
                for (int i = 0; i < fanSpeed.Length; i++)
                {                    
                    this.nasInfo.FanInfoCollection[i].FanSpeed =(int)fanSpeed[i];

                    if (fanSpeed[i] < minFanSpeed)
                    {
                        minFanSpeed = fanSpeed[i];
                    }
                }

                // If FanSpeed is unstable, should conduct the following judgment processing after
                // the specified count to consider the FanSpeed to be stable.
                Boolean isStopAction = false;
                // When the library reports the fans as set to stop, low readings are expected and
                // the pass goes to the stable branch regardless of speed.
                bt.IsFanSetStop(out isStopAction);
                if ((isStopAction == false)
                    && (minFanSpeed < featureFanSpeedLimit))
                {
                    // It checked fanSpeed=0 for the specified number of times continuously, 
                    // and go to failure processing of FAN
                    if ((this.fanSpeedError == true)
                        || ((this.fanSpeedError == false) && ((--this.fanSpeedRetryCount) <= 0)))
                    {
                        // The counter is decremented only while no error is set, so with
                        // miconFanSpeedRetry 3 the third consecutive low pass raises E11 and later
                        // low passes repeat it without counting; a setting of 0 or less raises it
                        // on the first low pass.
                        this.fanSpeedError = true;
                        // occur error information.
                        this.errorInformation.Add(ValbetiaErrorStructDetail.CreateFanFailureError());
                        for (int i = 0; i < this.nasInfo.FanInfoCollection.Count; i++)
                        {
                            // Only fans below the limit are marked Error; the others in the same
                            // pass stay Normal.
                            this.nasInfo.FanInfoCollection[i].FanStatus 
                                = (fanSpeed[i] < featureFanSpeedLimit) ? SystemStatus.Error : SystemStatus.Normal;
                        }
                        Logger.Notice("E11 occurred!" + "\r\n" +
                            "featureFanSpeedLimit: " + this.featureFanSpeedLimit.ToString() + "\r\n" +
                            this.NasInfoToString(this.nasInfo));
                    }
                    else
                    {
                        // no error.
                        this.errorInformation.Add(ValbetiaErrorStructDetail.CreateFanFailureError().CreateRecovery());
                        // While the countdown is still running, the fans are reported Normal and a
                        // recovery is sent, and E11 recovered! is logged on each such pass.
                        foreach (FanInfo fanInfo in this.nasInfo.FanInfoCollection.Items)
                        {
                            fanInfo.FanStatus = SystemStatus.Normal;
                        }

                  
                        Logger.Notice("E11 recovered!");
                    }
                }
                else
                {
                    // It is considered to be stable 全部OK.
                    this.fanSpeedRetryCount = this.miconFanSpeedRetry;
                    // A normal reading refills the countdown and clears the error, so low readings
                    // must be consecutive to trigger E11.
                    this.fanSpeedError = false;

                    this.errorInformation.Add(ValbetiaErrorStructDetail.CreateFanFailureError().CreateRecovery());
                    foreach (FanInfo fanInfo in this.nasInfo.FanInfoCollection.Items)
                    {
                        fanInfo.FanStatus = SystemStatus.Normal;
                    }

                }
            }
        }
        /// <summary>
        /// Reads all fans twice, one second apart, each read retried up to five times at 100 ms,
        /// and keeps the higher value per fan so a brief dip in one read is ignored. Example: reads
        /// of [0, 1200] and [900, 1100] give [900, 1200].
        /// </summary>
        private bool GetFanSpeed(PriteTorWrapper bt, out UInt32[] fanSpeed)
        {
            Boolean isSuccess = false;
            Int32 retryCount = 0;

            // fanSpeed stays empty unless both reads succeed, and every fan is marked Unknown on
            // failure.
            fanSpeed = new uint[0];
            UInt32[] fan1 = new uint[0];
            UInt32[] fan2 = new uint[0];

            isSuccess = bt.GetFanSpeed(out fan1);
            while (isSuccess == false)
            {
                System.Threading.Thread.Sleep(100);

                isSuccess = bt.GetFanSpeed(out fan1);
                retryCount++;
                if ((isSuccess == false) && (retryCount == 5))
                {
                    foreach (FanInfo fanInfo in this.nasInfo.FanInfoCollection.Items)
                    {
                        fanInfo.FanStatus = SystemStatus.Unknown;
                    }

                    Logger.Error(("PriteTorWrapper.GetFanSpeed() failed 5times."));
                    return isSuccess;
                }
            }
            // The second read is delayed a second so it samples the fans at a different moment
            // from the first.
            System.Threading.Thread.Sleep(1000);
            isSuccess = bt.GetFanSpeed(out fan2);
            retryCount = 0;
            while (isSuccess == false)
            {
                System.Threading.Thread.Sleep(100);

                isSuccess = bt.GetFanSpeed(out fan2);
                retryCount++;
                if ((isSuccess == false) && (retryCount == 5))
                {
                    foreach (FanInfo fanInfo in this.nasInfo.FanInfoCollection.Items)
                    {
                        fanInfo.FanStatus = SystemStatus.Unknown;
                    }

                    Logger.Error(("PriteTorWrapper.GetFanSpeed() failed 5times."));
                    return isSuccess;
                }
            }

            // The output length follows the first read, and the second read is indexed at the same
            // positions.
            fanSpeed = new UInt32[fan1.Length];
            for (int i = 0; i < fan1.Length; i++)
            {
                if (fan1[i] > fan2[i])
                {
                    fanSpeed[i] = fan1[i];
                }
                else
                {
                    fanSpeed[i] = fan2[i];
                }
            }


            return isSuccess;
        }

        

        /// <summary>
        /// Execute the PSU(power supply of redundancy) state check.
        /// </summary>
        private void CheckPsu()
        {
            try
            {              
                this.DoCheckPsu();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        /// <summary>
        /// PS_BROKEN raises the PSU failure error, any other status that could be read sends its
        /// recovery, and a failed read only sets the status Unknown without adding an entry.
        /// </summary>
        private void DoCheckPsu()
        {
            using (PriteTorWrapper bt = new PriteTorWrapper())
            {            
                BT_PSU_STATUS psuInfo;
                if (bt.GetPsuStatus(out psuInfo))
                {
                    if (psuInfo == BT_PSU_STATUS.PS_BROKEN)
                    {
                        this.errorInformation.Add(ValbetiaErrorStructDetail.CreatePsuFailureError());

                        this.nasInfo.PsuInfo.PsuStatus = SystemStatus.Error;
                    }
                    else
                    {                       
                        this.errorInformation.Add(ValbetiaErrorStructDetail.CreatePsuFailureError().CreateRecovery());
   
                        this.nasInfo.PsuInfo.PsuStatus = SystemStatus.Normal;
                    }
                }
                else
                {
                    //PsuInfo(PSUの状態情報)
                    this.nasInfo.PsuInfo.PsuStatus = SystemStatus.Unknown;
                }
            }
        }

        /// <summary>
        /// Perform the connection confirmation of HDD.
        /// </summary>
        private void CheckHddConnection()
        {
            try
            {               
                this.DoCheckHddConnection();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        /// <summary>
        /// Walks each bay once per pass, comparing the live presence and power values with the
        /// Connected and PowerOn recorded in hddStatus by the previous pass, and stores the new
        /// values at the end of the loop for the next comparison.
        /// </summary>
        private void DoCheckHddConnection()
        {
            Logger.Debug("DoCheckHddConnection");

            using (PriteTorWrapper bt = new PriteTorWrapper())
            {
                bool isSuccess = false;
                BT_HDD_INFORMATION[] hddInfo = new BT_HDD_INFORMATION[0];
                isSuccess = bt.GetHddInformation(out hddInfo);
                if (isSuccess == true)
                {
                    Boolean isHddConnected = false;
                    Boolean isHddPower = false;
                    Boolean hdOffExists = false;
                    for (int i = 0; i < this.maxHdd; i++)
                    {
                        isHddConnected = (hddInfo[i].presence == BT_HDD_STATUS.HS_PRESENCE) ? true : false;
                        this.nasInfo.DiskInfoCollection[i].DiskConnected = isHddConnected;                        
                        if ((isHddConnected == false)
                            && (hddStatus[i].StatusError == true))
                        {
                            // Removing a drive that was in error clears its E30 and E90 state and
                            // sends both recoveries, so a drive inserted later into that bay
                            // starts without the old error.
                            hddStatus[i].StatusError = false;
                            hddStatus[i].E30Occurred = false;
                            hddStatus[i].E90Occurred = false;

                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(i + 1).CreateRecovery());
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddSmartError(i + 1).CreateRecovery());
                        }   


                        isHddPower = 
                            (hddInfo[i].power == BT_HDD_POWER.HP_POWER_ON) ? true : false;
                        this.nasInfo.DiskInfoCollection[i].DiskPowerOn = isHddPower;
                        // Power turning on switches the bay's error LED off through the controller
                        // pipe; power turning off switches it on and clears the disk identity,
                        // since the drive can no longer be read.
                        if ((hddStatus[i].PowerOn == false)
                            && (isHddPower == true))
                        {                           
                                LorreRio.ValbetiaNamedPipeClient pipe 
                                    = new LorreRio.ValbetiaNamedPipeClient();
                                pipe.HddErrorLedOnOff(
                                    (Int32)(i + 1),
                                    false,
                                    ControllerPipeName);                            
                        }
                        else if ((hddStatus[i].PowerOn == true)
                            && (isHddPower == false))
                        {
                            LorreRio.ValbetiaNamedPipeClient pipe 
                                = new LorreRio.ValbetiaNamedPipeClient();
                            pipe.HddErrorLedOnOff(
                                i + 1,
                                true,
                                ControllerPipeName);
                       

                            // HDD cannot be read: The object is initialized.
                            this.nasInfo.DiskInfoCollection[i].DiskName = "";
                            this.nasInfo.DiskInfoCollection[i].DiskCapacityInGB = 0;
                            this.nasInfo.DiskInfoCollection[i].DiskSectorSize = 0;
                        }

                        // An hdoff file marks a bay that is empty by design or was powered off
                        // here, so a missing drive there sends the not-found recovery and
                        // ConnectionError stays false.
                        hdOffExists = HdOffFile.Exists((int)(i + 1));
                        if ((isHddConnected == false) && (hdOffExists == false))
                        {
                            errorInformation.Add(ValbetiaErrorStructDetail.CreateHddNotFoundError(i + 1));
                            hddStatus[i].ConnectionError = true;
                        }
                        else
                        {
                            errorInformation.Add(ValbetiaErrorStructDetail.CreateHddNotFoundError(i + 1).CreateRecovery());
                            hddStatus[i].ConnectionError = false;

                        }

                        // Retry-count for being recognized.
                        if (hddStatus[i].Connected == false)
                        {
                            // A drive present now but not on the last pass is treated as
                            // hot-swapped: it is powered on, its hdoff marker is removed,
                            // MakeUnconfiguredGood starts in the background and the disks are
                            // rescanned.
                            if (isHddConnected == true)
                            {
                                Logger.Notice("HDD" + i.ToString() + " was detected (HOT SWAP!)");

                                if (bt.SetHddPower((BT_HDD_LOCATION)(i + 1), true) == false)
                                {
                                    Logger.Error("PriteTorWrapper.SetHddPower() failed.");
                                }


                                if (hdOffExists == true)
                                {
                                    LanbeLixLibrary.HdOffFile.Delete((int)(i + 1));
                                }


                                //HD認識を認識する.
                                Action<BT_HDD_LOCATION> taskWorker = MakeUnconfiguredGood;
                                // BeginInvoke runs MakeUnconfiguredGood on a thread-pool thread,
                                // so its recognition wait does not hold up the pass or the nasInfo
                                // lock.
                                taskWorker.BeginInvoke((BT_HDD_LOCATION)(i + 1), null, null);

                                if (bt.RescanDisk() == false)
                                {
                                    Logger.Error("PriteTorWrapper.RescanDisk() failed.");
                                }
                            }
                        }

                        // Saved last so the next pass compares against this pass's readings.
                        hddStatus[i].Connected = isHddConnected;
                        hddStatus[i].PowerOn = isHddPower;

                    }
                }
                else
                {                  
                    Logger.Error("PriteTorWrapper.GetHddInformation() failed.");
                }
            }
        }
        /// <summary>
        /// Waits miconHddRecognitionWaitSleep milliseconds for the new drive to settle, then calls
        /// changePdUnconfiguredGood for that location; any exception is swallowed because nothing
        /// waits on this call.
        /// </summary>
        void MakeUnconfiguredGood(BT_HDD_LOCATION loc)
        {
            try
            {
                System.Threading.Thread.Sleep(miconHddRecognitionWaitSleep);
                using (PriteTorWrapper bt = new PriteTorWrapper())
                {
                    bt.changePdUnconfiguredGood(loc);
                }
            }
            catch
            { 
                //nop
            }
        }

        /// <summary>
        /// Perform the HDD status check.
        /// </summary>
        private void CheckHddStatus()
        {
            // A ManagementException with ShuttingDown is dropped without logging; any other WMI or
            // general exception is logged and the pass moves on.
            try
            {             
                this.DoCheckHddStatus();
            }
            catch (ManagementException wp)
            {
                if (wp.ErrorCode != ManagementStatus.ShuttingDown)
                {
                    Logger.ExceptionError(wp);
                    return;
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        /// <summary>
        /// One status pass in three stages: build physical drive data from the RAID card or from
        /// SMART data, build logical drive data from the RAID card or a software RAID scan, then
        /// analyse each bay and each logical drive and add occurrence or recovery entries.
        /// </summary>
        private void DoCheckHddStatus()
        {
            Logger.Debug("DoCheckHddStatus");

            using (PriteTorWrapper bt = new PriteTorWrapper())
            {
                // Created up front; its scan runs only on the non-RAID path, and the per-bay
                // analysis reads its driveData.
                SmartToolManager smartToolMan = new SmartToolManager();

                // Run first so the SystemDrive flags read for shutdownAllowed below belong to this
                // pass.
                CheckSystemDrive();

                BT_MCI_PD_INFORMATION[] pdInfo = new BT_MCI_PD_INFORMATION[0];
                if (this.hasRAIDCard)
                {
                    // MCI Get Physical Drive Infomation
                    if (!bt.GetPDInformation(out pdInfo))
                    {
                        Logger.Error("PriteTorWrapper.GetPDInformation() failed.");
                        // A failed read ends the status pass early, so no drive or volume entries
                        // are added this pass.
                        return;
                    }

                    // --- SMART information for ALL Disks ---
                    if (featurePlatform == "Bios")
                    {
                        // Bios only: a drive the card marks failed but whose first SMART result
                        // reads PASSED is treated as online for this pass, which keeps it out of
                        // the E30 path. Only the local pdInfo array is changed.
                        List<BT_MCI_PD_INFORMATION> hddList = pdInfo.ToList();
                        if (hddList.Exists(r => r.state == BT_MCI_PD_STATE.PDS_FAILED) == true)
                        {
                            Logger.Debug("GetSmartInformation Start");
                            // SMART data is requested by position in pdInfo, so position i is
                            // taken to be the same drive in both.
                            int SmartCount = hddList.Count();

                            for (int i = 0; i < SmartCount; i++)
                            {
                                if (pdInfo[i].state == BT_MCI_PD_STATE.PDS_FAILED)
                                {
                                    BT_SMART_DRIVE_DATA[] smtInfo = new BT_SMART_DRIVE_DATA[0];
                                    if (bt.GetSmartInformation(i, out smtInfo) == true)
                                    {
                                        Logger.Debug("GetSmartInformation Success.");
                                        if ((string.IsNullOrEmpty(smtInfo[0].testResult) != true) && (smtInfo[0].testResult == "PASSED"))
                                        {
                                            Logger.Debug("GetSmartInformation TestResult Passed.");
                                            pdInfo[i].state = BT_MCI_PD_STATE.PDS_ONLINE;
                                        }
                                    }
                                    else
                                    {
                                        Logger.Error("PriteTorWrapper.GetSmartInformation() failed.");
                                    }
                                }
                            }
                            Logger.Debug("GetSmartInformation End");

                        }
                    }
                    // --- SMART information for ALL Disks ---

                }
                else
                {
                    // Check SMART information.
                    Boolean[] isOkDiskSetted = new Boolean[maxHdd];
                    // Tracks which bays received SMART data so the others can be logged after
                    // matching.
                    for (int i = 0; i < maxHdd; i++)
                    {
                        isOkDiskSetted[i] = false;
                    }

            #region "Create PD information instance"

                    // Get SMART information.
                    List<WinSmartInfo> smartInfoList = new List<WinSmartInfo>();
                    smartInfoList = ValbetiaWinInfo.GetSmartInfo(this.maxHdd);
                    int smartCount = smartInfoList.Count;

                    // Fewer SMART entries than bays may just mean fewer drives, so a rescan is
                    // tried only when more healthy, powered, connected drives exist than entries.
                    // Example: four bays, three healthy drives and two entries rescan up to
                    // miconHddStatusRetry times, miconHddStatusSleep apart, until three entries
                    // appear.
                    if (smartCount < maxHdd)
                    {
                        int hddConnectedCount = 0;
                        for (int i = 0; i < this.hddStatus.Length; i++)
                        {
                            if (this.hddStatus[i].PowerOn == true
                                && this.hddStatus[i].Connected == true
                                && this.hddStatus[i].StatusError == false
                                && this.hddStatus[i].ConnectionError == false )
                            {
                                hddConnectedCount++;
                            }
                        }

                        if (hddConnectedCount > smartCount)
                        {
                            for (int rescanCount = 0; rescanCount < miconHddStatusRetry; rescanCount++)
                            {
                                if (bt.RescanDisk() == false)
                                {
                                    Logger.Error("PriteTorWrapper.RescanDisk() failed.");
                                }

                                System.Threading.Thread.Sleep(miconHddStatusSleep);
                                smartInfoList = ValbetiaWinInfo.GetSmartInfo(this.maxHdd);
                                smartCount = smartInfoList.Count;
                                if (smartCount >= hddConnectedCount)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // With no SMART data pdInfo stays empty, which skips the whole per-bay
                    // analysis below, recovery entries included.
                    if (smartCount > 0)
                    {
                        // The structure to change the SMART information into the PD information.
                        pdInfo = new BT_MCI_PD_INFORMATION[this.maxHdd];
                        // Each bay starts UNKNOWN and outside any logical drive; only bays matched
                        // below become ONLINE.
                        for (int i = 0; i < this.maxHdd; i++)
                        {
                            // Initialize the item used by CheckHddStatus.
                            pdInfo[i].wwn = "";
                            pdInfo[i].temperature = 0;
                            pdInfo[i].mediaErrorCount = 0;
                            pdInfo[i].otherErrorCount = 0;
                            pdInfo[i].state = BT_MCI_PD_STATE.PDS_UNKNOWN;
                            pdInfo[i].isLogicalDrive = false;
                            pdInfo[i].logicalDriveDiskGroup = 0;
                            pdInfo[i].productName = "";
                            pdInfo[i].rawSize = 0;
                        }

                        // Set up the PD information.
                        for (int i = 0; i < smartCount; i++)
                        {
                            // Searching for the equipped HDD.
                            WinSmartInfo smartInfo = smartInfoList[i];
                            // SCSIBus is taken as the bay index; entries at or beyond maxHdd are
                            // ignored.
                            int index = smartInfo.SCSIBus;
                            if (index >= maxHdd)
                            {
                                continue;
                            }

                            if (smartInfo.Model == "" && smartInfo.Signature == "")
                            {
                                Logger.Notice("HDD" + i.ToString()
                                    + " SMART information could not be obtained (model empty)");
                            }

                            // Set up the PD information.
                            if (nasInfo.DiskInfoCollection[index].DiskPowerOn == true)
                            {
                                // MEMO:[Win bug?] 
                                // index=HDD number, dev_id is unstable. 
                                // (The same HDD number corresponds and dev_id is not set. 
                                //  For the HDD that did not correspond, dev_id may correspond.)                      
                                pdInfo[index].productName = smartInfo.Model;
                                pdInfo[index].rawSize = smartInfo.Size;
                                pdInfo[index].wwn = smartInfo.Signature;
                                pdInfo[index].state = BT_MCI_PD_STATE.PDS_ONLINE;
                            }
                            else
                            {
                                Logger.Debug("HDD" + i.ToString()
                                    + " DiskPowerOn = false (SMART info does not copy to the PD info");
                            }

                            // A bay counts as having SMART data even when it is powered off,
                            // although its pdInfo entry then stays UNKNOWN.
                            isOkDiskSetted[index] = true;
                        }
                    }

                    for (int i = 0; i < maxHdd; i++)
                    {
                        if (!isOkDiskSetted[i])
                        {
                            Logger.Notice("HDD" + i.ToString() + " SMART information could not be obtained");
                        }
                    }
            #endregion
                }
            #region "Create LD information instance"

                BT_MCI_LD_INFORMATION[] ldInfo = new BT_MCI_LD_INFORMATION[0];

                // On RAID platforms other than Bios the card's logical drives feed the checks
                // below while VolumeInfoCollection is left as it was.
                if (this.hasRAIDCard)
                {
                    // MCI Get Logical Drive Infomation
                    if (!bt.GetLDInformation(out ldInfo))
                    {
                        Logger.Error("PriteTorWrapper.GetLDInformation() failed.");
                        return;
                    }

                    // ---  RAID SERACH INFORMATION OPTION ---                  
                    if (this.featurePlatform == "Bios")
                    {
                        VolumeInfo volumeInfo;
                        // Reset
                        this.nasInfo.VolumeInfoCollection.Items.Clear();
                        // On Bios the volume list is rebuilt from the card each pass: failed and
                        // unknown states show as Rebuilding, offline as Degrade, and PLS_IGNORE
                        // keeps VolumeInfo's default status. Every entry gets volume number 0, no
                        // boot flag and no letter.
                        foreach (var tmpLdInfo in ldInfo)
                        {                          
                            volumeInfo = new VolumeInfo();
                     
                            switch (tmpLdInfo.state)
                            {
                                case BT_MCI_LD_STATE.PLS_OPTIMAL:
                                    volumeInfo.VolumeStatus = DiskVolumeStatus.Normal;
                                    break;
                                case BT_MCI_LD_STATE.PLS_DEGRADED:
                                case BT_MCI_LD_STATE.PLS_PARTIALDEGRADED:
                                    volumeInfo.VolumeStatus = DiskVolumeStatus.Degrade;
                                    break;
                                case BT_MCI_LD_STATE.PLS_FAILED:
                                case BT_MCI_LD_STATE.PLS_UNKNOWN:
                                    volumeInfo.VolumeStatus = DiskVolumeStatus.Rebuilding;
                                    break;
                                case BT_MCI_LD_STATE.PLS_OFFLINE:
                                    volumeInfo.VolumeStatus = DiskVolumeStatus.Degrade;
                                    break;
                                case BT_MCI_LD_STATE.PLS_IGNORE:
                                    break;                               
                            }

                            volumeInfo.VolumeNo = 0;
                            volumeInfo.IsBootVolume = false;
                            volumeInfo.DriveLetter = string.Empty;
                            nasInfo.VolumeInfoCollection.Add(volumeInfo);
                        }
                    }
                }
                else
                {
                    // Change to allow to provide another object stuff.
                    var srInfo = new List<SoftRaidStatusInfomation>();

                    // On non-RAID platforms each software RAID volume becomes both a VolumeInfo
                    // and a synthetic logical drive; degraded volumes map to PLS_DEGRADED and all
                    // others to PLS_IGNORE, which CheckLD does not count as degraded.
                    var srSC = new SoftRaidStatusChecker();
                    srSC.DoScan(ref srInfo);

                    int ldNum = srInfo.Count;

                    // Cleared even when no volumes are found, so a removed volume drops out of the
                    // dashboard data.
                    nasInfo.VolumeInfoCollection.Items.Clear();
                    if (ldNum != 0)
                    {
                        ldInfo = new BT_MCI_LD_INFORMATION[ldNum];

                        for (int i = 0; i < ldNum; i++)
                        {
                            ldInfo[i].initialize = false;
                            ldInfo[i].checkConsistency = false;
                            ldInfo[i].migration = false;

                            if (srInfo[i].status == SoftRaidStatus.SRS_DEGRADE)
                            {
                                ldInfo[i].state = BT_MCI_LD_STATE.PLS_DEGRADED;
                            }
                            else
                            {
                                ldInfo[i].state = BT_MCI_LD_STATE.PLS_IGNORE;
                            }

                            VolumeInfo tmp = new VolumeInfo();
                            tmp.VolumeNo = srInfo[i].volumeNo;
                            // The soft-RAID status is cast straight to DiskVolumeStatus, so the
                            // two enums are matched by numeric value.
                            tmp.VolumeStatus = (DiskVolumeStatus)srInfo[i].status;
                            tmp.IsBootVolume = srInfo[i].isBootVolume;
                            tmp.DriveLetter = srInfo[i].driveLetter;

                            nasInfo.VolumeInfoCollection.Add(tmp);
                        }
                    }
                }
                // Below is commonly processed.
                if (!this.hasRAIDCard)
                {
                    // The SMART tool scans every bay; its driveData is then indexed by bay in the
                    // analysis below, and WriteSmartLog saves its output once per day.
                    smartToolMan.DoScan((uint)this.maxHdd);
                    WriteSmartLog(smartToolMan.driveData);
                }
            #endregion

            #region "Analyze HDD and RAID information"

                // Status of Physical Drive.
                if (pdInfo.Length > 0)
                {
                    // Per-bay analysis. Bays with an hdoff file or a connection error are skipped
                    // entirely, so they receive no E30, E90 or bad-sector entries of either kind
                    // this pass.
                    for (int i = 0; i < this.maxHdd; i++)
                    {
                        Logger.Debug("HDD = " + i.ToString());

                        // If the status of HDD is abnormal,
                        // appropriate processing shall be done to it.

                        // Determine if the HDD had done power off due to md5 confirmation
                        // error and so forth. 
                        bool hdOffExists = HdOffFile.Exists(i + 1);
                        if (hdOffExists == true)
                        {
                            Logger.Notice("HDD" + i.ToString() + " isHdOff = true");
                            continue;
                        }

                        if (hddStatus[i].ConnectionError == true)
                        {
                            Logger.Notice("HDD" + i.ToString() + " ConnectionError = true");
                            continue;
                        }

                        nasInfo.DiskInfoCollection[i].DiskName = pdInfo[i].productName;
                        nasInfo.DiskInfoCollection[i].DiskCapacityInGB = pdInfo[i].rawSize;

                        if (this.hasRAIDCard == true)
                        {
                            // On RAID platforms the card's sector size is used first; the SMART
                            // tool value below replaces it whenever driveData has an entry for
                            // this bay.
                            nasInfo.DiskInfoCollection[i].DiskSectorSize = Convert.ToUInt32(pdInfo[i].SectorSize);
                        }

                        if (i < nasInfo.DiskInfoCollection.Count && i < smartToolMan.driveData.Count)
                        {
                            nasInfo.DiskInfoCollection[i].DiskSectorSize = smartToolMan.driveData[i].sectorSize;
                        }

                        Boolean hdfailExists = HdFailFile.Exists(i + 1);

                        Boolean pdBelongsToLD = false;
                        Boolean pdIsFailedOrOfflineOrMissing = false;
                        Boolean pdIsRebuild = false;
                        Int32 ldNumber = 0;
                        // Gives this bay's logical drive membership, failed-or-offline state,
                        // rebuild state and 1-based logical drive number.
                        this.CheckPD(i, pdInfo[i],
                            out pdBelongsToLD, out pdIsFailedOrOfflineOrMissing,
                            out pdIsRebuild, out ldNumber);


                        hddStatus[i].Rebuiding = pdIsRebuild;
                        hddStatus[i].LdNumber = ldNumber;
                        hddStatus[i].ProductName = pdInfo[i].productName;
                        hddStatus[i].Signature = pdInfo[i].wwn;

                        Boolean hdMake2Broken = false;

                        if (enableRecheckBrokenHdd == true)
                        {
                            // Looks up productName_signature under the broken-drive key; a hit
                            // fails the drive again even after a restart or reinsertion.
                            hdMake2Broken = QueryBrokenHdd(
                              hddStatus[i].ProductName,
                              hddStatus[i].Signature);
                        }

                        Boolean systemDrive = nasInfo.DiskInfoCollection[i].SystemDrive;
                        // If Dashboard set to false then set shutdownAllowed to true, otherwise if not system drive then set to true.
                        Boolean shutdownAllowed = ((miconEnableHddPowerOff == false) || systemDrive) ? false : true;
                        Boolean IdeSmartError = false;
                        if (this.hasRAIDCard == false)
                        {
                            // On non-RAID platforms the SMART tool's verdict feeds the E90 check;
                            // on RAID platforms it stays false.
                            IdeSmartError = !smartToolMan.driveData[i].isGood;
                        }

                        Logger.Debug("HDD:" + i.ToString() + " Err = " + hddStatus[i].StatusError.ToString());
                        Logger.Debug("HDD:" + i.ToString() + " E30 = " + hddStatus[i].E30Occurred);
                        Logger.Debug("HDD:" + i.ToString() + " E90 = " + hddStatus[i].E90Occurred);
                        Logger.Debug("HDD:" + i.ToString() + " Name = " + hddStatus[i].ProductName);
                        Logger.Debug("HDD:" + i.ToString() + " Sign = " + hddStatus[i].Signature);
                        // Error state check only if StatusError is true
                        if (hddStatus[i].StatusError)
                        {
                            // Because errorInformation is cleared each pass, a drive already in
                            // error gets its E30 or E90 entry again here on every pass.
                            Logger.Debug("E30/E90 check");
                            if (hddStatus[i].E30Occurred == true)
                            {
                                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(i + 1));
                            }
                            if (hddStatus[i].E90Occurred == true)
                            {
                                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddSmartError(i + 1));
                            }
                        }

                        //------------------------------------------------------------------------
                        // If there is a instruction for making the appointed disk a failure, make
                        // it a failure.
                        //------------------------------------------------------------------------
                        if ((hdfailExists == true)
                            && (hddStatus[i].StatusError == false))
                        {
                            // An hdfail marker forces E30 at once, without the retry wait. When
                            // power-off is not allowed the marker stays, but StatusError now being
                            // true keeps this block from running again.
                            Logger.Notice("*** HDD" + i.ToString() + " has 'hdfail#' file ***");

                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(i + 1));

                            hddStatus[i].StatusError = true;
                            hddStatus[i].E30Occurred = true;
                            Logger.Notice("Power off the HDD" + i.ToString());

                            if (shutdownAllowed == false)
                            {
                                Logger.Notice("Cannot power off the drive(HDD" + i.ToString() + ")");
                            }
                            else
                            {
                                if (bt.SetHddPower((BT_HDD_LOCATION)(i + 1), false) == false)
                                {
                                    Logger.Error("PriteTorWrapper.SetHddPower() failed.");
                                }

                                // Create HDOFF
                                HdOffFile.Create(i + 1);

                                // Delete HDFAIL
                                if (LanbeLixLibrary.HdFailFile.Exists(i + 1))
                                {
                                    LanbeLixLibrary.HdFailFile.Delete(i + 1);
                                }

                                // Once powered off, marked with hdoff and its hdfail marker
                                // removed, the drive is dropped from the disk list by a rescan;
                                // the hdoff file makes later passes skip the bay.
                                if (bt.RescanDisk() == false)
                                {
                                    Logger.Error("PriteTorWrapper.RescanDisk() failed.");
                                }
                            }
                        }
                        //------------------------------------------------------------------------
                        // Check if the disk has been hamstrung by a predecessor from the registry
                        //------------------------------------------------------------------------
                        if ((hdMake2Broken == true)
                            && (hddStatus[i].StatusError == false))
                        {
                            // Same handling as hdfail for a drive the registry records as broken,
                            // with no marker file involved.
                            Logger.Notice("*** HDD" + i.ToString() + " is broken (recorded in the registry) ***");

                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(i + 1));
                            hddStatus[i].StatusError = true;
                            hddStatus[i].E30Occurred = true;

                            Logger.Notice("Power off the HDD" + i.ToString());

                            if (shutdownAllowed == false)
                            {                                                              
                                Logger.Notice("Cannot power off the drive(HDD" + i.ToString() + ")");
                            }
                            else
                            {
                                if (bt.SetHddPower((BT_HDD_LOCATION)(i + 1), false) == false)
                                {
                                    Logger.Error("PriteTorWrapper.SetHddPower() failed.");
                                }

                                // Create HDOFF
                                HdOffFile.Create(i + 1);

                                // Delete HDFAIL
                                if (LanbeLixLibrary.HdFailFile.Exists(i + 1))
                                {
                                    LanbeLixLibrary.HdFailFile.Delete( i + 1);
                                }

                                if (bt.RescanDisk() == false)
                                {
                                    Logger.Error("PriteTorWrapper.RescanDisk() failed.");
                                }
                            }
                        }

                        // Check PD
                        if (pdBelongsToLD == true)
                        {
                            // Only drives in a logical drive reach here; non-RAID pdInfo entries
                            // are built with isLogicalDrive false. One wait of
                            // miconHddStatusSleep, then up to miconHddStatusRetry back-to-back
                            // re-reads. Example: with a retry of 3 the third failing read raises
                            // E30, while any good read sends a recovery and stops.
                            if ((pdIsFailedOrOfflineOrMissing == true)
                                && (hddStatus[i].E30Occurred == false) )
                            {                               
                                Logger.Debug("E30 check");
                                // Confirm HDD status again after a specific time. 
                                // If it lived again, it is evaluated as not being an error.
                                System.Threading.Thread.Sleep(this.miconHddStatusSleep);
                                // With a retry setting of 0 the loop does not run, so neither E30
                                // nor a recovery comes from this block.
                                Int32 HddStatusRetryCount = this.miconHddStatusRetry;
                                while (HddStatusRetryCount > 0)
                                {
                                    // MCI Get Physical Drive information
                                    BT_MCI_PD_INFORMATION[] retryPdInfo;
                                    if (bt.GetPDInformation(out retryPdInfo) == false)
                                    {
                                        Logger.Error("PriteTorWrapper.GetPDInformation() failed.");
                                        // A failed re-read ends the whole status pass, skipping
                                        // the remaining bays and all logical drive entries.
                                        return;
                                    }

                                    this.CheckPD(i, retryPdInfo[i],
                                        out pdBelongsToLD, out pdIsFailedOrOfflineOrMissing,
                                        out pdIsRebuild, out ldNumber);

                                    if ((pdBelongsToLD == true)
                                        && (pdIsFailedOrOfflineOrMissing == true))
                                    {
                                        HddStatusRetryCount--;
                                        if (HddStatusRetryCount == 0)
                                        {                                        
                                            // The drive's identity is written to the registry so
                                            // QueryBrokenHdd fails it again on later passes and
                                            // after restarts.
                                            Logger.Notice("E30 error occurred!" + "\r\n" +
                                                this.NasInfoToString(this.nasInfo));

                                            // Register the information of the error HDD on the registry.
                                            RegistBrokenHdd(
                                                hddStatus[i].ProductName,
                                                hddStatus[i].Signature);

                                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(i + 1));

                                            hddStatus[i].StatusError = true;
                                            hddStatus[i].E30Occurred = true;

                                            Logger.Notice("Power off the HDD" + i.ToString());

                                            if (shutdownAllowed == false)
                                            {
                                                Logger.Notice("Cannot power off the drive(HDD" + i.ToString() + ")");
                                            }
                                            else
                                            {

                                                if (bt.SetHddPower((BT_HDD_LOCATION)(i + 1), false) == false)
                                                {
                                                    Logger.Error("PriteTorWrapper.SetHddPower() failed.");
                                                }

                                                // Create HDOFF
                                                HdOffFile.Create(i + 1);

                                                if (bt.RescanDisk() == false)
                                                {
                                                    Logger.Error("PriteTorWrapper.RescanDisk() failed.");
                                                }
                                            }
                                        }                                      
                                    }
                                    else
                                    {                                        
                                        this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(i + 1).CreateRecovery());
                                        Logger.Debug("E30 recovered");
                                        break;
                                    }

                                }

                            }
                        }


                        // error cancellation of the HDD (<- Hardware detector)

                        if (hddStatus[i].E30Occurred == false)
                        {                          
                            // Sent on every pass while E30 is not set, whether or not the retry
                            // block above ran.
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(i + 1).CreateRecovery());
                            Logger.Debug("E30 recovered");
                        }


                        // Same confirm-by-retry pattern for SMART: one wait, then up to
                        // miconHddStatusRetry rescans of this bay only; E90 is raised only if
                        // every rescan still reports the drive not good.
                        if ((IdeSmartError == true)
                            && (hddStatus[i].E90Occurred == false))
                        {                            
                            Logger.Debug("E90 check");

                            // Confirm HDD status again after the stipulated time. 
                            // If it lived again, it is evaluated as not being an error.
                            System.Threading.Thread.Sleep(miconHddStatusSleep);
                            Int32 HddStatusRetryCount = miconHddStatusRetry;
                            while (HddStatusRetryCount > 0)
                            {
                                // "Rescan", too slow.
                                smartToolMan.DoRescan((uint)i);
                                IdeSmartError = !smartToolMan.driveData[i].isGood;
                                if (IdeSmartError)
                                {
                                    HddStatusRetryCount--;
                                    if (HddStatusRetryCount == 0)
                                    {
                                        Logger.Notice("E90 error occurred!");

                                        // Records the SMART tool's message in the Application
                                        // event log with ID 100 before the drive is registered and
                                        // powered off.
                                        WriteInfoEventLog(100, smartToolMan.driveData[i].eventLogMessage);

                                        // message
                                        Logger.Notice(smartToolMan.driveData[i].eventLogMessage);

                                        //Registry HDD
                                        RegistBrokenHdd(
                                            hddStatus[i].ProductName,
                                            hddStatus[i].Signature);

                                        this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddSmartError(i + 1));

                                        hddStatus[i].StatusError = true;
                                        hddStatus[i].E90Occurred = true;

                                        Logger.Notice("Power off the HDD" + i.ToString());

                                        // A drive that already has E30 is not powered off a second
                                        // time here.
                                        if (shutdownAllowed == false)
                                        {
                                            Logger.Notice("Cannot power off the drive(HDD" + i.ToString() + ")");
                                        }
                                        else if (hddStatus[i].E30Occurred == false)                                          
                                        {
                                            if (bt.SetHddPower((BT_HDD_LOCATION)(i + 1), false) == false)
                                            {
                                                Logger.Error("PriteTorWrapper.SetHddPower() failed.");
                                            }

                                            // Create HDOFF
                                            HdOffFile.Create(i + 1);

                                            if (bt.RescanDisk() == false)
                                            {
                                                Logger.Error("PriteTorWrapper.RescanDisk() failed.");
                                            }
                                        }
                                        else
                                        {
                                            Logger.Notice("Already power off the drive(HDD" + i.ToString() + ")");
                                        }
                                    }
                                }
                                else
                                {
                                    this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddSmartError(i + 1).CreateRecovery());
                                    Logger.Debug("E90 recovered");
                                    break;
                                }

                            }

                        }

                        // error cancellation of the HDD (<- SMART information)
                        if (hddStatus[i].E90Occurred == false)
                        {
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddSmartError(i + 1).CreateRecovery());
                            Logger.Debug("E90 recovered");
                        }

                        // Information of the bad sector
                        this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBadSectorsInfo(i + 1).CreateRecovery());
                        // The bad-sector entry added just above is only a recovery; no path in
                        // this method raises it, so each analysed bay clears it on every pass.
                        Logger.Debug("I11 recovered");
                    }
                } // if (pdInfo.Length > 0)
                
                // Status of Logical Drive
                if (ldInfo.Length > 0)
                {
                    // Logical drives are numbered from 1 in the entries, so ldInfo position i is
                    // reported as number i + 1.
                    Boolean ldIsDegraded = false;
                    Boolean ldIsCheckingArray = false;
                    Boolean isRebuildTarget = false;
                    Boolean ldIsMigrating = false;
                    for (int i = 0; i < ldInfo.Length; i++)
                    {
                        this.CheckLD(i, ldInfo[i],
                            out ldIsDegraded, out ldIsCheckingArray, out ldIsMigrating);


                        if (this.hasRAIDCard == true)
                        {
                            // A logical drive counts as rebuilding when any bay whose LdNumber
                            // equals i + 1 was PDS_REBUILD; LdNumber is logicalDriveDiskGroup + 1,
                            // so disk group 0 matches the first logical drive.
                            isRebuildTarget = false;
                            for (int j = 0; j < this.hddStatus.Length; j++)
                            {
                                if ((this.hddStatus[j].LdNumber == (i + 1))
                                    && (this.hddStatus[j].Rebuiding == true))
                                {
                                    isRebuildTarget = true;
                                    break;
                                }
                            }
                        }

                        // Offline logical drives count as degraded through CheckLD, so they also
                        // raise I12.
                        if (ldIsDegraded == true)
                        {
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateDegradeModeInfo(i + 1));
                        
                            Logger.Notice("I12 occurred!");
                        }
                        else
                        {                            
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateDegradeModeInfo(i + 1).CreateRecovery());
                            Logger.Debug("I12 recovered");
                        }

                        if (ldIsCheckingArray == true)
                        {
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateArrayCheckingInfo(i + 1));
                                                        
                            Logger.Notice("I14 occurred!");
                        }
                        else
                        {                           
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateArrayCheckingInfo(i + 1).CreateRecovery());
                            Logger.Debug("I14 recovered");
                        }

                        // Hardware RAID rebuilds are reported here from the per-bay flags;
                        // soft-RAID rebuilds are reported per volume further below.
                        if (this.hasRAIDCard == true)
                        {
                            if (isRebuildTarget == true)
                            {
                                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateArrayRebuildingInfo(i + 1));

                                Logger.Notice("I18 occurred!");
                            }
                            else
                            {                             
                                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateArrayRebuildingInfo(i + 1).CreateRecovery());
                                Logger.Debug("I18 recovered");
                            }
                        }

                        // Migration raises two entries together, I46 and I47, and clears both
                        // together.
                        if (ldIsMigrating == true)
                        {
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateRmmProcessingInfo(i + 1));
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateDontPowerOffInfo(i + 1));
                            Logger.Notice("I46/47 occurred!");
                        }
                        else
                        {
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateRmmProcessingInfo(i + 1).CreateRecovery());
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateDontPowerOffInfo(i + 1).CreateRecovery());
                            Logger.Debug("I146/47 recovered");
                        }
                    }
                }

                // Addited for SoftRAID
                if (this.hasRAIDCard == false)
                {
                    // The previous pass's rebuild list is kept so that volumes that left Rebuilding
                    // get a recovery notice below.
                    var rebuildVolInfo = new List<RebuildVolumeInfo>(this.rebuildVolumeList);
                    // The live list is rebuilt from scratch from the volumes now marked
                    // Rebuilding.
                    this.rebuildVolumeList.Clear();

                    #region "Has rebuild volume"
                    for (int i = 0; i < this.nasInfo.VolumeInfoCollection.Count; i++)
                    {
                        if (this.nasInfo.VolumeInfoCollection.Items[i].VolumeStatus == DiskVolumeStatus.Rebuilding)
                        {
                            TargetType type = TargetType.Drive;
                            int target = 0;

                            if (this.nasInfo.VolumeInfoCollection.Items[i].DriveLetter.Length != 0)
                            {
                                type = TargetType.Drive;
                                // The drive letter's character code is used as the target number.
                                // Volumes without a letter fall back to the volume number under
                                // TargetType.None.
                                target = this.nasInfo.VolumeInfoCollection.Items[i].DriveLetter[0];
                            }
                            else
                            {
                                type = TargetType.None;
                                target = (int)this.nasInfo.VolumeInfoCollection.Items[i].VolumeNo;
                            }

                            // I18 is raised again on every pass while the volume stays Rebuilding.
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateArrayRebuildingInfoSR(type, target));
                            Logger.Notice("I18 occurred!");

                            RebuildVolumeInfo newRebuildVol = new RebuildVolumeInfo();
                            newRebuildVol.volumeNo = this.nasInfo.VolumeInfoCollection.Items[i].VolumeNo;
                            newRebuildVol.targetType = type;
                            newRebuildVol.targetVolume = target;
                            this.rebuildVolumeList.Add(newRebuildVol);
                        }
                    }
                    #endregion

                    #region "End rebuild volume"
                    // A volume from the previous list gets an I18 recovery when its number is gone
                    // from the new list or now carries a different target type. Example: volume 2
                    // on letter D rebuilding last pass and Normal now sends a recovery for Drive
                    // with target 68.
                    for (int i = 0; i < rebuildVolInfo.Count; i++)
                    {
                        bool hasVolumeNo = false;
                        bool hasTargetType = false;

                        for (int j = 0; j < this.rebuildVolumeList.Count; j++)
                        {
                            if (rebuildVolInfo[i].volumeNo == this.rebuildVolumeList[j].volumeNo)
                            {
                                hasVolumeNo = true;
                                if (rebuildVolInfo[i].targetType == this.rebuildVolumeList[j].targetType)
                                {
                                    hasTargetType = true;
                                }
                                break;
                            }
                        }

                        if (!(hasVolumeNo && hasTargetType))
                        {
                            this.errorInformation.Add(ValbetiaErrorStructDetail.CreateArrayRebuildingInfoSR(
                                rebuildVolInfo[i].targetType,
                                rebuildVolInfo[i].targetVolume).CreateRecovery());
                            Logger.Debug("I18 recovered");
                        }
                    }
                    #endregion
                }
            #endregion
            }
        }

        /// <summary>
        /// The collection of SMART information is written in the collection file.
        /// </summary>
        /// <param name="driveData"></param>
        private void WriteSmartLog(List<SmartToolDriveData> driveData)
        {
            // Writes the SMART tool output once per day: the first status pass of the day creates
            // the dated file and later passes find it and return. A drive with empty or null
            // output is written as Remove.
            StreamWriter writer = null;

            try
            {
                if (driveData == null )
                {
                    return;
                }

                string filePath;
                DateTime dt = DateTime.Now;
                filePath = LogFolderPath + string.Format("SMART/{0:D4}{1:D2}", dt.Year, dt.Month);
                if (Directory.Exists(filePath) == false)
                {
                    Directory.CreateDirectory(filePath);
                }

                filePath = filePath + "/" + string.Format("{0:D4}{1:D2}{2:D2}.log", dt.Year, dt.Month, dt.Day);
                if (File.Exists(filePath) == true)
                {
                    // An existing file means today's log is already written, so later passes do no
                    // file work.
                    return;
                }
                // Opened in append mode with ASCII encoding, so characters outside ASCII are
                // written as question marks.
                writer = new StreamWriter(filePath, true, Encoding.GetEncoding("ASCII"));

                for (int i = 0; i < driveData.Count; i++)
                {
                    writer.WriteLine(string.Format("====================================\r\nDisk{0}\r\n====================================\r\n", (i + 1).ToString()));

                    string smtString = "";
                    if (driveData[i].cmdResult == null
                        || driveData[i].cmdResult == "")
                    {
                        smtString = "Remove";
                    }
                    else
                    {
                        // Each blank-line pair becomes a CRLF and everything before the
                        // information section header is dropped; output without that header is
                        // kept whole.
                        smtString = driveData[i].cmdResult.Replace("\n\n", "\r\n");
                        
                        int headerStart = smtString.IndexOf("=== START OF INFORMATION SECTION ===");
                        if (headerStart >= 0)
                        {
                            smtString = smtString.Substring(headerStart);
                        }
                    }
                    writer.WriteLine(smtString);
                    writer.WriteLine("\r\n");
                }
                writer.Flush();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
            finally
            {
                if (writer != null)
                {
                    // Closed in finally so a failure partway still releases the file; the partial
                    // file then counts as today's log and is not rewritten.
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// An analysis result is written in the internal variable. 
        /// </summary>
        /// <param name="hddIndex"></param>
        /// <param name="pdInfo"></param>
        /// <param name="pdBelongsToLD"></param>
        /// <param name="pdIsFailedOrOfflineOrMissing"></param>
        /// <param name="pdIsRebuild"></param>
        /// <param name="ldNumber"></param>
        private void CheckPD(System.Int32 hddIndex, BT_MCI_PD_INFORMATION pdInfo,
            out Boolean pdBelongsToLD, out Boolean pdIsFailedOrOfflineOrMissing,
            out Boolean pdIsRebuild, out Int32 ldNumber)
        {
            // The outputs come from one physical drive record: failed or offline from its state,
            // membership from isLogicalDrive, rebuild from PDS_REBUILD, and a 1-based logical
            // drive number from logicalDriveDiskGroup + 1.
            pdBelongsToLD = false;
            pdIsFailedOrOfflineOrMissing = false;
            pdIsRebuild = false;
            ldNumber = 0;


            pdIsFailedOrOfflineOrMissing =
                (pdInfo.state == BT_MCI_PD_STATE.PDS_OFFLINE)
                 || (pdInfo.state == BT_MCI_PD_STATE.PDS_FAILED);

            pdBelongsToLD = pdInfo.isLogicalDrive;


            pdIsRebuild =
                (pdInfo.state == BT_MCI_PD_STATE.PDS_REBUILD);



            // Record LD number.
            ldNumber = pdInfo.logicalDriveDiskGroup + 1;
               
        }

        /// <summary>
        /// An analysis result is written in the internal variable. 
        /// </summary>
        /// <param name="hddIndex"></param>
        /// <param name="ldInfo"></param>
        /// <param name="ldIsDegraded"></param>
        /// <param name="ldIsCheckingArray"></param>
        /// <param name="ldIsMigrating"></param>
        private void CheckLD(System.Int32 hddIndex, BT_MCI_LD_INFORMATION ldInfo,
            out Boolean ldIsDegraded, out Boolean ldIsCheckingArray,
            out Boolean ldIsMigrating)
        {

            // Offline counts as degraded along with degraded and partially degraded; the checking
            // and migration flags are copied straight from the record.
            ldIsDegraded = false;
            ldIsCheckingArray = false;
            ldIsMigrating = false;

            ldIsDegraded =
                (ldInfo.state == BT_MCI_LD_STATE.PLS_DEGRADED)
                || (ldInfo.state == BT_MCI_LD_STATE.PLS_PARTIALDEGRADED)
                || (ldInfo.state == BT_MCI_LD_STATE.PLS_OFFLINE);
            

         
            ldIsCheckingArray = ldInfo.checkConsistency;
            
            ldIsMigrating = ldInfo.migration;
            
        }

        /// <summary>
        /// DiskStatus of WMI is set to NasInfo.
        /// </summary>
        private void SetDiskInfoDiskStatus()
        {
            for (int hdd = 0; hdd < this.nasInfo.DiskInfoCollection.Count; hdd++ )
            {
                // A bay with both flags is reported with ConnectionError as its detail, since that
                // flag is tested first.
                this.nasInfo.DiskInfoCollection[hdd].DiskStatus =
                    (this.hddStatus[hdd].ConnectionError == true ||  this.hddStatus[hdd].StatusError == true )
                    ? SystemStatus.Error : SystemStatus.Normal;
                if (this.nasInfo.DiskInfoCollection[hdd].DiskStatus == SystemStatus.Normal)
                {
                    this.nasInfo.DiskInfoCollection[hdd].DiskStatusDetail = DiskStatusDetail.Normal;
                }
                else
                {
                    this.nasInfo.DiskInfoCollection[hdd].DiskStatusDetail =
                        (this.hddStatus[hdd].ConnectionError == true) ? DiskStatusDetail.ConnectionError : DiskStatusDetail.StatusError;
                }               
            }
        }

        /// <summary>
        /// Sets the disk set as the start-up disk.
        /// </summary>
        private void CheckSystemDrive()
        {
            //  Initializes with false.
            for (int i = 0; i < this.maxHdd; i++)
            {
                // All flags are reset first; on RAID platforms nothing sets them again, so every
                // bay counts as non-system there and shutdownAllowed depends only on the micon
                // setting.
                this.nasInfo.DiskInfoCollection[i].SystemDrive = false;
            }

            if (!hasRAIDCard)
            {
                List<DriveLetterInfo> driveLetterInfo = new List<DriveLetterInfo>();
                driveLetterInfo = ValbetiaWinInfo.GetDriveLetterInfo(this.maxHdd);

                string systemDriveLetter = ValbetiaWinInfo.GetSystemDriveLetter();
                for (int i = 0; i < maxHdd; i++)
                {
                    foreach (DriveLetterInfo info in driveLetterInfo)
                    {
                        // A bay is the system drive when any drive letter on its SCSIBus equals
                        // the system drive letter.
                        if (info.SCSIBus == i && info.letter == systemDriveLetter)
                        {
                            nasInfo.DiskInfoCollection[i].SystemDrive = true;
                            break;
                        }
                    }                                                
                }
            }
        }

        /// <summary>
        /// HDD is designated in the DiskErrorEventLog to do a failure.
        /// </summary>
        #region EventLog

        private void DoCheckDiskErrorEventLog(System.Diagnostics.EntryWrittenEventArgs e)
        {

            // Keeps the low 16 bits of the entry's event ID before comparing with the configured
            // IDs.
            int iEntryEventID = e.Entry.EventID & 0xFFFF;
            String sEntrySource = e.Entry.Source;
            bool isLogicalDriveN = true;
            int driveNumber = -1;

            // EventID23 A given or DateSource
            foreach (LanbeLixLibrary.DiskErrorEventLog eventLog in diskErrorEventLog)
            {
                // Sources compare case-insensitively. Only backslashes in DriveNumberString are
                // escaped before \d+ is appended, so other regular-expression characters in the
                // setting keep their meaning. Example: DriveNumberString Disk and a message
                // containing Disk3 give drive number 3.
                if (eventLog.EventID == iEntryEventID && String.Compare(eventLog.Source, sEntrySource, true) == 0)
                {
                    // Found the event log.
                    isLogicalDriveN = eventLog.ConvertLogicalDriveNumber;

                    string msg = e.Entry.Message;
                    string driveNumberString = eventLog.DriveNumberString;

                    string driveNumRegStr = driveNumberString;
                    driveNumRegStr = driveNumRegStr.Replace(@"\", @"\\");
                    driveNumRegStr = driveNumRegStr = driveNumRegStr + @"\d+";
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(msg, driveNumRegStr);
                    if (m.Success)
                    {
                        // found!
                        string driveString = m.Value;
                        string tmpString = driveString.Replace(driveNumberString, "");
                        driveNumber = Int32.Parse(tmpString);
                        // The first entry whose pattern finds a number wins; entries that match by
                        // ID and source but find no number let the search continue.
                        break;
                    }
                }
            }

            // or even not found.
            if (driveNumber < 0)
            {
                // Didn't find item.
                Logger.Information("Event(" + sEntrySource + ", " + iEntryEventID.ToString()
                    + ") does not match the DiskErrorEventLog.xml");
                return;
            }

            Logger.Notice("*** Disk error event log (Drive" + driveNumber.ToString() + ") is found! ***");

            // Search appropriate HDD.
            int index = -1;
            String modelName = "";
            string instanceName = "";

            // Math the HDD.
            List<WinSmartInfo> smtList = ValbetiaWinInfo.GetSmartInfo(this.maxHdd);
            // Lists every SMART entry in the log so the drive match below can be traced.
            foreach (WinSmartInfo s in smtList)
            {
                Logger.Notice("SCSIBus=" + s.SCSIBus.ToString() + ", Drive=" + s.Index.ToString());
            }

            foreach (WinSmartInfo s in smtList)
            {
                // With ConvertLogicalDriveNumber the number is matched against Index; otherwise it
                // is matched against SCSIBus directly. Either way the bay is taken from SCSIBus.
                if (isLogicalDriveN)
                {
                    if (driveNumber != s.Index)
                    {
                        continue;
                    }
                    index = s.SCSIBus;
                    modelName = s.Model;
                    instanceName = s.Signature;
                    break;
                }
                else
                {
                    if (driveNumber == s.SCSIBus)
                    {
                        index = s.SCSIBus;
                        modelName = s.Model;
                        instanceName = s.Signature;
                        break;
                    }
                }
            }

            if (index < 0)
            {
                Logger.Notice("Drive" + driveNumber.ToString() + " is not found WMI(SMART) information");
                return;
            }

            // A drive already in error only gets its existing entries re-added; it is not
            // registered or powered off again.
            if (hddStatus[index].StatusError == true)
            {       
                // If it's a known error, do nothing.
                if (this.hddStatus[index].E30Occurred == true)
                {
                    this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(index + 1));
                    Logger.Notice("Drive" + driveNumber.ToString() + " is already error state");
                }

                if (this.hddStatus[index].E90Occurred == true)
                {
                    this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddSmartError(index + 1));
                    Logger.Notice("Drive" + driveNumber.ToString() + " is already error state");
                }

                return;
            }

            // Register the information of the error HDD on the registry.
            RegistBrokenHdd(modelName, instanceName);

            Logger.Notice("Power off the Drive" + driveNumber.ToString() + "(SCSIBus" + index.ToString() + ")");

            Boolean systemDrive = nasInfo.DiskInfoCollection[index].SystemDrive;
            // If Dashboard is true and not system drive. set true otherwise false.
            Boolean shutdownAllowed = ((miconEnableHddPowerOff == false) || systemDrive) ? false : true;

            if (shutdownAllowed == false)
            {
                Logger.Notice("Cannnot power off the drive(Drive" + driveNumber.ToString() + "(SCSIBus" + index.ToString() + "))");
            }

            // The error entry is added, the flags set and ReportEIToController called straight
            // away, so the controller hears of the failure without waiting for the next monitoring
            // pass.
            using (PriteTorWrapper bt = new PriteTorWrapper())
            {   
                // The error list.
                this.errorInformation.Add(ValbetiaErrorStructDetail.CreateHddBrokenError(index + 1));

                // There may be information that has not been written in yet at the time when this 
                // event occurred, so set a state error.
                hddStatus[index].StatusError = true;
                hddStatus[index].E30Occurred = true;

                // Reflect the error list to the dashboard.
                this.ReportEIToController();

                if (shutdownAllowed == true)
                {
                    // Power off the HDD.
                    if (bt.SetHddPower((BT_HDD_LOCATION)(index + 1), false) == false)
                    {
                        Logger.Error("PriteTorWrapper.SetHddPower() failed.");
                    }

                    // Create PowerOff file. 
                    HdOffFile.Create(index + 1);
                }                

                // Turn on the ABN LED (on Controller).
                LorreRio.ValbetiaNamedPipeClient pipe = new LorreRio.ValbetiaNamedPipeClient();
                // The error LED is turned on whether or not the drive could be powered off.
                pipe.HddErrorLedOnOff(
                    (Int32)(index + 1),
                    true,
                    ControllerPipeName);

                if (shutdownAllowed == true)
                {
                    // The HDD is powered off: The object is initialized.
                    nasInfo.DiskInfoCollection[index].DiskName = "";
                    nasInfo.DiskInfoCollection[index].DiskCapacityInGB = 0;
                    nasInfo.DiskInfoCollection[index].DiskSectorSize = 0;

                    // Clearing PowerOn stops the next connection check from seeing an on-to-off
                    // change and sending the LED command a second time.
                    this.hddStatus[index].PowerOn = false;
                
                    if (bt.RescanDisk() == false)
                    {
                        Logger.Error("PriteTorWrapper.RescanDisk() failed.");
                    }
                }
            }
        }
        #endregion

        private void RegistBrokenHdd(String productName, String signature)
        {
            //This is used now.
            SetRegistoryBrokenHdd(
                productName, 
                signature);
        }

        /// <summary>
        //What if you connect an HDD or a system recovery has occurred again in a state that has already 
        //become an E30 error, and the boot is done.(E30 end
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="signature"></param>
        /// <returns></returns>
        private Boolean QueryBrokenHdd(String productName, String signature)
        {
            Boolean exists = false;            

            //This is used now.
            exists = GetRegistoryBrokenHdd(
                productName, 
                signature);

            return exists;
        }

        /// <summary>
        //If you found an anonymous element, write the product name to an appropriate key in the registry.
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="signature"></param>
        private void SetRegistoryBrokenHdd(String productName, String signature)
        {           
            // An empty product name or signature writes nothing. Example: product ABC with
            // signature 123 writes the default value 1 under the key ending BROKENHDD\ABC_123.
            if (productName == "")
            {
                Logger.Information("Not enough information to write registry(productname)");
                return;
            }

            if (signature == "")
            {
                Logger.Information("Not enough information to write registry(signature)");
                return;
            }

            string keyname = REG_ENTORY_BROKENHDD + "\\" + productName + "_" + signature;            

            try
            {
                // Registry.SetValue creates the key path when it does not exist and stores 1 as
                // the key's default value.
                Registry.SetValue(keyname, "", "1");
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }
        /// <summary>
        //If you found an anonymous element in the registry, read the probably broken device.
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="signature"></param>
        /// <returns></returns>
        private Boolean GetRegistoryBrokenHdd(String productName, String signature)
        {
            Boolean found = false;

            if (productName == "")
            {
                Logger.Information("Not enough information to read registry(productname)");
                return found;
            }

            if (signature == "")
            {
                Logger.Information("Not enough information to read registry(signature)");
                return found;
            }

            string keyname = REG_ENTORY_BROKENHDD + "\\" + productName + "_" + signature;

            try
            {
                // Registry.GetValue returns null when the key is absent and the supplied 0 when
                // the default value is missing, so only a stored value other than 0 counts as
                // broken.
                string val = (string)Registry.GetValue(keyname, "", "0");

                if ((val != null) && (val != "0"))
                {
                    found = true;
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }

            return found;
        }

        /// <summary>
        /// It handed to the dashboard for the error information that should be alarmed.
        /// </summary>
        private void ReportEIToController()
        {
            // Sends nothing when the list is empty; otherwise one message per entry, recoveries
            // included, through a new pipe client.
            if (errorInformation.Count == 0)
            {
                return;
            }

            LorreRio.ValbetiaNamedPipeClient pipe =
                new LorreRio.ValbetiaNamedPipeClient();          
         
            foreach(var info in this.errorInformation)
            {             
                pipe.EINotification(
                    new ValbetiaErrorStructDetailSerializable(info),
                    ControllerPipeName);            
            }
        }

        /// <summary>
        /// Dashboard driver commands start-up.
        /// </summary>
        private void BootUpDashboardCommandServer()
        {
            try
            {
                // Creates the server end of the dashboard pipe and waits asynchronously;
                // ConnectionCallback handles each connection and starts the next wait.
                this.dashboardPipe = LorreRio.DashboardCommand.CreatePipeServerStream();
                this.dashboardPipe.BeginWaitForConnection(new AsyncCallback(ConnectionCallback), this);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }            
        }

        /// <summary>
        /// Dashboard driver commands start-up notification reception.
        /// </summary>
        private void ConnectionCallback(IAsyncResult ar)
        {
            try
            {
                // Completes the wait and reads one command for this connection.
                this.dashboardPipe.EndWaitForConnection(ar);
                LorreRio.DashboardCommandType cmd
                    = LorreRio.DashboardCommand.Receive(
                    this.dashboardPipe);
                if (cmd == LorreRio.DashboardCommandType.Init)
                {
                    // Activation from dashboard driver start-up client.

                    this.dashboardIsRunning = true;
                    // Diagnose immediately.
                    lock (this.forciblyMonitorLockObject)
                    {
                        // Waits here while the loop is in a pass, then sets the flag that the next
                        // pass consumes.
                        this.forciblyMonitor = true;
                    }
                }
                else if (cmd == LorreRio.DashboardCommandType.Terminate)
                {
                    // Dashboard driver client shut-down.

                    this.dashboardIsRunning = false;
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }                    

            try
            {
                // Waits again on the same pipe object even after a failed receive, so the
                // dashboard can connect again.
                this.dashboardPipe.BeginWaitForConnection(new AsyncCallback(ConnectionCallback), this);
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
        }

        /// <summary>
        /// It keeps repeating the regular inspection processing until under the service stop.
        /// </summary>
        private void DoRegularMonitoringLoop()
        {
            while (this.doMonitoring == true)
            {
                lock (this.forciblyMonitorLockObject)
                {                    
                    // The flag is read and cleared inside one lock, so an Init arriving during a
                    // pass is not lost: it waits for the lock and is picked up by the next pass.
                    DoRegularMonitoring(this.forciblyMonitor);

                    this.forciblyMonitor = false;
                }

                // Wait miconMainInterval.
                System.Threading.Thread.Sleep(miconMainInterval);
            }
        }

        /// <summary>
        /// Processing when the service is ended.
        /// </summary>
        protected override void OnStop()
        {            
            // Only asks the loop to stop, so a pass in progress finishes; the watchers are
            // detached at once so no new callbacks are raised by them.
            this.doMonitoring = false;

            this.StopMonitoringFile();
            this.StopMonitoringNetwork();
            this.StopMonitoringEventLog();

            Logger.Notice("Service exit.");
        }

        /// <summary>
        /// Stop file monitoring.
        /// </summary>
        private void StopMonitoringFile()
        {
            this.settingFileWatcher.EnableRaisingEvents = false;

            // Removing with a new delegate works because delegates compare equal when they refer
            // to the same method on the same instance.
            this.settingFileWatcher.Created -= new FileSystemEventHandler(EditSettingFile);
            this.settingFileWatcher.Changed -= new FileSystemEventHandler(EditSettingFile);

            this.settingFileWatcher.Dispose();
        }

        /// <summary>
        /// Stop network monitoring.
        /// </summary>
        private void StopMonitoringNetwork()
        {
            NetworkChange.NetworkAvailabilityChanged -= 
                new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);

            NetworkChange.NetworkAddressChanged -= 
                new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
        }

        /// <summary>
        /// Stop eventlog monitoring.
        /// </summary>
        private void StopMonitoringEventLog()
        {            
            this.objEventLog.EntryWritten -= new System.Diagnostics.EntryWrittenEventHandler(EventLog_EventWrote);
        }

        /// <summary>
        /// Processing when the system is ended by a forced end of the OS.
        /// </summary>
        protected override void OnShutdown()
        {
            // Runs the same stop steps when the system shuts down, which the service manager does
            // only because CanShutdown is set in InitializeComponent.
            OnStop();
        }


        // -------------------------------------------------------------
        /// <summary>
        /// Make the string of the nasInfo easily seen for debugging.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private String NasInfoToString(NasInfo info)
        {
            // Builds a multi-line dump of nasInfo for the E11, E12 and E30 notices; a section that
            // is null prints null instead of its fields.
            String msg = "";
            msg += "NasInfo:\r\n";
            if (info != null)
            {
                msg += "  SystemInfo:\r\n";
                if (info.SystemInfo != null)
                {
                    msg += "    IsUpdated   : " + info.SystemInfo.IsUpdated.ToString() + "\r\n";
                    msg += "    ProductName : " + info.SystemInfo.ProductName + "\r\n";
                    msg += "    ComputerName: " + info.SystemInfo.ComputerName + "\r\n";
                    msg += "    DomainName  : " + info.SystemInfo.DomainName + "\r\n";
                    msg += "    OsName      : " + info.SystemInfo.OsName + "\r\n";
                    msg += "    OsVersion   : " + info.SystemInfo.OsVersion + "\r\n";
                    msg += "    OsCSDVersion: " + info.SystemInfo.OsCSDVersion + "\r\n";
                    msg += "    OsLocale    : " + info.SystemInfo.OsLocale + "\r\n";
                    msg += "    FwVersion   : " + info.SystemInfo.FwVersion + "\r\n";
                }
                else
                {
                    msg += "    null\r\n";
                }

                msg += "  PsuInfo:\r\n";
                if (info.PsuInfo != null)
                {
                    msg += "    IsUpdated: " + info.PsuInfo.IsUpdated.ToString() + "\r\n";
                    msg += "    PsuStatus: " + info.PsuInfo.PsuStatus.ToString() + "\r\n";
                }
                else
                {
                    msg += "    null\r\n";
                }

                msg += "  TemperatureInfo:\r\n";
                if (info.TemperatureInfo != null)
                {
                    msg += "    IsUpdated              : " + info.TemperatureInfo.IsUpdated.ToString() + "\r\n";
                    msg += "    CpuTemperatureStatus   : " + info.TemperatureInfo.CpuTemperatureStatus.ToString() + "\r\n";
                    msg += "    CpuTemperature         : " + info.TemperatureInfo.CpuTemperature.ToString() + "\r\n";
                    msg += "    SystemTemperatureStatus: " + info.TemperatureInfo.SystemTemperatureStatus.ToString() + "\r\n";
                    msg += "    SystemTemperature      : " + info.TemperatureInfo.SystemTemperature.ToString() + "\r\n";
                }
                else
                {
                    msg += "    null\r\n";
                }

                msg += "  FanInfoCollection:\r\n";
                if (info.FanInfoCollection != null)
                {
                    msg += "    Count: " + info.FanInfoCollection.Count.ToString() + "\r\n";
                    for (int i = 0; i < info.FanInfoCollection.Count; i++)
                    {
                        msg += "      IsUpdated[" + i.ToString()
                            + "]: " + info.FanInfoCollection.Items[i].IsUpdated.ToString() + "\r\n";
                        msg += "      FanStatus[" + i.ToString()
                            + "]: " + info.FanInfoCollection.Items[i].FanStatus.ToString() + "\r\n";
                        msg += "      FanSpeed[" + i.ToString()
                            + "] : " + info.FanInfoCollection.Items[i].FanSpeed.ToString() + "\r\n";
                    }
                }
                else
                {
                    msg += "    null\r\n";
                }

                msg += "  NetworkInfoCollection:\r\n";
                if (info.NetworkInfoCollection != null)
                {
                    msg += "    Count: " + info.NetworkInfoCollection.Count.ToString() + "\r\n";
                    for (int i = 0; i < info.NetworkInfoCollection.Count; i++)
                    {
                        msg += "      IsUpdated[" + i.ToString()
                            + "]     : " + info.NetworkInfoCollection.Items[i].IsUpdated.ToString() + "\r\n";
                        msg += "      NetworkLinked[" + i.ToString()
                            + "] : " + info.NetworkInfoCollection.Items[i].NetworkLinked.ToString() + "\r\n";
                        msg += "      ConnectionName[" + i.ToString()
                            + "]: " + info.NetworkInfoCollection.Items[i].ConnectionName + "\r\n";
                        msg += "      IpAddress[" + i.ToString()
                            + "]     : " + info.NetworkInfoCollection.Items[i].IpAddress + "\r\n";
                        msg += "      SubnetAddress[" + i.ToString()
                            + "] : " + info.NetworkInfoCollection.Items[i].SubnetAddress + "\r\n";
                        msg += "      DefaultGateway[" + i.ToString()
                            + "]: " + info.NetworkInfoCollection.Items[i].DefaultGateway + "\r\n";
                        msg += "      LinkSpeed[" + i.ToString()
                            + "]     : " + info.NetworkInfoCollection.Items[i].LinkSpeed.ToString() + "\r\n";
                        msg += "      PortNo[" + i.ToString()
                           + "]        : " + info.NetworkInfoCollection.Items[i].PortNo.ToString() + "\r\n";
                        msg += "      IsTeaming[" + i.ToString()
                            + "]     : " + info.NetworkInfoCollection.Items[i].IsTeaming.ToString() + "\r\n";
                    }
                }
                else
                {
                    msg += "    null\r\n";
                }


                msg += "  DiskInfoCollection:\r\n";
                if (info.DiskInfoCollection != null)
                {
                    msg += "    Count: " + info.DiskInfoCollection.Count.ToString() + "\r\n";
                    for (int i = 0; i < info.DiskInfoCollection.Count; i++)
                    {
                        msg += "      IsUpdated[" + i.ToString()
                            + "]       : " + info.DiskInfoCollection.Items[i].IsUpdated.ToString() + "\r\n";
                        msg += "      DiskStatus[" + i.ToString()
                            + "]      : " + info.DiskInfoCollection.Items[i].DiskStatus.ToString() + "\r\n";
                        msg += "      DiskStatusDetail[" + i.ToString()
                            + "]: " + info.DiskInfoCollection.Items[i].DiskStatusDetail.ToString() + "\r\n";
                        msg += "      DiskConnected[" + i.ToString()
                            + "]   : " + info.DiskInfoCollection.Items[i].DiskConnected.ToString() + "\r\n";
                        msg += "      DiskPowerOn[" + i.ToString()
                            + "]     : " + info.DiskInfoCollection.Items[i].DiskPowerOn.ToString() + "\r\n";
                        msg += "      SystemDrive[" + i.ToString()
                            + "]     : " + info.DiskInfoCollection.Items[i].SystemDrive.ToString() + "\r\n";
                        msg += "      DiskName[" + i.ToString()
                            + "]        : " + info.DiskInfoCollection.Items[i].DiskName + "\r\n";
                        msg += "      DiskCapacityInGB[" + i.ToString()
                            + "]: " + info.DiskInfoCollection.Items[i].DiskCapacityInGB.ToString() + "\r\n";
                        msg += "      DiskSectorSize[" + i.ToString()
                            + "]  : " + info.DiskInfoCollection.Items[i].DiskSectorSize.ToString() + "\r\n";
                    }
                }
                else
                {
                    msg += "    null\r\n";
                }

                msg += "  VolumeInfoCollection:\r\n";
                if (info.VolumeInfoCollection != null)
                {
                    msg += "    Count: " + info.VolumeInfoCollection.Count.ToString() + "\r\n";
                    for (int i = 0; i < info.VolumeInfoCollection.Count; i++)
                    {
                        msg += "      IsUpdated[" + i.ToString()
                            + "]   : " + info.VolumeInfoCollection.Items[i].IsUpdated.ToString() + "\r\n";
                        msg += "      VolumeNo[" + i.ToString()
                            + "]    : " + info.VolumeInfoCollection.Items[i].VolumeNo.ToString() + "\r\n";
                        msg += "      VolumeStatus[" + i.ToString()
                            + "]: " + info.VolumeInfoCollection.Items[i].VolumeStatus.ToString() + "\r\n";
                        msg += "      IsBootVolume[" + i.ToString()
                            + "]: " + info.VolumeInfoCollection.Items[i].IsBootVolume.ToString() + "\r\n";
                        msg += "      DriveLetter[" + i.ToString()
                            + "] : " + info.VolumeInfoCollection.Items[i].DriveLetter.ToString() + "\r\n";
                    }
                }
                else
                {
                    msg += "    null\r\n";
                }

                msg += "  WindowsBackupInfo:\r\n";
                if (info.WindowsBackupInfo != null)
                {
                    msg += "    IsUpdated    : " + info.WindowsBackupInfo.IsUpdated.ToString() + "\r\n";
                    msg += "    BackupStatus : " + info.WindowsBackupInfo.BackupStatus.ToString() + "\r\n";
                    msg += "    EventCode    : " + info.WindowsBackupInfo.EventCode.ToString() + "\r\n";
                    msg += "    EventType    : " + info.WindowsBackupInfo.EventType.ToString() + "\r\n";
                    msg += "    Message      : " + info.WindowsBackupInfo.Message + "\r\n";
                    msg += "    TimeGenerated: " + info.WindowsBackupInfo.TimeGenerated.ToString() + "\r\n";

                }
                else
                {
                    msg += "    null\r\n";
                }
            }
            else
            {
                msg += "  null\r\n";
            }

            return msg;
        }

        /// <summary>
        /// Start/stop flag of debug log output
        /// </summary>
        public void DebugLogFileCheck(object _obj, FileSystemEventArgs e)
        {
            // Sets the level from whether the flag file exists now, not from the event kind, so a
            // create followed quickly by a delete ends at the info level.
            try
            {
                if (File.Exists(EnableZenriTecDebugLogPath + EnableZenriTecDebugLogFilename))
                {
                    Logger.Instance.SetLogLevel(DebugLogLevel);
                }
                else
                {
                    Logger.Instance.SetLogLevel(InfoLogLevel);
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }
        }

        /// <summary>
        /// Writes card SMART data to the same daily file and folder as the other overload, one
        /// fixed-width row per attribute under a header, and Remove for drives with no attributes;
        /// the same exists-then-return rule means only the first write of the day happens.
        /// </summary>
        private void WriteSmartLog(QuaviMex.BT_SMART_DRIVE_DATA[] smtInfo)
        {
            StreamWriter writer = null;

            try
            {
                if (smtInfo == null || smtInfo.Length == 0)
                {
                    return;
                }

                string filePath;
                DateTime dt = DateTime.Now;
                filePath = LogFolderPath + string.Format("SMART/{0:D4}{1:D2}", dt.Year, dt.Month);
                if (Directory.Exists(filePath) == false)
                {
                    Directory.CreateDirectory(filePath);
                }

                filePath = filePath + "/" + string.Format("{0:D4}{1:D2}{2:D2}.log", dt.Year, dt.Month, dt.Day);
                if (File.Exists(filePath) == true)
                {
                    return;
                }
                writer = new StreamWriter(filePath, true, System.Text.Encoding.GetEncoding("ASCII"));

                for (int i = 0; i < smtInfo.Length; i++)
                {
                    writer.WriteLine(string.Format("====================================\r\nDisk{0}\r\n====================================\r\n", smtInfo[i].hddNo.ToString()));

                    if (smtInfo[i].itemList == null
                        || smtInfo[i].itemList.Length == 0)
                    {
                        writer.WriteLine("Remove");
                    }
                    else
                    {

                        writer.WriteLine("=== START OF INFORMATION SECTION ===");
                        writer.WriteLine(string.Format("=== START OF READ SMART DATA SECTION ===\r\nSMART overall-health self-assessment test result: {0}\r\n", smtInfo[i].testResult));
                        writer.WriteLine("Vendor Specific SMART Attributes with Thresholds:\r\nID# ATTRIBUTE_NAME          FLAG     VALUE WORST THRESH TYPE      UPDATED  WHEN_FAILED RAW_VALUE");

                        for (int j = 0; j < smtInfo[i].itemList.Length; j++)
                        {
                            // Column widths: id right-aligned in 3, name left-aligned in 23, then
                            // flag 8, value 5, worst 5, thresh 6, type 9, updated 8, when-failed
                            // 11, and the raw value unpadded.
                            string str = string.Format("{0,3} {1,-23} {2,-8} {3,-5} {4,-5} {5,-6} {6,-9} {7,-8} {8,-11} {9}",
                                                             smtInfo[i].itemList[j].id,
                                                             smtInfo[i].itemList[j].name,
                                                             smtInfo[i].itemList[j].flag,
                                                             smtInfo[i].itemList[j].value,
                                                             smtInfo[i].itemList[j].worst,
                                                             smtInfo[i].itemList[j].thresh,
                                                             smtInfo[i].itemList[j].type,
                                                             smtInfo[i].itemList[j].updated,
                                                             smtInfo[i].itemList[j].whenfailed,
                                                             smtInfo[i].itemList[j].rawvalue);
                            writer.WriteLine(str);

                        }
                        writer.WriteLine("\r\n");
                    }
                }
                writer.Flush();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }


        #region contêiner component não utilizado

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ServiceName is the name the service manager knows this service by, and CanShutdown makes
        /// it call OnShutdown at system shutdown.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanShutdown = true;
            this.ServiceName = "ZenriTec";
        }
        #endregion
    }

}
