/*
 * Fan speed steps exposed to COM, with explicit values from 0 (FS_STOP) to 5 (FS_FULL).
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_FAN_SPEED
    {
        FS_STOP = 0,
        FS_LOWEST = 1,
        FS_SLOW = 2,
        FS_MIDDLE = 3,
        FS_HIGH = 4,
        FS_FULL = 5
    };
}
