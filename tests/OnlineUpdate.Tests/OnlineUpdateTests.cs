using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using LanbeLixLibrary;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "OnlineUpdate.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSUtil.Tests
{
    /// <summary>
    /// The firmware web server (Python's http.server on 127.0.0.1:8101, serving a folder of the drive) and the
    /// IxmeRel hardware server that gives the product id; micon.xml points at the server.
    /// </summary>
    public class FirmwareServer : IDisposable
    {
        class Hardware : IxmeRel.Service { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }

        public const string Url = "http://127.0.0.1:8101/";
        public static readonly string Root = TestDrive.Path + "/www/";
        public static string ProductId;
        readonly Hardware hardware = new Hardware();
        readonly Process http;

        public FirmwareServer()
        {
            Directory.CreateDirectory(Root);
            File.Copy("WSFW_1.10.zip", Root + "WSFW_1.10.zip", true);
            File.WriteAllText(Root + "note_us.txt", "WS firmware 1.10\n");
            http = Process.Start(new ProcessStartInfo("python3", "-m http.server 8101 --bind 127.0.0.1") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardError = true });
            for (int i = 0; i < 50; i++, System.Threading.Thread.Sleep(200))
                try { new WebClient().DownloadString(Url + "note_us.txt"); break; } catch (WebException) { }
            Assert.False(http.HasExited, "port 8101 is taken");
            hardware.Start();
            new QuaviMex.PriteTorClass().getProductID(out ProductId);
            var micon = new LanbeLixMiconDyn("micon.xml");
            micon.items.onlineUpdate.onlineUpdateURL = Url + "ws_fw_info.xml";
            micon.Save();
        }

        public void Dispose()
        {
            hardware.Halt();
            http.Kill();
        }
    }

    /// <summary>
    /// OnlineUpdateTool.exe run as the NAS runs it (from micon/bin, with Mono), its windows answered by clicks.
    /// </summary>
    public class OnlineUpdateTests : IClassFixture<FirmwareServer>
    {
        static string Bin { get { return TestDrive.WSUtil + "/micon/bin"; } }
        static readonly string Installed = TestDrive.Path + "/ExampleVendor/WSFW_1.10";
        static readonly string InstallerLog = TestDrive.Path + "/run/installer.log";

        static string Md5(string path)
        {
            using (var stream = File.OpenRead(path)) return BitConverter.ToString(MD5.Create().ComputeHash(stream)).Replace("-", "").ToLower();
        }

        /// <summary>ws_fw_info.xml offering 1.10 with a region "us" (the language file's REGION_CODE) and a default one.</summary>
        static void Offer(string productIds, string version, string usChecksum, string defaultChecksum)
        {
            string region = "<region value=\"{0}\"><release_note>" + FirmwareServer.Url + "note_us.txt</release_note><downloadinfo type=\"zip\">"
                + "<checksum type=\"md5\">{1}</checksum><binary_url>" + FirmwareServer.Url + "WSFW_1.10.zip</binary_url><reboot>false</reboot></downloadinfo></region>";
            File.WriteAllText(FirmwareServer.Root + "ws_fw_info.xml", "<nasUpdateInfo><updates><update id=\"1\"><productId>" + productIds
                + "</productId><version type=\"available\">" + version + "</version>" + string.Format(region, "default", defaultChecksum)
                + string.Format(region, "us", usChecksum) + "</update></updates></nasUpdateInfo>");
        }

        static void Install(string version, string subversion)
        {
            File.WriteAllText(TestDrive.WSUtil + "/ClientUtil_Server/ClientUtil_Service.ini", "[HDD]\nVersion=" + version + "\nSubversion=HDD " + subversion + "\n");
        }

        static SettingMiconOnlineUpdate Flags(Action<SettingMiconOnlineUpdate> change = null)
        {
            var micon = new LanbeLixMiconDyn("micon.xml");
            if (change != null) { change(micon.items.onlineUpdate); micon.Save(); }
            return micon.items.onlineUpdate;
        }

        /// <summary>
        /// Runs the program and clicks each named button when it shows, once a second until it has gone twice in a row:
        /// xdotool fails when a window goes away while it searches, and a click can come before the window takes it.
        /// </summary>
        static void Run(string function, params string[] buttons)
        {
            using (var program = Process.Start(new ProcessStartInfo("mono", "OnlineUpdateTool.exe " + function) { WorkingDirectory = Bin, UseShellExecute = false }))
            {
                foreach (string button in buttons)
                {
                    var click = Process.Start("bash", "-c 'gone=0; for i in {1..60}; do if xdotool search --onlyvisible --name \"^" + button
                        + "$\" mousemove --window %1 5 5 click 1 2>/dev/null; then found=1; gone=0; elif [ -n \"$found\" ] && ((++gone == 2)); then exit 0; fi; sleep 1; done; exit 1'");
                    click.WaitForExit();
                    Assert.True(click.ExitCode == 0, "no button " + button);
                }
                Assert.True(program.WaitForExit(60000));
            }
        }

        static void AssertCheck(bool newer)
        {
            Flags(f => f.onlineUpdateNewFW = !newer);
            Run("/fw_check");
            Assert.Equal(newer, Flags().onlineUpdateNewFW);
        }

        [Fact]
        public void CheckStoresANewerFirmwareOnlyForThisProductAndType()
        {
            string md5 = Md5(FirmwareServer.Root + "WSFW_1.10.zip");
            Install("1.10", "0.04");
            Offer("0x00000001," + FirmwareServer.ProductId, "1.10-0.05", md5, md5);
            AssertCheck(true);
            Install("1.10", "0.05");
            AssertCheck(false);
            Install("1.20", "0.00");
            AssertCheck(false);
            Install("1.00", "0.00");
            Offer("0x00000001", "1.10-0.05", md5, md5);
            AssertCheck(false);
            Offer(FirmwareServer.ProductId, "1.10-0.05", md5, md5);
            Flags(f => f.onlineUpdateType = "beta");
            AssertCheck(false);
            Flags(f => f.onlineUpdateType = "beta,available");
            AssertCheck(true);
        }

        [Fact]
        public void UpdateRejectsTheZipWhenTheRegionsChecksumDiffers()
        {
            if (Directory.Exists(Installed)) Directory.Delete(Installed, true);
            File.Delete(InstallerLog);
            Install("1.00", "0.00");
            Offer(FirmwareServer.ProductId, "1.10-0.00", "0123456789abcdef0123456789abcdef", Md5(FirmwareServer.Root + "WSFW_1.10.zip"));
            Flags(f => { f.onlineUpdateType = ""; f.onlineUpdateCompletion = false; });

            Run("/fw_update", "Update", "OK");

            Assert.False(Directory.Exists(Installed));
            Assert.False(File.Exists(InstallerLog));
            Assert.False(Flags().onlineUpdateCompletion);
        }

        [Fact]
        public void UpdateInstallsTheRegionsFirmwareAndCompletionClearsTheFlags()
        {
            File.Delete(InstallerLog);
            Install("1.00", "0.00");
            Offer(FirmwareServer.ProductId, "1.10-0.00", Md5(FirmwareServer.Root + "WSFW_1.10.zip"), "0123456789abcdef0123456789abcdef");
            Flags(f => { f.onlineUpdateType = ""; f.onlineUpdateNewFW = true; f.onlineUpdateCompletion = false; });

            Run("/fw_update", "Update");
            Assert.Equal("/NoUI:1\n", File.ReadAllText(InstallerLog));
            Assert.True(Flags().onlineUpdateCompletion);

            Run("/fw_completion", "OK");
            Assert.False(Flags().onlineUpdateNewFW);
            Assert.False(Flags().onlineUpdateCompletion);
        }
    }
}
