/*
 * Runs replication as loops that share this object's fields. QueueBuffer_Control takes changed
 * paths from Queue1, finds the replication slots (0 to 31) whose local folder contains each one,
 * drops excluded paths, and adds each slot index to Queue2 at most once while setting its bit in
 * Rsync_obj.Wait_flag. Rsync_Control first checks the registered destinations and queues every
 * registered slot once. It then takes indexes from Queue2, clears their Wait_flag bit, runs rsync
 * with retries and records failures as task errors. LcdDisplay_Control repeats an LCD call every
 * minute until eventExit is signaled, while the other two loops stop once thread_flag is false.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using RsyncModule;

namespace BralaVio
{

internal class RepThread
{
	/// <summary>
	/// Parent folders of paths handled by Flag_Set; once Del_Make_flag is set, a changed path equal
	/// to one of them (ignoring case) is dropped and does not start replication.
	/// </summary>
	public List<string> Top_Folder = new List<string>();
	public bool LCD_flag;
	public bool err_flag;
	public bool thread_flag;

	public bool Del_Make_flag;
	public DateTime Del_Make_Time;
	public List<string> Del_Make_Folder = new List<string>();

	/// <summary>
	/// Changed full paths waiting for QueueBuffer_Control, which dequeues them under a lock on the
	/// queue itself, so anything adding to it has to take the same lock.
	/// </summary>
	public Queue<string> Queue1 = new Queue<string>();
	/// <summary>
	/// Slot indexes waiting for Rsync_Control; QueueBuffer_Control adds an index only if it is not
	/// already present.
	/// </summary>
	public Queue<int> Queue2 = new Queue<int>();

	public Rsync Rsync_obj = new Rsync();
	public ListFile Thre_List = new ListFile();
	public DataList Thre_Data = new DataList();
	public ComCreate Rsync_Com = new ComCreate();

	public ErrorString EventStr = new ErrorString();

	public AutoResetEvent eventExit = new AutoResetEvent(false);
	public SleepTimer sleeptimer;

	/// <summary>
	/// Moves every pending Del_Make_Folder entry into Top_Folder as its parent folder, without
	/// duplicates. Copying and clearing under the lock lets other threads keep adding entries while
	/// the parents are computed. Del_Make_flag is set only if at least one entry was moved, but
	/// Del_Make_Time changes on every call.
	/// </summary>
	private void Flag_Set()
	{
		Del_Make_Time = DateTime.Now;
		List<string> tmpDelete;
		lock (Del_Make_Folder)
		{
			tmpDelete = new List<string>(Del_Make_Folder);
			Del_Make_Folder.Clear();
		}
		foreach (string str in  tmpDelete)
		{
			// Strips the last path segment to get the parent folder, e.g. "C:\a\b\c" gives index 4
			// and removes 2 chars, leaving "C:\a\b". A path with no separator gives -1 and Remove
			// throws.
			int index = str.LastIndexOf(Path.DirectorySeparatorChar);
			int num = str.Length - index;
			string tmpTop = str.Remove(index, num);
			lock (Top_Folder)
			{
				if (!Top_Folder.Contains(tmpTop))
				{
					Top_Folder.Add(tmpTop);
				}
			}
			Del_Make_flag = true;
		}
	}	

	public void QueueBuffer_Control()
	{
		Del_Make_Folder.Clear();
		List<int> targetIndexes = new List<int>();
		string changedPath = null;
		Rsync_obj.Wait_flag = 0;

		bool excluded = true;

		string xmlPath = @DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication/err/Replication.xml";

		if (!File.Exists(xmlPath))
		{
			EventStr.XML_Open_Error(xmlPath);
			LCD_Display.LCD_Error_display();
			Environment.Exit(-1);
		}

		EventStr.XML_Reader(xmlPath);

		string messageBuf = "QueueBuffer_Contlorl thread Started";
		EventLog.WriteEntry(EventStr.Source_Names, messageBuf, EventLogEntryType.Information, 10002);

		// Fills the exclusion data in Thre_Data; if that fails, the LCD error is shown and the
		// process ends before any path is handled.
		if (!Thre_List.Replication_Exclude(ref Thre_Data, EventStr))
		{
			LCD_Display.LCD_Error_display();
			Environment.Exit(-1);
		}

		while (thread_flag)
		{
			// Count is read without the lock only to decide whether to sleep; the Dequeue itself
			// is locked.
			if (Queue1.Count == 0)
			{
				Thread.Sleep(50);
				continue;
			}

			changedPath = null;
			lock (Queue1)
			{
				changedPath = Queue1.Dequeue();
			}

			if (changedPath != null)
			{
				targetIndexes.Clear();

				for (int ix = 0; ix < 32; ix++)
				{
					if (Thre_Data.Replication_List[ix].My_Folder_Path != null)
					{
						// Adding one separator after trimming keeps sibling folders apart: for
						// folder C:\data, C:\data\x matches but C:\data2\x does not, and neither
						// does C:\data itself.
						if( changedPath.StartsWith( WindowsPath.Local_Path(Thre_Data.Replication_List[ix].My_Folder_Path).TrimEnd( Path.DirectorySeparatorChar ) + Path.DirectorySeparatorChar ))
						{//	監視ディレクトリ配下の場合
							targetIndexes.Add(ix);
						}
					}
				}
				if (targetIndexes.Count == 0)
				{
					EventLog.WriteEntry(EventStr.Source_Names, EventStr.EventID_3000[2], EventLogEntryType.Information, 3002);
					continue;
				}

				// If every matching slot is already waiting in Queue2, the exclusion checks are
				// skipped and nothing more is queued.
				bool allQueued = true;
				foreach (int idx in targetIndexes)
				{
					if (!Queue2.Contains(idx))
					{
						allQueued = false;
					}
				}

				if (allQueued)
				{
					continue;
				}

				// Nothing below sets excluded back to false, so a single matching rule is enough
				// to drop the path.
				excluded = false;

				// 同フォルダー内のExcludeのファイル名か隔離除外のチェック
				foreach (string excludePath in Thre_Data.PathList)
				{
					// Case-insensitive match for paths inside an excluded folder; the next branch
					// catches the excluded folder itself.
					if (changedPath.StartsWith(excludePath + Path.DirectorySeparatorChar, true, null))
					{
						excluded = true;
						Flag_Set();

					}
					else if (String.Compare(changedPath, excludePath, true) == 0)
					{
						excluded = true;
						Flag_Set();
					}
					else
					{
						foreach (string excludeFile in Thre_Data.FileList)
						{
							if (changedPath.EndsWith(excludeFile, true, null))
							{
								// A file-name match excludes the path only when DsStore_Flag is
								// set; otherwise the file loop stops and the path stays eligible.
								if (!Thre_Data.DsStore_Flag)
								{
									break;
								}
								excluded = true;
								Flag_Set();
								break;
							}
						}
						if (!excluded && Del_Make_flag)
						{
							List<string> tmpTop;
							lock (Top_Folder)
							{
								tmpTop = new List<string>(Top_Folder);
							}

							for (int topIdx = 0; topIdx < tmpTop.Count; topIdx++)
							{
								if (String.Compare(changedPath, tmpTop[topIdx], true) == 0)
								{
									excluded = true;
									break;
								}
							}
						}
					}
				}
				// 種類別削除設定
				if (Thre_Data.Resource_Flag)
				{
					int sepIndex = changedPath.LastIndexOf(Path.DirectorySeparatorChar);
					int nameLength = changedPath.Length - sepIndex - 1;
					// Substring starts at the separator, so the name keeps its leading separator and
					// loses its last character; "\._" still matches for names of three or more
					// characters.
					string FolderNmae = changedPath.Substring(sepIndex, nameLength);
					if (FolderNmae.StartsWith(Path.DirectorySeparatorChar + "._"))
					{
						excluded = true;
					}
					// A path that ends in a separator, "Icon" and the character U+F00D is dropped
					// as well.
					string Icon = Path.DirectorySeparatorChar + "Icon" + '\uF00D';
					if (changedPath.EndsWith(Icon))
					{
						excluded = true;
					}
				}
				if (!excluded)
				{
					lock (Queue2)
					{
						foreach (int idx in targetIndexes)
						{
							if (!Queue2.Contains(idx))
							{
								// Bit idx marks slot idx as waiting, e.g. idx 3 sets 0x8;
								// Rsync_Control clears the bit when it dequeues the slot.
								Rsync_obj.Wait_flag |= (1u << idx);
								Queue2.Enqueue(idx);
							}
						}
					}
				}
			}
		}
	}
	public void Rsync_Control()
	{
		int repIndex = -1;
		string command = null;


		// err_flag starts true so that queued slots get processed. Any later failure sets it
		// false, and this method never sets it true again, so from then on the main loop only
		// sleeps and Queue2 stays untouched.
		err_flag = true;
		LCD_flag = false;

		string xmlPath = @DataList.ProgramFiles_Path() + @"/ExampleVendor/WSUtil/Backup_Replication/err/Replication.xml";

		if (!File.Exists(xmlPath))
		{
			EventStr.XML_Open_Error(xmlPath);
			Environment.Exit(-1);
		}

		EventStr.XML_Reader(xmlPath);

		string messageBuf = "Rsync_Contlorl thread Started";

		EventLog.WriteEntry(EventStr.Source_Names, messageBuf, EventLogEntryType.Information, 10003);

		// 監視対象フォルダー確認
		bool folderRegistered = false;
		for (int rsyncIdx = 0; rsyncIdx < 32; rsyncIdx++)
		{
			if (Thre_Data.Replication_List[rsyncIdx].My_Folder_Path != null)
			{
				folderRegistered = true;
				break;
			}
		}

		if (folderRegistered)
		{
			int initCheckRetryCount = 0;

			// Repeats the destination check until it succeeds. After more than InitCheckRetryCount
			// failures it records a SystemError status and stops, leaving err_flag false. Between
			// tries it waits InitCheckRetryInterval seconds, e.g. 10 gives 10000 ms.
			do
			{
				err_flag = Rsync_Com.ls_sonar_driving(Thre_Data.Replication_List, EventStr);

				if (err_flag)
				{
					break;
				}

				initCheckRetryCount++;

				if (initCheckRetryCount > RsyncSetting.InitCheckRetryCount)
				{
					LCD_Display.LCD_Error_display();

					if (!Thre_List.Replication_Status_Add("Error", ListFile.ReplicationStatus.SystemError))
					{
						EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[9], 3009);
						Environment.Exit(-1);
					}
					break;
				}

				sleeptimer = null;
				sleeptimer = new SleepTimer();
				sleeptimer.SetTimer(RsyncSetting.InitCheckRetryInterval * 1000);  
				sleeptimer.StartTimer();
				sleeptimer.ClearTimer();
				sleeptimer = null;

			} while (thread_flag);
		}
		// Queues every registered slot once so each one gets a run at startup; no Wait_flag bit is
		// set for these.
		for (int rsyncIdx = 0; rsyncIdx < 32; rsyncIdx++)
		{
			if (Thre_Data.Replication_List[rsyncIdx].My_Folder_Path != null)
			{// とりあえず、フォルダが登録されているか否かを調べている
				lock (Queue2)
				{
					Queue2.Enqueue(rsyncIdx);
				}
			}
		}
		while (thread_flag)
		{
			if (LCD_flag)
			{
				LCD_Display.LCD_Error_display();
				LCD_flag = false;
			}

			if (Queue2.Count == 0)
			{
				Thread.Sleep(100);
				continue;
			}

			if (!err_flag)
			{
				Thread.Sleep(100);
				continue;
			}
			lock (Queue2)
			{
				repIndex = Queue2.Dequeue();
			}

			uint uval_32;
			// Clears only this slot's waiting bit, e.g. index 3 gives the mask 0xFFFFFFF7, so a
			// change that arrives during the run can queue the slot again.
			uval_32 = (uint)1 << repIndex;
			uval_32 = ~uval_32;
			Rsync_obj.Wait_flag &= uval_32;

			// Slots are shown counting from one, so index 0 is logged as No.01.
			messageBuf = "No." + (repIndex + 1).ToString("00") + " StartTime:" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ff") +
					"\r\n[Original]" + Thre_Data.Replication_List[repIndex].My_Folder_Path + " -> [Destination]" + Thre_Data.Replication_List[repIndex].Send_Host_Name;
			EventLog.WriteEntry(EventStr.Source_Names, messageBuf, EventLogEntryType.Information, 10010);
			command = Rsync_Com.Rsync_command(Thre_Data.Replication_List[repIndex], EventStr, repIndex);

			bool commandError;
			commandError = false;
			// If the result equals any of these strings, the slot is recorded as a task error
			// (index 5 as "005") and rsync is not run.
			commandError |= ("Error_ls_sonar" == command);
			commandError |= ("Not_Find_HostIP" == command);
			commandError |= ("Not_Find_File" == command);
			commandError |= ("Not_Find_PutternFile" == command);

			if (commandError)
			{
				LCD_Display.LCD_Error_display();
				if (!Thre_List.Replication_Status_Add(repIndex.ToString("000"), ListFile.ReplicationStatus.TaskError))
				{

					EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[9], 3009);
					Environment.Exit(-1);
				}
				err_flag = false;
				continue;
			}

			bool result = true;

			// Makes at most MaxRetry + 1 attempts, each after a 500 ms pause, e.g. MaxRetry 2
			// gives three. After a failed attempt it waits RetryInterval seconds, but the timer is
			// started only while thread_flag is still true.
			for (int retry = 0, ixMax = RsyncSetting.MaxRetry + 1; retry < ixMax; retry++)
			{
				Thread.Sleep(500);
				result = Rsync_obj.Rsync_Execute(command, retry, repIndex, EventStr, Thre_Data);
				if (result)
				{
					break;
				}
				sleeptimer = null;
				sleeptimer = new SleepTimer();
				int number = RsyncSetting.RetryInterval * 1000;
				sleeptimer.SetTimer(number);
				if (thread_flag)
				{
					sleeptimer.StartTimer();
				}
				sleeptimer.ClearTimer();
				sleeptimer = null;
			}
			messageBuf = "No." + (repIndex + 1).ToString("00") + " EndTime:" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ff") +
				 "\r\n[Original]" + Thre_Data.Replication_List[repIndex].My_Folder_Path + " -> [Destination]" + Thre_Data.Replication_List[repIndex].Send_Host_Name;
			EventLog.WriteEntry(EventStr.Source_Names, messageBuf, EventLogEntryType.Information, 10011);

			if (!result)
			{
				LCD_Display.LCD_Error_display();
				if (!Thre_List.Replication_Status_Add(repIndex.ToString("000"), ListFile.ReplicationStatus.TaskError))
				{
					EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_3000[9], 3009);
					Environment.Exit(-1);
				}
				err_flag = result;
			}
			repIndex = -1;
		}
	}

	public void LcdDisplay_Control()
	{
		try
		{
			// WaitOne returns false after each 60-second timeout, which repeats the call; a signal
			// on eventExit makes it return true and ends the method.
			while (!eventExit.WaitOne(60000))
			{
				LCD_Display.LCD_Error_Continuation();
			}


		}
		catch (Exception ee)
		{
			// Any exception ends the loop and is logged with event id 10099.
			EventUtil.ExceptionError(EventStr.Error_Source_Names, ee, 10099);
		}
	}
}

}
