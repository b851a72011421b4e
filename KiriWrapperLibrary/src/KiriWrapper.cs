using System;
using System.Runtime.InteropServices;

using SelreNex;

namespace KiriWrapperLibrary
{
    // 温度ロケーション
    public enum KIRI_TEMP_LOCATION
    {
        KIRI_TLOC_IGNORE = 0,
        KIRI_TLOC_CPU1,              // CPU温度
        KIRI_TLOC_SYSTEM,            // システム温度
        KIRI_TLOC_SYSTEM2,           // ２つ目のシステム温度
        KIRI_TLOC_HDD1,              // HDDエリア温度
        KIRI_TLOC_HDD2,
    }

    // ファンロケーション
    public enum KIRI_FAN_SPD_LOCATION
    {
        KIRI_FSLOC_IGNORE = 0,
        KIRI_FSLOC_LEFT_REAR,        // 背面左
        KIRI_FSLOC_RIGHT_REAR,       // 背面右
        KIRI_FSLOC_FRONT_REAR,       // 前面
    }

    // ファン回転速度
    public enum KIRI_FAN_SPEED
    {
        KIRI_FSPD_FULL = 0,          // フル
        KIRI_FSPD_HIGH,              // H
        KIRI_FSPD_LOW1,              // M
        KIRI_FSPD_SLOW,              // L
        KIRI_FSPD_LOW2,              // 最低
    }

    // 電源ユニット状態
    public enum KIRI_PSU_STATUS
    {
        KIRI_PS_UNKNOWN = 0,         // 不明
        KIRI_PS_FINE,                // 正常
        KIRI_PS_BROKEN,              // 故障
    }

    // HDDロケーション
    public enum KIRI_HDD_LOCATION
    {
        KIRI_HLOC_IGNORE = 0,
        KIRI_HLOC_HDD1, KIRI_HLOC_HDD2, KIRI_HLOC_HDD3, KIRI_HLOC_HDD4, KIRI_HLOC_HDD5, KIRI_HLOC_HDD6,
        KIRI_HLOC_HDD7, KIRI_HLOC_HDD8, KIRI_HLOC_HDD9, KIRI_HLOC_HDD10, KIRI_HLOC_HDD11, KIRI_HLOC_HDD12,
    }

    // HDD電源状態
    public enum KIRI_HDD_POWER
    {
        KIRI_HPOW_OFF = 0,           // 電源OFF
        KIRI_HPOW_ON,                // 電源ON
    }

    // HDD搭載状態
    public enum KIRI_HDD_PLUG_STTS
    {
        KIRI_HSTS_ABSENCE = 0,       // 非搭載
        KIRI_HSTS_PRESENCE,          // 搭載
    }

    // HDDエラー状態
    public enum KIRI_HDD_ERR_STTS
    {
        KIRI_HDD_ESTTS_UNKNOW = 0,   // SMART未取得
        KIRI_HDD_ESTTS_NORMAL,       // 正常
        KIRI_HDD_ESTTS_FAIL,         // エラー
    }

    // HDDエラーLED
    public enum KIRI_HDD_ERR_LED
    {
        KIRI_HLED_OFF = 0,
        KIRI_HLED_ON,
    }

    // 電源LED
    public enum KIRI_SYS_POWER_LED
    {
        KIRI_PLED_OFF = 0,
        KIRI_PLED_ON,
        KIRI_PLED_BLINK,
    }

    // 温度情報
    public struct KIRI_TEMP_INFORMATION
    {
        public KIRI_TEMP_LOCATION location;  // 温度ロケーション
        public int temp;                     // 温度[℃]
    }

    // ファン回転速度情報
    public struct KIRI_FAN_SPD_INFORMATION
    {
        public KIRI_FAN_SPD_LOCATION location; // ロケーション
        public uint speed;                     // ファンの回転速度[rpm]
    }

    // HDD情報 (the native record: model name as 40 ANSI characters)
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct KIRI_HDD_INFORMATION
    {
        public KIRI_HDD_LOCATION  hd_SlotNumber;      // スロット番号
        public KIRI_HDD_POWER     hd_PowerStatus;     // 電源状態
        public KIRI_HDD_PLUG_STTS hd_PresenceStatus;  // 搭載状態
        public long               hd_Capacity;        // 容量[byte]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string             hd_ModelName;       // 型番
        public KIRI_HDD_ERR_STTS  hd_ErrStatus;       // エラー状態
    }

    /////////////////////////////////////////////////////////////////////////////
    // Kiri ボードドライバ ライブラリクラス (KIRIAPI.dll)
    /////////////////////////////////////////////////////////////////////////////
    public class KiriWrapper
    {
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_getBoardID(ref int board_id);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_getTemperatureInformation(IntPtr pTempbuff, int tempbuff_size);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_getFanInformation(IntPtr pFanbuff, int fanbuff_size);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_setFanSpeed(KIRI_FAN_SPEED fan_speed);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_getPsuStatus(ref KIRI_PSU_STATUS psu_status);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_getHddInformation(IntPtr pHDDbuff, int HDDbuff_size);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_setHddPower(KIRI_HDD_LOCATION hdd_loc, KIRI_HDD_POWER hdd_power);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_setHddErrLed(KIRI_HDD_LOCATION hdd_loc, KIRI_HDD_ERR_LED led);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_setPowerLED(KIRI_SYS_POWER_LED led);
        [DllImport("KIRIAPI.dll")]
        static extern int kiri_setSYSAlarmLED(uint led);

        // 戻り値
        public const int DRIVER_SUCCESS = 0;   // 正常 (other values: driver error codes)

        // システムアラームLED
        public const uint KIRI_LED_SYSALM_OFF   = 0;
        public const uint KIRI_LED_SYSALM_ON    = 1;
        public const uint KIRI_LED_SYSALM_BLINK = 2;

        public const int TEMP_ARRAY_COUNT = 5;      // KIRI_TEMP_LOCATION数
        public const int FAN_ARRAY_COUNT = 3;       // KIRI_FAN_SPD_LOCATION数
        public const int HDD_ARRAY_COUNT = 12;      // KIRI_HDD_LOCATION数

        public KiriWrapper()
        {
        }

        public int getBoardId(ref int _id)
        {
            _id = -1;
            int status = kiri_getBoardID(ref _id);
            if (status != DRIVER_SUCCESS)
            {
                Logger.Error("getBoardId kiri_getBoardID failed(" + status + ")");
            }
            return status;
        }

        public int getTemperatureInformation(ref KIRI_TEMP_INFORMATION[] tiBuf)
        {
            return readArray(ref tiBuf, TEMP_ARRAY_COUNT, kiri_getTemperatureInformation, "getTemperatureInformation");
        }

        public int getFanInformation(ref KIRI_FAN_SPD_INFORMATION[] fiBuf)
        {
            return readArray(ref fiBuf, FAN_ARRAY_COUNT, kiri_getFanInformation, "getFanInformation");
        }

        public int getHddInformation(ref KIRI_HDD_INFORMATION[] hiBuf)
        {
            return readArray(ref hiBuf, HDD_ARRAY_COUNT, kiri_getHddInformation, "getHddInformation");
        }

        public int setFanSpeed(KIRI_FAN_SPEED fan_speed)
        {
            Logger.Information("SetFanSpeed = " + fan_speed);
            return check(kiri_setFanSpeed(fan_speed), "setFanSpeed");
        }

        public int getPsuStatus(ref KIRI_PSU_STATUS psu_status)
        {
            psu_status = KIRI_PSU_STATUS.KIRI_PS_UNKNOWN;
            return check(kiri_getPsuStatus(ref psu_status), "getPsuStatus");
        }

        public int setHddPower(KIRI_HDD_LOCATION loc, KIRI_HDD_POWER power)
        {
            Logger.Information("SetHddPower " + loc + " = " + power);
            return check(kiri_setHddPower(loc, power), "setHddPower");
        }

        public int setHddErrLed(KIRI_HDD_LOCATION loc, KIRI_HDD_ERR_LED led)
        {
            return check(kiri_setHddErrLed(loc, led), "setHddErrLed");
        }

        public int setPowerLED(KIRI_SYS_POWER_LED led)
        {
            return check(kiri_setPowerLED(led), "setPowerLED");
        }

        public int setSYSAlarmLED(uint led)
        {
            return check(kiri_setSYSAlarmLED(led), "setSYSAlarmLED");
        }

        private static int check(int status, string name)
        {
            if (status != DRIVER_SUCCESS)
            {
                Logger.Error(name + " failed(" + status + ")");
            }
            return status;
        }

        /// <summary>
        /// Reads count native records into a new array; on failure the caller's array is left as it was.
        /// </summary>
        private static int readArray<T>(ref T[] buf, int count, Func<IntPtr, int, int> read, string name)
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr pBuff = Marshal.AllocCoTaskMem(size * count);
            try
            {
                int status = check(read(pBuff, size * count), name);
                if (status == DRIVER_SUCCESS)
                {
                    T[] result = new T[count];
                    for (int index = 0; index < count; index++)
                    {
                        result[index] = (T)Marshal.PtrToStructure(IntPtr.Add(pBuff, index * size), typeof(T));
                    }
                    buf = result;
                }
                return status;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pBuff);
            }
        }
    }
}
