using System;
using System.Diagnostics;
using System.Threading;

public class setEventLog
{
    public EventLog eventlog;
    public unsafe _RTL_CRITICAL_SECTION* lpLogSection;
    private System.Collections.Generic.Dictionary<uint, string> dicIpAddress;

    public setEventLog()
    {
        dicIpAddress = new System.Collections.Generic.Dictionary<uint, string>();
    }

    /// <summary>
    /// Each message is suffixed with the calling thread's registered IP and the Win32, OpenSSL and
    /// Winsock error codes, read while the lock is held.
    /// </summary>
    public unsafe void WriteEntry(string message, EventLogEntryType type, Int32 eventID)
    {
        string stIP = null;
        uint tid;
        string stwriteMessage = null;

        // startdEventLog must have initialized lpLogSection before this is called, and endEventLog
        // must not run while any thread may still log.
        Module1.EnterCriticalSection(lpLogSection);
        tid = Module1.GetCurrentThreadId();
        dicIpAddress.TryGetValue(tid, out stIP);
        // A thread that never called SetIpAddress still logs, with its thread id in place of the
        // IP.
        if (stIP == null)
        {
            stIP = string.Format("Error [{0}] not found.", tid);
        }
        stwriteMessage = string.Format("{0} : IP[{1}] [{2}],[{3}],[{4}]", message, stIP, Module1.GetLastError(), Module1.ERR_get_error(), Module1.WSAGetLastError());
        eventlog.WriteEntry(stwriteMessage, type, (int)eventID);
        Module1.LeaveCriticalSection(lpLogSection);
    }

    public unsafe void startdEventLog()
    {
        Module1.InitializeCriticalSection(lpLogSection);
    }

    public unsafe void endEventLog()
    {
        Module1.DeleteCriticalSection(lpLogSection);
    }

    /// <summary>
    /// Keys are thread ids, so each thread may register once; a second call from the same thread
    /// throws on Add before LeaveCriticalSection, leaving the section held.
    /// </summary>
    public unsafe void SetIpAddress(String stSetIp)
    {
        Module1.EnterCriticalSection(lpLogSection);
        uint ID = Module1.GetCurrentThreadId();
        dicIpAddress.Add(ID, stSetIp);
        Module1.LeaveCriticalSection(lpLogSection);
    }

    /// <summary>
    /// Clears every thread's entry without taking the lock used by WriteEntry and SetIpAddress.
    /// </summary>
    public void ClrIpAddress()
    {
        dicIpAddress.Clear();
    }

}

namespace lsprcvd_w
{
    public class server_main
    {
        public unsafe ssl_ctx_st* ctx;
        public setEventLog evlog;
        public UInt32 ui32IpAddress;
        public UInt32 ui32BroadAddress;
        public UInt32 ui32NetMask;
        public UInt32 ui32Gateway;
        public UInt32 ui32DNS1Address;
        public UInt32 ui32DNS2Address;
        public UInt32 ui32WINS1Address;
        public UInt32 ui32WINS2Address;
        public byte[] btMacAddress;
        public UInt32 ui32StopPort;
        public unsafe _RTL_CRITICAL_SECTION* lpCSection;
        private string stIPADDRESS;

        public server_main()
        {

        }

        private unsafe void ssl_SutdownFree(ssl_st* ssl)
        {
            // A return of 0 means only our close notify was sent, so a second call waits for the
            // peer's.
            if (Module1.SSL_shutdown(ssl) == 0)
            {
                Module1.SSL_shutdown(ssl);
            }
            else if (Module1.SSL_shutdown(ssl) < 0)
            {
                evlog.WriteEntry("SSL : SSL_shutdown Error", EventLogEntryType.Information, 2006);
            }
            // Always runs, so ssl must not be used by the caller after this returns.
            Module1.SSL_free(ssl);
        }

        private unsafe void ssl_threadfree(ssl_ctx_st* ctx)
        {
            // Frees this thread's OpenSSL error queue; ctx is not used.
            Module1.ERR_remove_state(0);
        }

    }

    public class lsprcvd_main
    {
        public EventLog evlog;
        public setEventLog stEvlog;
        public ManualResetEvent StopServiceGetEvent;
        public ManualResetEvent NetCheckEvent;
        private AutoResetEvent StopSonarServe;

        public lsprcvd_main()
        {

        }
    }
}
