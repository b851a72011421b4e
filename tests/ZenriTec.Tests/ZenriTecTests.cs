using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using LanbeLixLibrary;
using LorreRio;
using MiriNex;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "ZenriTec.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSUtil.Tests
{
    /// <summary>
    /// The IxmeRel hardware server started in this process through its OnStart, on the simulated Sugi device, and a
    /// listener standing in for BufController on BUF_CONTROLLER that keeps what ZenriTec sends ("E11", "E16 3",
    /// "I154 recovery", "LED 3 on"). micon.xml asks for one fan retry and one short SMART recheck.
    /// </summary>
    public class Device : IDisposable
    {
        class Hardware : IxmeRel.Service { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }

        /// <summary>The ZenriTec service, started by OnStart or prepared as its start-up thread prepares it.</summary>
        public class Monitor : ZenriTec.Service
        {
            public void Start() { OnStart(null); }
            public void Halt() { OnStop(); }

            public Monitor Prepare()
            {
                foreach (string step in new[] { "ReadSettingFiles", "DeleteHdOffFiles", "InitializeNasInfo", "CheckHddConnectionOnStartup" }) Call(step);
                return this;
            }

            /// <summary>One forced pass of the monitoring loop; what it sent to the controller.</summary>
            public List<string> Pass()
            {
                lock (received) received.Clear();
                Call("DoRegularMonitoring", true);
                new ValbetiaNamedPipeClient().HddErrorLedOnOff(0, false, "BUF_CONTROLLER");   // after everything the pass sent
                Assert.True(WaitFor(() => Received("LED 0 off")));
                lock (received) return new List<string>(received);
            }

            void Call(string name, params object[] args)
            {
                typeof(ZenriTec.Service).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, args);
            }
        }

        static readonly List<string> received = new List<string>();
        readonly Hardware hardware = new Hardware();

        public Device()
        {
            var micon = new LanbeLixMiconDyn("micon.xml");
            micon.items.interval.fanSpeedRetry = 1;
            micon.items.interval.hddStatusRetry = 1;
            micon.items.interval.hddStatusSleep = 100;
            micon.Save();
            new Thread(Listen) { IsBackground = true }.Start();
            hardware.Start();
        }

        public void Dispose()
        {
            hardware.Halt();
        }

        static void Listen()
        {
            var pipe = new NamedPipeServerStream("BUF_CONTROLLER", PipeDirection.InOut, 254, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            while (true)
            {
                pipe.WaitForConnection();
                var stream = new StreamString(pipe);
                string command = stream.ReadString();
                string notice = null;
                if (command == "ERROR_NOTIFICATION")
                {
                    var ei = (ValbetiaErrorStructDetailSerializable)stream.ReadXML(typeof(ValbetiaErrorStructDetailSerializable));
                    notice = (ei.EI == 1 ? "E" : "I") + ei.Code + (ei.Target != 0 ? " " + ei.Target : "") + (ei.ErrorRecovery ? " recovery" : "");
                }
                else if (command == "HDD_ERRORLED_ONOFF")
                {
                    notice = "LED " + stream.ReadString() + " " + stream.ReadString();
                }
                lock (received) received.Add(notice);
                pipe.Disconnect();
            }
        }

        public static bool Received(string notice)
        {
            lock (received) return received.Contains(notice);
        }

        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150; i++, Thread.Sleep(200)) if (condition()) return true;
            return false;
        }

        /// <summary>A value of the simulated device, and setting one (the hardware changing).</summary>
        public static string Get(string key)
        {
            string line = File.ReadAllLines(TestDrive.Path + "/device/state.txt").FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? null : line.Substring(key.Length + 1);
        }

        public static void Set(string key, string value)
        {
            string path = TestDrive.Path + "/device/state.txt";
            File.WriteAllLines(path, File.ReadAllLines(path).Select(l => l.StartsWith(key + "=") ? key + "=" + value : l));
        }
    }

    public class ZenriTecServiceTests : IClassFixture<Device>
    {
        [Fact]
        public void OnStartRunsThePassReportsToTheControllerAndAnswersTheDashboard()
        {
            var monitor = new Device.Monitor();
            monitor.Start();
            try
            {
                Assert.True(Device.WaitFor(() => Device.Received("E11 recovery") && Device.Received("E16 1 recovery")));
                using (var dashboard = NasInfoUpdatedCommand.CreatePipeServerStream())
                {
                    var connected = dashboard.BeginWaitForConnection(null, null);
                    Assert.True(DashboardCommand.SendInit());
                    Assert.True(connected.AsyncWaitHandle.WaitOne(30000));
                    dashboard.EndWaitForConnection(connected);
                    NasInfo info;
                    Assert.True(NasInfoUpdatedCommand.Receive(dashboard, out info));
                    Assert.Equal("WS-SUGI-6BAY", info.SystemInfo.ProductName);
                    Assert.Equal("1.00", info.SystemInfo.FwVersion);
                    Assert.NotEqual("", info.SystemInfo.OsName);
                    Assert.Equal(2, info.VolumeInfoCollection.Count);
                    Assert.Equal(CMOSACPowerStatus.LastState, info.CMOSInfo.ACPowerStatus);
                }
                Assert.True(DashboardCommand.SendTerminate());
            }
            finally
            {
                monitor.Halt();
                Thread.Sleep(2500);   // the loop's last pass and sleep
            }
        }

        [Fact]
        public void AStoppedFanIsAnErrorUnlessTheServiceStoppedIt()
        {
            var monitor = new Device.Monitor().Prepare();
            monitor.Pass();

            Device.Set("fan1.rpm", "0");
            Assert.Contains("E11", monitor.Pass());
            Device.Set("fan1.rpm", "1400");
            Assert.Contains("E11 recovery", monitor.Pass());

            Device.Set("temp.system", "20");   // under Slow - Offset: the service stops the fans
            monitor.Pass();
            Assert.Equal("0", Device.Get("fan1.rpm"));
            Assert.Contains("E11 recovery", monitor.Pass());
            Device.Set("temp.system", "38");
        }

        [Fact]
        public void ADangerousDiskTemperatureIsACoolingErrorAtFullFanAndAHotCpuAlsoRunsItFull()
        {
            var monitor = new Device.Monitor().Prepare();

            Device.Set("temp.system", "70");   // Danger 65
            List<string> notices = monitor.Pass();
            Assert.Contains("E12", notices);
            Assert.Contains("I10", notices);
            Assert.Equal("0", Device.Get("fan1.speed"));   // full

            Device.Set("temp.system", "38");
            notices = monitor.Pass();
            Assert.Contains("E12 recovery", notices);
            Assert.Contains("I10 recovery", notices);
            Assert.NotEqual("0", Device.Get("fan1.speed"));

            Device.Set("temp.cpu1", "75");     // CPUTEMP_LIMIT 70
            Assert.Contains("E12 recovery", monitor.Pass());
            Assert.Equal("0", Device.Get("fan1.speed"));
            Device.Set("temp.cpu1", "45");
        }

        [Fact]
        public void ARemovedDiskIsNotFoundABlankBayIsNotAndPowerEdgesSwitchItsErrorLed()
        {
            var monitor = new Device.Monitor().Prepare();

            Device.Set("hdd3.present", "0");
            List<string> notices = monitor.Pass();
            Assert.Contains("E16 3", notices);
            Assert.Contains("E16 5 recovery", notices);   // empty since the start
            Device.Set("hdd3.present", "1");
            Assert.Contains("E16 3 recovery", monitor.Pass());

            Device.Set("hdd3.power", "0");
            Assert.Contains("LED 3 on", monitor.Pass());
            Device.Set("hdd3.power", "1");
            Assert.Contains("LED 3 off", monitor.Pass());
        }

        [Fact]
        public void ASmartAttributeUnderItsThresholdIsASmartErrorWithItsTableInTheEventLog()
        {
            var monitor = new Device.Monitor().Prepare();
            Assert.Contains("E90 1 recovery", monitor.Pass());

            Device.Set("hdd1.smart", "fail");
            try
            {
                Assert.Contains("E90 1", monitor.Pass());
                Assert.Contains(new EventLog("Application").Entries.Cast<EventLogEntry>(), e => e.Source == "EventCreate"
                    && e.InstanceId == 100 && e.Message.Contains("5, Reallocated_Sector_Ct, 100, 140, Pre-fail, Always, FAILING_NOW"));
                Assert.Equal("1", Device.Get("hdd1.power"));   // the system drive stays on
            }
            finally
            {
                Device.Set("hdd1.smart", "ok");
            }
        }

        [Fact]
        public void TheNewestWindowsBackupResultDecidesTheBackupInfo()
        {
            var monitor = new Device.Monitor().Prepare();
            const string log = "Microsoft-Windows-Backup";
            if (!EventLog.SourceExists(log)) EventLog.CreateEventSource(log, log);

            EventLog.WriteEntry(log, "The backup operation has failed with error code '0x80780119'.", EventLogEntryType.Error, 5);
            Assert.Contains("I154", monitor.Pass());
            Thread.Sleep(50);
            EventLog.WriteEntry(log, "The backup operation has finished successfully.", EventLogEntryType.Information, 14);
            Assert.Contains("I154 recovery", monitor.Pass());
        }
    }
}
