/*
 * Reads this host's IPv4 adapters into nicData records for server_main. It makes one record per
 * IPv4 unicast address on each adapter that is up or is loopback. Each record holds the mask, a
 * computed broadcast address, the first gateway and the first two DNS servers; WINS fields are
 * left null. Non-loopback records keep their discovery order and loopback ones follow them, so
 * index 0 is the fallback adapter for nicfor.
 */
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

    /// <summary>
    /// Fills nisarray with the IPv4 address of every adapter that is up, loopback last. Returns false with
    /// errMsg set when the adapters cannot be read.
    /// </summary>
    public bool getnetwork()
    {
        System.Collections.Generic.List<nicData> list = new System.Collections.Generic.List<nicData>();
        int own = 0;
        try
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Loopback adapters are kept even when not up.
                if (nic.OperationalStatus != OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback) continue;
                IPInterfaceProperties prop = nic.GetIPProperties();
                foreach (UnicastIPAddressInformation uni in prop.UnicastAddresses)
                {
                    if (uni.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) continue;
                    nicData nd = new nicData();
                    nd.stNicName = nic.Name;
                    nd.ipIpAddress = uni.Address;
                    nd.paMacAddress = nic.GetPhysicalAddress();
                    nd.ipSubnetMask = uni.IPv4Mask ?? IPAddress.Any;
                    byte[] ip = uni.Address.GetAddressBytes();
                    byte[] mask = nd.ipSubnetMask.GetAddressBytes();
                    for (int i = 0; i < 4; i++) ip[i] |= (byte)~mask[i];
                    nd.stBroadAdress = new IPAddress(ip).ToString();
                    nd.uiBroadAdress = (uint)ip[0] << 24 | (uint)ip[1] << 16 | (uint)ip[2] << 8 | ip[3];
                    if (prop.GatewayAddresses.Count > 0)
                    {
                        nd.giGateWayAdress = prop.GatewayAddresses[0];
                        nd.ipGateWayAddress = nd.giGateWayAdress.Address;
                    }
                    if (prop.DnsAddresses.Count > 0) nd.ipDNS1Address = prop.DnsAddresses[0];
                    if (prop.DnsAddresses.Count > 1) nd.ipDNS2Address = prop.DnsAddresses[1];
                    // own counts non-loopback records, so inserting at own++ keeps them in
                    // discovery order ahead of every loopback record.
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) list.Add(nd);
                    else list.Insert(own++, nd);
                }
            }
        }
        catch (System.Exception ex)
        {
            errMsg = ex.Message;
            return false;
        }
        nisarray = list.ToArray();
        return true;
    }

}
