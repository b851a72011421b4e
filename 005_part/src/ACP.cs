using System;
using System.Runtime.InteropServices;

/// <summary>
/// The Sonar protocol's numbers, chosen here once for both ls_sonar_w and lsprcvd_w (the code holds none):
/// one UDP port for DISCOVER and INFO (broadcast or unicast) and the same TCP port for SHARE over TLS.
/// LS_SONAR_PORT overrides the port, so that several stand-in hosts can share one machine.
/// </summary>
static class ACP
{
	public const int DefaultPort = 22936;
	public const uint PacketVersion = 0x0100;
	public const ushort DISCOVER = 0x0001;
	public const ushort INFO = 0x0002;
	public const ushort SHARE = 0x0003;
	/// <summary>Result of a SHARE reply when the password matches no share.</summary>
	public const uint ResultPassword = 1;
	public const int PasswordSize = 128;

	public static int Port
	{
		get
		{
			int port;
			return int.TryParse(Environment.GetEnvironmentVariable("LS_SONAR_PORT"), out port) ? port : DefaultPort;
		}
	}
}

/// <summary>
/// 44 bytes: +0 magic 0x82410434, +4 version, +8 length, +10 command (reply: command|0x8000), +12 MAC (6 bytes),
/// +20 source IP, +32 number of records that follow, +36 result, +40 checksum.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
unsafe struct _ACPHeader
{
	public fixed byte data[44];
}

/// <summary>
/// +0 productId, +4 name[64], +68 hostname[16], +84/85 version, +86 builddate[24], +110 subversion[32],
/// +142/143 flash version, +144 flash subversion[32], +176 flash builddate[24], +200 flag (bit 0 ls2ls,
/// bit 1 sleep), +202 ls_servd_ver, +204 codepage[16].
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 220)]
unsafe struct _ACPDiscoverReply
{
	public fixed byte data[220];
}

/// <summary>
/// +0 hostname[32], +32 IP, +36 mask, +40 gateway, +44/48 DNS, +52/56 WINS, +60 DHCP flag, +64..124 reserved,
/// +128..138 the MAC, one byte in each 16-bit field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 140)]
unsafe struct _ACPInfoReply
{
	public fixed byte data[140];
}

/// <summary>
/// One share: +0 share[64], +64 drive[32], +96 host[32], +128 flag (bit 0: password), +132 size in MB,
/// +136 free space in MB.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 140)]
unsafe struct _ACPShareReply
{
	public fixed byte data[140];
}

/// <summary>The older share layout: +0 share[30], +30 flag, +32 size, +36 free space.</summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
unsafe struct _ACP_OLDShareReply
{
	public fixed byte data[40];
}

[StructLayout(LayoutKind.Sequential)]
unsafe struct sockaddr
{
	public ushort sa_family;
	public fixed byte sa_data[14];
}

[StructLayout(LayoutKind.Sequential)]
unsafe struct fd_set
{
	public uint fd_count;
	public fixed uint fd_array[64];
}

[StructLayout(LayoutKind.Sequential)]
struct timeval
{
	public int tv_sec;
	public int tv_usec;
}

[StructLayout(LayoutKind.Sequential)]
unsafe struct WSAData
{
	public ushort wVersion;
	public ushort wHighVersion;
	public fixed byte szDescription[257];
	public fixed byte szSystemStatus[129];
	public ushort iMaxSockets;
	public ushort iMaxUdpDg;
	public byte* lpVendorInfo;
}

/// <summary>OpenSSL's SSL, SSL_CTX and SSL_METHOD, only ever held by pointer.</summary>
public struct ssl_st { }
public struct ssl_ctx_st { }
public struct ssl_method_st { }
