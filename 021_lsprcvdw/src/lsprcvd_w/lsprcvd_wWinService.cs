/*
 * Hosts the worker as the Windows service lsprcvd_w. Main hands an instance to ServiceBase.Run.
 * OnStart runs lsprcvd_main.lsprcvd_start on its own thread and gives it the event log and a stop
 * event. OnStop sets that event and waits for the thread, aborting it after ten seconds. Entries
 * are written under the lsprcvd_w event source set in InitializeComponent.
 */
#region Using directives

using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

#endregion


namespace lsprcvd_w
{
    /// <summary>
    /// Implementation of lsprcvd_wWinService service.
    /// </summary>
    public class lsprcvd_wWinService : ServiceBase
    {

        public ManualResetEvent StopServiceEvent;
        protected Thread workerThread;
        protected lsprcvd_main dellsp;
        private System.Diagnostics.EventLog eventLog;
        private System.ComponentModel.Container components = null;

        static void Main()
        {
            ServiceBase.Run(new lsprcvd_wWinService());
        }

        public lsprcvd_wWinService()
        {
            // This call is required by the Windows.Forms Component Designer.
            bool processSet = false;
            try
            {
                InitializeComponent();
                processSet = true;
            }
            finally
            {
                // If InitializeComponent throws, the base component is disposed before the
                // exception leaves the constructor.
                if(processSet== false)
                    base.Dispose(true);
            };
        }

        /// <summary>
        /// Clean up any resources held by the components.
        /// </summary>
        private void gs()
        {
            if (components != null)
            {
                System.IDisposable disp = (System.IDisposable)components;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
        }

        /// <summary>
        /// Set things in motion so your service can do its work.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            StringBuilder sb = null;
            Exception srEx = null;
            try
            {
                StopServiceEvent = new ManualResetEvent(false);
                dellsp = new lsprcvd_main();
                workerThread = new Thread(new ThreadStart(dellsp.lsprcvd_start));
                // The log and stop event are assigned before Start, so the worker never sees them
                // null.
                dellsp.evlog = this.eventLog;
                dellsp.StopServiceGetEvent = this.StopServiceEvent;

                workerThread.Start();
            }
            catch (Exception ex)
            {
                srEx = ex;
                sb = new StringBuilder();
                sb.AppendLine("********** Unhandled Exception in 'lsprcvd_wWinService::OnStart()' **********");
                sb.AppendLine(srEx.ToString());   // ex.ToString() generates a complete trace back output.
                // OnStart failures are logged with event ID 9999 and rethrown so the service
                // control manager sees the start fail.
                EventLog.WriteEntry("lsprcvd_w", sb.ToString(), EventLogEntryType.Error, 9999);
                throw;
            }
        }

        /// <summary>
        /// Stop this service.
        /// </summary>
        protected override void OnStop()
        {
            bool threadStop = true;
            StopServiceEvent.Set();
            // Join returns true when the worker ends within ten seconds, and it is aborted only
            // otherwise.
            if (workerThread.Join(10000) != threadStop)
                workerThread.Abort(); // This should stop it, temporarily "in limbo" perhaps.
        }

        private void InitializeComponent()
        {
             this.eventLog = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog)).BeginInit();

            // 
            // eventLog
            // 
            this.eventLog.Source = "lsprcvd_w";
            this.CanPauseAndContinue = true;
            this.ServiceName = "lsprcvd_w";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog)).EndInit();
            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                try { gs(); }
                finally { base.Dispose(disposing); }
            }
            else
                base.Dispose(disposing);
        }

    }
}
