/*
 * Holds the settings of each adapter in nicData, and in selfnetwork the adapter list with an error
 * text. client_start takes its address, MAC and broadcast strings from nisarray.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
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
	public nicData[] nisarray;
	public string errMsg;
}
