using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LanbeLixLibrary;
using LorreRio;
using MiriNex;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "BufController.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSUtil.Tests
{
    /// <summary>
    /// The IxmeRel hardware server and the BufController service, started in this process through their OnStart as
    /// the service host starts them, with the LCD clock set to every pass and mail on for E11.
    /// </summary>
    public class Services : IDisposable
    {
        class Hardware : IxmeRel.Service { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }
        class Controller : BufController.Service { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }

        readonly Hardware hardware = new Hardware();
        readonly Controller controller;

        public Services()
        {
            var micon = new LanbeLixMiconDyn("micon.xml");
            micon.items.interval.lcdClock = 1;
            micon.Save();
            var actions = new LanbeLixActionListDyn("ErrorAction.xml");
            actions.SetErrorActionSendmail(1, 11, true);
            actions.Save();
            Directory.CreateDirectory(TestDrive.WSUtil + "/BMailSend/script");
            foreach (string name in new[] { "Mail_E11_1.vbs", "Mail_I52_1.vbs" })
            {
                File.WriteAllText(TestDrive.WSUtil + "/BMailSend/script/" + name,
                    "objWshShell.Run \"\"\"" + TestDrive.WSUtil + "/BMailSend/BMailSend\"\" \"\"41\"\"\", 0\r\n");
            }

            hardware.Start();
            controller = new Controller();
            controller.Start();
        }

        public void Dispose()
        {
            controller.Halt();
            hardware.Halt();
        }

        public static void Send(ValbetiaErrorStructDetail detail)
        {
            new ValbetiaNamedPipeClient().EINotification(new ValbetiaErrorStructDetailSerializable(detail), "BUF_CONTROLLER");
        }

        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(200)) if (condition()) return true;
            return false;
        }

        /// <summary>A value of the simulated device (LEDs, LCD rows, the power button).</summary>
        public static string Device(string key)
        {
            string line = ReadLines(TestDrive.Path + "/device/state.txt").FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? null : line.Substring(key.Length + 1);
        }

        public static void SetDevice(string key, string value)
        {
            string path = TestDrive.Path + "/device/state.txt";
            File.WriteAllLines(path, File.ReadAllLines(path).Select(l => l.StartsWith(key + "=") ? key + "=" + value : l));
        }

        public static string[] ReadLines(string path)
        {
            try { return File.Exists(path) ? File.ReadAllLines(path) : new string[0]; }
            catch (IOException) { return new string[0]; }
        }
    }

    public class BufControllerServiceTests : IClassFixture<Services>
    {
        [Fact]
        public void FanErrorOnThePipeRunsItsActionsAndItsRecoveryUndoesThem()
        {
            var fan = ValbetiaErrorStructDetail.CreateFanFailureError();
            Services.Send(fan);

            Assert.True(Services.WaitFor(() => Services.Device("led.diag") == "on"));
            Assert.True(Services.WaitFor(() => Enumerable.Range(1, 5).Any(i => Services.Device("lcd.buffer" + i) == "E11 FAN ERROR")));
            Assert.Contains(new EventLog("Application").Entries.Cast<EventLogEntry>(),
                e => e.Source == "WSUtil" && e.InstanceId == 1011 && e.EntryType == EventLogEntryType.Error && e.Message == "Fan failure.");
            Assert.True(Services.WaitFor(() => Services.ReadLines(TestDrive.Path + "/run/wscript.log").Any(l => l.EndsWith("/Mail_E11_1.vbs"))));
            Assert.Contains(",E11,", new ValbetiaNamedPipeClient().ACP_Requet("BUF_CONTROLLER"));

            Services.Send(fan.CreateRecovery());

            Assert.True(Services.WaitFor(() => Services.Device("led.diag") == "off"));
            Assert.DoesNotContain(",E11,", new ValbetiaNamedPipeClient().ACP_Requet("BUF_CONTROLLER"));
        }

        [Fact]
        public void TheLcdClockIsKeptCurrent()
        {
            Func<int> clockWrites = () => Services.ReadLines(TestDrive.Path + "/device/miconapl.log").Count(l => l.Contains("-a lcd_set_date " + DateTime.Now.ToString("yyyy/MM/dd")));
            int before = clockWrites();

            Assert.True(Services.WaitFor(() => clockWrites() >= before + 2));
        }

        [Fact]
        public void AShortPressOfThePowerButtonForcesNoShutdown()
        {
            Services.SetDevice("button.power", "2");
            Thread.Sleep(500);
            Services.SetDevice("button.power", "1");
            // A press held for 10 s forces the shutdown; this one was let go long before.
            Thread.Sleep(15000);

            Assert.DoesNotContain(new EventLog("Application").Entries.Cast<EventLogEntry>(), e => e.Source == "EventCreate" && e.InstanceId == 300);
        }

        [Fact]
        public void AnErrorActionChangedWhileTheServiceRunsIsTheOneThatActs()
        {
            var actions = new LanbeLixActionListDyn("ErrorAction.xml");
            actions.SetErrorActionSendmail(0, 52, true);
            actions.Save();
            var firmware = ValbetiaErrorStructDetail.CreateNewFirmwareInfo();
            Assert.True(Services.WaitFor(() => LanbeLixActionList.GetErrorInfoAction(firmware).sendmail));

            Services.Send(firmware);

            Assert.True(Services.WaitFor(() => Services.ReadLines(TestDrive.Path + "/run/wscript.log").Any(l => l.EndsWith("/Mail_I52_1.vbs"))));
            Services.Send(firmware.CreateRecovery());
        }
    }

    public class MemoryPastErrorTests
    {
        [Fact]
        public void OnlyAFirstOccurrenceAndAFirstRecoveryOfOneTargetAreActedOn()
        {
            var disk3 = ValbetiaErrorStructDetail.CreateHddNotFoundError(3);
            var disk4 = ValbetiaErrorStructDetail.CreateHddNotFoundError(4);

            Assert.Equal(MemoryPastError.ERROR_OCCRRED_PAST, new MemoryPastError(disk3.CreateRecovery()).CheckFirstTimeError());
            Assert.Equal(MemoryPastError.ERROR_OCCRRED_FIRST, new MemoryPastError(disk3).CheckFirstTimeError());
            Assert.Equal(MemoryPastError.ERROR_OCCRRED_PAST, new MemoryPastError(ValbetiaErrorStructDetail.CreateHddNotFoundError(3)).CheckFirstTimeError());
            Assert.Equal(MemoryPastError.ERROR_OCCRRED_FIRST, new MemoryPastError(disk4).CheckFirstTimeError());
            Assert.Equal(MemoryPastError.ERROR_RECOVERY, new MemoryPastError(disk3.CreateRecovery()).CheckFirstTimeError());
            Assert.Equal(MemoryPastError.ERROR_OCCRRED_PAST, new MemoryPastError(disk3.CreateRecovery()).CheckFirstTimeError());
            Assert.Equal(MemoryPastError.ERROR_RECOVERY, new MemoryPastError(disk4.CreateRecovery()).CheckFirstTimeError());
        }
    }
}
