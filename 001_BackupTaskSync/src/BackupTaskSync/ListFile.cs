/*
 * Keeps two plain-text lists in the working directory: an error list of task names, and a schedule
 * file that describes each backup task. ErrorTaskList_check reads the error list and
 * ErrorTaskList_Write appends to it; both create the file with a one-line header when it is
 * absent. Backup_List_Read finds one task's block in the schedule file and fills the replication
 * fields of a DataList. When opening or reading a file throws, each method waits one second and
 * calls itself once with Retry set to true; a second failure logs an event and appends the message
 * to ErrorLog. Events are reported through the ErrorString in EventStr, which xml_copy replaces.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using RsyncModule;

namespace BackupTaskSync
{
	class ListFile
	{
        /// <summary>
        /// Default message table, used until xml_copy supplies another; its Error_Source_Names and
        /// EventID_0000 entries give the source and text of every event logged here.
        /// </summary>
        ErrorString EventStr = new ErrorString();

        /// <summary>
        /// Swaps in the caller's ErrorString by reference, so later calls log with that table.
        /// </summary>
        public void xml_copy(ErrorString EventStr_O)
        {
            EventStr = EventStr_O;
        }

        /// <summary>
        /// Returns true when Task_name is not in the error list, and false when it is listed or the
        /// list still cannot be read after the retry. Retry is false on the first call and true on
        /// the recursive retry, so at most two attempts are made.
        /// </summary>
        public bool ErrorTaskList_check( string Task_name, bool Retry, ref string ErrorLog)
		{
            try
            {
                if (!File.Exists(DataList.err_list))
                {
                    Encoding e = Encoding.GetEncoding("utf-8");
                    StreamWriter st_w = new StreamWriter(DataList.err_list, true, Encoding.GetEncoding("utf-8"));
                    st_w.Write("[ErrorList] \r\n");
                    st_w.Close();
                }

                // Opened with FileShare.ReadWrite and read whole, so another handle holding the
                // file open does not block the check.
                FileStream file = new FileStream(DataList.err_list, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                int bufferlen = (int)file.Length;
                byte[] byteData = new byte[bufferlen];
                file.Read(byteData, 0, bufferlen);
                file.Close();

                string Set_Text = System.Text.Encoding.UTF8.GetString(byteData);
                StringReader st_r = new StringReader(Set_Text);
                // The first line is the header and is skipped. A file with no lines at all counts
                // as the task not being listed.
                string str = st_r.ReadLine();
                if (str == null)
                {
                    return true;
                }
                while (true)
                {
                    str = st_r.ReadLine();
                    if (str == null)
                    {
                        return true;
                    }
                    // Compares the whole line, ignoring case, so a stored "taska" line matches
                    // "TaskA".
                    if (String.Compare(str, Task_name, true) == 0)
                    {
                        return false;
                    }
                }


            }
            catch (Exception eri_e)
            {
                EventUtil.ExceptionError(EventStr.Error_Source_Names, eri_e, DataList.info_error_message);

                if (Retry)
                {
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[10], DataList.event_fail_errlist_check);
                    ErrorLog = ErrorLog + EventStr.EventID_0000[10] + '\n';
                    return false;
                }
                else
                {
                    Thread.Sleep(1000);
                    return ErrorTaskList_check(Task_name, true, ref ErrorLog);
                }
            }
        }

        /// <summary>
        /// Appends Task_name as a new line of the error list. This header has no trailing space,
        /// unlike the one ErrorTaskList_check writes, but either form is skipped as the first line.
        /// </summary>
        public void ErrorTaskList_Write( string Task_name, bool Retry, ref string ErrorLog)
		{
            try
            {
                if (!File.Exists(DataList.err_list))
                {
                    StreamWriter st_w = new StreamWriter(DataList.err_list, true, Encoding.GetEncoding("utf-8"));
                    st_w.Write("[ErrorList]\r\n");
                    st_w.Close();
                }

                string writetext = Task_name + "\r\n";
                // Append mode, so a task that fails repeatedly is added again each time; the check
                // stops at the first match, so duplicates give the same answer.
                StreamWriter st = new StreamWriter(DataList.err_list, true, Encoding.GetEncoding("utf-8"));
                st.Write(writetext);
                st.Close();
            }
            catch (Exception eri_e)
            {
                EventUtil.ExceptionError(EventStr.Error_Source_Names, eri_e, DataList.info_error_message);

                if (Retry)
                {
                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[8], DataList.event_errlist_open_error);
                    ErrorLog = ErrorLog + EventStr.EventID_0000[8] + '\n';
                    return;
                }
                else
                {
                    Thread.Sleep(1000);
                    ErrorTaskList_Write( Task_name, true, ref ErrorLog);
                }
            }
		}

        
        /// <summary>
        /// Fills List_Data for TaskName from the schedule file. The file holds blocks that open
        /// with "Task:&lt;name&gt;" and "F_cnt:&lt;count&gt;", followed by "No:", "Mode:",
        /// "I_Folder:", "O_Folder:" and "Option:" lines up to the next "Task:" line. On success,
        /// index is the zero-based position of the task's block among all blocks. Every failure
        /// logs an event, appends to ErrorLog and returns false.
        /// </summary>
        public bool Backup_List_Read( ref DataList List_Data, string TaskName, bool Retry, ref string ErrorLog, ref int index)
		{
			// Current slot index. It starts at zero, so folder lines that appear before any "No:"
			// line fill slot 0.
			int	 igma = 0;
			int	 n = 0;
			string str = null;
			string Set_Text = null;
			StringReader st;

			index = 0;

			try
			{
				FileStream file = new FileStream(DataList.set_file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				int bufferlen = (int)file.Length;
				byte[] byteData = new byte[bufferlen];
				file.Read(byteData, 0, bufferlen);
				file.Close();

				Set_Text = System.Text.Encoding.UTF8.GetString(byteData);	//ファイル本体の読み込み
			}

			catch (Exception eri_e)
			{
				EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);

				if (Retry)
				{
					EventUtil.Error(  EventStr.Error_Source_Names,EventStr.EventID_0000[20], DataList.event_fail_open_inifile);
					ErrorLog = ErrorLog + EventStr.EventID_0000[20] + '\n';
					return false;
				}
				else
				{
					Thread.Sleep(1000);
					return Backup_List_Read(ref List_Data, TaskName, true, ref ErrorLog, ref index);
				}
			}

			st = new StringReader(Set_Text);

			// Each "Task:" line for another task raises index, so a task whose block is third in
			// the file gets index 2.
			while (true)
			{
				str = st.ReadLine();
				if (str == null)
				{
					EventUtil.Error(  EventStr.Error_Source_Names,EventStr.EventID_0000[7] + "\r\nTaskName:" + TaskName, DataList.event_found_taskname);
					ErrorLog = ErrorLog + EventStr.EventID_0000[7] + '\n';
					return false;
				}
				else	//最終行でない場合
				{
					if (str.StartsWith("Task:"))	//"Task:"から始まる場合
					{
						str = str.Replace("Task:", "");
						// Task names are compared without regard to case, after the prefix is
						// removed.
						if (String.Compare(str, TaskName, true)	==0)
						{
							//最大項目数の取得
							str = st.ReadLine();
							// The line after the task name must be F_cnt. End of file here, or any
							// other line, ends the read with an error.
							if (str == null)
							{
								EventUtil.Error(  EventStr.Error_Source_Names,EventStr.EventID_0000[25] + "\r\nTaskName:" + TaskName, DataList.event_taskname_found);
								ErrorLog = ErrorLog + EventStr.EventID_0000[25] + '\n';
								return false;
							}
							else
							{
								if (str.StartsWith("F_cnt:"))
								{
									str = str.Replace("F_cnt:", "");
									try
									{
										// F_cnt must parse as an integer; a parse failure is not
										// retried.
										List_Data.list_lim = int.Parse(str);
									}

									catch (Exception eri_e)
									{
										EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);
										EventUtil.Error(  EventStr.Error_Source_Names,EventStr.EventID_0000[26], DataList.event_config_error_Fcnt);
										ErrorLog = ErrorLog + EventStr.EventID_0000[26] + '\n';
										return false;
									}

									// Both folder arrays are sized to F_cnt, so valid "No:" values
									// run from 1 to F_cnt. With F_cnt:2, "No:2" selects index 1
									// and "No:3" is rejected.
									List_Data.Replication_List.My_Folder_Path = new string[List_Data.list_lim];
									List_Data.Replication_List.Send_Host_Name = new string[List_Data.list_lim];
									for ( n = 0; n < List_Data.list_lim; n++)
									{
										List_Data.Replication_List.My_Folder_Path[n] = null;
										List_Data.Replication_List.Send_Host_Name[n] = null;
									}
									// Leaves the search loop with the reader on the line after
									// F_cnt.
									break;
								}
								else
								{
                                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[19], DataList.event_fail_read_inifile);
									ErrorLog = ErrorLog + EventStr.EventID_0000[19] + '\n';
									return false;
								}
							}
						}
						else
						{
							index++;
						}
					}
				}
			}

			// Resets the mode and the flags, so values from an earlier read into the same DataList
			// do not carry over.
			List_Data.Replication_List.Rsync_Mode = null;
			List_Data.Replication_List.SSL_Sender = false;
			List_Data.Replication_List.ZIP_Sender = false;
			List_Data.Replication_List.Error_Retry = false;
			List_Data.Replication_List.All_Overwrite = false;
			List_Data.Replication_List.LogFile_Create = false;
			List_Data.Replication_List.Host_Folder_Create = false;

			while (true)
			{
				str = st.ReadLine();
				// The block ends at end of file or at the next task header.
				if (str == null || str.StartsWith("Task:"))
				{
					break;
				}
				else
				{
					if (str.StartsWith("No:"))
					{
						str = str.Replace("No:", "");
						try
						{
							igma = int.Parse(str);
						}

						catch (Exception eri_e)
						{
							EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);
							EventUtil.Error(  EventStr.Error_Source_Names,EventStr.EventID_0000[27], DataList.event_config_error_no);
							ErrorLog = ErrorLog + EventStr.EventID_0000[27] + '\n';
							return false;
						}

						// Turns the one-based item number into an array index and checks it
						// against F_cnt.
						igma--;
						if (igma < 0 || igma >= List_Data.list_lim)
						{
                            EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[27], DataList.event_config_error_no_over);
							ErrorLog = ErrorLog + EventStr.EventID_0000[27] + '\n';
							return false;
						}
					}
					else
					{
						if (str.StartsWith("Mode:"))
						{
							str = str.Replace("Mode:", "");
							List_Data.Replication_List.Rsync_Mode = str;
							// Only the three DataList mode names pass, compared case-sensitively.
							// The string is stored before the check.
							switch (str)
							{
								//上書き
								case DataList.Mode_over_inc:
									break;
								//差分上書き	
								case DataList.Mode_over_Dif:
									break;
								//通常
								case DataList.Mode_Normal:
									break;
								//エラー終了		
								default:
                                    EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[28], DataList.event_config_error_mode);
									ErrorLog = ErrorLog + EventStr.EventID_0000[28] + '\n';
									return false;
							}
						}
						else
						{
							if (str.StartsWith("I_Folder:"))
							{
								str = str.Replace("I_Folder:", "");
								List_Data.Replication_List.My_Folder_Path[igma] = str;
							}
							else
							{
								if (str.StartsWith("O_Folder:"))
								{
									str = str.Replace("O_Folder:", "");
									List_Data.Replication_List.Send_Host_Name[igma] = str;
								}
								else
								{
									// A flag is set when its keyword appears anywhere after
									// "Option:", so any position above zero counts. For example,
									// "Option:SSL,LOG" sets SSL_Sender and LogFile_Create and
									// clears the other four. A later Option line overwrites all
									// six flags.
									if (str.StartsWith("Option:"))
									{
										if (str.IndexOf("SSL") > 0)
										{
											List_Data.Replication_List.SSL_Sender = true;
										}
										else
										{
											List_Data.Replication_List.SSL_Sender = false;
										}

										if (str.IndexOf("ZIP") > 0)
										{
											List_Data.Replication_List.ZIP_Sender = true;
										}
										else
										{
											List_Data.Replication_List.ZIP_Sender = false;
										}

										if (str.IndexOf("ERROR") > 0)
										{
											List_Data.Replication_List.Error_Retry = true;
										}
										else
										{
											List_Data.Replication_List.Error_Retry = false;
										}

										if (str.IndexOf("LOG") > 0)
										{
											List_Data.Replication_List.LogFile_Create = true;
										}
										else
										{
											List_Data.Replication_List.LogFile_Create = false;
										}

										if (str.IndexOf("HOST") > 0)
										{
											List_Data.Replication_List.Host_Folder_Create = true;
										}
										else
										{
											List_Data.Replication_List.Host_Folder_Create = false;
										}

										if (str.IndexOf("OVER") > 0)
										{
											List_Data.Replication_List.All_Overwrite = true;
										}
										else
										{
											List_Data.Replication_List.All_Overwrite = false;
										}
									}
								}
							}
						}
					}
				}
			}

			st.Close();		//ストリーム切り離し

			//モード未記入の場合はエラー終了
			if (List_Data.Replication_List.Rsync_Mode == null)
			{
                EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[30], DataList.event_config_error_kind);
				ErrorLog = ErrorLog + EventStr.EventID_0000[30] + '\n';
				return false;
			}

			//項目数全てのフォルダ入力チェック
			for ( n = 0; n < List_Data.list_lim; n++)
			{
				//入力フォーマットエラーは中断
				if (List_Data.Replication_List.My_Folder_Path[n] == null && List_Data.Replication_List.Send_Host_Name[n] == null)
				{
					// Checking stops at the first slot that has neither folder. With F_cnt:3 and
					// only items 1 and 3 filled, the loop stops at slot 2 and item 3 is never
					// checked.
					break;
				}
				else
				{
					// A slot that has only one of its two folders fails the read.
					if (List_Data.Replication_List.My_Folder_Path[n] == null)
					{

                        EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_0000[31], DataList.event_config_error_input);
						ErrorLog = ErrorLog + EventStr.EventID_0000[31] + '\n';
						return false;
					}
					else
					{
						if (List_Data.Replication_List.Send_Host_Name[n] == null)
						{
							EventUtil.Error(  EventStr.Error_Source_Names,EventStr.EventID_0000[32], DataList.event_config_error_output);
							ErrorLog = ErrorLog + EventStr.EventID_0000[32] + '\n';
							return false;
						}
					}
				}
			}

			return true;
		}
	}
}
