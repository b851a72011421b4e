/*
 * Declares the records and enumerations used to pass hardware state to COM clients: CMOS settings,
 * fans, drives, logical and physical RAID drives, SMART data and temperatures. The records use
 * sequential layout, so fields keep their declared order when marshalled. Most enums start with an
 * IGNORE or UNKNOWN member at value 0, so a default-initialized record field reads as that member.
 * BIOS_GET_HWM holds the key names for values read from an external executable, plus that
 * executable's path.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using SelreNex;

namespace BiosWrapperLibrary
{
  /// <summary>
  /// Each of the three settings defaults to its UNKNOWN member (0) until assigned.
  /// </summary>
  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_CMOS_INFORMATION
  {
    public BIOS_CMOS_ACPOWER acpower;
    public BIOS_CMOS_WOL wol;
    public BIOS_CMOS_GBE_LAN_BOOT Gbe_lan_boot;
  }

  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_FAN_INFORMATION
  {
    public BIOS_FAN_LOCATION location;
    public uint speed;
  }

  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_HDD_INFORMATION
  {
    public BIOS_HDD_LOCATION location;
    public BIOS_HDD_POWER power;
    public BIOS_HDD_STATUS presence;
    public long hd_Capacity;
    public string hd_ModelName;
    public BIOS_HDD_ERR_STTS errstatus;
  }

  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_LD_INFORMATION
  {
    public BIOS_LD_STATE state;
    public bool initialize;
    public bool checkConsistency;
    public bool migration;
  }

  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_PD_INFORMATION
  {
    public string wwn;
    public int temperature;
    public uint mediaErrorCount;
    public uint otherErrorCount;
    public BIOS_PD_STATE state;
    public bool isLogicalDrive;
    public int logicalDriveDiskGroup;
    public string productName;
    public double rawSize;
    /// <summary>
    /// Sectorsize and TotalSectorSize have the same types as GetDriveIdentifyInfo.SectorSize
    /// (Int32) and TotalSectorSize (UInt64), so values copy across without a cast.
    /// </summary>
    public int Sectorsize;
    public UInt64 TotalSectorSize;
  }

  /// <summary>
  /// hddNo, isGood, eventLogMessage and testResult match fields of SmartToolDriveData one for one;
  /// itemList stays null until it is assigned.
  /// </summary>
  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_SMART_DRIVE_DATA
  {
    public int hddNo;
    public bool isGood;         // NAS-1805
    public string eventLogMessage; // NAS-1805
    public string testResult;   // NAS-1897 SMART機能強化
    public BIOS_SMART_ITEM[] itemList;
  }

  /// <summary>
  /// Its ten fields have the same names and types as SmartToolItem, in the same order.
  /// </summary>
  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_SMART_ITEM
  {
    public int id;
    public string name;
    public string flag;
    public int value;
    public int worst;
    public int thresh;
    public string type;
    public string updated;
    public string whenfailed;
    public string rawvalue;
  }

  [StructLayout(LayoutKind.Sequential), ComVisible(true)]
  public struct BIOS_TEMP_INFORMATION
  {
    public BIOS_TEMP_LOCATION location;
    public int temp;
  }

  // 以下 VS2003 で定義されている Win-32 API の列挙体をこちらでも宣言する。
  public enum BIOS_HW_PLATFORM { BIOS_UNKNOWN, BIOS_PS306NAS, BIOS };

  /// <summary>
  /// Unlike the enums that follow, this enum and BIOS_HW_PLATFORM carry no ComVisible attribute.
  /// </summary>
  public enum DBG_BOX_KIND
  {
    BOX_NONE,
    BOX_GRAY,
    BOX_BLK1,
    BOX_BLK2
  } ;

  [ComVisible(true)]
  public enum BIOS_SYS_POWER_LED　// NAS-1710対応
  {
    SPL_IGNORE,
    SPL_OFF,
    SPL_ON,
    SPL_BLINK
  };

  // CMOS情報関係
  [ComVisible(true)]
  // AC自動給電型
  public enum BIOS_CMOS_ACPOWER　// NAS-1712対応
  {
    CA_POWER_UNKNOWN,
    CA_POWER_OFF,
    CA_POWER_ON,
    CA_LAST_STATE
  }

  [ComVisible(true)]
  // WOL設定
  public enum BIOS_CMOS_WOL
  {
    CW_UNKNOWN,
    CW_ENABLE,
    CW_DISABLE
  }

  [ComVisible(true)]
  // GbE LAN ブート
  public enum BIOS_CMOS_GBE_LAN_BOOT // NAS-1736対応
  {
    CG_UNKNOWN,
    CG_ENABLE,
    CG_DISABLE
  }

  [ComVisible(true)]
  // HDDのエラー状態
  public enum BIOS_HDD_ERR_STTS // NAS-1783対応
  {
    HES_IGNORE,
    HES_UNKNOW,
    HES_NORMAL,
    HES_FAIL
  }

  [ComVisible(true)]
  // 温度センサID
  public enum BIOS_TEMP_LOCATION
  {
    TL_IGNORE,
    TL_CPU1,
    TL_CPU2,
    TL_SYSTEM,
    TL_SYSTEM2,
    TL_HDD1,
    TL_HDD2
  }

  [ComVisible(true)]
  // ファンの生存申告ID
  public enum BIOS_FAN_LOCATION
  {
    FL_IGNORE,
    FL_LEFT_REAR,
    FL_RIGHT_REAR,
    FL_BAY1,
    FL_BAY2,
    FL_NONE,
    FL_SYSTEM1,
    FL_SYSTEM2,
    FL_SYSTEM3
  }

  /// <summary>
  /// The members ascend from FS_STOP (0) to FS_FULL (5).
  /// </summary>
  [ComVisible(true)]
  // ファンの回転数
  public enum BIOS_FAN_SPEED
  {
    FS_STOP,
    FS_LOWEST,
    FS_SLOW,
    FS_MIDDLE,
    FS_HIGH,
    FS_FULL
  }

  [ComVisible(true)]
  // ボタンの状態(押されていない～押されている)
  public enum BIOS_BUTTON_STATUS
  {
    BN_UNKNOWN,
    BN_NOT_PRESSED,
    BN_PRESSED
  }

  /// <summary>
  /// HL_HDD1 is 1, so drive n maps to value n up to HL_HDD12 (12), and HL_ALL comes next at 13.
  /// </summary>
  [ComVisible(true)]
  // ハードディスクの位置
  public enum BIOS_HDD_LOCATION
  {
    HL_IGNORE,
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
    HL_ALL
  }

  [ComVisible(true)]
  // ハードディスクの電源(OFF～ON)
  public enum BIOS_HDD_POWER
  {
    /// <summary>
    /// HP_POWER_ON is 1 and HP_POWER_OFF is 2.
    /// </summary>
    HP_IGNORE,
    HP_POWER_ON,
    HP_POWER_OFF
  }

  [ComVisible(true)]
  // ハードディスクの在席状態(挿入されていない～挿入されている)
  public enum BIOS_HDD_STATUS
  {
    HS_IGNORE,
    HS_PRESENCE,
    HS_ABSENCE
  }

  [ComVisible(true)]
  // 電源ユニットの状態(正常～異常)
  public enum BIOS_PSU_STATUS
  {
    PS_IGNORE,
    PS_UNKNOW,
    PS_FINE,
    PS_BROKEN
  }

  [ComVisible(true)]
  // HDD_ERR アラーム LEDの動作モード OFF ON
  public enum BIOS_HDD_ERR_LED
  {
    HEL_IGNORE,
    HEL_OFF,
    HEL_ON
  }

  /// <summary>
  /// The values are ordinals, not RAID level numbers; for example, RAID_5 is 4 and RAID_10 is 6.
  /// </summary>
  [ComVisible(true)]
  // RAID関連 
  public enum BIOS_RAID_MODE
  {
    RAID_UNKNOWN,
    RAID_0,
    RAID_1,
    RAID_3,
    RAID_5,
    RAID_6,
    RAID_10
  }

  [ComVisible(true)]
  //　RAID内 LD Stateの取り得る状態 
  public enum BIOS_LD_STATE
  {
    PLS_IGNORE,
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

  [ComVisible(true)]
  //　RAID内 HDD Stateの取り得る状態 
  public enum BIOS_PD_STATE
  {
    PDS_IGNORE,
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
  /// This struct is used only as a holder for constants and has no instance fields.
  /// </summary>
  public struct BIOS_GET_HWM
  {
    // Get_HWM.exe(BiosGetHWM.exe)で取得する値の定義
    public const string CPUTMP = "CpuTmp";      // CPU温度
    public const string SYS1TMP = "Sys1Tmp";    // システム温度1
    public const string SYS2TMP = "Sys2Tmp";    // システム温度2
    public const string CPUFAN = "CpuFan";      // CPU FAN周速1
    public const string SYS1FAN = "Sys1Fan";    // CPU FAN周速2
    public const string SYS2FAN = "Sys2Fan";    // CPU FAN周速3
    public const string VERSION = "Version";    // Get_HWM.exe バージョン

    /// <summary>
    /// The path is computed once, when the type is first used. If SystemDrive is unset, the null
    /// concatenates as empty and the path begins at "/Program Files (x86)".
    /// </summary>
    public static readonly string ExeFile = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/BiosGetHWM.exe";
  }
}
