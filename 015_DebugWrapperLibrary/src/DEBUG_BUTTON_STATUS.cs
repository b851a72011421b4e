/*
 * Button states exposed to COM, with zero reserved for an unknown reading.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_BUTTON_STATUS
    {
        BN_UNKNOWN = 0,
        BN_NOT_PRESSED = 1,
        BN_PRESSED = 2
    };
}
