/*
 * Wake-on-LAN setting exposed to COM, numbered 0 to 2 by declaration order.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_CMOS_WOL
    {
        CW_UNKNOWN,
        CW_ENABLE,
        CW_DISABLE
    };
}
