using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using LorreRio;
using MiriNex;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "Backup.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSUtil.Tests
{
    /// <summary>
    /// BackupTaskSync's Main against an rsync daemon on port 873 that the test starts (under /tmp/rsync873.lock,
    /// which every try on that port takes) and the Sonar server started through its OnStart on a port of this run.
    /// </summary>
    public class BackupTests
    {
        class Sonar : lsprcvd_w.lsprcvd_wWinService { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }

        static readonly string Dir = TestDrive.WSUtil + "/Backup_Replication";

        static Process Start(string file, string args)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            return Process.Start(info);
        }

        static Task<ValbetiaErrorStructDetailSerializable> Receive(string pipe)
        {
            var server = ValbetiaNamedPipeServer.CreatePipeServerStream(pipe);
            return Task.Run(() =>
            {
                using (server)
                {
                    server.WaitForConnection();
                    var ss = new StreamString(server);
                    Assert.Equal("ERROR_NOTIFICATION", ss.ReadString());
                    return (ValbetiaErrorStructDetailSerializable)ss.ReadXML(typeof(ValbetiaErrorStructDetailSerializable));
                }
            });
        }

        [Fact]
        public void MainCopiesToTheDaemonAndWithTheDaemonStoppedRetriesListsTheTaskAndTellsBufController()
        {
            string src = TestDrive.Path + "/src/docs", dst = TestDrive.Path + "/dst", etc = TestDrive.Path + "/cygwin/etc";
            Directory.CreateDirectory(src + "/sub");
            Directory.CreateDirectory(dst);
            Directory.CreateDirectory(etc + "/exclude/Backup/Docs");
            File.WriteAllText(src + "/a.txt", "a");
            File.WriteAllText(src + "/sub/b.txt", "b");
            File.WriteAllText(src + "/skip.tmp", "x");
            File.WriteAllText(dst + "/stale.txt", "old");
            File.WriteAllText(etc + "/exclude/Backup/Docs/Backup_00.eptn", "skip.tmp\0");
            File.WriteAllText(etc + "/rsync.passwd", "pw1");
            File.WriteAllText(Dir + "/SetBackupFolder.bpfl", "Label:Docs\r\nPath:C:\\dst\r\nDrive:WinBuf\r\nPassword:pw1\r\n\r\n");
            File.WriteAllText(Dir + "/RsyncSetting.ini", "[Retry]\r\nMaxRetry=1\r\nRetryInterval=0\r\n[Option]\r\nTimeout=30\r\n");
            File.WriteAllText(Dir + "/BackupSchedule.bptl", "Task:Docs\r\nF_cnt:1\r\nSchedul:Now_execute\r\nMode:Overwrite_Diff\r\nOption:LOG,\r\n"
                + "No:1\r\nI_Folder:C:\\src\\docs\r\nO_Folder:" + Environment.MachineName + "@Docs\r\n");
            // The module and user are named as 001 names a WinBuf target: WinBuf_<share>.
            File.WriteAllText(TestDrive.Path + "/rsyncd.secret", "WinBuf_Docs:pw1\n");
            Start("chmod", "600 \"" + TestDrive.Path + "/rsyncd.secret\"").WaitForExit();
            File.WriteAllText(TestDrive.Path + "/rsyncd.conf", "uid = root\ngid = root\nuse chroot = false\n[WinBuf_Docs]\npath = " + dst
                + "\nread only = false\nauth users = WinBuf_Docs\nsecrets file = " + TestDrive.Path + "/rsyncd.secret\n");

            Environment.SetEnvironmentVariable("LS_SONAR_PORT", (23000 + Process.GetCurrentProcess().Id % 5000 + 1).ToString());
            Directory.SetCurrentDirectory(Dir);
            var sonar = new Sonar();
            sonar.Start();
            MethodInfo main = typeof(BackupTaskSync.Rsync).Assembly.EntryPoint;
            Process lockHolder = Start("flock", "/tmp/rsync873.lock sh -c \"echo locked; exec cat\"");
            try
            {
                Assert.Equal("locked", lockHolder.StandardOutput.ReadLine());
                Process daemon = Start("rsync", "--daemon --no-detach --address=127.0.0.1 --port=873 --config=\"" + TestDrive.Path + "/rsyncd.conf\"");
                for (int i = 0; i < 100; i++)
                {
                    try { new TcpClient("127.0.0.1", 873).Close(); break; } catch (SocketException) { Thread.Sleep(100); }
                }
                int ok = (int)main.Invoke(null, new object[] { new[] { "Docs" } });
                daemon.Kill();
                daemon.WaitForExit();

                Assert.Equal(0, ok);
                Assert.Equal("a", File.ReadAllText(dst + "/a.txt"));
                Assert.Equal("b", File.ReadAllText(dst + "/sub/b.txt"));
                Assert.False(File.Exists(dst + "/skip.tmp"));
                Assert.False(File.Exists(dst + "/stale.txt"));
                string log = Assert.Single(Directory.GetFiles(src, "Docs_*.log"));
                Assert.Contains("a.txt", File.ReadAllText(log));

                Task<ValbetiaErrorStructDetailSerializable> buf = Receive("BUF_CONTROLLER"), dashboard = Receive("DASHBOARD_EI");
                int failed = (int)main.Invoke(null, new object[] { new[] { "Docs" } });
                Assert.Equal(1, failed);
                Assert.Contains("Docs", File.ReadAllLines(Dir + "/ErrorTaskList.bptl"));
                Assert.True(buf.Wait(30000) && dashboard.Wait(30000));
                foreach (var notice in new[] { buf.Result, dashboard.Result })
                {
                    Assert.Equal(new object[] { 0, (byte)54, TargetType.Task, 1, false },
                        new object[] { notice.EI, notice.Code, notice.TargetType, notice.Target, notice.ErrorRecovery });
                }
                string runs = File.ReadAllText(Assert.Single(Directory.GetFiles(src, "Docs_*.log").Where(f => f != log)));
                Assert.Contains("[Retry]", runs);
                Assert.Contains("Connection refused", runs);
                Assert.Contains(new EventLog("Application").Entries.Cast<EventLogEntry>(),
                    e => e.Source == "BackupTaskSync" && e.InstanceId == 10002 && e.Message.Contains("[Docs] Error"));
            }
            finally
            {
                lockHolder.StandardInput.Close();
                lockHolder.WaitForExit();
                sonar.Halt();
            }
        }

        [Fact]
        public void ARetryWaitClearedWithoutBeingWaitedOnEndsQuietly()
        {
            // As the Replication service's retry loop does when stopping: the wait is set, not started, and cleared, and
            // its timeout still comes (called here as the timer calls it).
            var wait = new RsyncModule.SleepTimer();
            wait.SetTimer(60000);
            wait.ClearTimer();
            typeof(RsyncModule.SleepTimer).GetMethod("TimeOutCallback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wait, new object[] { wait });
        }

        [Fact]
        public void AWaitWhoseTimeoutComesBeforeItIsWaitedOnReportsTheTimeout()
        {
            var wait = new RsyncModule.SleepTimer();
            wait.SetTimer(10);
            Thread.Sleep(500);
            Assert.True(wait.StartTimer());
        }

        [Fact]
        public void ErrorCodeCheckPassesWarningsAndFailsOnEachErrorClassWithItsEvent()
        {
            var messages = new RsyncModule.ErrorString();
            Assert.True(messages.XML_Reader(Dir + "/err/BackupTaskSync.xml"));
            var rsync = new BackupTaskSync.Rsync();
            rsync.xml_copy(messages);
            rsync.List_Data.My_Folder_Path = new[] { "C:\\src" };
            rsync.List_Data.Send_Host_Name = new[] { "nas@Docs" };
            MethodInfo check = typeof(BackupTaskSync.Rsync).GetMethod("Error_Code_Check", BindingFlags.NonPublic | BindingFlags.Instance);
            var cases = new[]
            {
                Tuple.Create("rsync error: some files/attrs were not transferred (see previous errors) (code 23)", true, 2),
                Tuple.Create("rsync: send_files failed to open \"/src/a.txt\": Permission denied (13)", true, 2),
                Tuple.Create("rsync warning: some files vanished before they could be transferred (code 24)", true, 1),
                Tuple.Create("file has vanished: \"/src/b.txt\"", true, 1),
                Tuple.Create("directory has vanished: \"/src/sub\"", true, 1),
                Tuple.Create("rsync error: error in rsync protocol data stream (code 12) at io.c(232)", false, 17),
                Tuple.Create("rsync: writefd_unbuffered failed to write 4 bytes to socket [sender]: Broken pipe (32)", false, 17),
                Tuple.Create("rsync: read error: Connection reset by peer (104)", false, 17),
                Tuple.Create("rsync error: timeout in data send/receive (code 30) at io.c(204)", false, 4),
                Tuple.Create("[sender] io timeout after 60 seconds -- exiting", false, 4),
                Tuple.Create("@ERROR: auth failed on module test", false, 5),
                Tuple.Create("@ERROR: chdir failed", false, 21),
                Tuple.Create("rsync: failed to connect to 127.0.0.1 (127.0.0.1): Connection refused (111)", false, 3),
            };
            foreach (var c in cases)
            {
                rsync.error_log = c.Item1 + "\r\n";
                Assert.Equal(c.Item2, (bool)check.Invoke(rsync, null));
                EventLogEntry last = new EventLog("Application").Entries.Cast<EventLogEntry>().Last();
                Assert.Equal(c.Item3, (int)last.InstanceId);
                Assert.Contains(c.Item1, last.Message);
            }
            // One error line among warnings fails the run.
            rsync.error_log = cases[0].Item1 + "\r\n" + cases[11].Item1 + "\r\n" + cases[3].Item1 + "\r\n";
            Assert.False((bool)check.Invoke(rsync, null));
        }
    }
}
