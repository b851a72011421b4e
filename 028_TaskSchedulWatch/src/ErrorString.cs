/*
 * Loads the event message table from an XML file and logs the service's own XML error events.
 * XML_Reader walks the elements in document order. A section element picks one of five message
 * arrays and a base number. Each following element named EventID_ plus the base plus the running
 * count stores its text in the next slot. On each section's closing tag the count is checked
 * against the expected size, and the filled arrays and Source_Names are then used by the other
 * classes when they log events.
 */
using System;
using System.Xml;

namespace TaskSchedulWatch
{
    class ErrorString
    {
        /// <summary>
        /// Each expected count equals the length of the matching array below, so a section that
        /// closes with any other count is reported as corrupt.
        /// </summary>
        public const int BuckupError_num = 36;
        public const String Buckup_kind = "BackupError";

        public const int ReplicationError_num = 32;
        public const String Replication_kind = "ReplicationError";

        public const int TaskSchedulerError_num = 6;
        public const String TaskScheduler_kind = "TaskSchedulerError";

        public const int FileSystemWatcherError_num = 5;
        public const String FileSystemWatcher_kind = "FileSystemWatcherError";

        public const int ProcessOutPutError_num = 3;
        public const String ProcessOutPut_kind = "ProcessOutPutError";

        public string[] EventID_0000 = new string[36];
        public string[] EventID_1000 = new string[32];
        public string[] EventID_2000 = new string[6];
        public string[] EventID_3000 = new string[5];
        public string[] EventID_5000 = new string[3];

        /// <summary>
        /// Event source name used for most logged events; it stays null until a Source_Names
        /// element is read.
        /// </summary>
        public string Source_Names;

        //--------------------------------------------------------
        // Description :XML file read
        //--------------------------------------------------------

        public bool XML_Reader(String fileName)
        {
            try
            {
                System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                XmlTextReader reader = new XmlTextReader(fileStream);
                // With no resolver, the reader does not fetch external DTDs or entities referenced
                // by the file.
                reader.XmlResolver = null;

                // nums counts the messages stored in the current section, and num_check holds that
                // section's base number.
                int nums = 0;
                int num_check = 0;
                string[] ptr = null;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)      //検索するタグに到達したら (反応しない)
                    {
                        // The expected name is built before this element is classified; for
                        // example, after two messages in the TaskSchedulerError section it is
                        // EventID_2002, and any element with another name is ignored.
                        int tag = num_check + nums;
                        String checks = "EventID_" + tag.ToString("0000");

                        if (reader.LocalName.Equals(Buckup_kind))
                        {
                            num_check = 0;
                            nums = 0;
                            ptr = EventID_0000;
                        }

                        else if (reader.LocalName.Equals(Replication_kind))
                        {
                            num_check = 1000;
                            nums = 0;
                            ptr = EventID_1000;
                        }
                        
                        else if (reader.LocalName.Equals(TaskScheduler_kind))
                        {
                            num_check = 2000;
                            nums = 0;
                            ptr = EventID_2000;
                        }

                        else if (reader.LocalName.Equals(FileSystemWatcher_kind))
                        {
                            num_check = 3000;
                            nums = 0;
                            ptr = EventID_3000;
                        }

                        else if (reader.LocalName.Equals(ProcessOutPut_kind))
                        {
                            num_check = 5000;
                            nums = 0;
                            ptr = EventID_5000;
                        }

                        else if (reader.LocalName.Equals("Source_Names"))
                        {
                            Source_Names = reader.ReadString();
                        }
                        else if (reader.LocalName.Equals(checks))        //文字列比較 //Equalは参照型を見て判断していた・・・  一致したら メッセージ
                        {
                            // A message element before any section ends the read early, and the
                            // method still returns true with whatever was loaded.
                            if (ptr == null) break;
                            // A section with more messages than its array has slots throws here,
                            // which the catch turns into a read error and a false result.
                            ptr[nums] =  reader.ReadString();
                            nums++;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (reader.LocalName.Equals(Buckup_kind))
                        {
                            if (nums == BuckupError_num)
                            {
                                EventID_0000 = ptr;
                            }
                            else
                            {
                                // A short section is only reported as corrupt; the messages
                                // already stored remain and the read can still return true.
                                XML_File_Error(fileName,"0000");
                            }
                        }
                        else if (reader.LocalName.Equals(Replication_kind))
                        {
                            if (nums == ReplicationError_num)
                            {
                                EventID_1000 = ptr;
                            }
                            else
                            {
                                XML_File_Error(fileName,"1000");
                            }
                        }
                        else if (reader.LocalName.Equals(TaskScheduler_kind))
                        {
                            if (nums == TaskSchedulerError_num)
                            {
                                EventID_2000 = ptr;
                            }
                            else
                            {
                                XML_File_Error(fileName,"2000");
                            }
                        }
                        else if (reader.LocalName.Equals(FileSystemWatcher_kind))
                        {
                            if (nums == FileSystemWatcherError_num)
                            {
                                EventID_3000 = ptr;
                            }
                            else
                            {
                                XML_File_Error(fileName,"3000");
                            }
                        }
                        else if (reader.LocalName.Equals(ProcessOutPut_kind))
                        {
                            if (nums == ProcessOutPutError_num)
                            {
                                EventID_5000 = ptr;
                            }
                            else
                            {
                                XML_File_Error(fileName,"5000");
                            }
                        }
                    }
                }

                reader.Close();
                fileStream.Close();
                return true;
            }

            catch (Exception exception)
            {
                // Any failure, including a missing file or malformed XML, is logged under a fixed
                // source name rather than Source_Names, which may still be null, and is then
                // reported as event 4001.
                RsyncModule.EventUtil.ExceptionError("BackupReplication", exception, DataList.info_error_message);
                XML_Read_Error(fileName);
                return false;
            }
        }

        /// <summary>
        /// Logs event 4000 naming the file and the base number of the section whose count did not
        /// match.
        /// </summary>
        public void XML_File_Error(String fileName, String ID)
        {
            RsyncModule.EventUtil.Error(DataList.event_xml_source_str, "File is corrupt." + fileName + "\r\nErrorID:" + ID, DataList.event_xml_file_error);
        }

        /// <summary>
        /// Reports a failed read as event 4001; XML_Open_Error below reports a missing file as
        /// 4002, both under the fixed source name from DataList.
        /// </summary>
        public void XML_Read_Error(String fileName)
        {
            RsyncModule.EventUtil.Error(DataList.event_xml_source_str, "Failed to read the" + fileName, DataList.event_xml_read_error);
        }

        public void XML_Open_Error(String fileName)
        {
            RsyncModule.EventUtil.Error(DataList.event_xml_source_str, "Failed to open the" + fileName, DataList.event_xml_open_error);
        }
    }


}
