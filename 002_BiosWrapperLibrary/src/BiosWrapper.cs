/*
 * Turns low-level calls from BiosSATA into status results for enclosure temperatures, fans,
 * physical drives, the logical RAID drive, RAID mode and SMART data, and also carries out RAID
 * creation, initialisation and diskpart volume cleaning and formatting. Results are reported as
 * D_SUCCESS/D_FAILURE ints or as bools. Nearly every device query first finds the RAID disk
 * through GetRAIDDiskNo. That method walks disk numbers upward from 0 until an identify model
 * contains PS306NAS_NO, and the query then sends its command to that disk number. No disk number
 * is cached between calls, so each query repeats the scan. Fan and temperature values are the exit
 * codes of an external helper process, and the public static counts size the result arrays for
 * every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using SelreNex;
using BiosSATAAccessor;
using OnlineUpdateTool;
using System.Runtime.ConstrainedExecution;
using System.IO;

namespace BiosWrapperLibrary {
    /// <summary>
    /// @brief 筐体ファン/温度センサー情報を取得するクラス
    /// </summary>
    public class BiosWrapper {

        // エンクロージャの温度センサー数(２～３個）
        public static int TEMP_ARRAY_COUNT = 3;

        // エンクロージャのファン数
        public static int FAN_ARRAY_COUNT = 28;

        // HDDの搭載数
        public static int HDD_ARRAY_COUNT = 6;

        // LDの数
        public static int LD_ARRAY_COUNT = 1;
        
        public static bool MICONAPL_USEFLG = false;

        public static int dbgBoxNo = 0;

        /// <summary>
        /// Substring searched for in a drive's model text to pick out the RAID disk. GetRAIDDiskNo
        /// and getBoardId remove spaces from the model before searching. getRaidVolumeSize and
        /// createRAID search the model as returned.
        /// </summary>
        public const string PS306NAS_NO = "Storage_Array";

        /// <summary>
        /// INI file used by LoadINI_Str and SaveINI_Str. The path is built once, when the static
        /// fields initialise, from the SystemDrive environment variable. If that variable is unset,
        /// concatenating null yields an empty prefix, so the path starts with the forward slash.
        /// </summary>
        private static String BiosWrapperValueFilePath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BiosWrapperValue.ini";



        // LDの削除用バッチファイルパス
        private static readonly string deleteLetterDBatFile = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BiosDeleteD.ans";
        // LDのRAID構築用バッチファイルパス
        private static readonly string raidFormatBatFile = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BiosFormatRaidAndAssginD.ans";
       

        // 成功
        public const int  D_SUCCESS              =  1;
        // 失敗
        public const int  D_FAILURE              =  0;

        // sucess
        public const int BAT_SUCCESS = 1;
        // fail
        public const int BAT_FAILURE = 0;

        // sucess
        public const int INI_SUCCESS = 1;
        // fail
        public const int INI_FAILURE = 0;


        /// <summary>
        /// @brief コンストラクタ
        /// </summary>
        public BiosWrapper() {
        }

        /// <summary>
        /// @brief BIOSから情報取得する必要のあるクラス情報の初期化.
        /// </summary>
        public void initialize() {  }

        /// <summary>
        /// @brief 対象製品かどうかチェックして結果を返す.<br> 
        /// 対象製品の型番が見つかった場合は、<br> 
        /// この値を1とし、それ以外は0,ドライブが見つからない場合は-1とする.<br> 
        /// 0.対象製品ではない<br> 
        /// 1.対象製品<br> 
        /// -1.ドライブが見つからない<br> 
        /// </summary>
        public int getBoardId(ref int _id) {
            // Returns D_SUCCESS only when the RAID disk is found and a second identify on it still
            // shows PS306NAS_NO; _id is then 1. _id stays -1 when GetRAIDDiskNo finds no matching
            // disk. It becomes 0 when the disk is found but the second identify fails or no longer
            // matches. Both of those cases return D_FAILURE, so callers such as getFanInformation
            // treat any _id other than 1 as an error.
            Logger.Debug("getBoardId");
            int ret = D_FAILURE;
            _id = (int)-1;

            // ドライブの取得
            GetDriveIdentifyInfo getIdentifyResult = new GetDriveIdentifyInfo();
            int diskNo = 0;
            // GetRAIDDiskNo has already matched the model on this disk number, so the identify
            // repeated here normally sees the same model and yields _id 1.
            if (GetRAIDDiskNo(ref diskNo)) {
                int resultId = ExecuteIdentifyDevice(diskNo, ref getIdentifyResult);

                // 取得に成功
                if (resultId == D_SUCCESS)
                {
                    // Spaces are stripped before the search, so a model reported with padding or
                    // embedded spaces around the marker text still matches.
                    if (getIdentifyResult.ModelNo.Replace(" ", "").Trim().Contains(PS306NAS_NO))
                    {
                        _id = (int)1;// 存在する
                        ret = (int)D_SUCCESS;
                    }
                    else
                    {
                        _id = (int)0;// 存在しない
                    }
                }
                else
                {
                    _id = (int)0;// 存在しない
                }
            }

            Logger.Debug("firmware = " + getIdentifyResult.Firmware.Replace(" ", "").Trim()
                            + "; Model No = " + getIdentifyResult.ModelNo.Replace(" ", "").Trim()
                            + "; _id = " + _id.ToString() + ";");
            Logger.Debug("ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// @brief 筐体内の温度センサー情報を返す Key_3
        /// 
        /// @par 筐体内の温度センサー情報を取得し、BIOS_TEMP_INFORMATION[]で返す.<br>
        /// この配列は、TEMP_ARRAY_COUNTの配列となる.
        /// </summary>
        public int getTemperatureInformation(ref BIOS_TEMP_INFORMATION[] tiBuf) {
            // Reads a single sensor, Sys1Tmp, through callExecBiosGetHWM and copies that one value
            // into every slot: slot 0 is tagged TL_SYSTEM and slots 1 and 2 TL_IGNORE. A failed
            // helper call is only logged; the value is then 0 and the method still returns
            // D_SUCCESS. Example: with TEMP_ARRAY_COUNT 3 and a helper exit code of 38, all three
            // entries carry temp 38. If TEMP_ARRAY_COUNT is raised above 3, the extra slots stay
            // unfilled.
            Logger.Debug("getTemperatureInformation");
            // 配列を生成
            tiBuf = new BIOS_TEMP_INFORMATION[TEMP_ARRAY_COUNT];
            int ret = D_SUCCESS;

            // BiosGetHWM.exeを呼ぶ
            int getHwmValue = 0;
            bool callHWM = callExecBiosGetHWM( "Sys1Tmp", out getHwmValue );
            if ( !callHWM ) {
                // 失敗時は、取り合えずここに戻ってくる.
                Logger.Error( "## failed... callExecBiosGetHWM(Sys1Tmp:" + getHwmValue + ")" );
            }
            // The guards keep the writes inside an array shorter than three. With TEMP_ARRAY_COUNT
            // 0 the array is empty and only the helper call takes place.
            if ( TEMP_ARRAY_COUNT > 0 ) {
                tiBuf[0] = new BIOS_TEMP_INFORMATION();
                tiBuf[0].location = BIOS_TEMP_LOCATION.TL_SYSTEM;
                tiBuf[0].temp = getHwmValue;
            }
            if ( TEMP_ARRAY_COUNT > 1 ) {
                tiBuf[1] = new BIOS_TEMP_INFORMATION();
                tiBuf[1].location = BIOS_TEMP_LOCATION.TL_IGNORE;
                tiBuf[1].temp = getHwmValue;
            }
            if ( TEMP_ARRAY_COUNT > 2 ) {
                tiBuf[2] = new BIOS_TEMP_INFORMATION();
                tiBuf[2].location = BIOS_TEMP_LOCATION.TL_IGNORE;
                tiBuf[2].temp = getHwmValue;
            }
            ret = D_SUCCESS;

            return (ret);
        }

        /// <summary>
        /// @brief 筐体内の回転計のリストを取得する
        /// 
        /// @par 筐体内の回転計情報を取得し、BIOS_FAN_INFORMATION[]で返す.<br>
        /// この配列の数は、ボードIDにより決まる.
        /// </summary>
        public int getFanInformation(ref BIOS_FAN_INFORMATION[] tiBuf) {
            // Confirms the board through getBoardId before anything else. That call returns
            // D_SUCCESS only with _id 1, so past the early return the switch always picks two
            // entries. Each fan's FanStatusList byte from the array-status block decides its
            // source. Status 0 leads to a helper read, CpuFan for slot 0 and Sys1Fan for slot 1,
            // and any other status reports speed 0. If getBoardId fails, tiBuf is left as the
            // caller passed it. If the status read fails, tiBuf is the newly allocated two-slot
            // array with no entries filled.
            Logger.Debug("getFanInformation");

            // ボードIDを取得する
            int _id = 0;
            int ret = getBoardId(ref _id);
            if (ret == D_FAILURE) {
                Logger.Error("getFanInformation::getBoardId failed.");
                return D_FAILURE;
            }


            // ファン数の決定
            int maxHddCount = 0;
            // maxHddCount holds the fan count in this method. _id is compared against D_SUCCESS,
            // whose value is 1, the same number getBoardId stores for a matched model.
            switch (_id) {
                case D_SUCCESS:  // ＰＳ３０ＮＡＳ
                    maxHddCount = (int)2;
                    break;
                default:
                    maxHddCount = (int)0;
                    break;
            }

            tiBuf = new BIOS_FAN_INFORMATION[maxHddCount];
            ret = D_SUCCESS;;

            // ステータス情報の取得
            GetArrayStatusInfo getResult = new GetArrayStatusInfo();
            // A separate array-status read, with its own disk scan, supplies FanStatusList. It
            // must succeed before any slot is filled.
            ret = ExecuteGetArrayStatus(ref getResult);
            if (ret == (int)D_FAILURE) {
                Logger.Error("getFanInformation::ExecuteGetArrayStatus failed.");
                return D_FAILURE;
            }

            if (maxHddCount > 0) {
                tiBuf[0] = new BIOS_FAN_INFORMATION();
                // Only status 0 causes a helper query; a helper failure is logged and the speed
                // falls back to the 0 left in getHwmValue.
                if (getResult.FanStatusList[0] == (uint)0) {
                    int getHwmValue = 0;
                    // BiosGetHWM.exeを呼ぶ
                    bool callHWM = callExecBiosGetHWM("CpuFan", out getHwmValue);
                    if (!callHWM) {
                        // 失敗時は、取り合えずここに戻ってくる.
                        Logger.Error("## failed... callExecBiosGetHWM(CpuFan:" + getHwmValue + ")");
                    }
                    tiBuf[0].location = BIOS_FAN_LOCATION.FL_SYSTEM1;
                    tiBuf[0].speed    = (uint)getHwmValue;
                }
                else {
                    tiBuf[0].location = BIOS_FAN_LOCATION.FL_SYSTEM1;
                    tiBuf[0].speed = (uint)0;
                }
            }
            if (maxHddCount > 1) {
                tiBuf[1] = new BIOS_FAN_INFORMATION();
                // Same rule as slot 0, applied to the second status byte and the Sys1Fan sensor.
                if (getResult.FanStatusList[1] == (uint)0) {
                    int getHwmValue = 0;
                    // BiosGetHWM.exeを呼ぶ
                    string sys1Fan = "Sys1Fan";
                    bool callHWM = callExecBiosGetHWM(sys1Fan, out getHwmValue);
                    if (!callHWM) {
                        // 失敗時は、取り合えずここに戻ってくる.
                        Logger.Error("## failed... callExecBiosGetHWM(" + sys1Fan + ":" + getHwmValue + ")");
                    }
                    tiBuf[1].location = BIOS_FAN_LOCATION.FL_SYSTEM2;
                    tiBuf[1].speed    = (uint)getHwmValue;
                }
                else {
                    tiBuf[1].location = BIOS_FAN_LOCATION.FL_SYSTEM2;
                    tiBuf[1].speed = (uint)0;
                }
            }

            // Helper failures do not change the result; once the status read succeeded, the method
            // returns D_SUCCESS.
            ret = D_SUCCESS;
            return (ret);
        }

        /// <summary>
        /// @brief 筐体内の回転計の速度をセットする
        /// 
        /// @par 現状は何もせず、D_SUCCESSを返す.
        /// </summary>
        public int setFanSpeed(BIOS_FAN_SPEED fan_speed) {
            Logger.Debug("setFanSpeed");
            int ret = D_SUCCESS;
            ret = D_SUCCESS;

            return (ret);
        }
        
        /// <summary>
        /// @brief HDD状態情報のリストを返す
        /// HDDの接続状況等を返却する.
        /// </summary>
        /// <param name="fiBufResult">HDD状況情報</param>
        public int getHddInformation(ref BIOS_HDD_INFORMATION[] fiBufResult) {
            // Maps each drive status byte from the array-status block to power and presence. Codes
            // 0, 1 and 3 give power on and present, so a failed (1) or rebuilding (3) drive still
            // counts as present; 255 and any other code give power off and absent. A slot is
            // filled only when both HDD_ARRAY_COUNT and HDDStatusList reach that index, so a short
            // status list leaves the trailing slots unfilled. On a failed status read no slot is
            // filled and D_FAILURE is returned.
            Logger.Debug("getHddInformation");
            fiBufResult = new BIOS_HDD_INFORMATION[HDD_ARRAY_COUNT];
            int ret = (int)D_FAILURE;

            GetArrayStatusInfo getResult = new GetArrayStatusInfo();
            int resultId = ExecuteGetArrayStatus(ref getResult);
            if (resultId == (int)D_SUCCESS) {
                // The six blocks below differ only in index and HL_HDDn location, so indexes above
                // 5 are never filled even if HDD_ARRAY_COUNT is raised.
                if (HDD_ARRAY_COUNT > 0 && getResult.HDDStatusList.Length > 0) {
                    fiBufResult[0] = new BIOS_HDD_INFORMATION();
                    fiBufResult[0].location = BIOS_HDD_LOCATION.HL_HDD1;
                    switch (getResult.HDDStatusList[0])
                    {
                        case 0: // online
                            fiBufResult[0].power    = BIOS_HDD_POWER.HP_POWER_ON;
                            fiBufResult[0].presence = BIOS_HDD_STATUS.HS_PRESENCE;
                            break;
                        case 1: // failed
                            fiBufResult[0].power    = BIOS_HDD_POWER.HP_POWER_ON;
                            fiBufResult[0].presence = BIOS_HDD_STATUS.HS_PRESENCE;
                            break;
                        case 3: // rebuild
                            fiBufResult[0].power    = BIOS_HDD_POWER.HP_POWER_ON;
                            fiBufResult[0].presence = BIOS_HDD_STATUS.HS_PRESENCE;
                            break;
                        case 255: // not use
                            fiBufResult[0].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[0].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                        default:
                            fiBufResult[0].power    = BIOS_HDD_POWER.HP_POWER_OFF;  
                            fiBufResult[0].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                    }
                }
                if (HDD_ARRAY_COUNT > 1 && getResult.HDDStatusList.Length > 1) {
                    fiBufResult[1] = new BIOS_HDD_INFORMATION();
                    fiBufResult[1].location = BIOS_HDD_LOCATION.HL_HDD2;
                    switch (getResult.HDDStatusList[1])
                    {
                        case 0: // online
                            fiBufResult[1].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[1].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 1: // failed
                            fiBufResult[1].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[1].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 3: // rebuild
                            fiBufResult[1].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[1].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 255: // not use
                            fiBufResult[1].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[1].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                        default:
                            fiBufResult[1].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[1].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                    }
                }
                if (HDD_ARRAY_COUNT > 2 && getResult.HDDStatusList.Length > 2) {
                    fiBufResult[2] = new BIOS_HDD_INFORMATION();
                    fiBufResult[2].location = BIOS_HDD_LOCATION.HL_HDD3;
                    switch (getResult.HDDStatusList[2])
                    {
                        case 0: // online
                            fiBufResult[2].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[2].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 1: // failed
                            fiBufResult[2].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[2].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 3: // rebuild
                            fiBufResult[2].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[2].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 255: // not use
                            fiBufResult[2].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[2].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                        default:
                            fiBufResult[2].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[2].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                    }
                }
                if (HDD_ARRAY_COUNT > 3 && getResult.HDDStatusList.Length > 3) {
                    fiBufResult[3] = new BIOS_HDD_INFORMATION();
                    fiBufResult[3].location = BIOS_HDD_LOCATION.HL_HDD4;
                    switch (getResult.HDDStatusList[(int)3])
                    {
                        case 0: // online
                            fiBufResult[3].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[3].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 1: // failed
                            fiBufResult[3].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[3].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 3: // rebuild
                            fiBufResult[3].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[3].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 255: // not use
                            fiBufResult[3].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[3].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                        default:
                            fiBufResult[3].power    = BIOS_HDD_POWER.HP_POWER_OFF;
                            fiBufResult[3].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                    }
                }
                if (HDD_ARRAY_COUNT > 4 && getResult.HDDStatusList.Length > 4) {
                    fiBufResult[4] = new BIOS_HDD_INFORMATION();
                    fiBufResult[4].location = BIOS_HDD_LOCATION.HL_HDD5;
                    switch (getResult.HDDStatusList[(int)4])
                    {
                        case 0: // online
                            fiBufResult[4].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[4].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 1: // failed
                            fiBufResult[4].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[4].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 3: // rebuild
                            fiBufResult[4].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[4].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 255: // not use
                            fiBufResult[4].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[4].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                        default:
                            fiBufResult[4].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[4].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                    }
                }
                if (HDD_ARRAY_COUNT > 5 && getResult.HDDStatusList.Length > 5) {
                    fiBufResult[5] = new BIOS_HDD_INFORMATION();
                    fiBufResult[5].location = BIOS_HDD_LOCATION.HL_HDD6;
                    switch (getResult.HDDStatusList[(int)5])
                    {
                        case 0: // online
                            fiBufResult[5].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[5].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 1: // failed
                            fiBufResult[5].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[5].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 3: // rebuild
                            fiBufResult[5].power    = BIOS_HDD_POWER.HP_POWER_ON; 
                            fiBufResult[5].presence = BIOS_HDD_STATUS.HS_PRESENCE; 
                            break;
                        case 255: // not use
                            fiBufResult[5].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[5].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                        default:
                            fiBufResult[5].power    = BIOS_HDD_POWER.HP_POWER_OFF; 
                            fiBufResult[5].presence = BIOS_HDD_STATUS.HS_ABSENCE; 
                            break;
                    }
                }
            }

            // ret depends only on the status read; how many slots were filled does not affect it.
            if (resultId == (int)D_SUCCESS) {
                ret = D_SUCCESS;
            }

            return ret;
        }
        /// <summary>
        /// @brief PD情報のリストを返す
        /// HDDの接続状況等を返却する.
        /// </summary>
        /// <param name="fiBufResult">PD状況情報</param>
        public int getPDInformation(ref BIOS_PD_INFORMATION[] fiBufResult) {
            // Combines two sources for each drive. The status byte from one array-status read sets
            // state and isLogicalDrive, and a per-drive ExecuteGetId call fills serial, model and
            // sizes. Each ExecuteGetId call rescans for the RAID disk, so with HDD_ARRAY_COUNT 6
            // one call performs seven scans. The return value reflects only the array-status read;
            // an identify failure just leaves that drive's identity fields as they were.
            // Temperature and both error counters are written as 0 whenever identify succeeds.
            Logger.Debug("getPDInformation");
            fiBufResult = new BIOS_PD_INFORMATION[HDD_ARRAY_COUNT];
            int ret = (int)D_FAILURE;

            GetArrayStatusInfo getResult = new GetArrayStatusInfo();
            int resultId = ExecuteGetArrayStatus(ref getResult);

            // Status codes use the same numbering as getHddInformation. Code 255 gives PDS_IGNORE
            // and unlisted codes give PDS_UNKNOWN, both marked as outside the logical drive. Every
            // mapped drive gets disk group 1.
            for (int i = 0; i < HDD_ARRAY_COUNT; ++i) {
                if (getResult.HDDStatusList.Length > i) {
                    fiBufResult[i] = new BIOS_PD_INFORMATION();
                    switch (getResult.HDDStatusList[i])
                    {
                        case 0: // online
                            fiBufResult[i].state = BIOS_PD_STATE.PDS_ONLINE;
                            fiBufResult[i].isLogicalDrive = true;
                            fiBufResult[i].logicalDriveDiskGroup = 1;
                            break;
                        case 1: // failed
                            fiBufResult[i].state = BIOS_PD_STATE.PDS_FAILED;
                            fiBufResult[i].isLogicalDrive = true;
                            fiBufResult[i].logicalDriveDiskGroup = 1;
                            break;
                        case 3: // rebuild
                            fiBufResult[i].state = BIOS_PD_STATE.PDS_REBUILD;
                            fiBufResult[i].isLogicalDrive = true;
                            fiBufResult[i].logicalDriveDiskGroup = 1;
                            break;
                        case 255: // not use
                            fiBufResult[i].state = BIOS_PD_STATE.PDS_IGNORE;
                            fiBufResult[i].isLogicalDrive = false;
                            fiBufResult[i].logicalDriveDiskGroup = 1;
                            break;
                        default:
                            fiBufResult[i].state = BIOS_PD_STATE.PDS_UNKNOWN;
                            fiBufResult[i].isLogicalDrive = false;
                            fiBufResult[i].logicalDriveDiskGroup = 1;
                            break;
                    }
                }
            }

            // WWN/温度/エラー回数/ドライブ名/サイズ
            GetDriveIdentifyInfo[] getIdResult = new GetDriveIdentifyInfo[HDD_ARRAY_COUNT];
            for (int i = 0; i < HDD_ARRAY_COUNT; ++i) {
                getIdResult[i] = new GetDriveIdentifyInfo();
                // i goes to SMARTGetDriveIdentify together with the RAID disk number from the
                // scan, so the identity comes from the drive at index i and not from disk number
                // i.
                int id = ExecuteGetId(i, ref getIdResult[i]);
                if (id == (int)D_SUCCESS) {
                    // The identify Serial field is what fills wwn.
                    fiBufResult[i].wwn            = getIdResult[i].Serial;
                    fiBufResult[i].temperature    = (int)0;// 取得失敗.
                    fiBufResult[i].mediaErrorCount = (uint)0;// 取得失敗.
                    fiBufResult[i].otherErrorCount = (uint)0;// 取得失敗.
                    fiBufResult[i].productName    = getIdResult[i].ModelNo;
                    fiBufResult[i].rawSize        = getIdResult[i].Size;
                    fiBufResult[i].Sectorsize     = getIdResult[i].SectorSize;
                    fiBufResult[i].TotalSectorSize     = getIdResult[i].TotalSectorSize;
                }
            }

            
            // Only the status read decides ret; identify failures for individual drives are not
            // reflected in it.
            if (resultId == (int)D_SUCCESS) {
                ret = D_SUCCESS;
            }

            // 取得できた物を書く.
            for (int i = 0; i < HDD_ARRAY_COUNT; ++i) {
                // Logs every slot, including those whose identify failed, so the log shows which
                // fields stayed at their defaults.
                string writeData = "fiBufResult[" + i + "].wwn = " + fiBufResult[i].wwn + "  \n"
                   + "fiBufResult[" + i + "].temperature = " + fiBufResult[i].temperature + "  \n"
                   + "fiBufResult[" + i + "].mediaErrorCount = " + fiBufResult[i].mediaErrorCount + "  \n"
                   + "fiBufResult[" + i + "].otherErrorCount = " + fiBufResult[i].otherErrorCount + "  \n"
                   + "fiBufResult[" + i + "].productName = " + fiBufResult[i].productName + "  \n"
                   + "fiBufResult[" + i + "].rawSize = " + fiBufResult[i].rawSize + "  \n"
                   + "fiBufResult[" + i + "].state = " + fiBufResult[i].state + "  \n"
                   + "fiBufResult[" + i + "].isLogicalDrive = " + fiBufResult[i].isLogicalDrive + "  \n"
                   + "fiBufResult[" + i + "].logicalDriveDiskGroup = " + fiBufResult[i].logicalDriveDiskGroup + "  \n"
                   + "fiBufResult[" + i + "].SecctorSize = " + fiBufResult[i].Sectorsize + "  \n";
                Logger.Debug(writeData);
            }

            Logger.Debug("ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// @brief LD情報のリストを返す
        /// </summary>
        /// <param name="fiBufResult">LD状況情報</param>
        public int getLDInformation(ref BIOS_LD_INFORMATION[] fiBufResult) {
            // Reports LD_ARRAY_COUNT logical drives, all built from the same RAIDStatus byte.
            // Codes 0 to 5 map, in order, to optimal, partially degraded, degraded and the three
            // rebuild states. Codes 6 and 255 both give PLS_FAILED, and anything else gives
            // PLS_UNKNOWN. On a failed status read every slot is PLS_UNKNOWN and D_FAILURE is
            // returned. The initialize, checkConsistency and migration flags are false in every
            // branch.
            Logger.Debug("getLDInformation");
            fiBufResult = new BIOS_LD_INFORMATION[LD_ARRAY_COUNT];
            int ret = (int)D_FAILURE;

            GetArrayStatusInfo getResult = new GetArrayStatusInfo();
            int resultId = ExecuteGetArrayStatus(ref getResult);

            for (int cCnt = (int)0; cCnt < LD_ARRAY_COUNT; ++cCnt) {
               
                // Unlike the drive methods, every slot is constructed even when the status read
                // fails, so callers always receive populated entries.
                fiBufResult[cCnt] = new BIOS_LD_INFORMATION();

                if (resultId == (int)D_SUCCESS) {
                    switch (getResult.RAIDStatus) {
                        case 0: // optimal
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_OPTIMAL;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        case 1: // partiallyDegraded
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_PARTIALDEGRADED;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        case 2: // degraded
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_DEGRADED;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        case 3: // rebuild1
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_REBUILD1;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        case 4: // rebuild
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_REBUILD;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        case 5: // rebuild2
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_REBUILD2;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        case 6: // broken
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_FAILED;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        case 255: // notUse
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_FAILED;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                        default:
                            fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_UNKNOWN;
                            fiBufResult[cCnt].initialize = false ;
                            fiBufResult[cCnt].checkConsistency = false ;
                            fiBufResult[cCnt].migration = false ;
                            break;
                    }
                }
                else {
                    fiBufResult[cCnt].state       = BIOS_LD_STATE.PLS_UNKNOWN;
                    fiBufResult[cCnt].initialize = false ;
                    fiBufResult[cCnt].checkConsistency = false ;
                    fiBufResult[cCnt].migration = false ;
                }
            }

            // The result follows the status read alone; the slots were already filled with
            // PLS_UNKNOWN on failure.
            if (resultId == (int)D_SUCCESS) {
                ret = D_SUCCESS;
            }

            // 取得できた物を書く.
            for (int cCnt = 0; cCnt < LD_ARRAY_COUNT; ++cCnt) {
                string writeData = "fiBufResult[" + cCnt + "].state = " + fiBufResult[cCnt].state + "  \n"
                   + "fiBufResult[" + cCnt + "].initialize = " + fiBufResult[cCnt].initialize + "  \n"
                   + "fiBufResult[" + cCnt + "].checkConsistency = " + fiBufResult[cCnt].checkConsistency + "  \n"
                   + "fiBufResult[" + cCnt + "].migration = " + fiBufResult[cCnt].migration + "  \n";
                Logger.Debug(writeData);
            }

            
            Logger.Debug("ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// @brief Get RAID Volume Size
        /// </summary>
        /// <param name="size">LDの最大容量</param>
        /// <returns>正常時True/異常時False</returns>
        public bool getRaidVolumeSize(out int size) {
            // Walks disk numbers from 0 itself instead of calling GetRAIDDiskNo, and returns the
            // Size of the first disk whose model, spaces kept, contains PS306NAS_NO. Example:
            // disks 0 and 1 hold other models and disk 2 matches with Size 500; three identifies
            // are logged and the method returns true with size 500. A disk whose data fails to
            // unmarshall ends the walk with false and size 0. Any exception from the device calls
            // also gives false and size 0.
            Logger.Debug("getRaidVolumeSize");
            BiosSATA sata = new BiosSATA();
            int diskNo = 0;
            try {
                while (true)
                {
                    Logger.Debug("chk idriveno = " + Convert.ToString(diskNo));
                    byte[] ans = sata.IdentifyDevice( diskNo);
                    GetDriveIdentifyInfo getIdentifyResult = new GetDriveIdentifyInfo(ans);
                    Logger.Debug("Drive Model No = [" + getIdentifyResult.ModelNo + "]");
                    // The identify bytes are logged as decimal values joined with no separator, so
                    // byte boundaries cannot be read back from this line.
                    String byteStr = "";
                    for (Int32 i = 0; i < ans.Length; i++)
                    {
                        byteStr += ans[i].ToString();
                    }
                    Logger.Debug("Byte = " + byteStr);
                    Logger.Debug("size = " +  getIdentifyResult.Size.ToString());
                    // A false unmarshall ends the walk, so a matching disk is reached only if
                    // every lower disk number identifies successfully.
                    if (getIdentifyResult.unmarshall(ans)) {
                        if (getIdentifyResult.ModelNo.Contains(PS306NAS_NO))
                        {// そのドライブがRAIDの設定と思われる
                            Logger.Debug("This is size");
                            size = getIdentifyResult.Size;
                            return true;
                        }
                        diskNo++;
                    }
                    else {
                        size = 0;
                        return false;
                    }
                }
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                size = 0;
                return false;
            }
        }

        /// <summary>
        /// @brief Get RAID Mode
        /// </summary>
        public bool getRaidMode(ref BIOS_RAID_MODE fiBufResult) {
            // fiBufResult is set from RAIDMode even when the status read fails. In that case it
            // reflects whatever the GetArrayStatusInfo object holds after the failed read, and
            // only the bool return tells the caller whether the mode came from the device. Codes 2
            // and 4 and any unlisted value leave RAID_UNKNOWN; code 16 maps to RAID_10.
            Logger.Debug("getRaidMode");

            fiBufResult = BIOS_RAID_MODE.RAID_UNKNOWN;

            fiBufResult = BIOS_RAID_MODE.RAID_UNKNOWN;
            GetArrayStatusInfo getResult = new GetArrayStatusInfo();
            int resultId = ExecuteGetArrayStatus(ref getResult);
            switch (getResult.RAIDMode)
            {
                case 0: // RAID0
                    fiBufResult = BIOS_RAID_MODE.RAID_0;
                    break;
                case 1: // RAID1
                    fiBufResult = BIOS_RAID_MODE.RAID_1;
                    break;
                case 3: // RAID3
                    fiBufResult = BIOS_RAID_MODE.RAID_3;
                    break;
                case 5: // RAID5
                    fiBufResult = BIOS_RAID_MODE.RAID_5;
                    break;
                case 6: // RAID6
                    fiBufResult = BIOS_RAID_MODE.RAID_6;
                    break;
                case 16: // RAID10
                    fiBufResult = BIOS_RAID_MODE.RAID_10;
                    break;
                case 2:
                    break;
                case 4:
                    break;
                default:
                    break;
            }
            if (resultId == (int)D_SUCCESS) {
                return true;
            }

            return false; 
           
        }

        /// <summary>
        /// @brief HDD Powerを変更し、結果を返す 
        /// 
        /// @par 現状は何もせず、D_SUCCESSを返す.
        /// </summary>
        public int setHddPower(BIOS_HDD_LOCATION loc, BIOS_HDD_POWER power) {
            Logger.Debug("setHddPower");
            int ret = D_SUCCESS;
            ret = (int)D_SUCCESS;

            return ret;
        }

        /// <summary>
        /// @brief Power Buttonの状態を返す Key_3
        ///  
        /// @par 現状はpwr_btn_statusにBN_UNKNOWNを格納し、D_SUCCESSを返す.
        /// </summary>
        public int getPowerButtonStatus(ref BIOS_BUTTON_STATUS pwr_btn_status) {
            pwr_btn_status = BIOS_BUTTON_STATUS.BN_UNKNOWN;

            int ret = D_SUCCESS;
            ret = D_SUCCESS;

            return ret;
        }

        /// <summary>
        /// @brief Power ON/OFF時の最終状態を設定
        /// 
        /// @par 現状は何もせず、D_SUCCESSを返す.
        /// </summary>
        public int setCMOSACPower(BIOS_CMOS_ACPOWER power) {
            Logger.Debug("setCMOSACPower");
            int ret = D_SUCCESS;
            ret = (int)D_SUCCESS;

            return ret;
        }

        /// <summary>
        /// @brief CMOSの状態を取得する Key_2
        /// </summary>
        public int getCMOSInformation(ref BIOS_CMOS_INFORMATION fiBufResult) {
            // Returns a freshly constructed BIOS_CMOS_INFORMATION with D_SUCCESS; no device or INI
            // data is read.
            Logger.Debug("getCMOSInformation");
            fiBufResult = new BIOS_CMOS_INFORMATION();
            int ret = (int)D_SUCCESS;

            return ret;
        }

        /// <summary>
        /// Converts an enum name written as text back into BIOS_HDD_POWER by exact, case-sensitive
        /// match. Any other text, null included, gives HP_IGNORE, because a switch on a null string
        /// takes the default branch.
        /// </summary>
        private BIOS_HDD_POWER getHDDPower(String text)
        {
            BIOS_HDD_POWER check = BIOS_HDD_POWER.HP_IGNORE;
            switch (text)
            {
                case "HP_POWER_OFF":
                    check = BIOS_HDD_POWER.HP_POWER_OFF;
                    break;
                case "HP_POWER_ON":
                    check = BIOS_HDD_POWER.HP_POWER_ON;
                    break;
                default:
                    check = BIOS_HDD_POWER.HP_IGNORE;
                    break;
            }
            return check;
        }

        /// <summary>
        /// Same text-to-enum matching for presence. Unrecognised text gives HS_IGNORE.
        /// </summary>
        private BIOS_HDD_STATUS getHDDStatus(String text)
        {
            BIOS_HDD_STATUS check = BIOS_HDD_STATUS.HS_IGNORE;
            switch (text)
            {
                case "HS_ABSENCE":
                    check = BIOS_HDD_STATUS.HS_ABSENCE;
                    break;
                case "HS_PRESENCE":
                    check = BIOS_HDD_STATUS.HS_PRESENCE;
                    break;
                default:
                    check = BIOS_HDD_STATUS.HS_IGNORE;
                    break;
            }

            return check;
        }

        /// <summary>
        /// Recognises three exact tokens for the AC power setting. Anything else gives
        /// CA_POWER_UNKNOWN.
        /// </summary>
        private BIOS_CMOS_ACPOWER getCMOSACPower(String text)
        {
            BIOS_CMOS_ACPOWER check = BIOS_CMOS_ACPOWER.CA_POWER_UNKNOWN;
            switch (text)
            {
                case "CA_POWER_OFF":
                    check = BIOS_CMOS_ACPOWER.CA_POWER_OFF;
                    break;
                case "CA_POWER_ON":
                    check = BIOS_CMOS_ACPOWER.CA_POWER_ON;
                    break;
                case "CA_LAST_STATE":
                    check = BIOS_CMOS_ACPOWER.CA_LAST_STATE;
                    break;
                default:
                    check = BIOS_CMOS_ACPOWER.CA_POWER_UNKNOWN;
                    break;
            }

            return check;
        }

        /// <summary>
        /// Matches two exact tokens for the wake setting. Anything else gives CW_UNKNOWN.
        /// </summary>
        private BIOS_CMOS_WOL getCMOSWol(String text)
        {
            BIOS_CMOS_WOL check = BIOS_CMOS_WOL.CW_UNKNOWN;
            switch (text)
            {
                case "CW_DISABLE":
                    check = BIOS_CMOS_WOL.CW_DISABLE;
                    break;
                case "CW_ENABLE":
                    check = BIOS_CMOS_WOL.CW_ENABLE;
                    break;
                default:
                    check = BIOS_CMOS_WOL.CW_UNKNOWN;
                    break;
            }

            return check;
        }

        /// <summary>
        /// Maps two exact text tokens to the LAN boot values by case-sensitive match, falling back
        /// to CG_UNKNOWN.
        /// </summary>
        private BIOS_CMOS_GBE_LAN_BOOT getCMOSGBELanBoot(String text)
        {
            BIOS_CMOS_GBE_LAN_BOOT check = BIOS_CMOS_GBE_LAN_BOOT.CG_UNKNOWN;
            switch (text)
            {
                case "CW_DISABLE":
                    check = BIOS_CMOS_GBE_LAN_BOOT.CG_DISABLE;
                    break;
                case "CW_ENABLE":
                    check = BIOS_CMOS_GBE_LAN_BOOT.CG_ENABLE;
                    break;
                default:
                    check = BIOS_CMOS_GBE_LAN_BOOT.CG_UNKNOWN;
                    break;
            }

            return check;
        }

        

        /// <summary>
        /// @brief RAID Volumeを作成する
        /// </summary>
        /// <param name="raidType">RAIDタイプ</param>
        /// <param name="sizeType">サイズ種別</param>
        /// <param name="sectorsizeType">セクタサイズ種別</param>
        /// <returns>正常時True/異常時False</returns>
        public unsafe bool createRAID( uint raidType, uint sizeType, uint sectorsizeType ) {
            // Finds the RAID disk by walking disk numbers as getRaidVolumeSize does, then rewrites
            // three bytes of that disk's parameter block. SMARTGetParameterData reads the current
            // block into the identify buffer. Byte 35 then takes sizeType, byte 41 raidType and
            // byte 103 sectorsizeType, and SMARTSetParameter sends the whole block back. Each
            // argument is cast to byte, so only its low byte survives; raidType 0x105 is written
            // as 0x05. A failed read or write throws, is caught and logged, and returns false.
            Logger.Debug("createRAID");
            BiosSATA sata = new BiosSATA();
            int diskNo = 0;
            try {
                while (true)
                {
                    byte[] ans = sata.IdentifyDevice(diskNo);
                    GetDriveIdentifyInfo getIdentifyResult = new GetDriveIdentifyInfo(ans);
                    if (getIdentifyResult.unmarshall(ans)) {
                        Logger.Debug("Model.no" + getIdentifyResult.ModelNo);
                        if (getIdentifyResult.ModelNo.Contains(PS306NAS_NO))
                        {
                            bool smartResult = false;
                            // SMARTGetParameterData writes into the identify buffer, so that
                            // buffer's length is the space available for the parameter data.
                            // Writing byte 103 below needs the buffer to be at least 104 bytes
                            // long; a shorter one throws IndexOutOfRangeException, which the catch
                            // turns into false.
                            fixed (Byte* p = &ans[0])
                            {

                                smartResult = sata.SMARTGetParameterData(diskNo, p);
                                if (!smartResult)
                                {
                                    throw new Exception();
                                }
                            }
                            Logger.Debug("current parameter(After GetParameterData):" + BitConverter.ToString(ans).Replace("-", " "));


                            // setParam refers to the same array as ans, not a copy, so the three
                            // edits change the block just read from the device.
                            byte[] setParam = ans;
                            //param[33]>>param[35] Size RAID LVオプション(データー詳細ビット)
                            setParam[35] = (byte)sizeType;

                            // param[40]>>param[41] RAIDタイプ RAIDタイプ(データ詳細ビット)
                            setParam[41] = (byte)raidType;

                            // param[101]>>param[103] Sector Size  LV0xFFFF
                            setParam[103] = (byte)sectorsizeType;

                            Logger.Debug("setparameter(before SetParameter):" + BitConverter.ToString(setParam).Replace("-", " "));

                            bool result = false;
                            fixed (Byte* p = &setParam[0])
                            {
                                result = sata.SMARTSetParameter(diskNo, p);
                                if (!result)
                                {
                                    throw new Exception();
                                }
                            }
                            // Read back after the write only for the log; this result does not
                            // affect the return value.
                            ans = sata.SMARTReadParameter(diskNo);
                            Logger.Debug("current parameter(after Read Parameter):" + BitConverter.ToString(ans).Replace("-", " "));

                            return true;
                        }
                        // Disks that identify but do not match move the walk on; the first
                        // identify failure ends it with false.
                        diskNo++;
                    }
                    else {
                        return false;
                    }
                }
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                return false;
            }
        }

        /// <summary>
        /// @brief RAIDドライブであるドライブ番号を取得
        /// </summary>
        /// <param name="refDiskNo">RAID用ドライブ番号（out）</param>
        /// <returns>正常時True/異常時False</returns>
        private static bool GetRAIDDiskNo(ref int refDiskNo) {

            // Calls ExecuteIdentifyDevice for disk 0, 1, 2 and so on, reusing one result object,
            // until a model with spaces removed contains PS306NAS_NO. That disk number goes to
            // refDiskNo and the method returns true. The first failed identify ends the scan with
            // refDiskNo -1 and false. Example: disks 0 and 1 hold other models and disk 2 matches,
            // so refDiskNo becomes 2 after three calls. If disk 2 failed instead, the result would
            // be -1 even if disk 3 would have matched.
            bool ret = false;

            GetDriveIdentifyInfo getIdentifyResult = new GetDriveIdentifyInfo();
            // ドライブ番号ごとにIdentifyDeviceを実行し、
            // 型番が一致したドライブの番号をRAID用ドライブ番号とする
            int diskNo = 0;
            while (true)
            {
                int result = ExecuteIdentifyDevice(diskNo, ref getIdentifyResult);
                if (result == (int)D_SUCCESS)
                {
                    getIdentifyResult.Firmware.Replace(" ", "").Trim();   // バージョン
                    if (getIdentifyResult.ModelNo.Replace(" ", "").Trim().Contains(PS306NAS_NO))
                    {
                        refDiskNo = diskNo;
                        ret = true;
                        break;
                    }
                    diskNo++;
                }
                else {
                    refDiskNo = (int)-1;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// @brief ドライブ数を返す
        /// </summary>
        /// <returns>ドライブ数</returns>
        public int getMaxHdd() {
            // Returns the drive count from the array-status block, or 0 when the read fails.
            Logger.Debug("getMaxHdd");
            GetArrayStatusInfo getResult = new GetArrayStatusInfo();
            int resultId = ExecuteGetArrayStatus(ref getResult);
            if (resultId == (int)D_SUCCESS) {
                return Convert.ToInt32(getResult.HDDCount);
            }
            return (int)0;
        }

        /// <summary>
        /// @brief Initialize要求を送信
        /// </summary>
        /// <returns>正常時True/異常時False</returns>
        public bool setInitialize() {
            // Sends SMARTSetInitialize to the RAID disk found by GetRAIDDiskNo. Each way of
            // reaching false is logged: no RAID disk found, the command reporting failure, or an
            // exception.
            Logger.Debug("setInitialize Start.");
            bool ret = true;
            
            try {
                int diskNo = 0;
                if (GetRAIDDiskNo(ref diskNo)) {
                    BiosSATA sata = new BiosSATA();

                    if (!sata.SMARTSetInitialize(diskNo)) {
                        Logger.Error("SetSetInitialize SMARTSetInitialize Error.");
                        ret = false;
                    }
                }
                else {
                    Logger.Error("SetSetInitialize GetRAIDDiskNo Error.");
                    ret = false;
                }
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                ret = false;
            }
            Logger.Debug("setInitialize End.");
            return ret;
        }
        /// <summary>
        /// @brief 分割したドライブをフォーマットする
        /// </summary>
        public bool formatRaidVolume()
        {
            // Runs diskpart twice in script mode. If any drive name contains D:\, the delete
            // script runs first with a 30 second wait. The format-and-assign script then always
            // runs with a 100 second wait. The result is whether that second diskpart exits within
            // its wait; exit codes are not read. The script paths are built inline and match
            // deleteLetterDBatFile and raidFormatBatFile. If no drives are enumerated, the method
            // returns true without running anything.
            Logger.Debug("BiosWrapper::formatRaidVolume()");
            bool ret = true;
            try
            {
                DriveInfo[] drives = DriveInfo.GetDrives();
                if (drives == null || drives.Count() == 0)
                {
                    return true;
                }

                ProcessStartInfo pi = null;
                Process        p = null;

                foreach (DriveInfo drive in drives)
                {
                    // Only the first drive whose name contains D:\ triggers the delete script; the
                    // loop breaks after it.
                    if (drive.Name.Contains(@"D:\"))
                    {
                        pi = new System.Diagnostics.ProcessStartInfo();
                        pi.FileName = @"diskpart.exe";
                        pi.CreateNoWindow = true;
                        pi.UseShellExecute = false;
                        pi.Arguments = @"/s """ + Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BiosDeleteD.ans""";
                        p = Process.Start(pi);
                        // This wait's result is not checked, so the format step follows after at
                        // most 30 seconds.
                        p.WaitForExit(30 * 1000);
                        p.Close();
                        p.Dispose();
                        break;
                    }
                }
                
                pi = new System.Diagnostics.ProcessStartInfo();
                pi.FileName = @"diskpart.exe";
                pi.CreateNoWindow = true;
                pi.UseShellExecute = false;
                pi.Arguments = @"/s """ + Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BiosFormatRaidAndAssginD.ans""";
                p = Process.Start(pi);

                // A timeout gives false. Close and Dispose release the process handle but do not
                // stop diskpart.
                ret = p.WaitForExit(100 * 1000);
                p.Close();
                p.Dispose();
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
                ret = false;
            }
            finally
            {
                Logger.Debug("BiosWrapper::formatRaidVolume() ret:" + ret);
                Logger.Debug("BiosWrapper::formatRaidVolume() End");
            }
            return ret;

        }
        /// <summary>
        /// @brief diskpartでRAIDディスクをクリーンする。
        /// </summary>
        public bool cleanRaidVolume() {
            // Starts diskpart without a script and types three commands into its standard input:
            // select a disk by a fixed location path, clean it, then exit. The result is whether
            // diskpart exits within 100 seconds, and any exception gives false. As in
            // formatRaidVolume, an empty drive list returns true without starting diskpart.
            Logger.Debug("cleanRaidVolume Start");
            bool ret = true;
            try {
                DriveInfo[] drives = DriveInfo.GetDrives();
                if (drives == null || drives.Count() == 0)
                {
                    return true;
                }

                // スライスの消去
                ProcessStartInfo pi = null;
                Process        p = null;

                pi = new System.Diagnostics.ProcessStartInfo();
                pi.FileName = @"diskpart.exe";
                pi.CreateNoWindow = true;
                pi.UseShellExecute = false;
                pi.RedirectStandardOutput = true; // output redirect
                pi.RedirectStandardInput = true; // input redirect
                p = Process.Start(pi);
                // The disk is chosen by a fixed location path instead of a disk number, so this
                // selection does not use the number GetRAIDDiskNo finds. The clean command that
                // follows removes the partitioning of whatever disk that path selects.
                p.StandardInput.WriteLine(@"select disk=PCIROOT(0)#PCI(1C00)#PCI(0000)#ATA(C00T00L00)");
                p.StandardInput.WriteLine(@"clean");
                p.StandardInput.WriteLine(@"exit");
                // All three commands are written before waiting, so diskpart reads them in order
                // and then ends on exit.
                ret = p.WaitForExit(100 * 1000);

                p.Close();
                p.Dispose();
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                return false;
            }
            finally {
                Logger.Debug("cleanRaidVolume End");
            }
            return ret;
        }

        /// <summary>
        /// @brief SMART情報を取得し、返却する。
        /// </summary>
        public int GetSmartInfomation(int hddNo, ref BIOS_SMART_DRIVE_DATA[] fiBufResult) {
            // Converts the SMART data from GetSmartCtlInfo into BIOS_SMART_DRIVE_DATA entries,
            // copying every item field by field. The result array always has HDD_ARRAY_COUNT
            // slots, filled from index 0 in list order. A single-drive request for hddNo 3
            // therefore lands in slot 0 and leaves slots 1 to 5 unfilled. Failure returns
            // D_FAILURE with fiBufResult null.
            Logger.Debug("getPDInformation");
            fiBufResult = null;
            int ret = (int)D_FAILURE;

            GetSmartCtl getResult = new GetSmartCtl();

            // Example: with HDD_ARRAY_COUNT 6, hddNo 5 gives 6 < 6, which is false, so the request
            // proceeds. hddNo 6 gives 6 < 7 and returns at once. A negative hddNo always passes
            // this check and asks for all drives.
            if (HDD_ARRAY_COUNT < hddNo + 1) {// 0オリジンなので+1しておく。
                Logger.Debug("HDDNo over HDD ARRAY COUNT.");
                return ret;
            }

            // HDD_ARRAY_COUNT is passed as the number of drives polled when hddNo asks for all of
            // them.
            int resultId = GetSmartCtlInfo(HDD_ARRAY_COUNT, hddNo, ref getResult);

            if (resultId == (int)D_SUCCESS) {
                fiBufResult = new BIOS_SMART_DRIVE_DATA[HDD_ARRAY_COUNT];

                int drivIndex = 0;
                int itemIndex = 0;

                foreach (SmartToolDriveData cDriveDataTmp in getResult.lstSmartToolDriveData)
                {
                    BIOS_SMART_DRIVE_DATA driveData = new BIOS_SMART_DRIVE_DATA();

                    driveData.hddNo = cDriveDataTmp.hddNo;
                    driveData.isGood = cDriveDataTmp.isGood;
                    driveData.eventLogMessage = cDriveDataTmp.eventLogMessage;
                    driveData.testResult = cDriveDataTmp.testResult;

                    // itemList is sized from the source item count, so the indexed loop below
                    // fills it exactly.
                    driveData.itemList = new BIOS_SMART_ITEM[cDriveDataTmp.items.Count];
                    itemIndex = 0;
                    foreach (SmartToolItem cItemTmp in cDriveDataTmp.items)
                    {
                        BIOS_SMART_ITEM item = new BIOS_SMART_ITEM();
                        item.id = cItemTmp.id;
                        item.name = cItemTmp.name;
                        item.flag = cItemTmp.flag;
                        item.value = cItemTmp.value;
                        item.worst = cItemTmp.worst;
                        item.thresh = cItemTmp.thresh;
                        item.type = cItemTmp.type;
                        item.updated = cItemTmp.updated;
                        item.whenfailed = cItemTmp.whenfailed;
                        item.rawvalue = cItemTmp.rawvalue;

                        driveData.itemList[itemIndex] = item;
                        ++itemIndex;
                    }

                    fiBufResult[drivIndex] = driveData;
                    ++drivIndex;
                }
                ret = D_SUCCESS;
            }

            return ret;
        }
       
        /// <summary>
        /// @brief 外部の BiosGetHWMを呼び回転計・温度計の値をとってくる
        /// </summary>
        /// <param name="argHwm">指定する回転系・温度情報文字列</param>
        /// <param name="getHwmValue">取得した指定された情報の値</param>
        public bool callExecBiosGetHWM (string argHwm, out int getHwmValue) {
            // Wraps execBiosGetHWM so no exception reaches the caller. An exception, such as the
            // helper failing to start, gives false and value 0. Otherwise execBiosGetHWM's result
            // passes through. That result is true whenever the helper started, even when it timed
            // out and the value is 0, so a true return does not prove the value was read.
            bool ret = false;
            int retHwmValue = 0;

            try {
                ret = execBiosGetHWM(argHwm, out retHwmValue);
            }
            catch (Exception e) {
                retHwmValue = 0;
                Logger.ExceptionError(e);
            }

            getHwmValue = retHwmValue;
            return ret;
        }
        
        /// <summary>
        /// @brief 外部の BiosGetHWMを呼び回転計・温度計の値をとってくる
        /// </summary>
        /// <param name="argHwm">指定する回転系・温度情報文字列</param>
        /// <param name="exitHwmValue">指定された回転計・温度計の戻り値</param>
        public bool execBiosGetHWM(string argHwm, out int exitHwmValue) {
            // Starts the helper executable with argHwm as its only argument and uses the process
            // exit code as the reading. It polls HasExited up to 100 times with 30 ms sleeps,
            // roughly three seconds. A helper still running after the last check gives 0. The
            // method returns true once the process has started; a failure to start propagates as
            // an exception to callExecBiosGetHWM.
            object thisLock = new object();

            bool ret = false;
            Process p = new Process();
            p.StartInfo.FileName               = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BiosGetHWM.exe";
            p.StartInfo.CreateNoWindow         = true;                                    // コンソール・ウィンドウを開かない
            p.StartInfo.UseShellExecute        = false;                                   // シェル機能を使用しない.
            p.StartInfo.Arguments              = argHwm;                                  // Arguments属性は、アプリケーションに渡すパラメータ

            // プロセスの開始から終了までを他からの割り込みを拒否し、流す.
            lock (thisLock) {

                // プロセスを開始し、終了を待つ.
                p.Start();       // BiosGetHWM.exeを実行して待つ

                // 30ミリ秒間隔で終了を確認し、最大3秒待つ.
                int waitCount = 0;
                // Example: a helper that exits after 100 ms is still running at checks 0 to 3 and
                // is first seen exited at waitCount 4, about 120 ms in. If all 100 checks see it
                // running, waitCount ends at 100 and the value is 0.
                for (waitCount = 0; waitCount < 100; ++waitCount)
                {
                    if (p.HasExited) {
                        break;
                    }
                    Thread.Sleep(30);
                }

                // BiosGetHWM.exe が3秒以内に終了したかどうか.
                if ( waitCount < 100 ) {
                    // ExitCode is read only after HasExited was seen true; reading it from a
                    // running process would throw.
                    exitHwmValue = p.ExitCode;
                }
                else {
                    exitHwmValue = 0;
                }

                Logger.Debug("-- BiosGetHWM.exe [arg:Value] " + argHwm + ":" + exitHwmValue);
                ret = true;
            }


            return ret;
        }

        /// <summary>
        /// @brief BIOSの情報からステータスの情報を読み出す
        /// @return 正常時=1,異常時=0
        /// </summary>
        /// <param name="refResult">取得される情報</param>
        private static int ExecuteGetArrayStatus(ref GetArrayStatusInfo refResult) {
            // Finds the RAID disk, sends SMARTGetArrayStatus to it and unmarshalls the returned
            // bytes into refResult. It returns D_SUCCESS only when both the scan and the
            // unmarshall succeed. The fan, drive, logical-drive, RAID-mode and drive-count queries
            // all call this, so each of them costs one full disk scan plus one status command.
            // Exceptions are logged and returned as D_FAILURE.
            Logger.Debug("ExecuteGetArrayStatus");
            try {
                BiosSATA sata = new BiosSATA();

                int diskNo = 0;
                if (GetRAIDDiskNo(ref diskNo))
                {
                    byte[] data = sata.SMARTGetArrayStatus(diskNo);
                    if (refResult.unmarshall(data)) {

                        String ReadBuff = "refResult.RAIDStatus = " + refResult.RAIDStatus + "  \n"
                                  +"refResult.RAIDMode = " + refResult.RAIDMode + "  \n"
                                  +"refResult.HDDCount = " + refResult.HDDCount + "  \n"
                                  +"refResult.FanCount = " + refResult.FanCount + "  \n"
                                  +"refResult.PWRCount = " + refResult.PWRCount + "  \n"+"  \n";
                        Logger.Debug(ReadBuff);

                        return (int)D_SUCCESS;
                    }
                    else return (int)D_FAILURE;
                }
                else return (int)D_FAILURE;
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                return (int)D_FAILURE;
            }
        }

        /// <summary>
        /// @brief HDD情報のIdentifyDev.を取得する
        /// @return 正常時=1,異常時=0
        /// </summary>
        /// <param name="pDiskNo">HDD番号</param>
        /// <param name="refResult">取得される情報</param>
        private static int ExecuteGetId(int pDiskNo, ref GetDriveIdentifyInfo refResult) {
            // Unlike ExecuteIdentifyDevice, this sends the identify to the RAID disk and passes
            // pDiskNo as the drive index for SMARTGetDriveIdentify, so pDiskNo is not a disk
            // number. It also logs SectorSize. It returns D_FAILURE when no RAID disk is found,
            // when unmarshall fails, or on an exception.
            try {
                BiosSATA sata = new BiosSATA();

                int diskNo = 0;
                if (GetRAIDDiskNo(ref diskNo))
                {
                    byte[] data = sata.SMARTGetDriveIdentify(diskNo, pDiskNo);
                    if (refResult.unmarshall(data)) {
                        String ReadBuff = "refResult.Serial = " + refResult.Serial + "  \n"
                                  +"refResult.Firmware = " + refResult.Firmware + "  \n"
                                  +"refResult.ModelNo = " + refResult.ModelNo + "  \n"
                                  +"refResult.Size = " + refResult.Size + "GB  \n"
                                  +"refResult.SectorSize = " + refResult.SectorSize + "byte  \n";
                        Logger.Debug(ReadBuff);

                        return (int)D_SUCCESS;
                    }
                    else return (int)D_FAILURE;
                }
                else return (int)D_FAILURE;
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                return (int)D_FAILURE;
            }
        }

       /// <summary>
        /// @brief ドライブのIdentifyDev.を取得する
        /// @return 正常時=1,異常時=0
        /// </summary>
        /// <param name="pDiskNo">ドライブ番号</param>
        /// <param name="refResult">取得される情報</param>
        private static int ExecuteIdentifyDevice(int pDiskNo, ref GetDriveIdentifyInfo refResult) {
            // Identifies disk number pDiskNo directly with IdentifyDevice and unmarshalls into
            // refResult. A failed unmarshall falls through to the final return and an exception is
            // caught; both give D_FAILURE, which GetRAIDDiskNo reads as the end of its scan.
            try {
                BiosSATA sata = new BiosSATA();

                byte[] data = sata.IdentifyDevice(pDiskNo);
                if (refResult.unmarshall(data)) {
                    String ReadBuff = "refResult.Serial = " + refResult.Serial + "  \n"
                              +"refResult.Firmware = " + refResult.Firmware + "  \n"
                              +"refResult.ModelNo = " + refResult.ModelNo + "  \n"
                              +"refResult.Size = " + refResult.Size + "GB  \n";
                    Logger.Debug(ReadBuff);

                    return (int)D_SUCCESS;
                }
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                return (int)D_FAILURE;
            }
            return (int)D_FAILURE;
         }

         /// <summary>
        /// @brief スマート情報取得
        /// @return 正常時=1,異常時=0
        /// </summary>
        /// <param name="maxHdd">HDD数</param>
        /// <param name="hddNo">HDD番号（-1の場合は全HDD）</param>
        /// <param name="refResult">取得される情報</param>
        private static int GetSmartCtlInfo(int maxHdd, int hddNo, ref GetSmartCtl refResult) {
            // Collects raw text from GetSMARTCtl for one drive index, or for indexes 0 to maxHdd-1
            // when hddNo is negative. It builds a new GetSmartCtl from that list and assigns it to
            // refResult, replacing the caller's object. Any negative hddNo, not only -1, selects
            // all drives. An exception for any single drive aborts the whole collection with
            // D_FAILURE, and the finally block logs the end in every outcome.
            Logger.Debug("GetSmartCtl Start");
            try
            {
                BiosSATA sata = new BiosSATA();

                int diskNo = 0;
                if (GetRAIDDiskNo(ref diskNo))
                {
                    List<string> sgList = new List<string>();
                    if (hddNo >= 0) {// -1の場合は、特定HDDではなくALLの場合となる
                        string sgk_str = sata.GetSMARTCtl(diskNo, hddNo);
                        sgList.Add(sgk_str);
                    }
                    else {
                        for (int cCnt = 0; cCnt < maxHdd; ++cCnt) {
                            string sgk_str = sata.GetSMARTCtl(diskNo, cCnt);
                            sgList.Add(sgk_str);
                        }
                    }

                    refResult = new GetSmartCtl(sgList);
                    return (int)D_SUCCESS;
                }
                else return (int)D_FAILURE;
            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);
                return (int)D_FAILURE;
            }
            finally 
            {
                Logger.Debug("GetSmartCtl End");
            }
        }
        
        /// <summary>
        /// @brief 文字列から指定した位置を指定した長さだけ切り出した文字列を返す
        /// 文字列は、Shift_JISのバイト配列に対し、[start]バイトから始まり、[size]バイト分を切り出した文字列を返す
        /// </summary>
        /// <param name="target">元の文字列</param>
        /// <param name="start">切り出す初期位置</param>
        /// <param name="size">切り出す長さ</param>
        public static string SubStr ( string target, int start, int size ) {
            // Works on Shift_JIS bytes, not characters, so start and size count bytes and a
            // double-byte character counts as two. Example: target "ABCDE", start 1, size 3 gives
            // "BCD". A range that runs past the byte array makes GetString throw
            // ArgumentOutOfRangeException.
            Encoding enc = Encoding.GetEncoding("Shift_JIS");

            byte[] temp = enc.GetBytes(target);

            return enc.GetString(temp, start, size);
        }
        
        /// <summary>
        /// @brief INIファイルから文字列を読み込む.
        /// </summary>
        private static int LoadINI_Str(string section, string key, ref string refResult) {
            // Reads key from section of the INI file at BiosWrapperValueFilePath into a
            // 1024-character buffer, with an empty default. The returned character count decides
            // the result, so a missing key and a key with an empty value both give D_FAILURE with
            // refResult empty. A longer value comes back cut to fit the buffer.
            try {
                // サイズが指定しないとデータが取得できないため、
                // StringBuilderクラスを使用します
                StringBuilder sb = new StringBuilder(1024);

                // プロファイルのデータを取得します
                uint char_num = IniFileController.GetPrivateProfileString(section, key,
                                                                            "", sb, (uint)sb.Capacity,
                                                                            BiosWrapperValueFilePath);

                // StringBuilderをStringに変換
                refResult = sb.ToString();

                if (char_num == 0) {
                    return D_FAILURE;
                }
                else {
                    return D_SUCCESS;
                }
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                return D_FAILURE;
            }

        }
        
        /// <summary>
        /// @brief INIファイルに文字列を保存する
        /// </summary>
        private static int SaveINI_Str(string section, string key, string value) {
            // Writes value under section and key in the same INI file. A zero return from
            // WritePrivateProfileString means the write failed and maps to D_FAILURE; any other
            // value maps to D_SUCCESS.
            try {
                // プロファイルに書込み
                uint num_ch = IniFileController.WritePrivateProfileString(section, key,
                                                                    value, BiosWrapperValueFilePath);
                if (num_ch == 0) {
                    return D_FAILURE;
                }
                else {
                    return D_SUCCESS;
                }
            }
            catch (Exception e) {
                Logger.ExceptionError(e);
                return D_FAILURE;
            }

        }
        // 取得したArrayStatusの情報のバイト配列をログに吐く
        private static void Test_Extend256forGAS ( ref GetArrayStatusInfo refResult, byte[] data ) {
            // Logs a decoded view of an array-status block followed by a raw decimal dump of data.
            // The dump covers at most COL * ROW = 512 bytes, or GASLen if smaller, printed 32
            // values per line. For example, GASLen 300 gives nine full lines and a tenth of 12
            // values. Per-drive fields are logged for HDDCount drives, with eight LBAdata bytes
            // each.
            Int32 COL = 32; // 横
            Int32 ROW = 16; // 縦
            Int32 i = 0;

            Int32 len = (Int32)(ROW * COL < refResult.GASLen ? COL * ROW : refResult.GASLen);
            string dbgStrAXB =   "--- Dump (H:"+COL+" x V:"+ROW+")  Buffer Max:"
                                +refResult.GASLen + "byte --------------------------\n";
            string dbgstr = dbgStrAXB;
            string dbgstr3 = "";

            string str = "=== GetArrayStatus (Total:" + refResult.GASLen + "byte) "
                        +" HDDcnt:" + refResult.HDDCount + "\n";
            Logger.Debug(str);

            for (i = 0; i < refResult.HDDCount; ++i)
            {
                
                // The heading labels each drive's 12-byte region from offset 256, so drive 0 is
                // shown as bytes 256-267 and drive 1 as 268-279.
                str = "\n----------------------------------------\n"
                    +" HDD.No:" + i + " [" +(i*12+256)+"-"+ (i*12+256+11) + 
                    "] byte data...\n"
                    +"refResult.SAVInfo   = " + refResult.SAVInfo[i] + "\n"
                    +"refResult.SenseKey  = " + refResult.SenseKey[i] + "\n"
                    +"refResult.SenseCode = " + refResult.SenseCode[i] + "\n"
                    +"refResult.ASCQuali  = " + refResult.ASCQuali[i] + "\n"
                    +"refResult.LBAdata   = " 
                                 +refResult.LBAdata[i*8+0]+" "+refResult.LBAdata[i*8+1]+" "
                                 +refResult.LBAdata[i*8+2]+" "+refResult.LBAdata[i*8+3]+" "
                                 +refResult.LBAdata[i*8+4]+" "+refResult.LBAdata[i*8+5]+" "
                                 +refResult.LBAdata[i*8+6]+" "+refResult.LBAdata[i*8+7]+"\n";
                Logger.Debug(str);
            }

            // The data offsets here are fixed label text; the values printed come from refResult,
            // not from data.
            str = "\nrefResult.RAIDStatus (data[  0]) = " + refResult.RAIDStatus + "\n"
                + "refResult.RAIDMode   (data[ 65]) = " + refResult.RAIDMode + "\n"
                + "refResult.HDDCount   (data[ 64]) = " + refResult.HDDCount + "\n"
                + "refResult.FanCount   (data[ 96]) = " + refResult.FanCount + "\n"
                + "refResult.PWRCount   (data[125]) = " + refResult.PWRCount + "\n";
            Logger.Debug(str);

            dbgstr3 = "\n refResult.HDDStatusList[] (data[  1+i]) =";
            for (i = 0; i < refResult.HDDStatusList.Length; ++i) {
                dbgstr3 += " " + refResult.HDDStatusList[i];
            }

            dbgstr3 += "\n refResult.FanStatusList[] (data[ 97+i]) =";
            for (i = 0; i < refResult.FanStatusList.Length; ++i) {
                dbgstr3 += " " + refResult.FanStatusList[i];
            }

            dbgstr3 += "\n refResult.PWRStatusList[] (data[126+i]) =";
            for (i = 0; i < refResult.PWRStatusList.Length; ++i) {
                dbgstr3 += " " + refResult.PWRStatusList[i];
            }

            dbgstr3 += "\n refResult.TempList[] (data[.....]) =";
            for (i = 0; i < refResult.TempList.Length; ++i) {
                dbgstr3 += " " + refResult.TempList[i];
            }
            dbgstr3 += "\n";

            Logger.Debug(dbgstr3);

            for (i = 0; i < len; ++i) {
                dbgstr += " " + data[i];
                // A line break follows every 32nd value, after indexes 31, 63 and so on.
                if ((i % (COL)) == (COL - 1))
                {
                    dbgstr += "\n";
                }
            }
            Logger.Debug("\n" + dbgstr + dbgStrAXB);
        }
    }
}
