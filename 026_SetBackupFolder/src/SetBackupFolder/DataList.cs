/*
 * Keeps the list of backup source folders and saves it to three files: a list file of
 * Label/Path/Drive/Password records in the program's working folder, plus an rsync daemon config
 * and an rsync secrets file under the SystemDrive cygwin etc folder. FileCheck must run first,
 * because it creates and enters the working folder that the relative list file name resolves
 * against, and it creates any missing file. SetBackupFolder_List_Read parses the list file into
 * Set_list and list_num. WindowsPath_Check and Label_Duplicate_Check vet a new list before the
 * three writers replace each file's whole content.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net.Sockets;
using System.DirectoryServices.AccountManagement;

using LanguageXML;

using BralaVioGui;
namespace SetBackupFolder
{
	class DataList{
		/// <summary>
		/// Set_list has room for 32 entries, and reading stops once this many records are complete.
		/// </summary>
		public const int list_max = 32;
		/// <summary>
		/// Count of complete records found by the last read; only entries 0 to list_num-1 hold
		/// valid data.
		/// </summary>
		public int list_num = 0;
		public const string local_xml_file = "SetBackupFolder.xml";
		/// <summary>
		/// Absolute paths built from SystemDrive, so they do not depend on the working folder that
		/// FileCheck sets.
		/// </summary>
		public static readonly string configu_file = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/rsyncd.conf";
		public static readonly string security_file = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/rsyncd.secret";
		public const string password_change = @"chmod 600 /etc/rsyncd.secret";
		public const string StartupPath = @"/ExampleVendor/WSUtil/Backup_Replication";
		/// <summary>
		/// Relative file name, resolved against the current directory that FileCheck sets.
		/// </summary>
		public const string SetBackupFolder = @"SetBackupFolder.bpfl";
		public const string SetBackupDrive = @"WinBuf";

		/// <summary>
		/// One record of the list file; a record counts as complete only once its Password line is
		/// read.
		/// </summary>
		public struct Str_SetBackup
		{
			public string Label;
			public string Path;
			public string Drive;
			public string Password;
		}

		public Str_SetBackup[] Set_list = new Str_SetBackup[32];

		#region properties

		static public string ProgramFiles_Path()
			{return Environment.GetEnvironmentVariable("ProgramFiles");}

		// A Windows folder ("D:\Share\A") as this host names it: the drive letter becomes the SystemDrive
		// folder, as the rsync stand-in maps /cygdrive/<d>/.
		static public string Local_Path(string Windows_path)
		{
			// Only paths with a drive letter before the colon are mapped; UNC and relative paths
			// pass through unchanged. Example: with SystemDrive "C:", "D:\Share\A" becomes
			// "C:/Share/A", and the drive letter itself is dropped.
			if (Windows_path.IndexOf(':') != 1)
				return Windows_path;
			return Environment.GetEnvironmentVariable("SystemDrive") + Windows_path.Substring(2).Replace('\\', '/');
		}

		#endregion

        #region properties

        /// <summary>
        /// Every error path takes its message texts from this, so it must be set before any check
        /// or writer runs.
        /// </summary>
        LanguageXML.CLanguage cLanguage;
        public LanguageXML.CLanguage m_cLanguage
        {
            set { cLanguage = value; }
        }

        #endregion

		public bool FileCheck()
		{
			try
			{
				if(Directory.Exists(ProgramFiles_Path() + StartupPath) == false)
				{
					Directory.CreateDirectory(ProgramFiles_Path() + StartupPath);
				}

				// Sets the process working folder so that later opens of the relative
				// SetBackupFolder name find the file here.
				Directory.SetCurrentDirectory(ProgramFiles_Path() + StartupPath);

				if(!File.Exists(SetBackupFolder))
				{			
					// Opening in append mode creates an empty file and leaves an existing one
					// untouched.
					StreamWriter sw = new StreamWriter(SetBackupFolder, true, Encoding.GetEncoding("utf-8"));
					sw.Close();
				}

				if(!File.Exists(configu_file))
				{			
					StreamWriter sw = new StreamWriter(configu_file, true, Encoding.GetEncoding("utf-8"));
					sw.Close();
				}

				if(!File.Exists(security_file))
				{			
					StreamWriter sw = new StreamWriter(security_file, true, Encoding.GetEncoding("utf-8"));
					sw.Close();
				}
				Trace.WriteLine("FileCheck() : return true");
				return true;
			}
			catch(Exception)
			{
				// Any failure, such as a missing cygwin etc folder or no rights, gives false
				// without a message.
				return false;
			}
		}

		public bool SetBackupFolder_List_Read(ref DataList List_Data)
		{
			const string Label = "Label:";
			const string Path = "Path:";
            const string Drive = "Drive:";
			const string Password = "Password:";

			string str;
			try
			{
				// FileShare.ReadWrite lets the read go ahead while another handle has the file
				// open for writing.
				FileStream fStream = new FileStream(SetBackupFolder, System.IO.FileMode.Open, System.IO.FileAccess.Read,System.IO.FileShare.ReadWrite); 

				int datalen = (int)fStream.Length;
				byte[] data = new byte[datalen];
				
				fStream.Read(data,0,datalen);

				fStream.Close();

				str = Encoding.UTF8.GetString(data);
			}
			catch
			{
				// On a read failure, Set_list and list_num keep their previous values.
				return false;
			}
			
			StringReader r = new StringReader(str);

			// list_num belongs to this instance while entries go into List_Data; the core passes
			// the same instance, so both refer to one list.
			list_num = 0;
			for(int u=0; u<list_max; u++)
			{
				List_Data.Set_list[u].Path=null;
				List_Data.Set_list[u].Label=null;
                List_Data.Set_list[u].Drive = null;
                List_Data.Set_list[u].Password=null;
			}

			string strbuf;
			// Lines are matched by prefix, and other lines such as blank separators are skipped.
			// Label, Path and Drive fill the current entry, and Password completes it and moves on
			// to the next. A key repeated before its record completes, or a Password that comes
			// before the other three, ends parsing and keeps the records already complete.
			while(true)
			{
				strbuf = r.ReadLine();
				if(strbuf == null || list_num >= list_max) break;
				if(strbuf.StartsWith(Label))
				{
					if(List_Data.Set_list[list_num].Label != null)
						break;
					// Replace removes every occurrence of the key, so "Label:Label:x" yields "x".
					strbuf = strbuf.Replace(Label, "");
					List_Data.Set_list[list_num].Label = strbuf;
				}
				else if(strbuf.StartsWith(Path))
				{
					if(List_Data.Set_list[list_num].Path != null) 
						break;
					strbuf = strbuf.Replace(Path, "");
					List_Data.Set_list[list_num].Path = strbuf;
				}
                else if (strbuf.StartsWith(Drive))
                {
                    if (List_Data.Set_list[list_num].Drive != null)
                        break;
                    strbuf = strbuf.Replace(Drive, "");
                    List_Data.Set_list[list_num].Drive = strbuf;
                }
				else if (strbuf.StartsWith(Password))
				{
					if(List_Data.Set_list[list_num].Path == null || List_Data.Set_list[list_num].Label == null
                        || List_Data.Set_list[list_num].Drive == null)
						break;
					strbuf = strbuf.Replace(Password,"");
					// Example: the lines "Label:A", "Path:D:\A", "Drive:WinBuf" and "Password:"
					// give entry 0 an empty password and set list_num to 1.
					List_Data.Set_list[list_num++].Password = strbuf;
				}
			}
				
			r.Close();

			return true;
		}

		/// <summary>
		/// Checks run in order: length, existence, UNC, then network drive. On the first failure y
		/// gets that entry's index.
		/// </summary>
		public bool WindowsPath_Check(List<BackupFolderInfo> list, ref int y)
		{

			for(int x=0; x < list.Count; x++)
			{
				if(list[x].m_StrFolderPath.Length > 256)
				{
					MessageBox.Show(cLanguage.GetLangText("Msg_Error_04"),
						cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					y = x;
					return false;
				}
		
				// Existence is tested on the mapped local form; a UNC path passes through
				// Local_Path unchanged, so it is tested as written before the UNC check below.
				if(Directory.Exists(Local_Path(list[x].m_StrFolderPath)) == false)
				{
					// The entry number shown in the message is 1-based.
					MessageBox.Show(cLanguage.GetLangText("Msg_Error_05") + "\r\n"
									+ (x + 1) + ". " + list[x].m_StrFolderPath, 
						cLanguage.GetLangText("Msg_Title_Error"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					y = x;
					return false;
				}

				if (list[x].m_StrFolderPath.StartsWith(@"\\"))
				{
					MessageBox.Show(cLanguage.GetLangText("Msg_Error_06") + "\r\n"
									+ (x + 1) + ". " + list[x].m_StrFolderPath,
						cLanguage.GetLangText("Msg_Title_Error"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					y = x;
					return false;
				}
				// Drive-letter paths are also rejected when the root of their mapped form is a
				// network drive.
				if (list[x].m_StrFolderPath.IndexOf(':') == 1)
				{
					DriveInfo info = new DriveInfo(Path.GetPathRoot(Local_Path(list[x].m_StrFolderPath)));
					if (info.DriveType == DriveType.Network)
					{
						MessageBox.Show(cLanguage.GetLangText("Msg_Error_06") + "\r\n"
									+ (x + 1) + ". " + list[x].m_StrFolderPath,
						cLanguage.GetLangText("Msg_Title_Error"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
						y = x;
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Compares every pair with ordinal, case-sensitive equality, and y gets the first index
		/// that has a match anywhere else. Example: labels A, B, A give y 0.
		/// </summary>
		public bool Label_Duplicate_Check(List<BackupFolderInfo> list, ref int y )
		{
			for(int x=0; x<list.Count; x++)
			{
				for(int z=0; z<list.Count; z++)
				{
					if(x == z)
						continue;
					if(list[x].m_StrLabel == list[z].m_StrLabel)
					{
						MessageBox.Show(cLanguage.GetLangText("Msg_Error_07"),
							cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						y = x;
						return false;
					}
				}
			}
			return true;
		}

		//------------------------------
		// SetBackupFolder_List保存
		//------------------------------
		public bool SetBackupFolder_List_Writer(List<BackupFolderInfo> list)
		{
			string str_to_write = "";
			int i = 0;
		
			// Each record ends with a blank line, and Drive is always written as WinBuf, whatever
			// was read.
			for( ; list.Count > i; i++)
			{
				str_to_write += "Label:" + list[i].m_StrLabel + "\r\n";
				str_to_write += "Path:" + list[i].m_StrFolderPath + "\r\n";
                str_to_write += "Drive:WinBuf\r\n";
				str_to_write += "Password:" + list[i].m_StrPassword + "\r\n";
				str_to_write += "\r\n";
			}
			byte[] b = Encoding.UTF8.GetBytes(str_to_write);
			int getLen = b.Length;

			try
			{
				// FileMode.Create replaces the whole file, so the file on disk then holds exactly
				// the records of list.
				FileStream fStream = new FileStream(SetBackupFolder, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite); 
				fStream.Write(b, 0, getLen);
				fStream.Close();
				return true;
			}
			catch
			{
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_02"), cLanguage.GetLangText("Msg_Title_Error"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		//--------------------------------
		// rsyncd.conf保存
		//--------------------------------
		public bool Rsync_configu_Writer(List<BackupFolderInfo> list)
		{
			int i = 0;
			string str_to_write = null;
			string Rsync_Source = null;

			// The global section comes before the per-folder modules.
			str_to_write += "uid = root" + "\r\n";
			str_to_write += "gid = root" + "\r\n";
			str_to_write += "use chroot = false" + "\r\n";
			str_to_write += "strict modes = false" + "\r\n";
			str_to_write += "max connections = 0" + "\r\n";
			str_to_write += "\r\n\r\n";

			for( ; list.Count > i; i++)
			{
				Windows_path_Creat(ref Rsync_Source, list[i].m_StrFolderPath);
				// The module name is "WinBuf_" plus the label, and the same name serves as the
				// auth user and the secrets file key. Example: label "Docs" with path "D:\Docs"
				// gives "[WinBuf_Docs]" and "path =  /cygdrive/D/Docs".
				str_to_write += "[WinBuf_" + list[i].m_StrLabel + "]" + "\r\n";
				str_to_write += "path = " + Rsync_Source + "\r\n";

				str_to_write += "read only = false" + "\r\n";
				
				// Only folders with a non-empty password get auth users and secrets file lines;
				// the rest have no authentication.
				if(list[i].m_StrPassword != null && list[i].m_StrPassword.Length != 0)
				{
					str_to_write += "auth users = WinBuf_" + list[i].m_StrLabel + "\r\n";
					str_to_write += "secrets file = /etc/rsyncd.secret" + "\r\n";
				}

				str_to_write += "uid = 0" + "\r\n";
				str_to_write += "gid = 0" + "\r\n";
				str_to_write += "\r\n\r\n";
			}

			byte[] b = Encoding.UTF8.GetBytes(str_to_write);
			int getLen = b.Length;

			try
			{
				FileStream fStream = new FileStream(configu_file, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite); 
				fStream.Write(b, 0, getLen);
				fStream.Close();
				return true;
			}
			catch
			{
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_03"), cLanguage.GetLangText("Msg_Title_Error"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		//--------------------------------
		// rsyncd.secret保存
		//--------------------------------
		public bool Rsync_secrety_Writer(List<BackupFolderInfo> list)
		{
			int i = 0;
			string str_to_write = null;

			for ( ; list.Count > i; i++)
			{
				if(list[i].m_StrPassword != null && list[i].m_StrPassword.Length != 0)
				{
					// Writes one line per protected folder, "WinBuf_<label>:<password>", matching
					// the auth users name in rsyncd.conf.
					str_to_write += "WinBuf_" + list[i].m_StrLabel + ":";
					str_to_write += list[i].m_StrPassword + "\r\n";
				}
			}

			// When no folder has a password, a single placeholder line is written instead.
			if(str_to_write == null)
				str_to_write = "Nothing:None";

			byte[] b = Encoding.UTF8.GetBytes(str_to_write);
			int getLen = b.Length;

			try
			{
				FileStream fStream = new FileStream(security_file, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite); 
				fStream.Write(b, 0, getLen);
				fStream.Close();
				return true;
			}
			catch
			{
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_08"), cLanguage.GetLangText("Msg_Title_Error"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Turns "D:\Docs" into " /cygdrive/D/Docs": the text before the colon becomes the cygdrive
		/// folder and backslashes become slashes. A UNC path returns false without setting
		/// Rsync_Source.
		/// </summary>
		public bool Windows_path_Creat(ref string Rsync_Source, string Windows_path)
		{
			const string netstr ="\\\\";
			if (Windows_path.StartsWith(netstr))
			{
				return false;
			}

			int str_len = Windows_path.Length;

			int i = Windows_path.IndexOf(':');

			int j=i +1;

			string temporary0 = Windows_path.Substring(0,i);
			string temporary1 = Windows_path.Substring(j, str_len - j);
			temporary1 = temporary1.Replace("\\", "/");
			Rsync_Source = " /cygdrive/" + temporary0 + temporary1;
			return true;
		}

	}
}
