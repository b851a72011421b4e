/*
 * Builds an rsync command line that copies a local Windows folder to a device that is reached
 * through the external ls_sonar_w.exe tool. Rsync_command turns the source into a cygwin path and
 * looks up the device IP in ls_list.lsw and its drive name in replication_dstlist.lsw. It first
 * runs ls_sonar_w.exe against the listed IP; if any step fails, it runs a broadcast discovery,
 * re-reads the lists and tries once more. Each public entry point sets EventStr, which the helpers
 * use to log errors, and clearing thread_flag kills a running ls_sonar_w.exe.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using RsyncModule;

namespace BralaVio
{
	class ComCreate
	{
		/// <summary>
		/// Each call to ls_sonar_driving or Rsync_command replaces this, so one of them must run
		/// before the helpers log through it.
		/// </summary>
		public RsyncModule.ErrorString EventStr = new RsyncModule.ErrorString();
		/// <summary>
		/// ls_sonar_drive checks this every 500 ms and kills the child process when it is false;
		/// while false, the ls_sonar errors below are not logged.
		/// </summary>
		public bool thread_flag;
		public bool ls_sonar_driving(DataList.RepList[] List_Data, RsyncModule.ErrorString EventStr_O)
		{
			// Starts with a broadcast discovery (no IP, discover=true, giving "-b -a"). After a
			// failure it logs and returns false only while thread_flag is set, so a cancelled run
			// returns true.
			EventStr = EventStr_O;
			//最初から ls-sonar 全とーく
			if (!ls_sonar_drive(DataList.password_read(), null, true) && thread_flag)
			{
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[26], 1026);
				return false;
			}

			return true;
		}

		public string Rsync_command(DataList.RepList List_Data, RsyncModule.ErrorString EventStr_O, int list_count)
		{
			EventStr = EventStr_O;

			string command = null;
			string Path_Source = null;
			string Del_Path = null;
			string Rsync_Destination = null;

			// The name is split at the first '@': "nas01@share" gives userName "nas01", the key
			// into both list files, and folderName "share".
			int at_pos = List_Data.Send_Host_Name.IndexOf('@');

			int len = List_Data.Send_Host_Name.Length;
			int slash_pos = at_pos + 1;		//@の次の位置

			string userName = List_Data.Send_Host_Name.Substring(0, at_pos);
			string folderName = List_Data.Send_Host_Name.Substring(slash_pos, len - slash_pos);

			if (Directory.Exists(WindowsPath.Local_Path(List_Data.My_Folder_Path)))
			{
				if (Windows_path_Creat(ref Path_Source, List_Data.My_Folder_Path) == false)
				{
					return "Not_Find_HostIP";
				}
			}
			else
			{
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[0] + "\r\n" + List_Data.My_Folder_Path, 1000);
				return "Not_Find_File";
			}

			// This stays true only if the cached IP lookup, the ls_sonar_w.exe run against that IP
			// and the drive lookup all succeed. Otherwise the block below runs discovery and
			// repeats those three steps.
			bool lslist_flag = true;
			//まず既存のリストで試す
			string StrIpAddress = null;
			string driveName = null;
			if (lslist_read(ref StrIpAddress, userName) == true)
			{
				if (ls_sonar_drive(DataList.password_read(), StrIpAddress, false) == true)
				{
					if (dstlist_read(ref driveName, folderName, userName) == false)
					{
						lslist_flag = false;
					}
				}
				else
				{
					lslist_flag = false;
				}
			}
			else
			{
				lslist_flag = false;
			}

			if (lslist_flag == false)
			{
				if (ls_sonar_drive(DataList.password_read(), null, true) == true)
				{
					if (lslist_read(ref StrIpAddress, userName) == true)
					{
						if (ls_sonar_drive(DataList.password_read(), StrIpAddress, false) == true)
						{
							if (dstlist_read(ref driveName, folderName, userName) == false)
							{
								if (thread_flag)
								{
									RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[ 6] + "\r\n" + List_Data.Send_Host_Name, 1006);
								}
							}
						}
						else
						{
							if (thread_flag)
							{
								RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[27] + "\r\n" + List_Data.Send_Host_Name, 1027);
							}
						}
					}
					else
					{
						if (thread_flag)
						{
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[28] + "\r\n" + List_Data.Send_Host_Name, 1028);
						}
					}
				}
				else
				{
					if (thread_flag)
					{
						RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[26] + "\r\n" + List_Data.Send_Host_Name, 1026);
					}
				}
			}

			if ((driveName == null) || (StrIpAddress == null))
			{
				return "Error_ls_sonar";
			}

			// For any drive but "WinBuf", the folder is URL-encoded as UTF-8, and '_' and '-' are
			// then replaced by hand because UrlEncode leaves them as they are; '/' in the drive
			// name becomes '_'. Example: drive "usb/1" and folder "my-data" give the destination
			// "usb_1_my%2ddata".
			if (driveName != "WinBuf")
			{
				//フォルダ名処理
				string folderEncode_uft8 = HttpUtility.UrlEncode(
					folderName,
					Encoding.GetEncoding("utf-8")
				);
				folderName = folderEncode_uft8;
				folderName = folderName.Replace("_", "%5f");
				folderName = folderName.Replace("-", "%2d");

				//ドライブネーム処理
				string driveEncode = driveName.Replace('/', '_');
				driveName = driveEncode;
			}

			Rsync_Destination = driveName + "_" + folderName;

			command = DataList.rsync_command;


			// The pattern file is checked at its Windows path under the cygwin folder, but rsync
			// gets its cygwin-rooted path. list_count is zero-padded, so 3 gives
			// Replication_03.eptn.
			string log_name  = Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/etc/exclude/Replication/Replication_" + string.Format("{0:D2}", list_count) + ".eptn";
			// 存在・存在可否チェック
			if (File.Exists(log_name) == false)
			{
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[34] + "\r\n" + log_name, 1034);
				return "Not_Find_PutternFile";
			}

			command += " --exclude-from=";

			command += "\"/etc/exclude/Replication/Replication_" + string.Format("{0:D2}", list_count) + ".eptn\"";

			// Path_Source begins with a space, which separates it from the exclude path. The
			// destination name is used as both the rsync user and the module.
			command += Path_Source +
				" rsync://" + Rsync_Destination + "@" + StrIpAddress +
				"/" + Rsync_Destination + Del_Path;

            return command;
		}

		/// <summary>
		/// Turns "D:\Data\A" into " \"/cygdrive/D/Data/A/\"", with a leading space and a trailing
		/// slash. For a path that starts with two backslashes it returns false and leaves
		/// Rsync_Source unchanged.
		/// </summary>
		public bool Windows_path_Creat(ref string Rsync_Source, string Windows_path)
		{
			string yen5 = "\\\\";

			//ネットドライブ
			if (Windows_path.StartsWith(yen5) == true)
			{
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, EventStr.EventID_1000[11], 1011);
				return false;
			}

			//-----ローカル用------------------------------
			int len = Windows_path.Length;
			int cmm_pos = Windows_path.IndexOf(':');
			int slash_pos = cmm_pos + 1;

			string Drive_StrName = Windows_path.Substring(0, cmm_pos);
			string Folder_StrName = Windows_path.Substring(slash_pos, len - slash_pos);
			Folder_StrName = Folder_StrName.Replace("\\", "/");

			Rsync_Source = " \"/cygdrive/" + Drive_StrName + Folder_StrName + "/\"";
			//---------------------------------------------
			return true;
		}


		public bool lslist_read(ref string IPadress, string hostName)
		{
			try
			{
				string str;
				bool ipadressFlag = false;

				FileStream fileLs = new FileStream("ls_list.lsw", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				int fsLen = (int)fileLs.Length;
				byte[] heByte = new byte[fsLen];
				fileLs.Read(heByte, 0, fsLen);
				fileLs.Close();
				string srLstr = System.Text.Encoding.UTF8.GetString(heByte);

				StringReader readStr = new StringReader(srLstr);
				hostName += "<>";
				do
				{
					str = readStr.ReadLine();
					if (str == null)
					{
						break;
					}
					if (str.StartsWith(hostName) == true)
					{
						str = str.Replace(hostName, "");
						int lenD = str.IndexOf("<>");
						if (lenD == -1)
						{
							return false;
						}
						IPadress = str.Substring(0, lenD);
						ipadressFlag = true;
						break;
					}
				} while (str != null);
				readStr.Close();
				return ipadressFlag;
			}
			catch (Exception error)
			{
				RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, error, 10099);
				return false;
			}
		}

		/// <summary>
		/// Works like lslist_read, but the line must start with host "&lt;&gt;" and then folder
		/// "&lt;&gt;", and the drive name is the third field. Lines for the same host with another
		/// folder are skipped.
		/// </summary>
		public bool dstlist_read(ref string driveName, string folderName, string hostName)
		{
			try
			{
				string str;
				bool driveflag = false;

				FileStream fileLs = new FileStream("replication_dstlist.lsw", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				int fsLen = (int)fileLs.Length;
				byte[] heByte = new byte[fsLen];
				fileLs.Read(heByte, 0, fsLen);
				fileLs.Close();
				string srLstr = System.Text.Encoding.UTF8.GetString(heByte);

				StringReader readStr = new StringReader(srLstr);
				hostName += "<>";
				folderName += "<>";
				do
				{
					str = readStr.ReadLine();
					if (str == null)
					{
						break;
					}
					if (str.StartsWith(hostName) == true)
					{
						str = str.Replace(hostName, "");
						if (str.StartsWith(folderName) == true)
						{
							str = str.Replace(folderName, "");
							int lenD = str.IndexOf("<>");
							if (lenD == -1)
							{
								return false;
							}
							driveName = str.Substring(0, lenD);
							driveflag = true;
							break;
						}
					}
				} while (str != null);
				readStr.Close();
				return driveflag;
			}
			catch (Exception error)
			{
				RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, error, 10099);
				return false;
			}
		}

		/// <summary>
		/// Quotes one argument by Windows command-line rules. Backslashes before a quote are
		/// doubled and the quote is escaped, and trailing backslashes are doubled so they cannot
		/// escape the closing quote. null becomes "".
		/// </summary>
		private static string QuoteArg(string value)
		{
			if (value == null)
			{
				return "\"\"";
			}
			string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
			escaped = Regex.Replace(escaped, "(\\\\+)$", "$1$1");
			return "\"" + escaped + "\"";
		}

		/// <summary>
		/// Arguments: discovery without an IP is "-b -a", discovery with an IP is "-i ip -a", and
		/// otherwise the IP is passed with "-s -p" and the password.
		/// </summary>
		public bool ls_sonar_drive(string password, string StrIpAddress, bool discover)
		{
			string arg;

			if (File.Exists("ls_sonar_w.exe") == false)
			{
				//まず見つからないことはないでしょう!!!!
				return false;
			}

			if (discover == true)
			{
				if (StrIpAddress == null)
				{
					arg = "-b -a";
				}
				else
				{
					arg = "-i " + QuoteArg(StrIpAddress) + " -a";
				}
			}
			else
			{
				//転送する
				arg = "-i " + QuoteArg(StrIpAddress) + " -s -p " + QuoteArg(password);
			}


			string baseerror;
			/* 起動 */
			try
			{
				// プロセスクラスのインスタンスの作成
				Process pc = new Process();
				// 実行ファイルパスの指定
				pc.StartInfo.FileName = "ls_sonar_w.exe";
				pc.StartInfo.CreateNoWindow = true;
				pc.StartInfo.UseShellExecute = false;
				pc.StartInfo.RedirectStandardInput = false;
				pc.StartInfo.RedirectStandardOutput = false;
				pc.StartInfo.RedirectStandardError = true;
				pc.StartInfo.StandardErrorEncoding = Encoding.UTF8;
				// 起動オプションを追加
				pc.StartInfo.Arguments = arg;

				pc.Start();
				// stderr is read asynchronously while the loop polls, so the child cannot block on
				// a full pipe.
				var errorRead = pc.StandardError.ReadToEndAsync();


				while (pc.HasExited == false)
				{
					Thread.Sleep(500);
					if (thread_flag == false)
					{
						pc.Kill();
					}

					pc.Refresh();
				}

				baseerror = errorRead.Result;
			}
			catch (Exception error)
			{
				RsyncModule.EventUtil.ExceptionError(EventStr.Error_Source_Names, error, 10099);
				return false;
			}

			// Any stderr text longer than one character counts as failure and is logged as it is.
			if (baseerror.Length > 1)
			{
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names, baseerror, 10099);
				return false;
			}

			return true;
		}
	}
}
