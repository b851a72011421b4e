/*
 * Drives a front-panel microcontroller through PriteTorWrapper. It controls the LCD text rows and
 * which of them are shown, the LED states and brightness, the per-disk HDD LEDs, the fan speed and
 * the buzzer. Each public entry point opens its own wrapper in a using block and hands it to
 * helper methods that take the wrapper as a parameter. Static state is shared between calls:
 * per-disk error LED flags, a buzzer-busy flag, and EICount, which holds the number of messages
 * from the last fetch and decides how many message rows are shown. Initialize runs the boot
 * sequence and must open the serial port before anything else is sent. Terminate leaves only error
 * indications lit at shutdown.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using LanbeLixLibrary;
using MiriNex;
using QuaviMex;
using ValbetiaWinInfoLibrary;

namespace AltaLin
{
    public class Micon
    {
        /// <summary>
        /// Lock object guarding EICount. It is created first in the static constructor, before
        /// anything can take the lock.
        /// </summary>
        private static object EICountSyncObject;
        /// <summary>
        /// Assigned only in the static constructor from GetMaxHdd, and used as the length of
        /// hddErrorLedOn.
        /// </summary>
        private static readonly int HddCount;
        /// <summary>
        /// One flag per disk, where index i is disk number i+1 and matches bit 1&lt;&lt;i of
        /// BT_HDD_LED_ITEM. The flags persist between calls, so every LED update can send the
        /// complete mask rather than a single disk.
        /// </summary>
        private static bool[] hddErrorLedOn;
        /// <summary>
        /// True while a timed buzzer sound started by BuzzerOnOff is running. A second request
        /// during that time is ignored.
        /// </summary>
        private static bool isRinging;

        /// <summary>
        /// Win32 INI reader: it copies the value of lpKeyName in section lpAppName of lpFileName
        /// into lpReturnedString, up to nSize characters, falls back to lpDefault, and returns the
        /// number of characters copied.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileString")]
        public static extern uint GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            uint nSize,
            string lpFileName);

        /// <summary>
        /// Total of error and info messages found by the most recent GetErrorInformationMessages
        /// call. It is read and written only under EICountSyncObject.
        /// </summary>
        private static int EICount { get; set; }

        /// <summary>
        /// Runs once before the first use of any Micon member, so the first call already queries
        /// the hardware for the disk count through a wrapper. If GetMaxHdd yields 0, the flag array
        /// is empty and SetHddErrorLedOnOff throws for any disk number.
        /// </summary>
        static Micon()
        {
            Micon.EICountSyncObject = new object();
            isRinging = false;

            Micon.EICount = 0;

            //Hddの数を取得する。
            using (var bt = new PriteTorWrapper())
            {
                //Hdd数を取得する。
                bt.GetMaxHdd(out HddCount);
            }
            //ローカル変数、初期化
            Micon.hddErrorLedOn = new bool[HddCount];
        }

        //Micon関連の初期化
        public static void Initialize()
        {
            // One wrapper serves the whole boot sequence. The serial port is opened first because
            // every later call goes over it.
            using (var bt = new PriteTorWrapper())
            {
                //シリアル通信を初期化する
                bt.InitializeSerialPort();
                //ブザー、BOOT開始音一回
                bt.BuzzerOn(BT_BUZZER_SOUND.BUTTON);
                // All LEDs listed here are combined into a single mask for SetLedMiconControl
                // before the welcome text appears.
                BT_LED_ITEM ledItem = BT_LED_ITEM.POWER2 |
                                      BT_LED_ITEM.HDDPOWER |
                                      BT_LED_ITEM.LCDRED |
                                      BT_LED_ITEM.INFO |
                                      BT_LED_ITEM.ERROR |
                                      BT_LED_ITEM.FUNC |
                                      BT_LED_ITEM.LINK |
                                      BT_LED_ITEM.POWER;
                // SetLcdWelcomeMessage writes BUFFER0 and makes it the only row displayed.
                bt.SetLedMiconControl(ledItem);
                SetLcdWelcomeMessage(bt);
                //StaticLEDにする
                bt.SetLedBlinkOnOff(BT_LED_ITEM.OFF);
                //LEDONのブザー音
                bt.BootEnd();
                // Blocks the caller for 5 seconds so the welcome text stays visible before BUFFER0
                // is overwritten with the OS version below.
                Thread.Sleep(5 * 1000);

                // The host name goes through ConvertMiconASCII, so any character outside space to
                // 'z' shows as '?'.
                string hostName =
                    ConvertMiconASCII(ValbetiaWinInfo.GetHostNameString());
                bt.SetLcdBuffer(BT_LCD_ITEM.HOSTNAME, hostName);
                SetLcdBufferDateTime(bt);
                // The two version parts are joined with no separator.
                string windowsString =
                    LanbeLixMicon.items.version.osVersion1 +
                    LanbeLixMicon.items.version.osVersion2;
                bt.SetLcdBuffer(BT_LCD_ITEM.BUFFER0, windowsString);
                bt.SetLedOnOff(BT_LED_ITEM.POWER | BT_LED_ITEM.POWER2);
                // hddErrorLedOn is not changed here, so later calls to SetHddErrorLedOnOff rebuild
                // the masks from the stored flags.
                bt.SetHddLedOnOff(BT_HDD_LED_ITEM.All, BT_HDD_LED_ITEM.OFF);
                // Applies brightness and LCD change mode from the settings before the content rows
                // are filled.
                SetLcdBufferSettingFile(bt);
                SetLcdBufferNetwork(bt);
                SetLcdBufferDriveCapacity(bt);
                // Empty lists write no message rows. EICount is still 0 at this point, so
                // SetLcdDispItem shows none of the BUFFER1 to BUFFER5 rows.
                SetLcdBufferEI(bt, new List<string>(), new List<string>());
                SetLcdDispItem(bt);
            }
        }

        public static void Terminate()
        {
            // Order at shutdown: blink, default fan speed, then LCD and LEDs, then HDD LEDs.
            // SetLcdLedOff sets the same blink mask again at its end.
            using (var bt = new PriteTorWrapper())
            {
                bt.SetLedBlinkOnOff(BT_LED_ITEM.POWER2 | BT_LED_ITEM.HDDPOWER);
                //ファンスピード設定(デフォルト)
                bt.SetFanSpeed(BT_FAN_SPEED.FS_MIDDLE);

                //Hddにエラー発生時 エラーLEDを消灯しない
                SetLcdLedOff(bt);

                //Hddにエラー発生時 エラーLEDを消灯しない
                SetHddLedOff(bt);
            }
        }

        /// <summary>
        /// Recomputes both brightness levels from the current hour. When called periodically, it
        /// switches to or from night levels as the clock crosses the sleep and wakeup hours.
        /// </summary>
        public static void CheckSleepMode()
        {
            using (var bt=new PriteTorWrapper())
            {
                SetLcdLuminance(bt);
                SetLedLuminance(bt);
            }
        }

        public static void UpdateLcdDateTime()
        {
            using (var bt = new PriteTorWrapper())
            {
                SetLcdBufferDateTime(bt);
            }
        }

        public static void ReflectSettingFile()
        {
            using (var bt = new PriteTorWrapper())
            {
                SetLcdBufferSettingFile(bt);
            }
        }

        public static void UpdateLcdDiskCapacity()
        {
            using (var bt = new PriteTorWrapper())
            {
                SetLcdBufferDriveCapacity(bt);
                SetLcdDispItem(bt);
            }
        }

        public static void UpdateLcdNetworkStatus()
        {
            using (var bt = new PriteTorWrapper())
            {
                SetLcdBufferNetwork(bt);
                SetLcdDispItem(bt);
            }
        }

        public static void UpdateLcdFreeMessage()
        {
            using (var bt = new PriteTorWrapper())
            {
                SetLcdFreeMessage(bt);
            }
        }

        /// <summary>
        /// diskNumber is 1-based, and 0 or any value above HddCount throws
        /// IndexOutOfRangeException. Example with 4 disks and flags {true,false,false,true}: bits
        /// 1&lt;&lt;0 and 1&lt;&lt;3 go into onHdds, and bits 1&lt;&lt;1 and 1&lt;&lt;2 go into
        /// offHdds.
        /// </summary>
        public static void SetHddErrorLedOnOff(int diskNumber, bool on)
        {
            hddErrorLedOn[diskNumber - 1] = on;

            BT_HDD_LED_ITEM offHdds = BT_HDD_LED_ITEM.OFF;
            BT_HDD_LED_ITEM onHdds = BT_HDD_LED_ITEM.OFF;
            for (int i = 0; i < hddErrorLedOn.Length; i++)
            {
                if (hddErrorLedOn[i])
                {
                    onHdds |= (BT_HDD_LED_ITEM)(1 << i);
                }
                else
                {
                    offHdds |= (BT_HDD_LED_ITEM)(1 << i);
                }
            }

            using (var bt = new PriteTorWrapper())
            {
                bt.SetHddLedOnOff(offHdds, onHdds);
            }
        }

        /// <summary>
        /// Used by Terminate. offHdds is never extended, so only disks whose error flag is set are
        /// named, and they are named in the on mask.
        /// </summary>
        public static void SetHddLedOff(PriteTorWrapper bt)
        {
            BT_HDD_LED_ITEM offHdds = BT_HDD_LED_ITEM.OFF;
            BT_HDD_LED_ITEM onHdds = BT_HDD_LED_ITEM.OFF;
            for (int i = 0; i < hddErrorLedOn.Length; i++)
            {
                if (hddErrorLedOn[i])
                {
                    onHdds |= (BT_HDD_LED_ITEM)(1 << i);
                }
                //全消灯のため、falseの分岐はない
            }

            bt.SetHddLedOnOff(offHdds, onHdds);
        }

        /// <summary>
        /// Brightness sent is 20 + 10 × level. For example, level 3 gives 50. The night level
        /// applies only when LED sleep is enabled and WhatIsNightTime is true.
        /// </summary>
        public static void SetLedLuminance(PriteTorWrapper bt)
        {
            int luminance = 20;
            if (LanbeLixMicon.items.lcdled.useLedSleep && WhatIsNightTime())
            {
                luminance += LanbeLixMicon.items.lcdled.ledNightLuminance * 10;
            }
            else
            {
                luminance += LanbeLixMicon.items.lcdled.ledLuminance * 10;
            }
            bt.SetLedLuminance(luminance);
        }

        /// <summary>
        /// Fixed text in BUFFER0, set both as the only displayed item and as the buffer currently
        /// on screen.
        /// </summary>
        public static void SetLcdWelcomeMessage(PriteTorWrapper bt)
        {
            bt.SetLcdBuffer(BT_LCD_ITEM.BUFFER0, "Welcome to           TeraStation");
            bt.SetLcdDisplayItem(BT_LCD_ITEM.BUFFER0);
            bt.SetLcdDisplayBuffer(BT_LCD_ITEM.BUFFER0);
        }

        /// <summary>
        /// Goes through SetLcdLed, which fetches all messages again and then refreshes the rows,
        /// the row visibility and the LEDs.
        /// </summary>
        public static void SetLcdFreeMessage(PriteTorWrapper bt)
        {
            SetLcdLed(bt);
        }

        public static void SetLcdBufferDateTime(PriteTorWrapper bt)
        {
            bt.SetLcdBuffer(BT_LCD_ITEM.DATE, ValbetiaWinInfo.GetLcdDateString());
        }

        public static void SetLcdBufferSettingFile(PriteTorWrapper bt)
        {
            SetLedLuminance(bt);
            SetLcdLuminance(bt);
            SetLcdChangeMode(bt);
        }

        public static void SetLcdBufferNetwork(PriteTorWrapper bt)
        {
            // If fewer than two adapters are returned, default WinNicInfo entries are appended so
            // that nics[0] and nics[1] always exist. Adapters beyond the second are not shown.
            List<WinNicInfo> nics = ValbetiaWinInfo.GetNicInfo();

            if (nics.Count == 0)
            {
                nics.Add(new WinNicInfo());
                nics.Add(new WinNicInfo());
            }
            else if (nics.Count == 1)
            {
                nics.Add(new WinNicInfo());
            }

            SetLcdBufferNetwork1(bt, nics[0]);
            SetLcdBufferNetwork2(bt, nics[1]);
        }

        private static void SetLcdBufferNetwork1(PriteTorWrapper bt, WinNicInfo nicInfo)
        {
            string address;
            if (nicInfo.ipv4Address != null)
            {
                address = nicInfo.ipv4Address.ToString();
            }
            else
            {
                address = "0.0.0.0";
            }
            bt.SetLcdBuffer(BT_LCD_ITEM.IPADDRESS, address);

            string speed;
            // Speed is compared in bits per second; 10000*1000 is 10 Mbps. Values below 10 Mbps
            // show "nolink", and any other unmatched value at or above it shows "1000". For
            // example, 2,500,000,000 shows "1000".
            switch (nicInfo.speed)
            {
                case 10000*1000:
                    speed="10f";
                    break;
                case 100000*1000:
                    speed="100f";
                    break;
                case 1000000*1000:
                    speed="1000";
                    break;
                default:
                    if (nicInfo.speed < 10000*1000)
                    {
                        speed = "nolink";
                    }
                    else
                    {
                        speed = "1000";
                    }
                    break;
            }
            bt.SetLcdBuffer(BT_LCD_ITEM.LINKSPEED, speed);
        }

        private static void SetLcdBufferNetwork2(PriteTorWrapper bt, WinNicInfo nicInfo)
        {
            string address;
            if (nicInfo.ipv4Address != null)
            {
                address = nicInfo.ipv4Address.ToString();
            }
            else
            {
                address = "0.0.0.0";
            }
            // Unlike the first adapter, the second one has no dedicated LCD item, so its address
            // and speed are written as labelled text into BUFFER6 and BUFFER7.
            bt.SetLcdBuffer(BT_LCD_ITEM.BUFFER6, "NETWORK2        " + address);

            string speed;
            switch (nicInfo.speed)
            {
                case 10000 * 1000:
                    speed = "  10Mbps FULL";
                    break;
                case 100000 * 1000:
                    speed = "  100MbpsFULL";
                    break;
                case 1000000 * 1000:
                    speed = "   1000Mbps";
                    break;
                default:
                    if (nicInfo.speed < 10000 * 1000)
                    {
                        speed = "   NO LINK";
                    }
                    else
                    {
                        // Integer division gives whole Mbps with no padding or unit. For example,
                        // 2,500,000,000 gives "2500".
                        speed = (nicInfo.speed / (1000 * 1000)).ToString();
                    }
                    break;
            }
            bt.SetLcdBuffer(BT_LCD_ITEM.BUFFER7, "LINK SPEED2      " + speed);
        }

        public static void SetLcdBufferDriveCapacity(PriteTorWrapper bt)
        {
            string text = ValbetiaWinInfo.GetDriveCapaString();
            bt.SetLcdBuffer(BT_LCD_ITEM.DISKCAPACITY, text);
        }

        public static void SetLcdBufferEI(PriteTorWrapper bt, List<string> errMessages, List<string> infoMessages)
        {
            // Message rows are the single-bit flags BUFFER1 up to BUFFER5, each one shift left of the
            // previous. Error messages fill rows first, info messages take what is left, and
            // anything beyond BUFFER5 is dropped.
            BT_LCD_ITEM addItem = BT_LCD_ITEM.BUFFER1;
            foreach (string message in errMessages)
            {
                // The check comes before the write, so at most five rows are filled. With 4 errors
                // and 3 infos, the errors take BUFFER1 to BUFFER4, the first info takes BUFFER5,
                // and the other two are dropped. Rows not written keep their old text.
                if (addItem > BT_LCD_ITEM.BUFFER5)
                {
                    break;
                }
                bt.SetLcdBuffer(addItem, message);
                addItem = (BT_LCD_ITEM)((int)addItem << 1);
            }
            foreach(string message in infoMessages)
            {
                if (addItem > BT_LCD_ITEM.BUFFER5)
                {
                    break;
                }
                bt.SetLcdBuffer(addItem, message);
                addItem = (BT_LCD_ITEM)((int)addItem << 1);
            }
        }

        /// <summary>
        /// Builds the displayed-row mask from the settings flags. The mapping is taken as written:
        /// for example, lcdDisp_HddUsed adds HOSTNAME and lcdDisp_Network2 adds BUFFER6.
        /// </summary>
        public static void SetLcdDispItem(PriteTorWrapper bt)
        {
            BT_LCD_ITEM item = BT_LCD_ITEM.OFF;
            if (LanbeLixMicon.items.lcdled.lcdDisp_WinVer)
            {
                item |= BT_LCD_ITEM.BUFFER0;
            }
            if (LanbeLixMicon.items.lcdled.lcdDisp_HostIp)
            {
                item |= BT_LCD_ITEM.IPADDRESS;
            }
            if (LanbeLixMicon.items.lcdled.lcdDisp_HddUsed)
            {
                item |= BT_LCD_ITEM.HOSTNAME;
            }
            if (LanbeLixMicon.items.lcdled.lcdDisp_Date)
            {
                item |= BT_LCD_ITEM.DATE;
            }
            if (LanbeLixMicon.items.lcdled.lcdDisp_LinkSpeed1)
            {
                item |= BT_LCD_ITEM.LINKSPEED;
            }
            if (LanbeLixMicon.items.lcdled.lcdDisp_LinkSpeed2)
            {
                item |= BT_LCD_ITEM.BUFFER7;
            }
            if (LanbeLixMicon.items.lcdled.lcdDisp_Network2)
            {
                item |= BT_LCD_ITEM.BUFFER6;
            }

            // EICount is set by GetErrorInformationMessages. Calling this without a fresh fetch
            // shows as many message rows as the last fetch found, starting at BUFFER1 and capped at
            // BUFFER5.
            lock (EICountSyncObject)
            {
                int count = EICount;
                BT_LCD_ITEM cur = BT_LCD_ITEM.BUFFER1;
                // Sets one bit per counted message, starting at BUFFER1. EICount 2 gives BUFFER1
                // and BUFFER2, EICount 7 stops at BUFFER5, and 0 adds none. This matches the rows
                // SetLcdBufferEI filled from the same fetch.
                for (int i = 1; cur <= BT_LCD_ITEM.BUFFER5 && i <= count; cur = (BT_LCD_ITEM)((int)cur << 1), i++)
                {
                    item |= cur;
                }
            }
            bt.SetLcdDisplayItem(item);
        }

        /// <summary>
        /// The same 20 + 10 × level formula as for the LEDs. Here the night level is used only if
        /// it is lower than the day level, so night never brightens the LCD. For example, day 2 and
        /// night 4 always gives 40.
        /// </summary>
        public static void SetLcdLuminance(PriteTorWrapper bt)
        {
            int luminance = 20;
            if (LanbeLixMicon.items.lcdled.useLcdSleep &&
                LanbeLixMicon.items.lcdled.lcdLuminance > LanbeLixMicon.items.lcdled.lcdNightLuminance &&
                WhatIsNightTime())
            {
                luminance += LanbeLixMicon.items.lcdled.lcdNightLuminance * 10;
            }
            else
            {
                luminance += LanbeLixMicon.items.lcdled.lcdLuminance * 10;
            }
            bt.SetLcdLuminance(luminance);
        }

        public static void SetLcdChangeMode(PriteTorWrapper bt)
        {
            BT_LCD_CHANGE_MODE mode;
            if (LanbeLixMicon.items.lcdled.lcdChangemode)
            {
                mode = BT_LCD_CHANGE_MODE.AUTO;
            }
            else
            {
                mode = BT_LCD_CHANGE_MODE.BUTTON;
            }
            bt.SetLcdChangeMode(mode);
        }

        /// <summary>
        /// The fetch must come first, because it updates EICount, which SetLcdDispItem reads.
        /// POWER2 is always lit, INFO is added when info messages exist, and errors light LCDRED
        /// and ERROR in place of POWER.
        /// </summary>
        public static void SetLcdLed(PriteTorWrapper bt)
        {
            List<string> errorMessages;
            List<string> infoMessages;
            GetErrorInformationMessages(out errorMessages, out infoMessages);

            SetLcdBufferEI(bt, errorMessages, infoMessages);
            SetLcdDispItem(bt);

            BT_LED_ITEM item = BT_LED_ITEM.POWER2;
            if (infoMessages.Count > 0)
            {
                item |= BT_LED_ITEM.INFO;
            }
            if (errorMessages.Count > 0)
            {
                item |= BT_LED_ITEM.LCDRED | BT_LED_ITEM.ERROR;
            }
            else
            {
                item |= BT_LED_ITEM.POWER;
            }
            bt.SetLedOnOff(item);
        }

        /// <summary>
        /// The messages are fetched only to decide what stays visible. The out call replaces the
        /// two empty lists. If errors remain, the LCD rows stay displayed and LCDRED and ERROR stay
        /// lit. INFO is kept only alongside errors.
        /// </summary>
        public static void SetLcdLedOff(PriteTorWrapper bt)
        {
            List<string> errorMessages = new List<string>();
            List<string> infoMessages = new List<string>();
            GetErrorInformationMessages(out errorMessages, out infoMessages);
            if (errorMessages.Count == 0)
            {
                bt.SetLcdDisplayItem(BT_LCD_ITEM.OFF);
            }

            BT_LED_ITEM ledItem = BT_LED_ITEM.OFF;
            ledItem |= BT_LED_ITEM.POWER2;
            if (errorMessages.Count > 0)
            {
                //エラー有の場合
                ledItem |= BT_LED_ITEM.LCDRED | BT_LED_ITEM.ERROR;
                if (infoMessages.Count > 0)
                {
                    ledItem |= BT_LED_ITEM.INFO;
                }
            }
            bt.SetLedOnOff(ledItem);
            bt.SetLedBlinkOnOff(BT_LED_ITEM.POWER2 | BT_LED_ITEM.HDDPOWER);
        }

        public static void BuzzerOnBoot(PriteTorWrapper bt)
        {
            bt.BuzzerOn(BT_BUZZER_SOUND.BUTTON);
        }

        public static void BuzzerOnContinue(PriteTorWrapper bt)
        {
            bt.BuzzerOn(BT_BUZZER_SOUND.ON3OFF3);
        }

        /// <summary>
        /// Starts the sound and returns at once. BuzzerStop runs through the delegate's BeginInvoke
        /// and ends the sound after about 3 seconds.
        /// </summary>
        public static void BuzzerOnOff(PriteTorWrapper bt)
        {
            if (!isRinging)
            {
                isRinging = true;
                bt.BuzzerOn(BT_BUZZER_SOUND.ON3OFF3);
                Action openThread = BuzzerStop;
                openThread.BeginInvoke(null, null);
            }
        }
        
        private static void BuzzerStop()
        {
            // After 3 seconds, STOP stops the sound on a new wrapper instance, and isRinging is
            // cleared only after that.
            Thread.Sleep(3 * 1000);
            using (var bt = new PriteTorWrapper())
            {
                bt.BuzzerOn(BT_BUZZER_SOUND.STOP);
            }
            isRinging = false;
        }

        /// <summary>
        /// Night is the half-open range from sleepTime up to but not including wakeupTime. Example
        /// with sleep 22 and wake 6: wake becomes 30, hour 23 is in [22,30), hour 3 becomes 27 and
        /// is in range, and hour 13 is not. Equal times never count as night.
        /// </summary>
        public static bool WhatIsNightTime()
        {
		  int wakeupTime = LanbeLixMicon.items.lcdled.wakeupTime;	// 起床設定時刻
		  int sleepTime = LanbeLixMicon.items.lcdled.sleepTime;	// 就寝設定時刻
		  int hourNow = DateTime.Now.Hour;					// 現在の時	

		  // 日付をまたがって起床・就寝時刻の設定があったときの調整
		  if (wakeupTime < sleepTime)
		  {
			wakeupTime += 24;
			if(hourNow < 12)
			{
				hourNow += 24;
			}
		  }

		  // 利用者がON時から解放されているかの判定
		  if (sleepTime <= hourNow && hourNow < wakeupTime)
		  {
				return true;
		  }
		  else
		  {
				return false;
		  }
        }

        /// <summary>
        /// The lists and EICount are rebuilt from zero under the lock, so SetLcdDispItem sees
        /// either the old count or the new one. EICount always ends equal to the total of both
        /// lists.
        /// </summary>
        public static void GetErrorInformationMessages(out List<string> errorMessages, out List<string> infoMessages)
        {
            lock (EICountSyncObject)
            {
                errorMessages = new List<string>();
                infoMessages = new List<string>();
                EICount = 0;
                //エラーメッセージの取得 EIファイルにある
                foreach (ValbetiaErrorStructDetail erro in ValbetiaErrorStructDetails.errStatusList)
                {
                    if (LanbeLixActionList.IsMiconHandling(erro))
                    {
                        errorMessages.Add(LanbeLixActionList.GetErrorInfoMessage(erro));
                        EICount++;
                    }
                }
                foreach (ValbetiaErrorStructDetail info in ValbetiaErrorStructDetails.infoStatusList)
                {
                    if (LanbeLixActionList.IsMiconHandling(info))
                    {
                        infoMessages.Add(LanbeLixActionList.GetErrorInfoMessage(info));
                        EICount++;
                    }
                }
                // Free messages with EI 1 are appended after the status errors, and those with EI
                // 0 after the status infos. Any other EI value is skipped and not counted.
                foreach (LcdFreeMessage msg in LcdFreeMessageFile.Messages)
                {
                    if (msg.EI == 1)
                    {
                        errorMessages.Add(msg.Message);
                        EICount++;
                    }
                    else if (msg.EI == 0)
                    {
                        infoMessages.Add(msg.Message);
                        EICount++;
                    }
                }
            }
        }


        /// <summary>
        /// Characters below space, which are control characters, and above 'z' become '?'. This
        /// includes '{', '|', '}', '~' and all non-ASCII characters. For example, "pc-ä" becomes
        /// "pc-?". A null text throws.
        /// </summary>
        public static string ConvertMiconASCII(string text)
        {
            char[] chars = text.ToCharArray();
            for (int size = text.Length, i = 0; i < size; i++)
            {
                //文字コード範囲外は「？」にして返す
                if (chars[i] < ' ' || 'z' < chars[i])
                {
                    chars[i] = '?';
                }
            }
            return new string(chars);
        }
    }
}
