using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using BUG.NorvaTor.Pelnotia.Nas.BMailLib;
using BUG.NorvaTor.Pelnotia.Nas.BMailSetup;
using LanguageXML;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "BMailSetup.Tests")]

namespace WSUtil.Tests
{
    /// <summary>
    /// BMailSetup's main window and /UNREGIST, each in a process started in the install folder as the launcher starts
    /// it (BMailLib finds its files next to the running exe); the window is used by FormDriver.Main, run there.
    /// </summary>
    public class BMailSetupTests
    {
        static readonly string Dir = TestDrive.WSUtil + "/BMailSend";
        static readonly string Tasks = TestDrive.Path + "/Windows/Tasks/schtasks.txt";
        static readonly string RunKey = TestDrive.Path + "/registry/LocalMachine/software/microsoft/windows/currentversion/run/values.xml";

        [Fact]
        public void OkSavesAndRegistersAndUnregistRemovesItAll()
        {
            File.Copy(typeof(FormDriver).Assembly.Location, Dir + "/BMailSetup.Tests.exe", true);
            Assert.Equal(0, Run("BMailSetup.Tests.exe"));

            XElement settings = XElement.Load(Dir + "/BMailSetting.xml");
            Assert.Equal("admin@example.com", (string)settings.Element("ToAddesses").Element("ToAddress"));
            Assert.Equal(0x1B, (int)settings.Element("NotifyType"));
            string trigger = (string)settings.Element("EventTriggers").Element("EventTrigger").Element("TriggerName");
            string[] tasks = File.ReadAllLines(Tasks).Select(l => l.Split('\t')[0]).ToArray();
            Assert.Contains(trigger, tasks);
            Assert.Contains((string)settings.Element("PeriodicReportTaskName"), tasks);
            Assert.Equal(4, tasks.Count(t => t.StartsWith("TeraStation_Event_HddError_")));
            Assert.Contains("\"\"201\"\" \"\"/EVENT\"\" \"\"Application\"\" \"\"BMailTest\"\" \"\"4321\"\"", File.ReadAllText(Dir + "/script/" + trigger + ".vbs"));
            Assert.Contains("TeraStation_Boot.vbs", File.ReadAllText(RunKey));
            Assert.Equal(new[] { "0 1", "0 12", "1 16", "1 30", "1 90" }, SendmailOn());
            // BufController picks each code's script by forward + "*" + backward: exactly one, the boot mail's for I1.
            foreach (XElement action in XElement.Load(TestDrive.WSUtil + "/micon/etc/ErrorAction.xml").Elements().Where(a => (bool)a.Element("sendmail")))
            {
                XElement script = action.Element("sendmailScript");
                Assert.Single(Directory.GetFiles(Dir + "/script", (string)script.Element("forward") + "*" + (string)script.Element("backward"), SearchOption.AllDirectories));
            }

            Assert.Equal(0, Run("BMailSetup.exe /UNREGIST"));
            settings = XElement.Load(Dir + "/BMailSetting.xml");
            Assert.Equal(0, (int)settings.Element("NotifyType"));
            Assert.Empty(settings.Element("EventTriggers").Elements());
            Assert.Empty(File.ReadAllLines(Tasks));
            Assert.Empty(Directory.GetFiles(Dir + "/script"));
            Assert.DoesNotContain("TeraStation_Boot", File.ReadAllText(RunKey));
        }

        [Fact]
        public void TheDialogsRefuseWhatTheirChecksRefuse()
        {
            CLanguage lang = new CLanguage();
            using (EventTriggerEditDialog dialog = new EventTriggerEditDialog(lang))
            {
                dialog.EventTriggerInfo = new EventTriggerInfo();
                dialog.Show();
                TextBox source = FormDriver.Field<TextBox>(dialog, "m_SourceTextBox"), eventId = FormDriver.Field<TextBox>(dialog, "m_EventIdTextBox");
                Button ok = FormDriver.Field<Button>(dialog, "m_OKButton");
                Assert.False(ok.Enabled);
                eventId.Text = "4321";
                Assert.True(ok.Enabled);
                Assert.Equal(4321, dialog.EventTriggerInfo.EventId);

                eventId.Text = "12a";
                Assert.Equal("The event ID must be a number from 0 to 99999.", SaveError(dialog));
                eventId.Text = "";
                source.Text = "Dïsk";
                Assert.Equal("Only ASCII characters can be entered here.", SaveError(dialog));
                Assert.False(ok.Enabled);
            }

            // Not shown: with no active control, Validating checks as when focus has left the box.
            using (ToAddressEditDialog dialog = new ToAddressEditDialog(lang))
            {
                TextBox address = FormDriver.Field<TextBox>(dialog, "m_ToAddressTextBox");
                address.Text = "ädmin@example.com";
                CancelEventArgs e = new CancelEventArgs();
                string shown = FormDriver.CloseMessageBoxWhile(() => dialog.GetType().GetMethod("TextBox_Validating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { address, e }));
                Assert.True(e.Cancel);
                Assert.Equal("Only ASCII characters can be entered here.", shown);
            }
        }

        static string SaveError(Form dialog)
        {
            return Assert.Throws<TargetInvocationException>(() => dialog.GetType().GetMethod("SaveParameters", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null)).InnerException.Message;
        }

        static string[] SendmailOn()
        {
            return XElement.Load(TestDrive.WSUtil + "/micon/etc/ErrorAction.xml").Elements().Where(a => (bool)a.Element("sendmail"))
                .Select(a => (string)a.Element("ei") + " " + (string)a.Element("code")).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        static int Run(string commandLine)
        {
            var info = new ProcessStartInfo("mono", commandLine) { WorkingDirectory = Dir, UseShellExecute = false };
            using (var p = Process.Start(info))
            {
                if (!p.WaitForExit(120000)) { p.Kill(); return -2; }
                return p.ExitCode;
            }
        }
    }
}
