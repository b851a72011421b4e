using System;
using System.Windows.Forms;
using SelreNex;

namespace DebugWrapperLibrary
{
    /////////////////////////////////////////////////////////////////////////////
    // DEBUG プラットフォーム: 実機を持たない擬似ハードウェア.
    // 共通APIが呼ばれるとダイアログを出し、値はこのクラスが保持する.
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

        // 擬似ハードウェアの状態
        private int boardId;
        private DEBUG_FAN_SPEED fanSpeed;
        private DEBUG_HDD_POWER[] hddPower;
        private DEBUG_CMOS_ACPOWER acPower;

        public DebugWrapper()
        {
            initialize();
        }

        /// <summary>
        /// Puts the fake hardware back to its start state: board 1, fans at full, every HDD on.
        /// </summary>
        public void initialize()
        {
            boardId = 1;
            fanSpeed = DEBUG_FAN_SPEED.FS_FULL;
            hddPower = new DEBUG_HDD_POWER[HDD_ARRAY_COUNT];
            for (int i = 0; i < HDD_ARRAY_COUNT; i++)
            {
                hddPower[i] = DEBUG_HDD_POWER.HP_POWER_ON;
            }
            acPower = DEBUG_CMOS_ACPOWER.CA_LAST_STATE;
        }

        public int getBoardId(ref int _id)
        {
            _id = boardId;
            return notify("getBoardId", _id.ToString());
        }

        public int getTemperatureInformation(ref DEBUG_TEMP_INFORMATION[] tiBuf)
        {
            tiBuf = new DEBUG_TEMP_INFORMATION[TEMP_ARRAY_COUNT];
            DEBUG_TEMP_LOCATION[] loc = { DEBUG_TEMP_LOCATION.TL_CPU1, DEBUG_TEMP_LOCATION.TL_CPU2, DEBUG_TEMP_LOCATION.TL_SYSTEM };
            for (int i = 0; i < TEMP_ARRAY_COUNT; i++)
            {
                tiBuf[i].location = loc[i];
                // the slower the fans, the warmer the box
                tiBuf[i].temp = 30 + (int)(DEBUG_FAN_SPEED.FS_FULL - fanSpeed) * 5;
            }
            return notify("getTemperatureInformation", tiBuf[0].temp + "C");
        }

        public int getFanInformation(ref DEBUG_FAN_INFORMATION[] fiBuf)
        {
            fiBuf = new DEBUG_FAN_INFORMATION[FAN_ARRAY_COUNT];
            for (int i = 0; i < FAN_ARRAY_COUNT; i++)
            {
                fiBuf[i].location = DEBUG_FAN_LOCATION.FL_SYSTEM1 + i;
                fiBuf[i].speed = (uint)fanSpeed * 600;
            }
            return notify("getFanInformation", fiBuf[0].speed + "rpm");
        }

        public int setFanSpeed(DEBUG_FAN_SPEED fan_speed)
        {
            fanSpeed = fan_speed;
            return notify("setFanSpeed", fan_speed.ToString());
        }

        public int getHddInformation(ref DEBUG_HDD_INFORMATION[] hiBuf)
        {
            hiBuf = new DEBUG_HDD_INFORMATION[HDD_ARRAY_COUNT];
            for (int i = 0; i < HDD_ARRAY_COUNT; i++)
            {
                hiBuf[i].location = DEBUG_HDD_LOCATION.HL_HDD1 + i;
                hiBuf[i].power = hddPower[i];
                hiBuf[i].presence = DEBUG_HDD_STATUS.HS_PRESENCE;
                hiBuf[i].hd_Capacity = 2000398934016;
                hiBuf[i].hd_ModelName = "DEBUG HDD " + (i + 1);
                hiBuf[i].errstatus = DEBUG_HDD_ERR_STTS.HES_NORMAL;
            }
            return notify("getHddInformation", HDD_ARRAY_COUNT + " HDD");
        }

        public int setHddPower(DEBUG_HDD_LOCATION loc, DEBUG_HDD_POWER power)
        {
            for (int i = 0; i < HDD_ARRAY_COUNT; i++)
            {
                if (loc == DEBUG_HDD_LOCATION.HL_ALL || loc == DEBUG_HDD_LOCATION.HL_HDD1 + i)
                {
                    hddPower[i] = power;
                }
            }
            return notify("setHddPower", loc + " " + power);
        }

        public int getPDInformation(ref DEBUG_PD_INFORMATION[] pdBuf)
        {
            pdBuf = new DEBUG_PD_INFORMATION[HDD_ARRAY_COUNT];
            for (int i = 0; i < HDD_ARRAY_COUNT; i++)
            {
                pdBuf[i].wwn = "5000000000000" + i;
                pdBuf[i].temperature = 35;
                pdBuf[i].state = hddPower[i] == DEBUG_HDD_POWER.HP_POWER_ON ? DEBUG_PD_STATE.PDS_ONLINE : DEBUG_PD_STATE.PDS_OFFLINE;
                pdBuf[i].isLogicalDrive = true;
                pdBuf[i].productName = "DEBUG HDD " + (i + 1);
                pdBuf[i].rawSize = 1863.0;
                pdBuf[i].SectorSize = 512;
                pdBuf[i].TotalSectorSize = 3907029168;
            }
            return notify("getPDInformation", HDD_ARRAY_COUNT + " PD");
        }

        public int getLDInformation(ref DEBUG_LD_INFORMATION[] ldBuf)
        {
            ldBuf = new DEBUG_LD_INFORMATION[LD_ARRAY_COUNT];
            ldBuf[0].state = Array.IndexOf(hddPower, DEBUG_HDD_POWER.HP_POWER_OFF) < 0 ? DEBUG_LD_STATE.PLS_OPTIMAL : DEBUG_LD_STATE.PLS_DEGRADED;
            return notify("getLDInformation", ldBuf[0].state.ToString());
        }

        public int getPowerButtonStatus(ref DEBUG_BUTTON_STATUS pwr_btn_status)
        {
            pwr_btn_status = DEBUG_BUTTON_STATUS.BN_NOT_PRESSED;
            return notify("getPowerButtonStatus", pwr_btn_status.ToString());
        }

        public int getCMOSInformation(ref DEBUG_CMOS_INFORMATION ciBuf)
        {
            ciBuf.acpower = acPower;
            ciBuf.wol = DEBUG_CMOS_WOL.CW_DISABLE;
            ciBuf.Gbe_lan_boot = DEBUG_CMOS_GBE_LAN_BOOT.CG_DISABLE;
            return notify("getCMOSInformation", acPower.ToString());
        }

        public int setCMOSACPower(DEBUG_CMOS_ACPOWER power)
        {
            acPower = power;
            return notify("setCMOSACPower", power.ToString());
        }

        public bool getRaidVolumeSize(ref int size)
        {
            size = 1863 * (HDD_ARRAY_COUNT - 1);
            return notify("getRaidVolumeSize", size + "GB") == DRIVER_SUCCESS;
        }

        public bool getRaidMode(ref DEBUG_RAID_MODE mode)
        {
            mode = DEBUG_RAID_MODE.RAID_5;
            return notify("getRaidMode", mode.ToString()) == DRIVER_SUCCESS;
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
