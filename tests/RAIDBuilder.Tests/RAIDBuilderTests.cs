using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "RAIDBuilder.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSUtil.Tests
{
    /// <summary>
    /// RAID Builder's window as Program.Main opens it (language file loaded, IxmeRel's hardware server answering the
    /// bay count) on the simulated Sugi device, whose disks 2 to 4 (bays 2-4) hold no volume. The test host's folder
    /// stands for the install folder (scripts\RaidCreate.vbs and the program's log beside it, removed after each
    /// test); each message box is answered OK (not Yes: no reboot) and kept.
    /// </summary>
    public class RAIDBuilderTests : IDisposable
    {
        class Hardware : IxmeRel.Service { public void Start() { OnStart(null); } public void Halt() { OnStop(); } }

        static readonly string Scripts = Path.GetDirectoryName(Application.ExecutablePath) + "/scripts";
        static readonly string State = TestDrive.Path + "/device/state.txt";
        static readonly string Shipped = File.ReadAllText(State);
        static readonly List<string> messages = new List<string>();
        readonly Hardware hardware = new Hardware();
        readonly RAIDBuilder.Form1 form;

        public RAIDBuilderTests()
        {
            Directory.CreateDirectory(Scripts);
            File.Copy(TestDrive.WSUtil + "/RAIDBuilder/scripts/RaidCreate.vbs", Scripts + "/RaidCreate.vbs", true);
            File.Delete(Scripts + "/diskpartScript.vbs");
            File.WriteAllText(State, Regex.Replace(Regex.Replace(Shipped, "^vol1.disks=.*$", "vol1.disks=1", RegexOptions.Multiline), "^vol2.disks=.*$", "vol2.disks=", RegexOptions.Multiline));
            Environment.CurrentDirectory = TestDrive.WSUtil + "/RAIDBuilder";
            Assert.True((bool)typeof(RAIDBuilder.Form1).Assembly.GetType("RAIDBuilder.Language").GetMethod("Init").Invoke(null, null));
            hardware.Start();
            lock (messages) messages.Clear();
            closer.Value.ToString();
            form = new RAIDBuilder.Form1();
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            hardware.Halt();
            Directory.Delete(Scripts, true);
            File.Delete(Path.GetDirectoryName(Scripts) + "/RAIDBuilder.log.txt");
        }

        static readonly Lazy<Thread> closer = new Lazy<Thread>(() => { var t = new Thread(CloseMessageBoxes) { IsBackground = true }; t.Start(); return t; });

        static void CloseMessageBoxes()
        {
            var seen = new HashSet<Form>();
            for (;; Thread.Sleep(100))
            {
                Form[] boxes;
                // the UI thread opens and closes forms while this walks OpenForms: a walk that fails is made again next round
                try { boxes = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray(); }
                catch (Exception) { continue; }
                foreach (Form box in boxes)
                    if (seen.Add(box))
                    {
                        lock (messages) messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                        box.BeginInvoke((Action)(() => box.DialogResult = DialogResult.OK));
                    }
            }
        }

        T Control<T>(string name)
        {
            return (T)typeof(RAIDBuilder.Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>Checks the rows (disk numbers 0-5, bay - 1) and the layout's radio button, then clicks OK.</summary>
        string Create(int layout, params int[] rows)
        {
            Control<RadioButton>("radioButton" + layout).Checked = true;
            foreach (int row in rows) Control<ListView>("listView1").Items[row].Checked = true;
            Control<Button>("button1").PerformClick();
            lock (messages) return string.Join("|", messages);
        }

        static string Device(string key)
        {
            return Regex.Match(File.ReadAllText(State), "^" + Regex.Escape(key) + "=(.*)$", RegexOptions.Multiline).Groups[1].Value;
        }

        [Theory]
        [InlineData(1, new[] { 1, 2 }, "mirror", "Select disk 1|create volume simple size =1907680|add disk 2")]
        [InlineData(2, new[] { 1, 2, 3 }, "raid5", "Select disk 1|create volume raid disk=1,2,3 size =1907680")]
        [InlineData(3, new[] { 1, 2 }, "span", "Select disk 1|create volume simple disk 1|extend disk=2")]
        [InlineData(4, new[] { 1, 2 }, "stripe", "Select disk 1|create volume stripe disk=1,2 size =1907680")]
        public void EachLayoutWritesItsScriptAndDiskpartMakesOneVolume(int layout, int[] rows, string type, string volumeLines)
        {
            Assert.Equal("The RAID volume was created.", Create(layout, rows));

            string prepare = string.Concat(rows.Select(r => "Select disk " + r + "|" + (layout == 1 ? "Convert basic noerr|Convert gpt noerr|" : "") + "Convert Dynamic|"));
            Assert.Equal(prepare + volumeLines + "|FORMAT FS=NTFS QUICK|assign|exit", string.Join("|", File.ReadAllLines(Scripts + "/diskpartScript.vbs")));
            Assert.Equal(string.Join(" ", rows.Select(r => r + 1)), Device("vol2.disks"));
            Assert.Equal(type + " D NTFS", Device("vol2.type") + " " + Device("vol2.letter") + " " + Device("vol2.fs"));
            var disks = ValbetiaWinInfoLibrary.ValbetiaWinInfo.GetSmartInfo(6);
            Assert.All(rows, r => Assert.Equal(new[] { "D:" }, disks[r].DriveLetters));
        }

        [Fact]
        public void AMirrorOfOneDiskOrOfMixedSectorSizesIsRefused()
        {
            Assert.Equal("", Create(1, 1));
            Assert.False(Control<Button>("button1").Enabled);
            Assert.Equal("RAID1 takes exactly two disks.", Control<TextBox>("textBox1").Text);

            File.AppendAllText(State, "hdd3.sector=4096\n");
            Control<Button>("button3").PerformClick();
            Assert.Equal("Disks with different sector sizes cannot be used together.", Create(1, 1, 2));
            Assert.False(File.Exists(Scripts + "/diskpartScript.vbs"));
        }

        [Theory]
        [InlineData("1", "created")]
        [InlineData("1 m1", "restored")]   // a system mirror whose second disk is gone, a new disk in bay 2
        public void SystemRAIDRestoreMirrorsTheSystemDiskAndItsBootEntries(string members, string done)
        {
            File.WriteAllText(State, Regex.Replace(File.ReadAllText(State), "^vol1.disks=.*$", "vol1.disks=" + members, RegexOptions.Multiline));
            Control<ComboBox>("comboBox1").SelectedIndex = 1;
            Assert.True(Control<ListView>("listView1").Items[0].Checked);   // the system disk, checked by the form
            Control<ListView>("listView1").Items[1].Checked = true;
            Control<Button>("button1").PerformClick();

            lock (messages) Assert.Equal(new[] { "Everything on disk 2 will be erased and the disk added to the system mirror.\nContinue?",
                "The system RAID was " + done + ".\nRestart the computer now?" }, messages);
            Assert.Equal("1 2|0", Device("vol1.disks") + "|" + Device("vol1.rebuild"));
            string bcd = File.ReadAllText(TestDrive.Path + "/device/efi/hdd2/EFI/Microsoft/Boot/BCD");
            Assert.Contains("Windows Boot Manager Clone", bcd);
            Assert.Matches("displayorder +\\{9dea862c-5cdd-4e70-acc1-f32b344d4795\\} \\{", bcd);
        }
    }
}
