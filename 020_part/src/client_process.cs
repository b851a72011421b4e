/*
 * Runs the command-line client: it reads the options, opens an event log, picks a local adapter,
 * and packs that adapter's IPv4 address and MAC into the numbers send_cmd puts in its requests. It
 * then sends the packets that were asked for, in the order DISCOVER, INFO, SHARE, and a later
 * packet is sent only while the earlier ones have succeeded. The exit code is 0 on success and 1
 * on failure.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
class client_process
{
	private uint ui32PVIpAddress;
	private ulong ui64PVMacAddress;
	private EventLog client_log;

	private void convaddress(IPAddress IpAddress,PhysicalAddress PhAddress){
		byte[] sep = null;

		sep = IpAddress.GetAddressBytes();
		ui32PVIpAddress = (uint)sep[0];
		ui32PVIpAddress <<= 8;
		ui32PVIpAddress |= (uint)sep[1];
		ui32PVIpAddress <<= 8;
		ui32PVIpAddress |= (uint)sep[2];
		ui32PVIpAddress <<= 8;
		ui32PVIpAddress |= (uint)sep[3];
		// PhysicalAddress.ToString gives bare hex digits, so 00-11-22-33-44-55 parses as
		// 0x001122334455.
		ui64PVMacAddress = (ulong)Convert.ToInt64(PhAddress.ToString(),16);
	}

	static int Main(string[] args){
		return new client_process().client_start(args);
	}

	/// <summary>
	/// The client's run: options, event source, this machine's address and MAC (the first adapter that has a
	/// MAC), then the packets asked for. Errors go to standard error, which is how the callers tell failure.
	/// </summary>
	private int client_start(string[] args){
		option_analysis opt = new option_analysis();
		if(!opt.option_set(args)){
			opt.option_list();
			return 1;
		}
		if(opt.bVersion){
			opt.versiondisp();
			return 0;
		}
		try{
			evnetinitial();
		}
		catch(Exception){
			// If checking or registering the source throws, the log is still created with that
			// source, so the message calls have an object to write to.
			client_log = new EventLog();
			client_log.Source = "ls_sonar_w";
		}
		selfnetwork self = new selfnetwork();
		if(!self.getnetwork() || self.nisarray.Length == 0){
			Console.Error.WriteLine("ls_sonar : network adapters not found. {0}", self.errMsg);
			return 1;
		}
		nicData nic = self.nisarray[0];
		foreach(nicData nd in self.nisarray){
			if(nd.paMacAddress.GetAddressBytes().Length == 6){ nic = nd; break; }
		}
		// When no adapter has a six-byte MAC, the first adapter's address is used with six zero
		// bytes.
		convaddress(nic.ipIpAddress, nic.paMacAddress.GetAddressBytes().Length == 6 ? nic.paMacAddress : new PhysicalAddress(new byte[6]));
		byte[] mac = new byte[6];
		// Unpacks the 48-bit value most significant byte first: i = 0 shifts by 40 and gives 0x00
		// for the value above, and i = 5 gives 0x55.
		for(int i = 0; i < 6; i++) mac[i] = (byte)(ui64PVMacAddress >> (8 * (5 - i)));

		send_cmd cmd = new send_cmd(opt.stIpAddress, opt.stPassword, ui32PVIpAddress, mac);
		cmd.client_log = client_log;
		bool ok = true;
		try{
			if(opt.bDiscover){
				System.Collections.Generic.List<string> broad = new System.Collections.Generic.List<string>();
				foreach(nicData nd in self.nisarray) broad.Add(nd.stBroadAdress);
				ok &= cmd.discover(opt.bBroadCast, broad);
			}
			if(ok && opt.bInfo) ok &= cmd.info();
			if(ok && opt.bShare) ok &= cmd.share();
		}
		finally{
			evnetclear();
		}
		return ok ? 0 : 1;
	}

	private void evnetinitial(){

		if(!EventLog.SourceExists("ls_sonar_w")) { 
			EventLog.CreateEventSource("ls_sonar_w", ""); 
		} 
		client_log = new EventLog();
		client_log.Source = "ls_sonar_w";
	}

	private void evnetclear(){
		// The empty using block disposes client_log when it ends, and the finally around the sends
		// makes that happen even when one of them throws.
		using (client_log as IDisposable)
		{

		}
	}
}
