/*
 * A static front end forwards messages to the Log singleton, filtering them by a numeric
 * threshold, optionally prefixing a header string and echoing them to the console. Each static
 * method names a Log writer method as a string, and WriteLog calls that method by reflection once
 * the threshold check passes. Building the singleton points Log at a fixed folder under the system
 * drive, with per-application subfolders and file output.
 */
using System;
using System.IO;

namespace SelreNex
{
    public class Logger
    {
        // ログ出力先
        public enum LogDestination
        {
            None = 0,
            File = 1,
            Syslog = 4
        };

        /// <summary>
        /// The path ends with a separator, so Log can append the app name to it directly.
        /// </summary>
        private static readonly string LogLocationPath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/log/";

        // デフォルトログレベル（0=出力なし 9=すべて出力）
        public const int DefaultLogLevel = 5;

        // インスタンスの生成
        private static readonly Logger Singleton = new Logger();
        public static Logger Instance { get { return Singleton; } }
        public static Logger GetInstance() { return Instance; }

        // パブリック
        public static void Error(string inMessage)
        {
            Instance.WriteLog(Log.LogLevel.Error, "WE", inMessage);
        }

        public static void Warning(string inMessage)
        {
            Instance.WriteLog(Log.LogLevel.Warning, "WW", inMessage);
        }

        public static void Notice(string inMessage)
        {
            Instance.WriteLog(Log.LogLevel.Notice, "WN", inMessage);
        }

        public static void Information(string inMessage)
        {
            Instance.WriteLog(Log.LogLevel.Information, "WI", inMessage);
        }

        public static void Debug(string inMessage)
        {
            Instance.WriteLog(Log.LogLevel.Debug, "WD", inMessage);
        }

        /// <summary>
        /// Walks the InnerException chain, numbering each level from 0. A wrapped exception gives
        /// an Exception (0) block for the outer one and an Exception (1) block for the inner one,
        /// each with its type, message and stack trace. All of it is logged as one Error line.
        /// </summary>
        public static void ExceptionError(Exception inException)
        {
            string message = String.Empty;
            int index = 0;
            for (Exception ex = inException; ex != null; ex = ex.InnerException)
            {
                message += Environment.NewLine + "Exception (" + index.ToString() + ") : " + Environment.NewLine +
                           "       Type: " + ex.GetType().ToString() + Environment.NewLine +
                           "    Message: " + ex.Message + Environment.NewLine +
                           " StackTrace: " + Environment.NewLine + ex.StackTrace + Environment.NewLine;
                index++;
            }
            Instance.WriteLog(Log.LogLevel.Error, "WE", message);
        }

        // プライベート
        Log m_Log = Log.GetInstance();
        /// <summary>
        /// A message passes when its Log.LogLevel number is at most this threshold. The default 5
        /// lets Emergency through Notice pass and drops Information, Debug and Trace. Any negative
        /// value blocks every level.
        /// </summary>
        int m_LogLevel = DefaultLogLevel;
        bool m_OutputConsole;
        string m_HeaderString = String.Empty;

        private Logger()
        {
            m_Log.Destination = Log.DestFlag.File;
            m_Log.Directory = LogLocationPath;
            m_Log.NeedAppNameDirectory = true;
        }

        private void WriteLog(Log.LogLevel inLogLevel, string inMethodName, string inMessage)
        {
            if (m_LogLevel >= (int)inLogLevel)
            {
                string headeredMessage = HeaderedMessage(inMessage);

                Type logType = typeof(Log);
                // InvokeMember with one string argument calls the single-string overload of the
                // named Log method. The bool it returns is ignored, so write failures do not reach
                // the caller.
                logType.InvokeMember(inMethodName, System.Reflection.BindingFlags.InvokeMethod,
                                                   null, m_Log, new object[] { headeredMessage });
                
                if (m_OutputConsole)
                {
                    // The console gets the message without the header string.
                    Console.WriteLine(inMessage);
                }
            }
        }

        public void SetLogLevel( int inLogLevel )
        {
            m_LogLevel = inLogLevel;
        }

        public void SetOutputConsole( bool inOutputConsole )
        {
            m_OutputConsole = inOutputConsole;
        }

        public void SetHeaderString( string inHeaderString )
        {
            m_HeaderString = inHeaderString;
        }

        /// <summary>
        /// Only the exact values 0, 1 and 4 are accepted. Anything else, including combined flags
        /// such as 5, is ignored and the current destination stays.
        /// </summary>
        public void SetLogDestination(int inDestination)
        {
            if( inDestination == (int)Log.DestFlag.None || 
                inDestination == (int)Log.DestFlag.File || 
                inDestination == (int)Log.DestFlag.Syslog ){
                    m_Log.Destination = (Log.DestFlag)inDestination;
            }
        }

        private string HeaderedMessage(string inMessage)
        {
            if (!string.IsNullOrEmpty(m_HeaderString))
            {
                return m_HeaderString + " " + inMessage;
            }
            else
            {
                return inMessage;
            }
        }
        
        /// <summary>
        /// Goes through Log.Directory, which clears the cached file so the next write picks one in
        /// the new folder.
        /// </summary>
        public void SetDirectory(string path)
        {
            m_Log.Directory = path;
        }
    }
}
