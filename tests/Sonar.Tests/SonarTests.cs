using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "Sonar.Tests")]

namespace WSUtil.Tests
{
    /// <summary>
    /// The lsprcvd_w service started in this process through its OnStart, and ls_sonar_w.exe started from the
    /// Backup_Replication folder as 001 starts it (by its bare name, stderr read), on a port of this test run.
    /// </summary>
    public class SonarTests : IDisposable
    {
        class Server : lsprcvd_w.lsprcvd_wWinService { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }

        static readonly string Dir = TestDrive.WSUtil + "/Backup_Replication";
        static readonly string Port = (23000 + Process.GetCurrentProcess().Id % 5000).ToString();
        readonly Server server = new Server();

        public SonarTests()
        {
            Environment.SetEnvironmentVariable("LS_SONAR_PORT", Port);
            File.WriteAllText(Dir + "/SetBackupFolder.bpfl",
                "Label:Docs\r\nPath:C:\\Backup\\Docs\r\nDrive:WinBuf\r\nPassword:pw1\r\n\r\nLabel:Photo\r\nPath:C:\\Backup\\Photo\r\nDrive:WinBuf\r\nPassword:pw2\r\n\r\n");
            Directory.SetCurrentDirectory(Dir);
            server.Start();
            for (int i = 0; ; i++)
            {
                try { using (var tcp = new System.Net.Sockets.TcpClient("127.0.0.1", int.Parse(Port))) break; }
                catch (System.Net.Sockets.SocketException) { if (i == 100) throw; System.Threading.Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            server.Halt();
        }

        static string Sonar(string args)
        {
            var proc = new Process();
            proc.StartInfo.FileName = "ls_sonar_w.exe";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.StandardErrorEncoding = Encoding.UTF8;
            proc.StartInfo.Arguments = args;
            proc.Start();
            string err = proc.StandardError.ReadToEnd();
            proc.WaitForExit();
            return err;
        }

        static string[] Lines(string file)
        {
            return File.ReadAllLines(Dir + "/" + file, Encoding.UTF8);
        }

        [Fact]
        public void DiscoverFindsThisHostByBroadcastAndByAddress()
        {
            foreach (string args in new[] { "-b -a", "-i 127.0.0.1 -a" })
            {
                File.Delete(Dir + "/ls_list.lsw");
                Assert.Equal("", Sonar(args));
                string line = Assert.Single(Lines("ls_list.lsw"));
                string[] f = line.Split(new[] { "<>" }, StringSplitOptions.None);
                Assert.Equal(Environment.MachineName, f[0]);
                Assert.Matches("^[0-9A-F]{2}(:[0-9A-F]{2}){5}$", f[4]);
                Assert.EndsWith(";", line);
            }
        }

        [Fact]
        public void ShareListsTheWinBufSharesThePasswordOpens()
        {
            Assert.Equal("", Sonar("-i 127.0.0.1 -s -p \"pw2\""));
            foreach (string file in new[] { "backup_dstlist.lsw", "replication_dstlist.lsw" })
            {
                string line = Assert.Single(Lines(file));
                Assert.StartsWith(Environment.MachineName + "<>Photo<>WinBuf<>", line);
            }
        }

        [Fact]
        public void WrongPasswordAndHostsWithoutSonarFailOnStderr()
        {
            Assert.Contains("refused", Sonar("-i 127.0.0.1 -s -p wrong"));
            Environment.SetEnvironmentVariable("LS_SONAR_PORT", (int.Parse(Port) + 1).ToString());
            try
            {
                Assert.Contains("no reply", Sonar("-i 127.0.0.1 -a"));
                Assert.Contains("unknown host", Sonar("-i no-such-host.invalid -a"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LS_SONAR_PORT", Port);
            }
        }

        [Fact]
        public unsafe void ReplyHeaderCheckRefusesWrongCommandMacAndVersion()
        {
            Type module1 = Assembly.Load("ls_sonar_w").GetType("Module1");
            MethodInfo make = module1.GetMethod("makeACPHeader", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo ntoh = module1.GetMethod("ntoh_ACPHeader", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo check = module1.GetMethod("check_RcvACPHeader", BindingFlags.Static | BindingFlags.NonPublic);
            byte[] mac = { 2, 0, 0, 0, 0, 1 };
            byte[] hdr = new byte[44];
            fixed (byte* m = mac)
            fixed (byte* h = hdr)
            {
                object pm = (IntPtr)m, ph = (IntPtr)h;  // Mono takes a pointer argument of Invoke as IntPtr
                Func<ushort, uint, int> checkAs = (command, version) => (int)check.Invoke(null, new object[] { version, command, 0x7f000001u, pm, ph });
                Assert.Equal(0, (int)make.Invoke(null, new object[] { 0x100u, (ushort)1, 0x7f000001u, pm, ph }));
                ntoh.Invoke(null, new object[] { ph });
                *(ushort*)(h + 10) |= 0x8000;
                Assert.Equal(0, checkAs(1, 0x100));
                Assert.Equal(-6, checkAs(2, 0x100));
                Assert.Equal(-6, checkAs(1, 0x200));
                h[17] ^= 1;
                Assert.Equal(-6, checkAs(1, 0x100));
            }
        }
    }
}
