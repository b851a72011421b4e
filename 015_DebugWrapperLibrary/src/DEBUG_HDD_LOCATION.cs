/*
 * Disk slots exposed to COM: HL_IGNORE is 0, HL_HDD1 through HL_HDD12 match their slot numbers 1
 * to 12, and HL_ALL follows at 13.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_HDD_LOCATION
    {
        HL_IGNORE = 0,
        HL_HDD1 = 1,
        HL_HDD2 = 2,
        HL_HDD3 = 3,
        HL_HDD4 = 4,
        HL_HDD5 = 5,
        HL_HDD6 = 6,
        HL_HDD7 = 7,
        HL_HDD8 = 8,
        HL_HDD9 = 9,
        HL_HDD10 = 10,
        HL_HDD11 = 11,
        HL_HDD12 = 12,
        HL_ALL = 13
    }
}
