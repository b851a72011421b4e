/*
 * RAID modes exposed to COM, with RAID_UNKNOWN at zero.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_RAID_MODE
    {
        RAID_UNKNOWN = 0,
        RAID_0 = 1,
        RAID_1 = 2,
        RAID_3 = 3,
        /// <summary>
        /// Values are positions, not RAID levels: RAID_5 is 4 and RAID_10 is 6.
        /// </summary>
        RAID_5 = 4,
        RAID_6 = 5,
        RAID_10 = 6
    };
}
