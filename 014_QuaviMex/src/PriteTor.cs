using System;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using SelreNex;
using LanbeLixLibrary;

namespace QuaviMex {
    /// <summary>
    /// NASのプラットフォームの列挙型
    /// </summary>
    public enum BT_NAS_PLATFORM {
        /// <summary>
        /// 不明
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// まつ
        /// </summary>
        MATSU,
        /// <summary>
        /// きり
        /// </summary>
        KIRI,
        /// <summary>
        /// すぎ
        /// </summary>
        SUGI,
        /// <summary>
        /// BIOS and DEBUG take their values from position after SUGI, so BIOS is 4 and DEBUG is 5.
        /// The interface is IDispatch-based, so getPlatform hands this value across COM as a plain
        /// integer. Inserting a member above these two shifts both values for every caller.
        /// </summary>
        BIOS,
        DEBUG
    }

    /// <summary>
    /// 本体温度情報
    /// </summary>
    public enum BT_TEMP_LOCATION {
        /// <summary>
        /// 指定なし
        /// </summary>
        TL_IGNORE = 0,
        /// <summary>
        /// CPU1
        /// </summary>
        TL_CPU1,
        /// <summary>
        /// CPU2
        /// </summary>
        TL_CPU2,
        /// <summary>
        /// システム
        /// </summary>
        TL_SYSTEM,
        /// <summary>
        /// システム2
        /// </summary>
        TL_SYSTEM2,
        /// <summary>
        /// HDD1
        /// </summary>
        TL_HDD1,
        /// <summary>
        /// HDD2
        /// </summary>
        TL_HDD2,
    }

    /// <summary>
    /// 本体温度情報
    /// </summary>
    public struct BT_TEMP_INFORMATION {
        /// <summary>
        /// 温度位置
        /// </summary>
        public BT_TEMP_LOCATION location;
        /// <summary>
        /// 温度
        /// </summary>
        public int temp;
    }

    /// <summary>
    /// ファンの場所
    /// </summary>
    public enum BT_FAN_LOCATION {
        /// <summary>
        /// 指定なし
        /// </summary>
        FL_IGNORE = 0,
        /// <summary>
        /// 左背面
        /// </summary>
        FL_LEFT_REAR,
        /// <summary>
        /// 右背面
        /// </summary>
        FL_RIGHT_REAR,
        /// <summary>
        /// ベイ1
        /// </summary>
        FL_BAY1,
        /// <summary>
        /// ベイ2
        /// </summary>
        FL_BAY2,
        /// <summary>
        /// なし
        /// </summary>
        FL_NONE,
        /// <summary>
        /// システム1
        /// </summary>
        FL_SYSTEM1,
        /// <summary>
        /// システム2
        /// </summary>
        FL_SYSTEM2,
        /// <summary>
        /// システム3
        /// </summary>
        FL_SYSTEM3,
    }

    /// <summary>
    /// ファンの情報
    /// </summary>
    public struct BT_FAN_INFORMATION {
        /// <summary>
        /// 場所
        /// </summary>
        public BT_FAN_LOCATION location;
        /// <summary>
        /// 回転数
        /// </summary>
        public uint speed;
    }

    /// <summary>
    /// ファン回転数
    /// </summary>
    public enum BT_FAN_SPEED {
        /// <summary>
        /// 停止
        /// </summary>
        FS_STOP = 0,
        /// <summary>
        /// FS_STOP is 0 and each speed counts up by one in declaration order, ending at FS_FULL =
        /// 5. A caller of setFanSpeed relies on this numbering, so add new steps only at the end.
        /// </summary>
        FS_LOWEST,
        FS_SLOW,
        FS_MIDDLE,
        FS_HIGH,
        FS_FULL,
    }

    /// <summary>
    /// PSUの状態
    /// </summary>
    public enum BT_PSU_STATUS {
        /// <summary>
        /// Zero is the ignore value here, as in the other status enums. A default-initialised field
        /// or out value therefore reads as PS_IGNORE rather than as a real power supply state.
        /// </summary>
        PS_IGNORE = 0,
        PS_UNKNOW,
        PS_FINE,
        PS_BROKEN,
    }

    /// <summary>
    /// HDDの状態
    /// </summary>
    public enum BT_HDD_STATUS {
        /// <summary>
        /// The same zero-as-ignore rule applies: HS_PRESENCE is 1 and HS_ABSENCE is 2.
        /// </summary>
        HS_IGNORE = 0,
        HS_PRESENCE,
        HS_ABSENCE,
    }

    /// <summary>
    /// HDDの電源
    /// </summary>
    public enum BT_HDD_POWER {
        /// <summary>
        /// HP_IGNORE is 0, so a new BT_HDD_INFORMATION reports its power field as ignored until it
        /// is set.
        /// </summary>
        HP_IGNORE = 0,
        HP_POWER_ON,
        HP_POWER_OFF,
    }

    /// <summary>
    /// HDDの場所
    /// </summary>
    public enum BT_HDD_LOCATION {
        /// <summary>
        /// HL_HDD1 through HL_HDD12 take the values 1 through 12, so a bay number equals its enum
        /// value. For example, bay 7 is (BT_HDD_LOCATION)7.
        /// </summary>
        HL_IGNORE = 0,
        HL_HDD1,
        HL_HDD2,
        HL_HDD3,
        HL_HDD4,
        HL_HDD5,
        HL_HDD6,
        HL_HDD7,
        HL_HDD8,
        HL_HDD9,
        HL_HDD10,
        HL_HDD11,
        HL_HDD12,
        /// <summary>
        /// HL_ALL is 13, one past the last bay. Code that treats HL_HDD12 as the upper bound of a
        /// bay range has to handle 13 on its own.
        /// </summary>
        HL_ALL
    }

    /// <summary>
    /// HDDのエラーLED状態
    /// </summary>
    public enum BT_HDD_ERR_LED {
        /// <summary>
        /// HEL_IGNORE is 0, so a zeroed value means "no change requested" rather than "off".
        /// </summary>
        HEL_IGNORE = 0,
        HEL_OFF,
        HEL_ON,
    }

    /// <summary>
    /// HDDのエラー状態
    /// </summary>
    public enum BT_HDD_ERR_STTS {
        /// <summary>
        /// HES_UNKNOW (1) and HES_NORMAL (2) are separate values. A check for a healthy disk must
        /// test HES_NORMAL itself, not merely "not HES_FAIL".
        /// </summary>
        HES_IGNORE = 0,
        HES_UNKNOW,
        HES_NORMAL,
        HES_FAIL
    }

    /// <summary>
    /// HDDの情報
    /// </summary>
    public struct BT_HDD_INFORMATION {
        /// <summary>
        /// 位置
        /// </summary>
        public BT_HDD_LOCATION location;
        /// <summary>
        /// 電源ON/OFF
        /// </summary>
        public BT_HDD_POWER power;
        /// <summary>
        /// 装填状態
        /// </summary>
        public BT_HDD_STATUS presence;
        /// <summary>
        /// 容量
        /// </summary>
        public Int64 hd_Capacity;
        /// <summary>
        /// モデル名
        /// </summary>
        public string hd_ModelName;
        /// <summary>
        /// エラー状態
        /// </summary>
        public BT_HDD_ERR_STTS errstatus;
    }

    /// <summary>
    /// PDの状態
    /// </summary>
    public enum BT_MCI_PD_STATE {
        /// <summary>
        /// PDS_IGNORE is 0, so a freshly created BT_MCI_PD_INFORMATION carries it in state until
        /// the field is filled.
        /// </summary>
        PDS_IGNORE = 0,
        PDS_UNKNOWN,
        PDS_ONLINE,
        PDS_UNCONFIGUREDGOOD,
        PDS_HOTSPARE,
        PDS_FAILED,
        PDS_REBUILD,
        PDS_UNCONFIGUREDBAD,
        PDS_MISSING,
        PDS_OFFLINE
    }

    /// <summary>
    /// システム電源項目列挙型
    /// </summary>
    public enum BT_SYS_POWER_LED {
        /// <summary>
        /// SPL_IGNORE is 0; SPL_OFF is 1, SPL_ON is 2 and SPL_BLINK is 3.
        /// </summary>
        SPL_IGNORE = 0,
        SPL_OFF,
        SPL_ON,
        SPL_BLINK
    }

    /// <summary>
    /// HDD LED項目列挙型
    /// </summary>
    [Flags]
    public enum BT_HDD_LED_ITEM {
        /// <summary>
        /// OFF is 0, and HasFlag(OFF) is always true for any value. Test for "no disks" with
        /// equality instead.
        /// </summary>
        OFF = 0x0000,
        /// <summary>
        /// Each disk owns one bit: DISKn = 1 &lt;&lt; (n - 1). For example, DISK5 = 1 &lt;&lt; 4 =
        /// 0x0010. The _power and _error arguments of setHddLedOnOff accept OR-combined sets such
        /// as DISK1 | DISK3 = 0x0005.
        /// </summary>
        DISK1 = 0x0001,
        DISK2 = 0x0002,
        DISK3 = 0x0004,
        DISK4 = 0x0008,
        DISK5 = 0x0010,
        DISK6 = 0x0020,
        DISK7 = 0x0040,
        DISK8 = 0x0080,
        DISK9 = 0x0100,
        DISK10 = 0x0200,
        DISK11 = 0x0400,
        DISK12 = 0x0800,
        /// <summary>
        /// All sets all 16 low bits, including four above DISK12 (0x0800). Intersecting a value
        /// with All therefore keeps every defined disk; for example, All &amp; (DISK2 | DISK12) =
        /// 0x0802.
        /// </summary>
        All = 0xFFFF
    }

    /// <summary>
    /// LED項目列挙型
    /// </summary>
    [Flags]
    public enum BT_LED_ITEM {
        /// <summary>
        /// OFF is 0 and HasFlag(OFF) is always true, so compare with equality. The other items are
        /// single bits that can be OR-combined into one argument, e.g. POWER | ERROR = 0x0009.
        /// </summary>
        OFF = 0x00000000,
        POWER = 0x00000001,
        POWER2 = 0x00000002,
        INFO = 0x00000004,
        ERROR = 0x00000008,
        LINK = 0x00000010,
        FUNC = 0x00000020,
        /// <summary>
        /// LCDRED, LCDGREEN and LCDBLUE are independent bits. Together they form 0x01C0, passed as
        /// a single BT_LED_ITEM.
        /// </summary>
        LCDRED = 0x00000040,
        LCDGREEN = 0x00000080,
        LCDBLUE = 0x00000100,
        /// <summary>
        /// HDDPOWER and HDDERROR are bits of this enum. They are separate from the per-disk
        /// BT_HDD_LED_ITEM sets that setHddLedOnOff takes.
        /// </summary>
        HDDPOWER = 0x00000200,
        HDDERROR = 0x00000400,
    }

    /// <summary>
    /// LCD項目列挙型
    /// </summary>
    [Flags]
    public enum BT_LCD_ITEM {
        /// <summary>
        /// Display items are bits, and OFF (0) is the empty set.
        /// </summary>
        OFF = 0x00000000,
        LINKSPEED = 0x00000001,
        HOSTNAME = 0x00000002,
        IPADDRESS = 0x00000004,
        RAIDMODE = 0x00000008,
        DATE = 0x00000010,
        DISKCAPACITY = 0x00000020,
        /// <summary>
        /// BUFFER0 through BUFFER7 follow the pattern BUFFERn = 0x40 &lt;&lt; n; for example,
        /// BUFFER3 = 0x0200. These items are what setLcdBuffer writes and setLcdDisplayBuffer
        /// shows.
        /// </summary>
        BUFFER0 = 0x00000040,
        BUFFER1 = 0x00000080,
        BUFFER2 = 0x00000100,
        BUFFER3 = 0x00000200,
        BUFFER4 = 0x00000400,
        BUFFER5 = 0x00000800,
        BUFFER6 = 0x00001000,
        BUFFER7 = 0x00002000,
    }

    /// <summary>
    /// CMOS WOLの設定を表します。
    /// </summary>
    public enum BT_CMOS_WOL {
        /// <summary>
        /// CW_UNKNOWN is 0, so an unread CMOS setting defaults to unknown rather than to enabled or
        /// disabled.
        /// </summary>
        CW_UNKNOWN = 0,
        CW_ENABLE,
        CW_DISABLE
    }

    /// <summary>
    /// 物理ドライブの情報
    /// </summary>
    public struct BT_MCI_PD_INFORMATION {

        /// <summary>
        /// WWN
        /// </summary>
        public string wwn;
        /// <summary>
        /// 温度
        /// </summary>
        public int temperature;
        /// <summary>
        /// メディアエラーカウント
        /// </summary>
        public UInt32 mediaErrorCount;
        /// <summary>
        /// その他エラーカウント
        /// </summary>
        public UInt32 otherErrorCount;
        /// <summary>
        /// 状態
        /// </summary>
        public BT_MCI_PD_STATE state;
        /// <summary>
        /// 論理ドライブで使用中か
        /// </summary>
        public Boolean isLogicalDrive;

        /// <summary>
        /// 論理ドライブ＜ディスクグループ＞
        /// </summary>
        public int logicalDriveDiskGroup;

        /// <summary>
        /// 製品名
        /// </summary>
        public String productName;

        /// <summary>
        /// RawSize
        /// </summary>
        public double rawSize;

        /// <summary>
        /// SectorSize
        /// </summary>
        public int SectorSize;

        /// <summary>
        /// TotalSize
        /// </summary>
        public ulong TotalSectorSize;
    }

    /// <summary>
    /// LDの状態
    /// </summary>
    public enum BT_MCI_LD_STATE {
        /// <summary>
        /// PLS_REBUILD (5), PLS_REBUILD1 (6) and PLS_REBUILD2 (7) are distinct values. A check for
        /// "rebuilding" has to cover all three. PLS_DEGRADED and PLS_PARTIALDEGRADED likewise
        /// differ (3 and 4).
        /// </summary>
        PLS_IGNORE = 0,
        PLS_UNKNOWN,
        PLS_OPTIMAL,
        PLS_DEGRADED,
        PLS_PARTIALDEGRADED,
        PLS_REBUILD,
        PLS_REBUILD1,
        PLS_REBUILD2,
        PLS_FAILED,
        PLS_OFFLINE
    }

    /// <summary>
    /// 論理ドライブ情報
    /// </summary>
    public struct BT_MCI_LD_INFORMATION {
        /// <summary>
        /// 状態
        /// </summary>
        public BT_MCI_LD_STATE state;
        /// <summary>
        /// クイック初期化
        /// </summary>
        public bool initialize;
        /// <summary>
        /// 整合性チェック
        /// </summary>
        public bool checkConsistency;
        /// <summary>
        /// マイグレーション
        /// </summary>
        public bool migration;
    }

    /// <summary>
    ///  RAID型列挙型
    /// </summary>
    public enum BT_RAID_MODE {
        /// <summary>
        /// Member values are positions, not RAID levels: RAID_5 is 4, RAID_6 is 5 and RAID_10 is 6.
        /// Convert explicitly when a level number is needed, for example for the uint raidType of
        /// createRaid.
        /// </summary>
        RAID_UNKNOWN = 0,
        RAID_0,
        RAID_1,
        RAID_3,
        RAID_5,
        RAID_6,
        RAID_10,
    }

    /// <summary>
    /// LCD表示切替方式
    /// </summary>
    public enum BT_LCD_CHANGE_MODE {
        /// <summary>
        /// オート
        /// </summary>
        AUTO = 0,
        /// <summary>
        /// ボタン
        /// </summary>
        BUTTON,
    }

    /// <summary>
    /// SMARTの情報
    /// </summary>
    public struct BT_SMART_DRIVE_DATA {
        /// <summary>
        /// HDD番号
        /// </summary>
        public int hddNo;
        /// <summary>
        /// smart判定
        /// </summary>
        public bool isGood;
        /// <summary>
        /// イベントログメッセージ
        /// </summary>
        public string eventLogMessage;
        /// <summary>
        /// 判定メッセージ
        /// </summary>
        public string testResult;

        /// <summary>
        /// 一覧
        /// </summary>
        public BT_SMART_ITEM[] itemList;
    }

    /// <summary>
    /// SMARTのアイテム
    /// </summary>
    public struct BT_SMART_ITEM {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        /// <summary>
        /// 名前
        /// </summary>
        public string name;
        /// <summary>
        /// フラグ
        /// </summary>
        public string flag;
        /// <summary>
        /// 値
        /// </summary>
        public int value;
        /// <summary>
        /// 最悪値
        /// </summary>
        public int worst;
        /// <summary>
        /// しきい値
        /// </summary>
        public int thresh;
        /// <summary>
        /// タイプ
        /// </summary>
        public string type;
        /// <summary>
        /// 更新頻度
        /// </summary>
        public string updated;
        /// <summary>
        /// 故障状態
        /// </summary>
        public string whenfailed;
        /// <summary>
        /// rawデータ
        /// </summary>
        public string rawvalue;
    }

    /// <summary>
    /// AOP通信用インタフェース
    /// </summary>
    [Guid("FD73503F-FB8E-4b44-8D4C-AA676D7E9774"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPriteTor {
        /// <summary>
        /// プラットフォームを取得します。
        /// </summary>
        /// <param name="_platform">プラットフォームの列挙型</param>
        void getPlatform(
            [Out] out BT_NAS_PLATFORM _platform
            );

        /// <summary>
        /// プロダクトIDを取得します。
        /// </summary>
        /// <param name="_id">プロダクトID</param>
        /// <returns>正常取得か</returns>
        bool getProductID(
            [MarshalAs(UnmanagedType.LPWStr), Out] out string _id
            );

        /// <summary>
        /// モデル名を取得します。
        /// </summary>
        /// <param name="_name">モデル名</param>
        /// <returns>正常取得か</returns>
        bool getModelName(
            [MarshalAs(UnmanagedType.LPWStr), Out] out string _name
            );

        /// <summary>
        /// 最大HDD数を取得します。
        /// </summary>
        /// <param name="_num">最大HDD数</param>
        /// <returns>正常取得か</returns>
        bool getMaxHdd(
            [MarshalAs(UnmanagedType.I4), Out] out int _num
            );

        /// <summary>
        /// ファン数を取得します。
        /// </summary>
        /// <param name="_num">ファン数</param>
        /// <returns>正常取得か</returns>
        bool getNumberOfFan(
            [MarshalAs(UnmanagedType.I4), Out] out int _num
            );

        /// <summary>
        /// HDDの温度上限値を取得します。
        /// </summary>
        /// <param name="_temp">HDDの温度上限値</param>
        /// <returns>正常取得か</returns>
        bool getMaxDriveTemperature(
            [MarshalAs(UnmanagedType.I4), Out] out int _temp
            );

        /// <summary>
        /// CPUの温度上限値を取得します。
        /// </summary>
        /// <param name="_temp">CPUの温度上限値</param>
        /// <returns>正常取得か</returns>
        bool getMaxCpuTemperature(
            [MarshalAs(UnmanagedType.I4), Out] out int _temp
            );

        /// <summary>
        /// 温度情報を取得します。
        /// </summary>
        /// <param name="_strTi">温度情報</param>
        /// <returns>正常取得か</returns>
        bool getTemperatureInformation([MarshalAs(UnmanagedType.LPWStr), Out] out string _strTi);

        /// <summary>
        /// ファンの最低回転数を取得します。
        /// </summary>
        /// <param name="_speed">ファンの最低回転数</param>
        /// <returns>正常取得か</returns>
        bool getMinFanSpeed(
            [MarshalAs(UnmanagedType.U4), Out] out UInt32 _speed
            );

        /// <summary>
        /// ファンの情報を取得します。
        /// </summary>
        /// <param name="_strFi">ファンの情報</param>
        /// <returns>正常取得か</returns>
        bool getFanInformation([MarshalAs(UnmanagedType.LPWStr), Out] out string _strFi);

        /// <summary>
        /// ファンの回転数を取得します。
        /// </summary>
        /// <param name="_strFs">ファン回転数</param>
        /// <returns>正常取得か</returns>
        bool getFanSpeed(
            [MarshalAs(UnmanagedType.LPWStr), Out] out string _strFs
            );

        /// <summary>
        /// ファンの速さを設定します。
        /// </summary>
        /// <param name="_fan_speed">ファン回転数</param>
        /// <returns>設定が成功したか</returns>
        bool setFanSpeed(BT_FAN_SPEED _fan_speed);

        /// <summary>
        /// ファン回転数がFS_STOPに設定されたかどうかを取得します。
        /// </summary>
        /// <param name="_stop">停止したかどうか[true:停止した/false:していない]</param>
        /// <returns>正常取得か</returns>
        bool isFanSetStop(
            [Out] out bool _stop
            );

        /// <summary>
        /// パワーサプライの状態を取得します。
        /// </summary>
        /// <param name="_state">状態</param>
        /// <returns>正常取得か</returns>
        bool getPsuStatus(
            [Out] out BT_PSU_STATUS _state
            );

        /// <summary>
        /// ハードディスクドライブの情報を取得します。
        /// </summary>
        /// <param name="_strHi">ハードディスクドライブの情報</param>
        /// <returns>正常取得か</returns>
        bool getHddInformation(
            [MarshalAs(UnmanagedType.LPWStr), Out] out string _strHi
            );

        /// <summary>
        /// 物理ディスクの情報を取得します。
        /// </summary>
        /// <param name="_strPdi">物理ディスクの情報</param>
        /// <returns>正常取得か</returns>
        bool getPDInformation(
            [Out] out string _strPdi
            );

        /// <summary>
        /// 論理ディスクの情報を取得します。
        /// </summary>
        /// <param name="_strLdi">論理ディスクの情報</param>
        /// <returns>正常取得か</returns>
        bool getLDInformation(
            [Out] out string _strLdi
            );

        /// <summary>
        /// 電源ボタンの状態を取得します。
        /// </summary>
        /// <param name="pwr_btn_status">[OUT]電源ボタンの状態</param>
        /// <returns>正常取得か</returns>
        bool getPowerButtonStatus(
           [Out] out BT_BUTTON_STATUS pwr_btn_status
           );

        /// <summary>
        /// CMOSの情報を取得します。
        /// </summary>
        /// <param name="_strCi">CMOSの情報</param>
        /// <returns>正常取得か</returns>
        bool getCMOSInformation(
            [Out] out string _strCi
            );

        /// <summary>
        /// CMOSの電源を設定します。
        /// </summary>
        /// <param name="_power">電源</param>
        /// <returns>設定が成功したか</returns>
        bool setCMOSACPower(
            BT_CMOS_ACPOWER _power
            );

        /// <summary>
        /// デバッグモードを設定します。
        /// </summary>
        /// <param name="onoff">オン・オフ</param>
        /// <returns>設定が成功したか</returns>
        bool setDebugMode(
            Boolean onoff
            );

        /// <summary>
        /// 指定した引数の値で、miconaplコマンドを実行します。
        /// </summary>
        /// <param name="_arg">指定した引数の値</param>
        /// <returns>コマンド実行が成功したか</returns>
        bool execMiconapl(
            [MarshalAs(UnmanagedType.LPWStr)] string _arg
            );

        /// <summary>
        /// シリアルポートの初期化を実行します。
        /// </summary>
        /// <returns>初期化が正常に終了したか</returns>
        bool initializeSerialPort();

        /// <summary>
        /// ハードウェアステータスLEDの停止シーケンスを実行します。
        /// </summary>
        /// <returns>正常に実行されたか</returns>
        bool bootEnd();

        /// <summary>
        /// LED状態をコントロールに渡します
        /// </summary>
        /// <param name="_item">LED項目</param>
        /// <returns>正常に実行されたか</returns>
        bool setLedMiconControl(
            BT_LED_ITEM _item
            );

        /// <summary>
        /// LED明度を制御モードに設定します。
        /// </summary>
        /// <param name="_item">LED項目</param>
        /// <returns>正常に実行されたか</returns>
        bool setLedOnOff(
            BT_LED_ITEM _item
            );

        /// <summary>
        /// LEDを点滅モードに設定します。
        /// </summary>
        /// <param name="_item">LED項目</param>
        /// <returns>正常に実行されたか</returns>
        bool setLedBlinkOnOff(
            BT_LED_ITEM _item
            );

        /// <summary>
        /// LED明度を設定します。
        /// </summary>
        /// <param name="_luminance">0以上29ステップを超えない数字</param>
        /// <returns>正常に実行されたか</returns>
        bool setLedLuminance(
            int _luminance
            );

        /// <summary>
        /// HDD LEDの点灯状態を設定します。
        /// </summary>
        /// <param name="_power">電源LED状態</param>
        /// <param name="_error">エラーLED状態</param>
        /// <returns>成功したか</returns>
        bool setHddLedOnOff(
            BT_HDD_LED_ITEM _power,
            BT_HDD_LED_ITEM _error
            );

        /// <summary>
        /// LCDモジュールの指定した項目のバッファへ文字列を書き込みます。
        /// </summary>
        /// <param name="_item">項目</param>
        /// <param name="_content">文字列</param>
        /// <returns>正常に書き込まれたか</returns>
        bool setLcdBuffer(
            BT_LCD_ITEM _item,
            string _content
            );

        /// <summary>
        /// LCDモジュールの表示項目を設定します。
        /// </summary>
        /// <param name="_item">項目</param>
        bool setLcdDisplayItem(
            BT_LCD_ITEM _item
            );

        /// <summary>
        /// LCDモジュールのバッファ文字列を表示させます。
        /// </summary>
        /// <param name="_item">項目</param>
        /// <returns>正常に実行されたか</returns>
        bool setLcdDisplayBuffer(
            BT_LCD_ITEM _item
            );

        /// <summary>
        /// LCD明度を設定します。
        /// </summary>
        /// <param name="_luminance">0以上29ステップを超えない数字</param>
        /// <returns>正常に実行されたか</returns>
        bool setLcdLuminance(
            int _luminance
            );

        /// <summary>
        /// LCD表示項目の切替方法を設定します。
        /// </summary>
        /// <param name="_mode">切替方法</param>
        /// <returns>正常に実行されたか</returns>
        bool setLcdChangeMode(
            BT_LCD_CHANGE_MODE _mode
            );


        /// <summary>
        /// HDDの電源を制御します。
        /// </summary>
        /// <param name="_loc">HDDの位置</param>
        /// <param name="_on">電源([true:ON]/[false:OFF])</param>
        /// <returns>正常に実行されたか</returns>
        bool setHddPower(
            BT_HDD_LOCATION _loc,
            bool _on
            );

        /// <summary>
        /// ブザーを鳴らします。
        /// </summary>
        /// <param name="_sound">音の種類</param>
        /// <returns>正常に実行されたか</returns>
        bool buzzerOn(
            BT_BUZZER_SOUND _sound
            );

        /// <summary>
        /// 再ビープ通知を開始する
        /// </summary>
        /// <returns>処理の成功:true/失敗:false</returns>
        bool imHereStart();

        /// <summary>
        /// 再ビープ通知を停止する
        /// </summary>
        /// <returns>処理の成功:true/失敗:false</returns>
        bool imHereStop();

        /// <summary>
        /// 指定した引数の値で、miconaplコマンドをExitCodeと結果参照付きで実行します。
        /// </summary>
        /// <param name="_arg">指定した引数の値</param>
        /// <param name="_exitcode">コマンド実行時のExitCode取得用</param>
        /// <param name="_standardoutput">コマンド実行時の標準出力取得用</param>
        /// <returns>コマンド実行が成功し、errorlevel=0で完了したか</returns>
        bool execMiconaplEx(
            string _arg,
            [Out, MarshalAs(UnmanagedType.I4)] out int _exitcode,
            [MarshalAs(UnmanagedType.LPWStr), Out] out string _standardoutput);

        /// <summary>
        /// (物理ドライブ)状態をUnconfiguredGoodに修正する
        /// </summary>
        /// <param name="_loc">HDDの位置</param>
        /// <returns>該当するデバイスが存在したか</returns>
        bool changePdUnconfiguredGood(
            BT_HDD_LOCATION _loc
            );

        /// <summary>
        /// ディスクを再スキャンする
        /// </summary>
        /// <returns>正常に処理がすみ、かつ戻り値0(正常)で完了したか</returns>
        bool rescanDisk();

        /// <summary>
        /// 論理ボリュームの項目を取得する
        /// </summary>
        /// <param name="_standardoutput">[out]コマンドの標準出力</param>
        /// <returns>ExitCodeによる正常終了判定結果</returns>
        bool getVolumeStatus(
            [Out] out string _standardoutput
            );

        /// <summary>
        /// ディスクの一覧を取得する
        /// </summary>
        /// <param name="_standardoutput">[out]コマンドの標準出力</param>
        /// <returns>ExitCodeによる正常終了判定結果</returns>
        bool getListDisk(
            [Out] out string _standardoutput
            );

        /// <summary>
        /// 指定したディスクの情報を取得する
        /// </summary>
        /// <param name="_diskNo">ディスク番号</param>
        /// <param name="_standardoutput">[out]コマンドの標準出力</param>
        /// <returns>ExitCodeによる正常終了判定結果</returns>
        bool getDetailDisk(
            uint _diskNo,
            [Out] out string _standardoutput
            );

        /// <summary>
        /// Volumeの容量を返します
        /// </summary>
        bool getRaidVolumeSize(
            [Out] out int size);

        /// <summary>
        /// RaidReservedSpaceModeを返します
        /// </summary>
        /// <param name="Rinfo">BT_RAID_MODE</param>
        /// <returns>rescode==0の結果</returns>
        bool getRaidMode(
            ref BT_RAID_MODE Rinfo
            );

        /// <summary>
        /// RAIDを構築する
        /// </summary>
        /// <returns>rescode==0の結果を返します</returns>
        bool createRaid(uint raidType, uint sizeType, uint sectorsizeType);

        /// <summary>
        /// ボリュームをフォーマットする
        /// </summary>
        /// <returns>rescode==0の結果を返します</returns>
        bool formatRaidVolume();

        /// <summary>
        /// ミラー解除を行う
        /// </summary>
        /// <returns>rescode==0の結果を返します</returns>
        bool cleanRaidVolume();

        /// <summary>
        /// RAIDBILDERを用いてRAIDを構築する
        /// </summary>
        /// <returns>rescode==0の結果を返します</returns>
        bool createRaidUseRaidBuilder();

        /// <summary>
        /// SMARTの情報を取得する
        /// </summary>
        bool getSmartInfomation(
            int hddNo,
            [Out] out string _strSmti
            );

        /// <summary>
        /// Softwareを初期化する
        /// </summary>
        bool setInitialize();

    }
}
