using System.Runtime.InteropServices;

/// <summary>Windows' and the CRT's types that the imports name, only ever held by pointer here.</summary>
public struct _RTL_CRITICAL_SECTION { }
struct _iobuf { }
struct _SECURITY_ATTRIBUTES { }
/// <summary>OpenSSL's BIGNUM and DH, only ever held by pointer.</summary>
struct bignum_st { }
struct dh_st { }

internal partial class Module1
{
    /// <summary>
    /// The array of CRYPTO_num_locks() mutex handles that Locking_cb waits on and ThreadLockRelease closes.
    /// </summary>
    internal static unsafe void* g_lock_cs;

    [DllImport("libeay32MD", EntryPoint = "CRYPTO_set_locking_callback", CallingConvention = CallingConvention.Cdecl)]
    public static extern void CRYPTO_set_locking_callback(nint func);

    [DllImport("libeay32MD", EntryPoint = "CRYPTO_set_id_callback", CallingConvention = CallingConvention.Cdecl)]
    public static extern void CRYPTO_set_id_callback(nint func);
}
