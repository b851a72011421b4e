/*
 * System power LED states exposed to COM, including SPL_BLINK at 3; zero is SPL_IGNORE.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_SYS_POWER_LED
    {
        SPL_IGNORE = 0,
        SPL_OFF = 1,
        SPL_ON = 2,
        SPL_BLINK = 3
    };
}
