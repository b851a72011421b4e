/*
 * Disk error status exposed to COM with explicit values; HES_IGNORE at 0 and HES_UNKNOW at 1 come
 * before the normal and fail results.
 */
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public enum DEBUG_HDD_ERR_STTS
    {
        HES_IGNORE = 0,
        HES_UNKNOW = 1,
        HES_NORMAL = 2,
        HES_FAIL = 3
    };
}
