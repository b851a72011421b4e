/*
 * Holds one disk's location, power, presence, capacity, model name and error status for COM; in a
 * default instance each enum field is its IGNORE member and hd_ModelName is null.
 */
using System;
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public struct DEBUG_HDD_INFORMATION
    {
        public DEBUG_HDD_LOCATION location;
        public DEBUG_HDD_POWER power;
        public DEBUG_HDD_STATUS presence;
        public long hd_Capacity;
        public String hd_ModelName;
        public DEBUG_HDD_ERR_STTS errstatus;
    }
}
