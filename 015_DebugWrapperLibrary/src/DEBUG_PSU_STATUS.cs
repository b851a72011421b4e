/*
 * Power supply status exposed to COM; zero is PS_IGNORE and one is PS_UNKNOW.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_PSU_STATUS
    {
        PS_IGNORE = 0,
        PS_UNKNOW = 1,
        PS_FINE = 2,
        PS_BROKEN = 3
    };
}
