/*
 * Disk presence exposed to COM and used by DEBUG_HDD_INFORMATION.presence; zero is HS_IGNORE.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_HDD_STATUS
    {
        HS_IGNORE = 0,
        HS_PRESENCE = 1,
        HS_ABSENCE = 2
    };
}
