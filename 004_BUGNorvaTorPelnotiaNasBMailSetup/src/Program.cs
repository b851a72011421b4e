/*
 * Entry point of a settings tool that runs only for administrators and only as one instance at a
 * time. Main loads the language file, checks rights, sets up logging and shared singletons, then
 * chooses a mode. Normally it opens SettingForm. When the first argument is /UNREGIST, it removes
 * the scheduled tasks, boot Run command, event triggers and script files reported by their
 * managers, and switches off every notification type in the settings file. Exceptions not handled
 * lower down reach one catch in Main, which shows the message chain and sets exit code -1.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using BUG.NorvaTor.Pelnotia.Nas.BMailLib;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;
using LanguageXML;
using System.Runtime.InteropServices;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    static class Program
    {
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern int ShowWindow(IntPtr inWindowHandle, int inCmdShow);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern bool SetForegroundWindow(IntPtr inWindowHandle);

        private const int SW_NORMAL = 1;
        /// <summary>
        /// Compared with the first argument after ToUpper, so /unregist or /Unregist also select
        /// the removal mode.
        /// </summary>
        private const string CommandSwitch_Unregist = "/UNREGIST";

        /// <summary>
        /// Kept in a static field so the named mutex stays open, and owned after WaitOne, for the
        /// whole run; a second launch then finds it taken.
        /// </summary>
        private static Mutex MultiLaunchGuard = null;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Opened before everything else because the admin-rights and multi-launch messages are
            // looked up in it.
            CLanguage cLang = new CLanguage();
            cLang.Open("languageBMailSetup.xml_");

            try
            {
                // A user without administrator rights gets the message and exit code -1, and
                // nothing else is initialized.
                if (!AdministratorsIsInRoleCheck())
                {
                    MessageBox.Show(cLang.GetLangText("RES_Error_NeedAdminPrivilege"));
                    Environment.ExitCode = -1;
                }
                else
                {
                    Logger.Notice("Start the application " + Environment.CommandLine);

                    NetInfoCache.Initialize();

                    EventIdPresetMgr eventIdPresetMgr = EventIdPresetMgr.GetInstance();

                    Preference preference = Preference.GetInstance();
                    Logger.Notice("LOG level=" + preference.LogLevel.ToString());
                    // The preference log level is applied before the mode is chosen, so both modes
                    // log at that level.
                    Logger.Instance.SetLogLevel(preference.LogLevel);

                    if (MultiLaunchCheck())
                    {
                        String[] args = System.Environment.GetCommandLineArgs();
                        // Element 0 of GetCommandLineArgs is the program itself, so args[1] is the
                        // first real argument; any further arguments are ignored.
                        if (args.Length >= 2 && args[1].ToUpper() == CommandSwitch_Unregist)
                        {
                            Logger.Notice("UNREGIST mode");
                            Unregist();
                        }
                        else
                        {
                            Logger.Notice("NORMAL mode(setting mode)");
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);
                            Application.Run(new SettingForm(cLang));

                        }
                    }
                    else
                    {
                        // The language text has a placeholder filled with the window title.
                        // Literal backslash-n sequences in that text are turned into real line
                        // breaks before display.
                        string sText = string.Format(cLang.GetLangText("RES_Error_MULTI_LAUNCH"), cLang.GetLangText("WINDOW_TITLE"));
                        MessageBox.Show(sText.Replace("\\n", "\n"), "",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    Logger.Notice("Exit the application");
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
                string sMessage = string.Empty;
                // Walks the InnerException chain so each nested message gets its own line. An
                // exception with message A wrapping one with message B shows A, then B.
                for (Exception e = ex; e != null; e = e.InnerException)
                    sMessage += e.Message + System.Environment.NewLine;
                MessageBox.Show(sMessage);
                Environment.ExitCode = -1;
            }

            // Runs on every path out of Main, after the catch, setting the log level to Emergency
            // before the language file is closed.
            Logger.Instance.SetLogLevel((int)BUG.Products.Lib.Util.Log.LogLevel.Emergency);
            cLang.Close();
        }

        /// <summary>
        /// Returns true when this process gains ownership of a machine-wide named mutex. The
        /// Global\ prefix puts the name in the global namespace, so instances in other logon
        /// sessions are seen too. WaitOne(0) does not wait; it fails at once when another process
        /// holds the mutex. An exception from the Mutex constructor is treated the same as another
        /// running instance.
        /// </summary>
        private static bool MultiLaunchCheck()
        {
            bool ret = true;

            //多重起動の防止
            try
            {
                string guardName = @"Global\" + PathUtils.GetApplicationName();
                MultiLaunchGuard = new Mutex(false, guardName);
            }
            catch
            {
                ret = false;
            }
            if (ret)
            {
                if (!MultiLaunchGuard.WaitOne(0, false))
                {
                    ret = false;
                }
            }

            if (!ret)
            {
                Logger.Notice("Application is already present");
            }

            return ret;
        }

        /// <summary>
        /// Each cleanup step has its own try, so a failing step is logged and the later steps still
        /// run. The order is: scheduled tasks, boot-time tasks, the Run registry command, event
        /// triggers of all categories, script files, and last the settings file.
        /// </summary>
        private static void Unregist()
        {
            try
            {
                Logger.Notice("Remove the task registed in the task-scheduler");
                // Taskの削除
                SchTasksMgr schMgr = SchTasksMgr.Instance;

                SchTaskInfo[] stInfoList = schMgr.QueryTasks();
                foreach (SchTaskInfo stInfo in stInfoList)
                {
                    Logger.Notice("Remove the task [" + stInfo.TaskName + "]");
                    schMgr.DeleteTask(stInfo.TaskName);
                }

                //起動直後の再起動通知専用タスク停止
                SchTaskInfo[] stInfoBootList = schMgr.QueryTasksBoot();
                foreach (SchTaskInfo stInfo in stInfoBootList)
                {
                    Logger.Notice("Remove the task [" + stInfo.TaskName + "]");
                    schMgr.DeleteTask(stInfo.TaskName);
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }

            try
            {
                Logger.Notice("Remove the command registed in the Run-registory");
                // 起動直後の再起動通知専用タスクの削除
                BootRunRegistMgr.DeleteBootRun();
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }

            try
            {
                Logger.Notice("Remove the trigger registed in the eventtrigger");
                // Triggerの削除
                EventTriggersMgr etMgr = EventTriggersMgr.Instance;
                EventTriggerInfo[] etInfoList = etMgr.QueryTriggers(Types.EventCategory.All);
                foreach (EventTriggerInfo etInfo in etInfoList)
                {
                    Logger.Notice("Remove the trigger[" + etInfo.TriggerName + "]");
                    etMgr.DeleteTrigger(etInfo.TriggerName);
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }

            try
            {
                Logger.Notice("Remove the script-file");
                // Script File Removal
                ScriptFileMgr scriptFileMgr = ScriptFileMgr.Instance;
                string[] fileNames = scriptFileMgr.ScriptFileNames;
                Array.ForEach(fileNames, name => scriptFileMgr.DeleteScriptFile(name));
                foreach (string fileName in fileNames)
                {
                    Logger.Notice("Remove the script-file [" + ScriptFileMgr.GetFilePath(fileName) + "]");
                    scriptFileMgr.DeleteScriptFile(fileName);
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }

            try
            {
                Logger.Notice("Update the setting-file");
                // Setting information reset
                SettingParams prm = new SettingParams();
                // The settings are loaded first, each notification type is disabled, and the
                // stored task and command names and the event trigger list are cleared before
                // writing back.
                prm.Read();
                prm.SetNotifyTypeEnabled(Types.NotifyMask.PeriodicReport, false);
                prm.PeriodicReportTaskName = String.Empty;
                prm.SetNotifyTypeEnabled(Types.NotifyMask.BootReboot, false);
                prm.BootRebootCommandName = String.Empty;
                prm.SetNotifyTypeEnabled(Types.NotifyMask.EventID, false);
                prm.SetNotifyTypeEnabled(Types.NotifyMask.HddError, false);
                prm.SetNotifyTypeEnabled(Types.NotifyMask.FanError, false);
                prm.SetNotifyTypeEnabled(Types.NotifyMask.PSUError, false);
                prm.SetNotifyTypeEnabled(Types.NotifyMask.ReplicationError, false);
                prm.SetNotifyTypeEnabled(Types.NotifyMask.TempError, false);
                prm.SetNotifyTypeEnabled(Types.NotifyMask.BackupError, false);
                prm.ClearEventTriggerList();
                prm.Write();
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }
        }

        /// <summary>
        /// Guests are refused first, even if they also belong to Administrators. The token role
        /// check can miss an administrator whose token is not elevated, so the method then asks the
        /// local machine's account store whether the user belongs to the Administrators group,
        /// directly or through nested groups. Any exception gives false.
        /// </summary>
        private static bool AdministratorsIsInRoleCheck()
        {
            try
            {

                WindowsPrincipal wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                
                //"BUILTIN\Guests"
                if (wp.IsInRole(WindowsBuiltInRole.Guest))
                {
                    return false;
                }
                //"BUILTIN\Administrators"
                if (wp.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    return true;
                }

                //UACにより昇格される前のCurrentUserを取得する
                PrincipalContext pc = new PrincipalContext(ContextType.Machine, null);
                UserPrincipal up = UserPrincipal.Current;;
                //UACの昇格はAdministratorsに施されるため、AdministratorsのGroupPrincipalを取得する
                GroupPrincipal gPrincipal = GroupPrincipal.FindByIdentity(pc, "Administrators");
                //このログオンユーザがAdministratorsグループに所属しているかを判定する
                if (GroupIsInRoleCheck(pc, up, gPrincipal))
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                // エラー発生時はfalse
                return false;
            }

        }


        /// <summary>
        /// Returns true when up is a member of gp according to IsMemberOf. Otherwise it resolves
        /// each member group of gp by name, repeats the same check recursively, and stops at the
        /// first group that gives true. Example: a user in group G, where G is a member of
        /// Administrators, is found at the first level of recursion.
        /// </summary>
        private static bool GroupIsInRoleCheck(PrincipalContext pc, UserPrincipal up, GroupPrincipal gp)
        {
            bool bIsInRole = false;

            // UserPrincipalとGroupPrincipalを用いて指定したユーザがGroupのメンバであるか
            bIsInRole = up.IsMemberOf(gp);
            if (bIsInRole)
            {
                // 権限あり
                return true;
            }

            //GroupPrincipalの中にGroupが入っていた時再帰処理で確認する
            foreach (Principal p in gp.Members)
            {
                // Only members whose structural object class is exactly group are searched
                // further; other members are skipped.
                if (p.StructuralObjectClass.Equals("group"))
                {
                    GroupPrincipal temp = GroupPrincipal.FindByIdentity(pc, p.Name);
                    bIsInRole = GroupIsInRoleCheck(pc, up, temp);
                    if (bIsInRole)
                    {
                        //権限あり
                        break;
                    }
                }
            }
            
            return bIsInRole;
        }
    }
}
