/*
 * Gathers static helpers for the update tool: reading version values and other settings from INI
 * files, hashing files with MD5, launching programs and an unzip script, and writing to the event
 * log and a local debug log. All INI access goes through the kernel32 bindings in
 * IniFileController, using either the fixed service INI path or a path the caller passes in. The
 * methods share no mutable state. The only shared data are two read-only paths, each computed once
 * from the SystemDrive environment variable. Several methods catch exceptions and report them
 * through a false result or console output instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;

using SelreNex;

namespace OnlineUpdateTool
{
    class ToolUtil
    {
        /// <summary>
        /// Built by plain concatenation, so with SystemDrive set to "C:" the path starts with
        /// "C:/Program Files (x86)/". If the variable is unset, concatenating null leaves the path
        /// beginning with "/".
        /// </summary>
        public static readonly string VerIniLocationPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/ClientUtil_Server/ClientUtil_Service.ini";
        public static readonly string UnzipVBSLocationPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/unzip.vbs";

        /// <summary>
        /// INI読込 成功
        /// </summary>
        public const int INI_SUCCESS = 1;

        /// <summary>
        /// INI読込 失敗
        /// </summary>
        public const int INI_FAILURE = 0;

        /// <summary>
        /// メジャーバージョン取得
        /// </summary>
        /// <param name="version">メジャーバージョン</param>
        /// <returns>true  正常終了
        ///          false 異常終了</returns>
        public static bool getVersion(out string version)
        {
            // Capacity 16 includes the terminating null, so at most 15 characters of the value
            // come back and longer values are truncated.
            StringBuilder sb_st_rdata = new StringBuilder(16);

            // If the file, the HDD section or the Version key is missing, the API copies the
            // default "0.00" into the buffer instead.
            IniFileController.GetPrivateProfileString("HDD", "Version", "0.00", sb_st_rdata, (uint)sb_st_rdata.Capacity, VerIniLocationPath);

            version = sb_st_rdata.ToString();
            // The API's character count is not checked, so the result is true in every case and an
            // absent key shows up only as "0.00".
            return true;
        }

        /// <summary>
        /// マイナーバージョン取得
        /// </summary>
        /// <param name="subVersion">マイナーバージョン</param>
        /// <returns>true  正常終了
        ///          false 異常終了</returns>
        public static bool getSubVersion(out string subVersion)
        {
            subVersion = "";

            StringBuilder sb_st_rdata = new StringBuilder(16);

            // The default carries the "HDD " prefix so that the Replace below turns a missing key
            // into "0.00", matching getVersion's default.
            IniFileController.GetPrivateProfileString("HDD", "Subversion", "HDD 0.00", sb_st_rdata, (uint)sb_st_rdata.Capacity, VerIniLocationPath);

            // Removes every occurrence of "HDD ", so a stored value of "HDD 1.23" becomes "1.23".
            subVersion = sb_st_rdata.ToString().Replace("HDD ", "");

            return true;
        }

        /// <summary>
        /// MD5ハッシュ値を取得
        /// </summary>
        /// <param name="binaryFilePath">MD5ハッシュ値を算出するファイルのパス</param>
        public static bool md5HashMethod(string binaryFilePath, out string md5hash)
        {
            bool result = false;
            FileStream fileStream = null;

            md5hash = "";

            try{
                // FileMode.Open throws if the file does not exist; the catch then leaves md5hash
                // empty and result false.
                fileStream = new FileStream(binaryFilePath, FileMode.Open);
                // BitConverter gives upper-case byte pairs joined by dashes. For example, bytes
                // 0xAB and 0x0C give "AB-0C", which becomes "ab0c", so a full 16-byte MD5 yields
                // 32 lowercase hex characters.
                md5hash = System.BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(fileStream)).ToLower().Replace("-", "");
                result = true;
            }
            catch (Exception exp){
                Logger.ExceptionError(exp);
            }

            // The close sits after the catch, so the file handle is released whether hashing
            // succeeded or threw.
            if(fileStream != null) fileStream.Close();

            return result;
        }

        private static void CopyStream(Stream source, Stream target)
        {
            byte[] buffer = new byte[4096];
            int bytes = 0;

            // Reads up to 4096 bytes per pass until Read returns 0 at end of stream, writing only
            // the count actually read. A 10000-byte source is copied as 4096, 4096 and 1808 bytes.
            while ((bytes = source.Read(buffer, 0, 4096)) > 0) {
                target.Write(buffer, 0, bytes);
            }
        }

        /// <summary>
        /// プロセスの起動
        /// </summary>
        /// <param name="programPath">パスを含む起動処理ファイル</param>
        /// <param name="argument">起動時のパラメータ</param>
        /// <returns>bool値</returns>
        public static bool ExecProcessMethod(string programPath, string argument)
        {
            bool result = false;
            try {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = programPath ;
                info.Arguments = argument;
                info.CreateNoWindow = true;
                // Shell execution lets programPath be a script or document opened by its
                // associated program, not only an executable.
                info.UseShellExecute = true;
                // The started process is not waited on, so true means only that it launched, not
                // that it finished.
                Process.Start(info);
                result = true;
            } catch (Exception exp) {
                Logger.ExceptionError(exp);
            }
            return result;
        }
        /// <summary>
        /// unzipVBSを使用したzipの展開
        /// </summary>
        /// <param name="zipPath">ZIPパッケージファイルパス</param>
        /// <param name="devDir">展開先パス</param>
        /// <returns>true  正常終了
        ///          false 異常終了</returns>
        public static bool ExecUnzipVBSMethod(string zipPath, string devDir)
        {
            bool result = false;

            // Each path is wrapped in double quotes so spaces keep them as two separate arguments,
            // e.g. zipPath C:\a b\p.zip and devDir C:\out give "C:\a b\p.zip" "C:\out".
            try
            {
                //引数作成
                string argument = "\"" + zipPath + "\" \"" + devDir + "\"";

                Process c = new Process();
                // The script itself is the program started, and the zip path and destination are
                // passed to it as its two arguments.
                c.StartInfo.FileName = UnzipVBSLocationPath;
                c.StartInfo.Arguments = argument;
                c.StartInfo.CreateNoWindow = true;
                c.Start();
                // Blocks until the script exits so the extracted files exist before the caller
                // continues; the exit code is not examined, so true means only that the script
                // ran.
                c.WaitForExit();

                result = true;

            }
            catch (Exception exp)
            {
                Logger.ExceptionError(exp);
            }

            return result;

        }

        /// <summary>
        /// INIファイルの内容読込処理
        /// </summary>
        /// <param name="section">セクション</param>
        /// <param name="key">キー</param>
        /// <param name="path">ファイルパス</param>
        /// <param name="refResult">読込文字列</param>
        /// <returns>INI_SUCCESS   正常終了
        ///          INI_FAILURE   異常終了
        /// </returns>
        public static int LoadINI_Str(string section , string key , string path , ref string refResult)
        {
            // 1024 characters including the null terminator; longer values come back truncated.
            StringBuilder outBuff = new StringBuilder(1024);;

            // With an empty default, a missing key and a key whose value is empty both return 0
            // characters. Both cases therefore report INI_FAILURE with refResult empty.
            uint ret = IniFileController.GetPrivateProfileString(section,
                key,
                string.Empty ,
                outBuff ,
                (uint)outBuff.Capacity ,
                path 
                );

            refResult = outBuff.ToString();
            // ret counts the characters copied without the terminator, e.g. value "abc" gives 3
            // and so INI_SUCCESS.
            if(ret != 0) return INI_SUCCESS;
            return INI_FAILURE;
        }

        /// <summary>
        /// INIファイルに値書込処理
        /// </summary>
        /// <param name="section">セクション</param>
        /// <param name="key">キー</param>
        /// <param name="path">ファイルパス</param>
        /// <param name="value">値</param>
        /// <returns>INI_SUCCESS   正常終了
        ///          INI_FAILURE   異常終了
        /// </returns>
        public static int SaveINI_Str(string section,string key,string path,string value)
        {
            // The API returns nonzero on success; passing a null value deletes the key instead of
            // writing it.
            uint ret = IniFileController.WritePrivateProfileString(section,
                key,
                value ,
                path 
                );
            if(ret != 0) return INI_SUCCESS;
            return INI_FAILURE;
        }

        /// <summary>
        /// イベントログ書込み処理
        /// </summary>
        /// <param name="_type">Event種別</param>
        /// <param name="_source">ソース名</param>
        /// <param name="_msg">メッセージ</param>
        /// <param name="_id">EventId</param>
        public static void WriteEventLog(EventLogEntryType _type, string _source, string _msg, int _id)
        {
            // EventLogにエントリします
            try
            {
                // Checking for and creating an event source may need administrative rights. Any
                // exception from these calls or from the write is caught and only printed to the
                // console.
                if (!EventLog.SourceExists(_source))
                {
                    // Registers the source under the Application log so WriteEntry below can use
                    // it.
                    EventLog.CreateEventSource(_source, "Application");
                }
                EventLog.WriteEntry(_source, _msg, _type, _id, 0);

                // Echoed to the console only after WriteEntry succeeded; category is fixed at 0.
                Console.WriteLine("WriteEventLog : Type:" + _type + ",source:" + _source + ",msg:" + _msg + ",id:" + _id);
            }
            catch (Exception exp)
            {
                Console.WriteLine("WriteEventLog : Exception(" + exp.Message + ") occurred.");
            }
        }

        /// <summary>
        /// テキストファイルの作成
        /// </summary>
        /// <param name="message">書込内容</param>
        public static void LogCreat(string message)
        {
            // The relative file name resolves against the process's current working directory.
            if (File.Exists("DebugTool.log") == false)
            {
                FileStream fs;
                // File.Create returns an open stream, which is closed at once so the StreamWriter
                // below can open the file.
                fs = File.Create("DebugTool.log");
                fs.Close();
            }

            try
            {
                // Appends to existing content in Shift_JIS encoding. Each entry is the local time
                // in default format, " : ", the message and CRLF.
                StreamWriter sw = new StreamWriter("DebugTool.log",true,Encoding.GetEncoding("shift_jis"));
                sw.Write(DateTime.Now.ToString());
                sw.Write(" : " + message);
                sw.Write("\r\n");
                sw.Close();
            }
            catch (Exception exp)
            {
                Console.WriteLine("LogCreat : Exception(" + exp.Message + ") occurred.");
            }
        }

    }
}
