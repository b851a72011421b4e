/*
 * Binds Winsock, the C runtime, OpenSSL and the Windows event log through P/Invoke, and builds and
 * checks fixed-layout packet headers in unmanaged memory. makeACPHeader fills a 44-byte header at
 * raw offsets, converts it to network byte order with hton_ACPHeader and stores a checksum from
 * in_cksum. check_RcvACPHeader compares a received header, field by field, against the values that
 * were sent. The hton_ and ntoh_ helpers swap the multi-byte fields of each layout in place, so a
 * structure must be converted exactly once on its way out or in. Failures go to EventWriter with a
 * message and a number and come back as negative return codes.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Writes one entry to the log opened by RegisterEventSourceA, whose handle is the first
	/// argument; p5 is the number of string pointers in lp_sub_sym_array and p6 the byte size of
	/// lpRawData. It returns nonzero on success.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("advapi32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int ReportEventA(
		void* RegisterEventSourceA_ret, 
		[MarshalAs(UnmanagedType.U2)] ushort p1, 
		[MarshalAs(UnmanagedType.U2)] ushort fwEventType, 
		[MarshalAs(UnmanagedType.U4)] uint EventID, 
		void* lpUserSid, 
		[MarshalAs(UnmanagedType.U2)] ushort p5, 
		[MarshalAs(UnmanagedType.U4)] uint p6,
		sbyte** lp_sub_sym_array, 
		void* lpRawData);

	/// <summary>
	/// Blocks the calling thread for dwMilliseconds; a value of 0 only gives up the rest of the
	/// current time slice.
	/// </summary>
	[DllImport("kernel32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern void Sleep([MarshalAs(UnmanagedType.U4)] uint dwMilliseconds);

	// From version 1.1 on the library releases these tables itself, so this call has nothing to do.
	public static void EVP_cleanup()
	{
	}

	[DllImport("libcrypto-3", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern void ERR_remove_state([MarshalAs(UnmanagedType.U4)] uint pid);

	[DllImport("libcrypto-3", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern void CRYPTO_cleanup_all_ex_data();

	/// <summary>
	/// Each successful WSAStartup is balanced by one WSACleanup; after the last one, no socket call
	/// works until WSAStartup is called again.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern int WSACleanup();

	/// <summary>
	/// Blocks from this runtime's malloc and realloc must be released here, not through another
	/// allocator.
	/// </summary>
	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void free(void* ptr);

	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void* memset(void* dest, int c, [MarshalAs(UnmanagedType.U4)] uint count);

	/// <summary>
	/// Returns null when the block cannot be allocated, which makeACPHeader checks before using the
	/// buffer.
	/// </summary>
	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void* malloc([MarshalAs(UnmanagedType.U4)] uint size);

	/// <summary>
	/// The source and destination regions must not overlap; count is in bytes.
	/// </summary>
	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void* memcpy(void* dest, void* src, [MarshalAs(UnmanagedType.U4)] uint count);

	/// <summary>
	/// On failure it returns null and leaves the original block allocated, so the old pointer must
	/// be kept until the result is checked.
	/// </summary>
	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void* realloc(void* ptr, [MarshalAs(UnmanagedType.U4)] uint size);

	/// <summary>
	/// fromlen is in and out: it holds the size of *from before the call and the actual address
	/// length after it. The result is the number of bytes received, or -1 with the code from
	/// WSAGetLastError.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int recvfrom(
		[MarshalAs(UnmanagedType.U4)] uint s, 
		sbyte* buf, 
		[MarshalAs(UnmanagedType.I4)] int len, 
		[MarshalAs(UnmanagedType.I4)] int flags, 
		sockaddr* from,
		int* fromlen);

	[return: MarshalAs(UnmanagedType.U4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe uint inet_addr(sbyte* cp);

	/// <summary>
	/// Returns how many sockets are ready, 0 when the timeout expires, or -1 on error; a null
	/// timeout blocks until a socket is ready, and nfds is ignored by Winsock.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int select(
		[MarshalAs(UnmanagedType.I4)] int nfds, 
		fd_set* readfds, 
		fd_set* writefds, 
		fd_set* exceptfds, 
		timeval* timeout);

	[return: MarshalAs(UnmanagedType.U2)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern ushort htons([MarshalAs(UnmanagedType.U2)] ushort hostshort);

	[return: MarshalAs(UnmanagedType.U2)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern ushort ntohs([MarshalAs(UnmanagedType.U2)] ushort netshort);

	/// <summary>
	/// optval is passed as raw bytes, so optlen must match the size of the option's value type.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int setsockopt(
		[MarshalAs(UnmanagedType.U4)] uint s, 
		[MarshalAs(UnmanagedType.I4)] int level, 
		[MarshalAs(UnmanagedType.I4)] int optname, 
		sbyte* optval, 
		[MarshalAs(UnmanagedType.I4)] int optlen);

	/// <summary>
	/// Returns the number of bytes queued, or -1 on error; tolenx is the byte size of the address
	/// behind to.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int sendto(
		[MarshalAs(UnmanagedType.U4)] uint s, 
		sbyte* buf, 
		[MarshalAs(UnmanagedType.I4)] int lenx, 
		[MarshalAs(UnmanagedType.I4)] int flags, 
		sockaddr* to, 
		[MarshalAs(UnmanagedType.I4)] int tolenx);

	/// <summary>
	/// On failure it returns a value with all bits set rather than 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern uint socket(
		[MarshalAs(UnmanagedType.I4)] int af, 
		[MarshalAs(UnmanagedType.I4)] int type, 
		[MarshalAs(UnmanagedType.I4)] int protocol);

	/// <summary>
	/// Backs the FD_ISSET test: nonzero when socket arg1 is still in the set that select has
	/// trimmed.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int __WSAFDIsSet([MarshalAs(UnmanagedType.U4)] uint arg1, fd_set* arg2);

	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern int closesocket([MarshalAs(UnmanagedType.U4)] uint s);

	/// <summary>
	/// strcpy_s is bound to the C runtime library, which exports the function.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int strcpy_s(sbyte* dst, [MarshalAs(UnmanagedType.U4)] uint dst_size, sbyte* src);

	/// <summary>
	/// Runs the client handshake over the socket given to SSL_set_fd and returns 1 on success; 0 or
	/// a negative value means failure or a handshake still in progress.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int SSL_connect(ssl_st* s);

	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int connect(
		[MarshalAs(UnmanagedType.U4)] uint s, 
		sockaddr* name, 
		[MarshalAs(UnmanagedType.I4)] int namelen);

	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern void SSL_load_error_strings();

	/// <summary>
	/// Takes the oldest code from this thread's error queue and removes it; 0 means the queue is
	/// empty.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U4)]
	[DllImport("libcrypto-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern uint ERR_get_error();

	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int SSL_set_fd(ssl_st* s, int fd);

	/// <summary>
	/// Returns 1 when at least one cipher in str could be selected, otherwise 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int SSL_CTX_set_cipher_list(ssl_ctx_st* arg1, sbyte* str);

	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern int WSAGetLastError();

	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libcrypto-3", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern int RAND_poll();

	[DllImport("libcrypto-3", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern void ERR_free_strings();

	[return: MarshalAs(UnmanagedType.U4)]
	[DllImport("kernel32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern uint GetLastError();

	/// <summary>
	/// Maps the older initialisation entry point onto OPENSSL_init_ssl with no option bits and
	/// default settings; it returns 1 on success and 0 on failure.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	public static int SSL_library_init()
	{
		return OPENSSL_init_ssl(0UL, System.IntPtr.Zero);
	}

	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	private static extern int OPENSSL_init_ssl(ulong opts, System.IntPtr settings);

	/// <summary>
	/// Returns a pseudo-random value from 0 to RAND_MAX from the C runtime generator.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern int rand();

	/// <summary>
	/// Returns the number of bytes read into arg2, at most arg3, or a value of 0 or less when the
	/// connection closed or an error occurred.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int SSL_read(ssl_st* arg1, void* arg2, int arg3);

	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void SSL_CTX_free(ssl_ctx_st* arg1);

	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void SSL_free(ssl_st* s);

	/// <summary>
	/// Returns the number of bytes written, or a value of 0 or less on failure.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int SSL_write(ssl_st* s, void* buf, int num);

	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe ssl_ctx_st* SSL_CTX_new(ssl_method_st* arg1);

	[DllImport("libcrypto-3", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe void RAND_seed(void* buf, int num);

	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("advapi32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int DeregisterEventSource(void* RegisterEventSourceA_ret);

	/// <summary>
	/// Returns 0 when this side's close notice was sent but the peer's has not arrived yet, and 1
	/// when both directions are closed.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int SSL_shutdown(ssl_st* s);

	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe ssl_method_st* TLSv1_client_method();

	/// <summary>
	/// Returns null on failure; each object made here is released with SSL_free and each context
	/// with SSL_CTX_free.
	/// </summary>
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe ssl_st* SSL_new(ssl_ctx_st* arg1);

	[return: MarshalAs(UnmanagedType.U4)]
	[DllImport("msvcrt", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe uint strlen(sbyte* str);

	/// <summary>
	/// p0 names the server (null for the local machine) and p1 the source; the returned handle goes
	/// to ReportEventA and is released with DeregisterEventSource.
	/// </summary>
	[DllImport("advapi32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe void* RegisterEventSourceA(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Returns 1 once the generator has enough seed material, so it shows whether RAND_poll or
	/// RAND_seed are still needed.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libcrypto-3", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern int RAND_status();

	/// <summary>
	/// Shared control entry: cmd selects the operation, and larg and parg carry its numeric and
	/// pointer arguments.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("libssl-1_1", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
	public static extern unsafe int SSL_CTX_ctrl(
		ssl_ctx_st* ctx, 
		[MarshalAs(UnmanagedType.I4)] int cmd, 
		[MarshalAs(UnmanagedType.I4)] int larg, 
		void* parg);

	/// <summary>
	/// Must return 0 before any other ws2_32 call in this file works; the version is packed into
	/// one ushort.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern unsafe int WSAStartup([MarshalAs(UnmanagedType.U2)] ushort wVersionRequired, WSAData* lpWSAData);

	[return: MarshalAs(UnmanagedType.U4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern uint ntohl([MarshalAs(UnmanagedType.U4)] uint netlong);

	[return: MarshalAs(UnmanagedType.U4)]
	[DllImport("ws2_32", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
	public static extern uint htonl([MarshalAs(UnmanagedType.U4)] uint hostlong);

	/// <summary>
	/// Fills stACPHeader for sending: a fixed magic word, packet_version, command, source MAC,
	/// source IP, length 44 and result 0, then swaps it to network order and adds a checksum at
	/// offset 40. It returns 0 with the header left in network order, or -7 when the scratch buffer
	/// fails, in which case the header is still in host order.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	internal static unsafe int makeACPHeader(
		[MarshalAs(UnmanagedType.U4)] uint packet_version, 
		[MarshalAs(UnmanagedType.U2)] ushort command, 
		[MarshalAs(UnmanagedType.U4)] uint src_ip, 
		byte* psrc_mac, 
		_ACPHeader* stACPHeader)
	{
		*(int*)stACPHeader = -2109668300;
		*(int*)((byte*)stACPHeader + 4) = (int)packet_version;
		*(short*)((byte*)stACPHeader + 10) = (short)command;
		// The six MAC bytes go to offsets 12 to 17; single bytes have no byte order, so the swap
		// helpers leave them alone.
		memcpy((byte*)stACPHeader + 12, psrc_mac, 6u);
		*(int*)((byte*)stACPHeader + 20) = (int)src_ip;
		*(short*)((byte*)stACPHeader + 8) = 44;
		*(int*)((byte*)stACPHeader + 36) = 0;
		// The allocation size is read back from the length field just written, still in host
		// order, so it is 44 bytes.
		byte* ptr = (byte*)malloc(*(ushort*)((byte*)stACPHeader + 8));
		if (ptr == null)
		{
			// This path ends before hton_ACPHeader, so a caller that retries must not swap the
			// header first.
			EventWriter("TalviTia : ACPHeader checksum buffer alloc error.", 9013);
			return -7;
		}
		// Swapping comes before the checksum so the sum covers the bytes in wire order.
		// hton_ACPHeader skips offset 40, so the checksum stored afterwards is not swapped by it.
		hton_ACPHeader(stACPHeader);
		// The copy is summed rather than the header itself. The length passed to in_cksum is the
		// swapped length field turned back by ntohs, so 44 again.
		memcpy(ptr, stACPHeader, 44u);
		*(short*)((byte*)stACPHeader + 40) = (short)htons(in_cksum((ushort*)ptr, (int)ntohs((ushort)(*(short*)((byte*)stACPHeader + 8)))));
		*(short*)((byte*)stACPHeader + 40) = (short)htons((ushort)(*(short*)((byte*)stACPHeader + 40)));
		// The scratch copy is released on the success path; the failure path above returns before
		// there is anything to free.
		free(ptr);
		return 0;
	}

	/// <summary>
	/// Checks a received header against the request values and returns 0 when all match, or -6 at
	/// the first mismatch after logging it. The fields are read as stored, so they must be in the
	/// same byte order as the arguments; for headers made by makeACPHeader that means
	/// ntoh_ACPHeader first.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I4)]
	internal static unsafe int check_RcvACPHeader(
		[MarshalAs(UnmanagedType.U4)] uint packet_version, 
		[MarshalAs(UnmanagedType.U2)] ushort command, 
		[MarshalAs(UnmanagedType.U4)] uint src_ip, 
		byte* psrc_mac, 
		_ACPHeader* stACPHeader)
	{
		// Each message string is filled only on the failing branch that logs it.
		string s = null;
		string s2 = null;
		string s3 = null;
		string s4 = null;
		string s5 = null;
		// A reply carries the request command with the top bit set: request 0x0005 expects 0x8005,
		// and anything else, including the bare request code, is logged with event 4005.
		if ((uint)(command | 0x8000) != (uint)(*(ushort*)((byte*)stACPHeader + 10)))
		{
			s = $"TalviTia : Packet incorrect.{(uint)command}:{*(ushort*)((byte*)stACPHeader + 10)}";
			EventWriter(s, 4005);
			return -6;
		}
		// Each of the six MAC bytes must equal the expected one; XOR is zero only for equal bytes,
		// and the first differing index is reported with event 4006.
		for (int i = 0; i < 6; i++)
		{
			if ((byte)(psrc_mac[i] ^ *(byte*)((byte*)stACPHeader + 12 + i)) != 0)
			{
				s2 = $"TalviTia : Source_mac incorrect. {i}-{*(byte*)((byte*)psrc_mac + i)}:{*(byte*)((byte*)stACPHeader + 12 + i)}";
				EventWriter(s2, 4006);
				return -6;
			}
		}
		// The comparison is on the raw 32-bit value, so both sides must share byte order; the log
		// shows each as eight hex digits.
		if (src_ip != (uint)(*(int*)((byte*)stACPHeader + 20)))
		{
			s3 = $"TalviTia : Source_ip incorrect. {src_ip:X8}:{(uint)(*(int*)((byte*)stACPHeader + 20)):X8}";
			EventWriter(s3, 4007);
			return -6;
		}
		// A nonzero result at offset 36 is logged with event 4008 even when every identifying
		// field matched.
		if (*(int*)((byte*)stACPHeader + 36) != 0)
		{
			s4 = $"TalviTia : Error: result({(uint)(*(int*)((byte*)stACPHeader + 36))}) error.";
			EventWriter(s4, 4008);
			return -6;
		}
		// The version is checked last, so a header that also fails an earlier check is reported
		// only for that earlier check.
		if ((uint)(*(int*)((byte*)stACPHeader + 4)) != packet_version)
		{
			s5 = $"TalviTia : Error: Illigal Packet ({(uint)(*(int*)((byte*)stACPHeader + 4))}) error.";
			EventWriter(s5, 4009);
			return -6;
		}
		return 0;
	}

	/// <summary>
	/// Swaps the header to network order in place: 32-bit fields at offsets 0, 4, 20, 32 and 36,
	/// and 16-bit fields at 8 and 10. The checksum at 40 is left alone so makeACPHeader can store
	/// it afterwards; a second call would restore host order.
	/// </summary>
	internal static unsafe void hton_ACPHeader(_ACPHeader* hdr)
	{
		*(int*)hdr = (int)htonl((uint)(*(int*)hdr));
		*(int*)((byte*)hdr + 4) = (int)htonl((uint)(*(int*)((byte*)hdr + 4)));
		*(short*)((byte*)hdr + 8) = (short)htons((ushort)(*(short*)((byte*)hdr + 8)));
		*(short*)((byte*)hdr + 10) = (short)htons((ushort)(*(short*)((byte*)hdr + 10)));
		*(int*)((byte*)hdr + 20) = (int)htonl((uint)(*(int*)((byte*)hdr + 20)));
		*(int*)((byte*)hdr + 32) = (int)htonl((uint)(*(int*)((byte*)hdr + 32)));
		*(int*)((byte*)hdr + 36) = (int)htonl((uint)(*(int*)((byte*)hdr + 36)));
	}

	/// <summary>
	/// Reverses hton_ACPHeader for a received header and also swaps the checksum at offset 40, so
	/// after it every multi-byte field, the checksum included, reads as a host-order number.
	/// </summary>
	internal static unsafe void ntoh_ACPHeader(_ACPHeader* hdr)
	{
		*(int*)hdr = (int)ntohl((uint)(*(int*)hdr));
		*(int*)((byte*)hdr + 4) = (int)ntohl((uint)(*(int*)((byte*)hdr + 4)));
		*(short*)((byte*)hdr + 8) = (short)ntohs((ushort)(*(short*)((byte*)hdr + 8)));
		*(short*)((byte*)hdr + 10) = (short)ntohs((ushort)(*(short*)((byte*)hdr + 10)));
		*(int*)((byte*)hdr + 20) = (int)ntohl((uint)(*(int*)((byte*)hdr + 20)));
		*(int*)((byte*)hdr + 32) = (int)ntohl((uint)(*(int*)((byte*)hdr + 32)));
		*(int*)((byte*)hdr + 36) = (int)ntohl((uint)(*(int*)((byte*)hdr + 36)));
		*(short*)((byte*)hdr + 40) = (short)ntohs((ushort)(*(short*)((byte*)hdr + 40)));
	}

	/// <summary>
	/// Swaps a discovery reply's 32-bit field at offset 0 and its 16-bit fields at 200 and 202; all
	/// other bytes stay as received.
	/// </summary>
	internal static unsafe void ntoh_ACPDiscoverReply(_ACPDiscoverReply* disc_rp)
	{
		*(int*)disc_rp = (int)ntohl((uint)(*(int*)disc_rp));
		*(short*)((byte*)disc_rp + 200) = (short)ntohs((ushort)(*(short*)((byte*)disc_rp + 200)));
		*(short*)((byte*)disc_rp + 202) = (short)ntohs((ushort)(*(short*)((byte*)disc_rp + 202)));
	}

	/// <summary>
	/// Swaps an info reply in place: seven 32-bit fields at offsets 32 to 56, a 16-bit field at 60,
	/// sixteen 32-bit fields at 64 to 124 and six 16-bit fields at 128 to 138. Bytes 0 to 31 and 62
	/// to 63 are untouched; hton_ACPInfoReply uses the same offsets, so both must be edited
	/// together.
	/// </summary>
	internal static unsafe void ntoh_ACPInfoReply(_ACPInfoReply* acp_info_reply)
	{
		*(int*)((byte*)acp_info_reply + 32) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 32)));
		*(int*)((byte*)acp_info_reply + 36) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 36)));
		*(int*)((byte*)acp_info_reply + 40) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 40)));
		*(int*)((byte*)acp_info_reply + 44) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 44)));
		*(int*)((byte*)acp_info_reply + 48) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 48)));
		*(int*)((byte*)acp_info_reply + 52) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 52)));
		*(int*)((byte*)acp_info_reply + 56) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 56)));
		*(short*)((byte*)acp_info_reply + 60) = (short)ntohs((ushort)(*(short*)((byte*)acp_info_reply + 60)));
		*(int*)((byte*)acp_info_reply + 64) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 64)));
		*(int*)((byte*)acp_info_reply + 68) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 68)));
		*(int*)((byte*)acp_info_reply + 72) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 72)));
		*(int*)((byte*)acp_info_reply + 76) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 76)));
		*(int*)((byte*)acp_info_reply + 80) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 80)));
		*(int*)((byte*)acp_info_reply + 84) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 84)));
		*(int*)((byte*)acp_info_reply + 88) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 88)));
		*(int*)((byte*)acp_info_reply + 92) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 92)));
		*(int*)((byte*)acp_info_reply + 96) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 96)));
		*(int*)((byte*)acp_info_reply + 100) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 100)));
		*(int*)((byte*)acp_info_reply + 104) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 104)));
		*(int*)((byte*)acp_info_reply + 108) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 108)));
		*(int*)((byte*)acp_info_reply + 112) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 112)));
		*(int*)((byte*)acp_info_reply + 116) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 116)));
		*(int*)((byte*)acp_info_reply + 120) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 120)));
		*(int*)((byte*)acp_info_reply + 124) = (int)ntohl((uint)(*(int*)((byte*)acp_info_reply + 124)));
		*(short*)((byte*)acp_info_reply + 128) = (short)(short)ntohs((ushort)(*(short*)((byte*)acp_info_reply + 128)));
		*(short*)((byte*)acp_info_reply + 130) = (short)(short)ntohs((ushort)(*(short*)((byte*)acp_info_reply + 130)));
		*(short*)((byte*)acp_info_reply + 132) = (short)(short)ntohs((ushort)(*(short*)((byte*)acp_info_reply + 132)));
		*(short*)((byte*)acp_info_reply + 134) = (short)(short)ntohs((ushort)(*(short*)((byte*)acp_info_reply + 134)));
		*(short*)((byte*)acp_info_reply + 136) = (short)(short)ntohs((ushort)(*(short*)((byte*)acp_info_reply + 136)));
		*(short*)((byte*)acp_info_reply + 138) = (short)(short)ntohs((ushort)(*(short*)((byte*)acp_info_reply + 138)));
	}

	/// <summary>
	/// Swaps the layout with a 16-bit field at offset 30 and 32-bit fields at 32 and 36; all other
	/// bytes stay as received.
	/// </summary>
	internal static unsafe void ntoh_ACPShareReply(_ACP_OLDShareReply* share_rp)
	{
		*(short*)((byte*)share_rp + 30) = (short)ntohs((ushort)(*(short*)((byte*)share_rp + 30)));
		*(int*)((byte*)share_rp + 32) = (int)ntohl((uint)(*(int*)((byte*)share_rp + 32)));
		*(int*)((byte*)share_rp + 36) = (int)ntohl((uint)(*(int*)((byte*)share_rp + 36)));
	}

	/// <summary>
	/// Same idea for the wider layout, with its fields at 128, 132 and 136; bytes 130 and 131 are
	/// not swapped.
	/// </summary>
	internal static unsafe void ntoh_ACPShareReplyEx(_ACPShareReply* share_rp)
	{
		*(short*)((byte*)share_rp + 128) = (short)ntohs((ushort)(*(short*)((byte*)share_rp + 128)));
		*(int*)((byte*)share_rp + 132) = (int)ntohl((uint)(*(int*)((byte*)share_rp + 132)));
		*(int*)((byte*)share_rp + 136) = (int)ntohl((uint)(*(int*)((byte*)share_rp + 136)));
	}

	/// <summary>
	/// Outbound mirror of ntoh_ACPDiscoverReply; since the swap is its own inverse, the same
	/// offsets must appear in both.
	/// </summary>
	internal static unsafe void hton_ACPDiscoverReply(_ACPDiscoverReply* disc_rp)
	{
		*(int*)disc_rp = (int)htonl((uint)(*(int*)disc_rp));
		*(short*)((byte*)disc_rp + 200) = (short)htons((ushort)(*(short*)((byte*)disc_rp + 200)));
		*(short*)((byte*)disc_rp + 202) = (short)htons((ushort)(*(short*)((byte*)disc_rp + 202)));
	}

	/// <summary>
	/// Outbound counterpart of ntoh_ACPInfoReply with identical offsets, applied once before the
	/// structure is sent.
	/// </summary>
	internal static unsafe void hton_ACPInfoReply(_ACPInfoReply* acp_info_reply)
	{
		*(int*)((byte*)acp_info_reply + 32) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 32)));
		*(int*)((byte*)acp_info_reply + 36) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 36)));
		*(int*)((byte*)acp_info_reply + 40) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 40)));
		*(int*)((byte*)acp_info_reply + 44) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 44)));
		*(int*)((byte*)acp_info_reply + 48) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 48)));
		*(int*)((byte*)acp_info_reply + 52) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 52)));
		*(int*)((byte*)acp_info_reply + 56) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 56)));
		*(short*)((byte*)acp_info_reply + 60) = (short)htons((ushort)(*(short*)((byte*)acp_info_reply + 60)));
		*(int*)((byte*)acp_info_reply + 64) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 64)));
		*(int*)((byte*)acp_info_reply + 68) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 68)));
		*(int*)((byte*)acp_info_reply + 72) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 72)));
		*(int*)((byte*)acp_info_reply + 76) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 76)));
		*(int*)((byte*)acp_info_reply + 80) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 80)));
		*(int*)((byte*)acp_info_reply + 84) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 84)));
		*(int*)((byte*)acp_info_reply + 88) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 88)));
		*(int*)((byte*)acp_info_reply + 92) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 92)));
		*(int*)((byte*)acp_info_reply + 96) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 96)));
		*(int*)((byte*)acp_info_reply + 100) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 100)));
		*(int*)((byte*)acp_info_reply + 104) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 104)));
		*(int*)((byte*)acp_info_reply + 108) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 108)));
		*(int*)((byte*)acp_info_reply + 112) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 112)));
		*(int*)((byte*)acp_info_reply + 116) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 116)));
		*(int*)((byte*)acp_info_reply + 120) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 120)));
		*(int*)((byte*)acp_info_reply + 124) = (int)htonl((uint)(*(int*)((byte*)acp_info_reply + 124)));
		*(short*)((byte*)acp_info_reply + 128) = (short)(short)htons((ushort)(*(short*)((byte*)acp_info_reply + 128)));
		*(short*)((byte*)acp_info_reply + 130) = (short)(short)htons((ushort)(*(short*)((byte*)acp_info_reply + 130)));
		*(short*)((byte*)acp_info_reply + 132) = (short)(short)htons((ushort)(*(short*)((byte*)acp_info_reply + 132)));
		*(short*)((byte*)acp_info_reply + 134) = (short)(short)htons((ushort)(*(short*)((byte*)acp_info_reply + 134)));
		*(short*)((byte*)acp_info_reply + 136) = (short)(short)htons((ushort)(*(short*)((byte*)acp_info_reply + 136)));
		*(short*)((byte*)acp_info_reply + 138) = (short)(short)htons((ushort)(*(short*)((byte*)acp_info_reply + 138)));
	}

	/// <summary>
	/// Computes a 16-bit ones'-complement checksum over size bytes. It adds 16-bit words into a
	/// 32-bit total, folds the carries back into the low half and returns the complement. With size
	/// 0 or less nothing is read and the result is 0xFFFF.
	/// </summary>
	internal static unsafe ushort in_cksum(ushort* data, int size)
	{
		uint num = 0u;
		// The 32-bit total holds up to 65537 words of 0xFFFF before it could overflow, far more
		// than the 44-byte header needs.
		while (size > 1)
		{
			num += *data;
			data = (ushort*)data + 1;
			size -= 2;
		}
		// For an odd size only the high byte of the final word counts, through the 0xFF00 mask.
		if (size > 0)
		{
			num += (uint)(*data & 0xFF00);
		}
		// Two folds are needed because the first can carry again: a total of 0x1FFFF folds to
		// 0xFFFF + 1 = 0x10000, the second fold gives 0x0001, and the method returns ~0x0001 =
		// 0xFFFE.
		num = (num & 0xFFFF) + (num >> 16);
		return (ushort)(~((uint)(ushort)((num >> 16) + (num & 0xFFFF))));
	}
}
