using System;

namespace MiriNex
{
	/// <summary>
	/// A structure for managing error and information status
	/// </summary>
	public class ValbetiaErrorStructDetail
    {
        /// <summary>
        /// Notification type : information
        /// </summary>
        public const int EI_NOTIFICATION_INFO = 0;

        /// <summary>
        /// Notification type : error
        /// </summary>
        public const int EI_NOTIFICATION_ERROR = 1;

        /// <summary>
        /// Display code : fan failure
        /// </summary>
        public const byte ERRORCODE_FAN_FAILURE = 11;

        /// <summary>
        /// Display code : Due to cooling failure.
        /// </summary>
        public const byte ERRORCODE_COOLING_FAILURE = 12;

        /// <summary>
        /// Display code : hdd not found
        /// </summary>
        public const byte ERRORCODE_HDD_NOTFOUND = 16;

        /// <summary>
        /// Display code : hdd broken
        /// </summary>
        public const byte ERRORCODE_HDD_BROKEN = 30;

        /// <summary>
        /// Display code : psu failure.
        /// </summary>
        public const byte ERRORCODE_PSU_FAILURE = 31;

        /// <summary>
        /// Display code : S.M.A.R.T. states error
        /// </summary>
        public const byte ERRORCODE_HDD_SMART_ERROR = 90;

        /// <summary>
        /// Display code : Dynamic task group start processing
        /// </summary>
        public const byte INFOCODE_STARTINGTERA = 1;

        /// <summary>
        /// Display code : Too hot
        /// </summary>
        public const byte INFOCODE_TOOHOT = 10;

        /// <summary>
        /// Display code : Defective sector NG ( hdd bad )
        /// </summary>
        public const byte INFOCODE_HDD_BADSECTORS = 11;

        /// <summary>
        /// Display code : degrade mode, RAID NG
        /// </summary>
        public const byte INFOCODE_DEGRADEMODE = 12;

        /// <summary>
        /// Display code : raid check running
        /// </summary>
        public const byte INFOCODE_ARRAY_CHECK = 14;

        /// <summary>
        /// Display code : raid rebuild running
        /// </summary>
        public const byte INFOCODE_ARRAY_REBUILD = 18;

        /// <summary>
        /// Display code : synology replication fail
        /// </summary>
        public const byte INFOCODE_REPLICATION_FAILURE = 33;

        /// <summary>
        /// Display code : Read Make Multiple processing
        /// </summary>
        public const byte INFOCODE_RMM_PROCESSING = 46;

        /// <summary>
        /// Display code : Do not power off processing
        /// </summary>
        public const byte INFOCODE_DONTPOWEROFF = 47;

        /// <summary>
        /// Display code : New firmware available
        /// </summary>
        public const byte INFOCODE_NEW_FIRMWARE = 52;

        /// <summary>
        /// Display code : Backup ErrorProcess
        /// </summary>
        public const byte INFOCODE_BACKUP_FAILURE = 54;

        /// <summary>
        /// Display code : Windows Backup ErrorProcess
        /// </summary>
        public const byte INFOCODE_WINDOWS_BACKUP_FAILURE = 154;

        /// <summary>
        /// Display code : Message for free LCD.
        /// </summary>
        public const byte LCDFREEMSG_CODE = 250;

        /// <summary>
        /// Notification type
        /// </summary>
        private int ei;

        /// <summary>
        /// error code
        /// </summary>
        private byte code;

        /// <summary>
        /// Resource type
        /// </summary>
        private TargetType targetType;

        /// <summary>
        /// Resource number
        /// </summary>
        private int target;

        /// <summary>
        /// Is it an error recovery?
        /// </summary>
        private bool errorRecovery;

        /// <summary>
        /// occurrence date and time
        /// </summary>
        private DateTime occurrenceDateTime;

        // ***** public methods *****

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ei">Notification type</param>
        /// <param name="code">Code</param>
        public ValbetiaErrorStructDetail(int ei, byte code)
            : this(ei, code, TargetType.None, 0)
        {

        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ei">Notification type</param>
        /// <param name="code">Code</param>
        /// <param name="targetType">Resource type</param>
        /// <param name="target">Resource number</param>
        public ValbetiaErrorStructDetail(int ei, byte code, TargetType targetType, int target)
            : this(ei, code, targetType, target, false)
        {

        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ei">Notification type</param>
        /// <param name="code">Code</param>
        /// <param name="targetType">Resource type</param>
        /// <param name="target">Resource number</param>
        /// <param name="errorRecovery">Is it an error recovery?</param>
        public ValbetiaErrorStructDetail(int ei, byte code, TargetType targetType, int target, bool errorRecovery)
            : this(ei, code, targetType, target, errorRecovery, DateTime.Now)
        {

        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ei">Notification type</param>
        /// <param name="code">Code</param>
        /// <param name="targetType">Resource type</param>
        /// <param name="target">Resource number</param>
        /// <param name="errorRecovery">Is it an error recovery?</param>
        /// <param name="occurrenceDateTime">Occurrence date and time</param>
        public ValbetiaErrorStructDetail(int ei, byte code, TargetType targetType, int target, bool errorRecovery, DateTime occurrenceDateTime)
        {
            // Only Code is writable after construction; the other fields are fixed here and
            // exposed read-only.
            this.ei = ei;
            this.code = code;
            this.targetType = targetType;
            this.target = target;
            this.errorRecovery = errorRecovery;
            this.occurrenceDateTime = occurrenceDateTime;
        }

        /// <summary>
        /// Notification type
        /// </summary>
        public int EI { get { return this.ei; } }

        /// <summary>
        /// error code
        /// </summary>
        public byte Code { get { return this.code; } set { this.code = value; } }

        /// <summary>
        /// Resource type
        /// </summary>
        public TargetType TargetType { get { return this.targetType; } }

        /// <summary>
        /// Resource number
        /// </summary>
        public int Target { get { return this.target; } }

        /// <summary>
        /// Is it an error recovery?
        /// </summary>
        public bool ErrorRecovery { get { return this.errorRecovery; } }

        /// <summary>
        /// occurrence date and time
        /// </summary>
        public DateTime OccurrenceDateTime { get { return this.occurrenceDateTime; } }

        /// <summary>
        /// Create a error recovery object.
        /// </summary>
        /// <returns>Created object for error recovery.</returns>
        public ValbetiaErrorStructDetail CreateRecovery()
        {
            // The recovery copy keeps type, code and resource, but its time is DateTime.Now rather
            // than the original occurrence time.
            return new ValbetiaErrorStructDetail(this.EI, this.Code, this.targetType, this.Target, true);
        }

        /// <summary>
        /// Is notification type, Code, Resource type, Resource matched?
        /// </summary>
        /// <param name="value">It is object that compares it.</param>
        /// <returns>It is judged whether the same error is true.</returns>
        public bool EICodeAndTargetEquals(ValbetiaErrorStructDetail value)
        {
            // Time and recovery flag are ignored, so an error and its recovery compare equal; a
            // null value throws.
            return (this.EI == value.EI && this.Code == value.Code
                && this.TargetType == value.TargetType && this.Target == value.Target);
        }

        /// <summary>
        /// return whether notification type is error.
        /// </summary>
        public bool IsError()
        {
            // Any EI other than 1 counts as information, not only 0.
            return (this.EI == EI_NOTIFICATION_ERROR);
        }

        /// <summary>
        /// return whether notification type is information.
        /// </summary>
        public bool IsInfo()
        {
            // Defined as the negation of IsError, so an unknown EI value is treated as
            // information.
            return !(this.IsError());
        }

        /// <summary>
        /// Is it an error recovery?
        /// </summary>
        /// <returns>Is it an error recovery?</returns>
        public bool IsRecovery()
        {
            return this.ErrorRecovery;
        }

        /// <summary>
        /// Whether or not it is an hdd error.
        /// </summary>
        /// <returns>Whether or not it is an hdd error.</returns>
        public bool IsHddError()
        {
            // Only codes 16 and 30 count; the S.M.A.R.T. error (90) is not included even though it
            // also targets a disk.
            return (
                this.Code == ERRORCODE_HDD_NOTFOUND ||
                this.Code == ERRORCODE_HDD_BROKEN);
        }

        /// <summary>
        /// Convert to csv format.
        /// </summary>
        /// <example>
        ///     20150205113545,I12,array00
        ///     20150205113545,E16,disk01
        /// </example>
        public string ToCsv()
        {
            // Always three fields; with TargetType.None the third stays null and String.Join
            // writes it as empty, giving a trailing comma, e.g. "20150205113545,E11,".
            string[] values = new string[3];
            values[0] = this.occurrenceDateTime.ToString("yyyyMMddHHmmss");
            // Prefix follows the same rule as IsError: only EI 1 gives "E", anything else "I".
            values[1] = (this.ei == ValbetiaErrorStructDetail.EI_NOTIFICATION_ERROR) ? "E" : "I";
            // Code is written in decimal with no padding, so 12 gives "I12" and 154 gives "I154".
            values[1] += this.code.ToString();
            switch (this.targetType)
            {
                case TargetType.Disk: values[2] = "disk"; break;
                case TargetType.Array: values[2] = "array"; break;
                case TargetType.UsbDisk: values[2] = "usbdisk"; break;
                case TargetType.Task: values[2] = "task"; break;
                // Both drive kinds share the "drive" prefix; they differ only in the suffix added
                // below.
                case TargetType.Drive:
                case TargetType.DriveNoLetter:
                    values[2] = "drive";
                    break;
            }
            if (this.targetType != TargetType.None)
            {
                // Task numbers are padded to two digits, e.g. 3 gives "task03"; other numbers are
                // unpadded, e.g. disk 1 gives "disk1".
                if (this.targetType == TargetType.Task)
                {
                    values[2] += this.target.ToString("00");
                }
                else if (this.targetType == TargetType.Drive)
                {
                    // For Drive the target holds a character code, so 67 gives "driveC".
                    values[2] += ((char)(this.target)).ToString();
                }
                else if (this.targetType != TargetType.DriveNoLetter)
                {
                    // DriveNoLetter gets no suffix and is written as plain "drive".
                    values[2] += this.target.ToString();
                }
            }
            return String.Join(",", values);
        }

        // ***** static public methods *****
        // ***** generate information instance. *****

        /// <summary>
        /// Generate fan failure error.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateFanFailureError()
        {
            // Fan, cooling and power errors carry no resource, so they serialize with an empty
            // third field.
            return new ValbetiaErrorStructDetail(EI_NOTIFICATION_ERROR, ERRORCODE_FAN_FAILURE);
        }

        /// <summary>
        /// Create cooling error.
        /// </summary>
        /// <returns>Cooling error.</returns>
        public static ValbetiaErrorStructDetail CreateCoolingFailureError()
        {
            return new ValbetiaErrorStructDetail(EI_NOTIFICATION_ERROR, ERRORCODE_COOLING_FAILURE);
        }

        /// <summary>
        /// Create hdd not found error.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateHddNotFoundError(int hddNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_ERROR, ERRORCODE_HDD_NOTFOUND,
                TargetType.Disk, hddNumber);
        }

        /// <summary>
        /// Create hdd broken error.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateHddBrokenError(int hddNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_ERROR, ERRORCODE_HDD_BROKEN,
                TargetType.Disk, hddNumber);
        }

        /// <summary>
        /// Create power supply failure error.
        /// </summary>
        public static ValbetiaErrorStructDetail CreatePsuFailureError()
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_ERROR, ERRORCODE_PSU_FAILURE);
        }

        /// <summary>
        /// Create hdd s.m.a.r.t. error.
        /// </summary>
        /// <param name="hddNumber">Hdd number.</param>
        /// <returns>S.M.A.R.T. error.</returns>
        public static ValbetiaErrorStructDetail CreateHddSmartError(int hddNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_ERROR, ERRORCODE_HDD_SMART_ERROR,
                TargetType.Disk, hddNumber);
        }

        /// <summary>
        /// Creates the overheat information notice; it has no resource.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateTooHotInfo()
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, ValbetiaErrorStructDetail.INFOCODE_TOOHOT);
        }

        /// <summary>
        /// Create hdd bad sectors information.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateHddBadSectorsInfo(int hddNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_HDD_BADSECTORS,
                TargetType.Disk, hddNumber);
        }

        /// <summary>
        /// Create degrade mode information.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateDegradeModeInfo(int arrayNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_DEGRADEMODE,
                TargetType.Array, arrayNumber);
        }

        /// <summary>
        /// Create array checking information.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateArrayCheckingInfo(int arrayNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_ARRAY_CHECK,
                TargetType.Array, arrayNumber);
        }

        /// <summary>
        /// Create array rebuilding information.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateArrayRebuildingInfo(int arrayNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_ARRAY_REBUILD,
                TargetType.Array, arrayNumber);
        }

        /// <summary>
        /// Unlike CreateArrayRebuildingInfo, the caller chooses the resource type, so the rebuild
        /// notice can point at something other than an array.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateArrayRebuildingInfoSR(TargetType targetType, int targetVolume)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_ARRAY_REBUILD,
                targetType, targetVolume);
        }

        /// <summary>
        /// Create RMM processing information.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateRmmProcessingInfo(int arrayNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_RMM_PROCESSING,
                TargetType.Array, arrayNumber);
        }

        /// <summary>
        /// CreateDontPowerOffInfo.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateDontPowerOffInfo(int arrayNumber)
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_DONTPOWEROFF,
                TargetType.Array, arrayNumber);
        }

        /// <summary>
        /// CreateWindowsBackupFailureInfo.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateWindowsBackupFailureInfo()
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, INFOCODE_WINDOWS_BACKUP_FAILURE);
        }


        /// <summary>
        /// Creates the new firmware information notice; it has no resource.
        /// </summary>
        public static ValbetiaErrorStructDetail CreateNewFirmwareInfo()
        {
            return new ValbetiaErrorStructDetail(
                EI_NOTIFICATION_INFO, ValbetiaErrorStructDetail.INFOCODE_NEW_FIRMWARE);
        }
    }
}
