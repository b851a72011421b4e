/*
 * Logical drive states exposed to COM with explicit values 0 to 9; PLS_IGNORE and PLS_UNKNOWN take
 * 0 and 1, and the three rebuild members are separate values 5, 6 and 7.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_LD_STATE
    {
        PLS_IGNORE = 0,
        PLS_UNKNOWN = 1,
        PLS_OPTIMAL = 2,
        PLS_DEGRADED = 3,
        PLS_PARTIALDEGRADED = 4,
        PLS_REBUILD = 5,
        PLS_REBUILD1 = 6,
        PLS_REBUILD2 = 7,
        PLS_FAILED = 8,
        PLS_OFFLINE = 9
    };
}
