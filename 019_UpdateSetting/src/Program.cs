/*
 * Copies chosen settings from two older XML files, whose paths come from the command line, into
 * the current micon.xml and ErrorAction.xml, then saves them. Main stores both paths in static
 * fields and runs the two update methods in order. Each method catches any exception, writes it to
 * Trace and returns false, but Main ignores both results.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using LanbeLixLibrary;
using MiriNex;

namespace UpdateSetting
{
    class Program
    {
        private const string miconFileName = "micon.xml";
        private const string errorActionFileName = "ErrorAction.xml";

        static string miconOldFileName;
        static string errorActionOldFileName;

        static void Main(string[] args)
        {
            // Any other argument count exits without touching either file.
            if(args.Length != 2) { return; }

            miconOldFileName = args[0];
            errorActionOldFileName = args[1];

            UpdateMiconXml();
            UpdateErrorActionXml();
        }

        /// <summary>
        /// 旧xmlのファイルをsettingフォルダ内のファイルにコピー
        /// </summary>
        static bool UpdateMiconXml()
        {
            bool rtn = false;
            try
            {
                LanbeLixMiconDyn newORG = new LanbeLixMiconDyn(Program.miconFileName);
                LanbeLixMiconDyn old = new LanbeLixMiconDyn(miconOldFileName);
                // Only the lcdled block and the two online-update flags are carried over, and
                // every other value keeps the new file's setting.
                newORG.items.lcdled = old.items.lcdled;
                newORG.items.onlineUpdate.enableOnlineUpdateCheck = old.items.onlineUpdate.enableOnlineUpdateCheck;
                newORG.items.onlineUpdate.onlineUpdateCompletion = old.items.onlineUpdate.onlineUpdateCompletion;
                // Saving is reached only if both loads and all copies succeed, so a failure leaves
                // the new file unsaved.
                newORG.Save();

                rtn = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(MethodBase.GetCurrentMethod().Name + "() Exception = " + e.Message);
            }
            return rtn;
        }

        static bool UpdateErrorActionXml()
        {
            bool rtn = false;

            try
            {
                LanbeLixActionListDyn newORG = new LanbeLixActionListDyn(Program.errorActionFileName);
                LanbeLixActionListDyn old = new LanbeLixActionListDyn(errorActionOldFileName);

                ErrorAction action;

                // Each row is a pair passed as the two arguments of GetErrorAction, giving 11
                // lookups.
                int[,] tags = {
                              { 0,  1 },  { 1, 30 },  { 1, 16 }, { 1, 90 }, { 0, 12},
                              { 1,  11 },  { 0, 33 }, { 0, 54 }, { 0, 154}, {1, 12},
                              { 1,  31 }
                          };

                for (int i = 0; i < tags.GetLength(0); i++)
                {
                    action = old.GetErrorAction(tags[i, 0], tags[i, 1]);

                    // Pairs not found in the old file are skipped, and only the sendmail value is
                    // copied, keyed by the found action's ei and code.
                    if(action != null) {  newORG.SetErrorActionSendmail(action.ei, (int)action.code, action.sendmail); }
                }

                newORG.Save();

                rtn = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(MethodBase.GetCurrentMethod().Name + "() Exception = " + e.Message);
            }

            return rtn;
        }
    }
}
