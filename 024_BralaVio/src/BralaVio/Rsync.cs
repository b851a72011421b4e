/*
 * Runs one rsync transfer as a child process and turns its error output into entries in a log file
 * and in the event log. Rsync_Execute writes a start entry, checks the command and the rsync
 * executable, and runs rsync with the password fed on standard input. A second thread collects
 * standard error into error_log. After the run, an end entry is written, and when error_log holds
 * more than one character, Error_Code_Check sorts each line into a warning or an error. Rsycn_flag
 * is polled during the run, and clearing it kills rsync; Replication.log is rolled into
 * Replication_old.log once it passes 1 MiB.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Timers;
using RsyncModule;

namespace BralaVio
{
    /// <summary>
    /// Holds the state of one rsync run; error and error_log are shared between Rsync_Execute and
    /// its reader thread, so overlapping calls on one instance would overwrite each other's fields.
    /// </summary>
    class Rsync
    {
        /// <summary>
        /// Event text tables and source names used by every log call; replaced by the argument on
        /// each Rsync_Execute call.
        /// </summary>
        public ErrorString EventStr = new ErrorString();
        /// <summary>
        /// Standard error of the running rsync process, handed to the reader thread.
        /// </summary>
        public StreamReader error;
        /// <summary>
        /// Standard error text with line ends turned into CRLF, or a fixed message when the run
        /// fails before rsync starts; written to the log file and parsed by Error_Code_Check.
        /// </summary>
        public string error_log;
        /// <summary>
        /// Task list; Error_Code_Check takes the source folder and destination host of entry
        /// NowTask from its Replication_List.
        /// </summary>
        public DataList Rsync_Data = new DataList();

        /// <summary>
        /// Only appears in this class as a hexadecimal number on the start, retry and end lines,
        /// e.g. 255 is written as "/W:FF".
        /// </summary>
        public uint Wait_flag;

        /// <summary>
        /// Returns false when the command is null, rsync.exe is missing, an exception is thrown, or
        /// Error_Code_Check finds a line that is not a warning, and true otherwise, including when
        /// Rsycn_flag is false after the run. A retry above zero marks the first entry as a retry;
        /// NowTask is a zero-based index into Replication_List.
        /// </summary>
        public bool Rsync_Execute(string Command, int retry, int NowTask, ErrorString EventStr_O, DataList Rsync_Data_O)
        {
            // The passed objects replace the fields before any logging, because Start_Log_Creat
            // and the checks below read them through these fields.
            EventStr = EventStr_O;
            Rsync_Data = Rsync_Data_O;

            Start_Log_Creat(retry, NowTask);

            // A null command still gets an end entry, so the log holds a complete start and end
            // pair with the reason as its error text.
            if (Command == null)
            {
                error_log = "Make Command failed";
                End_Log_Creat();
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[15], 1015);
                return false;
            }
            // The path is built from the SystemDrive variable, e.g. "C:" gives
            // "C:/cygwin/bin/rsync.exe"; the same path is used to start the process below.
            if (!File.Exists(Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/bin/rsync.exe"))
            {
                error_log = "not find rsync";
                End_Log_Creat();
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[14], 1014);
                return false;
            }

            try
            {
                Process rsync_Process = new Process();
                rsync_Process.StartInfo.FileName = Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/bin/rsync.exe";
                rsync_Process.StartInfo.CreateNoWindow = true;
                rsync_Process.StartInfo.UseShellExecute = false;
                // Only standard input and standard error are redirected; standard output is not
                // captured.
                rsync_Process.StartInfo.RedirectStandardInput = true;
                rsync_Process.StartInfo.RedirectStandardError = true;
                rsync_Process.StartInfo.StandardErrorEncoding = Encoding.UTF8;

                rsync_Process.StartInfo.Arguments = Command;
                rsync_Process.Start();
                // The password is sent as one line and the stream is closed at once, so rsync
                // reaches end of input right after it.
                rsync_Process.StandardInput.WriteLine(DataList.password_read());
                rsync_Process.StandardInput.Close();
                error = rsync_Process.StandardError;
                // Standard error is drained on its own thread while this one polls, so rsync is
                // not left blocked on a full stderr pipe while the loop waits for it to exit.
                var error_Stream_Thread = new Thread(Error_Stream_Read);
                error_Stream_Thread.Start();
                // Every 500 ms the process state is refreshed and Rsycn_flag is checked; once the
                // flag is false, Kill is called on each pass until the process has exited.
                while (!rsync_Process.HasExited)
                {
                    Thread.Sleep(500);
                    if (!Rsycn_flag)
                    {
                        rsync_Process.Kill();
                    }
                    rsync_Process.Refresh();
                }
                // After the process exits, the reader is waited on until it has read its pipe to the
                // end, so error output still buffered at exit reaches error_log.
                error_Stream_Thread.Join();
                // The command line is logged only after rsync has exited and its error output has
                // been read.
                EventUtil.Info(EventStr.Source_Names, "command\r\n" + "rsync.exe " + Command, 10012);
            }
            catch (Exception e)
            {
                // A failure in starting, feeding or watching rsync returns false without an end
                // entry; event 1016 is added only when the run was not cancelled.
                EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                if (Rsycn_flag)
                {
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[16], 1016);
                }
                return false;
            }
            // A cancelled run returns true at once, with no end entry and no parsing of its error
            // output.
            if (!Rsycn_flag)
            {
                return true;
            }
            End_Log_Creat();
            // Empty or one-character output is not parsed; for example, output that was only the
            // "Password:" prompt has already been emptied by the reader and gives true here.
            if (error_log.Length > 1)
            {
                return Error_Code_Check(NowTask);
            }
            return true;
        }

        /// <summary>
        /// Runs on the reader thread: reads standard error until rsync closes it, drops output that
        /// is nothing but the password prompt, and changes LF line ends to CRLF for the log file
        /// and the event log.
        /// </summary>
        private void Error_Stream_Read()
        {
            try
            {
                error_log = error.ReadToEnd();
                // Only output that is exactly the prompt after trimming is cleared; a prompt
                // followed by other text is kept whole.
                if (error_log.Trim() == "Password:")
                {
                    error_log = "";
                }
                error_log = error_log.Replace("\n", "\r\n");
            }
            catch (Exception e)
            {
                EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[1], 5001);
            }
        }

        /// <summary>
        /// Walks error_log line by line and reports each line once, by the first pattern it
        /// contains. Lines about untransferred, unopenable or vanished files are written as
        /// warnings and leave the result true. Protocol, write, reset, timeout, authentication and
        /// chdir errors, and any line matching no pattern, are reported as errors and make the
        /// result false. Every report names the source folder and destination host of task NowTask.
        /// </summary>
        private bool Error_Code_Check(int NowTask)
        {
            bool return_error = true;
            var log = new StringReader(error_log);
            string log_line = null;
            while (true)
            {
                try
                {
                    log_line = log.ReadLine();
                }
                catch (Exception e)
                {
                    EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[2], 5002);
                    break;
                }
                // ReadLine returns null at the end of the text, which ends the loop.
                if (log_line == null)
                {
                    break;
                }
                // The first pattern found decides; e.g. "rsync warning: some files vanished before
                // they could be transferred (code 24)" is matched by the third check and logged as
                // warning 1001.
                if (log_line.IndexOf("rsync error: some files/attrs were not transferred") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names,
                                        EventStr.EventID_1000[2] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line,
                                        EventLogEntryType.Warning, 1002);
                }
                else if (log_line.IndexOf("rsync: send_files failed to open") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names,
                                        EventStr.EventID_1000[2] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line,
                                        EventLogEntryType.Warning, 1002);
                }
                else if (log_line.IndexOf("rsync warning: some files vanished before they could be transferred") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names,
                                        EventStr.EventID_1000[1] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line,
                                        EventLogEntryType.Warning, 1001);
                }
                else if (log_line.IndexOf("file has vanished") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names,
                                        EventStr.EventID_1000[1] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line,
                                        EventLogEntryType.Warning, 1001);
                }
                else if (log_line.IndexOf("directory has vanished") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names,
                                        EventStr.EventID_1000[1] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line,
                                        EventLogEntryType.Warning, 1001);
                }
                else if (log_line.IndexOf("rsync error: error in rsync protocol data stream") >= 0)
                {
                    // From here on, each branch logs an error and sets the result to false, but
                    // parsing continues so every later line is still reported.
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[17] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1017);
                    return_error = false;
                }
                else if (log_line.IndexOf("rsync: writefd_unbuffered failed to write") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[17] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1017);
                    return_error = false;
                }
                else if (log_line.IndexOf("rsync: read error: Connection reset by peer") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[17] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1017);
                    return_error = false;
                }
                else if (log_line.IndexOf("rsync error: timeout in data send/receive") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[4] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1004);
                    return_error = false;
                }
                else if (log_line.IndexOf("[sender] io timeout after") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[4] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1004);
                    return_error = false;
                }
                else if (log_line.IndexOf("@ERROR: auth failed on module test") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[5] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1005);
                    return_error = false;
                }
                else if (log_line.IndexOf("@ERROR: chdir failed") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[20] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1020);
                    return_error = false;
                }
                else
                {
                    // Any line that matches none of the patterns, whatever its text, is reported
                    // as a general error (1003).
                    EventUtil.Error(EventStr.Error_Source_Names,
                                    EventStr.EventID_1000[3] + "\r\nSource:" + Rsync_Data.Replication_List[NowTask].My_Folder_Path + "\r\nDestination:" + Rsync_Data.Replication_List[NowTask].Send_Host_Name + "\r\n" + log_line, 1003);
                    return_error = false;
                }
            }
            // True only if every line matched one of the five warning patterns.
            return return_error;
        }

        /// <summary>
        /// Appends a start or retry header to Replication.log and mirrors it to the event log. On a
        /// first attempt, a log over 1048576 bytes is copied to Replication_old.log and then
        /// rewritten from empty; retries always append.
        /// </summary>
        private void Start_Log_Creat(int retry, int NowTask)
        {
            bool add_flag = true;
            StreamWriter Log_Write;
            //SYSTEM_LOG_FILE無かったら作る
            if (!File.Exists("Replication.log"))
            {
                // Replication.log is a relative path, so it resolves against the process's current
                // directory.
                FileStream new_File = File.Create("Replication.log");
                new_File.Close();
            }
            try
            {
                // NowTask is shown one-based: index 0 is written as "TaskNo:1", both in the file
                // and in the event entry below.
                NowTask++;
                if (retry > 0)
                {
                    Log_Write = new StreamWriter("Replication.log", true, Encoding.GetEncoding("shift_jis"));
                    Log_Write.Write("[Retry]/W:");
                    Log_Write.Write(Wait_flag.ToString("X"));
                    Log_Write.Write("\r\n");
                    Log_Write.Write("TaskNo:");
                    Log_Write.Write(NowTask.ToString());
                    Log_Write.Write("\r\n");
                }
                else
                {
                    FileInfo log_fileinfo = new FileInfo("Replication.log");
                    long size = log_fileinfo.Length;
                    // 1048576 bytes is 1 MiB; a 1048577-byte log triggers the copy, a 1048576-byte
                    // one does not.
                    if (size > 1048576)
                    {
                        Old_Log_Creat("Replication.log");
                        add_flag = false;
                    }
                    // After the copy, add_flag is false, so the writer truncates Replication.log
                    // and this start entry opens the new log.
                    Log_Write = new StreamWriter("Replication.log", add_flag, Encoding.GetEncoding("shift_jis"));
                    Log_Write.Write("[Start]/W:");
                    Log_Write.Write(Wait_flag.ToString("X"));
                    Log_Write.Write("\r\n");
                    Log_Write.Write("TaskNo:");
                    Log_Write.Write(NowTask.ToString());
                    Log_Write.Write("\r\n");
                }
                // Each header ends with the local time of the start, in the current culture's
                // format.
                Log_Write.Write(DateTime.Now.ToString());
                Log_Write.Write("\r\n");
                Log_Write.Close();
            }
            catch (Exception e)
            {
                EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[18], 1018);
            }
            // The event log entry is written even when writing the file failed.
            if (retry > 0)
                EventUtil.Info(EventStr.Source_Names, "[Retry]/W:" + Wait_flag.ToString("X") + "\r\nTaskNo:" + NowTask.ToString(), 10012);
            else
                EventUtil.Info(EventStr.Source_Names, "[Start]/W:" + Wait_flag.ToString("X") + "\r\nTaskNo:" + NowTask.ToString(), 10012);
        }

        /// <summary>
        /// Appends the error text and an end marker carrying Wait_flag to Replication.log, then
        /// sends both to the event log; an I/O failure only reports event 1029, and the event
        /// entries are still written.
        /// </summary>
        private void End_Log_Creat()
        {
            //Log書き込み
            try
            {
                StreamWriter Log_Write = new StreamWriter("Replication.log", true, Encoding.GetEncoding("shift_jis"));
                Log_Write.Write("\r\nerror_log\r\n");
                Log_Write.Write(error_log);
                Log_Write.Write("\r\n[End]/W:");
                Log_Write.Write(Wait_flag.ToString("X"));
                Log_Write.Write("\r\n");
                Log_Write.Close();
            }
            catch (Exception e)
            {
                EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[29], 1029);
            }
            EventUtil.Info(EventStr.Source_Names, "error_log\r\n" + error_log, 10012);
            EventUtil.Info(EventStr.Source_Names, "[End]/W:" + Wait_flag.ToString("X"), 10012);
        }

        /// <summary>
        /// Copies the whole text of log_file over Replication_old.log, so only one older generation
        /// is kept; log_file itself is left as it is and is truncated by the caller when it reopens
        /// it.
        /// </summary>
        public void Old_Log_Creat(string log_file)
        {
            string old_text;
            StreamWriter Old_Log_Write;
            StreamReader Current_Log_Read;
            //無かったら作る
            if (!File.Exists("Replication_old.log"))
            {
                FileStream new_File = File.Create("Replication_old.log");
                new_File.Close();
            }
            try
            {
                Current_Log_Read = new StreamReader(log_file, Encoding.GetEncoding("shift_jis"));
                old_text = Current_Log_Read.ReadToEnd();
                Current_Log_Read.Close();
                // Opened with append set to false, replacing any earlier content of the old log.
                Old_Log_Write = new StreamWriter("Replication_old.log", false, Encoding.GetEncoding("shift_jis"));
                Old_Log_Write.Write(old_text);
                Old_Log_Write.Close();
            }
            catch (Exception e)
            {
                EventUtil.ExceptionError(EventStr.Error_Source_Names, e, 10099);
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[32] + "\r\nReplication_old.log", 1018);
            }
        }

        /// <summary>
        /// Cancellation switch read by the polling loop and by Rsync_Execute after the run. False
        /// kills rsync, skips the end entry and parsing, and suppresses event 1016 on failure, so
        /// it must be true for a normal run.
        /// </summary>
        public bool Rsycn_flag;
    }
}
