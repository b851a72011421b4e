/*
 * Temperature sensor locations exposed to COM, implicitly numbered from 0 (TL_IGNORE) to 6
 * (TL_HDD2) in declaration order.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_TEMP_LOCATION
    {
        TL_IGNORE,
        TL_CPU1,
        TL_CPU2,
        TL_SYSTEM,
        TL_SYSTEM2,
        TL_HDD1,
        TL_HDD2
    };
}
