/*
 * A process-wide singleton appends timestamped, level-tagged lines to size-limited, numbered .log
 * files in a per-application folder. Emergency through Notice messages are also sent to the
 * Windows event log through EventUtil. Every write goes through WriteLine, which builds the line
 * header and then, under a lock, resolves the target file through FindFile and appends to it with
 * retries. The chosen path is cached in fileName_, and the setters for directory, app-folder use,
 * size limit and file count clear it so the next write searches again. Rotation relies on
 * FileUtil: the newest file is reused until it exceeds the size limit, then the first free number
 * is taken, and once every number is used the oldest file is deleted.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace SelreNex
{
    public class Log
        {
            /// <summary>
            /// WriteLine writes to a file only when the File bit is set, so File combined with
            /// other bits still writes.
            /// </summary>
            [Flags]
            public enum DestFlag
            {
                None = 0x00,
                File = 0x01,
                Syslog = 0x04
            };

            /// <summary>
            /// Severity in syslog order, where a lower number is more severe. Logger compares its
            /// numeric threshold against these values. Startup sits below Emergency, so it passes
            /// any non-negative threshold.
            /// </summary>
            public enum LogLevel
            {
                Startup = -1,
                
                Emergency = 0,      //  System is unusable.
                Alert = 1,          //  Action Must be taken Immediately.
                Critical = 2,       //  Critical conditions.
                Error = 3,          //  Error conditions.
                Warning = 4,        //  Warning conditions.
                Notice = 5,         //  Normal but significant condition. ( Default )
                Information = 6,    //  Informational Message.
                Debug = 7,          //  Debug-Level Message.
                Trace = 8           //  Trace-Level Message.
            };

            /// <summary>
            /// A failed append is retried: the first attempt plus five more, six in all, with a 100
            /// ms sleep after each failure, all while the lock is held.
            /// </summary>
            private const int	WriteRetryMaxCount = 5;
            private const int	WriteRetryIntervalMilliSec = 100;
            /// <summary>
            /// Created when the type is first used. The constructor is private, so GetInstance, Ins
            /// and Inst all return this one object.
            /// </summary>
            static Log			sSingleton = new Log();						// 実体生成
            /// <summary>
            /// Cached full path of the current log file. An empty value means FindFile must search
            /// the folder again.
            /// </summary>
            string				fileName_ = "";

            private string			directory_;
            private bool				needAppNameDirectory_;
            private string			appName_;
            /// <summary>
            /// Size limit in megabytes. FindFile multiplies it by 1024*1024, so the default 2 rolls
            /// a file once it exceeds 2,097,152 bytes.
            /// </summary>
            private int					maxFileSize_;
            private int					maxFileNum_;
            private DestFlag		dest_;
            private string        LogFileExtension = "log";
            
            private int mDumpPMCounter = 0;

            /// <summary>
            /// The defaults are a log folder under the user's Personal folder and an app name taken
            /// from the AppDomain friendly name without its extension. That app name also serves as
            /// the event log source.
            /// </summary>
            private Log()
            {
                // 設定初期化
                directory_			= Environment.GetFolderPath( Environment.SpecialFolder.Personal ) + "/log/";
                needAppNameDirectory_ = true;
                appName_			= Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
                maxFileSize_		= 2;	// 2Mbytes
                maxFileNum_			= 10;
                dest_				= DestFlag.File;
            }

            // シングルトンインスタンス取得
            public static Log GetInstance()
            {
                return sSingleton;
            }

            public static Log Ins()
            {
                return sSingleton;
            }

            public static Log Inst
            {
                get{return sSingleton;}
            }

            // 設定うんぬん
            public string Directory
            {
                get {return directory_;}
                // Clearing fileName_ makes the next write choose a file in the new location
                // instead of appending to the old one.
                set {directory_ = value; fileName_ = "";}
            }

            /// <summary>
            /// Restores the constructor's default folder. fileName_ is left as is, so a file
            /// already chosen stays in use until FindFile replaces it.
            /// </summary>
            public void ResetDirectory() {
                directory_ = Environment.GetFolderPath( Environment.SpecialFolder.Personal ) + "/log/";
            }


            public bool NeedAppNameDirectory
            {
                get {return needAppNameDirectory_;}
                set {needAppNameDirectory_ = value; fileName_ = "";}
            }

            public int MaxFileSize
            {
                get {return maxFileSize_;}
                set { maxFileSize_ = value; fileName_ = "";}
            }

            public int MaxFileNum
            {
                get {return maxFileNum_;}
                set {maxFileNum_ = value; fileName_ = "";}
            }

            public DestFlag Destination
            {
                get {return dest_;}
                set {dest_ = value;}
            }

            // ログ出力関数。LogLevelに応じて、重要度別に出力します。
            public bool WS(string line)
            {
                return WriteLine(LogLevel.Startup, line);
            }
            public bool WS(string inFormat, params Object[] inParams )
            {
                // The format overloads run String.Format before logging, so a malformed format
                // string throws here instead of being written.
                return WS(String.Format(inFormat, inParams));
            }

            public bool WEm(string line)
            {
                // Emergency through Notice also go to the event log. Because of &&, the event
                // write is skipped when the file write fails. The result equals the file result,
                // since WriteEvent returns true.
                return WriteLine(LogLevel.Emergency, line) && WriteEvent(LogLevel.Emergency, line);
            }
            public bool WEm(string inFormat, params Object[] inParams)
            {
                return WEm(String.Format(inFormat, inParams));
            }

            public bool WA(string line)
            {
                return WriteLine(LogLevel.Alert, line) && WriteEvent(LogLevel.Alert, line);
            }
            public bool WA(string inFormat, params Object[] inParams)
            {
                return WA(String.Format(inFormat, inParams));
            }

            public bool WC(string line)
            {
                return WriteLine(LogLevel.Critical, line) && WriteEvent(LogLevel.Critical, line);
            }
            public bool WC(string inFormat, params Object[] inParams)
            {
                return WC(String.Format(inFormat, inParams));
            }

            public bool WE(string line)
            {
                return WriteLine(LogLevel.Error, line) && WriteEvent(LogLevel.Error, line);
            }
            public bool WE(string inFormat, params Object[] inParams)
            {
                return WE(String.Format(inFormat, inParams));
            }

            public bool WW(string line)
            {
                return WriteLine(LogLevel.Warning, line) && WriteEvent(LogLevel.Warning, line);
            }
            public bool WW(string inFormat, params Object[] inParams)
            {
                return WW(String.Format(inFormat, inParams));
            }

            public bool WN(string line)
            {
                return WriteLine(LogLevel.Notice, line) && WriteEvent(LogLevel.Notice, line);
            }
            public bool WN(string inFormat, params Object[] inParams)
            {
                return WN(String.Format(inFormat, inParams));
            }

            public bool WI(string line)
            {
                return WriteLine(LogLevel.Information, line);
            }
            public bool WI(string inFormat, params Object[] inParams)
            {
                return WI(String.Format(inFormat, inParams));
            }

            public bool WD(string line)
            {
                return WriteLine(LogLevel.Debug, line);
            }
            public bool WD(string inFormat, params Object[] inParams)
            {
                return WD(String.Format(inFormat, inParams));
            }

            public bool WT(string line)
            {
                return WriteLine(LogLevel.Trace, line);
            }
            public bool WT(string inFormat, params Object[] inParams)
            {
                return WT(String.Format(inFormat, inParams));
            }


            /// <summary>
            /// Adds the same tag LevelStr uses and sets the event id to the level number. Every
            /// entry is written with entry type Information whatever the severity, using appName_
            /// as the source.
            /// </summary>
            private bool WriteEvent(LogLevel level, string msg)
            {
                bool result = true;
                int id = 0;

                switch(level) {
                case LogLevel.Emergency:
                    msg = "[Em] " + msg;
                    id = 0;
                    break;
                case LogLevel.Alert:
                    msg = "[A] " + msg;
                    id = 1;
                    break;
                case LogLevel.Critical:
                    msg = "[C] " + msg;
                    id = 2;
                    break;
                case LogLevel.Error:
                    msg = "[E] " + msg;
                    id = 3;
                    break;
                case LogLevel.Warning:
                    msg = "[W] " + msg;
                    id = 4;
                    break;
                case LogLevel.Notice:
                    msg = "[N] " + msg;
                    id = 5;
                    break;
                }
                
                EventUtil.WriteEventLog(EventLogEntryType.Information, appName_, msg, id);
                return result;
            }

            // WriteLine 処理
            // Lockしてから出力を行う
            private bool WriteLine(LogLevel level, string line)
            {
                bool result = false;

                // 時間付加
                DateTime now = DateTime.Now;
                string line_head;
                
                // プロセスメモリ情報の追加
                if ( (mDumpPMCounter % 10) == 0 ) {
                    long pm = Process.GetCurrentProcess().WorkingSet64 / 1024;
                    // The header is the timestamp to milliseconds, the thread id in parentheses,
                    // the level tag, then the working set in KB. For example, a 12345 KB working
                    // set appears as <12,345.00> under an en-US culture.
                    line_head = now.ToString("yyyy/MM/dd HH:mm:ss:fff") + ThreadStr() + ":" + LevelStr(level) + "<" + pm.ToString("N") + "> ";
                }
                else {
                    line_head = now.ToString("yyyy/MM/dd HH:mm:ss:fff") + ThreadStr() + ":" + LevelStr(level) + " ";
                }

                // Without the File bit, nothing is written and false is returned.
                if ((dest_ & DestFlag.File) != 0)
                {
                    // 出力先のディレクトリ
                    string outputDirectory = directory_;
                    if (needAppNameDirectory_)
                    {
                        // The app name is appended without a separator, so directory_ needs its
                        // own trailing separator. FileUtil adds one after the app name when it
                        // builds file paths.
                        outputDirectory += appName_;
                    }

                    // The lock serializes folder creation, file choice and the append across
                    // threads sharing the singleton, so only one thread at a time reads and
                    // rotates fileName_.
                    lock (this)
                    {

                        MakeLogDirectory(outputDirectory);

                        string filenameFull;
                        filenameFull = FindFile(outputDirectory);

                        int retryCount = 0;
                        do
                        {
                            // 書き込む
                            try
                            {
                                // The file is opened in Append mode for each line and closed right
                                // away, so no handle is kept between writes. If FindFile returned
                                // an empty path, every attempt throws and the call returns false
                                // after the retries.
                                FileStream stream = new FileStream(filenameFull, FileMode.Append, FileAccess.Write);
                                StreamWriter writer = new StreamWriter(stream);
                                String s = line_head + line;
                                writer.WriteLine(s);
                                writer.Close();
                                stream.Close();

                                // ここまで来たなら書き込めている
                                result = true;
                            }
                            catch{
                                // 失敗してもエラーを返さない
                            }
                            
                            //-----------------------------------------
                            // 書き込めてたらくるーぷ脱出
                            if ( result == true ) 
                            {
                                break;
                            }
                            // スリープ
                            System.Threading.Thread.Sleep(WriteRetryIntervalMilliSec);
                        } while (retryCount++ < WriteRetryMaxCount);

                    } // lock (this)
                }

                return result;
            }

            /// <summary>
            /// Creates the folder on first use, including any missing parents, and reports it on
            /// the console. Exceptions from creation are not caught here and propagate out of
            /// WriteLine.
            /// </summary>
            private void MakeLogDirectory( string outputDirectory )
            {
                // 存在しない場合は、作成する
                if (!System.IO.Directory.Exists(outputDirectory))
                {
                    System.IO.Directory.CreateDirectory(outputDirectory);
                    Console.WriteLine("{0} was created successfully at {1}.", outputDirectory, System.IO.Directory.GetCreationTime(outputDirectory));
                }
            }

            /// <summary>
            /// Picks the file to append to. It uses the cached name, or else the newest .log file
            /// in the folder. If that file is missing or over the size limit, it takes the first
            /// free numbered name. If all maxFileNum names exist, it deletes the oldest file by
            /// write time and reuses its name. Example with a limit of 10: 0.log to 9.log exist and
            /// the newest is too big, so FindNewFileName returns empty and the oldest, say 3.log,
            /// is deleted and written next.
            /// </summary>
            private string FindFile( string outputDirectory )
            {
                // ファイルが決まってないなら見つける
                if (fileName_.Length <= 0)
                {
                    fileName_ = FileUtil.FindNewestFileName(outputDirectory, LogFileExtension);
                }

                // ファイルがなくてもエラー返さない
                FileInfo fi = null;
                try
                {
                    // new FileInfo throws on an empty path, leaving fi null, which the test below
                    // treats like a missing file.
                    fi = new FileInfo(fileName_);
                }
                catch
                {
                    // 存在しない場合は、気にしない
                }

                // ファイルのサイズが大きすぎたらもう1回改めで探す
                if ((fi == null) || ( ! fi.Exists) || (fi.Length > maxFileSize_ * 1024 * 1024))
                {
                    fileName_ = FileUtil.FindNewFileName(outputDirectory, LogFileExtension, maxFileNum_);

                    // 新規ファイルが作れないなら古いのから消して作る
                    if (fileName_.Length <= 0)
                    {
                        fileName_ = FileUtil.FindOldestFileName(outputDirectory, LogFileExtension);
                        try
                        {
                            // After a failed delete, the empty name reaches WriteLine, and every
                            // attempt for that line fails.
                            File.Delete(fileName_);
                        }
                        catch
                        {
                            // ログを消せなくても、とりあえずログはガンガン出すのでファイル名を空にしておく。
                            fileName_ = "";
                        }
                    }
                }

                return fileName_;
            }
            
            /// <summary>
            /// Gives the short tag placed on each file line. Startup has no case, so it falls to
            /// the default and shows as [?].
            /// </summary>
            private string LevelStr(LogLevel level)
            {
                switch (level)
                {
                    case LogLevel.Emergency:
                        return "[Em]";
                    case LogLevel.Alert:
                        return "[A]";
                    case LogLevel.Critical:
                        return "[C]";
                    case LogLevel.Error:
                        return "[E]";
                    case LogLevel.Warning:
                        return "[W]";
                    case LogLevel.Notice:
                        return "[N]";
                    case LogLevel.Information:
                        return "[I]";
                    case LogLevel.Debug:
                        return "[D]";
                    case LogLevel.Trace:
                        return "[T]";
                    default:
                        return "[?]";
                }
            }

            /// <summary>
            /// Puts the managed thread id in parentheses so that interleaved lines from several
            /// threads can be told apart.
            /// </summary>
            private string ThreadStr()
            {
                return "(" + Convert.ToString(Thread.CurrentThread.ManagedThreadId) + ")";
            }

    } // class Log
}
