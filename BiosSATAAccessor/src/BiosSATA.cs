using System;
using System.Text;
using System.Runtime.InteropServices;
using SelreNex;

namespace BiosSATAAccessor
{
    /////////////////////////////////////////////////////////////////////////////
    // BIOS RAID (Storage_Array) drive accessor: ATA IDENTIFY and the vendor SMART
    // commands of the RAID box, through the SATA driver library (BiosSATA.dll).
    /////////////////////////////////////////////////////////////////////////////
    public class BiosSATA
    {
        /// <summary>
        /// Each call sends one command to system drive diskNo and copies at most size bytes of the
        /// answer into buff. The return value is the number of bytes written, or a negative value
        /// when the drive does not answer.
        /// </summary>
        [DllImport("BiosSATA.dll")]
        static extern int bsa_identifyDevice(int diskNo, byte[] buff, int size);                     // IDENTIFY DEVICE

        [DllImport("BiosSATA.dll")]
        static extern int bsa_smartCommand(int diskNo, int command, int member, byte[] buff, int size);  // SMART 読み出し系コマンド

        [DllImport("BiosSATA.dll")]
        static unsafe extern int bsa_smartWrite(int diskNo, int command, byte* buff, int size);       // SMART 書き込み系コマンド

        [DllImport("BiosSATA.dll")]
        static extern int bsa_getSmartCtl(int diskNo, int member, StringBuilder text, int size);     // smartctl 形式のテキスト

        // SMART サブコマンド
        public const int CMD_READ_PARAMETER  = 1;   // パラメータ読み出し
        public const int CMD_GET_ARRAY_STATUS = 2;  // アレイ状態
        public const int CMD_GET_DRIVE_IDENTIFY = 3; // メンバドライブの IDENTIFY
        public const int CMD_SET_PARAMETER   = 4;   // パラメータ書き込み
        public const int CMD_SET_INITIALIZE  = 5;   // 初期化要求

        // 1 セクタ
        public const int SECTOR_SIZE = 512;
        // smartctl テキストの最大長
        public const int SMARTCTL_TEXT_SIZE = 16384;

        public BiosSATA()
        {
        }

        /// <summary>
        /// IDENTIFY DEVICE of system drive diskNo (512 bytes); an empty array when the drive does not
        /// answer, so that callers probing 0, 1, 2... stop there.
        /// </summary>
        public byte[] IdentifyDevice(int diskNo)
        {
            byte[] buff = new byte[SECTOR_SIZE];
            return Answer(buff, bsa_identifyDevice(diskNo, buff, buff.Length));
        }

        public byte[] SMARTReadParameter(int diskNo)
        {
            return SmartRead(diskNo, CMD_READ_PARAMETER, 0);
        }

        public byte[] SMARTGetArrayStatus(int diskNo)
        {
            return SmartRead(diskNo, CMD_GET_ARRAY_STATUS, 0);
        }

        public byte[] SMARTGetDriveIdentify(int diskNo, int member)
        {
            return SmartRead(diskNo, CMD_GET_DRIVE_IDENTIFY, member);
        }

        /// <summary>
        /// Reads the parameter block into buff, which must hold SECTOR_SIZE bytes.
        /// </summary>
        public unsafe bool SMARTGetParameterData(int diskNo, byte* buff)
        {
            byte[] data = SMARTReadParameter(diskNo);
            if (data.Length == 0)
            {
                return false;
            }
            Marshal.Copy(data, 0, (IntPtr)buff, data.Length);
            return true;
        }

        /// <summary>
        /// Writes back a whole parameter block of SECTOR_SIZE bytes.
        /// </summary>
        public unsafe bool SMARTSetParameter(int diskNo, byte* buff)
        {
            return bsa_smartWrite(diskNo, CMD_SET_PARAMETER, buff, SECTOR_SIZE) >= 0;
        }

        public unsafe bool SMARTSetInitialize(int diskNo)
        {
            return bsa_smartWrite(diskNo, CMD_SET_INITIALIZE, null, 0) >= 0;
        }

        /// <summary>
        /// SMART attributes of member hddNo of the RAID drive, as smartctl prints them; empty when
        /// the drive does not answer.
        /// </summary>
        public string GetSMARTCtl(int diskNo, int hddNo)
        {
            StringBuilder text = new StringBuilder(SMARTCTL_TEXT_SIZE);
            if (bsa_getSmartCtl(diskNo, hddNo, text, text.Capacity) < 0)
            {
                Logger.Error("GetSMARTCtl failed. disk=" + diskNo + ", hdd=" + hddNo);
                return "";
            }
            return text.ToString();
        }

        private byte[] SmartRead(int diskNo, int command, int member)
        {
            byte[] buff = new byte[SECTOR_SIZE];
            return Answer(buff, bsa_smartCommand(diskNo, command, member, buff, buff.Length));
        }

        private static byte[] Answer(byte[] buff, int length)
        {
            if (length < 0)
            {
                return new byte[0];
            }
            Array.Resize(ref buff, Math.Min(length, buff.Length));
            return buff;
        }
    }
}
