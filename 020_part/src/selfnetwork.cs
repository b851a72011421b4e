using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
/// <summary>
/// One entry per network adapter, holding its addresses both as objects and, for broadcast, as text
/// and as a 32-bit number.
/// </summary>
struct nicData {
    public String      stNicName;
    public IPAddress  ipIpAddress;
    public PhysicalAddress paMacAddress;
    public IPAddress  ipSubnetMask;
    public string     stBroadAdress;
    public UInt32      uiBroadAdress;
    public GatewayIPAddressInformation    giGateWayAdress;
    public IPAddress  ipGateWayAddress;
    public IPAddress  ipDNS1Address;
    public IPAddress  ipDNS2Address;
    public IPAddress  ipWINS1Address;
    public IPAddress  ipWINS2Address;
};
class selfnetwork
{
	/// <summary>
	/// Filled per adapter; errMsg carries the failure text when enumeration fails.
	/// </summary>
	public nicData[] nisarray;
	public string errMsg;

	/// <summary>
	/// Fills nisarray with the IPv4 address of every adapter that is up, loopback last. Returns false with
	/// errMsg set when the adapters cannot be read.
	/// </summary>
	public bool getnetwork(){
		System.Collections.Generic.List<nicData> list = new System.Collections.Generic.List<nicData>();
		int own = 0;
		try{
			foreach(NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()){
				if(nic.OperationalStatus != OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback) continue;
				IPInterfaceProperties prop = nic.GetIPProperties();
				foreach(UnicastIPAddressInformation uni in prop.UnicastAddresses){
					if(uni.Address.AddressFamily != AddressFamily.InterNetwork) continue;
					nicData nd = new nicData();
					nd.stNicName = nic.Name;
					nd.ipIpAddress = uni.Address;
					nd.paMacAddress = nic.GetPhysicalAddress();
					nd.ipSubnetMask = uni.IPv4Mask ?? IPAddress.Any;
					byte[] ip = uni.Address.GetAddressBytes();
					byte[] mask = nd.ipSubnetMask.GetAddressBytes();
					for(int i = 0; i < 4; i++) ip[i] |= (byte)~mask[i];
					nd.stBroadAdress = new IPAddress(ip).ToString();
					nd.uiBroadAdress = (uint)ip[0] << 24 | (uint)ip[1] << 16 | (uint)ip[2] << 8 | ip[3];
					if(prop.GatewayAddresses.Count > 0){
						nd.giGateWayAdress = prop.GatewayAddresses[0];
						nd.ipGateWayAddress = nd.giGateWayAdress.Address;
					}
					if(nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) list.Add(nd);
					else list.Insert(own++, nd);
				}
			}
		}
		catch(Exception ex){
			errMsg = ex.Message;
			return false;
		}
		nisarray = list.ToArray();
		return true;
	}
}
