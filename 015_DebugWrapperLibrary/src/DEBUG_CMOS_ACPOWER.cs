/*
 * AC-power settings exposed to COM; without explicit values the members number 0 to 3 in
 * declaration order, so reordering them changes their values.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_CMOS_ACPOWER
    {
        CA_POWER_UNKNOWN,
        CA_POWER_OFF,
        CA_POWER_ON,
        CA_LAST_STATE
    };
}
