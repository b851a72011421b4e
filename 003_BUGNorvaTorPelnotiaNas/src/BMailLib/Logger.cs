/*
 * Writes application log messages through a shared instance of the external Log class, filtered by
 * a numeric level. The constructor points that log at a directory named after the executable,
 * under a log folder beside it. Each static level method passes a level and a method name to
 * WriteLog. WriteLog drops the message when its level is above the configured limit, adds the
 * optional header, and calls the named method on the Log object by reflection, optionally echoing
 * to the console. Setters change the level, header, console echo and destination at run time.
 */
using System;
using System.Diagnostics;

using L = BUG.Products.Lib.Util.Log;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    public class Logger
    {
        public enum LogDestination
        {
            None = 0,
            File = 1,
            Syslog = 4
        }

        /// <summary>
        /// A message is written when its level value is at most this number.
        /// </summary>
        public const int DefaultLogLevel = 5;
        private static readonly Logger Singleton = new Logger();

        public static Logger Instance
        {
            get { return Singleton; }
        }
        public static Logger GetInstance()
        {
            return Instance;
        }

        #region Member Variables

        private L m_Log = L.GetInstance();

        private int m_LogLevel = DefaultLogLevel;

        private bool m_OutputConsole = false;

        private string m_HeaderString = string.Empty;

        #endregion

        #region Constructors

        private Logger()
        {
            m_Log.Destination = L.DestFlag.File;
            // Example: an executable at C:\App\Tool.exe logs under C:\App\log\Tool;
            // NeedAppNameDirectory is off because the name is already part of this path.
            m_Log.Directory = PathUtils.Combine(new string[] { PathUtils.GetApplicationFolderPath(), @"log", PathUtils.GetApplicationName() });
            m_Log.NeedAppNameDirectory = false;
        }

        #endregion

        #region Methods

        public static void Error(String inMessage)
        {
            Instance.WriteLog(L.LogLevel.Error, "WE", inMessage);
        }
        public static void Warning(string inMessage)
        {
            Instance.WriteLog(L.LogLevel.Warning, "WN", inMessage);
        }
        public static void Notice(string inMessage)
        {
            // Calls the same WN method as Warning; only the level used for filtering differs.
            Instance.WriteLog(L.LogLevel.Notice, "WN", inMessage);
        }
        public static void Information(string inMessage)
        {
            Instance.WriteLog(L.LogLevel.Information, "WI", inMessage);
        }
        public static void Debug(string inMessage)
        {
            Instance.WriteLog(L.LogLevel.Debug, "WD", inMessage);
        }
        public static void ExceptionError(Exception inException)
        {
            string exceptionMes = string.Empty;
            int level = 0;
            // Walks the InnerException chain, numbering the outermost exception 0, so a wrapped
            // failure logs as blocks (0) and (1), each with its type, message and stack trace.
            for(Exception excep = inException; excep != null; excep = excep.InnerException )
            {
                exceptionMes += Environment.NewLine + 
                                "Exception (" + level.ToString() + ") : " + Environment.NewLine +
                                "       Type: " + excep.GetType().ToString() + Environment.NewLine +
                                "    Message: " + excep.Message + Environment.NewLine +
                                " StackTrace: " + Environment.NewLine + excep.StackTrace + Environment.NewLine;
                level++;
            }
            Instance.WriteLog(L.LogLevel.Error, "WE", exceptionMes);            
        }

        private void WriteLog(L.LogLevel inLogLevel, string inMethodName, string inMessage)
        {
            // With the default limit of 5, a message is written only when (int)inLogLevel is 5 or
            // less.
            if (m_LogLevel >= (int)inLogLevel)
            {
                string message = HeaderedMessage(inMessage);
                Type type = typeof(L);
                // The method is found by name at run time, so a name the Log class lacks fails
                // only when a message is actually written.
                type.InvokeMember(inMethodName, System.Reflection.BindingFlags.InvokeMethod, null, m_Log,
                                  new object[] { message });

                // The console gets the message without the header.
                if (m_OutputConsole) Console.WriteLine(inMessage);
            }
        }
        public void SetLogLevel(int inLogLevel)
        {
            m_LogLevel = inLogLevel;
            // This class's filter and the Log object's own limit are both set from the same
            // number.
            m_Log.LimitLevel = (BUG.Products.Lib.Util.Log.LogLevel)inLogLevel;
        }
        public void SetOutputConsole(bool inOutputConsole)
        {
            m_OutputConsole = inOutputConsole;
        }
        public void SetHeaderString(string inHeaderString)
        {
            m_HeaderString = inHeaderString;
        }
        /// <summary>
        /// Set output destination
        /// </summary>
        /// <param name="inDestination">item in LogDestination(File or Syslog or None) or L.DestFlag</param>
        public void SetLogDestination(Int32 inDestination)
        {
            //Other values leave the destination unchanged.
            if (((LogDestination)inDestination == LogDestination.File) ||
                ((LogDestination)inDestination == LogDestination.Syslog) ||
                ((LogDestination)inDestination == LogDestination.None))
            {
                // Only 0, 1 and 4 are accepted, and each is cast by number to DestFlag.
                m_Log.Destination = (L.DestFlag)inDestination;
            }
        }

        #region Private methods

        private string HeaderedMessage(string inMessage)
        {
            if (!string.IsNullOrEmpty(m_HeaderString))
            {
                // Header and message are joined by one space; with no header the message is
                // returned unchanged.
                return m_HeaderString + " " + inMessage;
            }
            else
            {
                return inMessage;
            }
        }

        #endregion

        #endregion
    }
}
