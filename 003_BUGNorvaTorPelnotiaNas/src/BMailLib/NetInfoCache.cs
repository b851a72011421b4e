/*
 * Reads this machine's host name and the IP addresses of its IP-enabled network adapters once,
 * into a single shared instance. Initialize must be called before Instance or GetInstance, which
 * assert that the instance exists. Creation uses double-checked locking on a volatile field, so
 * only one instance is built across threads. Values are read at construction and never refreshed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    public class NetInfoCache
    {
        private static volatile NetInfoCache Singleton = null;
        private static object SingletonLock = new object();

        public static NetInfoCache Initialize()
        {
            if (Singleton == null)
            {
                lock (SingletonLock)
                {
                    if (Singleton == null) Singleton = new NetInfoCache();
                }
            }
            return Singleton;
        }
        public static NetInfoCache Instance
        {
            get
            {
                Trace.Assert(Singleton != null);
                return Singleton;
            }
        }
        public static NetInfoCache GetInstance()
        {
            return Instance;
        }

        #region Member Variables

        private string            m_HostName    = string.Empty;
        private List<string[]>    m_IPAddresses = new List<string[]>();

        #endregion

        #region Constructors

        private NetInfoCache()
        {
            // HostName
            m_HostName = Dns.GetHostName();

            // Get all IP addresses of the installed interfaces
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = True");

            ManagementObjectCollection objects = searcher.Get();

            foreach (ManagementObject obj in objects)
            {
                // One entry per adapter holding that adapter's whole address array, so a single
                // entry can list several addresses.
                m_IPAddresses.Add((string[])obj["IPAddress"]);
            }
        }

        #endregion

        #region Properties

        public string HostName
        {
            get 
            {
                return m_HostName;
            }
        }
        public List<string[]> IPAddress
        {
            get
            {
                // Returns the stored list itself, so a change made by one caller is seen by all.
                return m_IPAddresses;
            }
        }

        #endregion
    }
}
