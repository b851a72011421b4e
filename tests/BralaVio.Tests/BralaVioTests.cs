using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "BralaVio.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSUtil.Tests
{
    /// <summary>
    /// The replication settings window (025 DlgMainSetting) and the backup folder dialog (026 DlgSetBackupDir), driven
    /// through their own handlers; every message box is answered (OK unless told) and its text kept.
    /// </summary>
    public class BralaVioTests
    {
        static string Dir { get { return TestDrive.WSUtil + "/Backup_Replication"; } }
        static string Etc { get { return TestDrive.Path + "/cygwin/etc"; } }
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Answers each message box that opens with the given answer and keeps its text.</summary>
        class Boxes : IDisposable
        {
            public readonly List<string> Texts = new List<string>();
            readonly HashSet<Form> seen = new HashSet<Form>();
            readonly DialogResult answer;
            volatile bool done;

            public Boxes(DialogResult answer) { this.answer = answer; new Thread(Answer) { IsBackground = true }.Start(); }

            void Answer()
            {
                for (; !done; Thread.Sleep(50))
                {
                    Form[] boxes;
                    // the UI thread opens and closes forms while this walks OpenForms: a walk that fails is made again next round
                    try { boxes = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray(); }
                    catch (Exception) { continue; }
                    foreach (Form box in boxes)
                        if (seen.Add(box))
                        {
                            lock (Texts) Texts.Add((string)box.GetType().GetField("msgbox_text", Any).GetValue(box));
                            box.BeginInvoke((Action)(() => box.DialogResult = answer));
                        }
                }
            }

            public void Dispose() { done = true; }
        }

        static List<string> Click(object form, string handler, DialogResult answer = DialogResult.OK)
        {
            using (var boxes = new Boxes(answer))
            {
                form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty });
                return boxes.Texts;
            }
        }

        static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, Any).GetValue(o); }

        static Form MainWindow()
        {
            object core = Activator.CreateInstance(typeof(BralaVio.DlgMainSetting).Assembly.GetType("BralaVio.BralaVioCore"), true);
            var form = (Form)Activator.CreateInstance(typeof(BralaVio.DlgMainSetting), Any, null, new[] { core }, null);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Puts the source/target pairs in the grid and presses Save; returns the message texts.</summary>
        static List<string> Save(Form form, params string[] pairs)
        {
            var grid = Field<DataGridView>(form, "m_GridReplicationList");
            grid.Rows.Clear();
            for (int i = 0; i < pairs.Length; i += 2) grid.Rows.Add(false, "", pairs[i], pairs[i + 1]);
            return Click(form, "m_TBtnApply_Click");
        }

        static void Close(Form form) { Click(form, "m_BtnOk_Click"); }

        [Fact]
        public void SaveWritesListExcludesAndPasswordAndRestartsTheService()
        {
            Directory.CreateDirectory(TestDrive.Path + "/src/a/tmp");
            File.WriteAllText(Dir + "/ExcludeFile.ini", "[EXCLUDE]\r\nEXCLUDE_PATH01=C:\\src\\a\\tmp\r\n[MAC]\r\nEXCLUDE_ResourceFork=True\r\n");
            var service = new ServiceController("Replication");
            Form form = MainWindow();
            try
            {
                form.GetType().GetField("Password", Any).SetValue(form, "pw1");
                Save(form, @"C:\src\a", "nas@share");

                Assert.Equal("No:1\r\nMode:Replication\r\nI_Folder:C:\\src\\a\r\nO_Folder:nas@share\r\n\r\n\r\n", File.ReadAllText(Dir + "/Replication.bptl"));
                Assert.Equal("pw1", File.ReadAllText(Etc + "/rsync.passwd"));
                Assert.StartsWith("Path:C:\\src\\a\\tmp\r\nExclude_Resource\r\n", File.ReadAllText(Dir + "/ReplicationExclude.eptn"));
                // The excluded folder under the source becomes a pattern relative to it.
                Assert.Equal("/tmp\0._*\0Icon\r\0", File.ReadAllText(Etc + "/exclude/Replication/Replication_00.eptn"));
                Assert.Equal("[End]/W:0\r\n", File.ReadAllText(Dir + "/Replication.log"));
                // The service was restarted: the row says so, and the launcher's lock file names it.
                Assert.Equal("Synchronizing", Field<DataGridView>(form, "m_GridReplicationList").Rows[0].Cells[1].Value);
                Assert.True(File.Exists(TestDrive.Path + "/run/Replication.lock"));

                Directory.CreateDirectory(TestDrive.Path + "/src/b");   // a second Save replaces the first one's pattern folder
                Assert.Equal(new[] { "Save the replication settings?" }, Save(form, @"C:\src\b", "nas@share"));
                Assert.Equal("._*\0Icon\r\0", File.ReadAllText(Etc + "/exclude/Replication/Replication_00.eptn"));
            }
            finally
            {
                Close(form);
                if (service.Status != ServiceControllerStatus.Stopped) service.Stop();
            }
        }

        [Fact]
        public void CancellingTheCloseOfAWindowWithUnsavedChangesKeepsItsWorkerRunning()
        {
            Form form = MainWindow();
            try
            {
                Field<ToolStripButton>(form, "m_TBtnResync").Enabled = false;   // as after an edit not yet saved
                Assert.Equal(new[] { "Discard the changes that have not been saved?" }, Click(form, "m_BtnOk_Click", DialogResult.Cancel));

                Assert.True(form.Visible);
                Assert.True(Field<Thread>(form, "thread_rsync").IsAlive);
            }
            finally
            {
                Close(form);
            }
        }

        [Fact]
        public void SaveRefusesBadFoldersDuplicateTargetsAndExcludedFolders()
        {
            Directory.CreateDirectory(TestDrive.Path + "/src/b");
            Directory.CreateDirectory(TestDrive.Path + "/Windows/x");
            File.WriteAllText(Dir + "/ExcludeFile.ini", "[EXCLUDE]\r\nEXCLUDE_PATH01=C:\\Windows\r\n");
            File.WriteAllText(Dir + "/Replication.bptl", "");
            Form form = MainWindow();
            try
            {
                var cases = new[]
                {
                    new[] { "This folder does not exist:\r\n1. C:\\nope", @"C:\nope", "nas@a" },
                    new[] { "A network folder cannot be replicated:\r\n1. \\\\srv\\share", @"\\srv\share", "nas@a" },
                    new[] { "These targets are chosen more than once:\r\n\r\n nas@a\r\n", @"C:\src\b", "nas@a", @"C:\src\b", "nas@a" },
                    new[] { "These folders are excluded and cannot be replicated:\r\n\r\n C:\\Windows\\x\r\n", @"C:\Windows\x", "nas@a" },
                };
                foreach (string[] c in cases)
                {
                    Assert.Contains(c[0], Save(form, c.Skip(1).ToArray()));
                    Assert.Equal("", File.ReadAllText(Dir + "/Replication.bptl"));
                }
            }
            finally
            {
                Close(form);
            }
        }

        static Form BackupDirDialog()
        {
            Assembly sbf = Assembly.Load("SetBackupFolder");
            object core = Activator.CreateInstance(sbf.GetType("SetBackupFolder.SetBackupFolderCore"), true);
            return (Form)Activator.CreateInstance(sbf.GetType("SetBackupFolder.DlgSetBackupDir"), Any, null, new[] { core }, null);
        }

        /// <summary>Adds the Label/Path/Password entries with the Add button and presses OK; returns the message texts.</summary>
        static List<string> AddAndSave(params string[] entries)
        {
            File.WriteAllText(Dir + "/SetBackupFolder.bpfl", "");
            using (Form dlg = BackupDirDialog())
            {
                for (int i = 0; i < entries.Length; i += 3)
                {
                    Field<TextBox>(dlg, "m_TxtLabel").Text = entries[i];
                    Field<Control>(dlg, "m_FolderPicker").Text = entries[i + 1];
                    Field<TextBox>(dlg, "m_TxtPassword").Text = entries[i + 2];
                    Click(dlg, "m_BtnAdd_Click");
                }
                return Click(dlg, "m_BtnOk_Click");
            }
        }

        [Fact]
        public void BackupFolderDialogWritesListDaemonSettingsAndSecrets()
        {
            Directory.CreateDirectory(TestDrive.Path + "/share/docs");
            Assert.Empty(AddAndSave("docs", @"C:\share\docs", "pw-1", "open", @"C:\share\docs", ""));

            Assert.Equal("Label:docs\r\nPath:C:\\share\\docs\r\nDrive:WinBuf\r\nPassword:pw-1\r\n\r\n"
                + "Label:open\r\nPath:C:\\share\\docs\r\nDrive:WinBuf\r\nPassword:\r\n\r\n", File.ReadAllText(Dir + "/SetBackupFolder.bpfl"));
            string conf = File.ReadAllText(Etc + "/rsyncd.conf");
            Assert.Contains("[WinBuf_docs]\r\npath =  /cygdrive/C/share/docs\r\nread only = false\r\nauth users = WinBuf_docs\r\nsecrets file = /etc/rsyncd.secret\r\n", conf);
            Assert.Contains("[WinBuf_open]\r\npath =  /cygdrive/C/share/docs\r\nread only = false\r\nuid = 0\r\n", conf);
            Assert.Equal("WinBuf_docs:pw-1\r\n", File.ReadAllText(Etc + "/rsyncd.secret"));
        }

        [Fact]
        public void BackupFolderDialogRefusesBadPasswordsFoldersAndLabels()
        {
            Directory.CreateDirectory(TestDrive.Path + "/share/docs");
            const string docs = @"C:\share\docs";
            Assert.Equal(new[] { "The password can have at most 8 characters." }, AddAndSave("a", docs, "123456789"));
            Assert.Equal(new[] { "The password cannot start with \"-\" or \"_\"." }, AddAndSave("a", docs, "-ab"));
            Assert.Equal(new[] { "The password can only have letters, digits, \"-\" and \"_\"." }, AddAndSave("a", docs, "a b"));
            Assert.Equal(new[] { "The password can only have letters, digits, \"-\" and \"_\"." }, AddAndSave("a", docs, "pässwd"));
            Assert.Equal(new[] { "This folder does not exist:\r\n1. C:\\nope" }, AddAndSave("a", @"C:\nope", "pw"));
            Assert.Equal(new[] { "This folder name is already used." }, AddAndSave("a", docs, "pw", "a", docs, "pw"));
            Assert.Equal("", File.ReadAllText(Dir + "/SetBackupFolder.bpfl"));
        }
    }
}
