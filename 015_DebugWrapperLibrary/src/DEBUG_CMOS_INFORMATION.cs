/*
 * Groups the three CMOS setting enums into one COM-visible value type; a default instance holds
 * zero, the unknown member, in each field.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public struct DEBUG_CMOS_INFORMATION
    {
        public DEBUG_CMOS_ACPOWER acpower;
        public DEBUG_CMOS_WOL wol;
        public DEBUG_CMOS_GBE_LAN_BOOT Gbe_lan_boot;
    }
}
