/*
 * Starts the program by command line: "/startup" exits at once, "/diskinfo" runs the disk check
 * without a window, and no argument opens Form1 for one instance only. Language texts load first,
 * since later messages come from Language.m_lang, and administrator rights are checked before
 * either path.
 */
using System;
using System.Windows.Forms;

namespace RAIDBuilder
{
	//メインクラス
	static class Program
	{
		/// <summary>
		/// Kept in a static property so the mutex stays referenced for the whole life of the
		/// process.
		/// </summary>
		private static System.Threading.Mutex MultiLaunchGuard { get; set; } 
		
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
		
			string[] cmd = System.Environment.GetCommandLineArgs();
			int nCount = cmd.Length;
			if (nCount > 1 && cmd[1] == "/startup")
			{
				// This return sits before the try, so Language.Init and Language.Exit are both
				// skipped.
				return;
			}

      try
      {
          //言語ファイル読み込み
          if (!Language.Init())
          {
              MessageBox.Show("Language Error!!");
              // Caught below, where the message is written to the console; the finally still calls
              // Language.Exit.
              throw new Exception("Language Error!!");
          }

          if (!AdministratorsIsInRoleCheck())
          {
              MessageBox.Show(Language.m_lang.GetLangText("IDM_Error_NeedAdminPrivilege"));
              return;
          }

          
          Application.EnableVisualStyles();
          Application.SetCompatibleTextRenderingDefault(false);
          
          if (nCount > 1)
          {
              // Any other first argument falls through both branches and ends without doing
              // anything.
              if (cmd[1] == "/diskinfo")
              {
                  DiskStatus disk_st = new DiskStatus();
                  int maxhdd = 0;
                  QuaviMex.PriteTorClass objCom = null;
                  QuaviMex.IPriteTor objComI = null;

                  objCom = new QuaviMex.PriteTorClass();
                  objComI = (QuaviMex.IPriteTor)objCom;

                  // getMaxHdd fills maxhdd through its out parameter; the check runs only if it
                  // returns true, and its result is ignored.
                  if (objComI.getMaxHdd(out maxhdd))
                  {
                      disk_st.GetDiskStatus(maxhdd);
                  }
              }
          }
          else
          {
              if (MultiLaunchCheck())
              {
                  //ユーザーインターフェイスを起動する
                  Application.Run(new Form1());
              }
              else
              {
                  String str;
                  str = String.Format(Language.m_lang.GetLangText("IDM_Error_MULTI_LAUNCH"), "RAID Builder");
                  // Turns the literal backslash-n in the resource text into a line break before
                  // showing it.
                  MessageBox.Show(str.Replace("\\n", "\n"),"",MessageBoxButtons.OK,MessageBoxIcon.Stop);
              }
          }
      }
      catch (Exception exception)
      {
          //例外内容をコンソールへ出力
          for (Exception current = exception; current != null; current = current.InnerException)
          {
              Console.WriteLine(current.Message);
          }

      }
      finally
      {
          //言語ファイル閉じる
          Language.Exit();
      }

		}
		
		//多重起動チェック
		private static bool MultiLaunchCheck()
		{
		    bool flag = true;
		    try
		    {
		        string name = "Global\\RAIDBuilder";
		        Program.MultiLaunchGuard = new System.Threading.Mutex(false, name);
		    }
		    catch
		    {
		        flag = false;
		    }
		    if (flag)
		    {
		        // A zero timeout makes WaitOne return at once: false means another process owns
		        // the mutex, so the UI is not opened.
		        if (!Program.MultiLaunchGuard.WaitOne(0, false))
		        {
		            flag = false;
		        }
		    }
		    return flag;
		}
		private static bool AdministratorsIsInRoleCheck()
		{
		    bool flag;
		    try
		    {
		        // Guest membership is checked first and denies even an account that is also an
		        // administrator; a failure anywhere in the lookups also counts as denied.
		        var identity = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
		        if ((identity.IsInRole(System.Security.Principal.WindowsBuiltInRole.Guest)))
		        {
		            return false;
		        }
		        if ((identity.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator)))
		        {
		            return true;
		        }
		        // When the token does not report the Administrator role, the local machine's
		        // Administrators group is searched directly, including nested groups.
		        System.DirectoryServices.AccountManagement.PrincipalContext context = new System.DirectoryServices.AccountManagement.PrincipalContext(System.DirectoryServices.AccountManagement.ContextType.Machine, null);
		        System.DirectoryServices.AccountManagement.UserPrincipal current = System.DirectoryServices.AccountManagement.UserPrincipal.Current;
		        System.DirectoryServices.AccountManagement.GroupPrincipal findByIdentity = System.DirectoryServices.AccountManagement.GroupPrincipal.FindByIdentity(context, "Administrators");
		        flag = GroupIsInRoleCheck(context, current, findByIdentity);
		    }
		    catch(Exception)
		    {
		        return false;
		    }
		    return flag;
		}
		private static bool GroupIsInRoleCheck(System.DirectoryServices.AccountManagement.PrincipalContext pc, System.DirectoryServices.AccountManagement.UserPrincipal up, System.DirectoryServices.AccountManagement.GroupPrincipal gp)
		{
		    bool flag = false;
		    flag = up.IsMemberOf(gp);
		    if (flag)
		    {
		        return true;
		    }
		    // Nested groups are looked up by name in the same machine context and searched
		    // recursively, stopping at the first match; other members are skipped, since
		    // IsMemberOf covered them.
		    foreach (System.DirectoryServices.AccountManagement.Principal one in gp.Members)
		    {
		        if (one.StructuralObjectClass.Equals("group"))
		        {
		            System.DirectoryServices.AccountManagement.GroupPrincipal findByIdentity = System.DirectoryServices.AccountManagement.GroupPrincipal.FindByIdentity(pc, one.Name);
		            flag = GroupIsInRoleCheck(pc, up, findByIdentity);
		            if (flag)
		            {
		                break;
		            }
		        }
		    }
		    return flag;
		}
	}
}
