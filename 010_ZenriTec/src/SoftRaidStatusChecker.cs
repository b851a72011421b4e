/*
 * Reads software RAID volume states through the native GetVdsStatus export of VdsUtil.dll. It
 * passes a fixed buffer of VOLUME_MAX records and copies each returned record into a
 * SoftRaidStatusInfomation in the caller's list. It returns the indexes of disks flagged in an
 * error bitmask. The caller's list is cleared first, so it stays empty when the native call fails
 * or throws; exceptions are logged, not rethrown.
 */
using SelreNex;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZenriTec
{
    public enum SoftRaidStatus
    {
        SRS_NORMAL,
        SRS_DEGRADE,
        SRS_REBUILDING,
    }
    public class SoftRaidStatusInfomation
    {
        public SoftRaidStatus status;
        public uint volumeNo;
        public bool isBootVolume;
        public string driveLetter;
        /// <summary>
        /// isBootVolume starts false and driveLetter starts null until filled from a native record.
        /// </summary>
        public SoftRaidStatusInfomation()
        {
            status = SoftRaidStatus.SRS_NORMAL;
            volumeNo = 0;
        }
    }
    public class SoftRaidStatusChecker
    {
        /// <summary>
        /// Capacity of the record buffer handed to the native call.
        /// </summary>
        public const int VOLUME_MAX = 32;

        // ボリューム情報取得
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        private struct VOLUME_STATUS
        {
            public uint nVolumeNo;
            public uint nStatus;
            public uint nIsBootVolume;
            public uint nRsv;
            /// <summary>
            /// Field order, sizes and the 8-character inline string must match the native record
            /// layout, or the marshalled fields shift.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string strDriveLetter;
        }

        [DllImport("VdsUtil.dll", EntryPoint = "GetVdsStatus", CallingConvention = CallingConvention.Winapi)]
        private static extern bool GetVdsStatus([In][Out]VOLUME_STATUS[] volumeStatus, ref uint volumeCnt, ref uint errorDisk);

        /**
         * @brief	Scan with VDS
         */
        public List<uint> DoScan(ref List<SoftRaidStatusInfomation> srsInfoList)
        {
            List<uint> errdrv = new List<uint>();

            srsInfoList.Clear();
            try
            {
                VOLUME_STATUS[] vs = new VOLUME_STATUS[VOLUME_MAX];
                // In: buffer capacity; out: the number of records actually filled, which bounds
                // the loop below.
                uint vsCnt = VOLUME_MAX;
                uint errorDiskBit = 0;

                if (GetVdsStatus(vs, ref vsCnt, ref errorDiskBit))
                {
                    for (int i = 0; i < vsCnt; ++i)
                    {
                        SoftRaidStatusInfomation status = new SoftRaidStatusInfomation();
                        status.volumeNo = vs[i].nVolumeNo;
                        // Cast by position: 0, 1 and 2 become normal, degrade and rebuilding in
                        // declared order.
                        status.status = (SoftRaidStatus)vs[i].nStatus;
                        // Only exactly 1 counts as a boot volume.
                        status.isBootVolume = (vs[i].nIsBootVolume == 1);
                        status.driveLetter = vs[i].strDriveLetter;
                        srsInfoList.Add(status);
                    }
                    if (errorDiskBit != 0)
                    {
                        // Only the lowest four bits are examined; errorDiskBit 5 (binary 0101)
                        // yields disks 0 and 2.
                        for (uint i = 0; i < 4; ++i)
                        {
                            if ((errorDiskBit & (1 << (int)i)) != 0)
                            {
                                errdrv.Add(i);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }
            // Empty when the call fails, throws or flags no disk.
            return errdrv;
        }
    }
}
