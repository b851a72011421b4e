/*
 * Routes hardware queries and commands for one storage board to the backend that the platform
 * setting picks: a driver wrapper per platform, a RAID controller wrapper, the miconapl tool,
 * diskpart or a RAID builder tool. The static constructor runs first. It reads the feature setting
 * file, creates the matching wrapper, reads the board id, and then looks up the product id, model
 * name and drive count under keys built from the platform and board id. Each public method
 * branches on platformType and calls its backend under a shared lock. It maps wrapper enums onto
 * BT_ types and often encodes the result as a string through PriteTorEncode. All state is static,
 * so every instance shares the drivers, the LED buffer and the timer behind the Kiri LED pattern.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using SelreNex;
using LanbeLixLibrary;
using MatsuWrapperLibrary;
using KiriWrapperLibrary;
using MegaCliWrapperLibrary;
using SugiWrapperLibrary;
using BiosWrapperLibrary;
using DebugWrapperLibrary;
using QuaviMex;

namespace IxmeRel
{
    /// <summary>
    /// Exposed to COM under a fixed GUID with no generated class interface, so COM clients reach it
    /// through the interfaces it implements, such as IPriteTor. Deriving from MarshalByRefObject
    /// lets remoting clients call it by reference instead of receiving a copy. Every field is
    /// static, so all instances share one platform choice, one set of driver wrappers, one LED
    /// buffer and one pattern timer.
    /// </summary>
    [Guid("089B6FF8-D7F0-4af5-9E8F-D5E697795588"),
    ComVisible(true),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class PriteTor : MarshalByRefObject, QuaviMex.IPriteTor
    {
        //Debug Setting File
        private static readonly string EnablePriteTorDebugLogPath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/";
        /// <summary>
        /// File name looked for in the folder above. While it is present, logging runs at level 8.
        /// This is checked once in the static constructor and again each time the watcher sees the
        /// file appear or vanish.
        /// </summary>
        private const string EnablePriteTorDebugLogFilename = @"EnablePriteTorDebugLog.txt";
        /// <summary>
        /// Static watcher set up once in the static constructor. It keeps running for the life of
        /// the process, so the log level can be switched by creating or deleting the file without a
        /// restart.
        /// </summary>
        private static FileSystemWatcher enableDebugLogWatcher = new FileSystemWatcher();

        //Synchronization Object
        private static object syncDriver = new object();
        /// <summary>
        /// Serializes miconapl runs. execMiconaplEx holds it until the tool exits or the wait ends,
        /// so LED, LCD and buzzer calls queue behind each other. createRaidUseRaidBuilder takes the
        /// same lock, so a RAID builder run never overlaps a waited miconapl call.
        /// </summary>
        private static object syncMiconapl = new object();
        /// <summary>
        /// Guards the RAID-related queries: the MegaCli wrapper on Kiri, and the PD, LD and SMART
        /// queries on BIOS and Debug. Those queries take this lock rather than syncDriver, so they
        /// can run at the same time as temperature or fan reads.
        /// </summary>
        private static object syncMegaCli = new object();
        /// <summary>
        /// Guards nowImHere, imHereCount and timerImHere. These are changed both by callers of
        /// changeImhereState and by the timer callback, which runs on a thread-pool thread.
        /// </summary>
        private static object syncImHere = new object();
        /// <summary>
        /// Allows one diskpart run at a time, for both rescanDisk and execDiskPart. The scripts and
        /// output files are fixed paths, so two runs of the same script at once would write into
        /// the same output file.
        /// </summary>
        private static object syncDiskpart = new object();

        //Platform
        private static BT_NAS_PLATFORM platformType = BT_NAS_PLATFORM.UNKNOWN;
        /// <summary>
        /// One wrapper per platform. The static constructor creates only the one that matches
        /// platformType and leaves the others null. setDebugMode may create debugDriver, sugiDriver
        /// or biosDriver later, so that a platform switch at run time has a wrapper to call.
        /// </summary>
        private static MatsuWrapper matsuDriver = null;
        private static KiriWrapper kiriDriver = null;
        private static MegaCliWrapper megaCli = null;
        private static SugiWrapper sugiDriver = null;
        private static BiosWrapper biosDriver = null;
        private static DebugWrapper debugDriver = null;

        //DeviceInformation
        private static int boardId = -1;
        /// <summary>
        /// productId, modelName and maxHddCount are read from the feature file. Each key is the
        /// platform name, then the board id, then a suffix. For example, platform Kiri with board
        /// id 3 gives the keys Kiri3ProductId, Kiri3ModelName and Kiri3MaxHdd.
        /// </summary>
        private static string productId = "";
        private static string modelName = "";
        /// <summary>
        /// Starts at -1. The static constructor sets it to 0 and then to the parsed setting. It
        /// sizes the Kiri presence arrays, the MegaCli wrapper and the Kiri PD array, is passed to
        /// hddLedBuffer.init, and bounds the LED loops in updateAllLed and checkHddAbsence.
        /// </summary>
        private static int maxHddCount = -1;
        //Fan
        private static bool fanSetStop = false;

        //ImHere
        private static int ini_imhere_loop_count = 10;
        /// <summary>
        /// The timer period is ini_imhere_interval times this base. For example, an interval of 3
        /// gives a first tick and a period of 3000 ms.
        /// </summary>
        private static int ini_imhere_interval_base = 1000; //step time(msec)
        /// <summary>
        /// Filled from the lcdled speed setting in the static constructor. A negative setting
        /// becomes 1, which gives one tick per second.
        /// </summary>
        private static int ini_imhere_interval = 0;
        /// <summary>
        /// True while the Kiri LED pattern timer is running. It is read without the lock for a
        /// quick early return, but it is changed only under syncImHere.
        /// </summary>
        private static bool nowImHere = false;
        /// <summary>
        /// Counts the ticks shown so far. The callback ends the pattern once this reaches 6 times
        /// ini_imhere_loop_count, which is 60 ticks with the loop count of 10.
        /// </summary>
        private static int imHereCount = 0;
        /// <summary>
        /// Null whenever no pattern is running. Both stop paths dispose it and set it back to null,
        /// so the next start creates a fresh timer.
        /// </summary>
        private static Timer timerImHere = null;
        /// <summary>
        /// Holds per-slot LED states in two arrays. NormalStatus is kept current by setHddLedOnOff;
        /// ImhereStatus holds the moving pattern. Switching which array updateAllLed writes is how
        /// the pattern starts and how the normal LEDs come back.
        /// </summary>
        private static HddLedStatusBuffer hddLedBuffer = null;

        // HDD Alarm LED
        private static BT_HDD_STATUS[] oldHddPresence = null;
        /// <summary>
        /// Kiri only: presence from the previous and the latest getHddInformation call, one entry
        /// per slot up to maxHddCount. Both arrays start as HS_IGNORE, so the first poll after
        /// startup never counts as a drive being pulled.
        /// </summary>
        private static BT_HDD_STATUS[] nowHddPresence = null;

        // MICONAPL
        private static readonly string miconaplPath       = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/";
        /// <summary>
        /// Full path of the tool run by execMiconapl and execMiconaplEx. The path is built from the
        /// SystemDrive environment variable at type initialization.
        /// </summary>
        private static readonly string miconaplExeFile    = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/miconapl.exe";
        /// <summary>
        /// Wait limit for execMiconaplEx and the RAID builder run, polled every
        /// TIMEOUT_MICONAPL_CHECK_CYCLE. 5000 / 100 gives 50 checks, about five seconds in all.
        /// </summary>
        private const int TIMEOUT_MICONAPL             = 5000;     // milliseconds
        private const int TIMEOUT_MICONAPL_CHECK_CYCLE = 100;      // milliseconds

        // DISKPART.EXE
        private static readonly string diskpartScriptFile = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/RAIDBuilder/scripts/rescan.txt";
        /// <summary>
        /// Paired with an output file below: getVolumeStatus runs this list-volume script into
        /// tmpLV.txt, and getListDisk runs the list-disk script into tempLD.txt.
        /// </summary>
        private static readonly string diskpartListVolumeScriptFile = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/listvolume.txt";
        private static readonly string diskpartListDiskScriptFile = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/listdisk.txt";
        /// <summary>
        /// getDetailDisk fills {0} with the disk number, so disk 2 uses detaildisk2.txt.
        /// getDetailDisk writes that file the first time it is missing.
        /// </summary>
        private static readonly string diskpartDetailDiskScriptFile = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/detaildisk{0}.txt";
        private static readonly string diskpartListVolumeOutputFile = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/tmpLV.txt";
        private static readonly string diskpartListDiskOutputFile = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/tempLD.txt";
        /// <summary>
        /// Per-disk output file, filled with the disk number in the same way: disk 2 writes its
        /// diskpart output to tmpDD2.txt.
        /// </summary>
        private static readonly string diskpartDetailDiskOutputFile = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/tmpDD{0}.txt";

        /// <summary>
        /// diskpart may take up to 60000 ms. With 100 ms checks that is 600 polls before rescanDisk
        /// or execDiskPart stops waiting and returns false.
        /// </summary>
        private const int TIMEOUT_DISKPART             = 60000;     // milliseconds
        private const int TIMEOUT_DISKPART_CHECK_CYCLE = 100;      // milliseconds

        // RAIDBuilder
        private static readonly string raidBuilderForHWRPath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/RAIDBuilder/RAID BuilderForHWR.exe";

        /// <summary>
        /// Platform in effect before setDebugMode switched to DEBUG, so that turning debug off can
        /// return to it. It stays UNKNOWN until such a switch happens.
        /// </summary>
        private static BT_NAS_PLATFORM OrizinPlatformType = BT_NAS_PLATFORM.UNKNOWN;

        /// <summary>
        /// Runs once, before the first use of the class, and the order of its steps matters. The
        /// log level is settled first, so later notices obey it. The platform is chosen before any
        /// driver is made. The board id must be known before the model keys can be built. An
        /// unrecognised PLATFORM_TYPE returns early and leaves platformType UNKNOWN, hddLedBuffer
        /// null and maxHddCount at -1, so the platform-specific methods then fall to their final
        /// else branch.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static PriteTor()
        {
            try
            {
                // Checked once at startup, because the watcher reports only later changes; a file
                // already in place therefore takes effect at once. Any exception is logged and
                // startup continues.
                if (File.Exists(EnablePriteTorDebugLogPath + EnablePriteTorDebugLogFilename))
                {
                    // 8 is the level used while the file exists. DebugLogFileCheck sets 5 once the
                    // file is removed.
                    Logger.Instance.SetLogLevel(8);
                }
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
            }
            // The watcher looks only at this folder and this one file name. The folder must exist:
            // setting Path to a missing folder throws, and that line is outside the try above, so
            // the static constructor would fail.
            enableDebugLogWatcher.Path = EnablePriteTorDebugLogPath;
            enableDebugLogWatcher.Filter = EnablePriteTorDebugLogFilename;
            enableDebugLogWatcher.EnableRaisingEvents = true;
            enableDebugLogWatcher.IncludeSubdirectories = false;
            // FileName changes cover creation, deletion and renaming. Only Created and Deleted are
            // handled, and both run the same check. That check reads whether the file exists now
            // rather than relying on the event type.
            enableDebugLogWatcher.NotifyFilter = NotifyFilters.FileName;
            enableDebugLogWatcher.Created += new FileSystemEventHandler(DebugLogFileCheck);
            enableDebugLogWatcher.Deleted += new FileSystemEventHandler(DebugLogFileCheck);

            string message;
            string keyTmp = "";
            // Read before the platform is known, so it is set whatever platform is chosen. Only
            // the Kiri pattern timer uses it.
            ini_imhere_interval = LanbeLixMicon.items.lcdled.imHereLEDSpeed;
            // Negative values become 1. Zero and positive values are kept as they are.
            if (ini_imhere_interval < 0)
            {
                ini_imhere_interval = 1;
            }
            FeatureSettingFile fileFeatureSetting = new FeatureSettingFile();
            string key = "PLATFORM_TYPE";
            // A missing PLATFORM_TYPE falls back to Kiri. Each recognised value sets platformType
            // and starts keyTmp with the same word, so the model keys read later carry the
            // platform name.
            string value = fileFeatureSetting.getValue(key, "Kiri");
            if (value == "Kiri")
            {
                platformType = BT_NAS_PLATFORM.KIRI;
                keyTmp = keyTmp + "Kiri";
            }
            else if (value == "Matsu")
            {
                platformType = BT_NAS_PLATFORM.MATSU;
                keyTmp = keyTmp + "Matsu";
            }
            else if (value == "Sugi")
            {
                platformType = BT_NAS_PLATFORM.SUGI;
                keyTmp = keyTmp + "Sugi";
            }else if (value == "Bios")
            {
                platformType = BT_NAS_PLATFORM.BIOS;
                keyTmp = keyTmp + "Bios";
            }
            else if (value == "Debug")
            {
                platformType = BT_NAS_PLATFORM.DEBUG;
                keyTmp = keyTmp + "Debug";
            }
            else
            {
                // An unrecognised value stops the constructor here. No driver is created, boardId
                // stays -1, and the product, model and drive count keys are never read.
                Logger.Error("Unsupport platform!");
                return;
            }
            message = "PLATFORM = " + platformType.ToString();
            Logger.Notice(message);

            // Reset to neutral values before the driver is asked. A driver that leaves boardId
            // untouched therefore yields 0, and the keys then use board id 0.
            boardId = 0;
            productId = "";
            modelName = "";
            maxHddCount = 0;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                // Each branch creates the matching wrapper and appends the board id to keyTmp. For
                // example, Matsu with board id 2 gives keyTmp Matsu2.
                matsuDriver = new MatsuWrapper();
                matsuDriver.getBoardId(ref boardId);
                keyTmp = keyTmp + boardId.ToString();
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                kiriDriver = new KiriWrapper();
                kiriDriver.getBoardId(ref boardId);
                keyTmp = keyTmp + boardId.ToString();
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                sugiDriver = new SugiWrapper();
                sugiDriver.getBoardId(ref boardId);
                keyTmp = keyTmp + boardId.ToString();
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                // Only the BIOS branch catches exceptions. If initialize or getBoardId throws,
                // keyTmp gets no board id, so the lookups use BiosProductId, BiosModelName and
                // BiosMaxHdd. If initialize is the call that throws, boardId stays 0.
                try
                {
                    biosDriver = new BiosWrapper();
                    // The BIOS and Debug wrappers are initialized before their first query. The
                    // Matsu, Kiri and Sugi wrappers are used as soon as they are constructed.
                    biosDriver.initialize();
                    biosDriver.getBoardId(ref boardId);
                    keyTmp = keyTmp + boardId.ToString();
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                debugDriver = new DebugWrapper();
                debugDriver.initialize();
                debugDriver.getBoardId(ref boardId);
                keyTmp = keyTmp + boardId.ToString();
            }
            else
            {
                //Unsupport Platform?!
                Logger.Notice("platformType == else...");
            }
            message = "BOARD ID = " + boardId.ToString();
            Logger.Notice(message);

            key = keyTmp + "ProductId";
            // Falls back to 0xXXXXXXXX when the key is missing. getProductID then returns that
            // text with success.
            productId = fileFeatureSetting.getValue(key, "0xXXXXXXXX");
            key = keyTmp + "ModelName";
            // Falls back to WS-XX/XX when the key is missing. The name is logged as a notice just
            // below.
            modelName = fileFeatureSetting.getValue(key, "WS-XX/XX");
            key = keyTmp + "MaxHdd";
            value = fileFeatureSetting.getValue(key, "12");
            // The drive count defaults to 12 when the key is missing. A non-numeric value makes
            // int.Parse throw; nothing here catches it, so the static constructor fails and the
            // class cannot be used.
            maxHddCount = int.Parse(value);
            message = "MODEL NAME = " + modelName;
            Logger.Notice(message);

            // init receives maxHddCount. updateAllLed later reads maxHddCount entries from the
            // buffer's arrays, so they need at least that many.
            hddLedBuffer = new HddLedStatusBuffer();
            hddLedBuffer.init(maxHddCount);

            // No pattern runs at startup. changeImhereState compares the request against
            // nowImHere, so nowImHere must start false for the first start request to take effect.
            nowImHere = false;
            imHereCount = 0;
            timerImHere = null;

            // Only Kiri gets the RAID controller wrapper and the presence history used by
            // checkHddAbsence. On other platforms megaCli and both presence arrays stay null.
            if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                megaCli = new MegaCliWrapper(maxHddCount);
                oldHddPresence = new BT_HDD_STATUS[maxHddCount];
                // Count() here is the array length, maxHddCount. Every slot starts as HS_IGNORE,
                // which can never match the HS_PRESENCE test in checkHddAbsence.
                for (int i = 0; i < oldHddPresence.Count(); i++)
                {
                    oldHddPresence[i] = BT_HDD_STATUS.HS_IGNORE;
                }
                nowHddPresence = new BT_HDD_STATUS[maxHddCount];
                for (int i = 0; i < nowHddPresence.Count(); i++)
                {
                    nowHddPresence[i] = BT_HDD_STATUS.HS_IGNORE;
                }
            }
        }
        /// <summary>
        /// Returns the current platform. setDebugMode can change it at run time between the startup
        /// platform and DEBUG.
        /// </summary>
        public void getPlatform(out BT_NAS_PLATFORM _platform)
        {
            Logger.Debug("PriteTor::getPlatform()");
            _platform = platformType;
        }
        /// <summary>
        /// Returns the value fixed by the static constructor and returns true on every call, even
        /// when the default was used.
        /// </summary>
        public bool getProductID(out string _id)
        {
            Logger.Debug("PriteTor::getProductID()");
            _id = productId;
            return true;
        }
        public bool getModelName(out string _name)
        {
            Logger.Debug("PriteTor::getModelName()");
            _name = modelName;
            return true;
        }
        /// <summary>
        /// Returns true on every path, so callers cannot tell a configured value from the default.
        /// </summary>
        public bool getMaxHdd(out int _num)
        {
            Logger.Debug("PriteTor::getMaxHdd()");
            if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                // The BIOS driver is asked on every call, so its count replaces the configured
                // MaxHdd. The value reaches setHddLedOnOff and BT_LED_ITEM2STRING through this
                // method.
                _num = biosDriver.getMaxHdd();
            }
            else
            {
                _num = maxHddCount;
            }
            return true;
        }
        /// <summary>
        /// The fan count depends on platform and board. Matsu boards 0 and 1 have 1 fan and any
        /// other board 2. Kiri and Debug use their wrapper constant. Sugi boards 1 and 2 have 1,
        /// boards 3, 4 and 5 have 2, and any other board 0. BIOS board 1 has 2; other boards get 0
        /// and an error is logged. getFanSpeed sizes its result by this count, and the method
        /// returns true on every path, including a count of 0.
        /// </summary>
        public bool getNumberOfFan(out int _num)
        {
            Logger.Debug("PriteTor::getNumberOfFan()");
            _num = 0;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                if (boardId == 0 || boardId == 1)
                {
                    _num = 1;
                }
                else
                {
                    _num = 2;
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                _num = KiriWrapper.FAN_ARRAY_COUNT;
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                if (boardId == 1 || boardId == 2)
                {
                    _num = 1;
                }
                else if (boardId == 3 || boardId == 5 || boardId == 4)
                {
                    _num = 2;
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                if (boardId == 1)
                {
                    _num = 2; //FanNo
                }
                else
                {
                    Logger.Error("Fan count NoSet: boardId failed.");
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                _num = DebugWrapper.FAN_ARRAY_COUNT;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }

            return true;
        }
        /// <summary>
        /// Reads the whole temperature table and reduces it to one system reading. Kiri takes the
        /// highest of TL_SYSTEM and TL_SYSTEM2; the other platforms take the first TL_SYSTEM entry.
        /// The result starts at 0, so a table with no matching entry yields 0 with success. On an
        /// unknown platform result stays false and _temp 0.
        /// </summary>
        public bool getMaxDriveTemperature(out int _temp)
        {
            Logger.Debug("PriteTor::getMaxDriveTemperature()");
            bool result = false;
            _temp = 0;
            int temp = 0;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                BT_TEMP_INFORMATION[] tempInfo;
                result = getTemperatureInformation_NoEncode(out tempInfo);
                if (result == false)
                {
                    return result;
                }
                // The loop stops at the first TL_SYSTEM entry, so any later TL_SYSTEM entry is not
                // looked at.
                foreach (BT_TEMP_INFORMATION tmp in tempInfo)
                {
                    if (tmp.location == BT_TEMP_LOCATION.TL_SYSTEM)
                    {
                        temp = tmp.temp;
                        break;
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                BT_TEMP_INFORMATION[] tempInfo;
                result = getTemperatureInformation_NoEncode(out tempInfo);
                if (result == false)
                {
                    return result;
                }
                foreach (BT_TEMP_INFORMATION tmp in tempInfo)
                {
                    // Example: TL_SYSTEM 41 and TL_SYSTEM2 45 give 45. Readings at or below 0
                    // never replace the starting 0.
                    if (tmp.location == BT_TEMP_LOCATION.TL_SYSTEM || tmp.location == BT_TEMP_LOCATION.TL_SYSTEM2)
                    {
                        if (temp < tmp.temp)
                        {
                            temp = tmp.temp;
                        }
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                BT_TEMP_INFORMATION[] tempInfo;
                result = getTemperatureInformation_NoEncode(out tempInfo);
                if (result == false)
                {
                    return result;
                }
                foreach (BT_TEMP_INFORMATION tmp in tempInfo)
                {
                    if (tmp.location == BT_TEMP_LOCATION.TL_SYSTEM)
                    {
                        temp = tmp.temp;
                        break;
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                BT_TEMP_INFORMATION[] tempInfo;
                result = getTemperatureInformation_NoEncode(out tempInfo);
                if (result == false)
                {
                    return result;
                }
                foreach (BT_TEMP_INFORMATION tmp in tempInfo)
                {
                    if (tmp.location == BT_TEMP_LOCATION.TL_SYSTEM)
                    {
                        temp = tmp.temp;
                        break;
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                BT_TEMP_INFORMATION[] tempInfo;
                result = getTemperatureInformation_NoEncode(out tempInfo);
                if (result == false)
                {
                    return result;
                }
                foreach (BT_TEMP_INFORMATION tmp in tempInfo)
                {
                    if (tmp.location == BT_TEMP_LOCATION.TL_SYSTEM)
                    {
                        temp = tmp.temp;
                        break;
                    }
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            _temp = temp;
            return result;
        }
        /// <summary>
        /// Works like getMaxDriveTemperature but for CPU sensors. Matsu, Sugi, BIOS and Debug take
        /// the highest of TL_CPU1 and TL_CPU2; Kiri takes its first TL_CPU1 entry alone. The same
        /// start-at-0 rule applies, and a failed table read returns false before _temp is changed
        /// from 0.
        /// </summary>
        public bool getMaxCpuTemperature(out int _temp)
        {
            Logger.Debug("PriteTor::getMaxCpuTemperature()");
            bool result = false;
            _temp = 0;
            int temp = 0;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.BIOS || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                BT_TEMP_INFORMATION[] tempInfo;
                result = getTemperatureInformation_NoEncode(out tempInfo);
                if (result == false)
                {
                    return result;
                }
                foreach (BT_TEMP_INFORMATION tmp in tempInfo)
                {
                    // Example: TL_CPU1 55 and TL_CPU2 62 give 62. A board that reports only
                    // TL_CPU1 at 58 gives 58.
                    if (tmp.location == BT_TEMP_LOCATION.TL_CPU1 || tmp.location == BT_TEMP_LOCATION.TL_CPU2)
                    {
                        if (temp < tmp.temp)
                        {
                            temp = tmp.temp;
                        }
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                BT_TEMP_INFORMATION[] tempInfo;
                result = getTemperatureInformation_NoEncode(out tempInfo);
                if (result == false)
                {
                    return result;
                }
                foreach (BT_TEMP_INFORMATION tmp in tempInfo)
                {
                    // Kiri reports a single CPU sensor, so the first TL_CPU1 entry is taken as the
                    // answer.
                    if (tmp.location == BT_TEMP_LOCATION.TL_CPU1)
                    {
                        temp = tmp.temp;
                        break;
                    }
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            _temp = temp;
            return result;
        }
        /// <summary>
        /// Returns the translated table encoded as a string. If the read fails, _strTi stays empty
        /// and false is returned.
        /// </summary>
        public bool getTemperatureInformation(out string _strTi)
        {
            Logger.Debug("PriteTor::getTemperatureInformation()");
            _strTi = "";
            BT_TEMP_INFORMATION[] tempInfo;
            if (!getTemperatureInformation_NoEncode(out tempInfo))
            {
                return false;
            }
            _strTi = PriteTorEncode.Encode_TempInformation(tempInfo);
            Logger.Debug(_strTi);
            return true;
        }
        /// <summary>
        /// Shared by the temperature getters. Each branch reads the wrapper's table under
        /// syncDriver and checks that platform's success code: 0 on Matsu, DRIVER_SUCCESS on Kiri,
        /// 1 on Sugi, BIOS and Debug. It also checks that the table is non-empty, then copies the
        /// first TEMP_ARRAY_COUNT entries into BT_TEMP_INFORMATION and maps each location. Until a
        /// read succeeds the output is an empty array, so callers that loop over it see nothing.
        /// </summary>
        private bool getTemperatureInformation_NoEncode(out BT_TEMP_INFORMATION[] _tempInfo)
        {
            Logger.Debug("PriteTor::getTemperatureInformation_NoDecode()");
            bool result = false;
            _tempInfo = new BT_TEMP_INFORMATION[0];
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                int arrayCount = MatsuWrapper.TEMP_ARRAY_COUNT;
                BT_TEMP_INFORMATION[] tempInfo = new BT_TEMP_INFORMATION[arrayCount];
                MatsuWrapperLibrary.TEMP_INFORMATION[] wrapperTempInfo = new TEMP_INFORMATION[0];
                int ret;
                // The lock keeps driver calls from concurrent callers apart. Only the call itself
                // is held; the mapping below runs outside the lock.
                lock (syncDriver)
                {
                    ret = matsuDriver.getTemperatureInformation(ref wrapperTempInfo);
                }
                // The copy loop reads entries by index up to arrayCount, so it relies on the
                // wrapper returning at least TEMP_ARRAY_COUNT of them.
                if (ret == 0 && wrapperTempInfo.Count() != 0)
                {
                    for(int loop=0;loop<arrayCount;loop++)
                    {
                        // The reset gives TL_IGNORE to any location the switch below does not
                        // list. The temperature is still copied for such an entry.
                        tempInfo[loop].temp = 0;
                        tempInfo[loop].location = BT_TEMP_LOCATION.TL_IGNORE;

                        tempInfo[loop].temp = wrapperTempInfo[loop].temp;
                        switch (wrapperTempInfo[loop].location)
                        {
                            case MatsuWrapperLibrary.TEMP_LOCATION.TL_CPU1:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU1;
                                break;
                            case MatsuWrapperLibrary.TEMP_LOCATION.TL_CPU2:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU2;
                                break;
                            case MatsuWrapperLibrary.TEMP_LOCATION.TL_SYSTEM:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_SYSTEM;
                                break;
                        }
                    }
                    _tempInfo = tempInfo;
                    result = true;
                }
                else
                {
                    string message = "getTemperatureInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                // Kiri also reports SYSTEM2 and two drive sensors, so its switch maps five
                // locations where the other platforms map three.
                int arrayCount = KiriWrapper.TEMP_ARRAY_COUNT;
                BT_TEMP_INFORMATION[] tempInfo = new BT_TEMP_INFORMATION[arrayCount];

                KiriWrapperLibrary.KIRI_TEMP_INFORMATION[] wrapperTempInfo = new KIRI_TEMP_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = kiriDriver.getTemperatureInformation(ref wrapperTempInfo);
                }
                // Kiri compares against the wrapper's DRIVER_SUCCESS constant; Matsu above uses
                // the literal 0.
                if (ret == KiriWrapper.DRIVER_SUCCESS && wrapperTempInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        tempInfo[loop].temp = 0;
                        tempInfo[loop].location = BT_TEMP_LOCATION.TL_IGNORE;

                        tempInfo[loop].temp = wrapperTempInfo[loop].temp;
                        switch (wrapperTempInfo[loop].location)
                        {
                            case KiriWrapperLibrary.KIRI_TEMP_LOCATION.KIRI_TLOC_CPU1:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU1;
                                break;
                            case KiriWrapperLibrary.KIRI_TEMP_LOCATION.KIRI_TLOC_SYSTEM:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_SYSTEM;
                                break;
                            case KiriWrapperLibrary.KIRI_TEMP_LOCATION.KIRI_TLOC_SYSTEM2:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_SYSTEM2;
                                break;
                            case KiriWrapperLibrary.KIRI_TEMP_LOCATION.KIRI_TLOC_HDD1:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_HDD1;
                                break;
                            case KiriWrapperLibrary.KIRI_TEMP_LOCATION.KIRI_TLOC_HDD2:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_HDD2;
                                break;
                        }
                    }
                    _tempInfo = tempInfo;
                    result = true;
                }
                else
                {
                    string message = "getTemperatureInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                int arrayCount = SugiWrapper.TEMP_ARRAY_COUNT;
                BT_TEMP_INFORMATION[] tempInfo = new BT_TEMP_INFORMATION[arrayCount];
                SugiWrapperLibrary.SUGI_TEMP_INFORMATION[] wrapperTempInfo = new SugiWrapperLibrary.SUGI_TEMP_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = sugiDriver.getTemperatureInformation(ref wrapperTempInfo);
                }
                // The Sugi, BIOS and Debug wrappers report success as 1.
                if (ret == 1 && wrapperTempInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        tempInfo[loop].temp = 0;
                        tempInfo[loop].location = BT_TEMP_LOCATION.TL_IGNORE;

                        tempInfo[loop].temp = wrapperTempInfo[loop].temp;
                        switch (wrapperTempInfo[loop].location)
                        {
                            case SugiWrapperLibrary.SUGI_TEMP_LOCATION.TEMP_CPU_CORE1:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU1;
                                break;
                            case SugiWrapperLibrary.SUGI_TEMP_LOCATION.TEMP_CPU_CORE2:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU2;
                                break;
                            case SugiWrapperLibrary.SUGI_TEMP_LOCATION.TEMP_SYSTEM:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_SYSTEM;
                                break;
                        }
                    }
                    _tempInfo = tempInfo;
                    result = true;
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                int arrayCount = BiosWrapper.TEMP_ARRAY_COUNT;
                BT_TEMP_INFORMATION[] tempInfo = new BT_TEMP_INFORMATION[arrayCount];
                BiosWrapperLibrary.BIOS_TEMP_INFORMATION[] wrapperTempInfo = new BiosWrapperLibrary.BIOS_TEMP_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = biosDriver.getTemperatureInformation(ref wrapperTempInfo);
                }
                if (ret == 1 && wrapperTempInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        tempInfo[loop].temp = 0;
                        tempInfo[loop].location = BT_TEMP_LOCATION.TL_IGNORE;

                        tempInfo[loop].temp = wrapperTempInfo[loop].temp;
                        switch (wrapperTempInfo[loop].location)
                        {
                            case BiosWrapperLibrary.BIOS_TEMP_LOCATION.TL_CPU1:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU1;
                                break;
                            case BiosWrapperLibrary.BIOS_TEMP_LOCATION.TL_CPU2:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU2;
                                break;
                            case BiosWrapperLibrary.BIOS_TEMP_LOCATION.TL_SYSTEM:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_SYSTEM;
                                break;
                        }
                    }
                    _tempInfo = tempInfo;
                    result = true;
                }
                else
                {
                    string message = "getTemperatureInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                int arrayCount = DebugWrapper.TEMP_ARRAY_COUNT;
                BT_TEMP_INFORMATION[] tempInfo = new BT_TEMP_INFORMATION[arrayCount];
                DebugWrapperLibrary.DEBUG_TEMP_INFORMATION[] wrapperTempInfo = new DebugWrapperLibrary.DEBUG_TEMP_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = debugDriver.getTemperatureInformation(ref wrapperTempInfo);
                }
                if (ret == 1 && wrapperTempInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        tempInfo[loop].temp = 0;
                        tempInfo[loop].location = BT_TEMP_LOCATION.TL_IGNORE;

                        tempInfo[loop].temp = wrapperTempInfo[loop].temp;
                        switch (wrapperTempInfo[loop].location)
                        {
                            case DebugWrapperLibrary.DEBUG_TEMP_LOCATION.TL_CPU1:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU1;
                                break;
                            case DebugWrapperLibrary.DEBUG_TEMP_LOCATION.TL_CPU2:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_CPU2;
                                break;
                            case DebugWrapperLibrary.DEBUG_TEMP_LOCATION.TL_SYSTEM:
                                tempInfo[loop].location = BT_TEMP_LOCATION.TL_SYSTEM;
                                break;
                        }
                    }
                    _tempInfo = tempInfo;
                    result = true;
                }
                else
                {
                    string message = "getTemperatureInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }
        /// <summary>
        /// Reduces the fan table to one speed, starting from 10000 as a ceiling. Which fans count
        /// depends on platform and board. Matsu boards 0 and 1, Sugi boards 1 and 2, and Debug copy
        /// their single fan's speed directly; other listed boards keep the lowest of their listed
        /// fans. If no fan matches, for example on Matsu board 3, the method still returns true
        /// with 10000.
        /// </summary>
        public bool getMinFanSpeed(out uint _speed)
        {
            _speed = 0;
            uint minSpeed = 10000;
            BT_FAN_INFORMATION[] fanInfo;
            if (!getFanInformation_NoEncode(out fanInfo))
            {
                return false;
            }
            foreach (BT_FAN_INFORMATION fan in fanInfo)
            {
                if (platformType == BT_NAS_PLATFORM.MATSU)
                {
                    if (boardId == 0 || boardId == 1)
                    {
                        // Boards 0 and 1 have one fan, so BAY1's speed is taken as it is, without
                        // comparison against the ceiling.
                        if (fan.location == BT_FAN_LOCATION.FL_BAY1)
                        {
                            minSpeed = fan.speed;
                        }
                    }
                    else if (boardId == 2)
                    {
                        // Board 2 keeps the lower of BAY1 and BAY2.
                        if (fan.location == BT_FAN_LOCATION.FL_BAY1 ||
                            fan.location == BT_FAN_LOCATION.FL_BAY2)
                        {
                            if (fan.speed < minSpeed)
                            {
                                minSpeed = fan.speed;
                            }
                        }
                    }
                    else if (boardId == 4)
                    {
                        // Board 4 counts the two rear fans and keeps the lower of them.
                        if (fan.location == BT_FAN_LOCATION.FL_LEFT_REAR ||
                            fan.location == BT_FAN_LOCATION.FL_RIGHT_REAR)
                        {
                            if (fan.speed < minSpeed)
                            {
                                minSpeed = fan.speed;
                            }
                        }
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.KIRI)
                {
                    // Example: SYSTEM1 1200, SYSTEM2 1150 and SYSTEM3 1300 give 1150.
                    if (fan.location == BT_FAN_LOCATION.FL_SYSTEM1 ||
                        fan.location == BT_FAN_LOCATION.FL_SYSTEM2 ||
                        fan.location == BT_FAN_LOCATION.FL_SYSTEM3)
                    {
                        if (fan.speed < minSpeed)
                        {
                            minSpeed = fan.speed;
                        }
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.SUGI)
                {
                    if (boardId == 1 || boardId == 2)
                    {
                        if (fan.location == BT_FAN_LOCATION.FL_SYSTEM1)
                        {
                            minSpeed = fan.speed;
                        }
                    }
                    else if (boardId == 3 || boardId == 5 || boardId == 4)
                    {
                        if (fan.location == BT_FAN_LOCATION.FL_SYSTEM1 ||
                            fan.location == BT_FAN_LOCATION.FL_SYSTEM2)
                        {
                            if (fan.speed < minSpeed)
                            {
                                minSpeed = fan.speed;
                            }
                        }
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.BIOS)
                {
                    // On BIOS only board 1 has fans listed, so any other board leaves 10000.
                    if (boardId == 1)
                    {
                        if (fan.location == BT_FAN_LOCATION.FL_SYSTEM1 ||
                            fan.location == BT_FAN_LOCATION.FL_SYSTEM2)
                        {
                            if (fan.speed < minSpeed)
                            {
                                minSpeed = fan.speed;
                            }
                        }
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.DEBUG)
                {
                    if (fan.location == BT_FAN_LOCATION.FL_SYSTEM1)
                    {
                        minSpeed = fan.speed;
                    }
                }
                else
                {
                    Logger.Error("Unsupport platform!");
                    return false;
                }
            }
            _speed = minSpeed;
            return true;
        }
        /// <summary>
        /// Returns the translated fan table encoded as a string, or an empty string and false when
        /// the read fails.
        /// </summary>
        public bool getFanInformation(out string _strFi)
        {
            Logger.Debug("PriteTor::getFanInformation()");
            _strFi = "";
            BT_FAN_INFORMATION[] fanInfo;
            if (!getFanInformation_NoEncode(out fanInfo))
            {
                return false;
            }
            _strFi = PriteTorEncode.Encode_FanInformation(fanInfo);
            Logger.Debug(_strFi);
            return true;
        }
        /// <summary>
        /// Fan counterpart of the temperature helper. It reads under syncDriver, checks the
        /// platform's success code and a non-empty table, copies FAN_ARRAY_COUNT entries, and maps
        /// their locations, leaving unlisted ones as FL_IGNORE. Kiri's rear and front fans are
        /// renamed to SYSTEM1, SYSTEM2 and SYSTEM3, which are the names getMinFanSpeed and
        /// getFanSpeed look for.
        /// </summary>
        private bool getFanInformation_NoEncode(out BT_FAN_INFORMATION[] _fanInfo)
        {
            Logger.Debug("PriteTor::getFanInformation_NoEncode()");
            bool result = false;
            _fanInfo = new BT_FAN_INFORMATION[0];
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                int arrayCount = MatsuWrapper.FAN_ARRAY_COUNT;
                BT_FAN_INFORMATION[] fanInfo = new BT_FAN_INFORMATION[arrayCount];

                MatsuWrapperLibrary.FAN_INFORMATION[] wrapperFanInfo = new FAN_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = matsuDriver.getFanInformation(ref wrapperFanInfo);
                }
                // Matsu fan reads succeed on 0, like its temperature reads.
                if (ret == 0 && wrapperFanInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        fanInfo[loop].speed = 0;
                        fanInfo[loop].location = BT_FAN_LOCATION.FL_IGNORE;

                        fanInfo[loop].speed = wrapperFanInfo[loop].speed;
                        switch (wrapperFanInfo[loop].location)
                        {
                            case MatsuWrapperLibrary.FAN_LOCATION.FL_LEFT_REAR:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_LEFT_REAR;
                                break;
                            case MatsuWrapperLibrary.FAN_LOCATION.FL_RIGHT_REAR:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_RIGHT_REAR;
                                break;
                            case MatsuWrapperLibrary.FAN_LOCATION.FL_BAY1:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_BAY1;
                                break;
                            case MatsuWrapperLibrary.FAN_LOCATION.FL_BAY2:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_BAY2;
                                break;
                        }
                    }
                    _fanInfo = fanInfo;
                    result = true;
                }
                else
                {
                    string message = "getFanInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                int arrayCount = KiriWrapper.FAN_ARRAY_COUNT;
                BT_FAN_INFORMATION[] fanInfo = new BT_FAN_INFORMATION[arrayCount];
                KiriWrapperLibrary.KIRI_FAN_SPD_INFORMATION[] wrapperFanInfo = new KIRI_FAN_SPD_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = kiriDriver.getFanInformation(ref wrapperFanInfo);
                }
                if (ret == KiriWrapper.DRIVER_SUCCESS && wrapperFanInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        fanInfo[loop].speed = 0;
                        fanInfo[loop].location = BT_FAN_LOCATION.FL_IGNORE;

                        fanInfo[loop].speed = wrapperFanInfo[loop].speed;
                        switch (wrapperFanInfo[loop].location)
                        {
                            // Left rear becomes SYSTEM1, right rear SYSTEM2 and front rear
                            // SYSTEM3. getFanSpeed then places them at indexes 0, 1 and 2.
                            case KiriWrapperLibrary.KIRI_FAN_SPD_LOCATION.KIRI_FSLOC_LEFT_REAR:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM1;
                                break;
                            case KiriWrapperLibrary.KIRI_FAN_SPD_LOCATION.KIRI_FSLOC_RIGHT_REAR:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM2;
                                break;
                            case KiriWrapperLibrary.KIRI_FAN_SPD_LOCATION.KIRI_FSLOC_FRONT_REAR:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM3;
                                break;
                        }
                    }
                    _fanInfo = fanInfo;
                    result = true;
                }
                else
                {
                    string message = "getFanInformation failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                int arrayCount = SugiWrapper.FAN_ARRAY_COUNT;
                BT_FAN_INFORMATION[] fanInfo = new BT_FAN_INFORMATION[arrayCount];
                SugiWrapperLibrary.SUGI_FAN_SPD_INFORMATION[] wrapperFanInfo = new SugiWrapperLibrary.SUGI_FAN_SPD_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = sugiDriver.getFanInformation(ref wrapperFanInfo);
                }
                if (ret == 1 && wrapperFanInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        fanInfo[loop].speed = 0;
                        fanInfo[loop].location = BT_FAN_LOCATION.FL_IGNORE;

                        fanInfo[loop].speed = wrapperFanInfo[loop].speed;
                        switch (wrapperFanInfo[loop].location)
                        {
                            case SugiWrapperLibrary.SUGI_FAN_LOCATION.FAN_SYSTEM1:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM1;
                                break;
                            case SugiWrapperLibrary.SUGI_FAN_LOCATION.FAN_SYSTEM2:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM2;
                                break;
                        }
                    }
                    _fanInfo = fanInfo;
                    result = true;
                }
                else
                {
                    string message = "getFanInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                // Board 1 uses 2 entries in place of the wrapper constant, which matches the 2
                // fans that getNumberOfFan reports for it. Unlike the other branches, this one
                // creates the wrapper array at full size before the call.
                int arrayCount = BiosWrapper.FAN_ARRAY_COUNT;
                if (boardId == 1)
                {
                    arrayCount = 2; // FanNo
                }
                BT_FAN_INFORMATION[] fanInfo = new BT_FAN_INFORMATION[arrayCount];
                BiosWrapperLibrary.BIOS_FAN_INFORMATION[] wrapperFanInfo = new BiosWrapperLibrary.BIOS_FAN_INFORMATION[arrayCount];
                int ret;
                lock (syncDriver)
                {
                    ret = biosDriver.getFanInformation(ref wrapperFanInfo);
                    Logger.Debug("PriteTor::biosDriver.getFanInformation()=" + ret.ToString());
                }
                if (ret == 1 && wrapperFanInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        fanInfo[loop].speed = 0;
                        fanInfo[loop].location = BT_FAN_LOCATION.FL_IGNORE;

                        fanInfo[loop].speed = wrapperFanInfo[loop].speed;
                        switch (wrapperFanInfo[loop].location)
                        {
                            case BiosWrapperLibrary.BIOS_FAN_LOCATION.FL_SYSTEM1:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM1;
                                Logger.Debug("DCOMServer::FL_SYSTEM1");
                                break;//6
                            case BiosWrapperLibrary.BIOS_FAN_LOCATION.FL_SYSTEM2:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM2;
                                Logger.Debug("DCOMServer::FL_SYSTEM2");
                                break;//7
                           }
                    }
                    _fanInfo = fanInfo;
                    result = true;
                }
                else
                {
                    string message = "getFanInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                int arrayCount = DebugWrapper.FAN_ARRAY_COUNT;
                BT_FAN_INFORMATION[] fanInfo = new BT_FAN_INFORMATION[arrayCount];
                DebugWrapperLibrary.DEBUG_FAN_INFORMATION[] wrapperFanInfo = new DebugWrapperLibrary.DEBUG_FAN_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = debugDriver.getFanInformation(ref wrapperFanInfo);
                }
                if (ret == 1 && wrapperFanInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        fanInfo[loop].speed = 0;
                        fanInfo[loop].location = BT_FAN_LOCATION.FL_IGNORE;

                        fanInfo[loop].speed = wrapperFanInfo[loop].speed;
                        switch (wrapperFanInfo[loop].location)
                        {
                            case DebugWrapperLibrary.DEBUG_FAN_LOCATION.FL_SYSTEM1:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM1;
                                break;
                            case DebugWrapperLibrary.DEBUG_FAN_LOCATION.FL_SYSTEM2:
                                fanInfo[loop].location = BT_FAN_LOCATION.FL_SYSTEM2;
                                break;
                        }
                    }
                    _fanInfo = fanInfo;
                    result = true;
                }
                else
                {
                    string message = "getFanInformation_NoEncode failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }
        /// <summary>
        /// Builds an array of fan speeds indexed by fan number. Its length comes from
        /// getNumberOfFan. Each table entry goes to the index its location maps to for this
        /// platform and board; entries that map to nothing are skipped, and unfilled indexes stay
        /// 0. Example on Kiri: SYSTEM1 1200, SYSTEM2 1150 and SYSTEM3 1300 give {1200, 1150, 1300}
        /// before encoding.
        /// </summary>
        public bool getFanSpeed(out string _strFs)
        {
            Logger.Debug("PriteTor::getFanSpeed()");
            _strFs = "";
            bool result = false;
            int fanCount;
            // The return value is not needed, since getNumberOfFan returns true on every path;
            // only the count is used.
            getNumberOfFan(out fanCount);
            BT_FAN_INFORMATION[] fanInfo = new BT_FAN_INFORMATION[0];
            result = getFanInformation_NoEncode(out fanInfo);
            if (result == false)
            {
                Logger.Error("getFanInformation_NoEncode failed.");
                return result;
            }
            // One entry per counted fan. With a count of 0 the array is empty, and the encoder
            // receives it as it is.
            uint[] fanSpeed = new uint[fanCount];
            int number;
            foreach (BT_FAN_INFORMATION fan in fanInfo)
            {
                number = -1;
                // The index each branch assigns is used directly to write into fanSpeed, so it
                // must stay below fanCount. An index at or beyond the count throws
                // IndexOutOfRangeException.
                if (platformType == BT_NAS_PLATFORM.MATSU)
                {
                    if (boardId == 0 || boardId == 1)
                    {
                        if (fan.location == BT_FAN_LOCATION.FL_BAY1)
                        {
                            number = 0;
                        }
                    }
                    else if (boardId == 2)
                    {
                        switch (fan.location)
                        {
                            case BT_FAN_LOCATION.FL_BAY1:
                                number = 0;
                                break;
                            case BT_FAN_LOCATION.FL_BAY2:
                                number = 1;
                                break;
                        }
                    }
                    else if (boardId == 4)
                    {
                        switch (fan.location)
                        {
                            case BT_FAN_LOCATION.FL_LEFT_REAR:
                                number = 0;
                                break;
                            case BT_FAN_LOCATION.FL_RIGHT_REAR:
                                number = 1;
                                break;
                        }
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.KIRI)
                {
                    switch (fan.location)
                    {
                        case BT_FAN_LOCATION.FL_SYSTEM1:
                            number = 0;
                            break;
                        case BT_FAN_LOCATION.FL_SYSTEM2:
                            number = 1;
                            break;
                        case BT_FAN_LOCATION.FL_SYSTEM3:
                            number = 2;
                            break;
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.SUGI)
                {
                    if (boardId == 1 || boardId == 2)
                    {
                        if (fan.location == BT_FAN_LOCATION.FL_SYSTEM1)
                        {
                            number = 0;
                        }
                    }
                    else if (boardId == 3 || boardId == 5 || boardId == 4)
                    {
                        switch (fan.location)
                        {
                            case BT_FAN_LOCATION.FL_SYSTEM1:
                                number = 0;
                                break;
                            case BT_FAN_LOCATION.FL_SYSTEM2:
                                number = 1;
                                break;
                        }
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.BIOS)
                {
                    switch (fan.location)
                    {
                        case BT_FAN_LOCATION.FL_SYSTEM1:
                            number = 0;
                            break;
                        case BT_FAN_LOCATION.FL_SYSTEM2:
                            number = 1;
                            break;
                    }
                }
                else if (platformType == BT_NAS_PLATFORM.DEBUG)
                {
                    switch (fan.location)
                    {
                        case BT_FAN_LOCATION.FL_SYSTEM1:
                            number = 0;
                            break;
                        case BT_FAN_LOCATION.FL_SYSTEM2:
                            number = 1;
                            break;
                    }
                }
                else
                {
                    Logger.Error("Unsupport platform!");
                    return false;
                }
                // -1 marks a fan that this board does not number. A second entry that maps to the
                // same index overwrites the first.
                if (number != -1)
                {
                    fanSpeed[number] = fan.speed;
                }
            }
            // Encoded in index order, so position 0 is the board's first fan.
            _strFs = PriteTorEncode.Encode_FanSpeed(fanSpeed);
            Logger.Debug(_strFs);
            return result;
        }
        /// <summary>
        /// Maps the generic speed onto each platform's enum and sends it under syncDriver. Matsu
        /// and Sugi have fewer steps, so MIDDLE, SLOW and LOWEST all become SLOW there; Kiri maps
        /// MIDDLE to LOW1 and both LOWEST and STOP to LOW2. fanSetStop is cleared before the switch
        /// and set only by a STOP request on a platform with a stop speed. It therefore reflects
        /// the request even if the driver call fails, and an invalid value leaves it cleared.
        /// </summary>
        public bool setFanSpeed(BT_FAN_SPEED _fan_speed)
        {
            Logger.Debug("PriteTor::setFanSpeed()");
            bool result = false;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                MatsuWrapperLibrary.FAN_SPEED fspeed = MatsuWrapperLibrary.FAN_SPEED.FS_SLOW;
                fanSetStop = false;
                switch (_fan_speed)
                {
                    case BT_FAN_SPEED.FS_FULL:
                        fspeed = MatsuWrapperLibrary.FAN_SPEED.FS_FULL;
                        break;
                    case BT_FAN_SPEED.FS_HIGH:
                        fspeed = MatsuWrapperLibrary.FAN_SPEED.FS_HIGH;
                        break;
                    case BT_FAN_SPEED.FS_MIDDLE:
                        fspeed = MatsuWrapperLibrary.FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_SLOW:
                        fspeed = MatsuWrapperLibrary.FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_LOWEST:
                        fspeed = MatsuWrapperLibrary.FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_STOP:
                        fspeed = MatsuWrapperLibrary.FAN_SPEED.FS_STOP;
                        fanSetStop = true;
                        break;
                    default:
                        string errorm = "invalid paramater! (" + _fan_speed.ToString() + ")";
                        Logger.Error(errorm);
                        return false;
                }
                int ret;
                lock (syncDriver)
                {
                    // Only the driver call is held under syncDriver; the mapping above runs
                    // without the lock.
                    ret = matsuDriver.setFanSpeed(fspeed);
                }
                if (ret == 0)
                {
                    result = true;
                }
                else
                {
                    string message = "setFanSpeed failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                KiriWrapperLibrary.KIRI_FAN_SPEED fspeed = KiriWrapperLibrary.KIRI_FAN_SPEED.KIRI_FSPD_SLOW;
                fanSetStop = false;
                switch (_fan_speed)
                {
                    case BT_FAN_SPEED.FS_FULL:
                        fspeed = KiriWrapperLibrary.KIRI_FAN_SPEED.KIRI_FSPD_FULL;
                        break;
                    case BT_FAN_SPEED.FS_HIGH:
                        fspeed = KiriWrapperLibrary.KIRI_FAN_SPEED.KIRI_FSPD_HIGH;
                        break;
                    case BT_FAN_SPEED.FS_MIDDLE:
                        fspeed = KiriWrapperLibrary.KIRI_FAN_SPEED.KIRI_FSPD_LOW1;
                        break;
                    case BT_FAN_SPEED.FS_SLOW:
                        fspeed = KiriWrapperLibrary.KIRI_FAN_SPEED.KIRI_FSPD_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_LOWEST:
                        fspeed = KiriWrapperLibrary.KIRI_FAN_SPEED.KIRI_FSPD_LOW2;
                        break;
                    // Kiri has no stop speed in this mapping, so STOP runs the fans at LOW2 and
                    // fanSetStop stays false.
                    case BT_FAN_SPEED.FS_STOP:
                        fspeed = KiriWrapperLibrary.KIRI_FAN_SPEED.KIRI_FSPD_LOW2;
                        break;
                    default:
                        string errorm = "invalid paramater! (" + _fan_speed.ToString() + ")";
                        Logger.Error(errorm);
                        return false;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = kiriDriver.setFanSpeed(fspeed);
                }
                if (ret == KiriWrapper.DRIVER_SUCCESS)
                {
                    result = true;
                }
                else
                {
                    string message = "setFanSpeed failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                SugiWrapperLibrary.SUGI_FAN_SPEED fspeed = SugiWrapperLibrary.SUGI_FAN_SPEED.FS_SLOW;
                fanSetStop = false;
                switch (_fan_speed)
                {
                    case BT_FAN_SPEED.FS_FULL:
                        fspeed = SugiWrapperLibrary.SUGI_FAN_SPEED.FS_FULL;
                        break;
                    case BT_FAN_SPEED.FS_HIGH:
                        fspeed = SugiWrapperLibrary.SUGI_FAN_SPEED.FS_HIGH;
                        break;
                    case BT_FAN_SPEED.FS_MIDDLE:
                        fspeed = SugiWrapperLibrary.SUGI_FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_SLOW:
                        fspeed = SugiWrapperLibrary.SUGI_FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_LOWEST:
                        fspeed = SugiWrapperLibrary.SUGI_FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_STOP:
                        fspeed = SugiWrapperLibrary.SUGI_FAN_SPEED.FS_STOP;
                        fanSetStop = true;
                        break;
                    default:
                        string errorm = "invalid paramater! (" + _fan_speed.ToString() + ")";
                        Logger.Error(errorm);
                        return false;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = sugiDriver.setFanSpeed(fspeed);
                }
                if (ret == 1)
                {
                    result = true;
                }
                else
                {
                    string message = "setFanSpeed failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                // BIOS and Debug have all six steps, so each generic speed maps to a value of its
                // own.
                BiosWrapperLibrary.BIOS_FAN_SPEED fspeed = BiosWrapperLibrary.BIOS_FAN_SPEED.FS_SLOW;
                fanSetStop = false;
                switch (_fan_speed)
                {
                    case BT_FAN_SPEED.FS_FULL:
                        fspeed = BiosWrapperLibrary.BIOS_FAN_SPEED.FS_FULL;
                        break;
                    case BT_FAN_SPEED.FS_HIGH:
                        fspeed = BiosWrapperLibrary.BIOS_FAN_SPEED.FS_HIGH;
                        break;
                    case BT_FAN_SPEED.FS_MIDDLE:
                        fspeed = BiosWrapperLibrary.BIOS_FAN_SPEED.FS_MIDDLE;
                        break;
                    case BT_FAN_SPEED.FS_SLOW:
                        fspeed = BiosWrapperLibrary.BIOS_FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_LOWEST:
                        fspeed = BiosWrapperLibrary.BIOS_FAN_SPEED.FS_LOWEST;
                        break;
                    case BT_FAN_SPEED.FS_STOP:
                        fspeed = BiosWrapperLibrary.BIOS_FAN_SPEED.FS_STOP;
                        fanSetStop = true;
                        break;
                    default:
                        string errorm = "invalid paramater! (" + _fan_speed.ToString() + ")";
                        Logger.Error(errorm);
                        return false;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = biosDriver.setFanSpeed(fspeed);
                }
                if (ret == 1)
                {
                    result = true;
                }
                else
                {
                    string message = "setFanSpeed failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                DebugWrapperLibrary.DEBUG_FAN_SPEED fspeed = DebugWrapperLibrary.DEBUG_FAN_SPEED.FS_SLOW;
                fanSetStop = false;
                switch (_fan_speed)
                {
                    case BT_FAN_SPEED.FS_FULL:
                        fspeed = DebugWrapperLibrary.DEBUG_FAN_SPEED.FS_FULL;
                        break;
                    case BT_FAN_SPEED.FS_HIGH:
                        fspeed = DebugWrapperLibrary.DEBUG_FAN_SPEED.FS_HIGH;
                        break;
                    case BT_FAN_SPEED.FS_MIDDLE:
                        fspeed = DebugWrapperLibrary.DEBUG_FAN_SPEED.FS_MIDDLE;
                        break;
                    case BT_FAN_SPEED.FS_SLOW:
                        fspeed = DebugWrapperLibrary.DEBUG_FAN_SPEED.FS_SLOW;
                        break;
                    case BT_FAN_SPEED.FS_LOWEST:
                        fspeed = DebugWrapperLibrary.DEBUG_FAN_SPEED.FS_LOWEST;
                        break;
                    case BT_FAN_SPEED.FS_STOP:
                        fspeed = DebugWrapperLibrary.DEBUG_FAN_SPEED.FS_STOP;
                        fanSetStop = true;
                        break;
                    default:
                        string errorm = "invalid paramater! (" + _fan_speed.ToString() + ")";
                        Logger.Error(errorm);
                        return false;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = debugDriver.setFanSpeed(fspeed);
                }
                if (ret == 1)
                {
                    result = true;
                }
                else
                {
                    string message = "setFanSpeed failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            // Logged after the driver call and on the unsupported path; an invalid speed has
            // already returned before this line.
            Logger.Debug("_fan_speed = " + _fan_speed.ToString() + ", fanSetStop = " + fanSetStop.ToString() + ", result = " + result.ToString());
            return result;
        }
        /// <summary>
        /// Reports the last stop request recorded by setFanSpeed, not a reading from the hardware.
        /// Returns true on every call.
        /// </summary>
        public bool isFanSetStop(out bool _stop)
        {
            Logger.Debug("PriteTor::isFanSetStop()");
            _stop = fanSetStop;
            Logger.Debug("fanSetStop = " + fanSetStop.ToString() + ", _stop = " + _stop.ToString());
            return true;
        }
        /// <summary>
        /// Only Kiri reads a power supply state. Matsu, Sugi, BIOS and Debug return true with
        /// PS_IGNORE, so callers have to treat PS_IGNORE as no data rather than as a supply state.
        /// </summary>
        public bool getPsuStatus(out BT_PSU_STATUS _state)
        {
            Logger.Debug("PriteTor::getPsuStatus()");
            bool result = false;
            _state = BT_PSU_STATUS.PS_IGNORE;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                result = true;
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                KiriWrapperLibrary.KIRI_PSU_STATUS psustat = KiriWrapperLibrary.KIRI_PSU_STATUS.KIRI_PS_UNKNOWN;
                int ret;
                lock (syncDriver)
                {
                    ret = kiriDriver.getPsuStatus(ref psustat);
                }
                if (ret == KiriWrapper.DRIVER_SUCCESS)
                {
                    // A driver value outside the three listed leaves _state at PS_IGNORE, and
                    // success is still reported.
                    switch (psustat)
                    {
                        case KiriWrapperLibrary.KIRI_PSU_STATUS.KIRI_PS_UNKNOWN:
                            _state = BT_PSU_STATUS.PS_UNKNOW;
                            break;
                        case KiriWrapperLibrary.KIRI_PSU_STATUS.KIRI_PS_FINE:
                            _state = BT_PSU_STATUS.PS_FINE;
                            break;
                        case KiriWrapperLibrary.KIRI_PSU_STATUS.KIRI_PS_BROKEN:
                            _state = BT_PSU_STATUS.PS_BROKEN;
                            break;
                    }
                    result = true;
                }
                else
                {
                    string message = "getPsuStatus failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                result = true;
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                result = true;
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                result = true;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }
        /// <summary>
        /// Reads the drive table under syncDriver, maps location, power and presence to BT_ values,
        /// and encodes the result. Each entry is reset first, so fields a platform does not report
        /// go out as IGNORE, 0 or empty; capacity and model outside Kiri are examples. On Kiri the
        /// new presence values are also compared with the previous call, and a drive that went from
        /// present to absent stops the LED pattern.
        /// </summary>
        public bool getHddInformation(out string _strHi)
        {
            Logger.Debug("PriteTor::getHddInformation()");
            _strHi = "";
            bool result = false;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                int arrayCount = MatsuWrapper.HDD_ARRAY_COUNT;
                BT_HDD_INFORMATION[] hddInfo = new BT_HDD_INFORMATION[arrayCount];
                MatsuWrapperLibrary.HDD_INFORMATION[] wrapperHddInfo = new HDD_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = matsuDriver.getHddInformation(ref wrapperHddInfo);
                }
                if (ret == MatsuWrapper.OP_SUCCESS && wrapperHddInfo.Count() != 0)
                {
                    // As in the other copy loops, entries are read by index up to HDD_ARRAY_COUNT,
                    // so the wrapper table must hold at least that many.
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        // Reset first, so a wrapper value that the switches do not list comes out
                        // as the matching IGNORE value.
                        hddInfo[loop].location = BT_HDD_LOCATION.HL_IGNORE;
                        hddInfo[loop].power = BT_HDD_POWER.HP_IGNORE;
                        hddInfo[loop].presence = BT_HDD_STATUS.HS_IGNORE;
                        hddInfo[loop].hd_Capacity = 0;
                        hddInfo[loop].hd_ModelName = "";
                        hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_IGNORE;

                        switch (wrapperHddInfo[loop].location)
                        {
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD1:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD1;
                                break;
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD2:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD2;
                                break;
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD3:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD3;
                                break;
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD4:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD4;
                                break;
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD5:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD5;
                                break;
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD6:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD6;
                                break;
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD7:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD7;
                                break;
                            case MatsuWrapperLibrary.HDD_LOCATION.HL_HDD8:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD8;
                                break;
                        }

                        switch (wrapperHddInfo[loop].power)
                        {
                            case MatsuWrapperLibrary.HDD_POWER.HP_POWER_ON:
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_ON;
                                break;
                            case MatsuWrapperLibrary.HDD_POWER.HP_POWER_OFF:
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_OFF;
                                break;
                        }

                        switch (wrapperHddInfo[loop].presence)
                        {
                            case MatsuWrapperLibrary.HDD_STATUS.HS_PRESENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_PRESENCE;
                                break;
                            case MatsuWrapperLibrary.HDD_STATUS.HS_ABSENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_ABSENCE;
                                break;
                        }
                    }
                    // Matsu reports only location, power and presence. Capacity, model and error
                    // status go out as 0, empty and HES_IGNORE.
                    _strHi = PriteTorEncode.Encode_HddInformation(hddInfo);
                    Logger.Debug(_strHi);
                    result = true;
                }
                else
                {
                    string message = "getHDDPresence failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                int arrayCount = KiriWrapper.HDD_ARRAY_COUNT;
                BT_HDD_INFORMATION[] hddInfo = new BT_HDD_INFORMATION[arrayCount];
                KiriWrapperLibrary.KIRI_HDD_INFORMATION[] wrapperHddInfo = new KIRI_HDD_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = kiriDriver.getHddInformation(ref wrapperHddInfo);
                }
                if (ret == KiriWrapper.DRIVER_SUCCESS && wrapperHddInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        hddInfo[loop].location = BT_HDD_LOCATION.HL_IGNORE;
                        hddInfo[loop].power = BT_HDD_POWER.HP_IGNORE;
                        hddInfo[loop].presence = BT_HDD_STATUS.HS_IGNORE;
                        hddInfo[loop].hd_Capacity = 0;
                        hddInfo[loop].hd_ModelName = "";
                        hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_IGNORE;

                        // Kiri maps twelve slots, Matsu, Sugi and Debug eight, and BIOS six. Any
                        // slot value not listed stays HL_IGNORE.
                        switch (wrapperHddInfo[loop].hd_SlotNumber)
                        {
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD1:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD1;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD2:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD2;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD3:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD3;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD4:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD4;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD5:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD5;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD6:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD6;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD7:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD7;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD8:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD8;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD9:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD9;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD10:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD10;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD11:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD11;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD12:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD12;
                                break;
                        }

                        switch (wrapperHddInfo[loop].hd_PowerStatus)
                        {
                            case KiriWrapperLibrary.KIRI_HDD_POWER.KIRI_HPOW_ON:/*hd_PowerStatus is Normal pow_ctrl. enable_pow is no using.driver_core too.*/
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_ON;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_POWER.KIRI_HPOW_OFF:
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_OFF;
                                break;
                        }

                        switch (wrapperHddInfo[loop].hd_PresenceStatus)
                        {
                            case KiriWrapperLibrary.KIRI_HDD_PLUG_STTS.KIRI_HSTS_PRESENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_PRESENCE;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_PLUG_STTS.KIRI_HSTS_ABSENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_ABSENCE;
                                break;
                        }

                        // Only Kiri fills capacity, model name and error status from the driver.
                        hddInfo[loop].hd_Capacity = wrapperHddInfo[loop].hd_Capacity;
                        hddInfo[loop].hd_ModelName = wrapperHddInfo[loop].hd_ModelName;
                        switch (wrapperHddInfo[loop].hd_ErrStatus)
                        {
                            case KiriWrapperLibrary.KIRI_HDD_ERR_STTS.KIRI_HDD_ESTTS_UNKNOW:/* SATADISK not access, did't read SMART and SMARTError. */
                                hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_UNKNOW;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_ERR_STTS.KIRI_HDD_ESTTS_NORMAL:/* SATADISK is normal. */
                                hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_NORMAL;
                                break;
                            case KiriWrapperLibrary.KIRI_HDD_ERR_STTS.KIRI_HDD_ESTTS_FAIL:/* SATADISK has an error. */
                                hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_FAIL;
                                break;
                        }
                    }
                    _strHi = PriteTorEncode.Encode_HddInformation(hddInfo);
                    Logger.Debug(_strHi);
                    result = true;
                    // Runs only after a successful read. It moves the last presence values into
                    // oldHddPresence, stores these ones in nowHddPresence, and reports whether any
                    // of the first maxHddCount slots went from HS_PRESENCE to HS_ABSENCE. hddInfo
                    // must therefore have at least maxHddCount entries.
                    bool hddFailed = checkHddAbsence(maxHddCount, hddInfo, ref oldHddPresence, ref nowHddPresence); // Kiri Only
                    if (hddFailed)
                    {
                        // Pulling a drive ends the LED pattern, so the error LEDs return to their
                        // normal states. If no pattern is running, changeImhereState returns
                        // without doing anything.
                        imHereStop(); // To many status error
                    }
                }
                else
                {
                    string message = "getHDDPresence failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                int arrayCount = SugiWrapper.HDD_ARRAY_COUNT;
                BT_HDD_INFORMATION[] hddInfo = new BT_HDD_INFORMATION[arrayCount];
                SugiWrapperLibrary.SUGI_HDD_INFORMATION[] wrapperHddInfo = new SugiWrapperLibrary.SUGI_HDD_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = sugiDriver.getHddInformation(ref wrapperHddInfo);
                }
                if (ret == 1 && wrapperHddInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        hddInfo[loop].location = BT_HDD_LOCATION.HL_IGNORE;
                        hddInfo[loop].power = BT_HDD_POWER.HP_IGNORE;
                        hddInfo[loop].presence = BT_HDD_STATUS.HS_IGNORE;
                        hddInfo[loop].hd_Capacity = 0;
                        hddInfo[loop].hd_ModelName = "";
                        hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_IGNORE;

                        switch (wrapperHddInfo[loop].hd_LocNumber)
                        {
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD1:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD1;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD2:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD2;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD3:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD3;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD4:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD4;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD5:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD5;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD6:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD6;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD7:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD7;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD8:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD8;
                                break;
                        }

                        switch (wrapperHddInfo[loop].hd_PowerStatus)
                        {
                            case SugiWrapperLibrary.SUGI_HDD_POWER.HDD_POWER_ON:/*hd_PowerStatus is Normal pow_ctrl. enable_pow is no using.driver_core too.*/
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_ON;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_POWER.HDD_POWER_OFF:
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_OFF;
                                break;
                        }

                        switch (wrapperHddInfo[loop].hd_PresenceStatus)
                        {
                            case SugiWrapperLibrary.SUGI_HDD_PLUG_STTS.HDD_PRESENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_PRESENCE;
                                break;
                            case SugiWrapperLibrary.SUGI_HDD_PLUG_STTS.HDD_ABSENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_ABSENCE;
                                break;
                        }
                    }
                    _strHi = PriteTorEncode.Encode_HddInformation(hddInfo);
                    Logger.Debug(_strHi);
                    result = true;
                }
                else
                {
                    string message = "getHDDPresence failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                int arrayCount = BiosWrapper.HDD_ARRAY_COUNT;
                BT_HDD_INFORMATION[] hddInfo = new BT_HDD_INFORMATION[arrayCount];
                BiosWrapperLibrary.BIOS_HDD_INFORMATION[] wrapperHddInfo = new BiosWrapperLibrary.BIOS_HDD_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = biosDriver.getHddInformation(ref wrapperHddInfo);
                }
                if (ret == 1 && wrapperHddInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        hddInfo[loop].location = BT_HDD_LOCATION.HL_IGNORE;
                        hddInfo[loop].power = BT_HDD_POWER.HP_IGNORE;
                        hddInfo[loop].presence = BT_HDD_STATUS.HS_IGNORE;
                        hddInfo[loop].hd_Capacity = 0;
                        hddInfo[loop].hd_ModelName = "";
                        hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_IGNORE;

                        switch (wrapperHddInfo[loop].location)
                        {
                            case BiosWrapperLibrary.BIOS_HDD_LOCATION.HL_HDD1:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD1;
                                break;
                            case BiosWrapperLibrary.BIOS_HDD_LOCATION.HL_HDD2:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD2;
                                break;
                            case BiosWrapperLibrary.BIOS_HDD_LOCATION.HL_HDD3:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD3;
                                break;
                            case BiosWrapperLibrary.BIOS_HDD_LOCATION.HL_HDD4:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD4;
                                break;
                            case BiosWrapperLibrary.BIOS_HDD_LOCATION.HL_HDD5:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD5;
                                break;
                            case BiosWrapperLibrary.BIOS_HDD_LOCATION.HL_HDD6:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD6;
                                break;
                        }

                        switch (wrapperHddInfo[loop].power)
                        {
                            case BiosWrapperLibrary.BIOS_HDD_POWER.HP_POWER_ON:/*hd_PowerStatus is Normal pow_ctrl. enable_pow is no using.driver_core too.*/
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_ON;
                                break;
                            case BiosWrapperLibrary.BIOS_HDD_POWER.HP_POWER_OFF:
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_OFF;
                                break;
                        }

                        switch (wrapperHddInfo[loop].presence)
                        {
                            case BiosWrapperLibrary.BIOS_HDD_STATUS.HS_PRESENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_PRESENCE;
                                break;
                            case BiosWrapperLibrary.BIOS_HDD_STATUS.HS_ABSENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_ABSENCE;
                                break;
                        }
                    }
            
                    _strHi = PriteTorEncode.Encode_HddInformation(hddInfo);
                    Logger.Debug(_strHi);
                    result = true;
                }
                else
                {
                    string message = "getHDDPresence failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                int arrayCount = DebugWrapper.HDD_ARRAY_COUNT;
                BT_HDD_INFORMATION[] hddInfo = new BT_HDD_INFORMATION[arrayCount];
                DebugWrapperLibrary.DEBUG_HDD_INFORMATION[] wrapperHddInfo = new DebugWrapperLibrary.DEBUG_HDD_INFORMATION[0];
                int ret;
                lock (syncDriver)
                {
                    ret = debugDriver.getHddInformation(ref wrapperHddInfo);
                }
                if (ret == 1 && wrapperHddInfo.Count() != 0)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        hddInfo[loop].location = BT_HDD_LOCATION.HL_IGNORE;
                        hddInfo[loop].power = BT_HDD_POWER.HP_IGNORE;
                        hddInfo[loop].presence = BT_HDD_STATUS.HS_IGNORE;
                        hddInfo[loop].hd_Capacity = 0;
                        hddInfo[loop].hd_ModelName = "";
                        hddInfo[loop].errstatus = BT_HDD_ERR_STTS.HES_IGNORE;

                        switch (wrapperHddInfo[loop].location)
                        {
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD1:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD1;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD2:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD2;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD3:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD3;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD4:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD4;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD5:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD5;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD6:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD6;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD7:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD7;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_HDD8:
                                hddInfo[loop].location = BT_HDD_LOCATION.HL_HDD8;
                                break;
                        }

                        switch (wrapperHddInfo[loop].power)
                        {
                            case DebugWrapperLibrary.DEBUG_HDD_POWER.HP_POWER_ON:/*hd_PowerStatus is Normal pow_ctrl. enable_pow is no using.driver_core too.*/
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_ON;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_POWER.HP_POWER_OFF:
                                hddInfo[loop].power = BT_HDD_POWER.HP_POWER_OFF;
                                break;
                        }

                        switch (wrapperHddInfo[loop].presence)
                        {
                            case DebugWrapperLibrary.DEBUG_HDD_STATUS.HS_PRESENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_PRESENCE;
                                break;
                            case DebugWrapperLibrary.DEBUG_HDD_STATUS.HS_ABSENCE:
                                hddInfo[loop].presence = BT_HDD_STATUS.HS_ABSENCE;
                                break;
                        }
                    }

                    _strHi = PriteTorEncode.Encode_HddInformation(hddInfo);
                    Logger.Debug(_strHi);
                    result = true;
                }
                else
                {
                    string message = "getHDDPresence failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }
        /// <summary>
        /// Returns the physical drive table encoded as a string. Matsu and Sugi have no branch in
        /// the helper, so they get an empty string and false.
        /// </summary>
        public bool getPDInformation(out string _strPdi)
        {
            Logger.Debug("PriteTor::getPDInformation()");
            _strPdi = "";
            BT_MCI_PD_INFORMATION[] pdInfo;
            if (!getPDInformation_NoEncode(out pdInfo))
            {
                return false;
            }
            _strPdi = PriteTorEncode.Encode_PDInformation(pdInfo);
            Logger.Debug(_strPdi);
            return true;
        }

        /// <summary>
        /// Reads per-drive RAID data, each platform under syncMegaCli. Kiri uses the MegaCli
        /// wrapper with maxHddCount entries; BIOS and Debug use their drivers with HDD_ARRAY_COUNT
        /// entries. Success means the call threw nothing; an exception is logged and result stays
        /// false. Unlike the temperature helper, this sets _pdInfo to the new array even when the
        /// read failed, leaving the entries at default values, so callers must check the return
        /// value.
        /// </summary>
        private bool getPDInformation_NoEncode(out BT_MCI_PD_INFORMATION[] _pdInfo)
        {
            Logger.Debug("PriteTor::getPDInformation_NoEncode()");
            bool result = false;
            _pdInfo = new BT_MCI_PD_INFORMATION[0];
            if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                int arrayCount = maxHddCount;
                BT_MCI_PD_INFORMATION[] pdInfo = new BT_MCI_PD_INFORMATION[arrayCount];
                MegaCliWrapperLibrary.MCI_PD_INFORMATION[] wrapperPdInfo = new MegaCliWrapperLibrary.MCI_PD_INFORMATION[0];
                // The MegaCli wrapper returns no status code, so an exception is its only sign of
                // failure.
                lock (syncMegaCli)
                {
                    try
                    {
                        megaCli.getPDInformation(ref wrapperPdInfo);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionError(e);
                    }
                }
                if (result == true)
                {
                    // Each field is reset and then overwritten. The reset keeps PDS_IGNORE for any
                    // state the switch does not list. Kiri never sets SectorSize or
                    // TotalSectorSize, so they stay 0.
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        pdInfo[loop].wwn = "";
                        pdInfo[loop].temperature = 0;
                        pdInfo[loop].mediaErrorCount = 0;
                        pdInfo[loop].otherErrorCount = 0;
                        pdInfo[loop].state = BT_MCI_PD_STATE.PDS_IGNORE;
                        pdInfo[loop].isLogicalDrive = false;
                        pdInfo[loop].logicalDriveDiskGroup = 0;
                        pdInfo[loop].productName = "";
                        pdInfo[loop].rawSize = 0;
                        switch (wrapperPdInfo[loop].state)
                        {
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_UNKNOWN:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNKNOWN;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_ONLINE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_ONLINE;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_UNCONFIGUREDGOOD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNCONFIGUREDGOOD;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_HOTSPARE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_HOTSPARE;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_FAILED:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_FAILED;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_REBUILD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_REBUILD;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_UNCONFIGUREDBAD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNCONFIGUREDBAD;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_MISSING:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_MISSING;
                                break;
                            case MegaCliWrapperLibrary.MCI_PD_STATE.PDS_OFFLINE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_OFFLINE;
                                break;
                        }
                        pdInfo[loop].wwn = wrapperPdInfo[loop].wwn;
                        pdInfo[loop].temperature = wrapperPdInfo[loop].temperature;
                        pdInfo[loop].mediaErrorCount = wrapperPdInfo[loop].mediaErrorCount;
                        pdInfo[loop].otherErrorCount = wrapperPdInfo[loop].otherErrorCount;
                        pdInfo[loop].isLogicalDrive = wrapperPdInfo[loop].isLogicalDrive;
                        pdInfo[loop].logicalDriveDiskGroup = wrapperPdInfo[loop].logicalDriveDiskGroup;
                        pdInfo[loop].productName = wrapperPdInfo[loop].productName;
                        pdInfo[loop].rawSize = wrapperPdInfo[loop].rawSize;
                    }
                }
                // Assigned whether or not the read succeeded.
                _pdInfo = pdInfo;
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                int arrayCount = BiosWrapper.HDD_ARRAY_COUNT;
                BT_MCI_PD_INFORMATION[] pdInfo = new BT_MCI_PD_INFORMATION[arrayCount];
                BiosWrapperLibrary.BIOS_PD_INFORMATION[] wrapperPdInfo = new BiosWrapperLibrary.BIOS_PD_INFORMATION[0];
                lock (syncMegaCli)
                {
                    try{
                        biosDriver.getPDInformation(ref wrapperPdInfo);
                        result = true;
                    }
                    catch (Exception e){
                        Logger.ExceptionError(e);
                    }
                }
                if (result == true)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        pdInfo[loop].wwn = "";
                        pdInfo[loop].temperature = 0;
                        pdInfo[loop].mediaErrorCount = 0;
                        pdInfo[loop].otherErrorCount = 0;
                        pdInfo[loop].state = BT_MCI_PD_STATE.PDS_IGNORE;
                        pdInfo[loop].isLogicalDrive = false;
                        pdInfo[loop].logicalDriveDiskGroup = 0;
                        pdInfo[loop].productName = "";
                        pdInfo[loop].rawSize = 0;
                        pdInfo[loop].SectorSize = 0;
                        pdInfo[loop].TotalSectorSize = 0;
                        // BIOS and Debug also carry sector sizes; they are reset here and copied
                        // after the state mapping.
                        switch (wrapperPdInfo[loop].state)
                        {
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_UNKNOWN:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNKNOWN;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_ONLINE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_ONLINE;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_UNCONFIGUREDGOOD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNCONFIGUREDGOOD;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_HOTSPARE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_HOTSPARE;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_FAILED:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_FAILED;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_REBUILD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_REBUILD;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_UNCONFIGUREDBAD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNCONFIGUREDBAD;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_MISSING:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_MISSING;
                                break;
                            case BiosWrapperLibrary.BIOS_PD_STATE.PDS_OFFLINE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_OFFLINE;
                                break;
                        }
                        pdInfo[loop].wwn = wrapperPdInfo[loop].wwn;
                        pdInfo[loop].temperature = wrapperPdInfo[loop].temperature;
                        pdInfo[loop].mediaErrorCount = wrapperPdInfo[loop].mediaErrorCount;
                        pdInfo[loop].otherErrorCount = wrapperPdInfo[loop].otherErrorCount;
                        pdInfo[loop].isLogicalDrive = wrapperPdInfo[loop].isLogicalDrive;
                        pdInfo[loop].logicalDriveDiskGroup = wrapperPdInfo[loop].logicalDriveDiskGroup;
                        pdInfo[loop].productName = wrapperPdInfo[loop].productName;
                        pdInfo[loop].rawSize = wrapperPdInfo[loop].rawSize;
                        pdInfo[loop].SectorSize = wrapperPdInfo[loop].Sectorsize;
                        pdInfo[loop].TotalSectorSize = wrapperPdInfo[loop].TotalSectorSize;
                    }
                }
                _pdInfo = pdInfo;
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                int arrayCount = DebugWrapper.HDD_ARRAY_COUNT;
                BT_MCI_PD_INFORMATION[] pdInfo = new BT_MCI_PD_INFORMATION[arrayCount];
                DebugWrapperLibrary.DEBUG_PD_INFORMATION[] wrapperPdInfo = new DebugWrapperLibrary.DEBUG_PD_INFORMATION[0];
                lock (syncMegaCli)
                {
                    try
                    {
                        debugDriver.getPDInformation(ref wrapperPdInfo);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionError(e);
                    }
                }
                if (result == true)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        pdInfo[loop].wwn = "";
                        pdInfo[loop].temperature = 0;
                        pdInfo[loop].mediaErrorCount = 0;
                        pdInfo[loop].otherErrorCount = 0;
                        pdInfo[loop].state = BT_MCI_PD_STATE.PDS_IGNORE;
                        pdInfo[loop].isLogicalDrive = false;
                        pdInfo[loop].logicalDriveDiskGroup = 0;
                        pdInfo[loop].productName = "";
                        pdInfo[loop].rawSize = 0;
                        pdInfo[loop].SectorSize = 0;
                        pdInfo[loop].TotalSectorSize = 0;
                        switch (wrapperPdInfo[loop].state)
                        {
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_UNKNOWN:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNKNOWN;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_ONLINE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_ONLINE;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_UNCONFIGUREDGOOD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNCONFIGUREDGOOD;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_HOTSPARE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_HOTSPARE;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_FAILED:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_FAILED;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_REBUILD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_REBUILD;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_UNCONFIGUREDBAD:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_UNCONFIGUREDBAD;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_MISSING:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_MISSING;
                                break;
                            case DebugWrapperLibrary.DEBUG_PD_STATE.PDS_OFFLINE:
                                pdInfo[loop].state = BT_MCI_PD_STATE.PDS_OFFLINE;
                                break;
                        }
                        pdInfo[loop].wwn = wrapperPdInfo[loop].wwn;
                        pdInfo[loop].temperature = wrapperPdInfo[loop].temperature;
                        pdInfo[loop].mediaErrorCount = wrapperPdInfo[loop].mediaErrorCount;
                        pdInfo[loop].otherErrorCount = wrapperPdInfo[loop].otherErrorCount;
                        pdInfo[loop].isLogicalDrive = wrapperPdInfo[loop].isLogicalDrive;
                        pdInfo[loop].logicalDriveDiskGroup = wrapperPdInfo[loop].logicalDriveDiskGroup;
                        pdInfo[loop].productName = wrapperPdInfo[loop].productName;
                        pdInfo[loop].rawSize = wrapperPdInfo[loop].rawSize;
                        pdInfo[loop].SectorSize = wrapperPdInfo[loop].SectorSize;
                        pdInfo[loop].TotalSectorSize = wrapperPdInfo[loop].TotalSectorSize;
                    }
                }
                _pdInfo = pdInfo;
            }
            return result;
        }

        /// <summary>
        /// Reads the logical drive list. The result length follows the wrapper's list, so with no
        /// logical drives an empty array is encoded and returned as success. BIOS and Debug also
        /// pass through three rebuild states that Kiri's mapping lacks. Matsu and Sugi log an
        /// unsupported platform and return false.
        /// </summary>
        public bool getLDInformation(out string _strLdi)
        {
            Logger.Debug("PriteTor::getLDInformation()");
            _strLdi = "";
            bool result = false;
            if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                MegaCliWrapperLibrary.MCI_LD_INFORMATION[] wrapperLdInfo = new MegaCliWrapperLibrary.MCI_LD_INFORMATION[0];
                lock (syncMegaCli)
                {
                    try
                    {
                        megaCli.getLDInformation(ref wrapperLdInfo);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionError(e);
                    }
                }
                if (result == true)
                {
                    // Sized from the wrapper's list rather than maxHddCount, since the number of
                    // logical drives is independent of the slot count.
                    int arrayCount = wrapperLdInfo.Count();
                    BT_MCI_LD_INFORMATION[] ldInfo = new BT_MCI_LD_INFORMATION[arrayCount];
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        ldInfo[loop].state = BT_MCI_LD_STATE.PLS_IGNORE;
                        ldInfo[loop].initialize = false;
                        ldInfo[loop].checkConsistency = false;
                        ldInfo[loop].migration = false;
 
                        switch (wrapperLdInfo[loop].state)
                        {
                            case MegaCliWrapperLibrary.MCI_LD_STATE.PLS_UNKNOWN:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_UNKNOWN;
                                break;
                            case MegaCliWrapperLibrary.MCI_LD_STATE.PLS_OPTIMAL:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_OPTIMAL;
                                break;
                            case MegaCliWrapperLibrary.MCI_LD_STATE.PLS_DEGRADED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_DEGRADED;
                                break;
                            case MegaCliWrapperLibrary.MCI_LD_STATE.PLS_PARTIALDEGRADED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_PARTIALDEGRADED;
                                break;
                            case MegaCliWrapperLibrary.MCI_LD_STATE.PLS_FAILED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_FAILED;
                                break;
                            case MegaCliWrapperLibrary.MCI_LD_STATE.PLS_OFFLINE:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_OFFLINE;
                                break;
                        }
                        ldInfo[loop].initialize = wrapperLdInfo[loop].initialize;
                        ldInfo[loop].checkConsistency = wrapperLdInfo[loop].checkConsistency;
                        ldInfo[loop].migration = wrapperLdInfo[loop].migration;
                    }
                    // An empty list still reaches the encoder, and the method returns true.
                    _strLdi = PriteTorEncode.Encode_LDInformation(ldInfo);
                    Logger.Debug(_strLdi);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                BiosWrapperLibrary.BIOS_LD_INFORMATION[] wrapperLdInfo = new BiosWrapperLibrary.BIOS_LD_INFORMATION[0];
                lock (syncMegaCli)
                {
                    try
                    {
                        biosDriver.getLDInformation(ref wrapperLdInfo);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionError(e);
                    }
                }
                if (result == true)
                {
                    int arrayCount = wrapperLdInfo.Count();
                    BT_MCI_LD_INFORMATION[] ldInfo = new BT_MCI_LD_INFORMATION[arrayCount];
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        ldInfo[loop].state = BT_MCI_LD_STATE.PLS_IGNORE;
                        ldInfo[loop].initialize = false;
                        ldInfo[loop].checkConsistency = false;
                        ldInfo[loop].migration = false;
 
                        switch (wrapperLdInfo[loop].state)
                        {
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_UNKNOWN:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_UNKNOWN;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_OPTIMAL:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_OPTIMAL;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_DEGRADED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_DEGRADED;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_PARTIALDEGRADED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_PARTIALDEGRADED;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_REBUILD:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_REBUILD;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_REBUILD1:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_REBUILD1;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_REBUILD2:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_REBUILD2;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_FAILED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_FAILED;
                                break;
                            case BiosWrapperLibrary.BIOS_LD_STATE.PLS_OFFLINE:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_OFFLINE;
                                break;
                        }
                        ldInfo[loop].initialize = wrapperLdInfo[loop].initialize;
                        ldInfo[loop].checkConsistency = wrapperLdInfo[loop].checkConsistency;
                        ldInfo[loop].migration = wrapperLdInfo[loop].migration;
                    }
                    _strLdi = PriteTorEncode.Encode_LDInformation(ldInfo);
                    Logger.Debug(_strLdi);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                DebugWrapperLibrary.DEBUG_LD_INFORMATION[] wrapperLdInfo = new DebugWrapperLibrary.DEBUG_LD_INFORMATION[0];
                lock (syncMegaCli)
                {
                    try
                    {
                        debugDriver.getLDInformation(ref wrapperLdInfo);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionError(e);
                    }
                }
                if (result == true)
                {
                    int arrayCount = wrapperLdInfo.Count();
                    BT_MCI_LD_INFORMATION[] ldInfo = new BT_MCI_LD_INFORMATION[arrayCount];
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        ldInfo[loop].state = BT_MCI_LD_STATE.PLS_IGNORE;
                        ldInfo[loop].initialize = false;
                        ldInfo[loop].checkConsistency = false;
                        ldInfo[loop].migration = false;
 
                        switch (wrapperLdInfo[loop].state)
                        {
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_UNKNOWN:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_UNKNOWN;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_OPTIMAL:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_OPTIMAL;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_DEGRADED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_DEGRADED;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_PARTIALDEGRADED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_PARTIALDEGRADED;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_REBUILD:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_REBUILD;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_REBUILD1:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_REBUILD1;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_REBUILD2:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_REBUILD2;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_FAILED:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_FAILED;
                                break;
                            case DebugWrapperLibrary.DEBUG_LD_STATE.PLS_OFFLINE:
                                ldInfo[loop].state = BT_MCI_LD_STATE.PLS_OFFLINE;
                                break;
                        }
                        ldInfo[loop].initialize = wrapperLdInfo[loop].initialize;
                        ldInfo[loop].checkConsistency = wrapperLdInfo[loop].checkConsistency;
                        ldInfo[loop].migration = wrapperLdInfo[loop].migration;
                    }
                    _strLdi = PriteTorEncode.Encode_LDInformation(ldInfo);
                    Logger.Debug(_strLdi);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }

        /// <summary>
        /// Matsu, Sugi and Debug read the button. Kiri and BIOS return true with BN_UNKNOWN, so
        /// BN_UNKNOWN with true can mean either that no reading is made or that a driver really
        /// reported unknown.
        /// </summary>
        public bool getPowerButtonStatus(out BT_BUTTON_STATUS pwr_btn_status)
        {
            Logger.Debug("PriteTor::getPowerButtonStatus()");
            bool result = false;
            pwr_btn_status = BT_BUTTON_STATUS.BN_UNKNOWN;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                MatsuWrapperLibrary.BUTTON_STATUS status = MatsuWrapperLibrary.BUTTON_STATUS.BN_UNKNOWN;
                int ret;
                lock (syncDriver)
                {
                    ret = matsuDriver.getPowerButtonStatus(ref status);
                }
                // Matsu button reads compare with OP_SUCCESS. A value outside the three listed
                // leaves BN_UNKNOWN while still returning true.
                if (ret == MatsuWrapper.OP_SUCCESS)
                {
                    switch (status)
                    {
                        case MatsuWrapperLibrary.BUTTON_STATUS.BN_UNKNOWN:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_UNKNOWN;
                            break;
                        case MatsuWrapperLibrary.BUTTON_STATUS.BN_NOT_PRESSED:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_NOT_PRESSED;
                            break;
                        case MatsuWrapperLibrary.BUTTON_STATUS.BN_PRESSED:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_PRESSED;
                            break;
                    }
                    result = true;
                }
                else
                {
                    string message = "getPowerButtonStatus failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                SugiWrapperLibrary.SUGI_BUTTON_STATUS status = SugiWrapperLibrary.SUGI_BUTTON_STATUS.BN_UNKNOWN;
                int ret;
                lock (syncDriver)
                {
                    ret = sugiDriver.getPowerButtonStatus(ref status);
                }
                if (ret == SugiWrapper.OP_SUCCESS)
                {
                    switch (status)
                    {
                        case SugiWrapperLibrary.SUGI_BUTTON_STATUS.BN_UNKNOWN:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_UNKNOWN;
                            break;
                        case SugiWrapperLibrary.SUGI_BUTTON_STATUS.BN_NOT_PRESSED:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_NOT_PRESSED;
                            break;
                        case SugiWrapperLibrary.SUGI_BUTTON_STATUS.BN_PRESSED:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_PRESSED;
                            break;
                    }
                    result = true;
                }
                else
                {
                    string message = "getPowerButtonStatus failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                result = true;
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                result = true;
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                DebugWrapperLibrary.DEBUG_BUTTON_STATUS status = DebugWrapperLibrary.DEBUG_BUTTON_STATUS.BN_UNKNOWN;
                int ret;
                lock (syncDriver)
                {
                    ret = debugDriver.getPowerButtonStatus(ref status);
                }
                // Debug compares with its DRIVER_SUCCESS constant, and maps the same three states
                // as Matsu and Sugi.
                if (ret == DebugWrapper.DRIVER_SUCCESS)
                {
                    switch (status)
                    {
                        case DebugWrapperLibrary.DEBUG_BUTTON_STATUS.BN_UNKNOWN:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_UNKNOWN;
                            break;
                        case DebugWrapperLibrary.DEBUG_BUTTON_STATUS.BN_NOT_PRESSED:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_NOT_PRESSED;
                            break;
                        case DebugWrapperLibrary.DEBUG_BUTTON_STATUS.BN_PRESSED:
                            pwr_btn_status = BT_BUTTON_STATUS.BN_PRESSED;
                            break;
                    }
                    result = true;
                }
                else
                {
                    string message = "getPowerButtonStatus failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }

        /// <summary>
        /// Only Kiri acts. The slot becomes a zero-based index, with HL_HDD1 giving 0, and is
        /// passed to the MegaCli wrapper with true as the second argument. Every other platform
        /// returns false without doing anything. An exception from the wrapper is logged and also
        /// gives false.
        /// </summary>
        public bool changePdUnconfiguredGood(BT_HDD_LOCATION _loc)
        {
            Logger.Debug("PriteTor::changePdUnconfiguredGood()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            { //Sugi未対応
                // no action
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                int hddNo = BT_HDD_LOCATION2Index(_loc);
                lock (syncMegaCli)
                {
                    try
                    {
                        // The wrapper's return value becomes the method's result. It is left false
                        // if the call throws.
                        ret = megaCli.changePdUnconfiguredGood(hddNo, true);
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionError(e);
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// Starts the tool and returns without waiting for it or reading its output. The lock
        /// covers only Start, so one call waits for another only while a process is being launched,
        /// not while it runs. Returns true once the process has started. On Debug it returns true
        /// even when MICONAPL_USEFLG is off and nothing is launched.
        /// </summary>
        public bool execMiconapl(string _arg) // Execute MICONAPL.EXE without standard out information
        {
            Logger.Debug("PriteTor::execMiconapl()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI)
            {
                Process process = new Process();
                process.StartInfo.FileName = miconaplExeFile;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.Arguments = _arg;
                // The lock is released right after Start; the tool may still be running when the
                // next caller takes it.
                lock (syncMiconapl)
                {
                    process.Start();
                }
                ret = true;
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                // The Debug platform launches the real tool only when the wrapper's flag allows
                // it.
                if (DebugWrapper.MICONAPL_USEFLG == true)
                {
                    Process process = new Process();
                    process.StartInfo.FileName = miconaplExeFile;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.Arguments = _arg;
                    lock (syncMiconapl)
                    {
                        process.Start();
                    }
                }
                ret = true;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// Runs the tool and waits for it under syncMiconapl, so each caller waits for the one
        /// before to finish or time out. Standard output is read only if the tool exits within the
        /// wait. Carriage returns become line feeds and the ends are trimmed, so a reply of 1.02
        /// followed by CR LF comes back as 1.02. Kiri and BIOS run nothing and return false with
        /// _exitcode 0.
        /// </summary>
        public bool execMiconaplEx(string _arg, out int _exitcode, out string _standardoutput) // Execute MICONAPL.EXE with standard out information
        {
            Logger.Debug("PriteTor::execMiconaplEx()");
            bool ret = false;
            _exitcode = 0; _standardoutput = "";
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI)
            {
                Process process = new Process();
                process.StartInfo.FileName = miconaplExeFile;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.Arguments = _arg;
                process.StartInfo.RedirectStandardOutput = true;
                // The lock is held from Start through the wait and the read, so waited tool runs
                // never overlap.
                lock (syncMiconapl)
                {
                    process.Start();
                    // Stays -1 unless the tool exits within the wait, so a timeout is not taken for exit code 0.
                    _exitcode = -1;
                    // Polls HasExited every 100 ms for up to 50 rounds. Refresh discards the
                    // cached process information before the next check.
                    for (int loop = 0; loop < (TIMEOUT_MICONAPL / TIMEOUT_MICONAPL_CHECK_CYCLE); loop++)
                    {
                        if (process.HasExited == false)
                        {
                            process.Refresh();
                            Thread.Sleep(TIMEOUT_MICONAPL_CHECK_CYCLE);
                        }
                        else
                        {
                            _exitcode = process.ExitCode;
                            ret = true;
                            break;
                        }
                    }
                    // A tool still running after the wait is not read, as the read would block until it ends.
                    _standardoutput = ret ? process.StandardOutput.ReadToEnd() : "";
                    // Replacing CR before Trim turns a trailing CR LF into two line feeds, which
                    // Trim then removes. Inside the text each CR LF becomes two line feeds.
                    _standardoutput = _standardoutput.Replace("\r", "\n");
                    _standardoutput = _standardoutput.Trim();
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                // With MICONAPL_USEFLG off, nothing runs and _exitcode stays 0, so callers that
                // test exitcode == 0 treat the call as having succeeded.
                if (DebugWrapper.MICONAPL_USEFLG == true)
                {
                    Process process = new Process();
                    process.StartInfo.FileName = miconaplExeFile;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.Arguments = _arg;
                    process.StartInfo.RedirectStandardOutput = true;
                    lock (syncMiconapl)
                    {
                        process.Start();
                        // Stays -1 unless the tool exits within the wait, so a timeout is not taken for exit code 0.
                        _exitcode = -1;
                        for (int loop = 0; loop < (TIMEOUT_MICONAPL / TIMEOUT_MICONAPL_CHECK_CYCLE); loop++)
                        {
                            if (process.HasExited == false)
                            {
                                process.Refresh();
                                Thread.Sleep(TIMEOUT_MICONAPL_CHECK_CYCLE);
                            }
                            else
                            {
                                _exitcode = process.ExitCode;
                                ret = true;
                                break;
                            }
                        }
                        // A tool still running after the wait is not read, as the read would block until it ends.
                        _standardoutput = ret ? process.StandardOutput.ReadToEnd() : "";
                        _standardoutput = _standardoutput.Replace("\r", "\n");
                        _standardoutput = _standardoutput.Trim();
                    }
                }
                // Debug reports true whatever happened above, including a timeout. On Matsu and
                // Sugi, true means the tool exited within the wait.
                ret = true;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Runs diskpart directly with the rescan script and waits up to 60 s under syncDiskpart.
        /// True means diskpart exited within the wait; its exit code is not checked and its output
        /// is not captured. Kiri and BIOS return true without running anything.
        /// </summary>
        public bool rescanDisk()
        {
            Logger.Debug("PriteTor::rescanDisk()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                // using disposes the Process object when the block ends, after the finally below
                // has already closed it.
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = "diskpart.exe";
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    // The script path contains spaces, so it is wrapped in double quotes to reach
                    // diskpart as one argument.
                    process.StartInfo.Arguments = "/s \"" + diskpartScriptFile + "\""; // single quotation to double quotation
                    process.StartInfo.RedirectStandardOutput = false;

                    lock (syncDiskpart)
                    {
                        try
                        {
                            process.Start();
                            // Up to 600 polls of 100 ms each. A run that is still going after that
                            // leaves ret false.
                            for (int loop = 0; loop < (TIMEOUT_DISKPART / TIMEOUT_DISKPART_CHECK_CYCLE); loop++)
                            {
                                if (process.HasExited == false)
                                {
                                    process.Refresh();
                                    Thread.Sleep(TIMEOUT_DISKPART_CHECK_CYCLE);    // polling
                                }
                                else
                                {
                                    // Reached only after diskpart has exited; its exit code is not
                                    // read.
                                    ret = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.ExceptionError(e);
                        }
                        finally
                        {
                            // Process kill関数がなかった。
                            process.Close();
                        }
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI || platformType == BT_NAS_PLATFORM.BIOS)
            {
                ret = true;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// Runs the list-volume script through execDiskPart and returns its captured text.
        /// </summary>
        public bool getVolumeStatus(out string _standardoutput)
        {
            Logger.Debug("PriteTor::getVolumeStatus()");
            return execDiskPart(diskpartListVolumeScriptFile, diskpartListVolumeOutputFile, out _standardoutput);
        }

        /// <summary>
        /// Returns true for null and for a path with no double quote, CR or LF. execDiskPart places
        /// each path between double quotes on a cmd command line, where a quote would end the
        /// argument early and a line break would split the command.
        /// </summary>
        private static bool isSafeCommandPath(string _path)
        {
            return _path == null || _path.IndexOfAny(new char[] { '"', '\r', '\n' }) < 0;
        }

        /// <summary>
        /// Runs diskpart through the command interpreter named by ComSpec so its output can be
        /// redirected to a file. It waits up to 60 s under syncDiskpart, then reads that file as
        /// ASCII and trims it. Both paths are checked first, because they go inside quotes on the
        /// command line. Returns false if the wait runs out, the output file is missing, or an
        /// exception is thrown. Kiri returns true with empty output and runs nothing.
        /// </summary>
        public bool execDiskPart(string scriptPath, string tempFilePath, out string _standardoutput) // Execute DISKPART.EXE with standard out information
        {
            bool ret = false;
            _standardoutput = "";
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.BIOS || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                // A path with a quote or line break is refused before anything runs, and
                // _standardoutput stays empty.
                if (!isSafeCommandPath(scriptPath) || !isSafeCommandPath(tempFilePath))
                {
                    Logger.Error("invalid paramater!");
                    return false;
                }
                using (Process process = new Process())
                {
                    // ComSpec names the command interpreter. Running through it is what gives the
                    // > redirect and the && chaining in the arguments below their meaning.
                    process.StartInfo.FileName = Environment.GetEnvironmentVariable("ComSpec");
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    // chcp 437 switches the console code page before diskpart writes, and && runs
                    // diskpart only if that switch succeeded. Example for getListDisk: /c chcp 437
                    // && diskpart.exe /s "…listdisk.txt" > "…tempLD.txt". Once diskpart runs, the
                    // > redirect replaces the previous contents of the output file.
                    process.StartInfo.Arguments = "/c chcp 437 && diskpart.exe /s \"" + scriptPath + "\" > \"" + tempFilePath + "\"";
                    process.StartInfo.RedirectStandardOutput = false;                    

                    lock (syncDiskpart)
                    {
                        try
                        {
                            process.Start();
                            for (int loop = 0; loop < (TIMEOUT_DISKPART / TIMEOUT_DISKPART_CHECK_CYCLE); loop++)
                            {
                                if (process.HasExited == false)
                                {
                                    process.Refresh();
                                    Thread.Sleep(TIMEOUT_DISKPART_CHECK_CYCLE);    // polling
                                }
                                else
                                {
                                    ret = true;
                                    break;
                                }
                            }

                            // The file is read only after diskpart has exited within the wait. A
                            // missing file turns the result into false.
                            if(ret == true)
                            {
                                if (File.Exists(tempFilePath))
                                {
                                    // Read as ASCII, in line with code page 437 being set before
                                    // diskpart ran. Decoding as ASCII turns any byte above 127
                                    // into a question mark.
                                    using (StreamReader sr = new StreamReader(tempFilePath, Encoding.GetEncoding("ASCII")))
                                    {
                                        _standardoutput = sr.ReadToEnd();
                                    }
                                    // Trim removes the leading and trailing blank lines that
                                    // diskpart output carries; text in between is kept as it is.
                                    _standardoutput = _standardoutput.Trim();
                                }
                                else
                                {
                                    ret = false;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.ExceptionError(e);
                        }
                        finally
                        {
                            // Process kill関数がなかった。
                            process.Close();
                        }
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                ret = true;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        public bool getListDisk(out string _standardoutput)
        {
            Logger.Debug("PriteTor::getListDisk()");
            return execDiskPart(diskpartListDiskScriptFile, diskpartListDiskOutputFile, out _standardoutput);
        }

        /// <summary>
        /// Writes the per-disk script the first time a disk number is requested and reuses it
        /// afterwards. For disk 2, detaildisk2.txt gets SELECT DISK 2, DETAIL DISK and EXIT, and
        /// the output goes to tmpDD2.txt. The script is written outside syncDiskpart and on every
        /// platform, including Kiri, where execDiskPart then runs nothing.
        /// </summary>
        public bool getDetailDisk(uint _diskNo, out string _standardoutput)
        {
            Logger.Debug("PriteTor::getDetailDisk()");

            if(!File.Exists(String.Format(diskpartDetailDiskScriptFile, _diskNo)))
            {
                // Written only when the file is absent, so an existing file for the same disk is
                // used as it is, whatever it contains.
                StreamWriter sw = new StreamWriter (String.Format(diskpartDetailDiskScriptFile, _diskNo), false, Encoding.GetEncoding("ASCII"));
                sw.WriteLine(String.Format("SELECT DISK {0}", _diskNo));
                sw.WriteLine("DETAIL DISK");
                sw.WriteLine("EXIT");
                sw.Close();
            }
            return execDiskPart(String.Format(diskpartDetailDiskScriptFile, _diskNo), String.Format(diskpartDetailDiskOutputFile, _diskNo), out _standardoutput);
        }

        /// <summary>
        /// Asks the tool for its version and treats exit code 0 as a working link; the version text
        /// is discarded. Kiri and BIOS have nothing to set up and return false.
        /// </summary>
        public bool initializeSerialPort()
        {
            Logger.Debug("PriteTor::initialize()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-b -a mcon_get_version";
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                // A timeout leaves exitcode at -1, so it counts as a failure here.
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Sends boot_end and then, only if that exits with 0, lcd_drive_letter. The method returns
        /// true only when both exit with 0.
        /// </summary>
        public bool bootEnd()
        {
            Logger.Debug("PriteTor::bootEnd()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a boot_end";
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                // The second command is skipped after a failed or timed-out first one, and false
                // is returned.
                ret = (exitcode == 0);
                if (ret == true)
                {
                    arg = "-a lcd_drive_letter";
                    execMiconaplEx(arg, out exitcode, out standardoutput);
                    ret = (exitcode == 0);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Builds -a led_set_cpu_mcon followed by the LED keywords; for example, POWER and INFO
        /// give -a led_set_cpu_mcon power info. The tool's output is logged as a notice, and the
        /// method returns true when the tool exits with 0.
        /// </summary>
        public bool setLedMiconControl(BT_LED_ITEM _item)
        {
            Logger.Debug("PriteTor::setLedMiconControl()");
            bool ret = false;
            string log = "setLedMiconControl";
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a led_set_cpu_mcon";
                arg += BT_LED_ITEM2STRING(_item);
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                // The tool's output goes into the notice log whether or not the call succeeded.
                log = "Micon Control Set. (" + standardoutput + ")";
                Logger.Notice(log);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Matsu, Sugi and Debug pass the LED keywords to the tool. Kiri has only the power LED and
        /// the system alarm LED here: the POWER flag switches the first on or off, the ERROR flag
        /// the second, and other flags are ignored. On Kiri the result is true if either driver
        /// call succeeded, since a failure is logged without clearing ret.
        /// </summary>
        public bool setLedOnOff(BT_LED_ITEM _item)
        {
            Logger.Debug("PriteTor::setLedOnOff()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a led_set_on_off";
                arg += BT_LED_ITEM2STRING(_item);
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                int result;
                KiriWrapperLibrary.KIRI_SYS_POWER_LED pwrStts;
                // POWER alone decides the power LED; a clear flag switches it off rather than
                // leaving it as it was.
                if ((_item & BT_LED_ITEM.POWER) != 0)
                {
                    pwrStts = KiriWrapperLibrary.KIRI_SYS_POWER_LED.KIRI_PLED_ON;
                }else{
                    pwrStts = KiriWrapperLibrary.KIRI_SYS_POWER_LED.KIRI_PLED_OFF;
                }
                lock (syncDriver)
                {
                    result = kiriDriver.setPowerLED(pwrStts);
                    if (result == KiriWrapper.DRIVER_SUCCESS)
                    {
                        ret = true;
                    }else {
                        string message = "setPowerLED failed. (" + result.ToString() + ")";
                        Logger.Error(message);
                    }
                }

                uint alertStts;
                // ERROR decides the alarm LED in the same way, using the wrapper's on and off
                // constants.
                if ((_item & BT_LED_ITEM.ERROR) != 0)
                {
                    alertStts = KiriWrapper.KIRI_LED_SYSALM_ON;
                }else {
                    alertStts = KiriWrapper.KIRI_LED_SYSALM_OFF;
                }
                lock (syncDriver)
                {
                    result = kiriDriver.setSYSAlarmLED(alertStts);
                    if (result == KiriWrapper.DRIVER_SUCCESS)
                    {
                        ret = true;
                    }else {
                        string message = "setSYSAlarmLED failed. (" + result.ToString() + ")";
                        Logger.Error(message);
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Same split as setLedOnOff, with blinking in place of on. On Kiri, POWER makes the power
        /// LED blink and ERROR the alarm LED, and each LED whose flag is clear is switched off.
        /// </summary>
        public bool setLedBlinkOnOff(BT_LED_ITEM _item)
        {
            Logger.Debug("PriteTor::setLedBlinkOnOff()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a led_set_brink";
                arg += BT_LED_ITEM2STRING(_item);
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                int result;
                KiriWrapperLibrary.KIRI_SYS_POWER_LED pwrStts;
                if ((_item & BT_LED_ITEM.POWER) != 0)
                {
                    pwrStts = KiriWrapperLibrary.KIRI_SYS_POWER_LED.KIRI_PLED_BLINK;
                }
                else
                {
                    pwrStts = KiriWrapperLibrary.KIRI_SYS_POWER_LED.KIRI_PLED_OFF;
                }
                lock (syncDriver)
                {
                    result = kiriDriver.setPowerLED(pwrStts);
                    if (result == KiriWrapper.DRIVER_SUCCESS)
                    {
                        ret = true;
                    }
                    else {
                        string message = "setPowerLED failed. (" + result.ToString() + ")";
                        Logger.Error(message);
                    }
                }
                uint alertStts;
                if ((_item & BT_LED_ITEM.ERROR) != 0)
                {
                    alertStts = KiriWrapper.KIRI_LED_SYSALM_BLINK;
                }
                else
                {
                    alertStts = KiriWrapper.KIRI_LED_SYSALM_OFF;
                }
                lock (syncDriver)
                {
                    result = kiriDriver.setSYSAlarmLED(alertStts);
                    if (result == KiriWrapper.DRIVER_SUCCESS)
                    {
                        ret = true;
                    }
                    else {
                        string message = "setSYSAlarmLED failed. (" + result.ToString() + ")";
                        Logger.Error(message);
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Passes the value straight to the tool as led_set_bright; this method checks no range.
        /// </summary>
        public bool setLedLuminance(int _luminance)
        {
            Logger.Debug("PriteTor::setLedLuminance()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a led_set_bright " + _luminance.ToString();
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Bit i of each mask stands for slot i + 1. Matsu, Sugi and Debug build one tool command:
        /// power 0b101 and error 0b010 with 3 slots give -a sata_led_set_on_off sata1 sata2_error
        /// sata3, and two zero masks give off. Kiri ignores the power mask and sets each slot's
        /// error LED in turn. It records the new state in hddLedBuffer only when the driver
        /// accepted it, so the LED pattern can restore that state later.
        /// </summary>
        public bool setHddLedOnOff(BT_HDD_LED_ITEM _power, BT_HDD_LED_ITEM _error)
        {
            Logger.Debug("PriteTor::setHddLedOnOff()");
            bool ret = false;
            int maxHdd;
            // The slot count comes from getMaxHdd, so on BIOS it would come from the driver,
            // although BIOS does nothing further here.
            getMaxHdd(out maxHdd);
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a sata_led_set_on_off";
                int i;
                if (_power == 0 && _error == 0)
                {
                    // Both masks empty sends a single off keyword instead of listing every slot.
                    arg += " off";
                }
                else
                {
                    for (int loop = 1; loop <= maxHdd; loop++)
                    {
                        i = loop - 1;
                        // (1 << i), cast to the flag type, tests slot loop's bit; loop counts from
                        // 1 to maxHdd while i is zero-based.
                        if ((_power & (BT_HDD_LED_ITEM)(1 << i)) != 0)
                        {
                            arg +=  " " + "sata" + loop.ToString();
                        }
                        if ((_error & (BT_HDD_LED_ITEM)(1 << i)) != 0)
                        {
                            arg += " " + "sata" + loop.ToString() + "_error";
                        }
                    }
                }
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                int i;
                bool error;
                // ret holds the result for the last slot only. A failure on an earlier slot is
                // logged by setHddErrLed but does not reach the return value.
                for (int loop =1; loop<=maxHdd; loop++){
                    i = loop -1;
                    error = (_error & (BT_HDD_LED_ITEM)(1 << i)) == 0 ? false : true;
                    // The cast turns the slot number into BT_HDD_LOCATION, relying on HL_HDDn
                    // having the numeric value n.
                    ret = setHddErrLed((BT_HDD_LOCATION)loop, error);
                    if(ret == true){
                        // Buffer index loop - 1 is the same zero-based slot as bit i, so
                        // NormalStatus mirrors what the LEDs were last set to.
                        hddLedBuffer.setError(loop - 1, error);
                    }
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Only Kiri drives a per-slot error LED; Matsu, Sugi, Debug and BIOS return false without
        /// acting. A location with no Kiri slot is rejected before the driver is called.
        /// </summary>
        private bool setHddErrLed(BT_HDD_LOCATION _loc, bool _on)
        {
            Logger.Debug("PriteTor::setHddErrLed()");
            bool result = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                // An unmapped location turns into KIRI_HLOC_IGNORE, and the method returns false
                // at once. An index beyond twelve slots from updateAllLed ends up here.
                KiriWrapperLibrary.KIRI_HDD_LOCATION hddLoc = BT2KIRI_HDD_LOCATION(_loc);
                if (hddLoc == KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_IGNORE)
                {
                    string errstr = "invalid paramater! (" + _loc.ToString() + ")";
                    Logger.Error(errstr);
                    return false;
                }
                KiriWrapperLibrary.KIRI_HDD_ERR_LED error = KiriWrapperLibrary.KIRI_HDD_ERR_LED.KIRI_HLED_OFF;
                if (_on)
                {
                    error = KiriWrapperLibrary.KIRI_HDD_ERR_LED.KIRI_HLED_ON;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = kiriDriver.setHddErrLed(hddLoc, error);
                }
                if (ret == KiriWrapper.DRIVER_SUCCESS)
                {
                    result = true;
                }
                else
                {
                    string message = "setHddErrLed failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }
        /// <summary>
        /// Chooses the lcd_set_ command for the item and appends the content. DISKCAPACITY is
        /// accepted here but not by setLcdDisplayBuffer, and unlisted items log and return false.
        /// </summary>
        public bool setLcdBuffer(BT_LCD_ITEM _item, string _content)
        {
            Logger.Debug("PriteTor::setLcdBuffer()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a lcd_set_";
                switch (_item)
                {
                    case BT_LCD_ITEM.LINKSPEED:
                        arg += "linkspeed";
                        break;
                    case BT_LCD_ITEM.DISKCAPACITY:
                        arg += "disk_capacity";
                        break;
                    case BT_LCD_ITEM.DATE:
                        arg += "date";
                        break;
                    case BT_LCD_ITEM.HOSTNAME:
                        arg += "hostname";
                        break;
                    case BT_LCD_ITEM.IPADDRESS:
                        arg += "ipaddress";
                        break;
                    case BT_LCD_ITEM.RAIDMODE:
                        arg += "raidmode";
                        break;
                    case BT_LCD_ITEM.BUFFER0:
                        arg += "buffer0";
                        break;
                    case BT_LCD_ITEM.BUFFER1:
                        arg += "buffer1";
                        break;
                    case BT_LCD_ITEM.BUFFER2:
                        arg += "buffer2";
                        break;
                    case BT_LCD_ITEM.BUFFER3:
                        arg += "buffer3";
                        break;
                    case BT_LCD_ITEM.BUFFER4:
                        arg += "buffer4";
                        break;
                    case BT_LCD_ITEM.BUFFER5:
                        arg += "buffer5";
                        break;
                    case BT_LCD_ITEM.BUFFER6:
                        arg += "buffer6";
                        break;
                    case BT_LCD_ITEM.BUFFER7:
                        arg += "buffer7";
                        break;
                    default:
                        Logger.Error("Unsupport BT_LCD_ITEM!");
                        return ret;
                }
                // Buffer items get the content inside double quotes, so spaces stay in one
                // argument: BUFFER0 with Hello World gives -a lcd_set_buffer0 "Hello World". The
                // range test relies on no other item having a value between BUFFER0 and BUFFER7.
                if(BT_LCD_ITEM.BUFFER0 <= _item && _item <= BT_LCD_ITEM.BUFFER7)
                {
                    // Content that itself contains a double quote ends the quoted argument at that
                    // point.
                    arg = arg + " " + '"' + _content + '"';        // double quotation            
                }
                else
                {
                    arg = arg + " " + _content;
                }

                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Items are a flag set. Each set flag adds its keyword in this method's fixed order, so
        /// LINKSPEED with DATE gives -a lcd_set_dispitem linkspeed date. DISKCAPACITY has no
        /// keyword here and is dropped.
        /// </summary>
        public bool setLcdDisplayItem(BT_LCD_ITEM _item)
        {
            Logger.Debug("PriteTor::setLcdDisplayItem()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a lcd_set_dispitem";
                // No flags at all sends off, which empties the list of items the display shows.
                if (_item == 0)
                {
                    arg += " off";
                }
                else
                {
                    if ((_item & BT_LCD_ITEM.LINKSPEED) != 0)
                    {
                        arg += " linkspeed";
                    }
                    if ((_item & BT_LCD_ITEM.HOSTNAME) != 0)
                    {
                        arg += " hostname";
                    }
                    if ((_item & BT_LCD_ITEM.IPADDRESS) != 0)
                    {
                        arg += " ipaddress";
                    }
                    if ((_item & BT_LCD_ITEM.RAIDMODE) != 0)
                    {
                        arg += " raidmode";
                    }
                    if ((_item & BT_LCD_ITEM.DATE) != 0)
                    {
                        arg += " date";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER0) != 0)
                    {
                        arg += " buffer0";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER1) != 0)
                    {
                        arg += " buffer1";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER2) != 0)
                    {
                        arg += " buffer2";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER3) != 0)
                    {
                        arg += " buffer3";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER4) != 0)
                    {
                        arg += " buffer4";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER5) != 0)
                    {
                        arg += " buffer5";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER6) != 0)
                    {
                        arg += " buffer6";
                    }
                    if ((_item & BT_LCD_ITEM.BUFFER7) != 0)
                    {
                        arg += " buffer7";
                    }
                }
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Shows one item now, rather than setting the list of items shown. It expects a single
        /// value: anything not listed, including DISKCAPACITY or a combination of flags, is logged
        /// and returns false.
        /// </summary>
        public bool setLcdDisplayBuffer(BT_LCD_ITEM _item)
        {
            Logger.Debug("PriteTor::setLcdDisplayBuffer()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a lcd_disp_";
                switch (_item)
                {
                    case BT_LCD_ITEM.LINKSPEED:
                        arg += "linkspeed";
                        break;
                    case BT_LCD_ITEM.HOSTNAME:
                        arg += "hostname";
                        break;
                    case BT_LCD_ITEM.IPADDRESS:
                        arg += "ipaddress";
                        break;
                    case BT_LCD_ITEM.RAIDMODE:
                        arg += "raidmode";
                        break;
                    case BT_LCD_ITEM.DATE:
                        arg += "date";
                        break;
                    case BT_LCD_ITEM.BUFFER0:
                        arg += "buffer0";
                        break;
                    case BT_LCD_ITEM.BUFFER1:
                        arg += "buffer1";
                        break;
                    case BT_LCD_ITEM.BUFFER2:
                        arg += "buffer2";
                        break;
                    case BT_LCD_ITEM.BUFFER3:
                        arg += "buffer3";
                        break;
                    case BT_LCD_ITEM.BUFFER4:
                        arg += "buffer4";
                        break;
                    case BT_LCD_ITEM.BUFFER5:
                        arg += "buffer5";
                        break;
                    case BT_LCD_ITEM.BUFFER6:
                        arg += "buffer6";
                        break;
                    case BT_LCD_ITEM.BUFFER7:
                        arg += "buffer7";
                        break;
                    default:
                        Logger.Error("Unsupport BT_LCD_ITEM!");
                        return ret;
                }
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        public bool setLcdLuminance(int _luminance)
        {
            Logger.Debug("PriteTor::setLcdLuminance()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "-a lcd_set_bright " + _luminance.ToString();
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Zero means automatic change and BUTTON means change on a button press. Any other value
        /// builds no command, runs nothing and returns false.
        /// </summary>
        public bool setLcdChangeMode(BT_LCD_CHANGE_MODE _mode)
        {
            Logger.Debug("PriteTor::setLcdChangeMode()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                string arg = "";
                if (_mode == 0)
                {
                    // Zero is tested directly, so the auto mode needs no named member of the enum
                    // here.
                    arg = "-a lcd_changemode_auto";
                }
                else if (_mode == BT_LCD_CHANGE_MODE.BUTTON)
                {
                    arg = "-a lcd_changemode_button";
                }
                if(!String.IsNullOrEmpty(arg))
                {
                    int exitcode;
                    string standardoutput;
                    execMiconaplEx(arg, out exitcode, out standardoutput);
                    ret = (exitcode == 0);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Converts the slot to the platform's enum and rejects what it cannot express before
        /// calling the driver under syncDriver. The Matsu and Sugi converters return their ALL
        /// value for any slot outside 1 to 8, and that value is treated as invalid, so HL_HDD9 on
        /// Matsu fails without a driver call. Kiri rejects KIRI_HLOC_IGNORE. BIOS and Debug cast
        /// the value directly and reject only HL_IGNORE.
        /// </summary>
        public bool setHddPower(BT_HDD_LOCATION _loc, bool _on)
        {
            Logger.Debug("PriteTor::setHddPower()");
            bool result = false;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                MatsuWrapperLibrary.HDD_LOCATION hddLoc = BT2MATSU_HDD_LOCATION(_loc);
                // HL_ALL here is the converter's marker for a slot it cannot map, so all-slot
                // power changes cannot be requested through this method.
                if (hddLoc == MatsuWrapperLibrary.HDD_LOCATION.HL_ALL)
                {
                    string errstr = "invalid paramater! (" + _loc.ToString() + ")";
                    Logger.Error(errstr);
                    return false;
                }
                MatsuWrapperLibrary.HDD_POWER power = MatsuWrapperLibrary.HDD_POWER.HP_POWER_OFF;
                if (_on)
                {
                    power = MatsuWrapperLibrary.HDD_POWER.HP_POWER_ON;
                }
                int ret;
                lock (syncDriver)
                {                    
                    ret = matsuDriver.setHddPower(hddLoc, power);
                }
                if (ret == MatsuWrapper.OP_SUCCESS)
                {
                    result = true;
                }
                else
                {
                    string message = "setHDDPower failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                KiriWrapperLibrary.KIRI_HDD_LOCATION hddLoc = BT2KIRI_HDD_LOCATION(_loc);
                // Kiri's converter covers twelve slots, so HL_HDD9 to HL_HDD12 are accepted here
                // but rejected on Matsu and Sugi.
                if (hddLoc == KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_IGNORE)
                {
                    string errstr = "invalid paramater! (" + _loc.ToString() + ")";
                    Logger.Error(errstr);
                    return false;
                }
                KiriWrapperLibrary.KIRI_HDD_POWER power = KiriWrapperLibrary.KIRI_HDD_POWER.KIRI_HPOW_OFF;
                if (_on)
                {
                    power = KiriWrapperLibrary.KIRI_HDD_POWER.KIRI_HPOW_ON;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = kiriDriver.setHddPower(hddLoc, power);
                }
                if (ret == KiriWrapper.DRIVER_SUCCESS)
                {
                    result = true;
                }
                else
                {
                    string message = "setHDDPower failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                SugiWrapperLibrary.SUGI_HDD_LOCATION hddLoc = BT2SUGI_HDD_LOCATION(_loc);
                // Sugi uses HDD_ALL the same way Matsu uses HL_ALL.
                if (hddLoc == SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD_ALL)
                {
                    string errstr = "invalid paramater! (" + _loc.ToString() + ")";
                    Logger.Error(errstr);
                    return false;
                }
                SugiWrapperLibrary.SUGI_HDD_POWER power = SugiWrapperLibrary.SUGI_HDD_POWER.HDD_POWER_OFF;
                if (_on)
                {
                    power = SugiWrapperLibrary.SUGI_HDD_POWER.HDD_POWER_ON;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = sugiDriver.setHddPower(hddLoc, power);
                }
                if (ret == SugiWrapper.OP_SUCCESS)
                {
                    result = true;
                }
                else
                {
                    string message = "setHDDPower failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                BiosWrapperLibrary.BIOS_HDD_LOCATION hddLoc = (BiosWrapperLibrary.BIOS_HDD_LOCATION)_loc;   // same numbering: HL_IGNORE 0, HL_HDDn n
                // The cast keeps any numeric value, so only HL_IGNORE is refused here and other
                // values reach the driver as they are.
                if (hddLoc == BiosWrapperLibrary.BIOS_HDD_LOCATION.HL_IGNORE)
                {
                    string errstr = "invalid paramater! (" + _loc.ToString() + ")";
                    Logger.Error(errstr);
                    return false;
                }
                BiosWrapperLibrary.BIOS_HDD_POWER power = BiosWrapperLibrary.BIOS_HDD_POWER.HP_POWER_OFF;
                if (_on)
                {
                    power = BiosWrapperLibrary.BIOS_HDD_POWER.HP_POWER_ON;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = biosDriver.setHddPower(hddLoc, power);
                }
                if (ret == BiosWrapper.D_SUCCESS)
                {
                    result = true;
                }
                else
                {
                    string message = "setHDDPower failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                DebugWrapperLibrary.DEBUG_HDD_LOCATION hddLoc = (DebugWrapperLibrary.DEBUG_HDD_LOCATION)_loc;   // same numbering: HL_IGNORE 0, HL_HDDn n
                
                if (hddLoc == DebugWrapperLibrary.DEBUG_HDD_LOCATION.HL_IGNORE)
                {
                    string errstr = "invalid paramater! (" + _loc.ToString() + ")";
                    Logger.Error(errstr);
                    return false;
                }
                DebugWrapperLibrary.DEBUG_HDD_POWER power = DebugWrapperLibrary.DEBUG_HDD_POWER.HP_POWER_OFF;
                if (_on)
                {
                    power = DebugWrapperLibrary.DEBUG_HDD_POWER.HP_POWER_ON;
                }
                int ret;
                lock (syncDriver)
                {
                    ret = debugDriver.setHddPower(hddLoc, power);
                }
                if (ret == DebugWrapper.DRIVER_SUCCESS)
                {
                    result = true;
                }
                else
                {
                    string message = "setHDDPower failed. (" + ret.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return result;
        }
        /// <summary>
        /// Maps the sound to its bz_on keyword. STOP sends stop, so silencing the buzzer also goes
        /// through this method. Unlisted sounds are logged and return false.
        /// </summary>
        public bool buzzerOn(BT_BUZZER_SOUND _sound)
        {
            Logger.Debug("PriteTor::buzzerOn()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                // The keyword is appended directly after the trailing space already in this
                // string.
                string arg = "-a bz_on ";
                switch (_sound)
                {
                    case BT_BUZZER_SOUND.STOP:
                        arg += "stop";
                        break;
                    case BT_BUZZER_SOUND.BOOT:
                        arg += "boot";
                        break;
                    case BT_BUZZER_SOUND.BUTTON:
                        arg += "button";
                        break;
                    case BT_BUZZER_SOUND.ON:
                        arg += "on";
                        break;
                    case BT_BUZZER_SOUND.ON3OFF3:
                        arg += "on3off3";
                        break;
                    case BT_BUZZER_SOUND.ON5OFF3:
                        arg += "on5off3";
                        break;
                    case BT_BUZZER_SOUND.MUSIC:
                        arg += "music";
                        break;
                    case BT_BUZZER_SOUND.FINEPIX:
                        arg += "finepix";
                        break;
                    default:
                        Logger.Error("Unsupport BT_BUZZER_SOUND");
                        return ret;
                }
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Matsu, Sugi and Debug hand a fixed argument string to the tool and report its exit code.
        /// Kiri starts the timer-driven error LED pattern and returns true, also when the pattern
        /// is already running. BIOS returns false.
        /// </summary>
        public bool imHereStart()
        {
            Logger.Debug("PriteTor::imHereStart()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                // Passed to the tool as it is; success depends on the exit code alone.
                string arg = "-a bz_imhere 120 am4 d4 f4 am4 d4 f4 dm4 dm4 f4 a4 am4";
                int exitcode;
                string standardoutput;
                execMiconaplEx(arg, out exitcode, out standardoutput);
                ret = (exitcode == 0);
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                // Returns true regardless of whether changeImhereState started anything or found
                // the pattern already running.
                changeImhereState(true);
                ret = (true);
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Only Kiri has a pattern to stop here; the other platforms return false.
        /// getHddInformation also calls this when a drive is pulled.
        /// </summary>
        public bool imHereStop()
        {
            Logger.Debug("PriteTor::imHereStop()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                changeImhereState(false);
                ret = (true);
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// Writes each slot's error LED from the given array, slot 0 as HL_HDD1. It stops at the
        /// first failure and leaves later slots as they were. It is called under syncImHere from
        /// changeImhereState and from the timer callback.
        /// </summary>
        private void updateAllLed(int _max, HddLedInfo[] _array)
        {
            bool ret = false;
            for (int loop = 0; loop < _max; loop++)
            {
                // A false from setHddErrLed, for example on a non-Kiri platform or for an index
                // beyond twelve, ends the loop at once.
                ret = setHddErrLed(Index2BT_HDD_LOCATION(loop), _array[loop].error);
                if (ret == false)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Only Sugi and Debug report CMOS settings; Matsu, Kiri and BIOS log and return false. The
        /// single record maps acpower, wol and Gbe_lan_boot, and any driver value outside those
        /// listed becomes the matching UNKNOWN.
        /// </summary>
        public bool getCMOSInformation(out string _strCi)
        {
            Logger.Debug("PriteTor::getCMOSInformation()");
            _strCi = "";
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                Logger.Error("MATSU is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Error("KIRI is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                BT_CMOS_INFORMATION[] cInfo = new BT_CMOS_INFORMATION[1];

                SugiWrapperLibrary.SUGI_CMOS_INFORMATION wrapperNfo = new SugiWrapperLibrary.SUGI_CMOS_INFORMATION();
                int result;
                lock (syncDriver)
                {
                    result = sugiDriver.getCMOSInformation(ref wrapperNfo);
                }
                if (result == 1)
                {
                    // The default case makes an unknown driver value come out as CA_POWER_UNKNOWN
                    // instead of the struct's zero value.
                    switch (wrapperNfo.acpower)
                    {
                        case SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_LAST_STATE:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_LAST_STATE;
                            break;
                        case SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_OFF:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_OFF;
                            break;
                        case SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_ON:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_ON;
                            break;
                        case SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_UNKNOWN:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                            break;
                        default:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                            break;
                    }
                    switch (wrapperNfo.wol)
                    {
                        case SugiWrapperLibrary.SUGI_CMOS_WOL.CW_DISABLE:
                            cInfo[0].wol = BT_CMOS_WOL.CW_DISABLE;
                            break;
                        case SugiWrapperLibrary.SUGI_CMOS_WOL.CW_ENABLE:
                            cInfo[0].wol = BT_CMOS_WOL.CW_ENABLE;
                            break;
                        case SugiWrapperLibrary.SUGI_CMOS_WOL.CW_UNKNOWN:
                            cInfo[0].wol = BT_CMOS_WOL.CW_UNKNOWN;
                            break;
                        default:
                            cInfo[0].wol = BT_CMOS_WOL.CW_UNKNOWN;
                            break;
                    }
                    switch (wrapperNfo.Gbe_lan_boot)
                    {
                        case SugiWrapperLibrary.SUGI_CMOS_GBE_LAN_BOOT.CG_DISABLE:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_DISABLE;
                            break;
                        case SugiWrapperLibrary.SUGI_CMOS_GBE_LAN_BOOT.CG_ENABLE:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_ENABLE;
                            break;
                        case SugiWrapperLibrary.SUGI_CMOS_GBE_LAN_BOOT.CG_UNKNOWN:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_UNKNOWN;
                            break;
                        default:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_UNKNOWN;
                            break;
                    }
                    _strCi = PriteTorEncode.Encode_CMOSInformation(cInfo);
                    Logger.Debug(_strCi);
                    ret = true;
                }
                else
                {
                    string message = "getCMOSInformation failed. (" + result.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                Logger.Error("BIOS is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                BT_CMOS_INFORMATION[] cInfo = new BT_CMOS_INFORMATION[1];

                DebugWrapperLibrary.DEBUG_CMOS_INFORMATION wrapperNfo = new DebugWrapperLibrary.DEBUG_CMOS_INFORMATION();
                int result;
                lock (syncDriver)
                {
                    result = debugDriver.getCMOSInformation(ref wrapperNfo);
                }
                if (result == 1)
                {
                    switch (wrapperNfo.acpower)
                    {
                        case DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_LAST_STATE:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_LAST_STATE;
                            break;
                        case DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_OFF:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_OFF;
                            break;
                        case DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_ON:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_ON;
                            break;
                        case DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_UNKNOWN:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                            break;
                        default:
                            cInfo[0].acpower = BT_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                            break;
                    }
                    switch (wrapperNfo.wol)
                    {
                        case DebugWrapperLibrary.DEBUG_CMOS_WOL.CW_DISABLE:
                            cInfo[0].wol = BT_CMOS_WOL.CW_DISABLE;
                            break;
                        case DebugWrapperLibrary.DEBUG_CMOS_WOL.CW_ENABLE:
                            cInfo[0].wol = BT_CMOS_WOL.CW_ENABLE;
                            break;
                        case DebugWrapperLibrary.DEBUG_CMOS_WOL.CW_UNKNOWN:
                            cInfo[0].wol = BT_CMOS_WOL.CW_UNKNOWN;
                            break;
                        default:
                            cInfo[0].wol = BT_CMOS_WOL.CW_UNKNOWN;
                            break;
                    }
                    switch (wrapperNfo.Gbe_lan_boot)
                    {
                        case DebugWrapperLibrary.DEBUG_CMOS_GBE_LAN_BOOT.CG_DISABLE:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_DISABLE;
                            break;
                        case DebugWrapperLibrary.DEBUG_CMOS_GBE_LAN_BOOT.CG_ENABLE:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_ENABLE;
                            break;
                        case DebugWrapperLibrary.DEBUG_CMOS_GBE_LAN_BOOT.CG_UNKNOWN:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_UNKNOWN;
                            break;
                        default:
                            cInfo[0].Gbe_lan_boot = BT_CMOS_GBE_LAN_BOOT.CG_UNKNOWN;
                            break;
                    }
                    _strCi = PriteTorEncode.Encode_CMOSInformation(cInfo);
                    Logger.Debug(_strCi);
                    ret = true;
                }
                else
                {
                    string message = "getCMOSInformation failed. (" + result.ToString() + ")";
                    Logger.Error(message);
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }



        /// <summary>
        /// Sugi and Debug map the setting and send it to the driver; an unlisted value is sent as
        /// CA_POWER_UNKNOWN. Returns true only when the driver returns 1. Matsu, Kiri and BIOS log
        /// and return false.
        /// </summary>
        public bool setCMOSACPower(BT_CMOS_ACPOWER _power)
        {
            Logger.Debug("PriteTor::setCMOSPower()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                Logger.Error("MATSU is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Error("KIRI is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                SugiWrapperLibrary.SUGI_CMOS_ACPOWER power = SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                switch (_power)
                {
                    case BT_CMOS_ACPOWER.CA_LAST_STATE:
                        power = SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_LAST_STATE;
                        break;
                    case BT_CMOS_ACPOWER.CA_POWER_OFF:
                        power = SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_OFF;
                        break;
                    case BT_CMOS_ACPOWER.CA_POWER_ON:
                        power = SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_ON;
                        break;
                    case BT_CMOS_ACPOWER.CA_POWER_UNKNOWN:
                        power = SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                        break;
                    default:
                        power = SugiWrapperLibrary.SUGI_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                        break;
                }
                int ret2 = -1;
                // The driver's result decides the return value, and only a success is logged with
                // the value sent.
                ret2 = sugiDriver.setCMOSACPower(power);
                if (ret2 == 1)
                {
                    ret = true;
                    Logger.Debug("power = " + power.ToString());
                }
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                Logger.Error("BIOS is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                DebugWrapperLibrary.DEBUG_CMOS_ACPOWER power = DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                switch (_power)
                {
                    case BT_CMOS_ACPOWER.CA_LAST_STATE:
                        power = DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_LAST_STATE;
                        break;
                    case BT_CMOS_ACPOWER.CA_POWER_OFF:
                        power = DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_OFF;
                        break;
                    case BT_CMOS_ACPOWER.CA_POWER_ON:
                        power = DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_ON;
                        break;
                    case BT_CMOS_ACPOWER.CA_POWER_UNKNOWN:
                        power = DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                        break;
                    default:
                        power = DebugWrapperLibrary.DEBUG_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                        break;
                }
                int ret2 = 0;
                ret2 = debugDriver.setCMOSACPower(power);
                if (ret2 == 1)
                {
                    ret = true;
                    Logger.Debug("power = " + power.ToString());
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Any location outside HL_HDD1 to HL_HDD12 gives KIRI_HLOC_IGNORE, which setHddErrLed and
        /// setHddPower reject.
        /// </summary>
        private KiriWrapperLibrary.KIRI_HDD_LOCATION BT2KIRI_HDD_LOCATION(BT_HDD_LOCATION _loc)
        {
            KiriWrapperLibrary.KIRI_HDD_LOCATION hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_IGNORE;
            switch (_loc)
            {
                case BT_HDD_LOCATION.HL_HDD1:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD1;
                    break;
                case BT_HDD_LOCATION.HL_HDD2:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD2;
                    break;
                case BT_HDD_LOCATION.HL_HDD3:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD3;
                    break;
                case BT_HDD_LOCATION.HL_HDD4:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD4;
                    break;
                case BT_HDD_LOCATION.HL_HDD5:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD5;
                    break;
                case BT_HDD_LOCATION.HL_HDD6:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD6;
                    break;
                case BT_HDD_LOCATION.HL_HDD7:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD7;
                    break;
                case BT_HDD_LOCATION.HL_HDD8:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD8;
                    break;
                case BT_HDD_LOCATION.HL_HDD9:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD9;
                    break;
                case BT_HDD_LOCATION.HL_HDD10:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD10;
                    break;
                case BT_HDD_LOCATION.HL_HDD11:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD11;
                    break;
                case BT_HDD_LOCATION.HL_HDD12:
                    hddLoc = KiriWrapperLibrary.KIRI_HDD_LOCATION.KIRI_HLOC_HDD12;
                    break;
            }
            return hddLoc;
        }
        /// <summary>
        /// Only HL_HDD1 to HL_HDD8 map. Anything else gives HL_ALL, which setHddPower treats as an
        /// invalid request rather than as all slots.
        /// </summary>
        private MatsuWrapperLibrary.HDD_LOCATION BT2MATSU_HDD_LOCATION(BT_HDD_LOCATION _loc)
        {
            MatsuWrapperLibrary.HDD_LOCATION hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_ALL;
            switch (_loc)
            {
                case BT_HDD_LOCATION.HL_HDD1:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD1;
                    break;
                case BT_HDD_LOCATION.HL_HDD2:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD2;
                    break;
                case BT_HDD_LOCATION.HL_HDD3:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD3;
                    break;
                case BT_HDD_LOCATION.HL_HDD4:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD4;
                    break;
                case BT_HDD_LOCATION.HL_HDD5:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD5;
                    break;
                case BT_HDD_LOCATION.HL_HDD6:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD6;
                    break;
                case BT_HDD_LOCATION.HL_HDD7:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD7;
                    break;
                case BT_HDD_LOCATION.HL_HDD8:
                    hddLoc = MatsuWrapperLibrary.HDD_LOCATION.HL_HDD8;
                    break;
            }
            return hddLoc;
        }
        /// <summary>
        /// Same scheme for Sugi: HL_HDD1 to HL_HDD8 map, and anything else gives HDD_ALL, which
        /// setHddPower rejects.
        /// </summary>
        private SugiWrapperLibrary.SUGI_HDD_LOCATION BT2SUGI_HDD_LOCATION(BT_HDD_LOCATION _loc)
        {
            SugiWrapperLibrary.SUGI_HDD_LOCATION hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD_ALL;
            switch (_loc)
            {
                case BT_HDD_LOCATION.HL_HDD1:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD1;
                    break;
                case BT_HDD_LOCATION.HL_HDD2:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD2;
                    break;
                case BT_HDD_LOCATION.HL_HDD3:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD3;
                    break;
                case BT_HDD_LOCATION.HL_HDD4:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD4;
                    break;
                case BT_HDD_LOCATION.HL_HDD5:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD5;
                    break;
                case BT_HDD_LOCATION.HL_HDD6:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD6;
                    break;
                case BT_HDD_LOCATION.HL_HDD7:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD7;
                    break;
                case BT_HDD_LOCATION.HL_HDD8:
                    hddLoc = SugiWrapperLibrary.SUGI_HDD_LOCATION.HDD8;
                    break;
            }
            return hddLoc;
        }

        /// <summary>
        /// Zero-based slot index for the MegaCli wrapper: HL_HDD1 gives 0 and HL_HDD12 gives 11. A
        /// location outside that range also gives 0.
        /// </summary>
        private int BT_HDD_LOCATION2Index(BT_HDD_LOCATION _loc)
        {
            int hddLoc = 0;
            switch (_loc)
            {
                case BT_HDD_LOCATION.HL_HDD1:
                    hddLoc = 0;
                    break;
                case BT_HDD_LOCATION.HL_HDD2:
                    hddLoc = 1;
                    break;
                case BT_HDD_LOCATION.HL_HDD3:
                    hddLoc = 2;
                    break;
                case BT_HDD_LOCATION.HL_HDD4:
                    hddLoc = 3;
                    break;
                case BT_HDD_LOCATION.HL_HDD5:
                    hddLoc = 4;
                    break;
                case BT_HDD_LOCATION.HL_HDD6:
                    hddLoc = 5;
                    break;
                case BT_HDD_LOCATION.HL_HDD7:
                    hddLoc = 6;
                    break;
                case BT_HDD_LOCATION.HL_HDD8:
                    hddLoc = 7;
                    break;
                case BT_HDD_LOCATION.HL_HDD9:
                    hddLoc = 8;
                    break;
                case BT_HDD_LOCATION.HL_HDD10:
                    hddLoc = 9;
                    break;
                case BT_HDD_LOCATION.HL_HDD11:
                    hddLoc = 10;
                    break;
                case BT_HDD_LOCATION.HL_HDD12:
                    hddLoc = 11;
                    break;
            }
            return hddLoc;
        }

        /// <summary>
        /// Inverse of the index mapping, used by updateAllLed: 0 gives HL_HDD1 and 11 gives
        /// HL_HDD12. Any other index gives HL_IGNORE, which setHddErrLed then rejects.
        /// </summary>
        private BT_HDD_LOCATION Index2BT_HDD_LOCATION(int _index)
        {
            BT_HDD_LOCATION hddLoc = BT_HDD_LOCATION.HL_IGNORE;
            switch (_index)
            {
                case 0:
                    hddLoc = BT_HDD_LOCATION.HL_HDD1;
                    break;
                case 1:
                    hddLoc = BT_HDD_LOCATION.HL_HDD2;
                    break;
                case 2:
                    hddLoc = BT_HDD_LOCATION.HL_HDD3;
                    break;
                case 3:
                    hddLoc = BT_HDD_LOCATION.HL_HDD4;
                    break;
                case 4:
                    hddLoc = BT_HDD_LOCATION.HL_HDD5;
                    break;
                case 5:
                    hddLoc = BT_HDD_LOCATION.HL_HDD6;
                    break;
                case 6:
                    hddLoc = BT_HDD_LOCATION.HL_HDD7;
                    break;
                case 7:
                    hddLoc = BT_HDD_LOCATION.HL_HDD8;
                    break;
                case 8:
                    hddLoc = BT_HDD_LOCATION.HL_HDD9;
                    break;
                case 9:
                    hddLoc = BT_HDD_LOCATION.HL_HDD10;
                    break;
                case 10:
                    hddLoc = BT_HDD_LOCATION.HL_HDD11;
                    break;
                case 11:
                    hddLoc = BT_HDD_LOCATION.HL_HDD12;
                    break;
            }
            return hddLoc;
        }
        /// <summary>
        /// Turns an LED flag set into the tool's keywords, each with a leading space so it can be
        /// appended straight to a command. Zero gives off. HDDPOWER and HDDERROR apply to every
        /// slot up to getMaxHdd, so POWER with HDDERROR on 2 slots gives power sata1_error
        /// sata2_error. The ERROR flag is sent as diag.
        /// </summary>
        private string BT_LED_ITEM2STRING(BT_LED_ITEM _item)
        {
            string keyword = "";
            // Zero has no flag to test, so it gets its own keyword, off.
            if (_item == 0)
            {
                keyword += " off";
            }
            else
            {
                int maxHdd;
                if ((_item & BT_LED_ITEM.POWER) != 0)
                {
                    keyword += " power";
                }
                if ((_item & BT_LED_ITEM.POWER2) != 0)
                {
                    keyword += " power2";
                }
                if ((_item & BT_LED_ITEM.INFO) != 0)
                {
                    keyword += " info";
                }
                if ((_item & BT_LED_ITEM.ERROR) != 0)
                {
                    keyword += " diag";
                }
                if ((_item & BT_LED_ITEM.LINK) != 0)
                {
                    keyword += " link";
                }
                if ((_item & BT_LED_ITEM.FUNC) != 0)
                {
                    keyword += " func";
                }
                if ((_item & BT_LED_ITEM.LCDRED) != 0)
                {
                    keyword += " lcd_r";
                }
                if ((_item & BT_LED_ITEM.LCDGREEN) != 0)
                {
                    keyword += " lcd_g";
                }
                if ((_item & BT_LED_ITEM.LCDBLUE) != 0)
                {
                    keyword += " lcd_b";
                }
                // getMaxHdd is called only when at least one flag is set; on BIOS it queries the
                // driver at this point.
                getMaxHdd(out maxHdd);
                for (int loop = 1; loop <= maxHdd; loop++)
                {
                    if ((_item & BT_LED_ITEM.HDDPOWER) != 0)
                    {
                        keyword +=  " sata" + loop.ToString();
                    }
                    if ((_item & BT_LED_ITEM.HDDERROR) != 0)
                    {
                        keyword +=  " sata" + loop.ToString() + "_error";
                    }
                }
            }
            return keyword;
        }
        /// <summary>
        /// Shifts the presence history, then looks for a slot that was present and is now absent.
        /// Example: slot 3 present on the last call and absent on this one returns true. Because
        /// both arrays start as HS_IGNORE, the first call after startup can never return true. A
        /// drive that comes back is not reported.
        /// </summary>
        private bool checkHddAbsence(int _max, BT_HDD_INFORMATION[] _hi, ref BT_HDD_STATUS[] _old, ref BT_HDD_STATUS[] _now)
        {
            bool ret = false;

            for (int loop = 0; loop < _max; loop++)
            {
                // Shift first, then compare, so _old holds the previous poll and _now this one
                // when the second loop runs.
                _old[loop] = _now[loop];
                _now[loop] = _hi[loop].presence;
            }
            for (int loop = 0; loop < _max; loop++)
            {
                // Stops at the first removal found, since one is enough to end the pattern.
                if (_old[loop] == BT_HDD_STATUS.HS_PRESENCE && _now[loop] == BT_HDD_STATUS.HS_ABSENCE)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Starts or stops the Kiri LED pattern; a request for the current state returns before
        /// taking the lock. Starting resets the pattern, shows its first frame, zeroes the tick
        /// count, and creates a timer whose first tick and period are both the interval times 1000
        /// ms. Stopping disposes the timer and writes the normal LED states back.
        /// </summary>
        private void changeImhereState(bool _start)
        {
            // Quick exit without the lock when nothing would change; repeated start or stop
            // requests do nothing.
            if (nowImHere == _start)
            {
                return;
            }
            // nowImHere is set inside the lock, so the callback sees the new state before its next
            // tick does anything.
            lock (syncImHere)
            {
                nowImHere = _start;
                if (nowImHere == true)
                {
                    // The first frame is written at once, so the pattern is visible before the
                    // first timer tick.
                    hddLedBuffer.reset_imhere_pattern();
                    updateAllLed(maxHddCount, hddLedBuffer.ImhereStatus);
                    imHereCount = 0;
                    TimerCallback timer = new TimerCallback(imhereControlThread);
                    // The timer receives this instance as its state object. Both timer arguments
                    // use the same product, so with an interval of 2 the first tick comes after
                    // 2000 ms and then every 2000 ms.
                    timerImHere = new System.Threading.Timer(timer, this, ini_imhere_interval * ini_imhere_interval_base, ini_imhere_interval * ini_imhere_interval_base);
                }
                else
                {
                    // The timer may already be gone if the callback ended the pattern on its own,
                    // hence the null check.
                    if (timerImHere != null)
                    {
                        timerImHere.Dispose();
                        timerImHere = null;
                    }
                    // Writes the states recorded by setHddLedOnOff back to the LEDs, undoing the
                    // pattern.
                    updateAllLed(maxHddCount, hddLedBuffer.NormalStatus);
                }
            }
        }
        /// <summary>
        /// Timer callback on a thread-pool thread. Below the limit, each tick moves the pattern one
        /// step and writes it to the LEDs. Once 6 times ini_imhere_loop_count ticks have run, 60
        /// with the default, it writes the normal states back and stops its own timer. With an
        /// interval of 1 the pattern lasts about a minute.
        /// </summary>
        public void imhereControlThread(Object _obj)
        {
            PriteTor bt = (PriteTor)_obj;
            // Checked before the lock, so ticks that arrive after a stop return quickly.
            if (nowImHere == false)
            {
                return;
            }
            lock (syncImHere)
            {
                // Example: with the loop count of 10 the limit is 60, so ticks 0 to 59 scroll and
                // the next one ends the pattern.
                if (imHereCount < 6 * ini_imhere_loop_count)
                {
                    hddLedBuffer.scroll_imhere_pattern();
                    updateAllLed(maxHddCount, hddLedBuffer.ImhereStatus);
                    imHereCount++;
                }
                else
                {
                    // The end of the pattern restores the LEDs and clears the state itself, so a
                    // later start goes through changeImhereState as from rest.
                    updateAllLed(maxHddCount, hddLedBuffer.NormalStatus);
                    nowImHere = false;
                    if (timerImHere != null)
                    {
                        timerImHere.Dispose();
                        timerImHere = null;
                    }
                }
            }
        }

        /// <summary>
        /// Watcher handler, static like the watcher. It reads whether the file exists now instead
        /// of relying on the event, so both Created and Deleted lead to the right level: 8 while
        /// the file exists, 5 once it is gone. Exceptions are caught and logged here.
        /// </summary>
        public static void DebugLogFileCheck(Object _obj, System.IO.FileSystemEventArgs e)
        {
            try
            {
                if (File.Exists(EnablePriteTorDebugLogPath + EnablePriteTorDebugLogFilename))
                {
                    Logger.Instance.SetLogLevel(8);
                }
                else
                {
                    Logger.Instance.SetLogLevel(5);
                }
            }
            catch (Exception e2)
            {
                Logger.ExceptionError(e2);
            }
        }

        /// <summary>
        /// Switches between the startup platform and DEBUG at run time. From Sugi or BIOS, turning
        /// debug on remembers the platform, switches to DEBUG and initializes the Debug wrapper; on
        /// Sugi the fans are first set to full through the real driver. From DEBUG, turning it off
        /// restores the remembered platform and creates its wrapper if missing. Other combinations
        /// change nothing and still return true; Matsu and Kiri cannot switch. Board id, model and
        /// drive count are not read again.
        /// </summary>
        public bool setDebugMode(bool onoff)
        {
            Logger.Debug("PriteTor::setDebugMode()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
                Logger.Error("MATSU is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Error("KIRI is Unsupport platform!");
                return ret;
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
                Logger.Notice("set Debug : " + onoff.ToString());
                if (onoff)
                {
                    // Remembered before the switch, so that the later off request knows where to
                    // return.
                    OrizinPlatformType = BT_NAS_PLATFORM.SUGI;
                    lock (syncDriver)
                    {
                        // Called while platformType is still Sugi, because afterwards the fan
                        // calls go to the Debug wrapper. Its result is not checked.
                        sugiDriver.setFanSpeed(SugiWrapperLibrary.SUGI_FAN_SPEED.FS_FULL);
                    }
                    // From this point every platform branch in the class takes its DEBUG path.
                    platformType = BT_NAS_PLATFORM.DEBUG;
                    if (debugDriver == null)
                    {
                        debugDriver = new DebugWrapper();
                    }
                    // initialize is called on every switch, including when the wrapper already
                    // existed from an earlier switch.
                    debugDriver.initialize();
                    Logger.Notice("Debug On!");
                }
                ret = true;
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                Logger.Notice("set Debug : " + onoff.ToString());
                if (onoff)
                {
                    OrizinPlatformType = BT_NAS_PLATFORM.BIOS;
                    // BIOS switches without touching the fans, unlike Sugi.
                    platformType = BT_NAS_PLATFORM.DEBUG;
                    if (debugDriver == null)
                    {
                        debugDriver = new DebugWrapper();
                    }
                    debugDriver.initialize();
                    Logger.Notice("Debug On!");
                }
                ret = true;
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                Logger.Notice("set Debug : " + onoff.ToString());
                // An on request while already in DEBUG changes nothing.
                if (!onoff)
                {
                    // If the process started on DEBUG, OrizinPlatformType is still UNKNOWN, so
                    // turning debug off leaves platformType UNKNOWN and the platform methods then
                    // take their unsupported branch.
                    platformType = OrizinPlatformType;
                    if (platformType == BT_NAS_PLATFORM.SUGI)
                    {
                        if (sugiDriver == null)
                        {
                            sugiDriver = new SugiWrapper();
                        }
                        Logger.Notice("OrizinPlatformType = SUGI");
                    }
                    if (platformType == BT_NAS_PLATFORM.BIOS)
                    {
                        if (biosDriver == null)
                        {
                            biosDriver = new BiosWrapper();
                        }
                        Logger.Notice("OrizinPlatformType = BIOS");
                    }
                    Logger.Notice("Debug Off!");
                }
                ret = true;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// Only BIOS and Debug report a size, BIOS through an out argument and Debug through ref.
        /// On the other platforms size stays 0 and false is returned.
        /// </summary>
        public bool getRaidVolumeSize(out int size)
        {
            Logger.Debug("PriteTor::getRaidVolumeSize()");
            Logger.Notice("PriteTor::getRaidVolumeSize()");
            bool ret = false;
            size = 0;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Error("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                // The driver's result is passed straight back as the method's result.
                ret = biosDriver.getRaidVolumeSize(out size);
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                ret = debugDriver.getRaidVolumeSize(ref size);
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// Debug maps its own mode enum and returns from inside its branch; BIOS falls through to
        /// the shared mapping at the end. Rinfo is a ref argument and is changed only after a
        /// successful read: it is set to RAID_UNKNOWN and then to the matching mode, so a mode
        /// outside the six listed comes back as RAID_UNKNOWN.
        /// </summary>
        public bool getRaidMode(ref BT_RAID_MODE Rinfo)
        {
            Logger.Debug("PriteTor::getRaidMode()");
            Logger.Notice("PriteTor::getRaidMode()");
            BiosWrapperLibrary.BIOS_RAID_MODE mode = BiosWrapperLibrary.BIOS_RAID_MODE.RAID_UNKNOWN;
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Error("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                // Only the BIOS mode is read here; it is mapped after the if chain.
                ret = biosDriver.getRaidMode(ref mode);
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
                DebugWrapperLibrary.DEBUG_RAID_MODE debug_raid_mode = DebugWrapperLibrary.DEBUG_RAID_MODE.RAID_UNKNOWN;
                ret = debugDriver.getRaidMode(ref debug_raid_mode);
                // A failed Debug read leaves Rinfo exactly as the caller passed it.
                if (ret)
                {
                    Rinfo = BT_RAID_MODE.RAID_UNKNOWN;
                    switch (debug_raid_mode)
                    {
                        case DebugWrapperLibrary.DEBUG_RAID_MODE.RAID_0:
                            Rinfo = BT_RAID_MODE.RAID_0;
                            break;
                        case DebugWrapperLibrary.DEBUG_RAID_MODE.RAID_1:
                            Rinfo = BT_RAID_MODE.RAID_1;
                            break;
                        case DebugWrapperLibrary.DEBUG_RAID_MODE.RAID_3:
                            Rinfo = BT_RAID_MODE.RAID_3;
                            break;
                        case DebugWrapperLibrary.DEBUG_RAID_MODE.RAID_5:
                            Rinfo = BT_RAID_MODE.RAID_5;
                            break;
                        case DebugWrapperLibrary.DEBUG_RAID_MODE.RAID_6:
                            Rinfo = BT_RAID_MODE.RAID_6;
                            break;
                        case DebugWrapperLibrary.DEBUG_RAID_MODE.RAID_10:
                            Rinfo = BT_RAID_MODE.RAID_10;
                            break;
                    }
                }
                // Returning here keeps the BIOS mapping below from running on Debug's unused mode
                // variable.
                return ret;
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            if (ret)
            {
                // Reset first, so a mode value outside the six listed leaves RAID_UNKNOWN.
                Rinfo = BT_RAID_MODE.RAID_UNKNOWN;
                switch(mode)
                {
                    case BiosWrapperLibrary.BIOS_RAID_MODE.RAID_0:
                        Rinfo = BT_RAID_MODE.RAID_0;
                        break;
                    case BiosWrapperLibrary.BIOS_RAID_MODE.RAID_1:
                        Rinfo = BT_RAID_MODE.RAID_1;
                        break;
                    case BiosWrapperLibrary.BIOS_RAID_MODE.RAID_3:
                        Rinfo = BT_RAID_MODE.RAID_3;
                        break;
                    case BiosWrapperLibrary.BIOS_RAID_MODE.RAID_5:
                        Rinfo = BT_RAID_MODE.RAID_5;
                        break;
                    case BiosWrapperLibrary.BIOS_RAID_MODE.RAID_6:
                        Rinfo = BT_RAID_MODE.RAID_6;
                        break;
                    case BiosWrapperLibrary.BIOS_RAID_MODE.RAID_10:
                        Rinfo = BT_RAID_MODE.RAID_10;
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Only BIOS creates a RAID, passing the three codes straight to its driver; other
        /// platforms return false.
        /// </summary>
        public bool createRaid(uint raidType, uint sizeType, uint sectorsizeType)
        {
            Logger.Debug("PriteTor::createRaid()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                // The three codes are passed through without checks.
                ret = biosDriver.createRAID(raidType, sizeType, sectorsizeType);
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// BIOS only. The other platforms log at debug level and return false.
        /// </summary>
        public bool formatRaidVolume()
        {
            Logger.Debug("PriteTor::formatRaidVolume()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                ret = biosDriver.formatRaidVolume();
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Same pattern as formatRaidVolume, for the BIOS clean operation.
        /// </summary>
        public bool cleanRaidVolume()
        {
            Logger.Debug("PriteTor::cleanRaidVolume()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                ret = biosDriver.cleanRaidVolume();
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }
        /// <summary>
        /// Runs the RAID builder tool with /RAIDCreate 6 under syncMiconapl. Success is read from
        /// its output, which must be exactly 0 after carriage returns become line feeds and the
        /// ends are trimmed; the exit code plays no part. The 50 polls of 100 ms do not cap the
        /// call, because ReadToEnd then waits until the tool closes its output.
        /// </summary>
        public bool createRaidUseRaidBuilder()
        {
            Logger.Debug("PriteTor::createRaidUseRaidBuilder()");
            bool ret = false;
            string result = "";
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                Process process = new Process();
                process.StartInfo.FileName = raidBuilderForHWRPath;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                // The argument is fixed; callers cannot choose anything else through this method.
                process.StartInfo.Arguments = "/RAIDCreate 6";
                process.StartInfo.RedirectStandardOutput = true;
                // Shares the miconapl lock, so a build waits for any running miconapl call, and
                // the reverse.
                lock (syncMiconapl)
                {
                    process.Start();
                    for (int loop = 0; loop < (TIMEOUT_MICONAPL / TIMEOUT_MICONAPL_CHECK_CYCLE); loop++)
                    {
                        if (process.HasExited == false)
                        {
                            process.Refresh();
                            Thread.Sleep(TIMEOUT_MICONAPL_CHECK_CYCLE);
                        }
                        else
                        {
                            int exitcode = process.ExitCode;
                            break;
                        }
                    }
                    // Read even if the polling loop ran out, which blocks until the tool closes
                    // its output.
                    result = process.StandardOutput.ReadToEnd();
                    result = result.Replace("\r", "\n");
                    result = result.Trim();
                    // Compared as text, so any other output, such as an error code or extra lines,
                    // counts as failure and is logged.
                    if ("0" == result)
                    {
                        Logger.Debug("success: createRaidUseRaidBuilder.");
                        ret = true;
                    }
                    else
                    {
                        Logger.Error("error: createRaidUseRaidBuilder ErrorCD:" + result);
                    }
                }
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        /// <summary>
        /// Returns SMART data for one drive or all drives, encoded as a string; an empty string and
        /// false when the read fails.
        /// </summary>
        public bool getSmartInfomation(int hddNo, out string _strSmti)
        {
            Logger.Debug("PriteTor::getSmartInfomation()");
            _strSmti = string.Empty;
            BT_SMART_DRIVE_DATA[] smti;
            if (!getSmartInfomation_NoEncode(hddNo, out smti))
            {
                return false;
            }
            _strSmti = PriteTorEncode.Encode_SmartInfomation(smti);
            Logger.Debug(_strSmti);
            return true;
        }
        /// <summary>
        /// BIOS only. A hddNo of 0 or more asks for that one drive and expects one record; a
        /// negative hddNo asks for all drives and expects HDD_ARRAY_COUNT records. The driver
        /// reports success as 1, and each record's item list is copied field by field into a new
        /// array of the same length. _smtInfo receives the new array even on failure, so callers
        /// must check the return value.
        /// </summary>
        private bool getSmartInfomation_NoEncode(int hddNo, out BT_SMART_DRIVE_DATA[] _smtInfo)
        {
            Logger.Debug("PriteTor::getSmartInfomation_NoEncode()");
            bool result = false;
            _smtInfo = new BT_SMART_DRIVE_DATA[0];
            if (platformType == BT_NAS_PLATFORM.MATSU)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.SUGI)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.DEBUG)
            {
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                int arrayCount = BiosWrapper.HDD_ARRAY_COUNT;
                if (0 <= hddNo)
                {
                    // Example: hddNo 2 gives arrayCount 1, while hddNo -1 keeps HDD_ARRAY_COUNT.
                    arrayCount = 1;
                }
                BT_SMART_DRIVE_DATA[] smtInfo = new BT_SMART_DRIVE_DATA[arrayCount];
                BiosWrapperLibrary.BIOS_SMART_DRIVE_DATA[] wrapperSmtInfo = new BiosWrapperLibrary.BIOS_SMART_DRIVE_DATA[0];
                lock (syncMegaCli)
                {
                    try
                    {
                        // Only a return of 1 counts as success. Another value or an exception
                        // leaves result false, and an exception is logged.
                        if (1 == biosDriver.GetSmartInfomation(hddNo, ref wrapperSmtInfo))
                        {
                            result = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionError(e);
                    }
                }
                if (result == true)
                {
                    for (int loop = 0; loop < arrayCount; loop++)
                    {
                        smtInfo[loop].hddNo = wrapperSmtInfo[loop].hddNo;
                        smtInfo[loop].isGood = wrapperSmtInfo[loop].isGood;
                        smtInfo[loop].eventLogMessage = wrapperSmtInfo[loop].eventLogMessage;
                        smtInfo[loop].testResult = wrapperSmtInfo[loop].testResult;
                        // Each record gets an item array as long as the wrapper's list, so drives
                        // with different item counts keep their own lengths.
                        smtInfo[loop].itemList = new BT_SMART_ITEM[wrapperSmtInfo[loop].itemList.Count()];
                        for (int subLoop = 0; subLoop < wrapperSmtInfo[loop].itemList.Count(); subLoop++)
                        {
                            smtInfo[loop].itemList[subLoop].id = wrapperSmtInfo[loop].itemList[subLoop].id;
                            smtInfo[loop].itemList[subLoop].name = wrapperSmtInfo[loop].itemList[subLoop].name;
                            smtInfo[loop].itemList[subLoop].flag = wrapperSmtInfo[loop].itemList[subLoop].flag;
                            smtInfo[loop].itemList[subLoop].value = wrapperSmtInfo[loop].itemList[subLoop].value;
                            smtInfo[loop].itemList[subLoop].worst = wrapperSmtInfo[loop].itemList[subLoop].worst;
                            smtInfo[loop].itemList[subLoop].thresh = wrapperSmtInfo[loop].itemList[subLoop].thresh;
                            smtInfo[loop].itemList[subLoop].type = wrapperSmtInfo[loop].itemList[subLoop].type;
                            smtInfo[loop].itemList[subLoop].updated = wrapperSmtInfo[loop].itemList[subLoop].updated;
                            smtInfo[loop].itemList[subLoop].whenfailed = wrapperSmtInfo[loop].itemList[subLoop].whenfailed;
                            smtInfo[loop].itemList[subLoop].rawvalue = wrapperSmtInfo[loop].itemList[subLoop].rawvalue;
                        }
                    }
                }
                // Assigned whether or not the read succeeded; after a failure the records hold
                // default values.
                _smtInfo = smtInfo;
            }
            return result;
        }
        /// <summary>
        /// BIOS only; passes the request to the driver and returns its result. The other platforms
        /// return false.
        /// </summary>
        public bool setInitialize()
        {
            Logger.Debug("PriteTor::setInitialize()");
            bool ret = false;
            if (platformType == BT_NAS_PLATFORM.MATSU || platformType == BT_NAS_PLATFORM.SUGI || platformType == BT_NAS_PLATFORM.DEBUG)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.KIRI)
            {
                Logger.Debug("Unsupport platform!");
            }
            else if (platformType == BT_NAS_PLATFORM.BIOS)
            {
                ret = biosDriver.setInitialize();
            }
            else
            {
                Logger.Error("Unsupport platform!");
            }
            return ret;
        }

        // One server object for every client, published by Service: it lives as long as the service.
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
