/*
 * Pairs a temperature location with a signed reading for COM, so negative values fit.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public struct DEBUG_TEMP_INFORMATION
    {
        public DEBUG_TEMP_LOCATION location;
        public int temp;
    }
}
