using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using IxmeRel;
using QuaviMex;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "HardwareServer.Tests")]

namespace WSUtil.Tests
{
    public class HardwareServerTests
    {
        /// <summary>The IxmeRel service as the service host starts and stops it.</summary>
        class StartedService : Service
        {
            public StartedService() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        static string DeviceState { get { return TestDrive.Path + "/device/state.txt"; } }

        static string Device(string key)
        {
            return Regex.Match(File.ReadAllText(DeviceState), "^" + Regex.Escape(key) + "=(.*)$", RegexOptions.Multiline).Groups[1].Value;
        }

        static void SetDevice(string key, string value)
        {
            File.WriteAllText(DeviceState, Regex.Replace(File.ReadAllText(DeviceState), "^" + Regex.Escape(key) + "=.*$", key + "=" + value, RegexOptions.Multiline));
        }

        /// <summary>
        /// nas_feature.xml's PLATFORM_TYPE on the test drive set to platform, the device as shipped; Dispose puts back both.
        /// </summary>
        class Platform : IDisposable
        {
            static readonly string feature = TestDrive.WSUtil + "/micon/etc/nas_feature.xml";
            readonly string shipped = File.ReadAllText(feature), device = File.ReadAllText(DeviceState);

            public Platform(string platform)
            {
                File.WriteAllText(feature, Regex.Replace(shipped, "(<Key>PLATFORM_TYPE</Key><Value>)\\w+", "${1}" + platform));
                File.Copy(TestDrive.Repo + "/stubs/device/state.txt", DeviceState, true);
            }

            public virtual void Dispose()
            {
                File.WriteAllText(feature, shipped);
                File.WriteAllText(DeviceState, device);
            }
        }

        /// <summary>
        /// `./wsutil start IxmeRel` on the platform (PriteTor picks its platform once per process), a client once the server
        /// answers; Dispose stops the service.
        /// </summary>
        class PlatformService : Platform
        {
            public PriteTorWrapper Client;

            public PlatformService(string platform) : base(platform)
            {
                Wsutil("start IxmeRel");
                for (int wait = 0; Client == null; wait += 200)
                {
                    try { Client = new PriteTorWrapper(); }
                    catch (Exception) when (wait < 30000) { Thread.Sleep(200); }
                    catch (Exception) { Dispose(); throw; }
                }
            }

            public override void Dispose()
            {
                Wsutil("stop IxmeRel");
                for (int wait = 0; File.Exists(TestDrive.Path + "/run/IxmeRel.lock") && wait < 10000; wait += 100) Thread.Sleep(100);
                base.Dispose();
            }

            static void Wsutil(string args)
            {
                var info = new ProcessStartInfo("bash", "\"" + TestDrive.Repo + "/wsutil\" " + args) { UseShellExecute = false, RedirectStandardOutput = true };
                info.EnvironmentVariables["WSUTIL_DRIVE"] = TestDrive.Path;
                using (var p = Process.Start(info)) { p.StandardOutput.ReadToEnd(); p.WaitForExit(); }
            }
        }

        /// <summary>
        /// The IxmeRel service and a client in an AppDomain of their own (PriteTor picks its platform once per domain), with
        /// a thread there that closes each DebugWrapper dialog as it appears and counts it.
        /// </summary>
        public class DialogDomain : MarshalByRefObject
        {
            readonly HashSet<Form> dialogs = new HashSet<Form>();
            StartedService service;
            PriteTorWrapper client;

            public void Start()
            {
                new Thread(CloseDialogs) { IsBackground = true }.Start();
                service = new StartedService();
                client = new PriteTorWrapper();
            }

            public string Answer(out int dialogsShown)
            {
                int before = dialogs.Count;
                string answer = HardwareServerTests.Answer(client);
                dialogsShown = dialogs.Count - before;
                return answer;
            }

            public void Stop() { service.Stop(); }

            void CloseDialogs()
            {
                for (;; Thread.Sleep(50))
                {
                    Form[] shown;
                    // the UI thread opens and closes forms while this walks OpenForms: a walk that fails is made again next round
                    try { shown = Application.OpenForms.Cast<Form>().Where(f => f.Text == "DebugWrapper").ToArray(); }
                    catch (Exception) { continue; }
                    foreach (Form dialog in shown)
                        if (dialogs.Add(dialog)) dialog.BeginInvoke((Action)dialog.Close);
                }
            }
        }

        /// <summary>What a client reads of the device: model, fan speeds, temperatures, and each bay (1 disk on, 0 disk off, - empty).</summary>
        static string Answer(PriteTorWrapper bt)
        {
            string model;
            uint[] speeds;
            BT_TEMP_INFORMATION[] temps;
            BT_HDD_INFORMATION[] hdds;
            Assert.True(bt.GetModelName(out model) & bt.GetFanSpeed(out speeds) & bt.GetTemperatureInformation(out temps) & bt.GetHddInformation(out hdds));
            return model + " fans " + string.Join(",", speeds) + " temps " + string.Join(",", temps.Select(t => t.temp)) + " hdds " +
                   string.Concat(hdds.Select(h => h.presence != BT_HDD_STATUS.HS_PRESENCE ? "-" : h.power == BT_HDD_POWER.HP_POWER_ON ? "1" : "0"));
        }

        [Fact]
        public void MatsuBoardAnswersFromTheDevice()
        {
            using (var matsu = new PlatformService("Matsu"))
            {
                SetDevice("fan2.rpm", "2200");
                Assert.Equal("WS-MATSU-1U4BAY fans 3000,2200 temps 45,44,38 hdds 1111----", Answer(matsu.Client));
                SetDevice("fan2.rpm", "0");
                SetDevice("temp.system", "61");
                SetDevice("hdd2.present", "0");
                SetDevice("hdd3.power", "0");
                Assert.Equal("WS-MATSU-1U4BAY fans 3000,0 temps 45,44,61 hdds 1-01----", Answer(matsu.Client));
                Assert.True(matsu.Client.SetFanSpeed(BT_FAN_SPEED.FS_STOP));
                Assert.Equal("0", Device("fan1.rpm"));
            }
        }

        [Fact]
        public void KiriBoardAndItsRaidCardAnswerFromTheDevice()
        {
            using (var kiri = new PlatformService("Kiri"))
            {
                BT_PSU_STATUS psu;
                BT_MCI_PD_INFORMATION[] pds;
                BT_MCI_LD_INFORMATION[] lds;
                Assert.Equal("WS-KIRI-8BAY fans 3000,3000,3000 temps 45,38,37,33,34 hdds 1111--------", Answer(kiri.Client));
                Assert.True(kiri.Client.GetPsuStatus(out psu) & kiri.Client.GetLDInformation(out lds));
                Assert.Equal(BT_PSU_STATUS.PS_FINE, psu);
                Assert.Equal(BT_MCI_LD_STATE.PLS_OPTIMAL, lds.Single().state);

                SetDevice("psu", "0");
                SetDevice("hdd2.raid", "Failed");
                Assert.True(kiri.Client.GetPsuStatus(out psu) & kiri.Client.GetPDInformation(out pds) & kiri.Client.GetLDInformation(out lds));
                Assert.Equal(BT_PSU_STATUS.PS_BROKEN, psu);
                Assert.Equal("PDS_ONLINE PDS_FAILED PDS_ONLINE PDS_ONLINE PDS_UNKNOWN", string.Join(" ", pds.Take(5).Select(pd => pd.state)));
                Assert.Equal("SIM-HDD-2000", pds[1].productName);
                Assert.Equal(BT_MCI_LD_STATE.PLS_DEGRADED, lds.Single().state);

                int hottest;
                SetDevice("temp.system2", "50");
                Assert.True(kiri.Client.GetMaxDriveTemperature(out hottest));
                Assert.Equal(50, hottest);
            }
        }

        [Fact]
        public void BiosRaidBoxAnswersFromTheDevice()
        {
            using (var bios = new PlatformService("Bios"))
            {
                BT_MCI_PD_INFORMATION[] pds;
                BT_MCI_LD_INFORMATION[] lds;
                BT_SMART_DRIVE_DATA[] smart;
                // BiosGetHWM.exe answers through its exit code, which holds 255 at most: a turning fan reads 255
                Assert.Equal("WS-BIOS-6BAY fans 255,255 temps 38,38,38 hdds 1111--", Answer(bios.Client));

                SetDevice("fan2.rpm", "0");
                SetDevice("temp.system", "61");
                SetDevice("hdd2.raid", "Failed");
                SetDevice("hdd2.temp", "52");
                Assert.Equal("WS-BIOS-6BAY fans 255,0 temps 61,61,61 hdds 1111--", Answer(bios.Client));
                Assert.True(bios.Client.GetPDInformation(out pds) & bios.Client.GetLDInformation(out lds) & bios.Client.GetSmartInformation(1, out smart));
                Assert.Equal("PDS_ONLINE PDS_FAILED PDS_ONLINE PDS_ONLINE PDS_IGNORE", string.Join(" ", pds.Take(5).Select(pd => pd.state)));
                Assert.Equal(BT_MCI_LD_STATE.PLS_DEGRADED, lds.Single().state);
                Assert.Equal("PASSED", smart.Single().testResult);
                Assert.Equal("52", smart.Single().itemList.Single(item => item.name == "Temperature_Celsius").rawvalue);
            }
        }

        [Fact]
        public void DebugPlatformShowsADialogPerCallAndAnswersFromTheDevice()
        {
            using (new Platform("Debug"))
            {
                AppDomain domain = AppDomain.CreateDomain("Debug", null, AppDomain.CurrentDomain.SetupInformation);
                var debug = (DialogDomain)domain.CreateInstanceAndUnwrap(typeof(DialogDomain).Assembly.FullName, typeof(DialogDomain).FullName);
                try
                {
                    int dialogs;
                    debug.Start();
                    Assert.Equal("WS-DEBUG-4BAY fans 3000,3000 temps 45,44,38 hdds 1111", debug.Answer(out dialogs));
                    Assert.Equal(3, dialogs);   // getFanInformation, getTemperatureInformation, getHddInformation
                    SetDevice("fan1.rpm", "0");
                    SetDevice("temp.cpu2", "70");
                    SetDevice("hdd2.power", "0");
                    SetDevice("hdd4.present", "0");
                    Assert.Equal("WS-DEBUG-4BAY fans 0,3000 temps 45,70,38 hdds 101-", debug.Answer(out dialogs));
                }
                finally
                {
                    debug.Stop();
                    AppDomain.Unload(domain);
                }
            }
        }

        [Fact]
        public void ServicePublishesTheSugiDeviceToPriteTorWrapperClients()
        {
            var service = new StartedService();
            try
            {
                using (var bt = new PriteTorWrapper())
                {
                    BT_NAS_PLATFORM platform;
                    string model, product;
                    uint[] speeds;
                    BT_TEMP_INFORMATION[] temps;
                    BT_HDD_INFORMATION[] hdds;
                    bt.GetPlatform(out platform);
                    Assert.Equal(BT_NAS_PLATFORM.SUGI, platform);
                    Assert.True(bt.GetModelName(out model));
                    Assert.True(bt.GetProductID(out product));
                    Assert.Equal("WS-SUGI-6BAY", model);        // board 3 of the device, keys Sugi3* of nas_feature.xml
                    Assert.Equal("0x00003003", product);

                    SetDevice("fan1.rpm", "0");
                    Assert.True(bt.GetFanSpeed(out speeds));
                    Assert.Equal(new uint[] { 0, 3000 }, speeds);
                    Assert.True(bt.GetTemperatureInformation(out temps));
                    Assert.Contains(temps, t => t.location == BT_TEMP_LOCATION.TL_SYSTEM && t.temp == 38);
                    Assert.True(bt.GetHddInformation(out hdds));
                    Assert.Equal(new[] { true, true, true, true, false, false, false, false }, hdds.Select(h => h.presence == BT_HDD_STATUS.HS_PRESENCE));

                    // Sugi has no middle speed: the server asks the board for its slow one
                    Assert.True(bt.SetFanSpeed(BT_FAN_SPEED.FS_MIDDLE));
                    Assert.Equal("2", Device("fan2.speed"));
                    Assert.Equal("1400", Device("fan2.rpm"));
                    Assert.True(bt.SetLedOnOff(BT_LED_ITEM.POWER | BT_LED_ITEM.INFO));
                    Assert.Equal("on", Device("led.info"));
                    Assert.Equal("off", Device("led.diag"));
                }
            }
            finally
            {
                service.Stop();
            }
            Assert.ThrowsAny<Exception>(() => new PriteTorWrapper());
        }

        [Fact]
        public void ASugiBoardIdThatCouldNotBeReadIsAskedForAgain()
        {
            var sugi = new SugiWrapperLibrary.SugiWrapper();
            using (new Platform("Sugi"))
            {
                SetDevice("board", "0");
                Assert.NotEqual(SugiWrapperLibrary.SugiWrapper.OP_SUCCESS, sugi.setFanSpeed(SugiWrapperLibrary.SUGI_FAN_SPEED.FS_HIGH));
                SetDevice("board", "3");
                Assert.Equal(SugiWrapperLibrary.SugiWrapper.OP_SUCCESS, sugi.setFanSpeed(SugiWrapperLibrary.SUGI_FAN_SPEED.FS_HIGH));
            }
        }

        [Fact]
        public void TheArrayStatusTemperaturesAreReadTwoBytesEach()
        {
            var data = new byte[256];
            new byte[] { 0x86, 0x01, 0x5E, 0x01, 0x2C, 0x01 }.CopyTo(data, 146);
            Assert.Equal(new uint[] { 39, 35, 30 }, new BiosWrapperLibrary.GetArrayStatusInfo(data).TempList);
        }

        [Fact]
        public void WhatTheServerEncodesTheClientDecodes()
        {
            var hdd = new[] {
                new BT_HDD_INFORMATION { location = BT_HDD_LOCATION.HL_HDD1, power = BT_HDD_POWER.HP_POWER_ON, presence = BT_HDD_STATUS.HS_PRESENCE,
                                         hd_Capacity = 2000398934016, hd_ModelName = "SIM HDD", errstatus = BT_HDD_ERR_STTS.HES_NORMAL },
                new BT_HDD_INFORMATION { location = BT_HDD_LOCATION.HL_HDD2, power = BT_HDD_POWER.HP_POWER_OFF, presence = BT_HDD_STATUS.HS_ABSENCE,
                                         hd_ModelName = "", errstatus = BT_HDD_ERR_STTS.HES_IGNORE } };
            BT_HDD_INFORMATION[] hddBack;
            PriteTorDecode.Decode_HddInformation(PriteTorEncode.Encode_HddInformation(hdd), out hddBack);
            Assert.Equal(hdd, hddBack);

            var item = new BT_SMART_ITEM { id = 5, name = "Reallocated_Sector_Ct", flag = "0x0033", value = 100, worst = 100, thresh = 10,
                                           type = "Pre-fail", updated = "Always", whenfailed = "-", rawvalue = "0" };
            var smart = new[] {
                new BT_SMART_DRIVE_DATA { hddNo = 1, isGood = true, eventLogMessage = "", testResult = "PASSED", itemList = new[] { item, item } },
                new BT_SMART_DRIVE_DATA { hddNo = 2, isGood = false, eventLogMessage = "failing", testResult = "FAILED", itemList = new BT_SMART_ITEM[0] } };
            BT_SMART_DRIVE_DATA[] smartBack;
            PriteTorDecode.Decode_SmartInformation(PriteTorEncode.Encode_SmartInfomation(smart), out smartBack);
            Assert.Equal(2, smartBack.Length);
            Assert.Equal(new[] { item, item }, smartBack[0].itemList);
            Assert.Empty(smartBack[1].itemList);
            Assert.Equal(new object[] { 2, false, "failing", "FAILED" },
                         new object[] { smartBack[1].hddNo, smartBack[1].isGood, smartBack[1].eventLogMessage, smartBack[1].testResult });
        }
    }
}
