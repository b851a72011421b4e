/*
 * Loads event message strings from an XML file into six fixed-size arrays and logs problems with
 * that file. XML_Reader walks the elements in order. A block element selects an array and a base
 * number, and EventID elements inside it must follow in exact numeric order. A block whose entry
 * count differs from its array size is logged as corrupt. GetSourceName maps the file name to the
 * event source used by the three logging helpers.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Net.Sockets;
using System.ServiceProcess;
using System.DirectoryServices;
using LanguageXML;

namespace RsyncModule
{
	class ErrorString
	{
        /// <summary>
        /// Event ids for problems with the message file itself, used by XML_File_Error,
        /// XML_Read_Error and XML_Open_Error in that order.
        /// </summary>
        public const int event_xml_file_error = 4000;
        public const int event_xml_read_error = 4001;
        public const int event_xml_open_error = 4002;

        /// <summary>
        /// warning_setfile_found also serves as the base number 6000 for the RsyncSettingFileError
        /// block in XML_Reader, so changing it changes the expected EventID names.
        /// </summary>
        public const int warning_setfile_found = 6000;
        public const int warning_setfile_open_error = 6001;

        // @񂪈ȏ𒴂ꍇɔ
        public const int warning_key_maxretry_error = 6002;
        // c[uȏ𒴂ꍇ
        public const int warning_key_intervalretry_error = 6003;
        // TIMEOUT@^CA[Avc[
        public const int warning_key_timeout_error = 6004;
        // 񃊃g@ﾁiŏ̂݁j
        public const int warning_key_initcheckretrycount_error = 6005;
        // c[uiŏ̂݁j
        public const int warning_key_initcheckretryinterval_error = 6006;

        /// <summary>
        /// Filled from the text of the Source_Names and Error_Source_Names elements. They stay null
        /// if the file has neither.
        /// </summary>
        public string Source_Names;
        public string Error_Source_Names;

        /// <summary>
        /// XML t@Cǂݍޏꍇ͐EXML쐬̂ŚGWb0
        /// </summary>
        public bool XML_Reader(string fileName)
        {
            try
            {
                // Opened read-only with FileShare.ReadWrite, so the file can be read while another
                // process has it open for writing.
                FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlTextReader xmlTextReader = new XmlTextReader(fileStream);
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched.
                xmlTextReader.XmlResolver = null;
                // F2004/12/24
                int EventCount = 0;
                // IdCount is the current block's base number and EventCount the number of entries
                // read in it. BackUpString is the array being filled, and stays null until the
                // first block element.
                int IdCount = 0;
                string[] BackUpString = null;

                while (xmlTextReader.Read()) 
                { 
                    // Get the type of the current Node. 
                    if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Element) 
                    {
                        // The only entry name accepted next is base plus count, computed before
                        // the element is identified. After two ReplicationError entries it is
                        // EventID_1002, so an entry that is out of order or misnumbered is skipped
                        // and leaves the count short.
                        int num = IdCount + EventCount;
                        string id = "EventID_" + num.ToString("0000");

                        if (xmlTextReader.LocalName.Equals("BackupError"))
                        {
                            IdCount = 0;
                            EventCount = 0;
                            // BackUpString refers to the existing EventID_0000 array, so entries
                            // are written into it as they are read.
                            BackUpString = EventID_0000;
                        }
                        else if (xmlTextReader.LocalName.Equals("ReplicationError"))
                        {
                            IdCount = 1000;
                            EventCount = 0;
                            BackUpString = EventID_1000;
                        }
                        else if (xmlTextReader.LocalName.Equals("TaskSchedulerError"))
                        {
                            IdCount = 2000;
                            EventCount = 0;
                            BackUpString = EventID_2000;
                        }
                        else if (xmlTextReader.LocalName.Equals("FileSystemWatcherError"))
                        {

                            IdCount = 3000;
                            EventCount = 0;
                            BackUpString = EventID_3000;
                        }
                        else if (xmlTextReader.LocalName.Equals("ProcessOutPutError"))
                        {
                            IdCount = 5000;
                            EventCount = 0;
                            BackUpString = EventID_5000;
                        }
                        else if (xmlTextReader.LocalName.Equals("RsyncSettingFileError"))
                        {
                            // The base comes from warning_setfile_found (6000); no block uses the
                            // 4000 range.
                            IdCount = warning_setfile_found;
                            EventCount = 0;
                            BackUpString = EventID_6000;
                        }
                        else if (xmlTextReader.LocalName.Equals("Source_Names"))
                        {
                            Source_Names = xmlTextReader.ReadString();
                        }
                        else if (xmlTextReader.LocalName.Equals("Error_Source_Names"))
                        {
                            Error_Source_Names = xmlTextReader.ReadString();
                        }
                        else if (xmlTextReader.LocalName.Equals(id))
                        {
                            // An EventID element met before any block element ends the read loop.
                            // The method then closes the file and still returns true.
                            if (BackUpString == null)
                            {
                                // XML뉱݂Ȃ 
                                break;
                            }
                            else
                            {
                                // More entries than the array holds, such as a 38th BackupError
                                // one, throw IndexOutOfRangeException. The catch logs that as a
                                // read error and returns false.
                                BackUpString[EventCount++] = xmlTextReader.ReadString();
                            }
                        }
                    }
                    else if (xmlTextReader.NodeType == XmlNodeType.EndElement)
                    {
                        // GVbW
                        if (xmlTextReader.LocalName.Equals("BackupError"))
                        {
                            // A block counts as complete only when its count equals the array
                            // size, 37 here. Otherwise a corrupt-file event naming the base id is
                            // logged and reading continues.
                            if (EventCount == BuckupError_num)
                            {
                                EventID_0000 = BackUpString;
                            }
                            else
                            {
                                // XML ubN̐s
                                this.XML_File_Error(fileName, "0000");
                            }
                        }

                        // eڑΉ
                        else if (xmlTextReader.LocalName.Equals("ReplicationError"))
                        {
                            if (EventCount == ReplicationError_num)
                            {
                                EventID_1000 = BackUpString;
                            }
                            else
                            {
                                // XML ubN̐s
                                this.XML_File_Error(fileName, "1000");
                            }
                        }
                        else if (xmlTextReader.LocalName.Equals("TaskSchedulerError"))
                        {
                            if (EventCount == TaskSchedulerError_num)
                            {
                                EventID_2000 = BackUpString;
                            }
                            else
                            {
                                // XML ubN̐s
                                this.XML_File_Error(fileName, "2000");
                            }
                        }
                        else if (xmlTextReader.LocalName.Equals("FileSystemWatcherError"))
                        {
                            if (EventCount == FileSystemWatcherError_num)
                            {
                                EventID_3000 = BackUpString;
                            }
                            else
                            {
                                // XML ubN̐s
                                this.XML_File_Error(fileName, "3000");
                            }
                        }
                        else if (xmlTextReader.LocalName.Equals("ProcessOutPutError"))
                        {
                            if (EventCount == ProcessOutPutError_num)
                            {
                                EventID_5000 = BackUpString;
                            }
                            else
                            {
                                // XML ubN̐s
                                this.XML_File_Error(fileName, "5000");
                            }
                        }
                        else if (xmlTextReader.LocalName.Equals("RsyncSettingFileError"))
                        {
                            if (EventCount == RsyncSettingFileError_num)
                            {
                                EventID_6000 = BackUpString;
                            }
                            else
                            {
                                // XML ubN̐s
                                this.XML_File_Error(fileName, "6000");
                            }
                        }
                    }
                }
                // Reaching the end returns true even if blocks were reported corrupt, since
                // XML_File_Error only logs.
                xmlTextReader.Close( ) ; 
                fileStream.Close();
                return true;
            }
            catch (System.Exception e)
            {
                // XML ̓̏I[pCG[s
                // G[LOOݎs쐬̂ŔĵŌo^s
                this.XML_Read_Error(fileName, e.Message);
                // Any exception, including a missing file or malformed XML, is logged as event
                // 4001 with its message and returned as false.
                return false;
            }
        }

        private string GetSourceName(string fileName)
        {
            // Only a path starting with this fixed prefix, written with forward slashes, reduces
            // to a bare file name. That prefix plus Replication.xml gives ReplicationError, while
            // any other name gives Unknown.
            string ds = System.Environment.GetEnvironmentVariable("ProgramFiles") +
                @"/ExampleVendor/WSUtil/Backup_Replication/err/";
            fileName = fileName.Replace(ds, "");

            string Source_names = "Unknown";
            switch (fileName)
            {
                case "Replication.xml":
                    Source_names = "ReplicationError";
                    break;
                case "BackupTaskSync.xml":
                    Source_names = "BackupError";
                    break;
                case "BralaVio.xml":
                    Source_names = "BralaVio";
                    break;
                case "TaskScheduleWatch.xml":
                    Source_names = "TaskScheduleWatch";
                    break;
            }
            return Source_names;
        }

        public void XML_File_Error(string fileName, string ID)
        {
            // All three logging helpers take the event source from the file name through
            // GetSourceName.
            EventUtil.Error(GetSourceName(fileName), "File is corrupt." + fileName + "\r\nErrorID:" + ID, event_xml_file_error);
        }

        public void XML_Read_Error(string fileName, string mess_exeption)
        {
            EventUtil.Error(GetSourceName(fileName), "Failed to read the" + fileName + "\r\nErrorMessage:" + mess_exeption, event_xml_read_error);
        }

        public void XML_Open_Error(string fileName)
        {
            EventUtil.Error(GetSourceName(fileName), "Failed to open the" + fileName, event_xml_open_error);
        }

        /// <summary>
        /// Each array size is the exact entry count XML_Reader requires in its block: 37, 35, 6,
        /// 11, 5 and 7. The arrays hold nulls until a file is read.
        /// </summary>
        public const int BuckupError_num = 37;
        public const string Buckup_kind = "BackupError";
        public string[] EventID_0000 = new string[BuckupError_num];
        // e
        public const int ReplicationError_num = 35;
        public const string Replication_kind = "ReplicationError";
        public string[] EventID_1000 = new string[ReplicationError_num];

        public const int TaskSchedulerError_num = 6;
        public const string TaskScheduler_kind = "TaskSchedulerError";
        public string[] EventID_2000 = new string[TaskSchedulerError_num];



        public const int FileSystemWatcherError_num = 11;
        public const string FileSystemWatcher_kind = "FileSystemWatcherError";
        public string[] EventID_3000 = new string[FileSystemWatcherError_num];
        // eQ
        public const int ProcessOutPutError_num = 5;
        /// <summary>
        /// rNgƗobN
        /// </summary>
        public const string ProcessOutPut_kind = "ProcessOutPutError";
        public string[] EventID_5000 = new string[ProcessOutPutError_num];

        public const int RsyncSettingFileError_num = 7;
        public const string RsyncSettingFile_kind = "RsyncSettingFileError";
        public string[] EventID_6000 = new string[RsyncSettingFileError_num];
	}
}
