/*
 * Keeps the on-disk settings of a backup and replication tool. It reads and writes line-oriented
 * text files: backup schedules, replication folder pairs, IP and host lists, exclusion settings,
 * and error and status lists. It also checks folder choices before they are saved, and when a
 * check fails it shows a localized message box through the stored CLanguage object. Most file
 * names are relative, so FileCheck has to run first: it creates the program folder, makes it the
 * current directory and creates the password file and bat folder if they are absent.
 * Backup_List_Read and Backup_List_Write share the instance array BackupTask_List and the field
 * list_lim, while the other readers append to lists passed in by reference. Most file methods wrap
 * their I/O in a catch-all and report failure as false (or null) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Diagnostics;

using LanguageXML;
using RsyncModule;

namespace BralaVio
{
    public class DataList
    {
        /// <summary>
        /// Built once from the SystemDrive environment variable, so with SystemDrive "C:" this is
        /// "C:/cygwin/bin"; rsync_exe starts with a slash so that rsync_dir + rsync_exe forms a
        /// full path.
        /// </summary>
        public static readonly string rsync_dir = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/bin";
        public const string rsync_exe = @"/rsync.exe";
        private const string passwordFileName = "rsync.passwd";
        /// <summary>
        /// Name of the running executable without its extension, so a main module named "Tool.exe"
        /// gives "Tool"; it is looked up again on every access.
        /// </summary>
        public static string ModuleName { get { return Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.ModuleName); } }
        /// <summary>
        /// Recomputed on every access from SystemDrive; with SystemDrive "C:" the result is
        /// "C:/cygwin/etc/rsync.passwd". password_read, password_write and FileCheck all reach the
        /// password file through this property.
        /// </summary>
        public static string password_file { get { return string.Format(Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/{0}", passwordFileName); } }
        /// <summary>
        /// Returns only the option part of an rsync command line. It is rebuilt on each access, so
        /// a changed RsyncSetting.Timeout takes effect; with a timeout of 30 the result is "-rptlv0
        /// --delete --chmod=a+rwx --timeout=30 --bwlimit=8192". In rsync terms, -r recurses, -p, -t
        /// and -l keep permissions, times and symlinks, -v is verbose and -0 reads null-separated
        /// file lists. --delete removes receiver files that are absent from the source, and
        /// --bwlimit caps bandwidth at 8192 KiB per second.
        /// </summary>
        public static string rsync_command
        {
            get
            {
                string rsyncArg = "-rptlv0";
                rsyncArg += " --delete";
                rsyncArg += " --chmod=a+rwx";
                rsyncArg += " --timeout=" + RsyncSetting.Timeout.ToString();
                rsyncArg += " --bwlimit=8192";
                return rsyncArg;
            }
        }

        /// <summary>
        /// Returns the whole password file decoded as UTF-8, including any trailing line break.
        /// Returns null if the file cannot be opened or read, for example when it does not exist.
        /// FileShare.ReadWrite lets the read go ahead while another handle has the file open for
        /// writing.
        /// </summary>
        public static string password_read()
        {
            string filename = password_file;
            try
            {
                string buf_str;
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                buf_str = System.Text.Encoding.UTF8.GetString(bufs);
                return buf_str;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Replaces the password file with the UTF-8 bytes of passwd and adds no line ending.
        /// FileMode.Create creates or truncates the file, so an empty string leaves an empty file,
        /// which is how FileCheck creates it. Returns false on any failure; a null passwd also
        /// returns false, because Encoding.GetBytes throws on null inside the try.
        /// </summary>
        public static bool password_write(string passwd)
        {
            string filename = password_file;
            try
            {
                byte[] bufs = System.Text.Encoding.UTF8.GetBytes(passwd);
                int MyByte = bufs.Length;
                FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

                fs.Write(bufs, 0, MyByte);
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The language object is kept for looking up message-box texts, which the validation
        /// methods and some writers dereference whenever they report a problem.
        /// </summary>
        public DataList(CLanguage m_cLanguage)
        {
            cLanguage = m_cLanguage;
        }


        //for xml file
        public const int event_xml_file_error = 4000;
        public const int event_xml_read_error = 4001;
        public const int event_xml_open_error = 4002;
        public const int event_out_normal = 5000;
        public const int event_out_error = 5001;
        public const int event_out_check = 5002;
        public const int event_fsw_enque_error = 5003;
        public const int event_timer_stop_error = 5004;
        public const int info_error_message = 10099;
        public const string event_xml_source_str = "BralaVio";
        //////////////


        public const int event_foud_passwordfile = 9;
        public const int event_fail_passwordfile_access = 11;
        /// <summary>
        /// Besides serving as an identifier, this value (1000) is passed to Thread.Sleep by
        /// Backup_List_Read, so a failed first read waits one second before retrying.
        /// </summary>
        public const int event_found_folder = 1000;
        public const int event_delete = 1001;
        public const int event_lock = 1002;
        public const int event_rsync_error = 1003;
        public const int event_timeout = 1004;
        public const int event_fail_password = 1005;
        public const int event_sharefolder_found = 1006;
        public const int event_fail_ini = 1007;
        public const int event_log_unknow = 1008;
        public const int event_log_error = 1009;
        public const int event_net_error = 1011;
        public const int event_config_error = 1012;
        public const int event_config_error_open = 1013;
        public const int event_found_rsync = 1014;
        public const int event_command_error = 1015;
        public const int event_fail_rsync = 1016;
        public const int event_lan_cut = 1017;
        public const int event_fail_make_strat_log = 1018;
        public const int event_end_q_error = 1019;
        public const int event_delete_send_folder = 1020;
        public const int event_config_error_no = 1021;
        public const int event_config_error_mode = 1022;
        public const int event_config_error_kind = 1023;
        public const int event_config_error_input = 1024;
        public const int event_config_error_output = 1025;
        public const int event_disc_sonar_failed = 1026;
        public const int event_share_sonar_failed = 1027;
        public const int event_hostname_found = 1028;
        public const int event_fail_make_end_log = 1029;
        public const int event_end_r_error = 1030;
        public const int event_config_error_no_over = 1031;
        public const int event_log_unknow_error = 1032;
        public const int event_log_unknow_file = 1033;
        public const int event_ptnFile_found = 1034;

        public const string local_xml_file = "ReplicationSetting.xml";

        /// <summary>
        /// Folder count from the most recent F_cnt: line seen by Backup_List_Read. It is a single
        /// field for the whole object, so after a read it holds the last task's count. The No:
        /// bound check uses the current task's count only because F_cnt: comes before No: in every
        /// task block.
        /// </summary>
        public int list_lim;
        public const int list_max = 100;
        /// <summary>
        /// Sizes BackupTask_List and bounds the task loops in Backup_List_Read and
        /// Backup_List_Write. It also limits Replication_Status_Read to task numbers 000 through
        /// 031.
        /// </summary>
        public const int task_max = 32;
        /// <summary>
        /// week_max and month_max size the Week_flag and Month_flag arrays; their indexes follow
        /// the fixed day and month order used when reading and writing the flag lines.
        /// </summary>
        public const int week_max = 7;
        public const int month_max = 12;

        public const string rsync_ssl = @"/rsfwdc.exe";

        /// <summary>
        /// Starts with a slash because it is appended directly to ProgramFiles_Path() to form the
        /// program folder that FileCheck makes current.
        /// </summary>
        public const string StartupPath = @"/ExampleVendor/WSUtil/Backup_Replication";

        /// <summary>
        /// The names below are relative, so they resolve against the current directory, which
        /// FileCheck sets to the program folder.
        /// </summary>
        public const string ErrorTask = "ErrorTaskList.bptl";
        public const string IpAddressList = "OverIpAddress.lsw";
        public const string BackupTaskList = "BackupSchedule.bptl";
        public const string ReplicationList = "Replication.bptl";
        public const string ReplicationLog = "Replication.log";
        public const string BackupTaskExe = "BackupTaskSync.exe";
        public const string ls_sonar = "ls_sonar_w.exe";
        public const string BackupBatFolder = "bat";
        public const string bat_extension = ".bat";
        public const string job_extension = ".job";
        public const string TaskFolder = @"/Tasks/";
        public const string err_xml = "err/BralaVio.xml";

        /// <summary>
        /// Host and destination lists made of lines with '&lt;&gt;' between fields and ';' at the
        /// end. Appending save_ext gives the name of the copy made by the *_backup_copy methods,
        /// which the element readers open when Savefile is true.
        /// </summary>
        public const string lslist = "ls_list.lsw";
        public const string Backup_dstlist = "backup_dstlist.lsw";
        public const string Replication_dstlist = "replication_dstlist.lsw";
        public const string save_ext = ".save";

        /// <summary>
        /// The only Mode: values Backup_List_Read accepts; any other value makes it return false.
        /// </summary>
        public const string Mode_over_inc = "Overwrite_Inc";
        public const string Mode_over_Dif = "Overwrite_Diff";
        public const string Mode_Normal = "Normal_Backup";

        /// <summary>
        /// Schedule kinds accepted by Backup_List_Read; Backup_List_Write uses them to choose which
        /// interval lines to emit. Once and Now add none, Day adds Day_Interval, Week adds
        /// Week_Interval and Week_Flag, and Month adds Month_Interval and Month_Flag.
        /// </summary>
        public const string Schedul_Day = "Day_Interval";
        public const string Schedul_Week = "Week_Interval";
        public const string Schedul_Month = "Month_Interval";
        public const string Schedul_Once = "Once_execute";
        public const string Schedul_Now = "Now_execute";

        public const int FILE_MAX = 20;
        public const int FOLDER_MAX = 20;
        public const string INI_EXCLUDE = "EXCLUDE";
        public const string INI_EXCLUDE_PATH = "EXCLUDE_PATH";
        public const string INI_EXCLUDE_MAC = "MAC";
        public const string INI_EXCLUDE_MAC_DsStore = "EXCLUDE_DsStore";
        public const string INI_EXCLUDE_MAC_FILE = "EXCLUDE_FILE{0}";
        public const string INI_EXCLUDE_MAC_Resource = "EXCLUDE_ResourceFork";
        public const string ExcludeFile = @"/ExcludeFile.ini";

        //Rsync filter ファイル関連
        public const string ReplicationExclude = "ReplicationExclude.eptn";
        /// <summary>
        /// Filter patterns: ".DS_Store" matches that exact name, and "._*" matches any name
        /// beginning with "._".
        /// </summary>
        public const string DS_Store = ".DS_Store";
        public const string Resource = "._*";
        public const string Exclude_BackupName = @"/Backup_";
        public const string Exclude_ReplicationName = @"/Replication_";
        public const string Exclude_ExtensionName = ".eptn";
        /// <summary>
        /// Computed once when the type is initialized, unlike password_file, which reads
        /// SystemDrive again on every access.
        /// </summary>
        public static readonly string Cygwin_etc = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc";
        public const string Exclude_Backup = @"/exclude/Backup";
        public const string Exclude_Replication = @"/exclude/Replication";
        public const string Command_Exclude = @"/etc/exclude/Replication/Replication_";


        /// <summary>
        /// Replication_Status_Read opens this name through an absolute path under Program Files,
        /// not relative to the current directory.
        /// </summary>
        public const string Statu_File = "ReplicationStatus.sts";
        /// <summary>
        /// Replication_Status_Read looks for this text followed by a comma on a System: line.
        /// </summary>
        public const string SystemError = "Error";

        /// <summary>
        /// Chooses which line prefix Replication_Status_Read looks for: System:, Error:, Running:
        /// or Waiting:. Running and Waiting take the values 2 and 3 after the explicit 0 and 1.
        /// </summary>
        public enum ReplicationStatus
        {
            SystemError = 0,
            TaskError = 1,
            Running,
            Waiting
        }


        //ErrorCode
        public struct ErrorCode
        {


            /// <summary>
            /// Literal fragments of rsync's own messages, kept exactly as rsync prints them and
            /// grouped by the condition each name refers to: missing folder, authentication,
            /// dropped connection, timeout, busy files and vanished files.
            /// </summary>
            public const string Errores_noFold_errs
                = "@ERROR: chdir failed";

            public const string Errores_passwd_errs
                = "@ERROR: auth failed on module test";

            public const string Errores_Lancut_errs
                = "rsync error: error in rsync protocol data stream";
            public const string Errores_Lancut_peer
                = "rsync: read error: Connection reset by peer";
            public const string Errores_Lancut_fail
                = "rsync: writefd_unbuffered failed to write";

            public const string Errores_timout_errs
                = "rsync error: timeout in data send/receive";
            public const string Errores_timout_time
                = "[sender] io timeout after";

            public const string Warning_busies_errs
                = "rsync error: some files/attrs were not transferred";
            public const string Warning_busies_file
                = "rsync: send_files failed to open";


            public const string Warning_vanish_errs
                = "rsync warning: some files vanished before they could be transferred";
            public const string Warning_vanish_file
                = "file has vanished";
            public const string Warning_vanish_dire
                = "directory has vanished";

            /// <summary>
            /// The CodeMake_ entries are plain identifiers with underscores, not rsync message
            /// text.
            /// </summary>
            public const string CodeMake_err_sonar
                = "Error_ls_sonar";

            public const string CodeMake_err_noFind
                = "Not_Find_File";

            public const string CodeMake_err_noPass
                = "Not_Find_Pass";

            public const string CodeMake_err_noPath
                = "Not_Find_HostIP";

            public const string CodeMake_err_noPtnF
                = "Not_Find_PutternFile";

        }

        public const int DISCOVER_SHARE_START = 0;
        public const int DISCOVER_START = 1;
        public const int SHARE_START = 2;

        /// <summary>
        /// Holds one backup task as stored in BackupSchedule.bptl; Backup_List_Read fills it field
        /// by field and Backup_List_Write writes it back in a fixed order. Because it is a struct,
        /// the code always edits it through BackupTask_List[index]; editing a copy held in a local
        /// would leave the array unchanged.
        /// </summary>
        public struct BackupList
        {
            public string TaskName;
            /// <summary>
            /// Length of My_Folder_Path and Send_Host_Name; index n of each array holds the pair
            /// written as No:n+1.
            /// </summary>
            public int Folder_count;
            public string[] My_Folder_Path;
            public string[] Send_Host_Name;
            public string Rsync_Mode;
            public string Schedul_Mode;
            public string Start_Date;
            public string Execute_Time;
            public string Save_Date;
            /// <summary>
            /// Backup_List_Read rejects a Day_Interval above 365 and a Week_Interval above 52; it
            /// checks no lower bound.
            /// </summary>
            public int Day_Interval;
            public int Week_Interval;
            /// <summary>
            /// Seven entries, with Monday at index 0 and Sunday at index 6.
            /// </summary>
            public bool[] Week_flag;
            public bool Month_Interva; // true:Week,  false:Day
            public int Month_Exe_Day;
            public string Month_Num_Week;
            /// <summary>
            /// Twelve entries, with January at index 0 and December at index 11.
            /// </summary>
            public bool[] Month_flag;

            /// <summary>
            /// Each of these flags round-trips through the Option: line as one token: HOST, LOG,
            /// SSL, ZIP, ERROR and OVER.
            /// </summary>
            public bool Host_Folder_Create;
            public bool LogFile_Create;
            public bool SSL_Sender;
            public bool ZIP_Sender;
            public bool Error_Retry;
            public bool All_Overwrite;
        }
        /// <summary>
        /// Always task_max (32) elements. An element with a null TaskName is an empty slot, which
        /// Backup_List_Write skips. Its arrays stay null until an F_cnt: line for that task is
        /// read.
        /// </summary>
        public BackupList[] BackupTask_List = new BackupList[DataList.task_max];

        private CLanguage cLanguage;

        /// <summary>
        /// Returns the SystemRoot environment variable, or null if it is not set.
        /// </summary>
        public static string Windows_Path()
        {
            return Environment.GetEnvironmentVariable("SystemRoot");
        }

        /// <summary>
        /// Read from the environment on every call; FileCheck, PrgramFilesPath_Check and
        /// Replication_Status_Read build paths from it by plain concatenation.
        /// </summary>
        public static string ProgramFiles_Path()
        {
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Prepares the working directory that the relative file names depend on, so it must run
        /// before the list readers and writers. It creates any missing folder, creates the password
        /// file empty if absent, and creates the bat folder inside the new current directory. It
        /// returns true whenever it finishes; a failure such as denied access throws instead.
        /// </summary>
        public bool FileCheck()
        {
            if (Directory.Exists(DataList.ProgramFiles_Path() + DataList.StartupPath) == false)
            {
                Directory.CreateDirectory(DataList.ProgramFiles_Path() + DataList.StartupPath);
            }
            // This changes the process-wide current directory, so it affects every relative path
            // in the process, not only those in this class.
            Directory.SetCurrentDirectory(DataList.ProgramFiles_Path() + DataList.StartupPath);

            if (File.Exists(password_file) == false)
            {
                DataList.password_write("");
            }

            // BackupBatFolder is relative, so this check runs after SetCurrentDirectory to place
            // the folder inside the program folder.
            if (Directory.Exists(BackupBatFolder) == false)
            {
                Directory.CreateDirectory(BackupBatFolder);
            }

            return true;
        }

        /// <summary>
        /// Appends one BackupFolderPare to tasklist for each complete No: block in
        /// Replication.bptl, without clearing what the list already holds. A block yields a pair
        /// once both I_Folder: and O_Folder: have been seen. For example, the lines "No:1",
        /// "Mode:Replication", "I_Folder:D:\Data", "O_Folder:host/share" add the pair (D:\Data,
        /// host/share). A folder line outside an open block, or a file that cannot be read, returns
        /// false, and any pairs added so far stay in tasklist.
        /// </summary>
        public bool Replication_List_Read(ref List<BackupFolderPare> tasklist)
        {
            string m_strSendFolderPath = null;
            string m_strMyFolderPath = null;
            try
            {
                StreamReader fs = new StreamReader(DataList.ReplicationList, System.Text.Encoding.GetEncoding("utf-8"));
                bool flag = false;
                while (!(fs.EndOfStream))
                {
                    string readLineString = fs.ReadLine();


                    // A No: line opens a block and discards any half-read paths from the previous
                    // one.
                    if (readLineString.StartsWith("No:") == true)
                    {
                        flag = true;
                        m_strSendFolderPath = null;
                        m_strMyFolderPath = null;
                    }
                    else if (readLineString.StartsWith("Mode:") == true)
                    {
                    }
                    else if (readLineString.StartsWith("I_Folder:") == true)
                    {
                        // flag is false both before the first No: line and right after a pair has
                        // been added, so a second folder line within one block makes the whole
                        // read fail.
                        if (flag == false)
                        {
                            return false;
                        }
                        readLineString = readLineString.Replace("I_Folder:", "");

                        m_strMyFolderPath = readLineString;
                    } 
                    else if (readLineString.StartsWith("O_Folder:") == true)
                    {
                        if (flag == false)
                        {
                            return false;
                        }
                        readLineString = readLineString.Replace("O_Folder:", "");

                        m_strSendFolderPath = readLineString;
                    }
                    else
                    {
                        // Blank separator lines and unknown lines skip the pair check; Mode: lines
                        // are ignored but still reach it.
                        continue;
                    }
                    // Completing a pair closes the block by setting flag to false; the paths
                    // themselves are only reset by the next No: line.
                    if( (m_strSendFolderPath != null) && (m_strMyFolderPath != null) )
                    {
                        tasklist.Add(new BackupFolderPare(m_strMyFolderPath, m_strSendFolderPath));

                        flag = false;
                    }
                }
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Replaces the ReplicationLog file with a single fixed line; FileMode.Create truncates any
        /// earlier content. Returns false if the file cannot be created, for example when the
        /// current directory is not writable.
        /// </summary>
        public bool ErrorListClear()
        {
            string str = "[End]/W:0\r\n";
            byte[] bufs = System.Text.Encoding.UTF8.GetBytes(str);
            int MyByte = bufs.Length;
            try
            {
                FileStream fs = new FileStream(DataList.ReplicationLog, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                fs.Write(bufs, 0, MyByte);
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the pairs in the format Replication_List_Read parses, numbered from 1 and
        /// separated by two blank lines, and overwrites Replication.bptl. Two pairs produce No:1,
        /// Mode:Replication, I_Folder:…, O_Folder:… and two empty lines, then the same lines for
        /// No:2. An empty list leaves an empty file. On failure a localized error box is shown
        /// before the method returns false.
        /// </summary>
        public bool Replication_List_Write(List<BackupFolderPare> tasklist)
        {
            int i = 0;
            string str = "";

            while (tasklist.Count > i)
            {
                string MyFolderPath = tasklist[i].m_StrMyFolderPath;
                string SendHostName = tasklist[i].m_StrSendHostName;
                // i is incremented before the number is written, so tasklist[0] is written as
                // No:1.
                i++;
                str = str + "No:" + (i).ToString() + "\r\n";
                str += "Mode:Replication\r\n";
                str = str + "I_Folder:" + MyFolderPath + "\r\n";
                str = str + "O_Folder:" + SendHostName + "\r\n";
                str += "\r\n\r\n";
            }
            byte[] bufs = System.Text.Encoding.UTF8.GetBytes(str);
            int MyByte = bufs.Length;
            try
            {
                FileStream fs = new FileStream(DataList.ReplicationList, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                fs.Write(bufs, 0, MyByte);
                fs.Close();
                return true;
            }
            catch
            {
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_12"), cLanguage.GetLangText("Msg_Title_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }

        /// <summary>
        /// Loads BackupSchedule.bptl into BackupTask_List. The file is read in one piece; if
        /// opening or reading fails, the method sleeps and tries exactly once more, with Retry
        /// marking the second attempt, and then returns false. Parsing returns false on an unknown
        /// Mode: or Schedul: value, a No: beyond the folder count, or an interval above its limit,
        /// and leaves the tasks parsed so far in place. Exceptions raised while parsing, such as a
        /// non-numeric number, are not caught here and reach the caller.
        /// </summary>
        public bool Backup_List_Read(bool Retry)
        {
            // task and Folder start at -1, and the first Task: line moves task to 0. Every other
            // field line indexes the current task, so the file needs a Task: line before any other
            // field and may hold at most task_max tasks.
            int task = -1;
            int Folder = -1;
            string readLineString = null;
            string LineString = null;

            try
            {
                FileStream fs = new FileStream(DataList.BackupTaskList, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                LineString = System.Text.Encoding.UTF8.GetString(bufs);
            }
            catch
            {
                if (Retry)
                {
                    return false;
                }
                // Waits event_found_folder milliseconds (1000, one second) before the single
                // retry. The recursive call passes true, so a second failure returns false instead
                // of retrying again.
                System.Threading.Thread.Sleep(DataList.event_found_folder);
                return Backup_List_Read(true);
            }

            System.IO.StringReader sr = new System.IO.StringReader(LineString);
            // Only the name, mode and option flags are cleared for all 32 slots, so a slot the
            // file does not mention reads as empty (null TaskName). Counts, dates, intervals and
            // arrays keep their old values until the file sets them.
            for (int cnt = 0; cnt < DataList.task_max; cnt++)
            {
                this.BackupTask_List[cnt].TaskName = null;
                this.BackupTask_List[cnt].Rsync_Mode = null;
                this.BackupTask_List[cnt].SSL_Sender = false;
                this.BackupTask_List[cnt].ZIP_Sender = false;
                this.BackupTask_List[cnt].Error_Retry = false;
                this.BackupTask_List[cnt].All_Overwrite = false;
                this.BackupTask_List[cnt].LogFile_Create = false;
                this.BackupTask_List[cnt].Host_Folder_Create = false;
            }
            while (true)
            {
                readLineString = sr.ReadLine();
                if (readLineString == null)
                {
                    break;
                }
                // Each Task: line fills the next slot in file order; no slot number is read from
                // the file.
                if (readLineString.StartsWith("Task:") == true)
                {
                    task++;
                    readLineString = readLineString.Replace("Task:", "");
                    this.BackupTask_List[task].TaskName = readLineString;
                }


                else if (readLineString.StartsWith("F_cnt:") == true)
                {
                    readLineString = readLineString.Replace("F_cnt:", "");
                    // Both list_lim and the task's Folder_count take this count. Int32.Parse
                    // throws on text that is not an integer, and a negative count makes the
                    // allocations below throw. The fresh arrays discard paths and flags from any
                    // earlier read of this slot, and the day and month flags stay false until
                    // Week_Flag: or Month_Flag: lines set them.
                    this.list_lim = Int32.Parse(readLineString);
                    this.BackupTask_List[task].Folder_count = this.list_lim;
                    this.BackupTask_List[task].My_Folder_Path = new string[this.list_lim];
                    this.BackupTask_List[task].Send_Host_Name = new string[this.list_lim];
                    this.BackupTask_List[task].Week_flag = new bool[DataList.week_max];
                    this.BackupTask_List[task].Month_flag = new bool[DataList.month_max];
                    for (int cnt = 0; cnt < DataList.week_max; cnt++)
                    {
                        this.BackupTask_List[task].Week_flag[cnt] = false;
                    }
                    for (int cnt = 0; cnt < DataList.month_max; cnt++)
                    {
                        this.BackupTask_List[task].Month_flag[cnt] = false;
                    }
                    for (int cnt = 0; cnt < this.list_lim; cnt++)
                    {
                        this.BackupTask_List[task].My_Folder_Path[cnt] = null;
                        this.BackupTask_List[task].Send_Host_Name[cnt] = null;
                    }
                }
                else if (readLineString.StartsWith("No:") == true)
                {
                    readLineString = readLineString.Replace("No:", "");
                    // The number is converted to a zero-based index and only its upper bound is
                    // tested. With F_cnt:3, No:3 gives index 2 and is accepted, while No:4 gives
                    // index 3 and returns false.
                    Folder = Int32.Parse(readLineString);
                    Folder--;
                    if (Folder >= this.list_lim)
                    {
                        return false;
                    }
                }
                else if (readLineString.StartsWith("I_Folder:") == true)
                {
                    readLineString = readLineString.Replace("I_Folder:", "");

                    // Folder is the index from the latest No: line, so I_Folder: and O_Folder:
                    // lines must follow their own No: line.
                    this.BackupTask_List[task].My_Folder_Path[Folder] = readLineString;
                }
                else if (readLineString.StartsWith("O_Folder:") == true)
                {
                    readLineString = readLineString.Replace("O_Folder:", "");
                    this.BackupTask_List[task].Send_Host_Name[Folder] = readLineString;
                }
                else if (readLineString.StartsWith("Mode:") == true)
                {
                    readLineString = readLineString.Replace("Mode:", "");
                    this.BackupTask_List[task].Rsync_Mode = readLineString;
                    // The value is stored before it is validated, so after a false return the slot
                    // still holds the rejected mode string.
                    switch (readLineString)
                    {
                        case DataList.Mode_over_inc:
                            break;
                        case DataList.Mode_over_Dif:
                            break;
                        case DataList.Mode_Normal:
                            break;
                        default:
                            return false;
                    }
                }
                else if (readLineString.StartsWith("Schedul:") == true)
                {
                    readLineString = readLineString.Replace("Schedul:", "");
                    this.BackupTask_List[task].Schedul_Mode = readLineString;
                    // As with Mode:, the schedule text is stored first and a value outside the
                    // five Schedul_ constants returns false.
                    switch (readLineString)
                    {
                        case DataList.Schedul_Once:
                            break;
                        case DataList.Schedul_Now:
                            break;
                        case DataList.Schedul_Day:
                            break;
                        case DataList.Schedul_Week:
                            break;
                        case DataList.Schedul_Month:
                            break;
                        default:
                            return false;
                    }
                }
                // These tests are plain if statements rather than else-if, and they run on
                // readLineString after any earlier branch has stripped its prefix. A line
                // therefore matches a later prefix only if its remaining text begins with that
                // prefix.
                if (readLineString.StartsWith("StartDate:") == true)
                {
                    readLineString = readLineString.Replace("StartDate:", "");
                    this.BackupTask_List[task].Start_Date = readLineString;
                }
                if (readLineString.StartsWith("ExeTime:") == true)
                {
                    readLineString = readLineString.Replace("ExeTime:", "");
                    this.BackupTask_List[task].Execute_Time = readLineString;
                }
                if (readLineString.StartsWith("SaveDate:") == true)
                {
                    readLineString = readLineString.Replace("SaveDate:", "");
                    this.BackupTask_List[task].Save_Date = readLineString;
                }
                if (readLineString.StartsWith("Day_Interval:") == true)
                {
                    readLineString = readLineString.Replace("Day_Interval:", "");
                    this.BackupTask_List[task].Day_Interval = Int32.Parse(readLineString);
                    // The interval is stored before the check, so a rejected value stays in the
                    // slot after the false return.
                    if (this.BackupTask_List[task].Day_Interval > 365)
                    {
                        return false;
                    }
                }
                if (readLineString.StartsWith("Week_Interval:") == true)
                {
                    readLineString = readLineString.Replace("Week_Interval:", "");
                    this.BackupTask_List[task].Week_Interval = Int32.Parse(readLineString);
                    if (this.BackupTask_List[task].Week_Interval > 52)
                    {
                        return false;
                    }
                }
                else if (readLineString.StartsWith("Week_Flag:") == true)
                {
                    // Each day name is searched anywhere on the line, and > 0 works because the
                    // "Week_Flag:" prefix is still present, which puts any match at position 10 or
                    // later. For example, "Week_Flag:Mon,Fri," sets indexes 0 and 4 and clears the
                    // rest. cnt advances once per test in a fixed order, so index 0 is always
                    // Monday and index 6 Sunday.
                    int cnt = 0;
                    if (readLineString.IndexOf("Mon") > 0)
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Tues") > 0)
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Wed") > 0)
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Thurs") > 0)
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Fri") > 0)
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Sat") > 0)
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Sun") > 0)
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Week_flag[cnt++] = false;
                    }
                }
                // A value starting with @ is a day of the month: "Month_Interval:@15" sets
                // Month_Exe_Day to 15 and Month_Interva to false. Any other value is kept as text
                // in Month_Num_Week, with Month_Interva set to true. int.Parse throws if the text
                // after the @ is not a number.
                if (readLineString.StartsWith("Month_Interval:") == true)
                {
                    readLineString = readLineString.Replace("Month_Interval:", "");
                    if (readLineString.StartsWith("@") == true)
                    {
                        readLineString = readLineString.Replace("@", "");
                        this.BackupTask_List[task].Month_Exe_Day = int.Parse(readLineString);
                        this.BackupTask_List[task].Month_Interva = false;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_Num_Week = readLineString;
                        this.BackupTask_List[task].Month_Interva = true;
                    }
                }
                else if (readLineString.StartsWith("Month_Flag:") == true)
                {
                    // Uses the same scheme as Week_Flag, with January at index 0 through December
                    // at index 11; "Month_Flag:Jan,Jul," sets indexes 0 and 6. The names are
                    // matched as substrings, so September is found only as "Sept", which is the
                    // form Backup_List_Write emits.
                    int cnt = 0;
                    if (readLineString.IndexOf("Jan") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Feb") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Mar") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Apr") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("May") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Jun") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Jul") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Aug") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Sept") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Oct") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Nov") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                    if (readLineString.IndexOf("Dec") > 0)
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Month_flag[cnt++] = false;
                    }
                }

                else if (readLineString.StartsWith("Option:") == true)
                {
                    // Each token sets its flag when it is found after position 0, and the
                    // "Option:" prefix keeps real matches past 0. For example, "Option:SSL,LOG,"
                    // sets SSL_Sender and LogFile_Create to true and the other four flags to
                    // false.
                    if (readLineString.IndexOf("SSL") > 0)
                    {
                        this.BackupTask_List[task].SSL_Sender = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].SSL_Sender = false;
                    }
                    if (readLineString.IndexOf("ZIP") > 0)
                    {
                        this.BackupTask_List[task].ZIP_Sender = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].ZIP_Sender = false;
                    }
                    if (readLineString.IndexOf("ERROR") > 0)
                    {
                        this.BackupTask_List[task].Error_Retry = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Error_Retry = false;
                    }
                    if (readLineString.IndexOf("LOG") > 0)
                    {
                        this.BackupTask_List[task].LogFile_Create = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].LogFile_Create = false;
                    }
                    if (readLineString.IndexOf("HOST") > 0)
                    {
                        this.BackupTask_List[task].Host_Folder_Create = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].Host_Folder_Create = false;
                    }
                    if (readLineString.IndexOf("OVER") > 0)
                    {
                        this.BackupTask_List[task].All_Overwrite = true;
                    }
                    else
                    {
                        this.BackupTask_List[task].All_Overwrite = false;
                    }
                }
            }
            sr.Close();

            return true;

        }

        /// <summary>
        /// Writes every slot of BackupTask_List that has a TaskName, in slot order. Each task gets
        /// Task:, F_cnt:, Schedul:, StartDate:, ExeTime: and SaveDate:, then its schedule lines,
        /// Mode:, Option:, one No:/I_Folder:/O_Folder: triple per folder and two blank lines;
        /// Backup_List_Read parses this layout. The file is overwritten only after all slots are
        /// formatted, so an unknown Schedul_Mode returns false and leaves the file as it was.
        /// </summary>
        public bool Backup_List_Write(DataList List_Data)
        {
            // str1 stays null until a task is written; in C#, concatenating onto null yields just
            // the appended text.
            string str = null;
            string str1 = null;
            for (int task_cnt = 0; task_cnt < DataList.task_max; task_cnt++)
            {
                str = this.BackupTask_List[task_cnt].TaskName;
                if (str != null)
                {
                    str1 = str1 + "Task:" + this.BackupTask_List[task_cnt].TaskName + "\r\n";
                    str1 = str1 + "F_cnt:" + this.BackupTask_List[task_cnt].Folder_count.ToString() + "\r\n";
                    str1 = str1 + "Schedul:" +
                        this.BackupTask_List[task_cnt].Schedul_Mode + "\r\n";
                    str1 = str1 + "StartDate:" +
                        this.BackupTask_List[task_cnt].Start_Date + "\r\n";
                    str1 = str1 + "ExeTime:" +
                        this.BackupTask_List[task_cnt].Execute_Time + "\r\n";
                    str1 = str1 + "SaveDate:" +
                        this.BackupTask_List[task_cnt].Save_Date + "\r\n";

                    switch (this.BackupTask_List[task_cnt].Schedul_Mode)
                    {
                        case DataList.Schedul_Once:
                            break;
                        case DataList.Schedul_Now:
                            break;
                        case DataList.Schedul_Day:
                            {
                                str1 = str1 + "Day_Interval:" +
                                    this.BackupTask_List[task_cnt].Day_Interval.ToString() + "\r\n";
                                break;
                            }
                        case DataList.Schedul_Week:
                            str1 = str1 + "Week_Interval:" +
                                this.BackupTask_List[task_cnt].Week_Interval.ToString() + "\r\n";
                            // Each set day adds its name and a comma, so Monday and Friday give
                            // "Week_Flag:Mon,Fri,", and no set days give "Week_Flag:" alone.
                            // Week_flag must already be allocated, as Backup_List_Read does when
                            // it reads F_cnt:.
                            str1 += "Week_Flag:";
                            for (int cnt = 0; cnt < DataList.week_max; cnt++)
                            {
                                if (this.BackupTask_List[task_cnt].Week_flag[cnt] == true)
                                {
                                    switch (cnt)
                                    {
                                        case 0:
                                            str1 += "Mon,";
                                            break;
                                        case 1:
                                            str1 += "Tues,";
                                            break;
                                        case 2:
                                            str1 += "Wed,";
                                            break;
                                        case 3:
                                            str1 += "Thurs,";
                                            break;
                                        case 4:
                                            str1 += "Fri,";
                                            break;
                                        case 5:
                                            str1 += "Sat,";
                                            break;
                                        case 6:
                                            str1 += "Sun,";
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            str1 += "\r\n";
                            break;
                        case DataList.Schedul_Month:
                            // Month_Interva false writes the day number after an @, so
                            // Month_Exe_Day 15 gives "Month_Interval:@15"; true writes
                            // Month_Num_Week as it is.
                            if (this.BackupTask_List[task_cnt].Month_Interva == false)
                            {
                                str1 = str1 + "Month_Interval:@" +
                                    this.BackupTask_List[task_cnt].Month_Exe_Day.ToString() + "\r\n";
                            }
                            else
                            {
                                str1 = str1 + "Month_Interval:" +
                                    this.BackupTask_List[task_cnt].Month_Num_Week + "\r\n";
                            }
                            str1 += "Month_Flag:";
                            for (int cnt = 0; cnt < DataList.month_max; cnt++)
                            {
                                if (this.BackupTask_List[task_cnt].Month_flag[cnt] == true)
                                {
                                    switch (cnt)
                                    {
                                        case 0:
                                            str1 += "Jan,";
                                            break;
                                        case 1:
                                            str1 += "Feb,";
                                            break;
                                        case 2:
                                            str1 += "Mar,";
                                            break;
                                        case 3:
                                            str1 += "Apr,";
                                            break;
                                        case 4:
                                            str1 += "May,";
                                            break;
                                        case 5:
                                            str1 += "Jun,";
                                            break;
                                        case 6:
                                            str1 += "Jul,";
                                            break;
                                        case 7:
                                            str1 += "Aug,";
                                            break;
                                        case 8:
                                            str1 += "Sept,";
                                            break;
                                        case 9:
                                            str1 += "Oct,";
                                            break;
                                        case 10:
                                            str1 += "Nov,";
                                            break;
                                        case 11:
                                            str1 += "Dec,";
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            str1 += "\r\n";
                            break;
                        default:
                            return false;

                    }

                    str1 = str1 + "Mode:" +
                        this.BackupTask_List[task_cnt].Rsync_Mode + "\r\n";

                    // Tokens are written with trailing commas, for example "Option:SSL,OVER,".
                    // With no flag set the line is "Option:" alone, which Backup_List_Read reads
                    // as all flags false.
                    str1 += "Option:";
                    if (this.BackupTask_List[task_cnt].SSL_Sender == true)
                    {
                        str1 += "SSL,";
                    }
                    if (this.BackupTask_List[task_cnt].ZIP_Sender == true)
                    {
                        str1 += "ZIP,";
                    }
                    if (this.BackupTask_List[task_cnt].Error_Retry == true)
                    {
                        str1 += "ERROR,";
                    }
                    if (this.BackupTask_List[task_cnt].LogFile_Create == true)
                    {
                        str1 += "LOG,";
                    }
                    if (this.BackupTask_List[task_cnt].Host_Folder_Create == true)
                    {
                        str1 += "HOST,";
                    }
                    if (this.BackupTask_List[task_cnt].All_Overwrite == true)
                    {
                        str1 += "OVER,";
                    }
                    str1 += "\r\n";

                    // Folder lines are numbered from 1 and there are Folder_count of them, so both
                    // path arrays need at least that many elements.
                    for (int cnt = 0; cnt < this.BackupTask_List[task_cnt].Folder_count; cnt++)
                    {
                        int Num = cnt + 1;
                        str1 = str1 + "No:" + Num.ToString() + "\r\n";
                        str1 = str1 + "I_Folder:" +
                            this.BackupTask_List[task_cnt].My_Folder_Path[cnt] + "\r\n";
                        str1 = str1 + "O_Folder:" +
                            this.BackupTask_List[task_cnt].Send_Host_Name[cnt] + "\r\n";
                    }
                    str1 += "\r\n\r\n";
                }
            }
            // With no named tasks, a single space and line break are written, so the file is never
            // left empty.
            if (str1 == null)
            {
                str1 = " \r\n";
            }
            byte[] bufs = System.Text.Encoding.UTF8.GetBytes(str1);
            int MyByte = bufs.Length;
            try
            {
                FileStream fs = new FileStream(DataList.BackupTaskList, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                fs.Write(bufs, 0, MyByte);
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks each source folder (m_StrMyFolderPath) in order and stops at the first problem,
        /// showing a localized error with the entry's 1-based position and path. UNC paths
        /// (starting with two backslashes), drive-letter paths on a network drive and folders that
        /// do not exist are all refused. Entries with a null path are skipped, and a null list
        /// returns false without a message.
        /// </summary>
        public bool WindowsPath_Check(List<BackupFolderPare> list)
        {
            if (list == null) return false;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].m_StrMyFolderPath != null)
                {
                    if (list[i].m_StrMyFolderPath.StartsWith(@"\\"))
                    {
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_07")
                            + "\r\n" + (i + 1).ToString() + ". " + list[i].m_StrMyFolderPath,
                            cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                    {
                        // A colon at index 1 marks a drive-letter path such as "D:\Data". The
                        // DriveInfo is built from the root of the WindowsPath.Local_Path form of
                        // the path, and DriveType.Network marks a network drive.
                        if (list[i].m_StrMyFolderPath.IndexOf(':') == 1)
                        {
                            System.IO.DriveInfo dinfo = new System.IO.DriveInfo(Path.GetPathRoot(WindowsPath.Local_Path(list[i].m_StrMyFolderPath)));
                            if (dinfo.DriveType == System.IO.DriveType.Network)
                            {
                                MessageBox.Show(cLanguage.GetLangText("Msg_Error_07")
                                    + "\r\n" + (i + 1).ToString() + ". " + list[i].m_StrMyFolderPath,
                                    cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                        }
                    }
                    // This existence test runs for every non-null path that got past the drive
                    // checks, including paths without a drive letter.
                    if (!System.IO.Directory.Exists(WindowsPath.Local_Path(list[i].m_StrMyFolderPath)))
                    {
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_08")
                            + "\r\n" + (i + 1).ToString() + ". " + list[i].m_StrMyFolderPath,
                            cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Refuses the root of C:, given only as the exact text C:\ or c:\, and any folder whose
        /// path starts with the Program Files path from the environment. It shows the first
        /// offender and returns false, and a null list also returns false. StartsWith here is
        /// case-sensitive, so "c:\program files\x" does not match "C:\Program Files".
        /// </summary>
        public bool PrgramFilesPath_Check(List<BackupFolderPare> list)
        {
            if (list == null) return false;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].m_StrMyFolderPath != null)
                {
                    if ((list[i].m_StrMyFolderPath == @"C:\") || (list[i].m_StrMyFolderPath == @"c:\"))
                    {
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_21")
                            + "\r\n" + (i + 1).ToString() + ". " + list[i].m_StrMyFolderPath,
                            cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    if (list[i].m_StrMyFolderPath.StartsWith(DataList.ProgramFiles_Path()))
                    {
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_20")
                            + "\r\n" + (i + 1).ToString() + ". " + list[i].m_StrMyFolderPath,
                            cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reports every destination (m_StrSendHostName) that occurs more than once, naming each
        /// one once in a single message; for destinations A, B, A, A the message lists only A.
        /// string.Equals compares ordinally and case-sensitively. Returns true when all
        /// destinations differ, which includes an empty list.
        /// </summary>
        public bool DuplicateTarget_Check(List<BackupFolderPare> list)
        {
            List<string> stringlist = new List<string>();
            stringlist.Clear();
            List<string> errorlist = new List<string>();
            errorlist.Clear();
            foreach (BackupFolderPare pare in list)
            {
                bool isDuplication = false;
                string hostname = pare.m_StrSendHostName;
                foreach (string str in stringlist)
                {
                    if (hostname.Equals(str))
                    {
                        // The Contains test keeps a name to one entry even when it occurs three or
                        // more times.
                        if (!errorlist.Contains(hostname)) errorlist.Add(hostname);
                        isDuplication = true;
                        break;
                    }
                }
                if (!(isDuplication))
                {
                    stringlist.Add(hostname);
                }
            }
            if (errorlist.Count != 0)
            {
                string err = cLanguage.GetLangText("Msg_Error_22") + "\r\n\r\n";
                foreach(string str in errorlist)
                {
                    err += string.Format(" {0}\r\n", str);
                }
                MessageBox.Show(err, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else return true;
        }
        /// <summary>
        /// Checks the selected folders against the exclusion paths from Exclude in three passes. A
        /// folder that lies inside an exclusion path is an error, and the method returns false.
        /// Exclusion paths that exist neither as a file nor as a folder, and exclusion paths inside
        /// a selected folder, only produce warnings, after which it returns true. It returns false
        /// at once if Exclude.Exclude_Initialize fails.
        /// </summary>
        public bool Exclude_Control(List<BackupFolderPare> list)
        {
            if (!Exclude.Exclude_Initialize(cLanguage)) return false;

            List<string> createerrlist = new List<string>();
            List<string> Folderisfilelist = new List<string>();
            List<string> FilenotPathlist = new List<string>();

            createerrlist.Clear();
            foreach (BackupFolderPare pare in list)
            {
                // Adding a backslash to both sides makes the prefix test match whole path
                // components. With exclusion D:\Data, the folder D:\Data\Sub gives "D:\Data\Sub\",
                // which starts with "D:\Data\", while D:\Data2 gives "D:\Data2\", which does not.
                // The argument true makes the comparison ignore case.
                string foldername = pare.m_StrMyFolderPath + @"\";
                foreach (string exfilename in Exclude.EX_PATH)
                {
                    string filename = exfilename + @"\";
                    if ((foldername.StartsWith(filename, true, null))
                        && (!createerrlist.Contains(pare.m_StrMyFolderPath)))
                    {
                        createerrlist.Add(pare.m_StrMyFolderPath);
                    }
                }
            }

            if (createerrlist.Count != 0)
            {
                string err = cLanguage.GetLangText("Msg_Error_29") + "\r\n\r\n";
                foreach (string str in createerrlist)
                {
                    err += string.Format(" {0}\r\n", str);
                }
                MessageBox.Show(err, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Folderisfilelist.Clear();
            foreach (string exfilename in Exclude.EX_PATH)
            {
                // Existence is tested on the WindowsPath.Local_Path form of each exclusion entry,
                // and a duplicate entry is listed only once.
                if ((!System.IO.File.Exists(WindowsPath.Local_Path(exfilename)))
                    && (!System.IO.Directory.Exists(WindowsPath.Local_Path(exfilename)))
                    && (!Folderisfilelist.Contains(exfilename)))
                {
                    Folderisfilelist.Add(exfilename);
                }
            }
            if (Folderisfilelist.Count != 0)
            {
                string err = cLanguage.GetLangText("Msg_Warning_04") + "\r\n\r\n";
                foreach (string str in Folderisfilelist)
                {
                    err += string.Format(" {0}\r\n", str);
                }
                MessageBox.Show(err, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            FilenotPathlist.Clear();
            foreach (BackupFolderPare pare in list)
            {
                // Here the test is reversed: the exclusion entry must start with the folder plus a
                // backslash, as with folder D:\Data and exclusion D:\Data\tmp. Only the folder
                // side gets the backslash, so an exclusion equal to the folder itself is not
                // listed here; the first pass already rejected that case as an error.
                string foldername = pare.m_StrMyFolderPath + @"\";
                foreach (string exfilename in Exclude.EX_PATH)
                {
                    if ((exfilename.StartsWith(foldername, true, null))
                        && (!FilenotPathlist.Contains(exfilename)))
                    {
                        FilenotPathlist.Add(exfilename);
                    }
                }
            }
            if (FilenotPathlist.Count != 0)
            {
                string err = cLanguage.GetLangText("Msg_Warning_05") + "\r\n\r\n";
                foreach (string str in FilenotPathlist)
                {
                    err += string.Format(" {0}\r\n", str);
                }
                MessageBox.Show(err, cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return true;
        }
        /// <summary>
        /// Writes the current exclusion settings from Exclude to ReplicationExclude.eptn. That
        /// means one Path: line per exclusion path, a line for each enabled Mac option, then
        /// Exclude_File1:, Exclude_File2: and so on for the file patterns. FileMode.Create replaces
        /// the earlier content, so with nothing set the file ends up empty. On failure a localized
        /// error box is shown and the method returns false.
        /// </summary>
        public bool Exclude_MakeFile()
        {
            string str = "";
            foreach (string fil in Exclude.EX_PATH)
            {
                str += "Path:" + fil + "\r\n";
            }
            if (Exclude.EX_DS_SOTRE) str += "Exclude_DS_Store\r\n";
            if (Exclude.EX_RESOURCE) str += "Exclude_Resource\r\n";
            int cnt = 1;
            foreach (string fil in Exclude.EX_FILES)
            {
                str += string.Format("Exclude_File{0}:",cnt) + fil + "\r\n";
                cnt++;
            }
            try
            {
                byte[] bufs = System.Text.Encoding.UTF8.GetBytes(str);
                int MyByte = bufs.Length;
                FileStream fs = new FileStream(DataList.ReplicationExclude, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                fs.Write(bufs, 0, MyByte);
                fs.Close();
                return true;
            }
            catch
            {
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_32"), cLanguage.GetLangText("Msg_Title_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        /// <summary>
        /// Truncates ls_list.lsw to zero bytes, creating it if absent; the next two methods do the
        /// same for the backup and replication destination lists.
        /// </summary>
        public bool lslist_clear()
        {
            try
            {
                FileStream fs = new FileStream(DataList.lslist, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool backuplist_clear()
        {
            try
            {
                FileStream fs = new FileStream(DataList.Backup_dstlist, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool replicationlist_clear()
        {
            try
            {
                FileStream fs = new FileStream(DataList.Replication_dstlist, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool lslist_read(ref List<IpAddressPare> IPadress)
        {
            try
            {
                string readLineString;
                bool flag = false;

                FileStream fs = new FileStream(DataList.lslist, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                string LineString = System.Text.Encoding.UTF8.GetString(bufs);

                System.IO.StringReader sr = new System.IO.StringReader(LineString);
                while (true)
                {
                    readLineString = sr.ReadLine();
                    if (readLineString == null)
                    {
                        break;
                    }

                    int pt = readLineString.IndexOf("<>");
                    if (pt >= 0)
                    {
                        string m_Str_hostname = readLineString.Substring(0, pt);
                        // Replace removes the host name and its separator so that the IP address
                        // becomes the next field. Unlike the Remove calls in lslist_element_read,
                        // it removes every occurrence of that text in the line.
                        readLineString = readLineString.Replace(m_Str_hostname + "<>", "");

                        pt = readLineString.IndexOf("<>");
                        if (pt >= 0)
                        {
                            string m_Str_ipaddress = readLineString.Substring(0, pt);
                            IPadress.Add(new IpAddressPare(m_Str_hostname, m_Str_ipaddress));
                        }
                    }
                }
                flag = true;
                sr.Close();
                return flag;
            }
            catch
            {
                return false;
            }
        }

        public bool dstlist_read(ref List<HostFolderInfo> Host_folder, List<IpAddressPare> IPaddress, bool Backup)
        {
            try
            {
                string readLineString;
                bool flag = false;
                string m_str;
                if (IPaddress.Count == 0)
                {
                    return flag;
                }

                if (Backup)
                {
                    m_str = DataList.Backup_dstlist;
                }
                else
                {
                    m_str = DataList.Replication_dstlist;
                }

                FileStream fs = new FileStream(m_str, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                string LineString = System.Text.Encoding.UTF8.GetString(bufs);

                System.IO.StringReader sr = new System.IO.StringReader(LineString);
                while (true)
                {
                    readLineString = sr.ReadLine();
                    if (readLineString == null)
                    {
                        break;
                    }

                    int pt = readLineString.IndexOf("<>");
                    if (pt >= 0)
                    {
                        string m_Str_hostname = readLineString.Substring(0, pt);
                        readLineString = readLineString.Replace(m_Str_hostname + "<>", "");

                        pt = readLineString.IndexOf("<>");
                        if (pt >= 0)
                        {
                            string m_Str_foldername = readLineString.Substring(0, pt);
                            string m_Str_ipaddress = null;
                            foreach (IpAddressPare ip in IPaddress)
                            {
                                // == on strings compares ordinally and case-sensitively, so
                                // "HostA" does not match "hosta".
                                if (ip.m_StrHostName == m_Str_hostname)
                                {
                                    m_Str_ipaddress = ip.m_StrIPaddress;
                                    break;
                                }
                            }
                            if (m_Str_ipaddress != null)
                            {
                                bool iplink = true;
                                Host_folder.Add(new HostFolderInfo(m_Str_hostname, m_Str_ipaddress, m_Str_foldername, iplink));
                            }
                        }
                    }
                }
                flag = true;
                sr.Close();
                return flag;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends addresses from OverIpAddress.lsw in file order until the end of the file or the
        /// first line ip_checker rejects, an empty line included; later lines are not read.
        /// Addresses already added stay in IpList, and the method still returns true. It returns
        /// false only if the file cannot be read.
        /// </summary>
        public bool IpAddress_read(ref List<string> IpList)
        {
            try
            {
                FileStream fs = new FileStream(DataList.IpAddressList, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                string LineString = System.Text.Encoding.UTF8.GetString(bufs);

                System.IO.StringReader sr = new System.IO.StringReader(LineString);
                while (true)
                {
                    string readLineString = sr.ReadLine();
                    if ((readLineString == null) || (ip_checker(readLineString) == false))
                    {
                        break;
                    }
                    IpList.Add(readLineString);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool ip_checker(string ipAddress)
        {

            // Check Length <= 15
            if (ipAddress.Length > 15)
                return false;

            int offset = 0;
            int[] intIp = new int[4];

            // Check Valid Integer Range & Count Dot (Count must be 3)
            // Convert String IP Address To 4 Integer
            try
            {
                for (int dotCount = 0; dotCount < 3; dotCount++)
                {
                    offset = ipAddress.IndexOf(".");
                    intIp[dotCount] = int.Parse(ipAddress.Substring(0, offset));

                    // Reassigning the parameter only changes this method's reference; the caller's
                    // string is untouched.
                    ipAddress = ipAddress.Remove(0, offset + 1);
                }

                intIp[3] = int.Parse(ipAddress);
            }
            catch
            {
                return false;
            }

            // Check Valid IP Range (0 - 255)
            for (int i = 0; i < 4; i++)
            {
                // A part such as "-1" parses as an integer but fails here, and so does 256.
                if (intIp[i] > 255 || intIp[i] < 0)
                    return false;
            }

            // Valid IP Address
            return true;
        }

        /// <summary>
        /// Writes one address per line with CRLF endings, replacing OverIpAddress.lsw; an empty
        /// list leaves the file empty. Addresses are not validated here, but IpAddress_read stops
        /// at the first one that ip_checker rejects.
        /// </summary>
        public bool IpAddress_write(List<string> IpList)
        {
            string str = null;
            try
            {
                foreach (string addr in IpList)
                {
                    str = str + addr + "\r\n";
                }
                if (str == null)
                {
                    str = "";
                }
                byte[] bufs = System.Text.Encoding.UTF8.GetBytes(str);
                int MyByte = bufs.Length;
                FileStream fs = new FileStream(IpAddressList, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                fs.Write(bufs, 0, MyByte);
                fs.Close();

            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes every line exactly equal to TaskName from ErrorTaskList.bptl, drops empty lines
        /// and writes the rest back. If the file is missing, it is first created with a header
        /// line. For example, the lines header, "TaskA", "TaskB" with TaskName "TaskA" leave the
        /// header and "TaskB". Returns false if any read or write fails.
        /// </summary>
        public bool ErrorList_Delete(string TaskName)
        {
            try
            {
                if (File.Exists(ErrorTask) == false)
                {
                    Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
                    StreamWriter writer = new StreamWriter(ErrorTask, true, enc);
                    writer.Write("[ErrorList] \r\n");
                    writer.Close();
                }
                FileStream fs = new FileStream(
                        ErrorTask, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                string LineString = System.Text.Encoding.UTF8.GetString(bufs);

                System.IO.StringReader sr = new System.IO.StringReader(LineString);
                string Strdata = null;
                while (true)
                {
                    string readLineString = sr.ReadLine();
                    if (readLineString == null)
                    {
                        break;
                    }
                    if (readLineString.Length > 0)
                    {
                        if (readLineString != TaskName)
                        {
                            Strdata = Strdata + readLineString + "\r\n";
                        }
                    }
                }
                // Strdata is null only when every line was removed or empty; the header written
                // then has no trailing space, unlike the one created above.
                if (Strdata == null)
                {
                    Strdata = "[ErrorList]\r\n";
                }
                FileStream fs1 = new FileStream(
                    ErrorTask, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                byte[] bufs1 = System.Text.Encoding.UTF8.GetBytes(Strdata);
                int MyByte1 = bufs1.Length;
                fs1.Write(bufs1, 0, MyByte1);
                fs1.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks in ReplicationStatus.sts for lines that start with the prefix for status and
        /// collects the numbers they list. For SystemError it adds -1 if the line contains
        /// "Error,". For the other kinds it adds each task index from 0 to 31 whose three-digit
        /// form followed by a comma appears, so "Running:003,017," gives 3 and 17. errFlag is only
        /// ever set to true, so the caller must clear it first.
        /// </summary>
        public bool Replication_Status_Read(ref bool errFlag, ref List<int> errNum, ReplicationStatus status)
        {
            // Built from the absolute program folder, so this read does not depend on the current
            // directory that FileCheck sets.
            string readfile = DataList.ProgramFiles_Path()
                       + @"/ExampleVendor/WSUtil/Backup_Replication/" + DataList.Statu_File;
            string searchWork = "";
            switch (status)
            {
                case ReplicationStatus.SystemError:
                    searchWork = "System:";
                    break;
                case ReplicationStatus.TaskError:
                    searchWork = "Error:";
                    break;
                case ReplicationStatus.Running:
                    searchWork = "Running:";
                    break;
                case ReplicationStatus.Waiting:
                    searchWork = "Waiting:";
                    break;
                default:
                    searchWork = "Nothing:";
                    break;
            }
            try
            {
                FileStream fs = new FileStream(readfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                string LineString = System.Text.Encoding.UTF8.GetString(bufs);

                System.IO.StringReader sr = new System.IO.StringReader(LineString);
                while (true)
                {
                    string readLineString = sr.ReadLine();
                    if (readLineString == null)
                    {
                        break;
                    }
                    if (readLineString.Length > 0)
                    {
                        if (readLineString.StartsWith(searchWork))
                        {
                            // Each matching line replaces errNum with a new list, so only the
                            // numbers from the last matching line are returned. If no line
                            // matches, errNum keeps whatever the caller passed in.
                            errNum = new List<int>();
                            readLineString = readLineString.Replace(searchWork, "");
                            switch (status)
                            {
                                case ReplicationStatus.SystemError:
                                    string tester = SystemError + ',';
                                    if (readLineString.IndexOf(tester) != -1)
                                    {
                                        errNum.Add(-1);
                                        errFlag = true;
                                    }
                                    break;
                                case ReplicationStatus.TaskError:
                                case ReplicationStatus.Running:
                                case ReplicationStatus.Waiting:
                                    for (int i = 0; i < DataList.task_max; ++i)
                                    {
                                        // {0:000} pads to three digits, so 7 becomes "007,";
                                        // indexes at or above task_max are never searched.
                                        tester = string.Format("{0:000},", i);
                                        if (readLineString.IndexOf(tester) != -1)
                                        {
                                            errNum.Add(i);
                                            errFlag = true;
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                fs.Close();
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs ls_sonar_w.exe from the current directory, returning false if it is absent, and
        /// judges success by its standard error. Discovery with no address passes "-b -a",
        /// discovery with an address "-i &lt;address&gt; -a", and otherwise "-i &lt;address&gt; -s
        /// -p &lt;password&gt;", with each value quoted by QuoteArgument. Only standard error is
        /// redirected and read to its end, which blocks until the program closes that stream. A
        /// failure to start also returns false.
        /// </summary>
        public bool ls_sonar_drive(string password, string StrIpAddress, bool discover)
        {
            if (!File.Exists(DataList.ls_sonar)) return false;

            string str_arg = null;
            if (discover)
            {
                if (StrIpAddress == null)
                {
                    str_arg = "-b -a";
                }
                else
                {
                    str_arg = "-i " + QuoteArgument(StrIpAddress) + " -a";
                }
            }
            else
            {
                str_arg = "-i " + QuoteArgument(StrIpAddress) + " -s -p " + QuoteArgument(password);
            }
            string readLineString;
            try
            {

                System.Diagnostics.Process objProcess = new System.Diagnostics.Process();
                objProcess.StartInfo.FileName = DataList.ls_sonar;
                objProcess.StartInfo.CreateNoWindow = true;
                objProcess.StartInfo.UseShellExecute = false;
                objProcess.StartInfo.RedirectStandardInput = false;
                objProcess.StartInfo.RedirectStandardOutput = false;
                objProcess.StartInfo.RedirectStandardError = true;
                objProcess.StartInfo.StandardErrorEncoding = System.Text.Encoding.UTF8;
                objProcess.StartInfo.Arguments = str_arg;
                objProcess.Start();
                readLineString = objProcess.StandardError.ReadToEnd();

            }
            catch
            {

                return false;
            }
            // Output of two or more characters counts as failure whatever the exit code, which is
            // never read; empty or one-character output counts as success.
            if (readLineString.Length > 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wraps value in double quotes so the usual Windows command-line parsing gives back the
        /// same text. Backslashes stay literal unless they come before a quote; then they are
        /// doubled and one more escapes the quote. Trailing backslashes are doubled before the
        /// closing quote. Null is treated as empty and gives "". For example, a\"b becomes
        /// "a\\\"b", and C:\dir\ becomes "C:\dir\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null) value = "";
            StringBuilder sb = new StringBuilder("\"");
            // Counts a run of backslashes not yet written; the run is written only once the next
            // character, or the end of the value, shows how it must be escaped.
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        public static string GetExactPathName(string pathName)
        {
            if (!(File.Exists(pathName) || Directory.Exists(pathName)))
                return pathName;

            if (pathName.StartsWith(@"\\"))
            {
                return pathName;
            }

            DirectoryInfo di = new DirectoryInfo(pathName);

            if (di.Parent != null)
            {
                // The recursion ends at the root, where Parent is null, and each level below it
                // adds one listing of its parent folder.
                return Path.Combine(
                    GetExactPathName(di.Parent.FullName),
                    di.Parent.GetFileSystemInfos(di.Name)[0].Name);
            }
            else
            {
                return di.Name.ToUpper();
            }
        }

        /// <summary>
        /// Copies ls_list.lsw to ls_list.lsw.save, overwriting any earlier copy;
        /// lslist_element_read reads that copy when Savefile is true. The next two methods do the
        /// same for the destination lists.
        /// </summary>
        public bool lslist_backup_copy()
        {
            try
            {
                File.Copy(DataList.lslist, DataList.lslist + DataList.save_ext, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool backuplist_backup_copy()
        {
            try
            {
                File.Copy(DataList.Backup_dstlist, DataList.Backup_dstlist + DataList.save_ext, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool replicationlist_backup_copy()
        {
            try
            {
                File.Copy(DataList.Replication_dstlist,
                    DataList.Replication_dstlist + DataList.save_ext, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes the .save copy; File.Delete does not throw when the file is already gone, so a
        /// missing copy still returns true. The next two methods do the same for the destination
        /// lists.
        /// </summary>
        public bool lslist_backup_delete()
        {
            try
            {
                File.Delete(DataList.lslist + DataList.save_ext);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool backuplist_backup_delete()
        {
            try
            {
                File.Delete(DataList.Backup_dstlist + DataList.save_ext);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool replicationlist_backup_delete()
        {
            try
            {
                File.Delete(DataList.Replication_dstlist + DataList.save_ext);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool lslist_element_read(ref List<LsListElement> Element, bool Savefile)
        {
            try
            {
                string readLineString;
                string m_str;

                m_str = DataList.lslist;
                if (Savefile)
                {
                    m_str += DataList.save_ext;
                }

                FileStream fs = new FileStream(m_str, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                string LineString = System.Text.Encoding.UTF8.GetString(bufs);

                System.IO.StringReader sr = new System.IO.StringReader(LineString);
                while (true)
                {
                    readLineString = sr.ReadLine();
                    if (readLineString == null)
                    {
                        break;
                    }
                    int pt = readLineString.IndexOf("<>");
                    if (pt >= 0)
                    {
                        string m_Str_hostname = readLineString.Substring(0, pt);
                        // Remove cuts exactly the field and its two-character separator, so the
                        // next IndexOf finds the following separator.
                        readLineString = readLineString.Remove(0, pt + 2);

                        pt = readLineString.IndexOf("<>");
                        if (pt >= 0)
                        {
                            string m_Str_ipaddress = readLineString.Substring(0, pt);
                            readLineString = readLineString.Remove(0, pt + 2);

                            pt = readLineString.IndexOf("<>");
                            if (pt >= 0)
                            {
                                string m_Str_ls2ls = readLineString.Substring(0, pt);
                                readLineString = readLineString.Remove(0, pt + 2);

                                pt = readLineString.IndexOf("<>");
                                if (pt >= 0)
                                {
                                    string m_Str_sleep = readLineString.Substring(0, pt);
                                    readLineString = readLineString.Remove(0, pt + 2);

                                    pt = readLineString.IndexOf("<>");
                                    if (pt >= 0)
                                    {
                                        string m_Str_mac = readLineString.Substring(0, pt);
                                        readLineString = readLineString.Remove(0, pt + 2);

                                        // The last field ends at the first ';', and anything after
                                        // it is ignored.
                                        pt = readLineString.IndexOf(";");
                                        if (pt >= 0)
                                        {
                                            string m_Str_code = readLineString.Substring(0, pt);
                                            Element.Add(new LsListElement(m_Str_hostname, m_Str_ipaddress, m_Str_ls2ls, m_Str_sleep, m_Str_mac, m_Str_code));
                                        }

                                    }
                                }
                            }
                        }
                    }


                }
                sr.Close();

            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same scheme with four fields (host, share name, drive folder and size): three
        /// '&lt;&gt;' separators and a ';' at the end. Backup picks the backup or replication list
        /// and Savefile its .save copy; Backup false with Savefile true reads
        /// replication_dstlist.lsw.save.
        /// </summary>
        public bool dstlist_element_read(ref List<DstListElement> Element, bool Backup, bool Savefile)
        {
            try
            {
                string readLineString;
                string m_str;
                if (Backup)
                {
                    m_str = DataList.Backup_dstlist;
                }
                else
                {
                    m_str = DataList.Replication_dstlist;
                }
                if (Savefile)
                {
                    m_str += DataList.save_ext;
                }
                FileStream fs = new FileStream(m_str, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int MyByte = (int)fs.Length;

                Byte[] bufs = new Byte[MyByte];
                fs.Read(bufs, 0, MyByte);
                fs.Close();
                string LineString = System.Text.Encoding.UTF8.GetString(bufs);

                System.IO.StringReader sr = new System.IO.StringReader(LineString);
                while (true)
                {
                    readLineString = sr.ReadLine();
                    if (readLineString == null)
                    {
                        break;
                    }
                    int pt = readLineString.IndexOf("<>");
                    if (pt >= 0)
                    {
                        string m_Str_hostname = readLineString.Substring(0, pt);
                        readLineString = readLineString.Remove(0, pt + 2);

                        pt = readLineString.IndexOf("<>");
                        if (pt >= 0)
                        {
                            string m_Str_sharefolder = readLineString.Substring(0, pt);
                            readLineString = readLineString.Remove(0, pt + 2);

                            pt = readLineString.IndexOf("<>");
                            if (pt >= 0)
                            {
                                string m_Str_drivefolder = readLineString.Substring(0, pt);
                                readLineString = readLineString.Remove(0, pt + 2);

                                pt = readLineString.IndexOf(";");
                                if (pt >= 0)
                                {
                                    string m_Str_size = readLineString.Substring(0, pt);
                                    Element.Add(new DstListElement(m_Str_hostname, m_Str_sharefolder, m_Str_drivefolder, m_Str_size));
                                }

                            }
                        }
                    }


                }
                sr.Close();

            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites ls_list.lsw with one line per element, in the layout lslist_element_read
        /// parses, each ending with ';' and CRLF. The file is truncated when opened, so an empty
        /// list gives an empty file, and a write that fails partway leaves only the lines already
        /// written. A field containing "&lt;&gt;" or ";" would split differently when read back.
        /// </summary>
        public bool lslist_element_write(List<LsListElement> elems)
        {
            string m_str;
            FileStream fs;
            byte[] bufs;
            int MyByte;
            try
            {
                fs = new FileStream(DataList.lslist, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                foreach (LsListElement elem in elems)
                {
                    m_str = elem.m_StrHostName + "<>" + elem.m_StrIPaddress + "<>" + elem.m_StrLS2LSFlag + "<>" +
                        elem.m_StrSLEEPFlag + "<>" + elem.m_StrMACaddress + "<>" + elem.m_StrCodePage + ";\r\n";
                    bufs = System.Text.Encoding.UTF8.GetBytes(m_str);
                    MyByte = bufs.Length;
                    fs.Write(bufs, 0, MyByte);
                }
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does the same for the destination list chosen by Backup, in the four-field layout
        /// dstlist_element_read parses. m_str1 first holds the file name and is then reused for
        /// each line's text.
        /// </summary>
        public bool dstlist_element_write(List<DstListElement> elems, bool Backup)
        {
            string m_str1;
            FileStream fs;
            byte[] bufs;
            int MyByte;
            try
            {
                if (Backup)
                {
                    m_str1 = DataList.Backup_dstlist;
                }
                else
                {
                    m_str1 = DataList.Replication_dstlist;
                }
                fs = new FileStream(m_str1, FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite);
                foreach (DstListElement elem in elems)
                {
                    m_str1 = elem.m_StrHostName + "<>" + elem.m_StrShareName + "<>" + elem.m_StrDrive + "<>"
                           + elem.m_StrSize + ";\r\n";
                    bufs = System.Text.Encoding.UTF8.GetBytes(m_str1);
                    MyByte = bufs.Length;
                    fs.Write(bufs, 0, MyByte);
                }
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

}
