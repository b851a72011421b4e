using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelreNex;

namespace DebugWrapperLibrary
{
    /////////////////////////////////////////////////////////////////////////////
    // DEBUG プラットフォーム: 実機を持たない擬似ハードウェア.
    // 共通APIが呼ばれるとダイアログを出す. 値は擬似デバイスの状態ファイル
    // (%SystemDrive%/device/state.txt, 1行に key=value) から読み、そこへ書く.
    /////////////////////////////////////////////////////////////////////////////
    public class DebugWrapper
    {
        public static int TEMP_ARRAY_COUNT = 3;     // DEBUG_TEMP_LOCATION数 (CPU1, CPU2, SYSTEM)
        public static int FAN_ARRAY_COUNT = 2;      // SYSTEM1, SYSTEM2
        public static int HDD_ARRAY_COUNT = 4;      // HDD1～4
        public static int LD_ARRAY_COUNT = 1;

        // 成功
        public const int DRIVER_SUCCESS = 1;
        // 失敗
        public const int DRIVER_FAILURE = 0;

        /// <summary>
        /// true: the LED/LCD/buzzer calls still go to miconapl.exe on this platform.
        /// </summary>
        public static bool MICONAPL_USEFLG = false;

        /// <summary>
        /// The fake hardware: keys debug.board, fanN.speed/rpm, temp.cpu1/cpu2/system, hddN.present/power/model/
        /// capacity/smart/raid/temp/media_errors/other_errors, raid.level, raid.task, button.power, cmos.acpower/wol/gbe.
        /// </summary>
        private static readonly string deviceStateFile = Environment.GetEnvironmentVariable("SystemDrive") + "/device/state.txt";

        // RAID カードの表記 → PD 状態
        private static readonly Dictionary<string, DEBUG_PD_STATE> pdStates = new Dictionary<string, DEBUG_PD_STATE> {
            { "Online", DEBUG_PD_STATE.PDS_ONLINE }, { "Unconfigured(good)", DEBUG_PD_STATE.PDS_UNCONFIGUREDGOOD },
            { "Hotspare", DEBUG_PD_STATE.PDS_HOTSPARE }, { "Failed", DEBUG_PD_STATE.PDS_FAILED }, { "Rebuild", DEBUG_PD_STATE.PDS_REBUILD },
            { "Unconfigured(bad)", DEBUG_PD_STATE.PDS_UNCONFIGUREDBAD }, { "Missing", DEBUG_PD_STATE.PDS_MISSING }, { "Offline", DEBUG_PD_STATE.PDS_OFFLINE } };

        public DebugWrapper()
        {
            initialize();
        }

        /// <summary>
        /// Nothing to set up: every call reads the device as it is then.
        /// </summary>
        public void initialize()
        {
        }

        public int getBoardId(ref int _id)
        {
            _id = (int)device("debug.board", 1);
            return notify("getBoardId", _id.ToString());
        }

        public int getTemperatureInformation(ref DEBUG_TEMP_INFORMATION[] tiBuf)
        {
            tiBuf = new DEBUG_TEMP_INFORMATION[TEMP_ARRAY_COUNT];
            DEBUG_TEMP_LOCATION[] loc = { DEBUG_TEMP_LOCATION.TL_CPU1, DEBUG_TEMP_LOCATION.TL_CPU2, DEBUG_TEMP_LOCATION.TL_SYSTEM };
            string[] key = { "temp.cpu1", "temp.cpu2", "temp.system" };
            for (int i = 0; i < TEMP_ARRAY_COUNT; i++)
            {
                tiBuf[i].location = loc[i];
                tiBuf[i].temp = (int)device(key[i], 0);
            }
            return notify("getTemperatureInformation", string.Join(", ", tiBuf.Select(t => t.temp + "C")));
        }

        public int getFanInformation(ref DEBUG_FAN_INFORMATION[] fiBuf)
        {
            fiBuf = new DEBUG_FAN_INFORMATION[FAN_ARRAY_COUNT];
            for (int i = 0; i < FAN_ARRAY_COUNT; i++)
            {
                fiBuf[i].location = DEBUG_FAN_LOCATION.FL_SYSTEM1 + i;
                fiBuf[i].speed = (uint)device("fan" + (i + 1) + ".rpm", 0);
            }
            return notify("getFanInformation", string.Join(", ", fiBuf.Select(f => f.speed + "rpm")));
        }

        /// <summary>
        /// Every fan turns at the speed asked for: 600 rpm a step, from FS_STOP (0) to FS_FULL (3000).
        /// </summary>
        public int setFanSpeed(DEBUG_FAN_SPEED fan_speed)
        {
            for (int i = 1; i <= FAN_ARRAY_COUNT; i++)
            {
                setDevice("fan" + i + ".speed", (int)fan_speed);
                setDevice("fan" + i + ".rpm", (int)fan_speed * 600);
            }
            return notify("setFanSpeed", fan_speed.ToString());
        }

        public int getHddInformation(ref DEBUG_HDD_INFORMATION[] hiBuf)
        {
            hiBuf = new DEBUG_HDD_INFORMATION[HDD_ARRAY_COUNT];
            for (int i = 0; i < HDD_ARRAY_COUNT; i++)
            {
                string hdd = "hdd" + (i + 1) + ".";
                bool present = device(hdd + "present", 0) != 0;
                hiBuf[i].location = DEBUG_HDD_LOCATION.HL_HDD1 + i;
                hiBuf[i].presence = present ? DEBUG_HDD_STATUS.HS_PRESENCE : DEBUG_HDD_STATUS.HS_ABSENCE;
                hiBuf[i].power = present && device(hdd + "power", 0) != 0 ? DEBUG_HDD_POWER.HP_POWER_ON : DEBUG_HDD_POWER.HP_POWER_OFF;
                hiBuf[i].hd_Capacity = present ? device(hdd + "capacity", 0) : 0;
                hiBuf[i].hd_ModelName = present ? deviceText(hdd + "model") : "";
                hiBuf[i].errstatus = !present ? DEBUG_HDD_ERR_STTS.HES_IGNORE
                                   : deviceText(hdd + "smart") == "fail" ? DEBUG_HDD_ERR_STTS.HES_FAIL : DEBUG_HDD_ERR_STTS.HES_NORMAL;
            }
            return notify("getHddInformation", string.Join(", ", hiBuf.Select(h => h.presence + "/" + h.power)));
        }

        public int setHddPower(DEBUG_HDD_LOCATION loc, DEBUG_HDD_POWER power)
        {
            for (int i = 0; i < HDD_ARRAY_COUNT; i++)
            {
                if (loc == DEBUG_HDD_LOCATION.HL_ALL || loc == DEBUG_HDD_LOCATION.HL_HDD1 + i)
                {
                    setDevice("hdd" + (i + 1) + ".power", power == DEBUG_HDD_POWER.HP_POWER_ON ? 1 : 0);
                }
            }
            return notify("setHddPower", loc + " " + power);
        }

        public int getPDInformation(ref DEBUG_PD_INFORMATION[] pdBuf)
        {
            pdBuf = new DEBUG_PD_INFORMATION[HDD_ARRAY_COUNT];
            for (int i = 0; i < HDD_ARRAY_COUNT; i++)
            {
                string hdd = "hdd" + (i + 1) + ".";
                long capacity = device(hdd + "capacity", 0);
                pdBuf[i].wwn = "5000000000000" + i;
                pdBuf[i].temperature = (int)device(hdd + "temp", 0);
                pdBuf[i].mediaErrorCount = (uint)device(hdd + "media_errors", 0);
                pdBuf[i].otherErrorCount = (uint)device(hdd + "other_errors", 0);
                pdBuf[i].state = pdState(i + 1);
                pdBuf[i].isLogicalDrive = true;
                pdBuf[i].productName = deviceText(hdd + "model");
                pdBuf[i].rawSize = capacity / 1073741824.0;
                pdBuf[i].SectorSize = 512;
                pdBuf[i].TotalSectorSize = (ulong)capacity / 512;
            }
            return notify("getPDInformation", string.Join(", ", pdBuf.Select(p => p.state)));
        }

        /// <summary>
        /// One logical drive over every bay: optimal while each drive is online, degraded otherwise; raid.task tells
        /// what runs on it (init, cc, reconstruction).
        /// </summary>
        public int getLDInformation(ref DEBUG_LD_INFORMATION[] ldBuf)
        {
            string task = deviceText("raid.task");
            ldBuf = new DEBUG_LD_INFORMATION[LD_ARRAY_COUNT];
            ldBuf[0].state = Enumerable.Range(1, HDD_ARRAY_COUNT).All(bay => pdState(bay) == DEBUG_PD_STATE.PDS_ONLINE)
                           ? DEBUG_LD_STATE.PLS_OPTIMAL : DEBUG_LD_STATE.PLS_DEGRADED;
            ldBuf[0].initialize = task == "init";
            ldBuf[0].checkConsistency = task == "cc";
            ldBuf[0].migration = task == "reconstruction";
            return notify("getLDInformation", ldBuf[0].state.ToString());
        }

        public int getPowerButtonStatus(ref DEBUG_BUTTON_STATUS pwr_btn_status)
        {
            pwr_btn_status = (DEBUG_BUTTON_STATUS)device("button.power", 0);
            return notify("getPowerButtonStatus", pwr_btn_status.ToString());
        }

        public int getCMOSInformation(ref DEBUG_CMOS_INFORMATION ciBuf)
        {
            ciBuf.acpower = (DEBUG_CMOS_ACPOWER)device("cmos.acpower", 0);
            ciBuf.wol = (DEBUG_CMOS_WOL)device("cmos.wol", 0);
            ciBuf.Gbe_lan_boot = (DEBUG_CMOS_GBE_LAN_BOOT)device("cmos.gbe", 0);
            return notify("getCMOSInformation", ciBuf.acpower.ToString());
        }

        public int setCMOSACPower(DEBUG_CMOS_ACPOWER power)
        {
            setDevice("cmos.acpower", (int)power);
            return notify("setCMOSACPower", power.ToString());
        }

        /// <summary>
        /// RAID 5 over every bay: all drives but one, in GB of the first.
        /// </summary>
        public bool getRaidVolumeSize(ref int size)
        {
            size = (int)(device("hdd1.capacity", 0) / 1073741824) * (HDD_ARRAY_COUNT - 1);
            return notify("getRaidVolumeSize", size + "GB") == DRIVER_SUCCESS;
        }

        public bool getRaidMode(ref DEBUG_RAID_MODE mode)
        {
            switch (device("raid.level", 5))
            {
                case 0: mode = DEBUG_RAID_MODE.RAID_0; break;
                case 1: mode = DEBUG_RAID_MODE.RAID_1; break;
                case 5: mode = DEBUG_RAID_MODE.RAID_5; break;
                case 6: mode = DEBUG_RAID_MODE.RAID_6; break;
                case 10: mode = DEBUG_RAID_MODE.RAID_10; break;
                default: mode = DEBUG_RAID_MODE.RAID_UNKNOWN; break;
            }
            return notify("getRaidMode", mode.ToString()) == DRIVER_SUCCESS;
        }

        /// <summary>
        /// A bay as the RAID card sees it: hddN.raid names its state; without it a drive is online while powered,
        /// offline when not, and an empty bay is missing.
        /// </summary>
        private static DEBUG_PD_STATE pdState(int bay)
        {
            DEBUG_PD_STATE state;
            if (device("hdd" + bay + ".present", 0) == 0)
            {
                return DEBUG_PD_STATE.PDS_MISSING;
            }
            if (pdStates.TryGetValue(deviceText("hdd" + bay + ".raid"), out state))
            {
                return state;
            }
            return device("hdd" + bay + ".power", 0) != 0 ? DEBUG_PD_STATE.PDS_ONLINE : DEBUG_PD_STATE.PDS_OFFLINE;
        }

        private static string deviceText(string key)
        {
            string line = File.ReadAllLines(deviceStateFile).FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? "" : line.Substring(key.Length + 1);
        }

        private static long device(string key, long def)
        {
            long value;
            return long.TryParse(deviceText(key), out value) ? value : def;
        }

        private static void setDevice(string key, long value)
        {
            string[] lines = File.ReadAllLines(deviceStateFile);
            int at = Array.FindIndex(lines, l => l.StartsWith(key + "="));
            string line = key + "=" + value;
            File.WriteAllLines(deviceStateFile, at < 0 ? lines.Concat(new[] { line }) : lines.Select((l, i) => i == at ? line : l));
        }

        /// <summary>
        /// The dialog of the DEBUG platform: names the API called and what the fake hardware answers.
        /// </summary>
        private static int notify(string api, string answer)
        {
            Logger.Notice("DebugWrapper::" + api + " -> " + answer);
            MessageBox.Show(api + "\n" + answer, "DebugWrapper");
            return DRIVER_SUCCESS;
        }
    }
}
