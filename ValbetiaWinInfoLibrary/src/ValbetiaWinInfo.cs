using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace ValbetiaWinInfoLibrary
{
    /// <summary>
    /// One network adapter as Windows sees it; a new instance is an adapter with no address and no
    /// link.
    /// </summary>
    public class WinNicInfo
    {
        public int index;
        public bool isTeaming;
        public OperationalStatus operationalStatus = OperationalStatus.Down;
        public string name = "";
        public string ipv4Address;
        public string ipv4Mask;
        public string gateway;
        public long speed;
    }

    /// <summary>
    /// One physical disk as Windows sees it (Win32_DiskDrive): SCSIBus is the bay, Index the
    /// Windows drive number.
    /// </summary>
    public class WinSmartInfo
    {
        public int SCSIBus;
        public int Index;
        public string SerialNumber = "";
        public string Model = "";
        public string Signature = "";
        public double Size;
        public bool IsGPT = true;
        public ulong BytesPerSector = 512;
        /// <summary>Bytes no volume takes (unallocated).</summary>
        public ulong FreeSize;
        /// <summary>Letters of the volumes on the disk ("D:"); the system volume's is %SystemDrive%.</summary>
        public string[] DriveLetters = new string[0];
    }

    /// <summary>
    /// A drive letter and the bay of the disk that holds it.
    /// </summary>
    public class DriveLetterInfo
    {
        public int SCSIBus;
        public string letter = "";
    }

    /// <summary>
    /// What Windows knows of this machine: host name, clock, system drive, network adapters and
    /// disks, in the forms the front panel and the monitor use.
    /// </summary>
    public static class ValbetiaWinInfo
    {
        public static string GetHostNameString()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// The date and time for the LCD clock row, 16 characters.
        /// </summary>
        public static string GetLcdDateString()
        {
            return DateTime.Now.ToString("yyyy/MM/dd HH:mm");
        }

        /// <summary>
        /// The use of the system drive for the LCD capacity rows: a title row and a value row of
        /// 16 characters each.
        /// </summary>
        public static string GetDriveCapaString()
        {
            DriveInfo drive = new DriveInfo(SystemDrivePath());
            long used = drive.TotalSize - drive.TotalFreeSpace;
            int percent = drive.TotalSize > 0 ? (int)(used * 100 / drive.TotalSize) : 0;
            return string.Format("{0,-16}{1,3}% {2,6:F1}GB", "DRIVE " + GetSystemDriveLetter() + ":", percent, drive.TotalSize / 1e9);
        }

        /// <summary>
        /// The system drive's letter, without the colon.
        /// </summary>
        public static string GetSystemDriveLetter()
        {
            string systemDrive = Environment.GetEnvironmentVariable("SystemDrive") ?? "C:";
            return (systemDrive.Length == 2 && systemDrive[1] == ':') ? systemDrive.Substring(0, 1) : "C";
        }

        /// <summary>
        /// Ethernet adapters with their IPv4 address, mask, gateway and link speed (bit/s), in
        /// the order Windows lists them; loopback and tunnels are left out.
        /// </summary>
        public static List<WinNicInfo> GetNicInfo()
        {
            List<WinNicInfo> nics = new List<WinNicInfo>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                {
                    continue;
                }
                WinNicInfo nic = new WinNicInfo();
                nic.index = nics.Count;
                nic.name = adapter.Name;
                // Windows teams adapters through the multiplexor driver.
                nic.isTeaming = adapter.Description.Contains("Multiplexor");
                nic.operationalStatus = adapter.OperationalStatus;
                try
                {
                    nic.speed = adapter.Speed;
                }
                catch (Exception)
                {
                    nic.speed = 0;
                }
                IPInterfaceProperties properties = adapter.GetIPProperties();
                UnicastIPAddressInformation address = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                if (address != null)
                {
                    nic.ipv4Address = address.Address.ToString();
                    nic.ipv4Mask = address.IPv4Mask != null ? address.IPv4Mask.ToString() : null;
                }
                GatewayIPAddressInformation gateway = properties.GatewayAddresses.FirstOrDefault(g => g.Address.AddressFamily == AddressFamily.InterNetwork);
                if (gateway != null)
                {
                    nic.gateway = gateway.Address.ToString();
                }
                nics.Add(nic);
            }
            return nics;
        }

        /// <summary>
        /// The disks Windows sees (Win32_DiskDrive), at most maxHdd: every disk present and powered
        /// in a bay of the device, numbered by Windows in bay order.
        /// </summary>
        public static List<WinSmartInfo> GetSmartInfo(int maxHdd)
        {
            List<WinSmartInfo> disks = new List<WinSmartInfo>();
            Dictionary<string, string> device = ReadDeviceState();
            for (int bay = 1; bay <= maxHdd; bay++)
            {
                if (DeviceValue(device, "hdd" + bay + ".present") != "1" || DeviceValue(device, "hdd" + bay + ".power") != "1")
                {
                    continue;
                }
                WinSmartInfo disk = new WinSmartInfo();
                disk.SCSIBus = bay - 1;
                disk.Index = disks.Count;
                disk.Model = DeviceValue(device, "hdd" + bay + ".model");
                disk.SerialNumber = DeviceValue(device, "hdd" + bay + ".serial");
                disk.Signature = DeviceValue(device, "hdd" + bay + ".signature");
                double size;
                double.TryParse(DeviceValue(device, "hdd" + bay + ".capacity"), out size);
                disk.Size = size;
                disk.IsGPT = DeviceValue(device, "hdd" + bay + ".gpt") != "0";
                ulong sector;
                if (ulong.TryParse(DeviceValue(device, "hdd" + bay + ".sector"), out sector)) disk.BytesPerSector = sector;
                FillVolumes(device, bay, disk);
                disks.Add(disk);
            }
            return disks;
        }

        /// <summary>
        /// The drive letters on the disks of the bays: the system drive, on the first disk Windows
        /// numbers.
        /// </summary>
        public static List<DriveLetterInfo> GetDriveLetterInfo(int maxHdd)
        {
            List<DriveLetterInfo> letters = new List<DriveLetterInfo>();
            List<WinSmartInfo> disks = GetSmartInfo(maxHdd);
            if (disks.Count > 0)
            {
                DriveLetterInfo info = new DriveLetterInfo();
                info.SCSIBus = disks[0].SCSIBus;
                info.letter = GetSystemDriveLetter();
                letters.Add(info);
            }
            return letters;
        }

        /// <summary>
        /// The software volumes (volN.*) on the disk of a bay: their letters, and the space left over. A volume
        /// takes volN.size MB on each member (one value for all, or one a member in volN.disks order; the whole
        /// disk without that key).
        /// </summary>
        private static void FillVolumes(Dictionary<string, string> device, int bay, WinSmartInfo disk)
        {
            double used = 0;
            List<string> letters = new List<string>();
            for (int n = 1; n <= 32; n++)
            {
                string[] members = DeviceValue(device, "vol" + n + ".disks").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (!members.Contains(bay.ToString()))
                {
                    continue;
                }
                string[] sizes = DeviceValue(device, "vol" + n + ".size").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                double size;
                used += sizes.Length > 0 && double.TryParse(sizes[Math.Min(Array.IndexOf(members, bay.ToString()), sizes.Length - 1)], out size) ? size * 1024 * 1024 : disk.Size;
                string letter = DeviceValue(device, "vol" + n + ".letter");
                if (letter != "")
                {
                    letters.Add(DeviceValue(device, "vol" + n + ".boot") == "1" ? Environment.GetEnvironmentVariable("SystemDrive") : letter + ":");
                }
            }
            disk.FreeSize = used >= disk.Size ? 0 : (ulong)(disk.Size - used);
            disk.DriveLetters = letters.ToArray();
        }

        /// <summary>
        /// The device's state file, key=value a line ('#' starts a comment); empty when there is none.
        /// </summary>
        private static Dictionary<string, string> ReadDeviceState()
        {
            Dictionary<string, string> state = new Dictionary<string, string>();
            string path = Environment.GetEnvironmentVariable("SystemDrive") + "/device/state.txt";
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int equal = line.IndexOf('=');
                    if (!line.StartsWith("#") && equal > 0)
                    {
                        state[line.Substring(0, equal).Trim()] = line.Substring(equal + 1).Trim();
                    }
                }
            }
            return state;
        }

        private static string DeviceValue(Dictionary<string, string> state, string key)
        {
            string value;
            return state.TryGetValue(key, out value) ? value : "";
        }

        private static string SystemDrivePath()
        {
            string systemDrive = Environment.GetEnvironmentVariable("SystemDrive") ?? "C:";
            return systemDrive.EndsWith(":") ? systemDrive + "\\" : systemDrive;
        }
    }
}
