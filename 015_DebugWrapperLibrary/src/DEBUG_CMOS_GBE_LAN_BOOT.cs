/*
 * LAN boot setting exposed to COM; the members number 0, 1 and 2 in declaration order.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_CMOS_GBE_LAN_BOOT
    {
        CG_UNKNOWN,
        CG_ENABLE,
        CG_DISABLE
    };
}
