using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
unsafe class send_cmd
{
        private String stIpAddress;
	private String stPassword;
	public EventLog client_log; 
	private uint ui32SrcIp;
	private byte[] btSrcMac;

	public send_cmd(string ip, string password, uint src_ip, byte[] src_mac){
		stIpAddress = ip;
		stPassword = password;
		ui32SrcIp = src_ip;
		btSrcMac = src_mac;
	}

	/// <summary>
	/// DISCOVER to the -i host, or to the broadcast addresses and this host; every machine that answers is
	/// asked for its INFO (address and MAC). ls_list.lsw gets one line per machine:
	/// host&lt;&gt;ip&lt;&gt;ls2ls&lt;&gt;sleep&lt;&gt;mac&lt;&gt;codepage;
	/// </summary>
	public bool discover(bool broadcast, List<string> broadAddresses){
		List<IPEndPoint> to = new List<IPEndPoint>();
		if(broadcast){
			to.Add(new IPEndPoint(IPAddress.Broadcast, ACP.Port));
			foreach(string b in broadAddresses) to.Add(new IPEndPoint(IPAddress.Parse(b), ACP.Port));
			to.Add(new IPEndPoint(IPAddress.Loopback, ACP.Port));
		}
		else{
			IPAddress ip = resolve(stIpAddress);
			if(ip == null) return false;
			to.Add(new IPEndPoint(ip, ACP.Port));
		}
		List<string> lines = new List<string>();
		List<string> hosts = new List<string>();
		foreach(KeyValuePair<IPEndPoint, byte[]> rp in udp_request(ACP.DISCOVER, to, sizeof(_ACPDiscoverReply), broadcast)){
			fixed(byte* p = rp.Value){
				_ACPDiscoverReply* disc = (_ACPDiscoverReply*)(p + sizeof(_ACPHeader));
				Module1.ntoh_ACPDiscoverReply(disc);
				prt_ACPDiscoverReply((_ACPHeader*)p, disc, rp.Key.Address.ToString());
				string host = FieldString((byte*)disc + 68, 16);
				if(hosts.Contains(host)) continue;
				hosts.Add(host);
				byte[] info = inforequest(rp.Key.Address);
				if(info == null) continue;
				ushort flag = *(ushort*)((byte*)disc + 200);
				lines.Add(host + "<>" + rp.Key.Address + "<>" + (flag & 1) + "<>" + ((flag >> 1) & 1) + "<>" + MacString(info) + "<>" + FieldString((byte*)disc + 204, 16) + ";");
			}
		}
		writelist("ls_list.lsw", lines);
		if(lines.Count == 0){
			DeadlyMessage("ls_sonar : DISCOVER : no reply from " + (broadcast ? "the broadcast" : stIpAddress) + ".", 4010);
			return false;
		}
		OutMessage("ls_sonar : DISCOVER : " + lines.Count + " found.", 4000);
		return true;
	}

	/// <summary>INFO to the -i host: prints its address settings and MAC.</summary>
	public bool info(){
		IPAddress ip = resolve(stIpAddress);
		byte[] rp = ip == null ? null : inforequest(ip);
		if(rp == null){
			DeadlyMessage("ls_sonar : INFO : no reply from " + stIpAddress + ".", 4011);
			return false;
		}
		fixed(byte* p = rp){
			byte* info = p + sizeof(_ACPHeader);
			Console.WriteLine("hostname={0}\tIP={1}\tMASK={2}\tGATEWAY={3}\tMAC={4}", FieldString(info, 32),
				new IPAddress(IPAddress.HostToNetworkOrder(*(int*)(info + 32))), new IPAddress(IPAddress.HostToNetworkOrder(*(int*)(info + 36))),
				new IPAddress(IPAddress.HostToNetworkOrder(*(int*)(info + 40))), MacString(rp));
		}
		return true;
	}

	/// <summary>
	/// SHARE with the password to the -i host, over TLS on the Sonar port. backup_dstlist.lsw and
	/// replication_dstlist.lsw get one line per share: host&lt;&gt;share&lt;&gt;drive&lt;&gt;size;
	/// A wrong password comes back as a result the header check refuses.
	/// </summary>
	public bool share(){
		IPAddress ip = resolve(stIpAddress);
		if(ip == null) return false;
		List<string> lines = new List<string>();
		try{
			using(TcpClient tcp = new TcpClient()){
				if(!tcp.ConnectAsync(ip, ACP.Port).Wait(3000)) throw new IOException("connect timeout");
				using(SslStream ssl = new SslStream(tcp.GetStream(), false, delegate { return true; })){
					ssl.ReadTimeout = 5000;
					ssl.AuthenticateAsClient(ip.ToString(), null, SslProtocols.Tls12, false);
					byte[] req = makepacket(ACP.SHARE, ACP.PasswordSize);
					byte[] pw = Encoding.UTF8.GetBytes(stPassword ?? "");
					Array.Copy(pw, 0, req, sizeof(_ACPHeader), Math.Min(pw.Length, ACP.PasswordSize - 1));
					ssl.Write(req);
					byte[] hdr = readfull(ssl, sizeof(_ACPHeader));
					int count;
					fixed(byte* p = hdr, m = btSrcMac){
						Module1.ntoh_ACPHeader((_ACPHeader*)p);
						if(Module1.check_RcvACPHeader(ACP.PacketVersion, ACP.SHARE, ui32SrcIp, m, (_ACPHeader*)p) != 0){
							DeadlyMessage("ls_sonar : SHARE : " + stIpAddress + " refused the request (result " + *(uint*)(p + 36) + ").", 4012);
							return false;
						}
						count = *(int*)(p + 32);
					}
					for(int i = 0; i < count; i++){
						byte[] rec = readfull(ssl, sizeof(_ACPShareReply));
						fixed(byte* r = rec){
							Module1.ntoh_ACPShareReplyEx((_ACPShareReply*)r);
							lines.Add(FieldString(r + 96, 32) + "<>" + FieldString(r, 64) + "<>" + FieldString(r + 64, 32) + "<>" + *(uint*)(r + 132) + ";");
						}
					}
				}
			}
		}
		catch(Exception ex){
			DeadlyMessage("ls_sonar : SHARE : " + stIpAddress + " : " + ex.Message, 4013);
			return false;
		}
		writelist("backup_dstlist.lsw", lines);
		writelist("replication_dstlist.lsw", lines);
		OutMessage("ls_sonar : SHARE : " + lines.Count + " shares.", 4001);
		return true;
	}

	private byte[] inforequest(IPAddress ip){
		foreach(KeyValuePair<IPEndPoint, byte[]> rp in udp_request(ACP.INFO, new List<IPEndPoint> { new IPEndPoint(ip, ACP.Port) }, sizeof(_ACPInfoReply), false)){
			fixed(byte* p = rp.Value) Module1.ntoh_ACPInfoReply((_ACPInfoReply*)(p + sizeof(_ACPHeader)));
			return rp.Value;
		}
		return null;
	}

	/// <summary>
	/// Sends one request to each address and gathers the replies whose header passes check_RcvACPHeader:
	/// all that come within two seconds, or only the first (three seconds at most).
	/// </summary>
	private List<KeyValuePair<IPEndPoint, byte[]>> udp_request(ushort command, List<IPEndPoint> to, int bodySize, bool all){
		List<KeyValuePair<IPEndPoint, byte[]>> replies = new List<KeyValuePair<IPEndPoint, byte[]>>();
		byte[] req = makepacket(command, 0);
		using(Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)){
			sock.EnableBroadcast = true;
			sock.Bind(new IPEndPoint(IPAddress.Any, 0));
			foreach(IPEndPoint ep in to){
				try{ sock.SendTo(req, ep); }
				catch(SocketException){ }
			}
			DateTime end = DateTime.Now.AddMilliseconds(all ? 2000 : 3000);
			byte[] buf = new byte[2048];
			while(true){
				int wait = (int)(end - DateTime.Now).TotalMilliseconds;
				if(wait <= 0 || !sock.Poll(wait * 1000, SelectMode.SelectRead)) break;
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int len;
				try{ len = sock.ReceiveFrom(buf, ref from); }
				catch(SocketException){ continue; }
				if(len < sizeof(_ACPHeader) + bodySize) continue;
				byte[] rp = new byte[len];
				Array.Copy(buf, rp, len);
				fixed(byte* p = rp, m = btSrcMac){
					Module1.ntoh_ACPHeader((_ACPHeader*)p);
					if(Module1.check_RcvACPHeader(ACP.PacketVersion, command, ui32SrcIp, m, (_ACPHeader*)p) != 0) continue;
				}
				replies.Add(new KeyValuePair<IPEndPoint, byte[]>((IPEndPoint)from, rp));
				if(!all) break;
			}
		}
		return replies;
	}

	/// <summary>A request: the header from makeACPHeader (network order, checksum set) and size zero bytes.</summary>
	private byte[] makepacket(ushort command, int size){
		byte[] pkt = new byte[sizeof(_ACPHeader) + size];
		fixed(byte* p = pkt, m = btSrcMac){
			Module1.makeACPHeader(ACP.PacketVersion, command, ui32SrcIp, m, (_ACPHeader*)p);
		}
		return pkt;
	}

	private static byte[] readfull(Stream st, int size){
		byte[] buf = new byte[size];
		for(int n = 0, r; n < size; n += r){
			r = st.Read(buf, n, size - n);
			if(r <= 0) throw new IOException("connection closed");
		}
		return buf;
	}

	/// <summary>The MAC of an INFO reply: one byte in each of the six 16-bit fields at 128.</summary>
	private static string MacString(byte[] rp){
		string[] b = new string[6];
		fixed(byte* p = rp){
			for(int i = 0; i < 6; i++) b[i] = (*(ushort*)(p + sizeof(_ACPHeader) + 128 + 2 * i)).ToString("X2");
		}
		return string.Join(":", b);
	}

	private IPAddress resolve(string host){
		IPAddress ip;
		if(IPAddress.TryParse(host, out ip)) return ip;
		try{
			foreach(IPAddress a in Dns.GetHostAddresses(host)){
				if(a.AddressFamily == AddressFamily.InterNetwork) return a;
			}
		}
		catch(Exception){ }
		DeadlyMessage("ls_sonar : " + host + " : unknown host.", 4014);
		return null;
	}

	/// <summary>The list files are rewritten on every run, in UTF-8 without a byte-order mark.</summary>
	private static void writelist(string file, List<string> lines){
		StringBuilder sb = new StringBuilder();
		foreach(string l in lines) sb.Append(l).Append("\r\n");
		File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
	}

	private void prt_ACPDiscoverReply(_ACPHeader*  stACPHeader, _ACPDiscoverReply* stACPDiscoverReply, string title){
		ushort us16,u5;
		UInt32 ui32;
		byte u1,u2,u3,u4;

		Console.WriteLine("{0}",title);
		Console.WriteLine("::::::::ACPDiscoverReply Start::::::::");
		// Offsets are byte offsets into the reply struct, and every text field is bounded by its
		// own width so an unterminated field cannot run into the next.
		ui32 = (uint)*(int*)stACPDiscoverReply;
		Console.WriteLine("PRODUCTID={0}\tPRODUCTNAME={1}",ui32.ToString("X8"),FieldString((byte*)stACPDiscoverReply+4,64));
		u4 = *((byte*)stACPDiscoverReply+85);
		u3 = *((byte*)stACPDiscoverReply+84);
		Console.WriteLine("hostname={0}\tVERSION={1}.{2}",FieldString((byte*)stACPDiscoverReply+68,16),u3.ToString("X"),u4.ToString("X"));
		Console.WriteLine("SUBVERSION={0}",FieldString((byte*)stACPDiscoverReply+110,32));
		u2 = *((byte*)stACPDiscoverReply+143);
		u1 = *((byte*)stACPDiscoverReply+142);
		Console.WriteLine("FLASH_VERSION={0}.{1}\tFLASH_SUBVERSION={2}\nFLASH_BUILDDATE={3}",u1.ToString("X"),u2.ToString("X"),FieldString((byte*)stACPDiscoverReply+144,32),FieldString((byte*)stACPDiscoverReply+176,24));
		Console.WriteLine("BUILDDATE={0}",FieldString((byte*)stACPDiscoverReply+86,24));
		// Pointer arithmetic on ushort* scales by two, so this reads the two bytes at byte offset
		// 200.
		us16 = *((ushort*)stACPDiscoverReply+100);
		Console.WriteLine("flag={0}",us16.ToString("X4"));
		u5 = *(ushort*)((byte*)stACPDiscoverReply+202);
		Console.WriteLine("ls_servd_ver={0}",u5.ToString("X4"));
		// The codepage field runs from offset 204 to the end of the struct.
		Console.WriteLine("codepage={0}",FieldString((byte*)stACPDiscoverReply+204,sizeof(_ACPDiscoverReply)-204));
		Console.WriteLine("::::::::ACPDiscoverReply End::::::::");

	}

	/// <summary>
	/// Stops at the first zero byte or after max bytes, whichever is first; a field starting with
	/// zero gives an empty string.
	/// </summary>
	private static string FieldString(byte* p, int max){
		int n = 0;
		while(n < max && p[n] != 0) n++;
		return new string((sbyte*)p,0,n);
	}

	private void OutMessage(string stMessage,Int32 iEventID){
		Console.WriteLine(stMessage);
		client_log.WriteEntry(stMessage,EventLogEntryType.Information,iEventID);
	}

	/// <summary>
	/// Goes to standard error, but is still logged as Information like normal messages.
	/// </summary>
	private void DeadlyMessage(string stMessage,Int32 iEventID){
		Console.Error.WriteLine(stMessage);
		client_log.WriteEntry(stMessage,EventLogEntryType.Information,iEventID);
	}

}
