/*
 * Gives the backup programs two ways to report status. EventUtil writes entries to the Windows
 * Application event log and creates the event source on first use. ErrorNotify logs a backup-task
 * or replication error or recovery, then sends it to the dashboard through the COM interface
 * IBufController, using its plain call and then its named-pipe call. Failures inside these helpers
 * are caught and never reach the caller; ErrorNotify reports them only through its bool result and
 * an event log entry.
 */
using System;
using System.Runtime.InteropServices;
using RsyncModule;

namespace RsyncModule
{
    public class EventUtil
    {
        /// <summary>
        /// write EventLog
        /// </summary>
        /// <param name="_type">EventLogEntryType type</param>
        /// <param name="_source">EventLog source</param>
        /// <param name="_msg">EventLog message</param>
        /// <param name="_id">EventLog EventId</param>
        public static void WriteEventLog(System.Diagnostics.EventLogEntryType _type, string _source, string _msg, int _id)
        {
            // Any exception here is swallowed, including a failure to create the source, so
            // logging never stops the caller.
            try
            {
                //Event Sourceの有無を調べる
                if (!System.Diagnostics.EventLog.SourceExists(_source))
                {
                    //Event Sourceを作成
                    System.Diagnostics.EventLog.CreateEventSource(_source, "Application");
                }
                // Category is always 0; callers choose only the type, source, text and event ID.
                System.Diagnostics.EventLog.WriteEntry(_source, _msg, _type, _id, (short)0);
            }
            catch (Exception err)
            {
                string message = "Exception occurred (" + err.Message + ")";
            }
        }

        public static void ExceptionError(string _source, Exception inException, int _id)
        {
            string msg = string.Empty;
            int i = 0;
            // Walks the outer exception and then each InnerException, numbering them from 0, so
            // one entry holds the full chain.
            for (Exception e = inException; e != null; e = e.InnerException)
            {
                msg += Environment.NewLine
                    + "Exception (" + i + ") : " + Environment.NewLine
                    + "       Type: " + e.GetType().ToString() + Environment.NewLine
                    + "    Message: " + e.Message + Environment.NewLine
                    + " StackTrace: " + Environment.NewLine
                    + e.StackTrace + Environment.NewLine;
                i++;
            }

            // Written with Information type, the same as Error below.
            Info(_source, msg, _id);
        }

        public static void Error(string _source, string _msg, int _id)
        {
            // Only the text marks this as an error; the entry itself is written with the
            // Information type.
            EventUtil.Info(_source, _msg, _id);
        }

        public static void Warning(string _source, string _msg, int _id)
        {
            EventUtil.WriteEventLog(System.Diagnostics.EventLogEntryType.Warning, _source, _msg, _id);
        }

        public static void Info(string _source, string _msg, int _id)
        {
            EventUtil.WriteEventLog(System.Diagnostics.EventLogEntryType.Information, _source, _msg, _id);
        }

        public static void Success(string _source, string _msg, int _id)
        {
            // Uses SuccessAudit, not Information, as the entry type.
            EventUtil.WriteEventLog(System.Diagnostics.EventLogEntryType.SuccessAudit, _source, _msg, _id);
        }
    }
}


#region ErrorNotify Class
namespace RsyncModule
{
    /// <summary>
    /// BUFを介してDashBoardにエラー通知する
    /// </summary>
    public class ErrorNotify
    {
        /// <summary>
        /// Pipe name passed to the named-pipe notification calls below.
        /// </summary>
        private const string PIPENAME_DASHBOARD = "DASHBOARD_EI";

        /// <summary>
        /// BackupTaskエラーを通知する。
        /// </summary>
        /// <param name="_recovery">エラー状態(True:エラー,false:回復)</param>
        /// <param name="_task_no">バックアップタスク番号</param>
        /// <returns>結果</returns>
        public static bool BackupError(bool _recovery, int _task_no)
        {
            // Stays false if creating the COM object or any call throws, so false covers both a
            // refused and a failed notification.
            bool sts = false;
            string msg;

            // Despite the parameter text above, false here means an error occurred and true means
            // recovery, which matches how Program.cs calls it.
            if (_recovery == false)
            {
                msg = "BackupError(" + _task_no.ToString() + ") occurred";
            }
            else
            {
                msg = "BackupError(" + _task_no.ToString() + ") has recovered";
            }
            // Written before the dashboard attempt, so the event log records the state even when
            // notification fails.
            EventUtil.Info("BackupReplication", msg, 0);


            try
            {
                BufControllerClass objBufController = new BufControllerClass();
                IBufController ibufipc = (IBufController)objBufController;

                // エラーが発生した現在日時を取得
                DateTime occurrenceDatetime = DateTime.Now;
                // 14 digits, year through seconds, with no separators.
                string timestamp = string.Format("{0:yyyyMMddHHmmss}", occurrenceDatetime);

                // DashBoard にエラーを通知
                sts = ibufipc.NotificationError(0, 54, 4, _task_no + 1, _recovery, timestamp);
                // This result overwrites the one from the plain call, so only the named-pipe call
                // decides sts. The dashboard target is _task_no + 1, so task 0 is sent as 1.
                sts = ibufipc.NotificationErrorByPipeName(0, 54, 4, _task_no + 1, _recovery, timestamp, ErrorNotify.PIPENAME_DASHBOARD);

                // Releases the COM reference at once when it is a COM object, rather than waiting
                // for the garbage collector.
                if (Marshal.IsComObject(ibufipc)) Marshal.ReleaseComObject(ibufipc);

                if (sts == false)
                {
                    EventUtil.Error("BackupReplication", "NotificationError failed", 0);
                }

            }
            catch (Exception err)
            {
                string message = "Exception(" + err.Message + ") occurred";
                EventUtil.Error("BackupReplication", message, 0);
            }
            return (sts);
        }

        /// <summary>
        /// ReplicationErrorを通知する
        /// </summary>
        /// <returns>結果</returns>
        public static bool ReplicationError(bool _recovery, bool _eventlog)
        {
            // Same flow as BackupError, but with a fixed target of 0 and no task number in the
            // message.
            bool sts = false;
            string msg;

            if (_recovery == false)
            {
                msg = "ReplicationError occurred";
            }
            else
            {
                msg = "ReplicationError has recovered";
            }
            // _eventlog controls only the event log entry; the dashboard is notified either way.
            if (_eventlog == true)
            {
                EventUtil.Info("BackupReplication", msg, 0);
            }


            try
            {
                BufControllerClass objBufController = new BufControllerClass();
                IBufController ibufipc = (IBufController)objBufController;

                // エラーが発生した現在日時を取得
                DateTime occurrenceDatetime = DateTime.Now;
                string timestamp = string.Format("{0:yyyyMMddHHmmss}", occurrenceDatetime);

                // DashBoard にエラーを通知
                sts = ibufipc.NotificationError(0, 33, 0, 0, _recovery, timestamp);
                // As in BackupError, only this named-pipe call's result reaches sts.
                sts = ibufipc.NotificationErrorByPipeName(0, 33, 0, 0, _recovery, timestamp, ErrorNotify.PIPENAME_DASHBOARD);

                if (Marshal.IsComObject(ibufipc)) Marshal.ReleaseComObject(ibufipc);

                if (sts == false)
                {
                    EventUtil.Error("BackupReplication", "NotificationError failed", 0);
                }

            }
            catch (Exception err)
            {
                string message = "Exception(" + err.Message + ") occurred";
                EventUtil.Error("BackupReplication", message, 0);
            }
            return (sts);



        }
    }



    /// <summary>
    /// Declared as an IDispatch interface under this fixed GUID, so calls go to the COM object by
    /// late-bound dispatch.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("64C67D73-97FE-43dc-98CF-AC18254937C6")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]

    public interface IBufController
    {
        // IBufController インターフェイス

        #region IBufController member

        string GetAcpError();

        /// <summary>
        /// Returns whether the dashboard accepted the notification; ErrorNotify uses it only
        /// through the ByPipeName variant's result.
        /// </summary>
        bool NotificationError(int ei, byte code, int targetType, int target, bool errorRecovery, string occurrenceDateTime);

        string GetAcpErrorByPipeName(string pipeName);

        /// <summary>
        /// Same fields as NotificationError, plus the name of the pipe to send on.
        /// </summary>
        bool NotificationErrorByPipeName(int ei, byte code, int targetType, int target, bool errorRecovery, string occurrenceDateTime, string pipeName);

        #endregion
    }

}
#endregion
