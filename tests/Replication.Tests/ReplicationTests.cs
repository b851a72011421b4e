using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using LorreRio;
using MiriNex;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "Replication.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSUtil.Tests
{
    /// <summary>
    /// The Replication service through its OnStart against an rsync daemon (Debian's, reached through
    /// RSYNC_CONNECT_PROG so no port is taken), one slot "nas1@share" whose drive is WinBuf (module WinBuf_share).
    /// ls_sonar_w.exe is a script that leaves the hand-made .lsw files as they are. Listeners on BUF_CONTROLLER and
    /// DASHBOARD_EI keep what the service notifies ("I33", "I33 recovery").
    /// </summary>
    public class ReplicationTests
    {
        class Replicator : BralaVio.Service1 { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }
        class Watch : TaskSchedulWatch.Service { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }

        static readonly string Folder = TestDrive.WSUtil + "/Backup_Replication";
        static readonly List<string> notices = new List<string>();

        static ReplicationTests()
        {
            foreach (string pipe in new[] { "BUF_CONTROLLER", "DASHBOARD_EI" }) new Thread(Listen) { IsBackground = true }.Start(pipe);
        }

        static void Listen(object name)
        {
            var pipe = new NamedPipeServerStream((string)name, PipeDirection.InOut, 254, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            while (true)
            {
                pipe.WaitForConnection();
                var stream = new StreamString(pipe);
                if (stream.ReadString() == "ERROR_NOTIFICATION")
                {
                    var ei = (ValbetiaErrorStructDetailSerializable)stream.ReadXML(typeof(ValbetiaErrorStructDetailSerializable));
                    lock (notices) notices.Add((ei.EI == 1 ? "E" : "I") + ei.Code + (ei.ErrorRecovery ? " recovery" : ""));
                }
                pipe.Disconnect();
            }
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150; i++, Thread.Sleep(200)) if (condition()) return true;
            return false;
        }

        /// <summary>A source folder, a daemon module folder, and the files the settings program would write.</summary>
        static string Prepare(string name, bool daemon)
        {
            string src = TestDrive.Path + "/" + name, dst = TestDrive.Path + "/" + name + ".nas";
            Directory.CreateDirectory(src + "/skip");
            Directory.CreateDirectory(dst);
            File.WriteAllText(src + "/old.txt", "old");
            File.WriteAllText(src + "/skip/x.txt", "x");
            File.WriteAllText(Folder + "/Replication.bptl", "No:1\r\nMode:Replication\r\nI_Folder:D:\\" + name + "\r\nO_Folder:nas1@share\r\n");
            File.WriteAllText(Folder + "/ReplicationExclude.eptn", "Path:D:\\" + name + "\\skip\r\n");
            File.WriteAllText(Folder + "/RsyncSetting.ini", "[Retry]\r\nMaxRetry=1\r\nRetryInterval=0\r\nInitCheckRetryCount=0\r\nInitCheckRetryInterval=0\r\n[Option]\r\nTimeout=30\r\n");
            File.WriteAllText(Folder + "/ls_list.lsw", "nas1<>127.0.0.1<>ls2ls<>0<>00:11:22:33:44:55<>932;\r\n");
            File.WriteAllText(Folder + "/replication_dstlist.lsw", "nas1<>share<>WinBuf<>100;\r\n");
            File.WriteAllText(Folder + "/ls_sonar_w.exe", "#!/bin/sh\nexit 0\n");
            Process.Start("chmod", "+x \"" + Folder + "/ls_sonar_w.exe\"").WaitForExit();
            Directory.CreateDirectory(TestDrive.Path + "/cygwin/etc/exclude/Replication");
            File.WriteAllText(TestDrive.Path + "/cygwin/etc/exclude/Replication/Replication_00.eptn", "/skip\0");
            File.WriteAllText(TestDrive.Path + "/cygwin/etc/rsync.passwd", "secret");
            File.WriteAllText(dst + ".conf", "use chroot = false\nuid = root\ngid = root\n[WinBuf_share]\npath = " + dst + "\nread only = false\n");
            File.Delete(Folder + "/Replication.log");
            Environment.SetEnvironmentVariable("RSYNC_CONNECT_PROG", daemon ? "rsync --daemon --config=" + dst + ".conf" : "false");
            return dst;
        }

        static string Log()
        {
            return File.ReadAllText(Folder + "/Replication.log", Encoding.GetEncoding("shift_jis"));
        }

        static string Status()
        {
            return File.ReadAllText(Folder + "/ReplicationStatus.sts");
        }

        [Fact]
        public void OnStartSyncsEverySlotThenReplicatesANewFileAndKeepsTheExcludedOnesOut()
        {
            string dst = Prepare("data", true);
            File.WriteAllText(Folder + "/ReplicationStatus.sts", "System:Error,\r\n");
            var service = new Replicator();
            service.Start();
            try
            {
                Assert.Equal("System:\r\nError:\r\nRunning:\r\nWaiting:\r\n", Status());
                Assert.True(WaitFor(() => File.Exists(dst + "/old.txt") && Log().Contains("[End]/W:0")));
                Assert.False(Directory.Exists(dst + "/skip"));
                File.WriteAllText(TestDrive.Path + "/data/skip/y.txt", "y");
                Thread.Sleep(3000);
                Assert.Equal(1, Count(Log(), "[Start]"));
                File.WriteAllText(TestDrive.Path + "/data/new.txt", "new");
                Assert.True(WaitFor(() => File.Exists(dst + "/new.txt") && Count(Log(), "[End]/W:0") == 2));
                Assert.Equal("System:\r\nError:\r\nRunning:\r\nWaiting:\r\n", Status());
            }
            finally { service.Halt(); }
        }

        static int Count(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
            return n;
        }

        [Fact]
        public void AFailedRunIsRetriedAndRecordedInTheStatusTheLogTheEventLogAndToBufController()
        {
            Prepare("down", false);
            var service = new Replicator();
            service.Start();
            try
            {
                Assert.True(WaitFor(() => Status().Contains("Error:000,")));
                string log = Log();
                Assert.Contains("[Start]/W:0\r\nTaskNo:1\r\n", log);
                Assert.Contains("[Retry]/W:0\r\nTaskNo:1\r\n", log);
                Assert.Contains("error_log\r\nrsync", log);
                Assert.Contains(new EventLog("Application").Entries.Cast<EventLogEntry>(), e => e.Source == "ReplicationError" && e.InstanceId == 1003);
                Assert.True(WaitFor(() => { lock (notices) return notices.Count(n => n == "I33") >= 2; }));
            }
            finally { service.Halt(); }
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method).Invoke(target, args);
        }

        static object New(string type)
        {
            return Activator.CreateInstance(typeof(BralaVio.Service1).Assembly.GetType("BralaVio." + type));
        }

        [Fact]
        public void TheLogTellsWhichSlotsACutOffRunLeftAndTheStatusAndLogFilesKeepTheirForm()
        {
            object list = New("ListFile");
            var events = new RsyncModule.ErrorString();
            events.XML_Reader(Folder + "/err/Replication.xml");
            Directory.SetCurrentDirectory(Folder);
            foreach (var c in new[] {
                new { log = "", result = true, mask = 0u },
                new { log = "[Start]/W:0\r\nTaskNo:3\r\n2026/01/01 0:00:00\r\n", result = false, mask = 4u },
                new { log = "[Start]/W:0\r\nTaskNo:3\r\n2026/01/01 0:00:00\r\n\r\nerror_log\r\n\r\n[End]/W:0\r\n", result = true, mask = 0u },
                new { log = "[Retry]/W:5\r\nTaskNo:2\r\n2026/01/01 0:00:00\r\n\r\nerror_log\r\nx\r\n[End]/W:5\r\n", result = false, mask = 5u } })
            {
                File.WriteAllText("Replication.log", c.log);
                var args = new object[] { 0u, events };
                Assert.Equal(c.result, Call(list, "Replication_Log_check", args));
                Assert.Equal(c.mask, args[0]);
            }

            Assert.True((bool)Call(list, "Replication_Status_Clear"));
            var error = Enum.Parse(list.GetType().GetNestedType("ReplicationStatus"), "TaskError");
            Assert.True((bool)Call(list, "Replication_Status_Add", "002", error));
            Assert.True((bool)Call(list, "Replication_Status_Add", "005", error));
            Assert.Equal("System:\r\nError:002,005,\r\nRunning:\r\nWaiting:\r\n", Status());

            File.WriteAllText("Replication.log", new string('x', 1048577));
            object rsync = New("Rsync");
            Assert.False((bool)Call(rsync, "Rsync_Execute", null, 0, 0, events, new BralaVio.DataList()));
            Assert.Equal(1048577, new FileInfo("Replication_old.log").Length);
            Assert.StartsWith("[Start]/W:0\r\nTaskNo:1\r\n", Log());
            Assert.EndsWith("\r\nerror_log\r\nMake Command failed\r\n[End]/W:0\r\n", Log());
        }

        [Fact]
        public void TaskSchedulWatchLogs2000ForEachTaskWhoseRunInThePreviousHourFailed()
        {
            File.WriteAllText(Folder + "/BackupSchedule.bptl", "Task:Good\r\nF_cnt:1\r\nTask:Bad\r\nF_cnt:1\r\nTask:BadJa\r\nF_cnt:1\r\n");
            DateTime hour = DateTime.Now.AddHours(-1);
            string at = hour.ToString("yyyy/MM/dd ") + hour.Hour + ":05:00";
            Directory.CreateDirectory(TestDrive.Path + "/Windows/tasks");
            File.WriteAllText(TestDrive.Path + "/Windows/tasks/SchedLgU.Txt",
                "\"Good.job\" (Good.bat)\r\n\tFinished " + at + "\r\n\tResult: The task completed with an exit code of (0).\r\n" +
                "\"Bad.job\" (Bad.bat)\r\n\tFinished " + at + "\r\n\tResult: The task completed with an exit code of (1).\r\n" +
                "\"BadJa.job\" (BadJa.bat)\r\n\t完了 " + at + "\r\n\t結果: 終了コード (2).\r\n", Encoding.Unicode);
            var service = new Watch();
            service.Start();
            try
            {
                var check = typeof(TaskSchedulWatch.Service).GetField("Check_Thre", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
                check.GetType().GetField("Log_Read_flag").SetValue(check, true);
                Func<string, bool> logged = task => new EventLog("Application").Entries.Cast<EventLogEntry>().Any(e => e.Source == "TaskScheduleWatch"
                    && e.InstanceId == 2000 && e.Message.Contains("TaskName:" + task + "\r\n"));
                Assert.True(WaitFor(() => logged("Bad") && logged("BadJa")));
                Assert.False(logged("Good"));
            }
            finally { service.Halt(); }
        }
    }
}
