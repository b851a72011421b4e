/*
 * Fan positions exposed to COM with explicit values; zero is FL_IGNORE, so a default
 * DEBUG_FAN_INFORMATION carries this location.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_FAN_LOCATION
    {
        FL_IGNORE = 0,
        FL_LEFT_REAR = 1,
        FL_RIGHT_REAR = 2,
        FL_BAY1 = 3,
        FL_BAY2 = 4,
        FL_NONE = 5,
        FL_SYSTEM1 = 6,
        FL_SYSTEM2 = 7,
        FL_SYSTEM3 = 8
    };
}
