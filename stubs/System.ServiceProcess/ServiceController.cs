// Stand-in for the framework's System.ServiceProcess.ServiceController, which throws NotImplementedException on Mono.
// It is laid only next to the GUI programs that control a service (BralaVio), and under another assembly name
// (System.ServiceProcess.ServiceController.dll): BralaVio's folder is also the Replication service's, and a file named
// System.ServiceProcess.dll there is what mono-service then loads for ServiceBase.
// Only the members the WSUtil code calls are here. A service is one the launcher runs: its state comes from the
// launcher's lock file <drive>/run/<name>.lock (mono-service's pid), and Start/Stop hand on to `wsutil start|stop <name>`
// (the launcher named by WSUTIL_LAUNCHER, on the drive named by SystemDrive).
using System;
using System.Diagnostics;
using System.IO;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    public class ServiceController : IDisposable
    {
        private bool m_StopSent;

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        /// <summary>Running while the process in the lock file lives; StopPending from a Stop until it has gone.</summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (!Alive()) { m_StopSent = false; return ServiceControllerStatus.Stopped; }
                return m_StopSent ? ServiceControllerStatus.StopPending : ServiceControllerStatus.Running;
            }
        }

        /// <summary>The status is read afresh on each call.</summary>
        public void Refresh() { }

        public void Start()
        {
            if (Alive()) throw new InvalidOperationException("An instance of the service is already running.");
            Launcher("start");
        }

        public void Stop()
        {
            if (!Alive()) throw new InvalidOperationException("Cannot stop " + ServiceName + " service on computer '.'.");
            Launcher("stop");
            m_StopSent = true;
        }

        public void Dispose() { }

        private string LockFile
        {
            get { return Environment.GetEnvironmentVariable("SystemDrive") + "/run/" + ServiceName + ".lock"; }
        }

        private bool Alive()
        {
            try
            {
                return Directory.Exists("/proc/" + int.Parse(File.ReadAllText(LockFile).Trim()));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Launcher(string verb)
        {
            var info = new ProcessStartInfo("bash", "\"" + Environment.GetEnvironmentVariable("WSUTIL_LAUNCHER") + "\" " + verb + " " + ServiceName)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["WSUTIL_DRIVE"] = Environment.GetEnvironmentVariable("SystemDrive");
            using (var p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("Cannot " + verb + " service " + ServiceName + ": " + output.Trim());
            }
        }
    }
}
