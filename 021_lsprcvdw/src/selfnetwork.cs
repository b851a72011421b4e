using System.Net;
using System.Net.NetworkInformation;
using System.Management;

internal struct nicData
{
    public string stNicName;
    public IPAddress ipIpAddress;
    public PhysicalAddress paMacAddress;
    public IPAddress ipSubnetMask;
    public string stBroadAdress;
    /// <summary>
    /// Holds the same broadcast address as stBroadAdress, in numeric form.
    /// </summary>
    public uint uiBroadAdress;
    public GatewayIPAddressInformation giGateWayAdress;
    public IPAddress ipGateWayAddress;
    public IPAddress ipDNS1Address;
    public IPAddress ipDNS2Address;
    public IPAddress ipWINS1Address;
    public IPAddress ipWINS2Address;
}

class selfnetwork
{
    public nicData[] nisarray;
    public string errMsg;

    public selfnetwork()
    {

    }

}
