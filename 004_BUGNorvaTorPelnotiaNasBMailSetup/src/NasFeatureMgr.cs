/*
 * Reads key/value pairs from an XML file at a fixed path on the system drive and answers which
 * features the device supports. Each isSupport method looks up one key through getValue with its
 * own default, then compares the result with one exact, case-sensitive string. Nothing here writes
 * the file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using BUG.NorvaTor.Pelnotia.Nas.BMailLib;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    /// <summary>
    /// One key/value pair as stored in the XML file. Each property maps to a child element of the
    /// same name.
    /// </summary>
    public class Feature
    {
        [XmlElement("Key")]
        public string Key { get; set; }

        [XmlElement("Value")]
        public string Value { get; set; }
    }

    class NasFeatureMgr
    {
        private static readonly string m_filePath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/nas_feature.xml";

        private List<Feature> m_listFeature = new List<Feature>();

        public NasFeatureMgr()
        {
            Reload();
        }

        /// <summary>
        /// ファイルの再読み込み
        /// </summary>
        public void Reload()
        {
            // Cleared first, so a failed read leaves no entries and every getValue call then
            // returns its default.
            m_listFeature.Clear();

            FileStream fs = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<Feature>));
                fs = new FileStream(m_filePath, FileMode.Open);
                m_listFeature = (List<Feature>)serializer.Deserialize(fs);
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }

        /// <summary>
        /// Returns the Value of the first Feature whose Key equals _key by ordinal string
        /// comparison, or _defaultValue when no key matches. A key that is present returns its
        /// stored value, even an empty string, so the default applies only to absent keys.
        /// </summary>
        public string getValue(string _key, string _defaultValue)
        {
            string value = @"";
            bool bRet = false;

            foreach (Feature feature in m_listFeature)
            {
                if (feature.Key == _key)
                {
                    value = feature.Value;
                    bRet = true;
                    break;
                }
            }

            if (!bRet)
            {
                //該当なしの場合はデフォルト値を返却
                value = _defaultValue;
            }

            return value;
        }

        public bool isSupportPSUError()
        {
            bool ret = false;
            // With no PLATFORM_TYPE key the default Matsu is used and the answer is false. Only
            // the exact value Kiri gives true.
            string strValue = this.getValue(@"PLATFORM_TYPE", "Matsu");
            if (strValue == @"Kiri")
            {
                ret = true;
            }

            return ret;
        }

        public bool isSupportBackup()
        {
            bool ret = false;
            // With no SUPPORT_BACKUP key, backup counts as supported. Any stored value other than
            // lowercase true, such as True, gives false.
            string strValue = this.getValue(@"SUPPORT_BACKUP", "true");
            if (strValue == @"true")
            {
                ret = true;
            }

            return ret;
        }

        public bool isSupportReplication()
        {
            bool ret = false;
            // Same rule as isSupportBackup, applied to SUPPORT_REPLICATION.
            string strValue = this.getValue(@"SUPPORT_REPLICATION", "true");
            if (strValue == @"true")
            {
                ret = true;
            }

            return ret;
        }

        public bool isSupportSystemRAIDRestore()
        {
            bool ret = false;
            // A missing key counts as not supported: the restore wipes the disk it mirrors onto.
            string strValue = this.getValue(@"SUPPORT_SYSTEM_RAID_RESTORE", "false");
            if (strValue == @"true")
            {
                ret = true;
            }

            return ret;
        }
    }

}
