/*
 * Disk power states exposed to COM; zero is HP_IGNORE, not a power state.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_HDD_POWER
    {
        HP_IGNORE = 0,
        HP_POWER_ON = 1,
        HP_POWER_OFF = 2
    };
}
