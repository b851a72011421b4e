// Stand-in for the framework's System.Management (WMI), which throws NotImplementedException on Mono.
// It is laid next to the programs, so Mono loads it instead of its own. Only the members the WSUtil
// code calls are here. Queries are answered from this machine; a class nobody answers yet throws
// ManagementException(InvalidClass), as WMI does for a class it does not know.
// Answered: SELECT * FROM Win32_NetworkAdapterConfiguration [WHERE IPEnabled = True] (BMailLib NetInfoCache);
// Win32_OperatingSystem (ZenriTec's NAS info); Win32_NTLogEvent [WHERE Logfile = '...' AND TimeGenerated > '<DMTF>']
// (ZenriTec's Windows backup check), from the event log Mono keeps (MONO_EVENTLOG_TYPE).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace System.Management
{
    public enum ManagementStatus
    {
        NoError = 0,
        Failed = unchecked((int)0x80041001),
        NotFound = unchecked((int)0x80041002),
        InvalidClass = unchecked((int)0x80041010),
        InvalidQuery = unchecked((int)0x80041017),
        ShuttingDown = unchecked((int)0x80041033),
    }

    public class ManagementException : SystemException
    {
        private ManagementStatus m_ErrorCode;

        public ManagementException(ManagementStatus errorCode, string message) : base(message)
        {
            m_ErrorCode = errorCode;
        }

        public ManagementStatus ErrorCode
        {
            get { return m_ErrorCode; }
        }
    }

    /// <summary>
    /// One WMI instance: its properties by name.
    /// </summary>
    public class ManagementObject : IDisposable
    {
        private Dictionary<string, object> m_Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(Dictionary<string, object> properties)
        {
            foreach (KeyValuePair<string, object> p in properties) m_Properties[p.Key] = p.Value;
        }

        /// <summary>
        /// A property's value (null when the instance has none of that name).
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                return m_Properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private List<ManagementObject> m_Objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_Objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Runs a WQL "SELECT * FROM class [WHERE prop = value [AND ...]]" against the classes answered here.
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private string m_Query;

        public ManagementObjectSearcher(string queryString)
        {
            m_Query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(m_Query, @"^\s*SELECT\s+\*\s+FROM\s+(?<class>\w+)(\s+WHERE\s+(?<where>.+))?$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query: " + m_Query);
            }
            List<ManagementObject> result = new List<ManagementObject>();
            foreach (Dictionary<string, object> instance in WmiClasses.GetInstances(m.Groups["class"].Value, m.Groups["where"].Value))
            {
                if (WmiClasses.Matches(instance, m.Groups["where"].Value)) result.Add(new ManagementObject(instance));
            }
            return new ManagementObjectCollection(result);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementClass : IDisposable
    {
        private string m_ClassName;

        public ManagementClass(string path)
        {
            m_ClassName = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectSearcher("SELECT * FROM " + m_ClassName).Get();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// DMTF date-time text (yyyyMMddHHmmss.ffffff+UUU, UUU the offset from UTC in minutes).
    /// </summary>
    public static class ManagementDateTimeConverter
    {
        public static string ToDmtfDateTime(DateTime date)
        {
            int offset = (int)TimeZone.CurrentTimeZone.GetUtcOffset(date).TotalMinutes;
            return date.ToString("yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture) + (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("000");
        }

        public static DateTime ToDateTime(string dmtfDate)
        {
            DateTime local = DateTime.ParseExact(dmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
            int offset = int.Parse(dmtfDate.Substring(21), CultureInfo.InvariantCulture);
            return DateTime.SpecifyKind(local.AddMinutes(-offset), DateTimeKind.Utc).ToLocalTime();
        }
    }

    /// <summary>
    /// The WMI classes answered, each from this machine.
    /// </summary>
    internal static class WmiClasses
    {
        internal static IEnumerable<Dictionary<string, object>> GetInstances(string className, string where = null)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_networkadapterconfiguration":
                    return NetworkAdapterConfigurations();
                case "win32_operatingsystem":
                    return OperatingSystems();
                case "win32_ntlogevent":
                    Match log = Regex.Match(where ?? "", @"\bLogfile\s*=\s*'(?<log>[^']*)'", RegexOptions.IgnoreCase);
                    return NTLogEvents(log.Success ? log.Groups["log"].Value : null);
            }
            throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class " + className);
        }

        /// <summary>
        /// WHERE prop op value [AND prop op value ...], op one of = &lt;&gt; != &lt; &gt; &lt;= &gt;=; values may be quoted;
        /// True/False compare as booleans, DMTF date-times as times, numbers as numbers.
        /// </summary>
        internal static bool Matches(Dictionary<string, object> instance, string where)
        {
            if (string.IsNullOrEmpty(where)) return true;
            foreach (string condition in Regex.Split(where, @"\s+AND\s+", RegexOptions.IgnoreCase))
            {
                Match m = Regex.Match(condition.Trim(), @"^(?<prop>\w+)\s*(?<op><>|!=|<=|>=|=|<|>)\s*'?(?<value>[^']*)'?$");
                if (!m.Success)
                {
                    throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query: " + where);
                }
                object actual;
                if (!instance.TryGetValue(m.Groups["prop"].Value, out actual) || actual == null) return false;
                int order = Compare(Convert.ToString(actual, CultureInfo.InvariantCulture), m.Groups["value"].Value);
                switch (m.Groups["op"].Value)
                {
                    case "=": if (order != 0) return false; break;
                    case "<>": case "!=": if (order == 0) return false; break;
                    case "<": if (order >= 0) return false; break;
                    case ">": if (order <= 0) return false; break;
                    case "<=": if (order > 0) return false; break;
                    case ">=": if (order < 0) return false; break;
                }
            }
            return true;
        }

        private static int Compare(string actual, string value)
        {
            decimal a, b;
            if (Regex.IsMatch(actual, @"^\d{14}\.\d{6}[+-]\d{3}$") && Regex.IsMatch(value, @"^\d{14}\.\d{6}[+-]\d{3}$"))
            {
                return ManagementDateTimeConverter.ToDateTime(actual).CompareTo(ManagementDateTimeConverter.ToDateTime(value));
            }
            if (decimal.TryParse(actual, NumberStyles.Number, CultureInfo.InvariantCulture, out a)
                && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out b))
            {
                return a.CompareTo(b);
            }
            return string.Compare(actual, value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The one operating system: this machine's (its name from /etc/os-release, as Windows gives its edition),
        /// its version, no service pack, and the locale as Windows writes it (the LCID in hex).
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> OperatingSystems()
        {
            string caption = Environment.OSVersion.VersionString;
            if (File.Exists("/etc/os-release"))
            {
                foreach (string line in File.ReadAllLines("/etc/os-release"))
                {
                    if (line.StartsWith("PRETTY_NAME=")) caption = line.Substring(12).Trim('"');
                }
            }
            Dictionary<string, object> instance = new Dictionary<string, object>();
            instance["Caption"] = caption;
            instance["Version"] = Environment.OSVersion.Version.ToString();
            instance["CSDVersion"] = null;
            instance["Locale"] = CultureInfo.CurrentCulture.LCID.ToString("X4", CultureInfo.InvariantCulture);
            instance["CSName"] = Environment.MachineName;
            return new List<Dictionary<string, object>> { instance };
        }

        /// <summary>
        /// The entries of one event log (or of every log) that System.Diagnostics.EventLog keeps. EventType as
        /// WMI numbers it: 1 error, 2 warning, 3 information, 4 audit success, 5 audit failure.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> NTLogEvents(string logName)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            List<string> logs = new List<string>();
            if (logName == null)
            {
                logs.AddRange(EventLog.GetEventLogs().Select(l => l.Log));
            }
            else if (EventLog.Exists(logName))
            {
                logs.Add(logName);
            }
            foreach (string name in logs)
            {
                using (EventLog log = new EventLog(name))
                {
                    foreach (EventLogEntry entry in log.Entries)
                    {
                        Dictionary<string, object> instance = new Dictionary<string, object>();
                        instance["Logfile"] = name;
                        instance["RecordNumber"] = (uint)entry.Index;
                        instance["SourceName"] = entry.Source;
                        instance["EventCode"] = (ushort)(entry.InstanceId & 0xFFFF);
                        instance["EventIdentifier"] = (uint)entry.InstanceId;
                        instance["EventType"] = EventType(entry.EntryType);
                        instance["TimeGenerated"] = ManagementDateTimeConverter.ToDmtfDateTime(entry.TimeGenerated);
                        instance["TimeWritten"] = ManagementDateTimeConverter.ToDmtfDateTime(entry.TimeWritten);
                        instance["Message"] = entry.Message;
                        result.Add(instance);
                    }
                }
            }
            return result;
        }

        private static byte EventType(EventLogEntryType type)
        {
            switch (type)
            {
                case EventLogEntryType.Error: return 1;
                case EventLogEntryType.Warning: return 2;
                case EventLogEntryType.SuccessAudit: return 4;
                case EventLogEntryType.FailureAudit: return 5;
                default: return 3;
            }
        }

        /// <summary>
        /// One instance per network adapter of this machine (the loopback is not an adapter to WMI).
        /// IPAddress lists IPv4 addresses first, then IPv6, as Windows does.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> NetworkAdapterConfigurations()
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                IPInterfaceProperties props = nic.GetIPProperties();
                string[] addresses = props.UnicastAddresses
                    .OrderBy(a => a.Address.AddressFamily == AddressFamily.InterNetwork ? 0 : 1)
                    .Select(a => a.Address.ToString().Split('%')[0])
                    .ToArray();
                bool enabled = nic.OperationalStatus == OperationalStatus.Up && addresses.Length > 0;
                Dictionary<string, object> instance = new Dictionary<string, object>();
                instance["IPEnabled"] = enabled;
                instance["IPAddress"] = enabled ? addresses : null;
                result.Add(instance);
            }
            return result;
        }
    }
}
