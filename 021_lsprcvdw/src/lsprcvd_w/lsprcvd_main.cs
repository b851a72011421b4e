/*
 * Runs the service's network side. lsprcvd_main loops, reading adapters through selfnetwork and
 * calling server_main.serve. serve answers DISCOVER and INFO datagrams and TLS SHARE requests on
 * ACP.Port. For each request it picks the adapter on the requester's subnet and copies that
 * adapter's addresses into server_main's shared fields under a lock before building the reply.
 * SHARE replies list entries from a backup folder list file, with their drive sizes. setEventLog
 * writes event log entries tagged with the calling thread's registered IP and native error codes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

/// <summary>
/// lpLogSection must point to memory the caller provides, initialized by startdEventLog before
/// WriteEntry or SetIpAddress and released by endEventLog; the dictionary and the log writes are
/// guarded by that critical section.
/// </summary>
public class setEventLog
{
    public EventLog eventlog;
    public unsafe _RTL_CRITICAL_SECTION* lpLogSection;
    /// <summary>
    /// Keys are native thread IDs and values are the IP text each thread gave to SetIpAddress.
    /// </summary>
    private System.Collections.Generic.Dictionary<uint, string> dicIpAddress;

    public setEventLog()
    {
        dicIpAddress = new System.Collections.Generic.Dictionary<uint, string>();
    }

    public unsafe void WriteEntry(string message, EventLogEntryType type, Int32 eventID)
    {
        string stIP = null;
        uint tid;
        string stwriteMessage = null;

        Module1.EnterCriticalSection(lpLogSection);
        try
        {
            tid = Module1.GetCurrentThreadId();
            dicIpAddress.TryGetValue(tid, out stIP);
            // A thread with no registered IP still logs, with a message naming its thread ID in
            // place of the address.
            if (stIP == null)
            {
                stIP = string.Format("Error [{0}] not found.", tid);
            }
            // The three trailing codes are read at log time: the Win32 last error, the head of the
            // OpenSSL error queue (ERR_get_error also removes it) and the last Winsock error, so
            // they describe a failure only if nothing in between changed them.
            stwriteMessage = string.Format("{0} : IP[{1}] [{2}],[{3}],[{4}]", message, stIP, Module1.GetLastError(), Module1.ERR_get_error(), Module1.WSAGetLastError());
            eventlog.WriteEntry(stwriteMessage, type, (int)eventID);
        }
        finally
        {
            Module1.LeaveCriticalSection(lpLogSection);
        }
    }

    public unsafe void startdEventLog()
    {
        Module1.InitializeCriticalSection(lpLogSection);
    }

    public unsafe void endEventLog()
    {
        Module1.DeleteCriticalSection(lpLogSection);
    }

    public unsafe void SetIpAddress(String stSetIp)
    {
        Module1.EnterCriticalSection(lpLogSection);
        uint ID = Module1.GetCurrentThreadId();
        // Dictionary.Add throws when this thread ID already has an entry, so each thread registers
        // once until ClrIpAddress empties the map.
        dicIpAddress.Add(ID, stSetIp);
        Module1.LeaveCriticalSection(lpLogSection);
    }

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
        /// <summary>
        /// These address fields hold the adapter last chosen by setaddress, in host order; this
        /// class reads them inside lock(this), since pool threads and the serve thread both call
        /// setaddress.
        /// </summary>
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

        /// <summary>The adapters this server answers for, as selfnetwork found them.</summary>
        internal nicData[] nics;
        public EventLog log;

        /// <summary>
        /// Takes one adapter's addresses as the ones this server answers with.
        /// </summary>
        private void setaddress(nicData nic)
        {
            ui32IpAddress = touint(nic.ipIpAddress);
            ui32BroadAddress = nic.uiBroadAdress;
            ui32NetMask = touint(nic.ipSubnetMask);
            ui32Gateway = touint(nic.ipGateWayAddress);
            ui32DNS1Address = touint(nic.ipDNS1Address);
            ui32DNS2Address = touint(nic.ipDNS2Address);
            ui32WINS1Address = touint(nic.ipWINS1Address);
            ui32WINS2Address = touint(nic.ipWINS2Address);
            btMacAddress = nic.paMacAddress.GetAddressBytes();
            // Adapters without a six-byte physical address, such as loopback, give six zero bytes,
            // so the INFO loop over six MAC bytes stays in range.
            if (btMacAddress.Length != 6) btMacAddress = new byte[6];
            stIPADDRESS = nic.ipIpAddress.ToString();
        }

        /// <summary>
        /// The adapter a requester reaches: the one on its subnet, else the first that is not loopback, so a
        /// request from this host is answered with the machine's own address and MAC.
        /// </summary>
        private nicData nicfor(IPAddress from)
        {
            uint addr = touint(from);
            foreach (nicData nd in nics)
            {
                uint mask = touint(nd.ipSubnetMask);
                if (nd.paMacAddress.GetAddressBytes().Length == 6 && (addr & mask) == (touint(nd.ipIpAddress) & mask)) return nd;
            }
            // selfnetwork puts loopback entries last, and lsprcvd_start never calls serve with an
            // empty array, so index 0 exists.
            return nics[0];
        }

        private static uint touint(IPAddress ip)
        {
            if (ip == null) return 0;
            byte[] b = ip.GetAddressBytes();
            return (uint)b[0] << 24 | (uint)b[1] << 16 | (uint)b[2] << 8 | b[3];
        }

        /// <summary>
        /// Answers DISCOVER and INFO on the Sonar UDP port and SHARE over TLS on its TCP port until stop or
        /// netcheck is set.
        /// </summary>
        public void serve(WaitHandle stop, WaitHandle netcheck)
        {
            // The certificate file sits beside the executable and has an empty password; if it
            // can't be opened, this throws before any socket exists, and lsprcvd_start logs and
            // retries after five seconds.
            X509Certificate2 cert = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lsprcvd_w.pfx"), "");
            Socket udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            TcpListener tcp = new TcpListener(IPAddress.Any, ACP.Port);
            try
            {
                udp.EnableBroadcast = true;
                udp.Bind(new IPEndPoint(IPAddress.Any, ACP.Port));
                // A restart must not wait for the closed SHARE connections' TIME_WAIT on the port.
                tcp.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                tcp.Start();
                // The zero timeout only polls the two events; the blocking wait is the Select
                // below, so stop or an address change is noticed within about half a second.
                while (WaitHandle.WaitAny(new WaitHandle[] { stop, netcheck }, 0) == WaitHandle.WaitTimeout)
                {
                    // Select removes sockets that are not ready from the list, so the list is
                    // rebuilt on each pass.
                    List<Socket> ready = new List<Socket> { udp, tcp.Server };
                    Socket.Select(ready, null, null, 500000);
                    if (ready.Contains(udp)) answer_udp(udp);
                    if (ready.Contains(tcp.Server))
                    {
                        TcpClient client = tcp.AcceptTcpClient();
                        // Accept runs on this thread, but the TLS handshake and reply run on a
                        // pool thread; each pass's client variable is a new one, so each closure
                        // keeps its own connection.
                        ThreadPool.QueueUserWorkItem(delegate { answer_share(client, cert); });
                    }
                }
            }
            finally
            {
                // Closing both frees the port so the next serve, after an address change, can bind
                // again.
                udp.Close();
                tcp.Stop();
            }
        }

        private unsafe void answer_udp(Socket udp)
        {
            byte[] buf = new byte[2048];
            EndPoint from = new IPEndPoint(IPAddress.Any, 0);
            int len = udp.ReceiveFrom(buf, ref from);
            // A datagram shorter than a header gets no reply, as does one that fails request or
            // carries another command.
            if (len < sizeof(_ACPHeader)) return;
            byte[] reply;
            // The lock covers choosing the adapter and copying its addresses into the reply, since
            // answer_share on pool threads rewrites the same fields.
            lock (this)
            fixed (byte* p = buf)
            {
                // request converts the header in place to host order, and the command read and
                // makereply both rely on that.
                if (!request((_ACPHeader*)p)) return;
                setaddress(nicfor(((IPEndPoint)from).Address));
                ushort command = *(ushort*)(p + 10);
                if (command == ACP.DISCOVER)
                {
                    // DISCOVER replies carry count and result 0 and one record after the header,
                    // filled at fixed offsets and then converted by hton_ACPDiscoverReply.
                    reply = makereply(p, 0, 0, sizeof(_ACPDiscoverReply));
                    fixed (byte* r = reply)
                    {
                        byte* disc = r + sizeof(_ACPHeader);
                        putstring(disc + 4, 64, "Sonar Server");
                        putstring(disc + 68, 16, hostname());
                        *(ushort*)(disc + 202) = (ushort)ACP.PacketVersion;
                        putstring(disc + 204, 16, Encoding.Default.WebName);
                        Module1.hton_ACPDiscoverReply((_ACPDiscoverReply*)disc);
                    }
                }
                else if (command == ACP.INFO)
                {
                    reply = makereply(p, 0, 0, sizeof(_ACPInfoReply));
                    fixed (byte* r = reply)
                    {
                        byte* info = r + sizeof(_ACPHeader);
                        putstring(info, 32, hostname());
                        uint[] addr = { ui32IpAddress, ui32NetMask, ui32Gateway, ui32DNS1Address, ui32DNS2Address, ui32WINS1Address, ui32WINS2Address };
                        // Seven addresses go into consecutive 32-bit slots from offset 32, in host
                        // order until hton_ACPInfoReply swaps the record.
                        for (int i = 0; i < addr.Length; i++) *(uint*)(info + 32 + 4 * i) = addr[i];
                        // Each MAC byte is widened into its own 16-bit slot, so six bytes take
                        // twelve from offset 128.
                        for (int i = 0; i < 6; i++) *(ushort*)(info + 128 + 2 * i) = btMacAddress[i];
                        Module1.hton_ACPInfoReply((_ACPInfoReply*)info);
                    }
                }
                else return;
            }
            // Sending happens outside the lock, and every path that reaches here has assigned
            // reply.
            udp.SendTo(reply, from);
        }

        /// <summary>
        /// One SHARE request, on a pool thread so that a slow client holds up no other: the header and the
        /// password. The reply lists the shares of SetBackupFolder.bpfl the password opens (those without a
        /// password too); when there are shares and it opens none, the reply carries ACP.ResultPassword and no
        /// share.
        /// </summary>
        private unsafe void answer_share(TcpClient client, X509Certificate2 cert)
        {
            try
            {
                using (client)
                using (SslStream ssl = new SslStream(client.GetStream()))
                {
                    // A client that sends nothing fails a read after five seconds, which frees the
                    // pool thread.
                    ssl.ReadTimeout = 5000;
                    // The handshake allows TLS 1.2 only, asks for no client certificate and does
                    // no revocation check.
                    ssl.AuthenticateAsServer(cert, false, SslProtocols.Tls12, false);
                    byte[] req = new byte[sizeof(_ACPHeader) + ACP.PasswordSize];
                    // Read may return fewer bytes than asked, so it loops until the header and the
                    // fixed-size password field are both in; a connection closed before that ends
                    // the request with no reply.
                    for (int n = 0, r; n < req.Length; n += r)
                    {
                        r = ssl.Read(req, n, req.Length - n);
                        if (r <= 0) return;
                    }
                    byte[] reply;
                    lock (this)
                    fixed (byte* p = req)
                    {
                        // A valid header with any command other than SHARE gets no reply on this
                        // port.
                        if (!request((_ACPHeader*)p) || *(ushort*)(p + 10) != ACP.SHARE) return;
                        setaddress(nicfor(((IPEndPoint)client.Client.RemoteEndPoint).Address));
                        int pwlen = 0;
                        while (pwlen < ACP.PasswordSize && p[sizeof(_ACPHeader) + pwlen] != 0) pwlen++;
                        string password = Encoding.UTF8.GetString(req, sizeof(_ACPHeader), pwlen);
                        List<string[]> shares = readbpfl();
                        // Entries with an empty password are always listed, and others only when
                        // the password matches exactly, case included.
                        List<string[]> open = shares.FindAll(e => e[3] == "" || e[3] == password);
                        // With two entries, one without a password, a wrong password still lists
                        // that one and result stays 0; with no entries at all the reply is empty
                        // and result is 0.
                        uint result = (open.Count == 0 && shares.Count > 0) ? ACP.ResultPassword : 0;
                        if (result != 0)
                        {
                            writelog("lsprcvd_w : SHARE : wrong password from " + client.Client.RemoteEndPoint, EventLogEntryType.Warning, 2101);
                        }
                        // count is the number of listed shares, and the body holds one fixed-size
                        // record per share.
                        reply = makereply(p, (uint)open.Count, result, open.Count * sizeof(_ACPShareReply));
                        fixed (byte* r = reply)
                        {
                            for (int i = 0; i < open.Count; i++)
                            {
                                byte* rec = r + sizeof(_ACPHeader) + i * sizeof(_ACPShareReply);
                                putstring(rec, 64, open[i][0]);
                                putstring(rec + 64, 32, open[i][2]);
                                putstring(rec + 96, 32, hostname());
                                *(ushort*)(rec + 128) = (ushort)(open[i][3] == "" ? 0 : 1);
                                long total, free;
                                drivesize(open[i][1], out total, out free);
                                *(uint*)(rec + 132) = (uint)(total >> 20);
                                *(uint*)(rec + 136) = (uint)(free >> 20);
                                // A swap is its own inverse: ntoh puts the record into network order too.
                                Module1.ntoh_ACPShareReplyEx((_ACPShareReply*)rec);
                            }
                        }
                    }
                    ssl.Write(reply);
                }
            }
            catch (Exception ex)
            {
                // Handshake, timeout and socket errors all end here; the using blocks have already
                // closed the connection by the time the log is written.
                writelog("lsprcvd_w : SHARE : " + ex.Message, EventLogEntryType.Warning, 2102);
            }
        }

        /// <summary>Converts a request header to host order and accepts it when magic and version are Sonar's.</summary>
        private static unsafe bool request(_ACPHeader* hdr)
        {
            Module1.ntoh_ACPHeader(hdr);
            // The header stays converted even when the check fails, so the buffer is in host order
            // afterwards in both cases.
            return *(uint*)hdr == 0x82410434 && *(uint*)((byte*)hdr + 4) == ACP.PacketVersion;
        }

        /// <summary>
        /// A reply header for a request in host order: its command with 0x8000, its MAC and IP, the count of
        /// records and the result; in network order with the checksum set as makeACPHeader sets it.
        /// </summary>
        private static unsafe byte[] makereply(byte* req, uint count, uint result, int bodySize)
        {
            byte[] reply = new byte[sizeof(_ACPHeader) + bodySize];
            fixed (byte* r = reply)
            {
                *(uint*)r = 0x82410434;
                *(uint*)(r + 4) = ACP.PacketVersion;
                *(ushort*)(r + 8) = (ushort)sizeof(_ACPHeader);
                *(ushort*)(r + 10) = (ushort)(*(ushort*)(req + 10) | 0x8000);
                // The six bytes at offset 12 and the 32-bit value at offset 20 are copied from the
                // request unchanged.
                for (int i = 0; i < 6; i++) r[12 + i] = req[12 + i];
                *(uint*)(r + 20) = *(uint*)(req + 20);
                *(uint*)(r + 32) = count;
                *(uint*)(r + 36) = result;
                // Conversion comes before the checksum so in_cksum sums the header bytes as sent.
                // The checksum field is still zero at that point because the array is new, and it
                // is written afterwards without swapping. Only the header is summed, not the body.
                Module1.hton_ACPHeader((_ACPHeader*)r);
                *(ushort*)(r + 40) = Module1.in_cksum((ushort*)r, sizeof(_ACPHeader));
            }
            return reply;
        }

        /// <summary>
        /// The entries of 026's SetBackupFolder.bpfl (Label:, Path:, Drive:, Password: lines, one block per
        /// entry) in the Backup_Replication folder: { label, path, drive, password } each.
        /// </summary>
        private static List<string[]> readbpfl()
        {
            List<string[]> list = new List<string[]>();
            string file = Environment.GetEnvironmentVariable("ProgramFiles") + "/ExampleVendor/WSUtil/Backup_Replication/SetBackupFolder.bpfl";
            // A missing file gives an empty list, which answer_share treats as no shares and no
            // password failure.
            if (!File.Exists(file)) return list;
            string[] entry = null;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.StartsWith("Label:"))
                {
                    // A Label: line starts a new entry with an empty path, drive WinBuf and no
                    // password. Later Path:, Drive: and Password: lines fill the latest entry,
                    // keeping the text after the colon as written; a repeated key overwrites, and
                    // lines before the first Label: are ignored.
                    entry = new string[] { line.Substring(6), "", "WinBuf", "" };
                    list.Add(entry);
                }
                else if (entry != null && line.StartsWith("Path:")) entry[1] = line.Substring(5);
                else if (entry != null && line.StartsWith("Drive:")) entry[2] = line.Substring(6);
                else if (entry != null && line.StartsWith("Password:")) entry[3] = line.Substring(9);
            }
            return list;
        }

        /// <summary>Size and free space of the drive holding a share's folder (its letter is %SystemDrive% here).</summary>
        private static void drivesize(string path, out long total, out long free)
        {
            // Both sizes stay 0 when no drive matches or anything throws.
            total = free = 0;
            try
            {
                // The drive letter is replaced by %SystemDrive%: with SystemDrive C:, D:\share
                // becomes C:\share.
                if (path.Length >= 2 && path[1] == ':') path = Environment.GetEnvironmentVariable("SystemDrive") + path.Substring(2);
                path = Path.GetFullPath(path.Replace('\\', '/'));
                DriveInfo best = null;
                foreach (DriveInfo d in DriveInfo.GetDrives())
                {
                    // Of the ready drives whose root begins the path, the one with the longest
                    // root wins.
                    if (d.IsReady && path.StartsWith(d.RootDirectory.FullName) && (best == null || d.RootDirectory.FullName.Length > best.RootDirectory.FullName.Length)) best = d;
                }
                if (best != null)
                {
                    total = best.TotalSize;
                    free = best.AvailableFreeSpace;
                }
            }
            catch (Exception)
            {
            }
        }

        private static string hostname()
        {
            return Environment.MachineName;
        }

        private static unsafe void putstring(byte* field, int size, string text)
        {
            // Copies at most size-1 UTF-8 bytes and writes nothing else, so the field's last byte
            // keeps the zero of the freshly allocated reply as a terminator: a 20-byte name in a
            // 16-byte field keeps 15 bytes. Null is written as empty.
            byte[] b = Encoding.UTF8.GetBytes(text ?? "");
            for (int i = 0; i < b.Length && i < size - 1; i++) field[i] = b[i];
        }

        private void writelog(string message, EventLogEntryType type, int id)
        {
            try
            {
                // Logging errors are swallowed so a full or missing event log cannot end a
                // request, and nothing is written while log is null.
                if (log != null) log.WriteEntry(message, type, id);
            }
            catch (Exception)
            {
            }
        }

        private unsafe void ssl_SutdownFree(ssl_st* ssl)
        {
            // An SSL_shutdown result of 0 means the close alert was sent but the peer's has not
            // arrived yet, so it is called again to finish the two-way shutdown before the SSL
            // object is freed.
            if (Module1.SSL_shutdown(ssl) == 0)
            {
                Module1.SSL_shutdown(ssl);
            }
            else if (Module1.SSL_shutdown(ssl) < 0)
            {
                evlog.WriteEntry("SSL : SSL_shutdown Error", EventLogEntryType.Information, 2006);
            }
            Module1.SSL_free(ssl);
        }

        private unsafe void ssl_threadfree(ssl_ctx_st* ctx)
        {
            // Frees OpenSSL's error state for the calling thread, which the argument 0 selects.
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

        /// <summary>
        /// The service's worker: serves with this machine's adapters until the stop event; an address change
        /// (checkingnet sets NetCheckEvent) makes it read the adapters again and serve anew.
        /// </summary>
        public void lsprcvd_start()
        {
            NetCheckEvent = new ManualResetEvent(false);
            checkingnet net = new checkingnet();
            net.StopServiceGetEvent = NetCheckEvent;
            try
            {
                // If subscribing fails, the service still serves, but address changes no longer
                // restart serve.
                NetworkChange.NetworkAddressChanged += net.AddressChangedCallback;
            }
            catch (Exception)
            {
            }
            server_main server = new server_main();
            server.log = evlog;
            while (!StopServiceGetEvent.WaitOne(0))
            {
                // The reset comes before the adapters are read, so a change that arrives while
                // they are read still ends the coming serve and leads to another read.
                NetCheckEvent.Reset();
                selfnetwork self = new selfnetwork();
                try
                {
                    // No adapters or a read error is handled like a serve failure: it is logged
                    // with event ID 2001, then the loop waits up to five seconds, cut short by the
                    // stop event.
                    if (!self.getnetwork() || self.nisarray.Length == 0) throw new Exception("network adapters not found. " + self.errMsg);
                    server.nics = self.nisarray;
                    server.serve(StopServiceGetEvent, NetCheckEvent);
                }
                catch (Exception ex)
                {
                    try { evlog.WriteEntry("lsprcvd_w : " + ex.Message, EventLogEntryType.Error, 2001); } catch (Exception) { }
                    StopServiceGetEvent.WaitOne(5000);
                }
            }
            NetworkChange.NetworkAddressChanged -= net.AddressChangedCallback;
        }
    }
}
