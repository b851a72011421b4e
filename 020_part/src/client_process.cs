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
		ui64PVMacAddress = (ulong)Convert.ToInt64(PhAddress.ToString(),16);
	}

	private void evnetinitial(){

		// Creating a source needs administrator rights; an empty log name puts it in the
		// Application log.
		if(!EventLog.SourceExists("ls_sonar_w")) { 
			EventLog.CreateEventSource("ls_sonar_w", ""); 
		} 
		client_log = new EventLog();
		client_log.Source = "ls_sonar_w";
	}

	/// <summary>
	/// The empty using block only disposes the log handle, and it tolerates a null log.
	/// </summary>
	private void evnetclear(){
		using (client_log as IDisposable)
		{

		}
	}
}
