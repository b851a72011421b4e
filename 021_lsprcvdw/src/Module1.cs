using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
#if CRT_STARTUP
    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int doExitOnce;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static CrtDetails.Progress.State initState;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static bool stateFlag;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static CrtDetails.Progress.State deinitState;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int fExitProcess;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static CrtDetails.Progress.State appDomainInitState;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static CrtDetails.Progress.State appDomainDeinitState;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static uint __exit_list_size_app_domain;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe void* lockHandle;

    // Container for native global variable: 
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int lockRefCount;

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint _mainCRTStartup();

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* _getFiberPtrId();
#endif

    /// <summary>
    /// Reports a runtime error code and ends the process. Control does not come back to the caller.
    /// </summary>
#if CRT_STARTUP
    [System.Runtime.InteropServices.DllImportAttribute("msvcr100", EntryPoint = "?_amsg_exit@@YAXH@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void _amsg_exit(int _Code);

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void __security_init_cookie();
#endif

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "Sleep", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void Sleep(uint dwMilliseconds);

#if CRT_STARTUP
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void ReportModuleLoadFailure(string message, System.Exception innerException);

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void ReportModuleLoadFailure(string message);

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void ReportUnknownFailure();

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void ReportNestedFailure(System.Exception innerException, System.Exception nestedException);

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void RegisterUnloadHandler(System.EventHandler handler);

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void _cexit();

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* _encode_pointer(void* pointer);

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* _decode_pointer(void* pointer);

    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* _encoded_null();

    [System.Runtime.InteropServices.DllImportAttribute("msvcr100", EntryPoint = "?__FrameUnwindFilter@@YAHPAU_EXCEPTION_POINTERS@@@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* __params);

    [System.Runtime.InteropServices.DllImportAttribute("msvcr100", EntryPoint = "?__CxxQueryExceptionSize@@YGHXZ", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImportAttribute("msvcr100", EntryPoint = "?__CxxDetectRethrow@@YGHPAXH@Z", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int __CxxDetectRethrow(void* __params);
#endif

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "CloseHandle", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int CloseHandle(void* hObject);

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "ReleaseMutex", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int ReleaseMutex(void* hMutex);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "CRYPTO_malloc", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* CRYPTO_malloc(int num, sbyte* file, int line);

    /// <summary>
    /// The id returned here is what id_cb gives OpenSSL.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "GetCurrentThreadId", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint GetCurrentThreadId();

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "DeleteCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "connect", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int connect(uint s, sockaddr* name, int namelen);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "EVP_cleanup", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void EVP_cleanup();

    /// <summary>
    /// Creates the handle type that Locking_cb waits on and releases.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "CreateMutexA", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* CreateMutexA(_SECURITY_ATTRIBUTES* lpMutexAttributes, int bInitialOwner, sbyte* lpName);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "SSL_load_error_strings", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void SSL_load_error_strings();

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "WSAStartup", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int WSAStartup(ushort wVersionRequested, WSAData* lpWSAData);

    /// <summary>
    /// The lock count used to size and walk the mutex array at g_lock_cs.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "CRYPTO_num_locks", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int CRYPTO_num_locks();

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "htonl", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint htonl(uint hostlong);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "CRYPTO_free", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void CRYPTO_free(void* pointer);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "htons", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern ushort htons(ushort hostshort);

#if CRT_STARTUP
    [System.Runtime.InteropServices.DllImportAttribute("msvcr100", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* __params, int __useCounter);
#endif

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "ERR_free_strings", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void ERR_free_strings();

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_library_init", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int SSL_library_init();

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "CRYPTO_cleanup_all_ex_data", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void CRYPTO_cleanup_all_ex_data();

#if CRT_STARTUP
    [System.Runtime.InteropServices.DllImportAttribute("msvcr100", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int __CxxExceptionFilter(void* ptr, void* pBadAlloc, int flags, void* seTranslator);
#endif

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "memset", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* memset(void* dest, int value, uint count);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_CTX_free", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void SSL_CTX_free(ssl_ctx_st* ctx);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_CTX_new", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe ssl_ctx_st* SSL_CTX_new(ssl_method_st* method);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "WSACleanup", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int WSACleanup();

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "socket", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint socket(int af, int type, int protocol);

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "InitializeCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "closesocket", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int closesocket(uint s);

#if CRT_STARTUP
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);
#endif

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "WaitForSingleObject", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe uint WaitForSingleObject(void* hHandle, uint dwMilliseconds);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "send", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int send(uint s, sbyte* buf, int len, int flags);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "TLSv1_server_method", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe ssl_method_st* TLSv1_server_method();

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "_mbsicmp", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int _mbsicmp(byte* string1, byte* string2);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "strncpy_s", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int strncpy_s(sbyte* dest, uint destSize, sbyte* source, uint count);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "fclose", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int fclose(_iobuf* stream);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "realloc", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* realloc(void* memblock, uint size);

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "EnterCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "ntohs", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern ushort ntohs(ushort netshort);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "strcmp", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int strcmp(sbyte* string1, sbyte* string2);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "strcpy_s", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int strcpy_s(sbyte* dest, uint destSize, sbyte* source);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "fgets", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe sbyte* fgets(sbyte* buffer, int count, _iobuf* stream);

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "LeaveCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "fopen_s", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int fopen_s(_iobuf** stream, sbyte* filename, sbyte* mode);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "strlen", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe uint strlen(sbyte* str);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "malloc", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* malloc(uint size);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "free", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void free(void* memblock);

    /// <summary>
    /// Returns true on success, marshalled as a single byte.
    /// </summary>
#if NAS2_COMMAND
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool HandleNas2Command(uint socketHandle, byte* command, _cmdNAS2Reply* reply);
#endif

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "strncmp", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int strncmp(sbyte* string1, sbyte* string2, uint count);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "memcpy", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* memcpy(void* dest, void* source, uint count);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "BN_bin2bn", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe bignum_st* BN_bin2bn(byte* s, int len, bignum_st* ret);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "DH_new", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe dh_st* DH_new();

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "ERR_remove_state", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern void ERR_remove_state(uint pid);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_CTX_set_cipher_list", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SSL_CTX_set_cipher_list(ssl_ctx_st* ctx, sbyte* str);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "select", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int select(int nfds, fd_set* readfds, fd_set* writefds, fd_set* exceptfds, timeval* timeout);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "setsockopt", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int setsockopt(uint s, int level, int optname, sbyte* optval, int optlen);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "recv", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int recv(uint s, sbyte* buf, int len, int flags);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "bind", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int bind(uint s, sockaddr* name, int namelen);

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "_errno", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int* _errno();

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "__WSAFDIsSet", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int __WSAFDIsSet(uint fd, fd_set* set);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "DH_free", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void DH_free(dh_st* dh);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "listen", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int listen(uint s, int backlog);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_CTX_ctrl", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SSL_CTX_ctrl(ssl_ctx_st* ctx, int cmd, int larg, void* parg);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "accept", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe uint accept(uint s, sockaddr* addr, int* addrlen);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "ERR_get_error", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint ERR_get_error();

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "WSAGetLastError", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int WSAGetLastError();

    [System.Runtime.InteropServices.DllImportAttribute("kernel32", EntryPoint = "GetLastError", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint GetLastError();

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "ntohl", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern uint ntohl(uint netlong);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_set_fd", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SSL_set_fd(ssl_st* ssl, int fd);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "RAND_poll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int RAND_poll();

    [System.Runtime.InteropServices.DllImportAttribute("msvcrt", EntryPoint = "rand", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int rand();

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_read", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SSL_read(ssl_st* ssl, void* buf, int num);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_free", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void SSL_free(ssl_st* ssl);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_write", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SSL_write(ssl_st* ssl, void* buf, int num);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "RAND_seed", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void RAND_seed(void* buf, int num);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_shutdown", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SSL_shutdown(ssl_st* ssl);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_new", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe ssl_st* SSL_new(ssl_ctx_st* ctx);

    [System.Runtime.InteropServices.DllImportAttribute("ssleay32MD", EntryPoint = "SSL_accept", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int SSL_accept(ssl_st* ssl);

    [System.Runtime.InteropServices.DllImportAttribute("libeay32MD", EntryPoint = "RAND_status", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern int RAND_status();

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "recvfrom", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int recvfrom(uint s, sbyte* buf, int len, int flags, sockaddr* from, int* fromlen);

    [System.Runtime.InteropServices.DllImportAttribute("ws2_32", EntryPoint = "sendto", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe int sendto(uint s, sbyte* buf, int len, int flags, sockaddr* to, int tolen);

#if CRT_STARTUP
    internal static bool IsInDllMain()
    {
        // -1 is the sentinel for not being inside DllMain. Any other reason code means a loader
        // notification is in progress.
        return (__native_dllmain_reason != unchecked((uint)(-1)));
    }

    internal static bool IsProcessAttaching()
    {
        // 1 is the process-attach reason code.
        return (__native_dllmain_reason == 1);
    }

    internal static bool IsProcessDetaching()
    {
        // 0 is the process-detach reason code.
        return (__native_dllmain_reason == 0);
    }

    internal static bool IsAppDomainShuttingDown()
    {
        // Any value other than the -1 sentinel means an unload notification has begun.
        return (__native_vcclrit_reason != unchecked((uint)(-1)));
    }

    internal static bool IsShuttingDown()
    {
        // Treats as shutting down: being outside DllMain, an app-domain unload in progress, or a
        // DllMain reason other than attach or detach. Being inside a process attach or detach with
        // no unload pending counts as not shutting down.
        return ((__native_dllmain_reason == unchecked((uint)(-1)))
                    || (__native_vcclrit_reason != unchecked((uint)(-1)))
                    || ((__native_dllmain_reason != 1)
                    && (__native_dllmain_reason != 0)));
    }

    /// <summary>
    /// Returning 0 declines the exception, so it passes on to outer handlers. The KeepAlive call
    /// has no effect on the result.
    /// </summary>
    internal static unsafe int NullExceptionFilter(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    internal static bool IsStartupIncomplete()
    {
        // A phase counts as incomplete while its done flag is clear. For the second phase, the
        // native state must also still be uninitialized.
        return ((IsFirstStartupPhase() && !firstPhaseDone)
                    || (IsSecondStartupPhase() && !secondPhaseDone
                    && __native_startup_state == __enative_startup_state.__uninitialized));
    }

    internal static bool IsStartupInProgress()
    {
        return startupInProgress;
    }

    internal static void ResetExitProcessFlag()
    {
        // Setting this to 0 makes OnDomainUnload skip all of its work.
        fExitProcess = 0;
    }

    internal static void ResetExitOnceFlag()
    {
        // Re-arms the run-once guard in OnDomainUnload. Without this, no later unload would get
        // past the exchange.
        doExitOnce = 0;
    }

    internal static void ResetStateFlag()
    {
        stateFlag = false;
    }

    internal static void ResetAppDomainInitState()
    {
        appDomainInitState = CrtDetails.Progress.State.NotStarted;
    }

    internal static void ResetDeinitState()
    {
        deinitState = CrtDetails.Progress.State.NotStarted;
    }

    internal static void ResetAppDomainDeinitState()
    {
        appDomainDeinitState = CrtDetails.Progress.State.NotStarted;
    }

    internal static void ResetInitState()
    {
        initState = CrtDetails.Progress.State.NotStarted;
    }

    internal unsafe static void InitializeDefaultDomain(CrtDetails.LanguageSupport* lpLanguageSupport)
    {
        // The stage message is stored before the work starts. If InitializeDefaultDomainCore
        // throws, the report names this stage.
        SetError((StringRoot*)lpLanguageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomainCore();
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static void RegisterDomainUnload(CrtDetails.LanguageSupport* lpLanguageSupport)
    {
        // The stage message is stored first, so a failure to register names this stage.
        SetError((StringRoot*)lpLanguageSupport, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(new System.EventHandler(OnDomainUnload));
    }

    internal static void RunAppExitCallbacks()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Exception-filter cleanup. It runs the exit callbacks and resets the startup flags so a later
    /// start-up begins from scratch. Returning 0 means the filter does not handle the exception, so
    /// the search for a handler continues.
    /// </summary>
    internal unsafe static int ExitCleanupFilter(void* cookie)
    {
        _exit_callback();
        firstPhaseDone = false;
        // _cexit runs and the native state is set back to uninitialized only if start-up had
        // succeeded. This avoids shutting down a runtime that never finished starting.
        if (startupSucceeded)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            startupSucceeded = false;
        }
        // secondPhaseDone is cleared last, whether or not start-up succeeded.
        secondPhaseDone = false;
        return 0;
    }

    [System.Runtime.ConstrainedExecution.PrePrepareMethodAttribute()]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnDomainUnload(object source, System.EventArgs arguments)
    {
        // Unload work runs only when fExitProcess is non-zero. ResetExitProcessFlag sets it back
        // to 0, which turns this handler into a no-op.
        if (0 != fExitProcess)
        {
            // The atomic exchange lets only the first unload notification get through. Repeated or
            // concurrent events skip the block, so the counter is decremented only once.
            if (0 == System.Threading.Interlocked.Exchange(ref doExitOnce, 1))
            {
                // The decrement result is captured before the exit callbacks run. Only the domain
                // that brings the count to zero shuts down the shared native runtime.
                bool runAppExitOrShutdownMethods = (0 == System.Threading.Interlocked.Decrement(ref domainsUsingCrt));
                // Application exit callbacks run for every domain, and always before ShutdownCrt.
                // Swapping the order would run callbacks against a runtime that has already shut
                // down.
                _app_exit_callback();
                if (runAppExitOrShutdownMethods)
                {
                    ShutdownCrt();
                }
            }
        }
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static void AppDomainShutdown(CrtDetails.LanguageSupport* lpLanguageSupport, System.Exception innerException)
    {
        try
        {
            // Same last-one-out rule as OnDomainUnload. The count decides whether this domain is
            // the one that calls ShutdownCrt.
            bool runAppExitOrShutdownMethods = (0 == System.Threading.Interlocked.Decrement(ref domainsUsingCrt));
            RunAppExitCallbacks();
            if (runAppExitOrShutdownMethods)
            {
                ShutdownCrt();
            }
        }
        catch (System.Exception ex)
        {
            // A failure during cleanup is reported together with the exception that caused the
            // shutdown, so the original cause is kept.
            ReportNestedFailure(innerException, ex);
        }
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static void InitializeAppDomain(CrtDetails.LanguageSupport* lpLanguageSupport)
    {
        // Records whether the increment below has happened, so the catch block knows whether a
        // rollback is owed.
        bool fDoAppDomainShutdown = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The generic load message replaces any earlier stage message before domain
            // initialisation begins.
            SetError((StringRoot*)lpLanguageSupport, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The try block is left empty on purpose. The increment and the flag are set in the
            // finally block, where a thread abort cannot split them. So domainsUsingCrt and
            // fDoAppDomainShutdown always agree.
            try
            {
            }
            finally
            {
                // Each domain that gets this far counts toward domainsUsingCrt. AppDomainShutdown
                // or OnDomainUnload must decrement it exactly once for each increment.
                System.Threading.Interlocked.Increment(ref domainsUsingCrt);
                fDoAppDomainShutdown = true;
            }

            InitializeAppDomainCore(lpLanguageSupport);
        }
        catch (System.Exception ex)
        {
            // Rollback runs only when the counter was actually incremented. If the failure came
            // before that, decrementing would let another domain's count reach zero too early.
            if (fDoAppDomainShutdown)
            {
                AppDomainShutdown(lpLanguageSupport, ex);
            }
            // The message reported is whatever SetError stored last. That tells which stage
            // failed.
            ReportModuleLoadFailure(GetError((StringRoot*)lpLanguageSupport), ex);
        }
    }

    internal unsafe static CrtDetails.LanguageSupport* InitializeErrorHandling(CrtDetails.LanguageSupport* lpLanguageSupport)
    {
        ConstructErrorRoot((StringRoot*)lpLanguageSupport);
        return lpLanguageSupport;
    }

    internal unsafe static void UninitializeErrorHandling(CrtDetails.LanguageSupport* lpLanguageSupport)
    {
        DestroyErrorRoot((StringRoot*)lpLanguageSupport);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static StringRoot* ConstructErrorRoot(StringRoot* root)
    {
        // A normal handle with no target is created. Its value is stored in the first 4 bytes of
        // the root, truncated to int, so the handle value has to fit in 32 bits.
        System.IntPtr handle = (System.IntPtr)GCHandle.Alloc(null);
        *(int*)root = (int)handle;
        return root;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static void DestroyErrorRoot(StringRoot* root)
    {
        // Rebuilds the handle from the same 4 bytes. The root must have come from
        // ConstructErrorRoot and must not have been destroyed already.
        System.IntPtr handle = new System.IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)handle;
        // The handle is freed, and the stored value is then zeroed. SetError or GetError on a root
        // in this state would use a handle value of 0.
        gcHandle.Free();
        *(int*)root = 0;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static StringRoot* SetError(StringRoot* root, string message)
    {
        System.IntPtr handle = new System.IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)handle;
        // Replaces the stored message. Only the latest stage message survives, which is what
        // InitializeAppDomain reports on failure.
        gcHandle.Target = message;
        return root;
    }

    internal unsafe static string GetError(StringRoot* root)
    {
        System.IntPtr handle = new System.IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)handle;
        // Returns null if SetError was never called on this root.
        return (string)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static System.ValueType GetLockHandle()
    {
        // A null lockHandle means no handle is recorded. The caller then gets null rather than a
        // boxed GCHandle.
        if (lockHandle != null)
        {
            System.IntPtr handle = new System.IntPtr(lockHandle);
            return GCHandle.FromIntPtr(handle);
        }
        return null;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static void ReplaceLockObject(object value)
    {
        // The old handle pointer is dropped without being freed here, before the new lock object
        // is installed.
        lockHandle = null;
        SetLockObject(value);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static bool IsLockCreated()
    {
        return (GetLockObject() != null);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static void CreateLock()
    {
        // Reference-counted creation. Only the first caller creates the object and resets the
        // count, and every caller adds one. Two CreateLock calls need two ReleaseLock or
        // DestroyLock calls before the lock is destroyed.
        if (!IsLockCreated())
        {
            object lockObject = new object();
            lockHandle = null;
            SetLockObject(lockObject);
            // The count restarts at 0 only when a new object is made, so the increment below
            // leaves it at 1.
            lockRefCount = 0;
        }
        lockRefCount = lockRefCount + 1;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static void ReleaseLock()
    {
        // Not atomic. Concurrent releases can lose a decrement, and one call too many drives the
        // count below zero, where the lock is never destroyed.
        lockRefCount = lockRefCount - 1;
        if (lockRefCount == 0)
        {
            DestroyLockObject();
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static void EnterLock()
    {
        // Unlike TryEnterLock, this does not check that the lock exists. Monitor.Enter throws when
        // given null.
        System.Threading.Monitor.Enter(GetLockObject());
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static void ExitLock()
    {
        // Must run on the thread that entered. Monitor.Exit throws for a thread that does not own
        // the lock.
        System.Threading.Monitor.Exit(GetLockObject());
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static bool TryEnterLock()
    {
        bool entered = false;
        // Returns false without blocking when no lock object exists. Callers should call
        // TryExitLock only when this returned true.
        if (IsLockCreated())
        {
            System.Threading.Monitor.Enter(GetLockObject());
            entered = true;
        }
        return entered;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static bool TryExitLock()
    {
        bool exited = false;
        if (IsLockCreated())
        {
            System.Threading.Monitor.Exit(GetLockObject());
            exited = true;
        }
        return exited;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static bool EnsureLock()
    {
        // Every call takes a reference, so each EnsureLock needs a matching release.
        CreateLock();
        return IsLockCreated();
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static void DestroyLock()
    {
        // Same decrement-and-destroy-at-zero rule as ReleaseLock. A call to either one counts as
        // one release.
        lockRefCount = lockRefCount - 1;
        if (lockRefCount == 0)
        {
            DestroyLockObject();
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static int _initatexit_m()
    {
        // Returns 1 only when the lock exists. On 0, the exit list fields are left untouched.
        int success = 0;
        if (true == EnsureLock())
        {
            // 0x80 bytes hold 32 entries of 4 bytes each, which matches the size of 32 set below.
            // The allocation is not checked for failure here.
            IntPtr lpMem = Marshal.AllocHGlobal(0x80);
            // The list head is stored encoded. Code that reads it must decode it first.
            __onexitbegin_m = (delegate*<void>*)_encode_pointer(lpMem.ToPointer());
            // A begin pointer equal to the end pointer marks an empty exit list.
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32u;
            success = 1;
        }
        return success;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this always returns 1, even if EnsureLock fails and the list is
        // never allocated.
        if (true == EnsureLock())
        {
            // Same layout as the process-wide list: 0x80 bytes give 32 pointer slots.
            IntPtr lpMem = Marshal.AllocHGlobal(0x80);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(lpMem.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static System.ModuleHandle GetMyModuleHandle()
    {
        // The handle for the module that holds CrtDetails.ThisModule. Method tokens are resolved
        // against it.
        System.ModuleHandle myModuleHandle = typeof(CrtDetails.ThisModule).Module.ModuleHandle;

        return myModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal unsafe static delegate*<void*> GetRealThunkForToken(delegate*<void*> methodToken)
    {
        // The token is treated as an int metadata token in this module. The token has to come from
        // this module, or ResolveMethodHandle throws.
        System.RuntimeMethodHandle methodHandleRuntime = GetMyModuleHandle().ResolveMethodHandle((int)(void*)methodToken);
        System.IntPtr pointer = methodHandleRuntime.GetFunctionPointer();

        // The returned pointer is the method's current entry point at the time of the call.
        return (delegate*<void*>)pointer.ToPointer();
    }
#endif

    /// <summary>
    /// Locking callback in the form OpenSSL's thread-lock scheme expects. The type argument indexes
    /// an array of mutex handles at g_lock_cs, 4 bytes per entry. That stride assumes 32-bit
    /// handles, and type must be below the count reported by CRYPTO_num_locks.
    /// </summary>
    internal unsafe static void Locking_cb(int mode, int type, sbyte* file, int line)
    {
        // Bit 0 of the mode selects acquire. Any value without that bit releases the mutex for the
        // same type, so acquires and releases must be issued in matching pairs.
        if ((mode & 1) != 0)
        {
            // uint.MaxValue is the infinite timeout. If the mutex is never released, the calling
            // thread blocks forever.
            WaitForSingleObject(*(void**)((nint)g_lock_cs + (type * 4)), uint.MaxValue);
        }
        else
        {
            // ReleaseMutex only succeeds on the thread that owns the mutex. A release from another
            // thread leaves the lock held.
            ReleaseMutex(*(void**)((nint)g_lock_cs + (type * 4)));
        }
    }

    /// <summary>
    /// Thread-id callback for OpenSSL. It returns the Windows thread id, so OpenSSL can tell which
    /// thread owns per-thread state and which thread holds a lock.
    /// </summary>
    internal static uint id_cb()
    {
        uint retval = GetCurrentThreadId();
        return retval;
    }

    /// <summary>
    /// Tears down the OpenSSL thread locks. It returns -1 when the locks were never set up or were
    /// already released, -2 when at least one handle failed to close, and 0 otherwise. On the -1
    /// path, EVP_cleanup and CRYPTO_cleanup_all_ex_data are skipped.
    /// </summary>
    internal unsafe static int ThreadLockRelease()
    {
        int retval;
        bool closefailure = false;
        if (g_lock_cs != null)
        {
            // Both callbacks are cleared before any handle is closed. Otherwise OpenSSL could call
            // Locking_cb on a handle that was already closed.
            CRYPTO_set_locking_callback(0);
            CRYPTO_set_id_callback(0);
            // CRYPTO_num_locks is called again on every pass. It has to report the same count that
            // was used to fill the array, or handles past the end are read.
            for (int i = 0; i < CRYPTO_num_locks(); ++i)
            {
                int hr = CloseHandle(*(void**)((nint)g_lock_cs + (i * 4)));
                // A close failure does not stop the loop. The remaining handles are still closed,
                // and the failure only shows up in the return code.
                if (hr == 0)
                {
                    closefailure = true;
                }
            }
            CRYPTO_free((void*)g_lock_cs);
            // Setting the field to null makes a second call take the -1 path, so the array is not
            // freed twice.
            g_lock_cs = null;
        }
        else
        {
            return -1;
        }
        // Library-wide cleanup runs only after the lock array is gone. After this point, OpenSSL
        // must not be used again without re-initialising it.
        EVP_cleanup();
        CRYPTO_cleanup_all_ex_data();
        if (closefailure)
        {
            retval = -2;
        }
        else
        {
            retval = 0;
        }
        return retval;
    }

    /// <summary>
    /// Case-insensitive multibyte comparison. The sign of the result gives the order, and 0 means
    /// equal. Both strings must end in a null byte.
    /// </summary>
    internal unsafe static int _tcsicmp(sbyte* _String1, sbyte* _String2)
    {
        int retval = _mbsicmp((byte*)_String1, (byte*)_String2);
        return retval;
    }

    /// <summary>
    /// Converts the header to network byte order in place. Each 32-bit field uses htonl and each
    /// 16-bit field uses htons. The offsets are fixed to the header's memory layout and must change
    /// if that layout changes.
    /// </summary>
    internal unsafe static void hton_ACPHeader(_ACPHeader* hdr)
    {
        *((int*)((nint)(hdr) + 0x0)) = (int)htonl((uint)*((int*)((nint)(hdr) + 0x0)));
        *((int*)((nint)(hdr) + 0x4)) = (int)htonl((uint)*((int*)((nint)(hdr) + 0x4)));
        *((ushort*)((nint)(hdr) + 0x8)) = htons(*((ushort*)((nint)(hdr) + 0x8)));
        *((ushort*)((nint)(hdr) + 0xa)) = htons(*((ushort*)((nint)(hdr) + 0xa)));
        *((int*)((nint)(hdr) + 0x14)) = (int)htonl((uint)*((int*)((nint)(hdr) + 0x14)));
        *((int*)((nint)(hdr) + 0x20)) = (int)htonl((uint)*((int*)((nint)(hdr) + 0x20)));
        *((int*)((nint)(hdr) + 0x24)) = (int)htonl((uint)*((int*)((nint)(hdr) + 0x24)));
    }

    /// <summary>
    /// Converts the header back to host order in place. A buffer must get exactly one conversion
    /// per direction, because a second pass swaps the bytes back.
    /// </summary>
    internal unsafe static void ntoh_ACPHeader(_ACPHeader* hdr)
    {
        *((int*)((nint)(hdr) + 0x0)) = (int)ntohl((uint)*((int*)((nint)(hdr) + 0x0)));
        *((int*)((nint)(hdr) + 0x4)) = (int)ntohl((uint)*((int*)((nint)(hdr) + 0x4)));
        *((ushort*)((nint)(hdr) + 0x8)) = ntohs(*((ushort*)((nint)(hdr) + 0x8)));
        *((ushort*)((nint)(hdr) + 0xa)) = ntohs(*((ushort*)((nint)(hdr) + 0xa)));
        *((int*)((nint)(hdr) + 0x14)) = (int)ntohl((uint)*((int*)((nint)(hdr) + 0x14)));
        *((int*)((nint)(hdr) + 0x20)) = (int)ntohl((uint)*((int*)((nint)(hdr) + 0x20)));
        *((int*)((nint)(hdr) + 0x24)) = (int)ntohl((uint)*((int*)((nint)(hdr) + 0x24)));
        *((ushort*)((nint)(hdr) + 0x28)) = ntohs(*((ushort*)((nint)(hdr) + 0x28)));
    }

    /// <summary>
    /// Only the 32-bit field at the start and the two 16-bit fields at 0xc8 and 0xca are swapped.
    /// The bytes in between are left as they arrived.
    /// </summary>
    internal unsafe static void ntoh_ACPDiscoverReply(_ACPDiscoverReply* disc_rp)
    {
        *((int*)((nint)(disc_rp) + 0x0)) = (int)ntohl((uint)*((int*)((nint)(disc_rp) + 0x0)));
        *((ushort*)((nint)(disc_rp) + 0xc8)) = ntohs(*((ushort*)((nint)(disc_rp) + 0xc8)));
        *((ushort*)((nint)(disc_rp) + 0xca)) = ntohs(*((ushort*)((nint)(disc_rp) + 0xca)));
    }

    /// <summary>
    /// Swaps a run of 32-bit fields from 0x20 to 0x7c, one 16-bit field at 0x3c, and six 16-bit
    /// fields from 0x80 to 0x8a. The 16-bit fields go through ushort, so the sign bit is swapped
    /// like any other bit.
    /// </summary>
    internal unsafe static void ntoh_ACPInfoReply(_ACPInfoReply* acp_info_reply)
    {
        *((int*)((nint)(acp_info_reply) + 0x20)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x20)));
        *((int*)((nint)(acp_info_reply) + 0x24)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x24)));
        *((int*)((nint)(acp_info_reply) + 0x28)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x28)));
        *((int*)((nint)(acp_info_reply) + 0x2c)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x2c)));
        *((int*)((nint)(acp_info_reply) + 0x30)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x30)));
        *((int*)((nint)(acp_info_reply) + 0x34)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x34)));
        *((int*)((nint)(acp_info_reply) + 0x38)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x38)));
        *((ushort*)((nint)(acp_info_reply) + 0x3c)) = ntohs(*((ushort*)((nint)(acp_info_reply) + 0x3c)));
        *((int*)((nint)(acp_info_reply) + 0x40)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x40)));
        *((int*)((nint)(acp_info_reply) + 0x44)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x44)));
        *((int*)((nint)(acp_info_reply) + 0x48)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x48)));
        *((int*)((nint)(acp_info_reply) + 0x4c)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x4c)));
        *((int*)((nint)(acp_info_reply) + 0x50)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x50)));
        *((int*)((nint)(acp_info_reply) + 0x54)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x54)));
        *((int*)((nint)(acp_info_reply) + 0x58)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x58)));
        *((int*)((nint)(acp_info_reply) + 0x5c)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x5c)));
        *((int*)((nint)(acp_info_reply) + 0x60)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x60)));
        *((int*)((nint)(acp_info_reply) + 0x64)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x64)));
        *((int*)((nint)(acp_info_reply) + 0x68)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x68)));
        *((int*)((nint)(acp_info_reply) + 0x6c)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x6c)));
        *((int*)((nint)(acp_info_reply) + 0x70)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x70)));
        *((int*)((nint)(acp_info_reply) + 0x74)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x74)));
        *((int*)((nint)(acp_info_reply) + 0x78)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x78)));
        *((int*)((nint)(acp_info_reply) + 0x7c)) = (int)ntohl((uint)*((int*)((nint)(acp_info_reply) + 0x7c)));
        *((short*)((nint)(acp_info_reply) + 0x80)) = (short)ntohs((ushort)*((short*)((nint)(acp_info_reply) + 0x80)));
        *((short*)((nint)(acp_info_reply) + 0x82)) = (short)ntohs((ushort)*((short*)((nint)(acp_info_reply) + 0x82)));
        *((short*)((nint)(acp_info_reply) + 0x84)) = (short)ntohs((ushort)*((short*)((nint)(acp_info_reply) + 0x84)));
        *((short*)((nint)(acp_info_reply) + 0x86)) = (short)ntohs((ushort)*((short*)((nint)(acp_info_reply) + 0x86)));
        *((short*)((nint)(acp_info_reply) + 0x88)) = (short)ntohs((ushort)*((short*)((nint)(acp_info_reply) + 0x88)));
        *((short*)((nint)(acp_info_reply) + 0x8a)) = (short)ntohs((ushort)*((short*)((nint)(acp_info_reply) + 0x8a)));
    }

    /// <summary>
    /// Layout of the older share reply: a 16-bit field at 0x1e followed by two 32-bit fields.
    /// </summary>
    internal unsafe static void ntoh_ACPShareReply(_ACP_OLDShareReply* share_rp)
    {
        *((ushort*)((nint)(share_rp) + 0x1e)) = ntohs(*((ushort*)((nint)(share_rp) + 0x1e)));
        *((int*)((nint)(share_rp) + 0x20)) = (int)ntohl((uint)*((int*)((nint)(share_rp) + 0x20)));
        *((int*)((nint)(share_rp) + 0x24)) = (int)ntohl((uint)*((int*)((nint)(share_rp) + 0x24)));
    }

    /// <summary>
    /// The newer share reply has the same three fields, moved to 0x80, 0x84 and 0x88. The older and
    /// newer converters must not be used on each other's types.
    /// </summary>
    internal unsafe static void ntoh_ACPShareReplyEx(_ACPShareReply* share_rp)
    {
        *((ushort*)((nint)(share_rp) + 0x80)) = ntohs(*((ushort*)((nint)(share_rp) + 0x80)));
        *((int*)((nint)(share_rp) + 0x84)) = (int)ntohl((uint)*((int*)((nint)(share_rp) + 0x84)));
        *((int*)((nint)(share_rp) + 0x88)) = (int)ntohl((uint)*((int*)((nint)(share_rp) + 0x88)));
    }

    /// <summary>
    /// Inverse of ntoh_ACPDiscoverReply. It swaps the same three fields, for replies being sent.
    /// </summary>
    internal unsafe static void hton_ACPDiscoverReply(_ACPDiscoverReply* disc_rp)
    {
        *((int*)((nint)(disc_rp) + 0x0)) = (int)htonl((uint)*((int*)((nint)(disc_rp) + 0x0)));
        *((ushort*)((nint)(disc_rp) + 0xc8)) = htons(*((ushort*)((nint)(disc_rp) + 0xc8)));
        *((ushort*)((nint)(disc_rp) + 0xca)) = htons(*((ushort*)((nint)(disc_rp) + 0xca)));
    }

    /// <summary>
    /// Inverse of ntoh_ACPInfoReply. It swaps the same offsets, for replies being sent.
    /// </summary>
    internal unsafe static void hton_ACPInfoReply(_ACPInfoReply* acp_info_reply)
    {
        *((int*)((nint)(acp_info_reply) + 0x20)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x20)));
        *((int*)((nint)(acp_info_reply) + 0x24)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x24)));
        *((int*)((nint)(acp_info_reply) + 0x28)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x28)));
        *((int*)((nint)(acp_info_reply) + 0x2c)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x2c)));
        *((int*)((nint)(acp_info_reply) + 0x30)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x30)));
        *((int*)((nint)(acp_info_reply) + 0x34)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x34)));
        *((int*)((nint)(acp_info_reply) + 0x38)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x38)));
        *((ushort*)((nint)(acp_info_reply) + 0x3c)) = htons(*((ushort*)((nint)(acp_info_reply) + 0x3c)));
        *((int*)((nint)(acp_info_reply) + 0x40)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x40)));
        *((int*)((nint)(acp_info_reply) + 0x44)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x44)));
        *((int*)((nint)(acp_info_reply) + 0x48)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x48)));
        *((int*)((nint)(acp_info_reply) + 0x4c)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x4c)));
        *((int*)((nint)(acp_info_reply) + 0x50)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x50)));
        *((int*)((nint)(acp_info_reply) + 0x54)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x54)));
        *((int*)((nint)(acp_info_reply) + 0x58)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x58)));
        *((int*)((nint)(acp_info_reply) + 0x5c)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x5c)));
        *((int*)((nint)(acp_info_reply) + 0x60)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x60)));
        *((int*)((nint)(acp_info_reply) + 0x64)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x64)));
        *((int*)((nint)(acp_info_reply) + 0x68)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x68)));
        *((int*)((nint)(acp_info_reply) + 0x6c)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x6c)));
        *((int*)((nint)(acp_info_reply) + 0x70)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x70)));
        *((int*)((nint)(acp_info_reply) + 0x74)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x74)));
        *((int*)((nint)(acp_info_reply) + 0x78)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x78)));
        *((int*)((nint)(acp_info_reply) + 0x7c)) = (int)htonl((uint)*((int*)((nint)(acp_info_reply) + 0x7c)));
        *((short*)((nint)(acp_info_reply) + 0x80)) = (short)htons(*((ushort*)((nint)(acp_info_reply) + 0x80)));
        *((short*)((nint)(acp_info_reply) + 0x82)) = (short)htons(*((ushort*)((nint)(acp_info_reply) + 0x82)));
        *((short*)((nint)(acp_info_reply) + 0x84)) = (short)htons(*((ushort*)((nint)(acp_info_reply) + 0x84)));
        *((short*)((nint)(acp_info_reply) + 0x86)) = (short)htons(*((ushort*)((nint)(acp_info_reply) + 0x86)));
        *((short*)((nint)(acp_info_reply) + 0x88)) = (short)htons(*((ushort*)((nint)(acp_info_reply) + 0x88)));
        *((short*)((nint)(acp_info_reply) + 0x8a)) = (short)htons(*((ushort*)((nint)(acp_info_reply) + 0x8a)));
    }

    /// <summary>
    /// Computes an Internet-style checksum: the one's-complement of the one's-complement sum of
    /// 16-bit words. The size argument counts bytes, not words. For example, the words 0x0001 and
    /// 0xFFFF with size 4 sum to 0x10000. That folds to 0x0001, and the result is 0xFFFE. With size
    /// 0 or less the loop never runs and the result is 0xFFFF.
    /// </summary>
    internal unsafe static ushort in_cksum(ushort* data, int size)
    {
        // The 32-bit accumulator holds carries out of bit 15 until the fold below. For that to
        // work, the input has to stay under about 65535 words, so the sum cannot wrap past 32
        // bits.
        uint sum = 0;

        // Each pass consumes two bytes. An odd size leaves exactly one byte for the step below.
        while (size > 1)
        {
            sum += *data;
            data += 1;
            size -= 2;
        }
        // With an odd byte count, a full 16-bit word is read at the last position. Only its upper
        // eight bits are added, so the lower half never counts toward the sum.
        if (size > 0)
        {
            sum += (*data & 0xff00u);
        }
        // The first fold adds the high 16 bits of carry back into the low 16 bits. It can carry
        // again: 0x1FFFF folds to 0xFFFF + 1 = 0x10000.
        sum = (sum & 0xffff) + (sum >> 16);
        // The second fold takes in that last carry, so 0x10000 becomes 0x0001 before the
        // complement. Both folds are needed for the result to be a true one's-complement sum.
        ushort retval = (ushort)(~((ushort)(((sum >> 16) + sum) & 0xffff)));
        return retval;
    }
}
