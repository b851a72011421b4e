/*
 * Reads and writes a firmware update description stored as XML at a fixed path under the system
 * drive, mapping it through XmlSerializer onto the SettingFirmware classes. BufFirmwareFileWS
 * holds one shared SettingFirmwareNasUpdateInfo in the static field items. The first use of that
 * class fills items with defaults and then calls Reload, so callers see the file's contents
 * without an explicit load. Save serializes the current items back to the same path it was read
 * from, replacing the file. The remaining classes mirror the XML shape: nasUpdateInfo, then
 * updates, update, region, downloadinfo and checksum.
 */
using SelreNex;
using LanguageXML;
using LanbeLixLibrary;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;

namespace OnlineUpdateTool
{
    /// <summary>
    /// XMLファイル読み込み・保存共有関数
    /// </summary>
    public class BufFirmwareFile
    {
        /// <summary>
        /// 工場出荷情報XMLファイルが出荷されるフォルダパス
        /// </summary>
        public static readonly string FileLocationPath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/";
    }

    /// <summary>
    /// Static field initializers run in textual order, so FolderPath is built before FilePath and
    /// SaveFilePath. If SystemDrive is unset, the null concatenates as an empty string, and the
    /// path starts at "/Program Files (x86)/...".
    /// </summary>
    public class BufFirmwareFileWS : BufFirmwareFile
        {
        /// <summary>
        /// XMLファイルパス
        /// </summary>
        public static readonly string FolderPath = FileLocationPath + @"update/";
        /// <summary>
        /// XMLファイル名
        /// </summary>
        public const string FileName = "ws_fw_info.xml";
        /// <summary>
        /// XMLファイルパス
        /// </summary>
        public static readonly string FilePath = FolderPath + FileName;

        /// <summary>
        /// 保存用XMLファイルパス
        /// </summary>
        public static readonly string SaveFilePath = FilePath;

        /// <summary>
        /// 読み込んだ情報保存クラス用変数
        /// </summary>
        public static SettingFirmwareNasUpdateInfo items;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static BufFirmwareFileWS()
        {
            // Defaults are set first so that items is never null, even when Reload cannot read the
            // file. Field initializers have already run by this point, so FilePath is set.
            items = new SettingFirmwareNasUpdateInfo();

            // A missing or unreadable file leaves the default object with its "default" strings in
            // place.
            Reload();
        }

        /// <summary>
        /// XML読込み関数
        /// </summary>
        public static void Reload()
        {
            // sr is declared outside the try so the finally block can close it. It stays null if
            // File.OpenRead throws, and then the close is skipped.
            StreamReader sr = null;
            try
            {

                XmlSerializer serializer = new XmlSerializer(typeof(SettingFirmwareNasUpdateInfo));
                sr = new StreamReader(File.OpenRead(FilePath), Encoding.GetEncoding("UTF-8"));
                // items is assigned only after Deserialize returns, so any failure keeps the
                // previous object whole. A repeated Reload replaces the object rather than merging
                // into it.
                items = (SettingFirmwareNasUpdateInfo)serializer.Deserialize(sr);

            }
            catch (System.IO.IOException ex)
            {
                // IOException covers a missing file or folder, which is logged only at debug
                // level. Malformed XML surfaces as a different exception type and falls through to
                // the general handler.
                Logger.Debug(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }
            finally
            {
                if (sr != null)
                {
                    // Closing the reader also closes the FileStream from File.OpenRead, which
                    // releases the file handle.
                    sr.Close();
                }
            }

            return;
        }

        /// <summary>
        /// XML書き込み・保存関数
        /// </summary>
        public static void Save()
        {
            StreamWriter sw = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SettingFirmwareNasUpdateInfo));
                
                //シリアライズしたものファイルに書き込み
                sw = new StreamWriter(SaveFilePath, false, Encoding.GetEncoding("UTF-8"));
                // Passing false for append means the file is truncated when the writer is created,
                // before Serialize runs. Every property of items is written, including any
                // defaults still in place.
                serializer.Serialize(sw, items);

            }
            catch (Exception ex)
            {
                // Failures such as a missing update folder or a denied write are only logged, so
                // the caller is not told that Save failed.
                Logger.ExceptionError(ex);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }

            return;
        }
    }

    /// <summary>
    /// XMLルート部
    /// </summary>
    [XmlRoot("nasUpdateInfo")]
    public class SettingFirmwareNasUpdateInfo
    {
        /// <summary>
        /// XMLルート部
        /// </summary>
        [XmlElement("checkURL")]
        public string checkURL { get; set; }

        /// <summary>
        /// XMLルート部　termsAndConditions情報
        /// </summary>
        [XmlElement("termsAndConditions")]
        public string termsAndConditions { get; set; }

        /// <summary>
        /// XMLルート部
        /// </summary>
        [XmlElement("updates")]
        public SettingFirmwareUpdates updates { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingFirmwareNasUpdateInfo()
        {
            // These placeholders survive whenever the XML lacks the matching element, because
            // XmlSerializer runs this constructor first and then sets only the elements it finds.
            checkURL = "default";
            termsAndConditions = "default";
            updates = new SettingFirmwareUpdates();

        }

    }
    
    /// <summary>
    /// XMLルート部　updatesノード
    /// </summary>
    public class SettingFirmwareUpdates
    {
        /// <summary>
        /// XMLルート部　update要素情報クラス配列
        /// </summary>
        [XmlElement("update")]
        public List<SettingFirmwareUpdate> update { get;  set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingFirmwareUpdates()
        {
            // XmlSerializer adds each update element to this existing list. A file with an empty
            // updates node therefore yields an empty list, not null.
            update = new List<SettingFirmwareUpdate>();
        }
    }

    /// <summary>
    /// update要素
    /// </summary>
    public class SettingFirmwareUpdate
    {
        /// <summary>
        /// XMLルート部　update属性ID
        /// </summary>
        [XmlAttribute("id")]
        public string id { get; set; }

        /// <summary>
        /// XMLルート部　update属性TYPE
        /// </summary>
        [XmlElement("type")]
        public string type { get; set; }

        /// <summary>
        /// XMLルート部　update属性ProductID
        /// </summary>
        [XmlElement("productId")]
        public string productId { get; set; }

        /// <summary>
        /// XMLルート部　version要素
        /// </summary>
        [XmlElement("version")]
        public SettingFirmwareVersion version { get; set; }

        /// <summary>
        /// XMLルート部　update要素 regoin属性情報クラス配列
        /// </summary>
        [XmlElement("region")]
        public List<SettingFirmwareRegion> regions { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingFirmwareUpdate()
        {
            // id comes from an attribute, so an update element without an id attribute keeps this
            // empty string.
            id = "";
            type = "";
            productId = "";
            version = new SettingFirmwareVersion();
            // Because the list carries XmlElement with no wrapper, region elements sit directly
            // inside update, and each one becomes an entry here.
            regions = new List<SettingFirmwareRegion>();
        }
    }

    /// <summary>
    /// update/versionの属性
    /// </summary>
    public class SettingFirmwareVersion
    {
        /// <summary>
        /// XMLルート部　version属性type
        /// </summary>
        [XmlAttribute("type")]
        public string type { get; set; }

        /// <summary>
        /// XMLルート部　version値text
        /// </summary>
        [XmlText]
        public string text { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingFirmwareVersion()
        {
            type = "";
            // text takes the element's inner text through XmlText, and type takes its attribute.
            text = "";
        }
    }

    /// <summary>
    /// update/regionの属性
    /// </summary>
    public class SettingFirmwareRegion
    {
        /// <summary>
        /// XMLルート部　region属性value
        /// </summary>
        [XmlAttribute("value")]
        public string value { get; set; }

        /// <summary>
        /// XMLルート部　release_note情報
        /// </summary>
        [XmlElement("release_note")]
        public string release_note { get; set; }

        /// <summary>
        /// XMLルート部　downloadinfo要素
        /// </summary>
        [XmlElement("downloadinfo")]
        public SettingFirmwareDownloadinfo downloadinfo { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingFirmwareRegion()
        {
            value = "";
            release_note = "";
            // Callers can read downloadinfo fields without a null check, even when the region has
            // no downloadinfo element.
            downloadinfo = new SettingFirmwareDownloadinfo();
        }
    }

    /// <summary>
    /// regionの属性
    /// </summary>
    public class SettingFirmwareDownloadinfo
    {
        /// <summary>
        /// XMLルート部　downloadinfo属性type
        /// </summary>
        [XmlAttribute("type")]
        public string type { get; set; }

        /// <summary>
        /// XMLルート部　size情報
        /// </summary>
        [XmlElement("size")]
        public string size { get; set; }

        /// <summary>
        /// XMLルート部　checksum要素
        /// </summary>
        [XmlElement("checksum")]
        public SettingFirmwareChecksum checksum { get; set; }

        /// <summary>
        /// XMLルート部　binaryURL情報
        /// </summary>
        [XmlElement("binary_url")]
        public string binary_url { get; set; }

        /// <summary>
        /// 実行ファイルバイナリURL情報
        /// </summary>
        [XmlElement("binary_url_executable")]
        public string binary_url_executable {   get; set; }

        /// <summary>
        /// XMLルート部　firmupFile情報
        /// </summary>
        [XmlElement("firmup_file")]
        public string firmup_file { get; set; }

        /// <summary>
        /// XMLルート部　reboot情報
        /// </summary>
        [XmlElement("reboot")]
        public bool reboot { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingFirmwareDownloadinfo()
        {
            type = "";
            // size is kept as a string, so no numeric parsing or range check happens on load.
            size = "";
            checksum = new SettingFirmwareChecksum();
            binary_url = "";
            binary_url_executable = "";
            firmup_file = "";
            // reboot is parsed as an xs:boolean. "true" or "1" gives true, and text such as "yes"
            // makes Deserialize throw, which Reload logs as a general exception while keeping the
            // old items.
            reboot = false;
        }
    }

    /// <summary>
    /// checksumの属性
    /// </summary>
    public class SettingFirmwareChecksum
    {
        /// <summary>
        /// XMLルート部　checksum属性type
        /// </summary>
        [XmlAttribute("type")]
        public string type { get; set; }

        /// <summary>
        /// XMLルート部　checksum値text
        /// </summary>
        [XmlText]
        public string text { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingFirmwareChecksum()
        {
            // The checksum's type attribute and its value text default to empty strings.
            type = "";
            text = "";
        }
    }

}
