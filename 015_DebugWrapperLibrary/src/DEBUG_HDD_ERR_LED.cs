/*
 * Disk error LED states exposed to COM; zero is HEL_IGNORE rather than an LED state.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_HDD_ERR_LED
    {
        HEL_IGNORE = 0,
        HEL_OFF = 1,
        HEL_ON = 2
    };
}
