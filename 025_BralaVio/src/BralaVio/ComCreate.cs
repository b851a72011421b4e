/*
 * Builds the argument string for an rsync transfer from a local Windows folder to a remote rsync
 * module, and sorts rsync's error output into event-log warnings and errors. Rsync_command splits
 * the destination at '@' and converts the source path to /cygdrive form through
 * Windows_path_Creat. It then resolves a drive name and a folder name from two "<>"-delimited list
 * files with lslist_read and dstlist_read, checking the drive with ls_sonar_drive, which runs
 * ls_sonar_w.exe. If that lookup fails, it runs a discovery pass and repeats the lookup once. The
 * shared thread_flag lets a caller stop a running helper and silences discovery-failure logs.
 * Error_Code_Check is a separate step on rsync's stderr and returns false when any line was
 * treated as an error.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Web;
using RsyncModule;

namespace BralaVio
{
    class ComCreate
    {
        /// <summary>
        /// Read by ls_sonar_drive's polling loop and by Rsync_command's discovery branch. It
        /// defaults to false, so a caller must set it true first; otherwise ls_sonar_w.exe is
        /// killed after its first 500 ms poll and discovery failures are never logged.
        /// </summary>
        public Boolean thread_flag;

        //コソコピのログ読み込み-----------------------------------------
        public Boolean Error_Code_Check(String error_log, String My_Folder_Path, String Send_Host_Name,
                                        ErrorString EventStr_O)
        {
            // Starts true and is only ever set to false, never back to true. The warning branches
            // leave it alone, so an empty log returns true, and one error-class line anywhere
            // makes the whole result false.
            Boolean Error_Status = true;
            ErrorString EventStr = EventStr_O;

            // Each line is tested against the patterns in order and only the first match is used,
            // so a line containing two patterns takes the earlier branch.
            StringReader lineError = new StringReader(error_log);
            String lineErrorStr = null;
            while (true)
            {
                try
                {
                    lineErrorStr = lineError.ReadLine();
                }
                catch (Exception ex)
                {
                    // A read failure logs two events and stops the loop, returning whatever status
                    // the earlier lines produced.
                    EventUtil.ExceptionError(EventStr.Error_Source_Names, ex, 10099);
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_5000[2], 5002);
                    break;
                }
                
                if (lineErrorStr == null)
                {
                    break;
                }
                // Partial-transfer and unopenable-file lines are logged as warning 1002 with
                // message index 2 and do not change the result.
                if (lineErrorStr.IndexOf("rsync error: some files/attrs were not transferred") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_1000[2] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, EventLogEntryType.Warning, 1002, 0);
                }
                else if (lineErrorStr.IndexOf("rsync: send_files failed to open") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_1000[2] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, EventLogEntryType.Warning, 1002, 0);
                }
                else if (lineErrorStr.IndexOf("rsync warning: some files vanished before they could be transferred") >= 0)
                {
                    // Files or directories that vanished during the transfer give warning 1001
                    // with index 1; they are not counted as a failed run.
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_1000[1] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, EventLogEntryType.Warning, 1001, 0);
                }
                else if (lineErrorStr.IndexOf("file has vanished") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_1000[1] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, EventLogEntryType.Warning, 1001, 0);
                }
                else if (lineErrorStr.IndexOf("directory has vanished") >= 0)
                {
                    EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_1000[1] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, EventLogEntryType.Warning, 1001, 0);
                }
                else if (lineErrorStr.IndexOf("rsync error: error in rsync protocol data stream") >= 0)
                {
                    // Protocol-stream errors, write failures and connection resets all map to
                    // error 1017 and fail the result.
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[17] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1017);
                    Error_Status = false;
                }
                else if (lineErrorStr.IndexOf("rsync: writefd_unbuffered failed to write") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[17] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1017);
                    Error_Status = false;
                }
                else if (lineErrorStr.IndexOf("rsync: read error: Connection reset by peer") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[17] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1017);
                    Error_Status = false;
                }
                else if (lineErrorStr.IndexOf("rsync error: timeout in data send/receive") >= 0)
                {
                    // Both timeout forms map to error 1004.
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[4] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1004);
                    Error_Status = false;
                }
                else if (lineErrorStr.IndexOf("[sender] io timeout after") >= 0)
                {
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[4] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1004);
                    Error_Status = false;
                }
                else if (lineErrorStr.IndexOf("@ERROR: auth failed on module test") >= 0)
                {
                    // Only the exact text for the module named "test" matches here; an auth
                    // failure on any other module falls through to the generic error 1003.
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[5] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1005);
                    Error_Status = false;
                }
                else if (lineErrorStr.IndexOf("@ERROR: chdir failed") >= 0)
                {
                    // A failed chdir is reported as error 1020.
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[20] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1020);
                    Error_Status = false;
                }
                else
                {
                    // Any unrecognised line fails the result with error 1003, blank lines
                    // included, since StringReader returns "" for them rather than null. Example:
                    // "file has vanished: a" followed by an empty line gives one warning, then one
                    // error, and returns false.
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[3] + "\r\nSource:" + My_Folder_Path + "\r\nDestination:" + Send_Host_Name + "\r\n" + lineErrorStr, 1003);
                    Error_Status = false;
                }
            }
            return Error_Status;
        }

        //コソコピの起動コマンド行-----------------------------------------
        public String Rsync_command(String My_Folder_Path, String Send_Host_Name, Int32 list_count, 
                                    ErrorString EventStr_O)
        {
            // Returns either the complete rsync argument string or one of the markers
            // "Not_Find_HostIP", "Not_Find_File", "Error_ls_sonar" or "Not_Find_PutternFile".
            // Callers must compare the result against these before using it as arguments.
            String send_argument = null;
            String return_len_text = null;
            String rsync_source = null;
            String rsync_destin = null;
            String rsync_hidden = null;

            // Send_Host_Name must contain '@'; without it Substring(0, -1) throws. For "a@b",
            // IPadress_text is "a" and hostname_text is "b".
            int atmark = Send_Host_Name.IndexOf('@');
            int atca = Send_Host_Name.Length;
            int atmarkplus = atmark + 1;
            String IPadress_text = Send_Host_Name.Substring(0, atmark);
            String hostname_text = Send_Host_Name.Substring(atmarkplus, (atca - atmarkplus));
            ErrorString EventStr = EventStr_O;

            // The existence check goes through WindowsPath.Local_Path, but Windows_path_Creat
            // below converts the unmodified My_Folder_Path.
            if (Directory.Exists(WindowsPath.Local_Path(My_Folder_Path)))
            {
                // Windows_path_Creat returns false only for paths starting with \\, which are
                // reported here as event 1011.
                if (Windows_path_Creat(ref rsync_source, My_Folder_Path) == false)
                {
                    //ホスト名不正
                    //ログに登録する．
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[11], 1011);
                    return "Not_Find_HostIP";
                }
            }
            else
            {
                //指定されたフォルダが見つからない．
                //ログに登録する．
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[0] + "\r\n" + My_Folder_Path, 1000);
                return "Not_Find_File";
            }

            //************ fuction sonar start IP and Driveのレコードチェック
            Boolean recflag = true;
            String driveName = null;
            String folderName = null;
            if (lslist_read(ref driveName, IPadress_text) == true)
            {
                // In this mode the helper gets -i, -s and the stored password. It counts as
                // success when it writes at most one character to stderr.
                if (ls_sonar_drive(driveName, false) == true)
                {
                    if (dstlist_read(ref folderName, hostname_text, IPadress_text) == false)
                    {
                        recflag = false;
                    }
                }
                else
                {
                    recflag = false;
                }
            }
            else
            {
                recflag = false;
            }

            //************ fuction Network discover code start
            if (recflag == false)
            {
                // Discovery pass: the helper runs with "-b -a", then the same three steps run once
                // more. Each failing step logs its own event (1026, 1028, 1027 or 1006), but only
                // while thread_flag is true.
                if (ls_sonar_drive(null, true) == true)
                {
                    if (lslist_read(ref driveName, IPadress_text) == true)
                    {
                        if (ls_sonar_drive(driveName, false) == true)
                        {
                            if (dstlist_read(ref folderName, hostname_text, IPadress_text) == false)
                            {
                                if (thread_flag == true)
                                {
                                    //転送先ホスト情報不正
                                    //ログに登録する
                                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[6] + "\r\n" + Send_Host_Name, 1006);
                                }
                            }
                        }
                        else
                        {
                            if (thread_flag == true)
                            {
                                //転送先不明9
                                //ログに登録する
                                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[27] + "\r\n" + Send_Host_Name, 1027);
                            }
                        }
                    }
                    else
                    {
                        if (thread_flag == true)
                        {
                            //転送先不明8
                            //ログに登録する
                            EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[28] + "\r\n" + Send_Host_Name, 1028);
                        }
                    }
                }
                else
                {
                    if (thread_flag == true)
                    {
                        //転送先不明9
                        //ログに登録する
                        EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[26] + "\r\n" + Send_Host_Name, 1026);
                    }
                }
            }
            
            // dstlist_read assigns folderName only on a match, and it is reached only after
            // lslist_read and ls_sonar_drive succeed. So both values are non-null only when one of
            // the two passes completed all three steps.
            if ((folderName == null) || (driveName == null))
            {
                return "Error_ls_sonar";
            }
            // For any folder other than "WinBuf", the host part is UTF-8 URL-encoded. '_' and '-',
            // which UrlEncode leaves as they are, are then escaped too, and '/' in the folder
            // becomes '_'. Example: folder "a/b" and host "my-pc_1" give "a_b" and "my%2dpc%5f1".
            // The '_' that joins them below is then the only literal underscore added after the
            // folder part.
            if (folderName != "WinBuf")
            {
                String encodeText = HttpUtility.UrlEncode(hostname_text, Encoding.GetEncoding("utf-8"));
                hostname_text = encodeText;
                hostname_text = hostname_text.Replace("_", "%5f");
                hostname_text = hostname_text.Replace("-", "%2d");
                String cnvCharText = folderName.Replace('/', '_');
                folderName = cnvCharText;
            }
            rsync_destin = folderName + "_" + hostname_text;
            rsync_hidden = null;
            // Starts from the prefix held in DataList.rsync_command; each following piece is
            // appended with its own leading space.
            return_len_text = DataList.rsync_command;
            //除外ファイルの指定
            String replpath = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Replication/Replication_" + string.Format("{0:D2}", list_count) + ".eptn";
            FileInfo replFile = new FileInfo(replpath);
            if (replFile.Exists == false)
            {
                //除外ファイルが存在しない
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[34] + "\r\n" + replpath, 1034);
                return "Not_Find_PutternFile";
            }
            return_len_text += " --exclude-from=";
            return_len_text += "\"/etc/exclude/Replication/Replication_" + string.Format("{0:D2}", list_count) + ".eptn\"";
            send_argument = return_len_text + rsync_source + " rsync://" + rsync_destin + "@" + driveName + "/" + rsync_destin + rsync_hidden;

            return send_argument;
        }

        //コマンド用データ作成(ドライブ名,フォルダ名をCygwinのフォーマットに変更する)-----------------------------------------
        public Boolean Windows_path_Creat(ref String Rsync_Source, String Windows_path)
        {
            // UNC paths have no drive letter to map into /cygdrive, so they are rejected.
            String IPPath = @"\\";
            if (Windows_path.StartsWith(IPPath))
            {
                return false;
            }
            int pathlen = Windows_path.Length;
            // Expects a drive letter followed by ':'; a path without ':' makes Substring(0, -1)
            // throw. Example: "C:\data\x" gives dolive "C" and foldername "/data/x", producing '
            // "/cygdrive/C/data/x/"'. The leading space and quotes are included, and the trailing
            // slash makes rsync copy the folder's contents.
            int commanIndex = Windows_path.IndexOf(':');
            int commanplus = commanIndex + 1;
            String dolive = Windows_path.Substring(0, commanIndex);
            String foldername = Windows_path.Substring(commanplus, (pathlen - commanplus));
            foldername = foldername.Replace("\\", "/");
            Rsync_Source = " \"/cygdrive/" + dolive + foldername + "/\"";
            return true;
        }

        //転送先リスト情報を読込-----------------------------------------
        public Boolean lslist_read(ref String IPadress, String hostName)
        {
            // Reads the whole of ls_list.lsw from the working directory as UTF-8. The first line
            // starting with hostName + "<>" wins, and its next field is returned through IPadress.
            // Any exception, such as a missing file, is logged and returns false.
            try {
                //------ファイルをバイナリコードで開き，テキスト送りで読み込む------
                String lineText;
                Boolean retFlag = false;
                // FileShare.ReadWrite allows reading while another process has the list open for
                // writing.
                FileStream fileopen = new FileStream("ls_list.lsw", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int filelens = (int)fileopen.Length;
                byte[] fltext = new byte[filelens];
                fileopen.Read(fltext, 0, filelens);
                fileopen.Close();
                String stText = System.Text.Encoding.UTF8.GetString(fltext);

                StringReader streamR = new StringReader(stText);
                // The separator keeps key "a" from matching a line that starts "ab<>".
                hostName += "<>";

                do
                {
                    lineText = streamR.ReadLine();
                    if (lineText == null) break;
                    if (lineText.StartsWith(hostName))
                    {
                        // Replace removes every occurrence of the key, not just the leading one.
                        // Example: "a<>a<>r<>" with key "a" leaves "r<>", so the value is "r".
                        lineText = lineText.Replace(hostName, "");
                        int join_index = lineText.IndexOf("<>");
                        // A matching line without a second "<>" ends the search with false, even
                        // if a later line would match.
                        if (join_index == -1)
                        {
                            return false;
                        }
                        IPadress = lineText.Substring(0, join_index);
                        retFlag = true;
                        break;
                    }

                } while (lineText != null);
                streamR.Close();
                return retFlag;
                
            }
            catch (Exception ex)
            {
                EventUtil.ExceptionError("BackupReplication", ex, 10099);
                return false;
            }

        }

        //転送先リスト情報を読込-----------------------------------------
        public Boolean dstlist_read(ref String driveName, String folderName, String hostName)
        {
            // Same file handling as lslist_read, on replication_dstlist.lsw. A line must start
            // with hostName + "<>" and then folderName + "<>". The third field is returned through
            // driveName. If the first field matches but the second does not, the search goes on to
            // the next line.
            try {
                //------ファイルをバイナリコードで開き，テキスト送りで読み込む------
                String lineText;
                Boolean retFlag = false;
                FileStream fileopen = new FileStream("replication_dstlist.lsw", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int filelens = (int)fileopen.Length;
                byte[] fltext = new byte[filelens];
                fileopen.Read(fltext, 0, filelens);
                fileopen.Close();
                String stText = System.Text.Encoding.UTF8.GetString(fltext);

                StringReader streamR = new StringReader(stText);
                hostName += "<>";
                folderName += "<>";
                do
                {
                    lineText = streamR.ReadLine();
                    if (lineText == null) break;
                    if (lineText.StartsWith(hostName))
                    {
                        lineText = lineText.Replace(hostName, "");
                        if (lineText.StartsWith(folderName))
                        {
                            lineText = lineText.Replace(folderName, "");
                            int join_index = lineText.IndexOf("<>");
                            if (join_index == -1)
                            {
                                return false;
                            }
                            driveName = lineText.Substring(0, join_index);
                            retFlag = true;
                            break;
                        }
                    }

                } while (lineText != null);
                streamR.Close();
                return retFlag;

            }
            catch (Exception ex)
            {
                EventUtil.ExceptionError("BackupReplication", ex, 10099);
                return false;
            }

        }

        //リストに登録されているパスワードの読込------------------------------------------------
        public String password_read()
        {
            // Returns the entire content of DataList.password_file as UTF-8 text, including any
            // trailing newline, or null after logging an exception. ls_sonar_drive places this
            // text directly after "-p".
            try {
                String password_text;

                //------ファイルをバイナリコードで開き，テキスト送りで読み込む------
                FileStream fileopen = new FileStream(DataList.password_file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int filelens = (int)fileopen.Length;
                byte[] fltext = new byte[filelens];
                fileopen.Read(fltext, 0, filelens);
                fileopen.Close();
                String stText = System.Text.Encoding.UTF8.GetString(fltext);
                password_text = stText;
                return password_text;
            }
            catch (Exception ex)
            {
                EventUtil.ExceptionError("BackupReplication", ex, 10099);
                return null;
            }
        }

        //ネットワーク検索で、宛先を割り出す----------------------------------------------------
        public Boolean ls_sonar_drive(String StrIpAddress, Boolean discover)
        {
            // Returns false when ls_sonar_w.exe is not in the working directory, when starting or
            // waiting on it throws, or when it writes more than one character to stderr.
            Boolean retflg = true;
            
            FileInfo fileinf = new FileInfo("ls_sonar_w.exe");
            if (fileinf.Exists == false)
            {
                return false;
            }
            //****** 処理に利用するアプリケーションと実行するコマンドの作成 *******************
            //****** アプリケーションのコマンド　*************************
            //       -i  IPアドレス
            //       -s  sonar の内容を定義するオプション
            //       -p  パスワード

            String ArgumentText;
            // Three argument forms are possible: discover with no address gives "-b -a", discover
            // with an address gives "-i <addr> -a", and a check gives "-i <addr> -s -p
            // <password>".
            if (discover == true)
            {
                if (StrIpAddress == null)
                {
                    ArgumentText = "-b -a";
                }
                else
                {
                    ArgumentText = "-i " + StrIpAddress + " -a";
                }
            }
            else
            {
                ArgumentText = "-i " + StrIpAddress + " -s -p " + password_read();
            }

            //****** アプリケーションを実行とエラーログの取得　**********
            String error_log;
            try
            {
                Process outputst = new Process();
                outputst.StartInfo.FileName = "ls_sonar_w.exe";
                outputst.StartInfo.CreateNoWindow = true;
                outputst.StartInfo.UseShellExecute = false;
                outputst.StartInfo.RedirectStandardInput = false;
                outputst.StartInfo.RedirectStandardOutput = false;
                outputst.StartInfo.RedirectStandardError = true;
                outputst.StartInfo.StandardErrorEncoding = Encoding.UTF8;
                outputst.StartInfo.Arguments = ArgumentText;
                outputst.Start();
                // Reading stderr starts right after Start, so the helper cannot block on a full
                // stderr pipe while the loop below only polls HasExited.
                var errorRead = outputst.StandardError.ReadToEndAsync();
                // Polls every 500 ms. Once thread_flag turns false, the process is killed and the
                // loop ends when it exits. stderr is read while it runs.
                while (outputst.HasExited == false)
                {
                    //****** サービスを停止 ******
                    System.Threading.Thread.Sleep(500);
                    if (thread_flag == false)
                    {
                        outputst.Kill();
                    }
                    outputst.Refresh();
                }
                // Result waits for the read to reach the end of the stream, which happens once the
                // process has exited or been killed.
                error_log = errorRead.Result;
            }
            catch(Exception ex)
            {
                EventUtil.ExceptionError("BackupReplication", ex, 10099);
                return false;
            }
            // A stderr of zero or one character counts as success. Anything longer is logged in
            // full as event 10099 and fails the check.
            if(error_log.Length > 1)
            {
                EventUtil.Error("BackupReplication", error_log, 10099);
                retflg = false;
            }
            return retflg;
        }

    }
}
