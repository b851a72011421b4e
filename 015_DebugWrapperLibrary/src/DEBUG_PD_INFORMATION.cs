/*
 * Holds physical drive details for COM: identifier and product strings, temperature, two unsigned
 * error counters, state, logical-drive membership and size figures. By default the strings are
 * null, the numbers zero and the state PDS_IGNORE.
 */
using System;
using System.Runtime.InteropServices;


namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public struct DEBUG_PD_INFORMATION
    {
        public String wwn;
        public int temperature;
        public uint mediaErrorCount;
        public uint otherErrorCount;
        public DEBUG_PD_STATE state;
        public Boolean isLogicalDrive;
        public int logicalDriveDiskGroup;
        public String productName;
        public double rawSize;
        public int SectorSize;
        public UInt64 TotalSectorSize;
    };
}
