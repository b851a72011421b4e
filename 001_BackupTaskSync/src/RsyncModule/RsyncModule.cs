/*
 * Shared support for the backup tools: message text loaded from an XML file, a drive-letter path
 * mapper, and retry and timeout settings read from an INI file. ErrorString.XML_Reader fills
 * per-category arrays of event messages, which other code indexes by event number, and it reports
 * load problems under an event source derived from the file name.
 * RsyncSetting.RsyncSetting_Initialize keeps a reference to a loaded ErrorString for its warning
 * texts, so the XML should be read first. It then reads each INI value through the Windows profile
 * API and falls back to a default for any missing, unparsable or out-of-range value.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.Web;

namespace RsyncModule
{
    // XML読込
    internal class ErrorString
	{
        // イベント出力用ID
        //　・XML読込
        public const int event_xml_file_error = 4000;					// XMLファイルの破損がある場合
        public const int event_xml_read_error = 4001;					// XMLファイルの読込エラーが発生した場合
        public const int event_xml_open_error = 4002;					// XMLファイルのオープンエラー発生した場合

        // IniFile
        public const int warning_setfile_found = 6000;					// 設定ファイルが見つからない場合
        public const int warning_setfile_open_error = 6001;             // 設定ファイルの読込に失敗した場合
        public const int warning_key_maxretry_error = 6002;             // MaxRetryの値が異常
        public const int warning_key_intervalretry_error = 6003;        // RetryIntervalの値が異常
        public const int warning_key_timeout_error = 6004;              // Timeoutの値が異常
        public const int warning_key_initcheckretrycount_error = 6005;  // InitCheckRetryCountの値が異常
        public const int warning_key_initcheckretryinterval_error = 6006;   // InitCheckRetryIntervalの値が異常

        // イベント発生時参照
        public const int BuckupError_num = 37;
        public const string Buckup_kind = "BackupError";
        public const int ReplicationError_num = 35;
        public const string Replication_kind = "ReplicationError";
        public const int TaskSchedulerError_num = 6;
        public const string TaskScheduler_kind = "TaskSchedulerError";
        public const int FileSystemWatcherError_num = 11;
        public const string FileSystemWatcher_kind = "FileSystemWatcherError";
        public const int ProcessOutPutError_num = 5;
        public const string ProcessOutPut_kind = "ProcessOutPutError";
        public const int RsyncSettingFileError_num = 7;
        public const string RsyncSettingFile_kind = "RsyncSettingFileError";
       
        //　モジュールエラーイベント
        public string[] EventID_0000 = new string[BuckupError_num];
        public string[] EventID_1000 = new string[ReplicationError_num];
        public string[] EventID_2000 = new string[TaskSchedulerError_num];
        public string[] EventID_3000 = new string[FileSystemWatcherError_num];
        public string[] EventID_5000 = new string[ProcessOutPutError_num];
        public string[] EventID_6000 = new string[RsyncSettingFileError_num];

		public string Source_Names;
        public string Error_Source_Names;

        // XMLファイルの読込
        public bool XML_Reader(string fileName)
		{
			int EventID = 0;
            int Kind = 0;
			String[] EventID_Temp = null;

			try
			{
                //  FileAccess.Read,FileShare.ReadWriteを加えた。
				FileStream fs = new FileStream(fileName, FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
				XmlTextReader xt = new XmlTextReader(fs);
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				xt.XmlResolver = null;
				while (xt.Read())
				{
					if (xt.NodeType == XmlNodeType.Element)
					{
						// Computed from the counter before this element is classified, so it names
						// the next message the current category expects.
						int num = Kind + EventID;
						string XML_ID = "EventID_" + num.ToString("0000");
						if (xt.LocalName.Equals(Buckup_kind))
						{
                            Kind = 0;
							EventID = 0;
							// EventID_Temp refers to the field array itself, so entries are
							// written in place as they are read. They stay written even if the
							// count check at the closing tag fails.
							EventID_Temp = EventID_0000;
						}
						else if (xt.LocalName.Equals(Replication_kind))
						{
                            Kind = 1000;
							EventID = 0;
							EventID_Temp = EventID_1000;
                        }
						else if (xt.LocalName.Equals(TaskScheduler_kind))
						{
                            Kind = 2000;
							EventID = 0;
							EventID_Temp = EventID_2000;
						}
						else if (xt.LocalName.Equals(FileSystemWatcher_kind))
						{
                            Kind = 3000;
                            EventID = 0;
							EventID_Temp = EventID_3000;	
						}
						else if(xt.LocalName.Equals(ProcessOutPut_kind))
						{
                            Kind = 5000;
                            EventID = 0;
							EventID_Temp = EventID_5000;
						}
						else if(xt.LocalName.Equals(RsyncSettingFile_kind))
                        {
                            Kind = 6000;
                            EventID = 0;
                            EventID_Temp = EventID_6000;
						}
                        else if (xt.LocalName.Equals("Source_Names"))
                        {
                            Source_Names = xt.ReadString();
						}
						else if(xt.LocalName.Equals("Error_Source_Names"))
						{
							Error_Source_Names = xt.ReadString();
                        }
						else if(xt.LocalName.Equals(XML_ID))
						{
							// Before any category element, Kind and the counter are both 0, so an
							// EventID_0000 element there ends the whole read (break leaves the
							// while loop), and the method still returns true.
							if(EventID_Temp == null)	break;
							// More entries than the array holds throws IndexOutOfRangeException,
							// which the catch below reports as a read error.
							EventID_Temp[EventID++] = xt.ReadString();
						}
					}
					else if(xt.NodeType == XmlNodeType.EndElement)
					{
						if(xt.LocalName.Equals(Buckup_kind))
						{
							// Example: a BackupError block with 36 messages leaves EventID at 36,
							// not 37, so a corrupt-file event with code "0000" is raised, while
							// the 36 entries already read stay in EventID_0000.
							if(EventID == BuckupError_num)
							{
								EventID_0000 = EventID_Temp;
							}
							else
							{
								XML_File_Error(fileName,"0000");
							}
						}
						else if(xt.LocalName.Equals(Replication_kind))
						{
							if (EventID == ReplicationError_num)
							{
								EventID_1000 = EventID_Temp;
							}
							else
							{
								XML_File_Error(fileName,"1000");
							}
						}
						else if(xt.LocalName.Equals(TaskScheduler_kind))
						{
							if (EventID == TaskSchedulerError_num)
							{
								EventID_2000 = EventID_Temp;
							}
							else
							{
								XML_File_Error(fileName,"2000");
							}
						}
						else if(xt.LocalName.Equals(FileSystemWatcher_kind))
						{
							if (EventID == FileSystemWatcherError_num)
							{
								EventID_3000 = EventID_Temp;
							}
							else
							{
								XML_File_Error(fileName,"3000");
							}
						}
						else if(xt.LocalName.Equals(ProcessOutPut_kind))
						{
                            if (EventID == ProcessOutPutError_num)
							{
								EventID_5000 = EventID_Temp;
							}
							else
							{
								XML_File_Error(fileName,"5000");
							}
						}
						else if(xt.LocalName.Equals(RsyncSettingFile_kind))
						{
							if (EventID == RsyncSettingFileError_num)
							{
								EventID_6000 = EventID_Temp;
							}
							else
							{
								XML_File_Error(fileName,"6000");
							}
						}
					}
				}//		end while
				xt.Close();
				fs.Close();
				return true;
			}
			catch (Exception e)
			{
				string mess = e.Message;
				XML_Read_Error(fileName,mess);
				return false;
			}
		}

		/// <summary>
		/// Strips the err folder under ProgramFiles, matched as one exact prefix with forward
		/// slashes, and maps the remaining file name to an event source. Any other name, including
		/// a path that does not start with that exact prefix, gives "Unknown".
		/// </summary>
		private string GetSourceName(string fileName)
		{
			string source = "Unknown";

            fileName = fileName.Replace(Environment.GetEnvironmentVariable("ProgramFiles") + "/ExampleVendor/WSUtil/Backup_Replication/err/", "");
			switch (fileName)
			{
				case	"Replication.xml":
						source = Replication_kind;
						break;
				case	"BackupTaskSync.xml":
						source = Buckup_kind;
						break;
				case	"BralaVio.xml":
						source = "BralaVio";
						break;
				case	"TaskScheduleWatch.xml":
						source = "TaskScheduleWatch";
						break;
				default :
						break;
			}
			return source;
		}

		// ファイルの破損
		public void XML_File_Error(string fileName, string ID)
		{
            EventUtil.Error(GetSourceName(fileName), "File is corrupt." + fileName + "\r\nErrorID:" + ID, event_xml_file_error);
		}

		// ファイルの読込みエラー
		public void XML_Read_Error(string fileName,string mess_exeption)
		{
			EventUtil.Error(GetSourceName(fileName), "Failed to read the" + fileName + "\r\nErrorMessage:" + mess_exeption, event_xml_read_error);
		}

		// ファイルのオープンエラー
		public void XML_Open_Error(string fileName)
		{
            EventUtil.Error(GetSourceName(fileName), "Failed to open the" + fileName, event_xml_open_error);
		}

	}

    internal class IniFileReader
    {
        /// <summary>
        /// The Win32 call copies the value of lpKeyName in section lpAppName of the INI file into
        /// lpReturnedString, at most nSize characters including the terminator. It uses lpDefault
        /// when the key or file is absent.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileString")]
        public static extern uint GetPrivateProfileString(  string lpAppName, string lpKeyName, string lpDefault,
                                                            StringBuilder lpReturnedString, uint nSize, string lpFileName );
    }

	internal static class WindowsPath
	{
		/// <summary>
		/// A Windows folder of the settings ("D:\Share\A") as this host names it: the drive letter becomes the
		/// SystemDrive folder, as the rsync stand-in maps /cygdrive/<d>/.
		/// </summary>
		public static string Local_Path(string Windows_path)
		{
			// Only a path whose second character is ':' is mapped; relative paths, UNC paths and
			// "" come back unchanged. Example: with SystemDrive "C:", "D:\Share\A" becomes
			// "C:/Share/A", and "E:" alone becomes "C:".
			if (Windows_path.IndexOf(':') != 1)
			{
				return Windows_path;
			}
			return Environment.GetEnvironmentVariable("SystemDrive") + Windows_path.Substring(2).Replace('\\', '/');
		}
	}

	// RsyncSetting.ini 読込
	internal static class RsyncSetting
    {
        /// <summary>
        /// These defaults apply at start, after every re-initialize, and for any value that is
        /// missing, unparsable or out of range. RetryInterval and InitCheckRetryInterval also use
        /// Default_Timeout (60) as their upper bound.
        /// </summary>
        private const int Default_MaxRetry = 6;
        private const int Default_RetryInterval = 10;
        private const int Default_Timeout = 60;
        private const string Section_Retry = "Retry";
        private const string Section_Option = "Option";
        private const string Key_MaxRetry = "MaxRetry";
        private const string Key_RetryInterval = "RetryInterval";
        private const string Key_Timeout = "Timeout";
        private const int Default_InitCheckRetryCount = 3;
        private const int Default_InitCheckRetryInterval = 10;
        private const string Key_InitCheckRetryCount = "InitCheckRetryCount";
        private const string Key_InitCheckRetryInterval = "InitCheckRetryInterval";

        /// <summary>
        /// Set by RsyncSetting_Initialize; the warnings below index its EventID_6000, so they use
        /// whatever text the last XML load filled in.
        /// </summary>
        private static ErrorString EventStr;
        private static int maxRetry = Default_MaxRetry;
        private static int retryInterval = Default_RetryInterval;
        private static int rsyncTimeout = Default_Timeout;
        /// <summary>
        /// Resolved against the process's current directory at the time of the call.
        /// </summary>
        private static string RsyncSettingFile = "/RsyncSetting.ini";
        private static int initCheckRetryCount = Default_InitCheckRetryCount;
        private static int initCheckRetryInterval = Default_InitCheckRetryInterval;

        public static int MaxRetry
        {
            get { return maxRetry; }
        }
        public static int RetryInterval
        {
            get { return retryInterval; }
        }
        public static int Timeout
        {
            get { return rsyncTimeout; }
        }
        public static int InitCheckRetryCount
        {
            get { return initCheckRetryCount; }
        }
        public static int InitCheckRetryInterval
        {
            get { return initCheckRetryInterval; }
        }

        /// <summary>
        /// Resets every value to its default first, so a second call never keeps values from an
        /// earlier file. Returns false, with all defaults, when the file is missing (warning 6000)
        /// or a read throws (warning 6001). Otherwise it returns true, even if some keys were
        /// replaced by defaults with their own warnings. Accepted ranges are MaxRetry 0-256,
        /// RetryInterval 0-60, InitCheckRetryCount 0-256 and InitCheckRetryInterval 0-60 in
        /// [Retry], and Timeout 0-600 in [Option].
        /// </summary>
        public static bool RsyncSetting_Initialize(ErrorString EventStr_O)
		{
			string mess_exeption="";	
			EventStr = EventStr_O;

            maxRetry = Default_MaxRetry;
            retryInterval = Default_RetryInterval;
			rsyncTimeout = Default_Timeout;
            initCheckRetryCount = Default_InitCheckRetryCount;
            initCheckRetryInterval = Default_InitCheckRetryInterval;

			if(File.Exists(Directory.GetCurrentDirectory() + RsyncSettingFile)==false)
			{
                EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_6000[0] + mess_exeption, EventLogEntryType.Warning, ErrorString.warning_setfile_found);
				return false;
			}
            // 設定ファイルの読込
            // [Retry] MaxRetry,RetryInterval,InitCheckRetryCount,InitCheckRetryInterval
            // [Option] Timeout
            try
            {
                LoadINI_Int(Section_Retry, Key_MaxRetry, ref maxRetry);
                // A missing or non-numeric key arrives as -100 from LoadINI_Int and fails the
                // lower bound. Example: MaxRetry=300 is above 256, so maxRetry falls back to 6 and
                // warning 6002 is written.
                if (maxRetry < 0 || maxRetry > 256)
                {
                    maxRetry = Default_MaxRetry;
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_6000[2], EventLogEntryType.Warning, ErrorString.warning_key_maxretry_error);
                }
                LoadINI_Int(Section_Retry, Key_RetryInterval, ref retryInterval);
                if (retryInterval < 0 || retryInterval > Default_Timeout)
                {
                    retryInterval = Default_RetryInterval;
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_6000[3], EventLogEntryType.Warning, ErrorString.warning_key_intervalretry_error);
                }
                LoadINI_Int(Section_Retry, Key_InitCheckRetryCount, ref initCheckRetryCount);
                if (initCheckRetryCount < 0 || initCheckRetryCount > 256)
                {
                    initCheckRetryCount = Default_InitCheckRetryCount;
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_6000[5], EventLogEntryType.Warning, ErrorString.warning_key_initcheckretrycount_error);
                }
                LoadINI_Int(Section_Retry, Key_InitCheckRetryInterval, ref initCheckRetryInterval);
                if (initCheckRetryInterval < 0 || initCheckRetryInterval > Default_Timeout)
                {
                    initCheckRetryInterval = Default_InitCheckRetryInterval;
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_6000[6], EventLogEntryType.Warning, ErrorString.warning_key_initcheckretryinterval_error);
                }
                LoadINI_Int(Section_Option, Key_Timeout, ref rsyncTimeout);
                if (rsyncTimeout < 0 || rsyncTimeout > 600)
                {
                    rsyncTimeout = Default_Timeout;
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_6000[4], EventLogEntryType.Warning, ErrorString.warning_key_timeout_error);
                }
            }
            catch
            {
                maxRetry = Default_MaxRetry;
                retryInterval = Default_RetryInterval;
                rsyncTimeout = Default_Timeout;
                initCheckRetryCount = Default_InitCheckRetryCount;
                initCheckRetryInterval = Default_InitCheckRetryInterval;
                EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_6000[1] + mess_exeption, EventLogEntryType.Warning, ErrorString.warning_setfile_open_error);
                return false;
            }
			return true;
		}

        /// <summary>
        /// Reads the key with an empty default, so a missing key and a blank value behave alike:
        /// TryParse fails and val becomes -100. Every range check in RsyncSetting_Initialize
        /// rejects that value. Longer values are cut to fit the 1024-character buffer.
        /// </summary>
        private static void LoadINI_Int(string section, string key, ref int val)
        {
            StringBuilder sbVal = new StringBuilder(1024);
            IniFileReader.GetPrivateProfileString(section, key, string.Empty, sbVal, (uint)sbVal.Capacity, Directory.GetCurrentDirectory() + RsyncSettingFile);
            if (!int.TryParse(sbVal.ToString(), out val))
            {
                val = -100; // 不正値
            }
        }

        /// <summary>
        /// Adds the key's value to val only when it is non-empty and not already in the list, so
        /// repeated reads leave a single copy; a missing key leaves the list unchanged.
        /// </summary>
        private static void LoadINI_Str(string section, string key, ref List<string> val)
        {
            StringBuilder sbVal = new StringBuilder(1024);
            IniFileReader.GetPrivateProfileString(section, key, string.Empty, sbVal, (uint)sbVal.Capacity, Directory.GetCurrentDirectory() + RsyncSettingFile);
            if (sbVal.ToString().Length > 0)
            {
                if (!val.Contains(sbVal.ToString()))
                {
                    val.Add(sbVal.ToString());
                }
            }
            sbVal.Length = 0;
        }
    }
}
