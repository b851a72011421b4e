/*
 * Opens the backup folder settings dialog only if no other process has this program's name and the
 * user is an administrator; otherwise it shows a localized error from SetBackupFolder.xml.
 * Administrator status comes from Windows roles, then from the local Administrators group, nested
 * groups included. Exceptions reaching Main are shown with their inner messages.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using LanguageXML;


namespace SetBackupFolder
{
	/// <summary>
	/// プログラムのメイン クラスです。
	/// </summary>
	internal static class SetBackupFolder
	{
		/// <summary>
		/// プログラムのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		private static void Main()
		{
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				// Makes Thread.CurrentPrincipal a WindowsPrincipal so the cast on the next line
				// succeeds.
				Thread.GetDomain().SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
				var NowUser = (WindowsPrincipal)Thread.CurrentPrincipal;

				if (PrevInstance() == false)
				{
					if (AdministratorsIsInRoleCheck() == false)
					{
						var lang = new CLanguage();

						lang.Open("SetBackupFolder.xml");
						MessageBox.Show(lang.GetLangText("Msg_Error_NeedAdminPrivilege"));
						lang.Close();
					}
					else
					{
						Application.Run(new DlgSetBackupDir(new SetBackupFolderCore()));
					}
				}
				else
				{
					var lang = new CLanguage();
					string Message;

					lang.Open("SetBackupFolder.xml");
					// Msg_Error_CannotRun takes the localized Title as its format argument, and
					// escaped \n pairs in it become real line breaks.
					Message = string.Format(lang.GetLangText("Msg_Error_CannotRun"), lang.GetLangText("Title"));
					MessageBox.Show(Message.Replace("\\n", "\n"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
					lang.Close();
				}
			}
			catch (Exception ex)
			{
				string Message = string.Empty;

				// Outer message first, then each inner one on its own line.
				for (Exception e = ex; e != null; e = e.InnerException)
				{
					Message += e.Message + Environment.NewLine;
				}
				MessageBox.Show(Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		//-----------------------------------------------------
		// 共通メソッド
		//-----------------------------------------------------
		public static bool PrevInstance()
		{
			int ProcCount;
			string AppName;

			AppName = Process.GetCurrentProcess().ProcessName;

			// The count includes this process, so two running copies give 2 and report a previous
			// instance.
			ProcCount = Process.GetProcessesByName(AppName).Length;
			if (ProcCount > 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		//-------------------------
		// このユーザーは管理者か？
		//-------------------------
		private static bool AdministratorsIsInRoleCheck()
		{
			bool Result = false;

			try
			{
				var id = WindowsIdentity.GetCurrent();
				var principal = new WindowsPrincipal(id);

				// A Guest role rejects the user before the Administrator role is even tested.
				if (principal.IsInRole(WindowsBuiltInRole.Guest) == true)
				{
					return false;
				}
				if (principal.IsInRole(WindowsBuiltInRole.Administrator) == true)
				{
					return true;
				}

				// Failing both roles, the machine's Administrators group is searched; any
				// exception counts as not an administrator.
				var PC = new PrincipalContext(ContextType.Machine);
				var UP = UserPrincipal.Current;
				var GP = GroupPrincipal.FindByIdentity(PC, "Administrators");
				if (GroupIsInRoleCheck(PC, UP, GP) == true)
				{
					return true;
				}

				return Result;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static bool GroupIsInRoleCheck(PrincipalContext pc, UserPrincipal up, GroupPrincipal gp)
		{
			bool Result = false;
			GroupPrincipal gp1;

			// A hit from IsMemberOf ends the search; otherwise each member whose class is group is
			// found by name and searched recursively, stopping at the first match.
			Result = up.IsMemberOf(gp);
			if (Result == true)
			{
				return true;
			}

			foreach (var p in gp.Members)
			{
				if (p.StructuralObjectClass.Equals("group") == true)
				{
					gp1 = GroupPrincipal.FindByIdentity(pc, p.Name);
					Result = GroupIsInRoleCheck(pc, up, gp1);
					if (Result == true)
					{
						break;
					}
				}
			}
			return Result;
		}
	}
}
