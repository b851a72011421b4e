/*
 * Physical drive states exposed to COM, numbered 0 to 9; PDS_IGNORE is 0 and PDS_UNKNOWN is 1,
 * ahead of the drive states from PDS_ONLINE onward.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_PD_STATE
    {
        PDS_IGNORE = 0,
        PDS_UNKNOWN = 1,
        PDS_ONLINE = 2,
        PDS_UNCONFIGUREDGOOD = 3,
        PDS_HOTSPARE = 4,
        PDS_FAILED = 5,
        PDS_REBUILD = 6,
        PDS_UNCONFIGUREDBAD = 7,
        PDS_MISSING = 8,
        PDS_OFFLINE = 9
    };
}
