/*
 * Runs a command-line firmware update tool. Main first takes a machine-wide named mutex, then
 * reads the command at index 1 and runs a check, an update or a completion notice, each gated by
 * enableOnlineUpdateCheck. All three go through FirmwareCheckUpdateMethod. It refreshes
 * ws_fw_info.xml in UPDATE_DIR, matches entries against the product ID, the installed versions and
 * the allowed types, and in update mode drives the release-note, download and installer dialogs.
 * Results are written back to the onlineUpdateNewFW and onlineUpdateCompletion settings, which a
 * later /fw_completion run reads and resets.
 */
using System;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using SelreNex;
using LanguageXML;
using LanbeLixLibrary;
using System.Collections.Generic;
using System.Threading;

namespace OnlineUpdateTool
{
    class Program
    {
        /// <summary>
        /// Built from the SystemDrive variable (for example "C:" plus the path). It holds the
        /// downloaded info XML, the release note and the firmware archive, and is deleted
        /// recursively after a successful update.
        /// </summary>
        public static readonly String UPDATE_DIR = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/update";
        /// <summary>
        /// Extraction target for the downloaded archive. The update step expects a subfolder here
        /// named after the archive file without its extension.
        /// </summary>
        public static readonly String PELNOTIA_DIR = Environment.GetEnvironmentVariable("SystemDrive") + @"/ExampleVendor";
        public const String STATE_UNKNOWN = "Unknown";
        public const String STATE_CHECK = "Checking";
        public const String STATE_DOWNLOAD = "Downloading";
        public const String STATE_EXTRACT = "Extracting";
        public const String STATE_FINISH = "Finished";

        /// <summary>
        /// Printed for /help and when no argument is given. An unrecognised command prints nothing.
        /// </summary>
        private static string manual =
         "OnlineUpdateTool.exe [function]\n"
        +"function\n"
        +"/fw_check      :  Download fw_Info.xml and check them\n"
        +"/fw_update     :  Download NewFW and reflection them\n"
        +"/fw_completion :  Show Completion Notice\n";

        private static LanguageXML.CLanguage Language = null;
        /// <summary>
        /// Destination for the lines appended by Test_Log_Creat.
        /// </summary>
        private static String logpath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/Z_BiosWrapperLibrary.txt";
        /// <summary>
        /// Kept in a static property so the mutex object stays reachable for the whole run, which
        /// keeps the single-instance lock held.
        /// </summary>
        private static Mutex MultiLaunchGuard { get; set; }
        /// <summary>
        /// Set only on the /fw_update path, and passed to both information dialogs in
        /// FirmwareUpdateExecuteMethod.
        /// </summary>
        private static bool IsAdmin { get; set; }

        /// <summary>
        /// FirmwareCheckUpdateMethod turns these into a bool: only SUCCESS becomes true, and
        /// CANCEL, FAILED and UNKNOWN all become false.
        /// </summary>
        public enum FW_UPDATE_RESULT
        {
            UNKNOWN = 0,
            SUCCESS = 1,
            CANCEL = 2,
            FAILED = 3,
        }

        ///---------------------------------------------------
        ///1．処理概要
        ///メインメソッド
        ///
        ///2．パラメータ説明
        ///
        ///3．戻り値
        ///
        ///4．備考
        ///
        ///---------------------------------------------------
        [STAThread]
        static void Main(string[] args)
        {
            Logger.Instance.SetLogLevel(8);

            Logger.Notice("Application launch.");

            Language = new CLanguage();
            // A non-zero result is logged but does not stop the run; later GetLangText calls still
            // go to this object.
            if (Language.Open("LanguageOnlineUpdate.xml_") != 0) {
                Logger.Error("Language file open failed.");

            }

            try
            {

                // Only the instance that acquires the global mutex does any work. Any other
                // instance skips straight to closing the language file and logging the exit.
                if(MultiLaunchCheck())
                {



                    //工場出荷状態判定
                    try
                    {
                        // An exception from Reload is logged and ignored, so the commands below
                        // run with whatever settings the object currently holds.
                        LanbeLixMicon.Reload();
                    }
                    catch (Exception ex)
                    {
                        Logger.ExceptionError(ex);
                    }

                    //ディレクトリ自動生成
                    if (!Directory.Exists(UPDATE_DIR))
                    {
                        // Both folders are created before any command runs, so the downloads and
                        // the Directory.GetFiles call in /fw_completion do not fail on a missing
                        // folder.
                        Directory.CreateDirectory(UPDATE_DIR);
                    }
                    if (!Directory.Exists(PELNOTIA_DIR))
                    {
                        Directory.CreateDirectory(PELNOTIA_DIR);
                    }

                    // GetCommandLineArgs puts the executable path at index 0, so the command is
                    // cmds[1]; any further arguments are ignored.
                    String[] cmds = Environment.GetCommandLineArgs();
                    int argLen = cmds.Length;

                    if (argLen > 1)
                    {

                        if (cmds[1] == "/help")
                        {
                            Console.WriteLine(manual);
                            return;
                        }

                        if (cmds[1] == "/fw_check" && LanbeLixMicon.items.onlineUpdate.enableOnlineUpdateCheck)
                        {
                            Logger.Notice("fw_check start.");

                            // Check mode passes updateFlg false, so no dialogs are shown and true
                            // just means a newer matching entry exists. The setting is saved only
                            // when the value changes.
                            bool retCheck = FirmwareCheckUpdateMethod(false, false);

                            Logger.Notice("fw_check end. result = " + retCheck);

                            if (LanbeLixMicon.items.onlineUpdate.onlineUpdateNewFW != retCheck)
                            {
                                LanbeLixMicon.items.onlineUpdate.onlineUpdateNewFW = retCheck;
                                LanbeLixMicon.Save();
                                
                                Logger.Notice("onlineUpdateNewFW is changed. NewFW = " + retCheck);

                            }
                        }

                        if (cmds[1] == "/fw_update")
                        {

                            // Admin status is recorded before the update because the information
                            // dialogs receive IsAdmin. The update itself runs whether or not the
                            // user is an administrator.
                            if (AdministratorsIsInRoleCheck())
                            {
                                IsAdmin = true;
                            }

                            if (LanbeLixMicon.items.onlineUpdate.enableOnlineUpdateCheck)
                            {
                                Logger.Notice("fw_update start.");

                                bool retUpdate = FirmwareCheckUpdateMethod(true, true);

                                Logger.Notice("fw_update end. result = " + retUpdate);

                                if (LanbeLixMicon.items.onlineUpdate.onlineUpdateCompletion != retUpdate)
                                {
                                    LanbeLixMicon.items.onlineUpdate.onlineUpdateCompletion = retUpdate;
                                    LanbeLixMicon.Save();
                                    
                                    Logger.Notice("onlineUpdateCompletion is changed. Completion = " + retUpdate);

                                }

                                if (retUpdate)
                                {

                                    // After a successful update the whole update folder, including
                                    // the info XML, release note and archive, is removed. The
                                    // process then waits ten seconds before it goes on to exit.
                                    Directory.Delete(UPDATE_DIR, true);
                                    Thread.Sleep(10000);

                                }

                            }
                        }

                        if (cmds[1] == "/fw_completion" && LanbeLixMicon.items.onlineUpdate.enableOnlineUpdateCheck)
                        {
                            Logger.Notice("fw_completion start.");

                            String[] fileNames = Directory.GetFiles(UPDATE_DIR);
                            Logger.Debug("updatedir check. fileNames.Length = " + fileNames.Length);

                            if (fileNames.Length <= 1)
                            {

                                // The check is repeated. False, which also covers an info file
                                // that could not be obtained, shows the finished notice; true
                                // means newer firmware is still listed, so the install-error form
                                // is shown.
                                bool ret = FirmwareCheckUpdateMethod(false, false);

                                Logger.Notice("fw_check end. result = " + ret);

                                if (!ret)
                                {

                                    FinishedForm CompForm = new FinishedForm();
                                    CompForm.Language = Language;
                                    CompForm.TopMost = true;
                                    CompForm.ShowDialog();
                                }
                                else
                                {

                                    ErrorInstalForm EIForm = new ErrorInstalForm();
                                    EIForm.Language = Language;
                                    EIForm.TopMost = true;
                                    EIForm.ShowDialog();

                                }

                                // Stores the fresh check result in onlineUpdateNewFW and always
                                // clears onlineUpdateCompletion, saving only when either value has
                                // to change.
                                if (LanbeLixMicon.items.onlineUpdate.onlineUpdateNewFW != ret || LanbeLixMicon.items.onlineUpdate.onlineUpdateCompletion == true)
                                {

                                    LanbeLixMicon.items.onlineUpdate.onlineUpdateNewFW = ret;
                                    LanbeLixMicon.items.onlineUpdate.onlineUpdateCompletion = false;
                                    LanbeLixMicon.Save();

                                    Logger.Notice("onlineUpdateNewFW is changed. NewFW = " + ret);
                                    Logger.Notice("onlineUpdateNewFW is changed. Completion = " + false);

                                }
                            }
                        }
                        if (cmds[1] == "/clear")
                        {
                            Console.Clear();
                        }
                    }
                    else
                    {
                        Console.WriteLine(manual);
                    }
                }
            }
            catch (Exception e)
            {

                Logger.ExceptionError(e);

                String message = String.Empty;
                // Walks the InnerException chain so the message box shows every nested message,
                // one per line, outermost first.
                for (Exception inner = e; inner != null; inner = inner.InnerException)
                {
                    message = message + inner.Message + Environment.NewLine;
                }

                MessageBox.Show(message, "OnlineUpdate", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

            // Reached after the try block on every path except the /help return, which leaves Main
            // before this point.
            Language.Close();

            Logger.Notice("Application exit.");
        }

        /// <summary>
        /// Returns true only when this process owns the named mutex. Failing to create or open the
        /// mutex counts the same as another instance already running.
        /// </summary>
        private static bool MultiLaunchCheck()
        {
            bool ret = true;
            try
            {

                // The Global prefix makes the mutex visible across all sessions on the machine,
                // not just the current one.
                string name = @"Global\PelnotiaOnlineUpdate";
                MultiLaunchGuard = new Mutex(false, name);

            }
            catch
            {

                ret = false;

            };

            if (ret)
            {

                // A zero timeout tries to acquire the mutex without waiting. If the mutex was
                // abandoned by a process that exited, WaitOne throws AbandonedMutexException,
                // which ends up in Main's catch.
                if (!MultiLaunchGuard.WaitOne(0, false))
                {
                    ret = false;

                }
            }

            if (!ret)
            {
                Logger.Notice("The application has already been started.");
            }

            return ret;
        }

        private static bool AdministratorsIsInRoleCheck()
        {
            // The Guest role is checked first, so a guest is refused even if it is also an
            // administrator. Next comes the token's Administrator role, then a lookup of the local
            // Administrators group including nested groups. Any exception yields false.
            try
            {
                
                //ローカルアカウント
                WindowsPrincipal loginUser = new WindowsPrincipal(WindowsIdentity.GetCurrent());

                //ユーザアカウント認証
                if (loginUser.IsInRole(WindowsBuiltInRole.Guest))
                {
                    return false;
                }
                if (loginUser.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    return true;
                }

                // A Machine context with a null name means the local machine's account store.
                // UserPrincipal.Current is the account the thread runs as.
                PrincipalContext pc = new PrincipalContext(ContextType.Machine, null);
                UserPrincipal up = UserPrincipal.Current;
                GroupPrincipal gp = GroupPrincipal.FindByIdentity(pc, "Administrators");

                if (GroupIsInRoleCheck(pc, up, gp))
                {
                    return true;
                }

                return false;

            }
            catch (Exception e)
            {
                Logger.ExceptionError(e);

                Logger.Notice("getPrincipal failed.");
                return false;
            }
        }

        private static bool GroupIsInRoleCheck(PrincipalContext pc, UserPrincipal up, GroupPrincipal gp)
        {

            // Checks direct membership first, then recurses depth-first into each member whose
            // StructuralObjectClass is "group", looking it up by name in the same context. It
            // stops at the first match and returns false if no nested group contains the user.
            bool ret = false;
            ret = up.IsMemberOf(gp);
            if (ret)
            {

                return true;

            }

            foreach (Principal childDir in gp.Members)
            {

                if (childDir.StructuralObjectClass.Equals("group"))
                {

                    GroupPrincipal childGp = GroupPrincipal.FindByIdentity(pc, childDir.Name);
                    ret = GroupIsInRoleCheck(pc, up, childGp);

                    if (ret)
                    {
                        break;

                    }
                }
            }

            return ret;

        }

        ///---------------------------------------------------
        ///1．処理概要
        ///ファームウェアアップデートメソッド
        ///定時起動処理メソッド
        ///
        ///2．パラメータ説明
        ///[I/ ] Boolean dialogFlg   ダイアログ処理判定
        ///[I/ ] Boolean updateFlg   アップデート処理判定
        ///
        ///3．戻り値
        ///[Boolean正常:true]
        ///
        ///4．備考
        ///
        ///---------------------------------------------------
        static private bool FirmwareCheckUpdateMethod(Boolean dialogFlg, Boolean updateFlg)
        {

            // Returns true in check mode when some entry is newer for this machine, and in update
            // mode only when the update ran successfully. Any exception, including a version text
            // that does not parse, is logged and gives false.
            try
            {

                Boolean ret = false;

                // A failed download is only logged. The check then falls back to a ws_fw_info.xml
                // left by an earlier run, and returns false if there is none.
                if (!FirmwareInfoDownloadMethod())
                {
                    Logger.Notice("FirmwareInfoDownload failed.");
                }

                //ファイル有無判断
                if (File.Exists(UPDATE_DIR + "/" + "ws_fw_info.xml"))
                {

                    Logger.Debug("FirmwareFileCheck in.");

                    //機種ID取得
                    String productId;
                    // Only the success flag is logged. If the lookup fails, productId is whatever
                    // the interface returned (empty after an exception), and entries are compared
                    // against that value.
                    bool retId = PriteTorDCOMInterface.getProductID(out productId);
                    Logger.Debug("retId : " + retId + ", productId : " + productId);

                    //ファームウェアバージョン取得
                    String txtVersion;
                    bool retVersion = ToolUtil.getVersion(out txtVersion);
                    // Double.Parse uses the current culture, so for example "1.05" becomes 1.05.
                    // Text that does not parse throws to the catch below and ends the check with
                    // false.
                    Double version = Double.Parse(txtVersion);
                    Logger.Debug("retVersion : " + retVersion + ", txtVersion : "
                        + txtVersion + ", version : " + version);

                    //追加ファームウェアバージョン取得
                    String txtSubVersion;
                    bool retSubVersion = ToolUtil.getSubVersion(out txtSubVersion);
                    Double subVersion = Double.Parse(txtSubVersion);
                    Logger.Debug("retSubVersion : " + retSubVersion + ", txtSubVersion : "
                        + txtSubVersion + ", subVersion : " + subVersion);

                    ///// WS-RZ対応、配列指定処理
                    //設定ファイルのタイプカンマ区切り
                    String[] types = LanbeLixMicon.items.onlineUpdate.onlineUpdateType.Split(',');
                    if (types.Length < 1)
                    {
                        types = new String[] { "available" };
                    }
                    if (types.Length == 1 && types[0].Equals(""))
                    {
                        types = new String[] { "available" };
                    }
                    Logger.Debug("types.length : " + types.Length + ", types[0] : " + types[0]);

                    //リージョン判断
                    String region = Language.GetLangText("REGION_CODE");
                    Logger.Debug("region : " + region);

                    //ファームウェア用ファイル読み込み
                    BufFirmwareFileWS.Reload();
                    // Entries are examined in list order. The first one that passes
                    // UpdateNewCheckMethod is handled, and the break below ends the loop.
                    List<SettingFirmwareUpdate> updateList = BufFirmwareFileWS.items.updates.update;

                    foreach (SettingFirmwareUpdate update in updateList)
                    {
                        Logger.Debug("newFWcheck start. id : " + update.id);

                        if (UpdateNewCheckMethod(productId, version, subVersion, types, update))
                        {

                            Logger.Notice("newFW exists. id : " + update.id);

                            if (updateFlg)
                            {
                                Logger.Notice("update execute.");

                                SettingFirmwareRegion regionInfo = null;
                                SettingFirmwareRegion defaultRegionInfo = null;
                                // An exact REGION_CODE match wins, and a later match overwrites an
                                // earlier one. Otherwise the "default" entry is used. If neither
                                // exists, regionInfo stays null and its dereference in
                                // FirmwareUpdateExecuteMethod lands in that method's catch, giving
                                // FAILED.
                                foreach (SettingFirmwareRegion regionCheck in update.regions)
                                {
                                    Logger.Debug("region check. regionInfo : " + regionCheck.value
                                        + ", code : " + Language.GetLangText("REGION_CODE"));
                                    if (regionCheck.value.Equals(Language.GetLangText("REGION_CODE")))
                                    {
                                        Logger.Notice("region execute. regionInfo : " + regionCheck.value);
                                        regionInfo = regionCheck;
                                    }

                                    //デフォルトリージョンを予め取得しておく
                                    if (regionCheck.value.Equals("default"))
                                    {
                                        defaultRegionInfo = regionCheck;
                                    }
                                }

                                //リージョンが該当しない場合はデフォルトリージョンを使う
                                if (regionInfo == null)
                                {
                                    if (defaultRegionInfo != null)
                                    {
                                        Logger.Notice("defaultRegion execute. regionInfo : " + defaultRegionInfo.value);
                                        regionInfo = defaultRegionInfo;
                                    }
                                }

                                FW_UPDATE_RESULT ret_upadteExec = FirmwareUpdateExecuteMethod(regionInfo);
                                switch (ret_upadteExec)
                                {
                                    case FW_UPDATE_RESULT.SUCCESS:
                                        ret = true;
                                        break;
                                    case FW_UPDATE_RESULT.CANCEL:
                                        ret = false;
                                        break;
                                    case FW_UPDATE_RESULT.FAILED:
                                        ret = false;
                                        break;
                                    default:
                                        ret = false;
                                        break;
                                }
                            }
                            else
                            {
                                Logger.Notice("FWcheck executed.");
                                // In check mode a match alone counts as success, without
                                // downloading anything.
                                ret = true;
                            }

                            // Later entries are never considered once one matched, even if they
                            // list a higher version.
                            break;

                        }
                    }

                }
                return ret;

            }
            catch (Exception e)
            {

                Logger.ExceptionError(e);
                return false;
            }

        }
        

        ///---------------------------------------------------
        ///1．処理概要
        ///新ファームウェア有無判断メソッド
        ///
        ///2．パラメータ説明
        ///[I/ ] String productId       機種ID
        ///[I/ ] Double version         ファームウェアバージョン
        ///[I/ ] Double subVersion      追加ファームウェアバージョン
        ///[I/ ] String[] types         アップデートタイプ
        ///[I/ ] SettingFirmwareUpdate update  対象ファームウェアセッティング情報
        ///
        ///3．戻り値
        ///[Boolean正常:true]
        ///
        ///4．備考
        ///
        ///---------------------------------------------------
        private static Boolean UpdateNewCheckMethod(String productId, Double version, Double subVersion, String[] types, SettingFirmwareUpdate update)
        {

            //機種選択
            String infoProductIdsString = update.productId;
            // An entry passes three filters in turn: productId must be one of its comma-separated
            // IDs, its type must be in types, and its "version-subversion" text must be strictly
            // newer than the installed pair.
            String[] infoProductIds = infoProductIdsString.Split(',');
            if (Array.IndexOf(infoProductIds, productId) < 0)
            {
                return false;
            }
            Logger.Debug("infoProductIds.length : "
                + infoProductIds.Length + ", infoProductIds[0] : " + infoProductIds[0]);

            //タイプ選択
            String infoType = update.version.type;
            // Matching is exact and case-sensitive against the configured type strings.
            if (Array.IndexOf(types, infoType) < 0)
            {
                return false;
            }
            Logger.Debug("infoType : " + infoType);

            String[] infoVersions = update.version.text.Split('-');
            // The text must split into exactly two parts, so "1.2" or "1.2-3-4" is rejected.
            if (infoVersions.Length != 2)
            {
                return false;
            }

            Logger.Debug("infoVersions.length : "
                + infoVersions.Length + ", infoVersions[0] : "
                + infoVersions[0] + ", infoVersions[1] : " + infoVersions[1]);

            // A part that does not parse throws out to FirmwareCheckUpdateMethod's catch, which
            // makes the whole check false.
            Double infoVersion = Double.Parse(infoVersions[0]);
            Double infoSubVersion = Double.Parse(infoVersions[1]);

            // Example with installed 1.2 and sub 3: "1.3-0" passes, "1.1-9" fails here, "1.2-4"
            // passes below and "1.2-3" fails below. Since these are doubles, "1.10" equals "1.1".
            if (infoVersion < version)
            {
                return false;
            }

            if (infoVersion == version)
            {
                if (infoSubVersion <= subVersion)
                {
                    return false;
                }
            }

            return true;

        }


        ///---------------------------------------------------
        ///1．処理概要
        /// ファームウェアアップデート実行メソッド
        ///
        ///2．パラメータ説明
        ///[I/ ]SettingFirmwareRegion regionInfo   アップデートリージョン情報
        ///
        ///3．戻り値
        ///[FW_UPDATE_RESULT成功:SUCCESS]
        ///[FW_UPDATE_RESULTキャンセル:CANCEL]
        ///[FW_UPDATE_RESULT失敗:FAILED]
        ///
        ///4．備考
        ///
        ///---------------------------------------------------
        private static FW_UPDATE_RESULT FirmwareUpdateExecuteMethod(SettingFirmwareRegion regionInfo)
        {

            // Runs the steps in order: release note, confirmation dialog, download and extraction
            // form, locating the extracted folder and its installer, and launching it. A user
            // cancel returns CANCEL; every other failure shows ErrorDownloadForm and returns
            // FAILED.
            try
            {

                FW_UPDATE_RESULT ret = FW_UPDATE_RESULT.CANCEL;

                //リリースノートダウンロード
                String updateDir = UPDATE_DIR;
                // The release note is saved in the update folder under the last path segment of
                // its URL.
                String releaseNotePath = updateDir + "/" + Path.GetFileName(regionInfo.release_note);

                if (!OnlineFileDownloadMethod(regionInfo.release_note, releaseNotePath))
                {

                    Logger.Notice("ReleaseNoteDownload failed. releaseNotePath : " + releaseNotePath);

                    // A failed download is tolerated when a copy of the release note from an
                    // earlier run is already on disk.
                    if (!File.Exists(releaseNotePath))
                    {

                        Logger.Notice("ReleaseNoteDownload not found.");

                        ErrorDownloadForm ErrorDownForm = new ErrorDownloadForm();
                        ErrorDownForm.Language = Language;
                        ErrorDownForm.TopMost = true;
                        ErrorDownForm.ShowDialog();

                        return FW_UPDATE_RESULT.FAILED;
                    }

                }
                Logger.Notice("ReleaseNoteDownload success. releaseNotePath : " + releaseNotePath);

                //ダイアログ表示
                if (regionInfo.downloadinfo.reboot)
                {
                    OnlineUpdateForm informDialog = new OnlineUpdateForm();
                    informDialog.IsAdmin = IsAdmin;
                    informDialog.Language = Language;
                    informDialog.TextFilePath = releaseNotePath;
                    informDialog.TopMost = true;
                    informDialog.ShowDialog();

                    INFORMDIALOG_RESULT informSelect = informDialog.InformResult;

                    Logger.Notice("informDialog success. informSelect : " + informSelect);

                    if (informSelect != INFORMDIALOG_RESULT.EXECUTE)
                    {
                        Logger.Notice("Dont Execute Update.");

                        //ダイアログのキャンセル処理
                        return FW_UPDATE_RESULT.CANCEL;
                    }

                    Logger.Notice("Execute Update.");

                }
                else
                {
                    OnlineUpdateForm_NoReboot informDialog_NoReboot = new OnlineUpdateForm_NoReboot();
                    informDialog_NoReboot.IsAdmin = IsAdmin;
                    informDialog_NoReboot.Language = Language;
                    informDialog_NoReboot.TextFilePath = releaseNotePath;
                    informDialog_NoReboot.TopMost = true;
                    informDialog_NoReboot.ShowDialog();

                    INFORMDIALOG_NOREBOOT_RESULT informSelect = informDialog_NoReboot.InformResult;

                    Logger.Notice("informDialog_NoReboot success. informSelect : " + informSelect);

                    if (informSelect != INFORMDIALOG_NOREBOOT_RESULT.EXECUTE)
                    {
                        Logger.Notice("Dont Execute Update.");

                        //ダイアログのキャンセル処理
                        return FW_UPDATE_RESULT.CANCEL;

                    }

                    Logger.Notice("Execute Update.");

                }

                //ダウンロードフォーム表示
                String fileUrl = regionInfo.downloadinfo.binary_url;
                // The archive goes into the update folder, and the form is told to extract into
                // PELNOTIA_DIR and to check against the given checksum type and hash. Its outcome
                // is read from DownloadFirmwareResult after ShowDialog returns.
                String filePath = updateDir + @"/" + Path.GetFileName(regionInfo.downloadinfo.binary_url);
                String fileUnzipDir = PELNOTIA_DIR;
                String checksumType = regionInfo.downloadinfo.checksum.type;
                String checksumHash = regionInfo.downloadinfo.checksum.text;


                DownloadFirmwareForm downloadForm = new DownloadFirmwareForm();
                downloadForm.Language = Language;
                downloadForm.FileURL = fileUrl;
                downloadForm.FilePath = filePath;
                downloadForm.FileUnzipDir = fileUnzipDir;
                downloadForm.ChecksumType = checksumType;
                downloadForm.ChecksumHash = checksumHash;
                downloadForm.TopMost = true;
                downloadForm.ShowDialog();

                DOWNLOADFIRMWARE_RESULT downloadResult = downloadForm.DownloadFirmwareResult;

                // A cancel returns without an error dialog; any result other than SUCCESS or
                // CANCEL shows one.
                if (downloadResult == DOWNLOADFIRMWARE_RESULT.CANCEL)
                {

                    Logger.Notice("download cancel.");

                    //キャンセル処理
                    return FW_UPDATE_RESULT.CANCEL;

                }
                else if (downloadResult != DOWNLOADFIRMWARE_RESULT.SUCCESS)
                {

                    Logger.Notice("download failed.");

                    ErrorDownloadForm ErrorDownForm = new ErrorDownloadForm();
                    ErrorDownForm.Language = Language;
                    ErrorDownForm.TopMost = true;
                    ErrorDownForm.ShowDialog();

                    //処理失敗処理
                    return FW_UPDATE_RESULT.FAILED;
                }

                Logger.Notice("download success.");

                //ファイル存在判定

                String unzipFileName = Path.GetFileNameWithoutExtension(filePath);
                
                // For example an archive named fw_123.zip is expected to have produced the folder
                // PELNOTIA_DIR/fw_123.
                String newFwDir = PELNOTIA_DIR + "/" + unzipFileName;
                if (!Directory.Exists(newFwDir))
                {
                    Logger.Notice("UnzipFile not found.");

                    ErrorDownloadForm ErrorDownForm = new ErrorDownloadForm();
                    ErrorDownForm.Language = Language;
                    ErrorDownForm.TopMost = true;
                    ErrorDownForm.ShowDialog();
                
                    return FW_UPDATE_RESULT.FAILED;

                }
                Logger.Notice("UnzipFile found.");

                //実行ファイルを取得する
                String updatePath = getUpdateExecuteFileName(newFwDir);
                if (updatePath.Equals(""))
                {

                    Logger.Notice("getExeFile failed.");

                    ErrorDownloadForm ErrorDownForm = new ErrorDownloadForm();
                    ErrorDownForm.Language = Language;
                    ErrorDownForm.TopMost = true;
                    ErrorDownForm.ShowDialog();

                    //処理失敗処理
                    return FW_UPDATE_RESULT.FAILED;

                }

                Logger.Notice("execProcess execute. updatePath = " + updatePath);

                //実行ファイル、パラメータ渡して起動
                bool retBatProcess;

                // Starts the installer with "/NoUI:1". The boolean result alone decides between
                // SUCCESS and FAILED.
                retBatProcess = ToolUtil.ExecProcessMethod(updatePath, "/NoUI:1");
                if (!retBatProcess)
                {

                    Logger.Notice("execProcess failed");

                    ErrorDownloadForm ErrorDownForm = new ErrorDownloadForm();
                    ErrorDownForm.Language = Language;
                    ErrorDownForm.TopMost = true;
                    ErrorDownForm.ShowDialog();

                    return FW_UPDATE_RESULT.FAILED;

                }

                Logger.Notice("execProcess finished. result = " + ret);
                return FW_UPDATE_RESULT.SUCCESS;

            }
            catch (Exception e)
            {

                Logger.ExceptionError(e);

                //処理失敗処理
                return FW_UPDATE_RESULT.FAILED;
            }
        }

        private static String getUpdateExecuteFileName(String updateDir)
        {
            // Returns the first top-level file whose extension equals ".exe" by ordinal,
            // case-sensitive comparison, so ".EXE" does not match. Subfolders are not searched.
            // GetFiles does not guarantee an order, so with several .exe files the choice is not
            // fixed. Returns "" when none matches.
            String ret = "";

            String[] fileNames = Directory.GetFiles(updateDir);

            Logger.Notice("getUpdateExecute. updateDir = " + updateDir + ", fileNames = " + fileNames.Length);

            foreach (String fileName in fileNames)
            {

                Logger.Notice("checkFileName. fileName = " + fileName + ", getExt = " + Path.GetExtension(fileName));

                if (Path.GetExtension(fileName).Equals(".exe"))
                {
                    ret = fileName;
                    break;
                }

            }

            return ret;

        }
        ///---------------------------------------------------
        ///1．処理概要
        ///ファームウェア情報XMLダウンロードメソッド
        ///ダウンロード失敗時にはローカルにあるファームウェア情報XMLを返す
        ///
        ///2．パラメータ説明
        ///
        ///3．戻り値
        ///[Boolean成功:true]
        ///[Boolean失敗:false]
        ///
        ///4．備考
        ///
        ///---------------------------------------------------
        static private Boolean FirmwareInfoDownloadMethod()
        {

            try
            {

                // The URL comes from the onlineUpdateURL setting.
                String fileUrl = LanbeLixMicon.items.onlineUpdate.onlineUpdateURL;
                String destinationFilePath = UPDATE_DIR + "/" + "ws_fw_info.xml";
                String tempFilePath = UPDATE_DIR + "/" + "ws_fw_info.xml_temp";

                WebClient webClient = new WebClient();
                // Downloads into a _temp file, then copies it over the real name and deletes the
                // temp file. A download that throws therefore leaves the previous ws_fw_info.xml
                // untouched.
                webClient.DownloadFile(fileUrl, tempFilePath);

                File.Copy(tempFilePath, destinationFilePath, true);
                File.Delete(tempFilePath);

                return true;
            }
            catch (Exception e)
            {

                Logger.ExceptionError(e);

                return false;
            }
        }

        static private Boolean OnlineFileDownloadMethod(String fileURL, String filePath)
        {


            try
            {

                String destinationFilePath = filePath;
                // Same temp-then-copy pattern as FirmwareInfoDownloadMethod, using the caller's
                // path plus "_temp". Any exception is logged and returns false.
                String tempFilePath = filePath + "_temp";

                WebClient webClient = new WebClient();
                webClient.DownloadFile(fileURL, tempFilePath);

                File.Copy(tempFilePath, destinationFilePath, true);
                File.Delete(tempFilePath);

                return true;

            }
            catch (Exception e)
            {

                Logger.ExceptionError(e);
                return false;
            }
        }

        static private void Test_Log_Creat(String message)
        {
            StreamWriter sw;

            // The file is created outside the try block, so an exception there reaches the caller.
            // Failures while writing are swallowed.
            if (!File.Exists(logpath))
            {
                FileStream fc = File.Create(logpath);
                fc.Close();
            }
            try
            {
                // Appends one line, made of the current time, " : " and the message, using the
                // shift_jis encoding.
                sw = new StreamWriter(logpath, true, Encoding.GetEncoding("shift_jis"));
                sw.Write(DateTime.Now);
                sw.Write(" : " + message);
                sw.Write("\r\n");
                sw.Close();
            }
            catch
            {
            }
        }
  
    }
}
