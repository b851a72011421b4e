/*
 * Builds the argument string for an rsync transfer from one replication list entry. It resolves
 * the destination through two text lookup files and an external executable. Rsync_command splits
 * Send_Host_Name at '@' and turns the local Windows folder into a cygdrive path. It then chains
 * lslist_read, ls_sonar_drive and dstlist_read to get the daemon address and a name prefix; if any
 * link fails, it runs a broad ls_sonar_drive pass and retries once. The shared Sonar_flag lets the
 * service stop a running child process and silences error logging during shutdown.
 */
namespace Replication
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Web;
    using RsyncModule;

    internal class ComCreate
    {
        /// <summary>
        /// Message tables and source names for event-log entries; the public methods that take an
        /// ErrorString replace this with the caller's instance.
        /// </summary>
        public ErrorString EventStr = new ErrorString();
        /// <summary>
        /// OnStart in Service1 sets this and OnStop clears it. When it is false, ls_sonar_drive
        /// kills its child process at the next poll, and Rsync_command and ls_sonar_driving skip
        /// their error logs.
        /// </summary>
        public bool Sonar_flag;

        /// <summary>
        /// Looks up a value in replication_dstlist.lsw, whose lines are fields separated by
        /// "&lt;&gt;". A line matches when it starts with hostName and then folderName, each
        /// followed by "&lt;&gt;". The text up to the next "&lt;&gt;" comes back through driveName,
        /// so hostName "abc", folderName "pc1" and line "abc&lt;&gt;pc1&lt;&gt;vol/a&lt;&gt;" give
        /// "vol/a". Rsync_command passes the part before '@' as hostName and the part after it as
        /// folderName.
        /// </summary>
        public bool dstlist_read(ref string driveName, string folderName, string hostName)
        {
            try
            {
                string str2;
                bool flag = false;
                // The file name is relative, so it resolves against the working directory that
                // Service1.OnStart sets. FileShare.ReadWrite allows the open while another process
                // holds the file for writing, and the whole file is decoded as UTF-8.
                FileStream stream = new FileStream("replication_dstlist.lsw", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int length = (int) stream.Length;
                byte[] buffer = new byte[length];
                stream.Read(buffer, 0, length);
                stream.Close();
                string s = Encoding.UTF8.GetString(buffer);
                StringReader reader = new StringReader(s);
                hostName = hostName + "<>";
                folderName = folderName + "<>";
                // Lines with a different first or second field are skipped, so the first line
                // matching both fields wins; running out of lines returns false.
                while (true)
                {
                    str2 = reader.ReadLine();
                    if (str2 == null)
                    {
                        reader.Close();
                        return flag;
                    }
                    if (!str2.StartsWith(hostName))
                    {
                        continue;
                    }
                    str2 = str2.Replace(hostName, "");
                    if (str2.StartsWith(folderName))
                    {
                        break;
                    }
                }
                str2 = str2.Replace(folderName, "");
                int index = str2.IndexOf("<>");
                // A matched line with no closing "<>" ends the search with false rather than
                // trying later lines.
                if (index == -1)
                {
                    return false;
                }
                driveName = str2.Substring(0, index);
                flag = true;
                reader.Close();
                return flag;
            }
            catch (Exception exception)
            {
                EventUtil.ExceptionError(this.EventStr.Error_Source_Names, exception, 0x2773);
                return false;
            }
        }

        /// <summary>
        /// Runs the broad ls_sonar_drive pass (arguments "-b -a") once. A failure gives false and
        /// an error entry only while Sonar_flag is set; during shutdown the method returns true.
        /// </summary>
        public bool ls_sonar_driving(DataList.RepList[] List_Data, ErrorString EventStr_O)
        {
            this.EventStr = EventStr_O;
            if (!this.ls_sonar_drive(null, true) && this.Sonar_flag)
            {
                EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[0x1a], 0x402);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the first line of ls_list.lsw that starts with hostName followed by "&lt;&gt;",
        /// and returns the text up to the next "&lt;&gt;" through IPadress; hostName "abc" and line
        /// "abc&lt;&gt;x1&lt;&gt;" give "x1". Only that first prefixed line counts: if it lacks the
        /// closing "&lt;&gt;", the result is false without reading further. No match, or an
        /// exception (logged), also gives false.
        /// </summary>
        public bool lslist_read(ref string IPadress, string hostName)
        {
            try
            {
                string str;
                bool flag = false;
                FileStream stream = new FileStream("ls_list.lsw", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int length = (int) stream.Length;
                byte[] buffer = new byte[length];
                stream.Read(buffer, 0, length);
                stream.Close();
                string s = Encoding.UTF8.GetString(buffer);
                StringReader reader = new StringReader(s);
                hostName = hostName + "<>";
                while (true)
                {
                    str = reader.ReadLine();
                    if (str == null)
                    {
                        break;
                    }
                    if (!str.StartsWith(hostName))
                    {
                        continue;
                    }
                    str = str.Replace(hostName, "");
                    int index = str.IndexOf("<>");
                    if (index != -1)
                    {
                        IPadress = str.Substring(0, index);
                        flag = true;
                        break;
                    }
                    return false;
                }
                reader.Close();
                return flag;
            }
            catch (Exception exception)
            {
                EventUtil.ExceptionError(this.EventStr.Error_Source_Names, exception, 0x2773);
                return false;
            }
        }

        /// <summary>
        /// Returns either the rsync argument string or one of the status words "Not_Find_HostIP",
        /// "Not_Find_File", "Error_ls_sonar" or "Not_Find_PutternFile", so callers must test for
        /// these first. "Not_Find_HostIP" comes from a rejected folder path. Send_Host_Name must
        /// contain '@', because otherwise Substring(0, -1) throws and nothing here catches it.
        /// </summary>
        public string Rsync_command(DataList.RepList List_Data, ErrorString EventStr_O, int list_count)
        {
            this.EventStr = EventStr_O;
            string str2 = null;
            string str3 = null;
            string str4 = null;
            // Example: Send_Host_Name "abc@pc1" gives index 3, strIpAddress "abc" and hostName
            // "pc1".
            int index = List_Data.Send_Host_Name.IndexOf('@');
            int length = List_Data.Send_Host_Name.Length;
            int startIndex = index + 1;
            string strIpAddress = List_Data.Send_Host_Name.Substring(0, index);
            string hostName = List_Data.Send_Host_Name.Substring(startIndex, length - startIndex);
            if (Directory.Exists(List_Data.My_Folder_Path))
            {
                if (!Windows_path_Creat(ref str3, List_Data.My_Folder_Path))
                {
                    return "Not_Find_HostIP";
                }
            }
            else
            {
                EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[0] + "\r\n" + List_Data.My_Folder_Path, 0x3e8);
                return "Not_Find_File";
            }
            // First pass: map strIpAddress through ls_list.lsw, run ls_sonar_drive in "-s" mode on
            // the result, then fetch the prefix str11 from replication_dstlist.lsw. Any failing
            // step clears flag.
            bool flag = true;
            string driveName = null;
            string str11 = null;
            if (this.lslist_read(ref driveName, strIpAddress))
            {
                if (this.ls_sonar_drive(driveName, false))
                {
                    if (!this.dstlist_read(ref str11, hostName, strIpAddress))
                    {
                        flag = false;
                    }
                }
                else
                {
                    flag = false;
                }
            }
            else
            {
                flag = false;
            }
            // Fallback: run the broad "-b -a" pass and repeat the same three steps once; each
            // failure is logged only while Sonar_flag is set.
            if (!flag)
            {
                if (this.ls_sonar_drive(null, true))
                {
                    if (this.lslist_read(ref driveName, strIpAddress))
                    {
                        if (this.ls_sonar_drive(driveName, false))
                        {
                            if (!this.dstlist_read(ref str11, hostName, strIpAddress) && this.Sonar_flag)
                            {
                                EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[6] + "\r\n" + List_Data.Send_Host_Name, 0x3ee);
                            }
                        }
                        else if (this.Sonar_flag)
                        {
                            EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[0x1b] + "\r\n" + List_Data.Send_Host_Name, 0x403);
                        }
                    }
                    else if (this.Sonar_flag)
                    {
                        EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[0x1c] + "\r\n" + List_Data.Send_Host_Name, 0x404);
                    }
                }
                else if (this.Sonar_flag)
                {
                    EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[0x1a] + "\r\n" + List_Data.Send_Host_Name, 0x402);
                }
            }
            // str11 is assigned only by a successful dstlist_read, so any chain that did not
            // complete ends here.
            if ((str11 == null) || (driveName == null))
            {
                return "Error_ls_sonar";
            }
            // For prefixes other than "WinBuf", hostName is URL-encoded as UTF-8 and '_' and '-',
            // which UrlEncode leaves unchanged, are escaped by hand. Each '/' in the prefix
            // becomes '_'. Example: "my-pc" and "vol/a" give the module name "vol_a_my%2dpc".
            if (str11 != "WinBuf")
            {
                string str7 = HttpUtility.UrlEncode(hostName, Encoding.GetEncoding("utf-8"));
                hostName = str7;
                hostName = hostName.Replace("_", "%5f");
                hostName = hostName.Replace("-", "%2d");
                string str8 = str11.Replace('/', '_');
                str11 = str8;
            }
            str4 = str11 + "_" + hostName;
            // rsync options: recursive, keep permissions, times and symlinks, verbose, and -0
            // (NUL-separated file lists). Also mirror deletions, grant rwx to all, use the
            // configured timeout, and cap bandwidth at 8192 KB/s.
            str2 = "-rptlv0";
            str2 = str2 + " --delete";
            str2 = str2 + " --chmod=a+rwx";
            str2 = str2 + " --timeout=" + RsyncSetting.Timeout.ToString();
            str2 = str2 + " --bwlimit=8192";
            // The pattern file is checked at its Windows location under %SystemDrive%\cygwin but
            // handed to rsync by its Cygwin path. list_count is padded to two digits, so 3 gives
            // Replication_03.eptn.
            string path = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Replication/Replication_" + string.Format("{0:D2}", list_count) + ".eptn";
            if (!File.Exists(path))
            {
                EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[0x22] + "\r\n" + path, 0x40a);
                return "Not_Find_PutternFile";
            }
            str2 = str2 + " --exclude-from=";
            str2 = str2 + @"""/etc/exclude/Replication/Replication_" + string.Format("{0:D2}", list_count) + @".eptn""";
            str3 = str3 + "/";
            return (str2 + str3 + " rsync://" + str4 + "@" + driveName + "/" + str4);
        }

        /// <summary>
        /// Turns a drive-letter path into a quoted Cygwin path with a leading space;
        /// "D:\share\data" becomes ` "/cygdrive/D/share/data"`, and the drive letter keeps its
        /// case. UNC paths starting with "\\" are logged and rejected. A path without ':' makes
        /// Substring(0, -1) throw.
        /// </summary>
        public bool Windows_path_Creat(ref string Rsync_Source, string Windows_path)
        {
            string str = @"\\";
            if (Windows_path.StartsWith(str))
            {
                EventUtil.Error(this.EventStr.Error_Source_Names, this.EventStr.EventID_1000[11], 0x3f3);
                return false;
            }
            int length = Windows_path.Length;
            int index = Windows_path.IndexOf(':');
            int startIndex = index + 1;
            string str2 = Windows_path.Substring(0, index);
            string str3 = Windows_path.Substring(startIndex, length - startIndex);
            str3 = str3.Replace(@"\", "/");
            Rsync_Source = @" ""/cygdrive/" + str2 + str3 + @"""";
            return true;
        }

        /// <summary>
        /// Runs ls_sonar_w.exe from the working directory and reports success when it leaves at
        /// most one character on standard error. discover with an address gives "-i &lt;address&gt;
        /// -a", discover with null gives "-b -a", and discover false gives "-i &lt;address&gt; -s".
        /// A missing executable or any exception (logged) gives false.
        /// </summary>
        public bool ls_sonar_drive(string StrIpAddress, bool discover)
        {
            if (!File.Exists("ls_sonar_w.exe"))
            {
                return false;
            }
            string str = null;
            if (discover)
            {
                str = (StrIpAddress != null) ? ("-i " + StrIpAddress + " -a") : "-b -a";
            }
            else
            {
                str = "-i " + StrIpAddress + " -s";
            }
            string str2;
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = "ls_sonar_w.exe";
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = false;
                process.StartInfo.RedirectStandardOutput = false;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.StandardErrorEncoding = Encoding.UTF8;
                process.StartInfo.Arguments = str;
                process.Start();
                // Standard error is drained asynchronously while the loop polls, so the child
                // cannot fill the pipe and block before exiting.
                var errorRead = process.StandardError.ReadToEndAsync();
                // Polls every 500 ms and kills the child once Sonar_flag is cleared, so a stop
                // request is not held up by a long run; Refresh updates the cached HasExited
                // state.
                while (!process.HasExited)
                {
                    Thread.Sleep(500);
                    if (!this.Sonar_flag)
                    {
                        process.Kill();
                    }
                    process.Refresh();
                }
                str2 = errorRead.Result;
            }
            catch (Exception exception)
            {
                EventUtil.ExceptionError(this.EventStr.Error_Source_Names, exception, 0x2773);
                return false;
            }
            // Error output of two or more characters is logged verbatim as the failure.
            if (str2.Length > 1)
            {
                EventUtil.Error(this.EventStr.Error_Source_Names, str2, 0x2773);
                return false;
            }
            return true;
        }
    }
}
