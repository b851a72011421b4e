/*
 * Wraps a native hardware-monitoring library in a managed class that reads chassis temperatures,
 * fan speeds, HDD bay states, CMOS settings, the board ID and the power-button state, and sets fan
 * speed, HDD power and the AC-recovery behaviour. Each public method opens its own native handle
 * with sugi_open, makes one or two native calls, and closes the handle before returning, so no
 * handle outlives a call. Reads that return several records go through a CoTaskMem buffer sized as
 * struct size times an entry count, which is unpacked into a new managed array. The board ID is
 * read once and cached in the instance, and setFanSpeed uses it to choose which fans to set.
 */
using System;
using System.Runtime.InteropServices;

using SelreNex;

namespace SugiWrapperLibrary
{
    // ハードウェアプラットフォーム
    public enum SUGI_HW_PLATFORM
    {
        /// <summary>
        /// Values count up from zero and are passed by number to the native library and cast to int
        /// in getBoardId, so inserting a member renumbers every one after it; setFanSpeed's cases 1
        /// to 5 rely on BOX2BAY through 1U4BAY being 1 to 5.
        /// </summary>
        SUGI_UNKNOWN = 0,          // 不明なハードウェア
        SUGI_BOX2BAY,              // BOX2Bay
        SUGI_BOX4BAY,              // BOX4Bay
        SUGI_BOX6BAY,              // BOX6Bay
        SUGI_BOX8BAY,              // BOX8Bay
        SUGI_1U4BAY,              // 1U4Bay
        SUGI,                      // BUF
    }

    // 温度ロケーション
    public enum SUGI_TEMP_LOCATION
    {
        /// <summary>
        /// TEMP_ALL is the location getTemperatureInformation asks for; the three members after it
        /// are the entries counted by TEMP_ARRAY_COUNT.
        /// </summary>
        TEMP_ALL = 0,                // 全ての筐体温度
        TEMP_CPU_CORE1,              // CPUコア温度
        TEMP_CPU_CORE2,
        TEMP_SYSTEM,                 // システム温度
    }

    // ファンロケーション
    public enum SUGI_FAN_LOCATION
    {
        /// <summary>
        /// FAN_ALL is the location getFanInformation asks for; setFanSpeed instead names
        /// FAN_SYSTEM1 and FAN_SYSTEM2 one at a time.
        /// </summary>
        FAN_ALL = 0,                // 全てのファンの回転速度
        FAN_SYSTEM1,                // システムファン（筐体）
        FAN_SYSTEM2,                // ２つ目のシステムファン（筐体）
    }

    // ファン回転速度
    public enum SUGI_FAN_SPEED
    {
        /// <summary>
        /// Passed unchanged to sugi_setFanSpeed, so these numbers must match what the native
        /// library expects.
        /// </summary>
        FS_FULL = 0,                 // フル
        FS_HIGH,                     // H 
        FS_SLOW,                     // L
        FS_STOP                      // 停止
    }

    // HDDロケーション
    public enum SUGI_HDD_LOCATION
    {
        /// <summary>
        /// HDD_ALL is the location getHddInformation asks for; the eight bays after it are the
        /// entries counted by HDD_ARRAY_COUNT.
        /// </summary>
        HDD_ALL = 0,                // 全てのHDDの状態
        HDD1,                       // HDDベイ１
        HDD2,                       // HDDベイ２
        HDD3,                       // HDDベイ３
        HDD4,                       // HDDベイ４
        HDD5,                       // HDDベイ５
        HDD6,                       // HDDベイ６
        HDD7,                       // HDDベイ７
        HDD8                        // HDDベイ８
    }

    // HDD搭載状態
    public enum SUGI_HDD_PLUG_STTS
    {
        HDD_ABSENCE = 0,             // 非搭載
        HDD_PRESENCE                 // 搭載
    }

    // HDD電源状態
    public enum SUGI_HDD_POWER
    {
        HDD_POWER_OFF = 0,           // 電源OFF
        HDD_POWER_ON                 // 電源ON
    }

    // CMOS AC電源
    public enum SUGI_CMOS_ACPOWER
    {
        CA_POWER_UNKNOWN = 0,        // 不明
        CA_POWER_OFF,                // OFF
        CA_POWER_ON,                 // ON
        CA_LAST_STATE,               // 最終状態
    }

    // CMOS GBE_LAN_BOOT状態
    public enum SUGI_CMOS_GBE_LAN_BOOT
    {
        CG_UNKNOWN = 0,        // 不明
        CG_ENABLE,                // ON
        CG_DISABLE,                // OFF
    }

    // CMOS Wake on LAN機能
    public enum SUGI_CMOS_WOL
    {
        CW_UNKNOWN = 0,             // 不明
        CW_ENABLE,                  // 有効
        CW_DISABLE,                 // 無効
    }

    // 電源ボタン状態
    public enum SUGI_BUTTON_STATUS
    {
        BN_UNKNOWN = 0,             // 不明
        BN_NOT_PRESSED,             // 未押下
        BN_PRESSED,                 // 押下済
    }

    // 温度情報
    public struct SUGI_TEMP_INFORMATION
    {
        /// <summary>
        /// Field order is the order Marshal.PtrToStructure reads from the native buffer: a 4-byte
        /// enum followed by a 4-byte int, 8 bytes per entry, so reordering or retyping a field
        /// shifts every value read.
        /// </summary>
        public SUGI_TEMP_LOCATION location; // 温度ロケーション
        public int temp;                // 温度[℃]
    }

    // ファン回転速度情報
    public struct SUGI_FAN_SPD_INFORMATION
    {
        /// <summary>
        /// An int-sized enum and a uint make 8 bytes per entry; getFanInformation steps through the
        /// buffer by that size.
        /// </summary>
        public SUGI_FAN_LOCATION location; // ロケーション
        public uint speed;               // ファンの回転速度[rpm]
    }

    // HDD情報
    public struct SUGI_HDD_INFORMATION
    {
        /// <summary>
        /// Three int-sized enums make 12 bytes per entry, read in this order from the native HDD
        /// buffer.
        /// </summary>
        public SUGI_HDD_LOCATION          hd_LocNumber;           // HDD番号
        public SUGI_HDD_PLUG_STTS         hd_PresenceStatus;      // HDD搭載状態
        public SUGI_HDD_POWER             hd_PowerStatus;         // HDD電源状態
    }

    /// <summary>
    /// Read as a single 12-byte record by getCMOSInformation; the field order must match the native
    /// layout.
    /// </summary>
    public struct SUGI_CMOS_INFORMATION
    {
        public SUGI_CMOS_ACPOWER acpower;            // AC回復時の動作
        public SUGI_CMOS_WOL wol;                    // Wake on LAN機能の設定
        public SUGI_CMOS_GBE_LAN_BOOT Gbe_lan_boot;  // GBE_LAN_BOOT機能の設定
    }

    // 電源ボタン情報
    public struct SUGI_BUTTON_INFORMATION
    {
        public SUGI_BUTTON_STATUS bl_display;       // 表示機能
        public SUGI_BUTTON_STATUS bl_function;      // そのもの
    }

    /////////////////////////////////////////////////////////////////////////////
    // BUF共通ライブラリクラス
    /////////////////////////////////////////////////////////////////////////////
    public class SugiWrapper
    {
        /// <summary>
        /// Every import returns an int status that is compared with the constants below, and every
        /// one except sugi_open takes the handle that sugi_open fills in.
        /// </summary>
        [DllImport("SUGIAPI.dll")]
        static extern int sugi_open(SUGI_HW_PLATFORM hw_platform, ref IntPtr pHandle);  // ハンドルを取得する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_close(IntPtr handle);    // sugi_open()で取得したハンドルをCloseする

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_getFanInformation(IntPtr handle, SUGI_FAN_LOCATION fan_loc, IntPtr pFanbuff, int fanbuff_size); // 筐体内ファンの回転速度[rpm]を取得する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_setFanSpeed(IntPtr handle, SUGI_FAN_LOCATION fan_loc, SUGI_FAN_SPEED fan_speed); // 筐体内ファンの回転速度を設定する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_getTemperatureInformation(IntPtr handle, SUGI_TEMP_LOCATION temp_loc, IntPtr pTempbuff, int tempbuff_size);  // 筐体内温度[℃]を取得する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_getHDDInformation(IntPtr handle, SUGI_HDD_LOCATION hdd_loc, IntPtr pHDDbuff, int HDDbuff_size);       // HDDの搭載状態と電源状態を取得する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_setHDDPower(IntPtr handle, SUGI_HDD_LOCATION hdd_loc, SUGI_HDD_POWER hdd_power);  // HDDの電源状態を設定する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_getCMOSInformation(IntPtr handle, IntPtr pCMOSbuff, int cmosbuff_size);     // CMOSの内部情報を取得する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_setCMOSACpower(IntPtr handle, SUGI_CMOS_ACPOWER acpower_value);     // AC回復時の動作を設定する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_getBoardID(IntPtr handle, ref SUGI_HW_PLATFORM pPlatform_id);        // BoardIDを取得する

        [DllImport("SUGIAPI.dll")]
        static extern int sugi_getPowerButtonStatus(IntPtr handle, ref SUGI_BUTTON_STATUS pPwr_btn_status);     // POWER ボタンの状態を取得する

        // 戻り値
        public const int OP_SUCCESS                          = 1;   // 正常
        /// <summary>
        /// Each method treats only OP_SUCCESS as success; several also compare sugi_open's result
        /// with the literal 1, which is the same value.
        /// </summary>
        public const int OP_FAILURE                          = 0;   // 異常
        public const int INVALID_HW_PLATFORM                 = 11;  // 無効なハードウェアプラットフォーム
        public const int INVALID_HANDLE                      = 12;  // 無効なハンドル
        public const int BUFFER_UNDERFLOW                    = 13;  // バッファ不足
        public const int INVALID_LOCATION                    = 14;  // 指定されたロケーションが無効
        public const int INVALID_SPEED                       = 15;  // 指定されたファン回転速度が無効
        public const int INVALID_HDD_POWER_VALUE             = 16;  // HDD電源状態が無効な値
        public const int INVALID_ACPOWER_VALUE               = 17;  // AC回復時の動作が無効な値
        public const int INVALID_WOL_VALUE                   = 18;  // Wake on LAN機能が無効な値
        public const int NO_ENV_BASE_ADDRESS_FOR_IT8721      = 19;  // IT8721のENV ベースアドレスの取得に失敗
        public const int NO_BASE_ADDRESS_FOR_ICH10R_GPIO     = 20;  // ICH10Rの GPIO ベースアドレスの取得に失敗
        public const int NO_SIMPLE_IO_BASE_ADDRESS_FOR_IT8721 = 21;  // IT8721の SimpleI/O ベースアドレスの取得に失敗
        public const int FAILED_TO_GET_BIOS_VERSION          = 22;  // BIOSのバージョンの取得に失敗した
        public const int INVALID_BIOS_VERSION                = 23;  // BIOSのバージョンが無効
        public const int UN_SUPPORT_THIS_FUNCTION            = 24;  // OSが本機能に未対応
        public const int INVALID_GBE_LAN_LOOP_VALUE          = 25;  // GBE_LAN_BOOT機能が無効な値
        public const int NVRAM_READ_FAIL                     = 26;  // UEFI不揮発性メモリの読み出し失敗
        public const int NVRAM_WRITE_FAIL                    = 27;  // UEFI不揮発性メモリの書き込み失敗
        public const int FAILED_TO_CREATE_SEMAPHORE          = 28;  // 排他処理用のセマフォの生成失敗
        public const int TIMEOUT_FOR_RUNNING_SUGI_OPEN       = 29;  // sugi_open()関数の処理がタイムアウトした
        public const int FAILED_TO_RELEASE_SEMAPHORE         = 30;  // 排他処理用のセマフォの解放失敗
        public const int FAILED_TO_CLOSE_SEMAPHORE           = 31;  // 排他処理用のセマフォの破棄失敗
        public const int NO_SEMAPHORE                        = 32;  // セマフォなし
        public const int FAILED_TO_GET_BOARD_ID              = 33;  // BoardIDの取得に失敗
        public const int INVALID_BOARD_ID                    = 34;  // BoardIDが無効

        /// <summary>
        /// These counts size the unmanaged buffers and the returned arrays, so each must equal the
        /// number of non-ALL members of its location enum.
        /// </summary>
        public const int TEMP_ARRAY_COUNT = 3;      // SUGI_TEMP_LOCATION数
        public const int FAN_ARRAY_COUNT = 2;       // SUGI_FAN_LOCATION数
        public const int HDD_ARRAY_COUNT = 8;       // SUGI_HDD_LOCATION数

        /// <summary>
        /// -1 marks "not read yet". After the first successful read, getBoardId returns this cached
        /// value without opening the device.
        /// </summary>
        int m_board_id;     // Board ID

        /// <summary>
        /// Passed to every sugi_open call; nothing in this class assigns it after initialization.
        /// </summary>
        private SUGI_HW_PLATFORM hw_platform = SUGI_HW_PLATFORM.SUGI;  // ハードウェアプラットフォーム

        public SugiWrapper()
        {
           // Starts the board-ID cache as unread, so the first getBoardId call goes to the device.
           m_board_id = -1; // Board ID;
        }

        /// <summary>
        /// Gives the board ID through _id, using the cache when it is filled; it returns 1 whenever
        /// the device opened, even if the ID could not be read, so callers must check _id for -1 as
        /// well as the status.
        /// </summary>
        public int getBoardId(ref int _id)
        {
          // Set before any device access, so an early return after a failed open leaves the caller
          // with -1.
          _id = -1;
          int status = 0;
          if(m_board_id == -1)
          {
            {
              // Open
              IntPtr hDevice = new IntPtr();
              // Opens a handle of its own, even when a caller such as setFanSpeed already holds
              // one.
              status = sugi_open(hw_platform, ref hDevice); // ハンドルを取得する
              if(status != 1)
              {
                Logger.Error("getBoardId sugi_open failed(" + status.ToString() + ")");
                // The cache stays -1 here, so the next call tries the device again.
                return(status);
              }

              // Get board id
              SUGI_HW_PLATFORM rtn_id = SUGI_HW_PLATFORM.SUGI_UNKNOWN;
              // Cached only when read, so a failed read gives -1 and the next call asks again.
              if(sugi_getBoardID(hDevice, ref rtn_id) == OP_SUCCESS)
              {
                // The enum number becomes the cached ID, for example SUGI_BOX6BAY gives 3 and
                // SUGI_1U4BAY gives 5.
                m_board_id = (int)rtn_id;
              }

              // Close
              _id = m_board_id;
              sugi_close(hDevice);
              // Reached whether or not the ID read succeeded; a failed read gives status 1 with
              // _id still -1.
              status = 1;
            }
          }
          else
          {
            // Cached path: no handle is opened and the status is always 1.
            _id = m_board_id;
            status = 1;
          }

          return(status);
        }

        /// <summary>
        /// On success tiBuf is replaced by a new three-entry array; when the native call fails the
        /// caller's array is left as it was. Returns OP_SUCCESS, OP_FAILURE or the sugi_open code.
        /// </summary>
        public int getTemperatureInformation(ref SUGI_TEMP_INFORMATION[] tiBuf)
        {
            // Holds the sugi_open result first; after a successful open it is overwritten with
            // OP_SUCCESS or OP_FAILURE, never with the native read's own code.
            int                 status              = 0;

            // Open
            IntPtr              hDevice             = new IntPtr();
            status = sugi_open(hw_platform, ref hDevice);                                 // ハンドルを取得する
            if(status != 1)
            {
              Logger.Error("getTemperatureInformation sugi_open failed(" + status.ToString() + ")");
              return(status);
            }

            SUGI_TEMP_LOCATION  temp_loc            = SUGI_TEMP_LOCATION.TEMP_ALL;

            // With an int-sized enum and an int the entry is 8 bytes, so the buffer below is 8 × 3
            // = 24 bytes.
            int                 sizeofSUGI_TEMP_INFORMATION         = Marshal.SizeOf(typeof(SUGI_TEMP_INFORMATION));
            int                 buffSize_TEMP_INFORMATION           = sizeofSUGI_TEMP_INFORMATION * TEMP_ARRAY_COUNT;
            // Unmanaged memory the garbage collector does not track; it is released only by the
            // FreeCoTaskMem in the finally block.
            IntPtr              pBuff                               = Marshal.AllocCoTaskMem( sizeofSUGI_TEMP_INFORMATION * TEMP_ARRAY_COUNT );

            // pBuff is advanced while unpacking, so this copy of the start address is what must be
            // handed back to FreeCoTaskMem.
            IntPtr              pStart                              = pBuff;

            try 
            {
                // The buffer size is passed so the native side knows how many entries fit; a
                // smaller size could bring back BUFFER_UNDERFLOW, which this method reports as
                // OP_FAILURE.
                if ( sugi_getTemperatureInformation(hDevice, temp_loc, pBuff, buffSize_TEMP_INFORMATION) == OP_SUCCESS ) 
                {
                    tiBuf = new SUGI_TEMP_INFORMATION[TEMP_ARRAY_COUNT];
                    // Always unpacks exactly TEMP_ARRAY_COUNT entries in buffer order, whatever
                    // locations the native call put into them.
                    for ( int index = 0; index < TEMP_ARRAY_COUNT; index++ ) 
                    {
                        tiBuf[index] = new SUGI_TEMP_INFORMATION();
                        tiBuf[index] = (SUGI_TEMP_INFORMATION)Marshal.PtrToStructure( pBuff, typeof(SUGI_TEMP_INFORMATION)  );
                        // Moves to the next entry: offsets 0, 8 and 16 for the three 8-byte
                        // records.
                        pBuff = IntPtr.Add( pBuff, sizeofSUGI_TEMP_INFORMATION );

                        Logger.Information("Temp = " + tiBuf[index].location + ", " + tiBuf[index].temp);
                    }

                    status = OP_SUCCESS;
                } 
                else 
                {
                    status = OP_FAILURE;
                    Logger.Error("getTemperatureInformation sugi_getTemperatureInformation failed");
                }
            }
            catch(Exception ex)
            {
              // An exception during unpacking gives OP_FAILURE; tiBuf may already be the new,
              // partly filled array at that point.
              Logger.ExceptionError(ex);
              status = OP_FAILURE;
            }
            finally
            {
              // Runs on success, failure and exception alike, so the buffer is freed and the
              // handle closed on every path past a successful open.
              try 
              {
                Marshal.FreeCoTaskMem( pStart );
              }
              catch(Exception ex)
              {
                Logger.ExceptionError(ex);
              }

              // Close
              sugi_close(hDevice);  // ハンドルを開放する
            }
                

            return( status );
        }

        /// <summary>
        /// Same open, read, unpack, free and close sequence as getTemperatureInformation, but a
        /// failed native read returns the native status code itself, and tiBuf is replaced only on
        /// success.
        /// </summary>
        public int getFanInformation(ref SUGI_FAN_SPD_INFORMATION[] tiBuf)
        {
          int            status  = 0;

          // Open
          IntPtr         hDevice = new IntPtr(); 
          status = sugi_open(hw_platform, ref hDevice);                                 // ハンドルを取得する
          if(status != 1)
          {
            Logger.Error("getFanInformation sugi_open failed(" + status.ToString() + ")");
            return(status);
          }

          // An int-sized enum plus a uint make 8 bytes per entry, so the buffer is 8 × 2 = 16
          // bytes.
          int            sizeofSUGI_FAN_INFORMATION   = Marshal.SizeOf(typeof(SUGI_FAN_SPD_INFORMATION));
          int            buffSize_FAN_INFORMATION     = sizeofSUGI_FAN_INFORMATION * FAN_ARRAY_COUNT;
          IntPtr         pBuff                        = Marshal.AllocCoTaskMem( sizeofSUGI_FAN_INFORMATION * FAN_ARRAY_COUNT );

          IntPtr pStart = pBuff;

          try
          {
            SUGI_FAN_LOCATION fan_loc = SUGI_FAN_LOCATION.FAN_ALL;
            // The native result is kept in status, so a non-success code such as INVALID_LOCATION
            // or BUFFER_UNDERFLOW reaches the caller unchanged.
            status = sugi_getFanInformation(hDevice, fan_loc, pBuff, buffSize_FAN_INFORMATION);
            if(status == OP_SUCCESS) 
            {
              // A new array is made on every success; an array the caller passed in is dropped,
              // not filled in place.
              tiBuf = new SUGI_FAN_SPD_INFORMATION[FAN_ARRAY_COUNT];
              for(int index = 0; index < FAN_ARRAY_COUNT; index++ ) 
              {
                tiBuf[index] = new SUGI_FAN_SPD_INFORMATION();
                tiBuf[index] = (SUGI_FAN_SPD_INFORMATION)Marshal.PtrToStructure( pBuff, typeof( SUGI_FAN_SPD_INFORMATION )  );
                // Steps 8 bytes per entry, reading offsets 0 and 8.
                pBuff = IntPtr.Add( pBuff, sizeofSUGI_FAN_INFORMATION );

                Logger.Information("Fan = " + tiBuf[index].location + ", " + tiBuf[index].speed);
              }

              status = OP_SUCCESS;
            } 
            else 
            {
              Logger.Error( "getFanInformation sugi_getFanInformation failed(" + status.ToString() + ")" );
            }
          }
          catch(Exception ex)
          {
            // Exceptions are reported as OP_FAILURE, not as a native code.
            Logger.ExceptionError(ex);
            status = OP_FAILURE;
          }
          finally
          {
            try
            {
              // Frees from pStart, the address AllocCoTaskMem returned, not from the advanced
              // pBuff.
              Marshal.FreeCoTaskMem( pStart );
            }
            catch(Exception ex)
            {
              Logger.ExceptionError(ex);
            }

            // Close
            sugi_close(hDevice);  // ハンドルを開放する
          }

          return( status );
        }

        /// <summary>
        /// Sets every fan the board has to the same speed; which fans that is depends on the board
        /// ID, and any board ID outside 1 to 5 makes the method return OP_FAILURE without touching
        /// a fan.
        /// </summary>
        public int setFanSpeed(SUGI_FAN_SPEED fan_speed)
        {
          int status = 0;

          // Open
          IntPtr hDevice = new IntPtr();
          status = sugi_open(hw_platform, ref hDevice);                                 // ハンドルを取得する
          if(status != 1)
          {
            Logger.Error("setFanSpeed sugi_open failed(" + status.ToString() + ")");
            return(status);
          }

          // Get board id
          int board_id = 0;
          // Its return value is ignored; if the ID cannot be read, board_id stays -1 and the
          // switch falls to its default case.
          getBoardId(ref board_id); 
          // A handle of zero after a successful open is taken as failure; the handle is still
          // passed to sugi_close first.
          if(hDevice == IntPtr.Zero)
          {
            sugi_close(hDevice);  // ハンドルを開放する
            return(OP_FAILURE);
          }

          // Both start at 0, which is OP_FAILURE, so a board with no matching case fails the check
          // after the switch.
          int status1 = 0;
          int status2 = 0;
          // Example: board ID 3 (BOX6BAY) sets FAN_SYSTEM1 and then FAN_SYSTEM2, and succeeds only
          // if both calls return OP_SUCCESS.
          switch(board_id)
          {
            // Boards 1 and 2 have only FAN_SYSTEM1, so status2 is set to OP_SUCCESS to let the
            // combined check depend on the one real call.
            case 1:
              status1 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM1, fan_speed);
              Logger.Information("SetFanSpeed FAN_SYSTEM1 = " + fan_speed);
              status2 = OP_SUCCESS;
              break;
            case 2:
              status1 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM1, fan_speed);
              Logger.Information("SetFanSpeed FAN_SYSTEM1 = " + fan_speed);
              status2 = OP_SUCCESS;
              break;
            // Boards 3, 4 and 5 have two system fans; the second call runs even if the first one
            // failed.
            case 3:
              status1 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM1, fan_speed);
              Logger.Information("SetFanSpeed FAN_SYSTEM1 = " + fan_speed);
              status2 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM2, fan_speed);
              Logger.Information("SetFanSpeed FAN_SYSTEM2 = " + fan_speed);
              break;
            case 4:
              status1 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM1, fan_speed);
              Logger.Information("SetFanSpeed FAN_SYSTEM1 = " + fan_speed);
              status2 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM2, fan_speed);
              Logger.Information("SetFanSpeed FAN_SYSTEM2 = " + fan_speed);
              break;
            case 5:
              status1 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM1, fan_speed);                                                            // 1U4Bay
              Logger.Information("SetFanSpeed FAN_SYSTEM1 = " + fan_speed);
              status2 = sugi_setFanSpeed(hDevice, SUGI_FAN_LOCATION.FAN_SYSTEM2, fan_speed);
              Logger.Information("SetFanSpeed FAN_SYSTEM2 = " + fan_speed);
              break;

            // The board ID is -1 or has no known fan layout, so no native call is made and both
            // statuses stay OP_FAILURE.
            default:
              break;
          }

          // Close
          sugi_close(hDevice);  // ハンドルを開放する

          // Success requires both results; with the fans set as planned the handle has already
          // been closed above.
          if(( status1 == OP_SUCCESS ) && ( status2 == OP_SUCCESS ))
          {
            return(OP_SUCCESS);
          }

          // Both codes are logged on any failure, including the default case where both are 0.
          Logger.Error("setFanSpeed sugi_setFanSpeed failed(ret1:" + status1 + ")");
          Logger.Error("setFanSpeed sugi_setFanSpeed failed(ret2:" + status2 + ")");

          return(OP_FAILURE);
        }

        /// <summary>
        /// Reads the presence and power state of all eight bays in one native call and, on success,
        /// replaces fiBufResult with a new eight-entry array; failure codes from the native read
        /// are returned unchanged.
        /// </summary>
        public int getHddInformation( ref SUGI_HDD_INFORMATION[] fiBufResult ) 
        {
          int status = 0;

          // Open
          IntPtr hDevice = new IntPtr();
          status = sugi_open(hw_platform, ref hDevice);                                 // ハンドルを取得する
          if(status != 1)
          {
            Logger.Error("getHddInformation sugi_open failed(" + status.ToString() + ")");
            return(status);
          }

          // Three int-sized enums make 12 bytes per entry, so the buffer is 12 × 8 = 96 bytes.
          int sizeofSUGI_HDD_INFORMATION = Marshal.SizeOf( typeof( SUGI_HDD_INFORMATION ) );
          int buffSize_HDD_INFORMATION = sizeofSUGI_HDD_INFORMATION * HDD_ARRAY_COUNT;
          IntPtr pBuff = Marshal.AllocCoTaskMem( sizeofSUGI_HDD_INFORMATION * HDD_ARRAY_COUNT );

          IntPtr pStart = pBuff;

          try
          {
            SUGI_HDD_LOCATION hdd_loc = SUGI_HDD_LOCATION.HDD_ALL;
            // HDD_ALL asks for every bay at once; a non-success code is kept in status and
            // returned.
            status = sugi_getHDDInformation(hDevice, hdd_loc, pBuff, buffSize_HDD_INFORMATION);
            if(status == OP_SUCCESS) 
            {
              // Replaces whatever array the caller passed in only once the read has succeeded.
              fiBufResult = new SUGI_HDD_INFORMATION[HDD_ARRAY_COUNT];
              for( int index = 0; index < HDD_ARRAY_COUNT; index++ ) 
              {
                fiBufResult[index] = new SUGI_HDD_INFORMATION();
                fiBufResult[index] = (SUGI_HDD_INFORMATION)Marshal.PtrToStructure( pBuff, typeof( SUGI_HDD_INFORMATION )  );
                // Steps 12 bytes per entry, reaching offset 84 for the eighth bay.
                pBuff = IntPtr.Add( pBuff, sizeofSUGI_HDD_INFORMATION );

                Logger.Information("GetHDDInformation " + fiBufResult[index].hd_LocNumber + ", " + fiBufResult[index].hd_PowerStatus + ", " + fiBufResult[index].hd_PresenceStatus);
              }

              status = OP_SUCCESS;
            } 
            else 
            {
              Logger.Error("getHddInformation sugi_getHDDInformation failed(" + status.ToString() + ")");
            }
          }
          catch(Exception ex)
          {
            Logger.ExceptionError(ex);
            status = OP_FAILURE;
          }
          finally
          {
            try
            {
              Marshal.FreeCoTaskMem( pStart );
            }
            catch(Exception ex)
            {
              Logger.ExceptionError(ex);
            }

            // Close
            sugi_close(hDevice);  // ハンドルを開放する
          }

          return(status);
        }

        /// <summary>
        /// Sets one bay's power, or all bays if HDD_ALL is passed through; the native status is
        /// returned unchanged, so invalid values come back as codes such as INVALID_LOCATION or
        /// INVALID_HDD_POWER_VALUE.
        /// </summary>
        public int setHddPower(SUGI_HDD_LOCATION loc, SUGI_HDD_POWER power) 
        {
          int status = 0;
          
          // Open
          IntPtr hDevice = new IntPtr();
          status = sugi_open(hw_platform, ref hDevice);                                 // ハンドルを取得する
          if(status != OP_SUCCESS)
          {
            Logger.Error("setHddPower sugi_open failed(" + status.ToString() + ")");
            return(status);
          }

          try 
          {
            // The request is logged after the call whether or not it succeeded; failures are
            // logged separately below.
            status = sugi_setHDDPower(hDevice, loc, power);
            Logger.Information("SetHddPower " + loc + " = " + power);
            if(status == OP_SUCCESS) 
            {
              status = OP_SUCCESS;
            } 
            else 
            {
              Logger.Error("setHddPower sugi_setHDDPower failed(" + status.ToString() + ")");
            }
          }
          catch(Exception ex)
          {
            Logger.ExceptionError(ex);
          }
          finally
          {
            // Close
            sugi_close(hDevice);                                                        // ハンドルを開放する
          }

          return(status);
        }

        /// <summary>
        /// Reports the power-button state through pwr_btn_status and returns the native status, or
        /// the sugi_open status if the open fails.
        /// </summary>
        public int getPowerButtonStatus(ref SUGI_BUTTON_STATUS pwr_btn_status)
        {
          // Set before opening, so a failed open leaves the caller with BN_UNKNOWN.
          pwr_btn_status = SUGI_BUTTON_STATUS.BN_UNKNOWN;

          // Open
          int status = 0;
          IntPtr hDevice = new IntPtr();
          status = sugi_open(hw_platform, ref hDevice);
          if( status != 1 )
          {
            Logger.Error("getPowerButtonStatus() : sugi_open() failed(" + status.ToString() + ")");
            return( status );
          }
          
          // The native call writes straight into the caller's variable, so on failure it may hold
          // whatever the library left there.
          status = sugi_getPowerButtonStatus(hDevice, ref pwr_btn_status);
          if( status != OP_SUCCESS )
          {
            Logger.Error("getPowerButtonStatus() : sugi_getPowerButtonStatus() failed(" + status.ToString() + ")");
          }

          // Close
          sugi_close(hDevice);

          // No try block surrounds the native call; the handle is closed on the normal path before
          // returning.
          return( status );
        }

        /// <summary>
        /// Sets the CMOS AC-recovery behaviour and returns the native status, for example
        /// INVALID_ACPOWER_VALUE for a rejected value, after closing the handle in the finally
        /// block.
        /// </summary>
        public int setCMOSACPower(SUGI_CMOS_ACPOWER power) 
        {
            int                 status              = 0;

            // Open
            IntPtr              hDevice             = new IntPtr();
            status = sugi_open(hw_platform, ref hDevice);                                 // ハンドルを取得する
            if(status != OP_SUCCESS)
            {
              Logger.Error("setCMOSACPower sugi_open failed(" + status.ToString() + ")");
              return(status);
            }
            
            try 
            {
                // The chosen value is logged after the call whatever its result; a failure adds a
                // separate error line.
                status = sugi_setCMOSACpower(hDevice, power);
                Logger.Information("SetCMOSACPower = " + power );
                if(status == OP_SUCCESS) 
                {
                    status = OP_SUCCESS;
                } 
                else 
                {
                    Logger.Error("setCMOSACPower sugi_setCMOSACpower failed(" + status.ToString() + ")");
                }
            }
            catch(Exception ex)
            {
              Logger.ExceptionError(ex);
            }
            finally
            {
              // Close
              sugi_close(hDevice);                                                        // ハンドルを開放する
            }

            return( status );
        }

        /// <summary>
        /// Reads the CMOS settings into a single struct instead of an array, using the same
        /// allocate, read, unpack and free sequence as the array readers; fiBufResult is
        /// overwritten only on success.
        /// </summary>
        public int getCMOSInformation(ref SUGI_CMOS_INFORMATION fiBufResult) 
        {
            int                 status              = 0;

            // Open
            IntPtr              hDevice             = new IntPtr();
            status = sugi_open(hw_platform, ref hDevice);                                 // ハンドルを取得する
            if(status != OP_SUCCESS)
            {
              Logger.Error("getCMOSInformation sugi_open failed(" + status.ToString() + ")");
              return(status);
            }

            // Three int-sized enums make 12 bytes, and one record is requested, so the buffer size
            // equals the struct size.
            int                 sizeofSUGI_CMOS_INFORMATION         = Marshal.SizeOf( typeof( SUGI_CMOS_INFORMATION ) );
            int                 buffSize_CMOS_INFORMATION           = sizeofSUGI_CMOS_INFORMATION;
            IntPtr              pBuff                               = Marshal.AllocCoTaskMem( sizeofSUGI_CMOS_INFORMATION );

            IntPtr              pStart                              = pBuff;

            try 
            {
                // Unlike the location-based reads, this call takes no location; a non-success code
                // is returned as is.
                status = sugi_getCMOSInformation(hDevice, pBuff, buffSize_CMOS_INFORMATION);
                if ( status == OP_SUCCESS ) 
                {
                    fiBufResult = new SUGI_CMOS_INFORMATION();
                    // Copies the record out of unmanaged memory before the finally block frees the
                    // buffer.
                    fiBufResult = (SUGI_CMOS_INFORMATION)Marshal.PtrToStructure( pBuff, typeof( SUGI_CMOS_INFORMATION )  );

                    Logger.Information("GetCMOSInformation " + fiBufResult.acpower + ", " + fiBufResult.wol + ", " + fiBufResult.Gbe_lan_boot);

                    status = OP_SUCCESS;
                } 
                else 
                {
                    Logger.Error("getCMOSInformation sugi_getCMOSInformation failed(" + status.ToString() + ")");
                }
            }
            catch(Exception ex)
            {
              Logger.ExceptionError(ex);
              // An exception during unpacking is reported as OP_FAILURE; the buffer is still freed
              // and the handle closed below.
              status = OP_FAILURE;
            }
            finally
            {
              try 
              {
                Marshal.FreeCoTaskMem( pStart );
              }
              catch(Exception ex)
              {
                Logger.ExceptionError(ex);
              }

              // Close
              sugi_close(hDevice);  // ハンドルを開放する
            }
                

            return( status );
        }
    }
}
