/*
 * Runs one rsync transfer as a child process and turns what it prints into a per-task log file and
 * Windows event log entries. Rsync_Execute picks the executable, starts it with the given argument
 * string, and drains stdout and stderr on two threads into output_log and error_log. These are
 * shared fields that the log writers also read. When logging is on, Start_Log_Creat must run
 * first, because it resets both buffers and creates the file; End_Log_Creat later appends to that
 * same file, found again from the same dtNow. Any stderr text is then classified line by line by
 * Error_Code_Check, which decides the final result.
 */
using System;
using RsyncModule;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;

using Microsoft.Win32;

namespace BackupTaskSync
{
    internal class Rsync
    {
        /// <summary>
        /// Index into List_Data's per-folder arrays, used only to name the source folder and
        /// destination host in the events raised by Error_Code_Check; it must be within those
        /// arrays' bounds whenever stderr is not empty.
        /// </summary>
        public int FolderPare;
        /// <summary>
        /// Reader ends of the child's stderr and stdout pipes, handed from Rsync_Execute to the two
        /// reader threads through these fields.
        /// </summary>
        public StreamReader error, output;

        /// <summary>
        /// Text collected from the child, with each "\n" widened to "\r\n". This class also writes
        /// its own failure messages here, and End_Log_Creat and Error_Code_Check both read these
        /// fields.
        /// </summary>
        public string output_log = "";
        public string error_log = "";
        /// <summary>
        /// Task_name and log_path together name the log file; log_path may be a drive-letter
        /// Windows path, which is mapped through WindowsPath.Local_Path.
        /// </summary>
        public string Task_name = "";
        public string log_path = "";
        public DataList.RepList List_Data = default(DataList.RepList);
        /// <summary>
        /// The default instance has its arrays allocated but not filled, so callers replace it
        /// through xml_copy with tables already loaded from the XML.
        /// </summary>
        private RsyncModule.ErrorString EventStr = new RsyncModule.ErrorString();

        /// <summary>
        /// Shares the caller's loaded message tables; it must run before Rsync_Execute, whose
        /// failure paths index into EventID_0000 and EventID_5000.
        /// </summary>
        public void xml_copy(RsyncModule.ErrorString EventStr_O)
		{
            EventStr = EventStr_O;
        }

        /// <summary>
        /// Returns false when Command is null, the executable is missing, or starting or waiting on
        /// the process throws. Otherwise it returns true when the captured error text is at most
        /// one character long, and the verdict of Error_Code_Check when it is longer. A count above
        /// zero marks the log as a retry. dtNow fixes the log file name, so a retry given the same
        /// dtNow appends to the same file.
        /// </summary>
        public bool Rsync_Execute(string Command, int count, bool log_flag, bool rsync_ssl, DataList.RepList List_Data_O, DateTime dtNow)
        {
            List_Data = List_Data_O;

            if (log_flag)
            {	
                // Runs before any check, so that even an early failure below has a started log
                // file to append its message to.
                Start_Log_Creat(count, dtNow);
            }
            if (Command == null)
            {
                if (log_flag)
                {
                    error_log = EventStr.EventID_0000[15] + "\r\n";
                    End_Log_Creat(dtNow);
                }
                RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[15], 15);
                return false;
            }

            string rsyncPath;
            // The SSL flag only chooses which program under cygwin/bin on the system drive is run.
            // A missing program raises event 14 on the SSL path and event 13 on the plain path.
            if (rsync_ssl)
            {
                rsyncPath = Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/bin/rsfwdc.exe";
                if (File.Exists(rsyncPath) == false)
                {
                    if (log_flag)
                    {
                        error_log = EventStr.EventID_0000[14] + "\r\n";
                        End_Log_Creat(dtNow);
                    }
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[14], 14);
                    return false;
                }
            }
            else
            {
                rsyncPath = Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/bin/rsync.exe";
                if (File.Exists(rsyncPath) == false)
                {
                    if (log_flag)
                    {
                        error_log = EventStr.EventID_0000[13] + "\r\n";
                        End_Log_Creat(dtNow);
                    }
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[13], 13);
                    return false;
                }
            }

            try
            {
                Process proc = new Process();

                proc.StartInfo.FileName = rsyncPath;
                proc.StartInfo.CreateNoWindow = true;
                // UseShellExecute must be false for the pipes to be redirected; both pipes are
                // decoded as UTF-8.
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardInput = false;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.StandardOutputEncoding = Encoding.UTF8;
                proc.StartInfo.StandardErrorEncoding = Encoding.UTF8;

                // The command string is passed unchanged as the whole argument line.
                proc.StartInfo.Arguments = Command;
                proc.Start();

                error = proc.StandardError;
                output = proc.StandardOutput;

                // Each pipe gets its own reader thread, and both start before WaitForExit. If a
                // pipe were left unread, the child could block on a full pipe buffer and
                // WaitForExit would not return.
                Thread Rsync_output_thread = new Thread(new ThreadStart(Output_Stream_Read));
                Thread Rsync_error_thread = new Thread(new ThreadStart(Error_Stream_Read));

                Rsync_error_thread.Start();
                Rsync_output_thread.Start();

                proc.WaitForExit();

                // Each reader is waited on until it has read its pipe to the end, so output still
                // buffered at exit reaches the log.
                Rsync_error_thread.Join();
                Rsync_output_thread.Join();

                // Info log
                RsyncModule.EventUtil.Info(EventStr.Source_Names, "command\r\nrsync.exe " + Command, 10012);
            }
            catch (Exception e)
            {
                // Exception details go out under 10099, then the generic failure message 16. Here
                // the message is appended to error_log rather than replacing it, so any stream
                // text already captured stays in the log.
                RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[16], 16);

                if (log_flag)
                {
                    error_log += EventStr.EventID_0000[16] + "\r\n";
                    End_Log_Creat(dtNow);
                }
                return false;
            }
            if(log_flag)
            {
                End_Log_Creat(dtNow);
            }

            // The test is length above one, not above zero, so a one-character stderr counts as
            // clean. When logging is on, the log file already holds the output before this verdict
            // is reached.
            if (error_log.Length > 1) return Error_Code_Check();

            return true;
        }

        /// <summary>
        /// Runs on its own thread. ReadToEnd returns only when the child closes stderr, so the
        /// whole text arrives in one assignment. On failure, event 5001 is raised and its text is
        /// appended, so error_log is non-empty and the run goes through Error_Code_Check.
        /// </summary>
        private void Error_Stream_Read()
        {
            try
            {
                error_log = error.ReadToEnd();
                error_log = error_log.Replace("\n", "\r\n");
            }
            catch (Exception e)
            {
                RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[1], 5001);

                error_log += EventStr.EventID_5000[1] + "\r\n";
            }
        }

        /// <summary>
        /// Mirrors the stderr reader for stdout. A read failure is recorded in error_log, not
        /// output_log, so it still counts against the run.
        /// </summary>
        private void Output_Stream_Read()
        {
            try
            {
                output_log = output.ReadToEnd();
                output_log = output_log.Replace("\n", "\r\n");
            }
            catch (Exception e)
            {
                RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[0], 5000);

                error_log += EventStr.EventID_5000[0] + "\r\n";
            }
        }

        /// <summary>
        /// Reads error_log line by line and matches each line against known rsync messages by
        /// substring; the first matching branch wins. Lines about untransferred or unopenable files
        /// (event 2) and vanished files or directories (event 1) are written as warnings and leave
        /// the result true. Protocol, write and connection-reset errors (17), timeouts (4),
        /// authentication (5), chdir (21) and any other line (3) are raised as errors and make the
        /// result false. Each line gets its own event, carrying the folder and host at index
        /// FolderPare.
        /// </summary>
        private bool Error_Code_Check()
        {
            Boolean ret = true;

            StringReader errlog_reader = new StringReader(error_log);

            string buf = null;

            while (true)
            {
                try
                {
                    buf = errlog_reader.ReadLine();
                }
                catch (Exception e)
                {
                    RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[2], 5002);
                    break;
                }

                if (buf == null) break;

                // Example: "rsync warning: some files vanished before they could be transferred
                // (code 24)" first matches the third test, logs warning 1 and keeps ret true.
                // "rsync error: timeout in data send/receive (code 30)" reaches the timeout
                // branch, logs error 4 and sets ret false.
                if (buf.IndexOf("rsync error: some files/attrs were not transferred") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_0000[2] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, EventLogEntryType.Warning, 2);
                    continue;
                }
                else if (buf.IndexOf("rsync: send_files failed to open") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_0000[2] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, EventLogEntryType.Warning, 2);
                    continue;
                }
                else if (buf.IndexOf("rsync warning: some files vanished before they could be transferred") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_0000[1] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, EventLogEntryType.Warning, 1);
                    continue;
                }
                else if (buf.IndexOf("file has vanished") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_0000[1] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, EventLogEntryType.Warning, 1);
                    continue;
                }
                else if (buf.IndexOf("directory has vanished") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_0000[1] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, EventLogEntryType.Warning, 1);
                    continue;
                }
                else if (buf.IndexOf("rsync error: error in rsync protocol data stream") >= 0)
                {
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[17] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 17);
                    ret = false;
                }
                else if (buf.IndexOf("rsync: writefd_unbuffered failed to write") >= 0)
                {
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[17] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 17);
                    ret = false;
                }
                else if (buf.IndexOf("rsync: read error: Connection reset by peer") >= 0)
                {
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[17] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 17);
                    ret = false;
                }
                else if (buf.IndexOf("rsync error: timeout in data send/receive") >= 0)
                {
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[4] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 4);
                    ret = false;
                }
                else if (buf.IndexOf("[sender] io timeout after") >= 0)
                {
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[4] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 4);
                    ret = false;
                }
                else if (buf.IndexOf("@ERROR: auth failed on module test") >= 0)
                {
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[5] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 5);
                    ret = false;
                }
                else if (buf.IndexOf("@ERROR: chdir failed") >= 0)
                {
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[21] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 21);
                    ret = false;
                }
                else
                {
                    // Any line not matched by the tests above is reported as general error 3 and
                    // fails the run.
                    RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[3] + "\r\nSource:" + List_Data.My_Folder_Path[FolderPare]
                                                                               + "\r\nDestination:" + List_Data.Send_Host_Name[FolderPare] + "\r\n" + buf, 3);
                    ret = false;
				}
          }

			return ret;
        }

		/// <summary>
		/// Clears both buffers, so it must come before either is used for this run. It creates the
		/// log folder and file if needed, then appends a "[Start]" or "[Retry]" header stamped with
		/// the current clock time rather than dtNow. File errors raise event 34 without stopping
		/// the run, and the Info event is raised either way.
		/// </summary>
		public void Start_Log_Creat(int retry,DateTime dtNow)
		{
			error_log = "";
			output_log = "";

			string path = WindowsPath.Local_Path(log_path);
			// The name is the folder, a slash, Task_name, then "_" and dtNow as yyyyMMddHHmmss,
			// then ".log". End_Log_Creat rebuilds the name the same way, so both calls must
			// receive the same dtNow.
			string filename = path + "/" + Task_name + dtNow.ToString("_yyyyMMddHHmmss") + ".log";
			
			try
			{
				if(Directory.Exists(path) == false){
					Directory.CreateDirectory(path);
				}
				if(File.Exists(filename) == false){
					FileStream fw = File.Create(filename);
					fw.Close();
				}
				// The file is opened for append with Shift-JIS text, so a retry with the same
				// dtNow adds another header to the existing file instead of overwriting it.
				StreamWriter sw = new StreamWriter(filename, true, System.Text.Encoding.GetEncoding("shift_jis"));
				if(retry > 0)
					sw.Write("[Retry]");
				else
					sw.Write("[Start]");
				sw.Write(System.DateTime.Now.ToString());
				sw.Write("\r\n");
				sw.Close();
			}
			catch (Exception e)
			{
                RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[34], 34);
			}
			// Info log
			if(retry > 0)
			{
                RsyncModule.EventUtil.Info(EventStr.Source_Names, "[Retry]", 10012);
				return;
			}
            RsyncModule.EventUtil.Info(EventStr.Source_Names, "[Start]", 10012);
		}
		/// <summary>
		/// Appends the stdout text, the stderr text and an "[End]" marker to the file named from
		/// dtNow. A write failure raises event 35, and both texts are echoed to the event log as
		/// Info 10012 in either case.
		/// </summary>
		public void End_Log_Creat(DateTime dtNow)
		{
			string path = WindowsPath.Local_Path(log_path);
			string filename = path + "/" + Task_name + dtNow.ToString("_yyyyMMddHHmmss") + ".log";
			
			try
			{
				StreamWriter sw = new StreamWriter(filename, true, System.Text.Encoding.GetEncoding("shift_jis"));
				sw.Write("rsync_log\r\n");
				sw.Write(output_log);
				sw.Write("\r\nerror_log\r\n");
				sw.Write(error_log);
				sw.Write("\r\n[End]");
				sw.Write("\r\n");
				sw.Close();
			}
			catch (Exception e)
			{
                RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[35], 35);
			}
			// Info log
            RsyncModule.EventUtil.Info(EventStr.Source_Names, "rsync_log\r\n" + output_log, 10012);
            RsyncModule.EventUtil.Info(EventStr.Source_Names, "error_log\r\n" + error_log, 10012);
		}
    }
}
