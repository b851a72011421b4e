/*
 * Status enumerations for system, temperature, CMOS AC power, online update, disk volume and disk
 * detail states. Four of the six start at Unknown = 0, so an unset field reads as unknown, while
 * the two disk enums start at Normal = 0.
 */
using MiriNex;

namespace LorreRio
{
    /// <summary>
    /// システム-ステータス
    /// </summary>
    public enum SystemStatus
    {
        Unknown = 0,
        Normal,
        Error
    }

    /// <summary>
    /// 温度ステータス
    /// </summary>
    public enum TemperatureStatus
    {
        Unknown = 0,
        Normal,
        Info,
        Error
    }

    /// <summary>
    /// CMOS電源ステータス
    /// </summary>
    public enum CMOSACPowerStatus
    {
        Unknown = 0,
        PowerOff,
        PowerOn,
        LastState,
    }

    /// <summary>
    /// オンラインアップデート状態
    /// </summary>
    public enum OnlineUpdateStatus
    {
        Unknown = 0,
        Checking,
        Downloading,
        Extracting,
        Finished,
    }

    /// <summary>
    /// ディスク状態
    /// </summary>
    public enum DiskVolumeStatus
    {
        /// <summary>
        /// A zero-initialized field of this type reads as Normal, because this enum has no Unknown
        /// member.
        /// </summary>
        Normal = 0,
        Degrade,
        Rebuilding,
        Checking,
        Migration,
        Rebuilding1,
        Rebuilding2
    }

    /// <summary>
    /// ディスク詳細状態
    /// </summary>
    public enum DiskStatusDetail
    {
        Normal = 0,
        ConnectionError,
        StatusError
    }
}
