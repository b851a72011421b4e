/*
 * Pairs a fan location with its speed for COM; speed is unsigned, so it cannot be negative.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public struct DEBUG_FAN_INFORMATION
    {
        public DEBUG_FAN_LOCATION location;
        public uint speed;
    }
}
