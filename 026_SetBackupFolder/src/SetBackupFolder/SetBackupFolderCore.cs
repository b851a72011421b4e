/*
 * Loads the saved backup folder list when constructed, hands out copies of it, and validates and
 * saves a new list. The constructor runs FileCheck and then the list read on its DataList.
 * RegisterBackupFolderListCheck vets passwords, then paths, then labels, and reports the failing
 * stage in x and the failing entry in y. RegisterBackupFolderList then saves the list to the list
 * file, rsyncd.conf and rsyncd.secret, in that order. The language setter must be called before
 * the check or the save, because their error messages use it.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Sockets;

using LanguageXML;

using BralaVioGui;
namespace SetBackupFolder
{
	class SetBackupFolderCore
	{
		public DataList Set_Data = new DataList();

		List<BackupFolderInfo> m_BackupFolderInfoList;

		LanguageXML.CLanguage cLanguage;
		
		public SetBackupFolderCore()
		{
			int x = 0;

			m_BackupFolderInfoList = new List<BackupFolderInfo>();

			if(Set_Data.FileCheck() == true)
			{
				// If the read fails the list stays empty. If FileCheck fails, list_num is still 0,
				// so the loop below adds nothing. Drive is not carried into BackupFolderInfo.
				if(Set_Data.SetBackupFolder_List_Read(ref Set_Data) == false) return;
			}

			for(x=0; x < Set_Data.list_num; x++)
				m_BackupFolderInfoList.Add(new BackupFolderInfo(Set_Data.Set_list[x].Label,
					Set_Data.Set_list[x].Path, Set_Data.Set_list[x].Password));
		}

		public List<BackupFolderInfo> BackupFolderInfoList
		{
			// Returns a copy, so callers that add or remove entries do not change the stored list.
			get { 
				List<BackupFolderInfo> list = new List<BackupFolderInfo>();
				list.AddRange(m_BackupFolderInfoList);
				return list;
			}
		}

		#region properties

        public LanguageXML.CLanguage m_cLanguage
        {
            set 
            {
                cLanguage = value;
                // Forwarded to DataList, whose checks and writers show messages through it.
                Set_Data.m_cLanguage = value; 
            }
        }

        #endregion


		//-----------------------------------------------------------
		// backup元フォルダを登録する。
		//-----------------------------------------------------------
		public bool RegisterBackupFolderListCheck(List<BackupFolderInfo> list, ref int x, ref int y)
		{
			// x marks the stage: 2 for passwords, 1 for paths, 0 for labels. y is the failing
			// entry's index and grows by one as each password passes.
			x = 2;
			y = 0;

			foreach(BackupFolderInfo info in list)
			{
				string pw = info.m_StrPassword;

				byte[] b = Encoding.UTF8.GetBytes(pw);
				// The UTF-8 byte count equals the character count only for ASCII text, so any
				// non-ASCII character fails here. An empty password passes every check.
				if (pw.Length != b.Length)
				{
					MessageBox.Show(
						cLanguage.GetLangText("Msg_Error_10"),
						cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				// Rejects passwords longer than 8 bytes, such as "abcdefghi".
				if (8 < b.Length)
				{
					MessageBox.Show(
						cLanguage.GetLangText("Msg_Error_09"),
						cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				for (int g = 0; g < b.Length; g++)
				{
					// '-' and '_' are allowed anywhere except first: "ab-1" passes, while "-ab"
					// fails.
					if (b[g] == '-' || b[g] == '_')
					{
						if (0 < g) continue;
						MessageBox.Show(
							cLanguage.GetLangText("Msg_Error_11"),
							cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}

					// Accepts ASCII a–z, A–Z and 0–9; any other byte fails.
					if(0x61 <= b[g] && b[g] <= 0x7A ) continue;
					if(0x41 <= b[g] && b[g] <= 0x5A ) continue;
					if(0x30 <= b[g] && b[g] <= 0x39 ) continue;
					MessageBox.Show(
						cLanguage.GetLangText("Msg_Error_10"),
						cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				y += 1;
			}

			x = 1;
			y = 0;
			if(Set_Data.WindowsPath_Check(list, ref y) == false)
				return false;

			x = 0;
			y = 0;
			if(Set_Data.Label_Duplicate_Check(list, ref y) == false)
				return false;

			return true;
		}


		//-----------------------------------------------------------
		// backupフォルダを登録する。
		//-----------------------------------------------------------
		public bool RegisterBackupFolderList(List<BackupFolderInfo> list)
		{
			// The in-memory list is replaced before any write, so it holds the new list even if a
			// save fails.
			m_BackupFolderInfoList.Clear(); 
			m_BackupFolderInfoList.AddRange(list); 

			// Saving stops at the first failure, and any later files keep their previous content.
			if(Set_Data.FileCheck() == false) return false;

			if(Set_Data.SetBackupFolder_List_Writer(list) == false)
				return false;

			if(Set_Data.Rsync_configu_Writer(list) == false)
				return false;

			if(Set_Data.Rsync_secrety_Writer(list) == false)
				return false;

			return true;
		}
	}
}
