using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BUG.NorvaTor.Pelnotia.Nas.BMailLib;

using LanguageXML;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    /// <summary>
    /// The main window: edits BMailSetting.xml and, on OK or Apply, registers what sends each
    /// notification: the daily report task, the boot Run value, the event triggers (user triggers
    /// and the presets of each enabled category), the sendmail switches of ErrorAction.xml and the
    /// scripts all of them run.
    /// </summary>
    public partial class SettingForm : Form
    {
        /// <summary>
        /// The scripts BufController runs for the NAS's own errors. ErrorAction.xml names each by
        /// forward "Mail_&lt;E|I&gt;&lt;code&gt;_" + "*" + backward ".vbs", so the "_" after the code
        /// keeps Mail_I1_* from matching the script of I10.
        /// </summary>
        private static readonly (Types.NotifyMask Mask, string Name, MailTemplateInfo.TemplateNumber Template)[] ErrorActionScripts = {
            (Types.NotifyMask.HddError, "Mail_E30_", MailTemplateInfo.TemplateNumber.HddError),
            (Types.NotifyMask.HddError, "Mail_E16_", MailTemplateInfo.TemplateNumber.HddInsertRemove),
            (Types.NotifyMask.HddError, "Mail_E90_", MailTemplateInfo.TemplateNumber.HddSmartError),
            (Types.NotifyMask.HddError, "Mail_I12_", MailTemplateInfo.TemplateNumber.RaidDegrade),
            (Types.NotifyMask.FanError, "Mail_E11_", MailTemplateInfo.TemplateNumber.FanError),
            (Types.NotifyMask.BootReboot, "Mail_I1_", MailTemplateInfo.TemplateNumber.BootReboot),
            (Types.NotifyMask.BackupError, "Mail_I54_", MailTemplateInfo.TemplateNumber.BackupError),
            (Types.NotifyMask.BackupError, "Mail_I154_", MailTemplateInfo.TemplateNumber.BackupError),
            (Types.NotifyMask.ReplicationError, "Mail_I33_", MailTemplateInfo.TemplateNumber.ReplicationError),
            (Types.NotifyMask.TempError, "Mail_E12_", MailTemplateInfo.TemplateNumber.TempError),
            (Types.NotifyMask.PSUError, "Mail_E31_", MailTemplateInfo.TemplateNumber.PSUError) };

        /// <summary>
        /// The notifications that also fire on the preset event IDs of their category.
        /// </summary>
        private static readonly (Types.NotifyMask Mask, Types.EventCategory Category)[] PresetCategories = {
            (Types.NotifyMask.HddError, Types.EventCategory.HddError),
            (Types.NotifyMask.FanError, Types.EventCategory.FanError),
            (Types.NotifyMask.BootReboot, Types.EventCategory.Bootup),
            (Types.NotifyMask.BackupError, Types.EventCategory.BackupError),
            (Types.NotifyMask.ReplicationError, Types.EventCategory.ReplicationError),
            (Types.NotifyMask.TempError, Types.EventCategory.TempError),
            (Types.NotifyMask.PSUError, Types.EventCategory.PSUError) };

        private SettingParams m_Params = new SettingParams();
        private NasFeatureMgr m_NasFeatureMgr = new NasFeatureMgr();
        private CLanguage cLanguage;
        private Boolean m_Loading = false;

        public SettingForm(CLanguage _cLanguage)
        {
            cLanguage = _cLanguage;
            InitializeComponent();
        }

        #region Form

        private void SettingForm_Load(object sender,
            EventArgs e)
        {
            this.Text = cLanguage.GetLangText("WINDOW_TITLE");
            m_EnableCheckBox.Text = cLanguage.GetLangText("SETTING::EnableCheckBox");
            m_SmtpServerLabel.Text = cLanguage.GetLangText("SETTING::SmtpServerLabel");
            m_SmtpPortLabel.Text = cLanguage.GetLangText("SETTING::SmtpPortLabel");
            m_AuthMethodLabel.Text = cLanguage.GetLangText("SETTING::AuthMethodLabel");
            m_PopServerLabel.Text = cLanguage.GetLangText("SETTING::PopServerLabel");
            m_PopPortLabel.Text = cLanguage.GetLangText("SETTING::PopPortLabel");
            m_UserNameLabel.Text = cLanguage.GetLangText("SETTING::UserNameLabel");
            m_PasswordLabel.Text = cLanguage.GetLangText("SETTING::PasswordLabel");
            m_SslTlsModeLabel.Text = cLanguage.GetLangText("SETTING::SslTlsModeLabel");
            m_AcceptUntrustedRootCheckBox.Text = cLanguage.GetLangText("SETTING::AcceptUntrustedRootCheckBox");
            m_SubjectLabel.Text = cLanguage.GetLangText("SETTING::SubjectLabel");
            m_Ipv4CheckBox.Text = cLanguage.GetLangText("SETTING::Ipv4CheckBox");
            m_Ipv6CheckBox.Text = cLanguage.GetLangText("SETTING::Ipv6CheckBox");
            m_ToAddressLabel.Text = cLanguage.GetLangText("SETTING::ToAddressLabel");
            m_NotifyLabel.Text = cLanguage.GetLangText("SETTING::NotifyLabel");
            m_PeriodicReportCheckBox.Text = cLanguage.GetLangText("SETTING::PeriodicReportCheckBox");
            m_PeriodicReportHourLabel.Text = cLanguage.GetLangText("SETTING::PeriodicReportHourLabel");
            m_HddErrorCheckBox.Text = cLanguage.GetLangText("SETTING::HddErrorCheckBox");
            m_FanErrorCheckBox.Text = cLanguage.GetLangText("SETTING::FanErrorCheckBox");
            m_BootRebootCheckBox.Text = cLanguage.GetLangText("SETTING::BootRebootCheckBox");
            m_BackupErrorCheckBox.Text = cLanguage.GetLangText("SETTING::BackupErrorCheckBox");
            m_ReplicationErrorCheckBox.Text = cLanguage.GetLangText("SETTING::ReplicationErrorCheckBox");
            m_TempErrorCheckBox.Text = cLanguage.GetLangText("SETTING::TempErrorCheckBox");
            m_PSUErrorCheckBox.Text = cLanguage.GetLangText("SETTING::PSUErrorCheckBox");
            m_EventIdCheckBox.Text = cLanguage.GetLangText("SETTING::EventIdCheckBox");
            m_EventTriggerLabel.Text = cLanguage.GetLangText("SETTING::EventTriggerLabel");
            m_LogTypeColumn.Text = cLanguage.GetLangText("EVENTTRIGGER::LogTypeLabel");
            m_SourceColumn.Text = cLanguage.GetLangText("EVENTTRIGGER::SourceLabel");
            m_EventIdColumn.Text = cLanguage.GetLangText("EVENTTRIGGER::EventIdLabel");
            m_ToAddressAddButton.Text = m_EventTriggerAddButton.Text = cLanguage.GetLangText("SETTING::AddButton");
            m_ToAddressEditButton.Text = m_EventTriggerEditButton.Text = cLanguage.GetLangText("SETTING::EditButton");
            m_ToAddressRemoveButton.Text = m_EventTriggerRemoveButton.Text = cLanguage.GetLangText("SETTING::RemoveButton");
            m_TestMailButton.Text = cLanguage.GetLangText("SETTING::TestMailButton");
            m_OKButton.Text = cLanguage.GetLangText("SETTING::OKButton");
            m_CancelButton.Text = cLanguage.GetLangText("SETTING::CancelButton");
            m_ApplyButton.Text = cLanguage.GetLangText("SETTING::ApplyButton");

            ControlUtils.SetDataSourceToDropDown(m_AuthMethodDropDown,
                new Int32[] { (Int32)Types.AuthMethod.None, (Int32)Types.AuthMethod.PopBeforeSmtp, (Int32)Types.AuthMethod.Login, (Int32)Types.AuthMethod.CramMd5 },
                new String[] { cLanguage.GetLangText("SETTING::AuthNone"), "POP before SMTP", "LOGIN / PLAIN", "CRAM-MD5" });
            ControlUtils.SetDataSourceToDropDown(m_SslTlsModeDropDown,
                new Int32[] { (Int32)Types.SslTlsMode.None, (Int32)Types.SslTlsMode.WrapperMode, (Int32)Types.SslTlsMode.StartTls },
                new String[] { cLanguage.GetLangText("SETTING::SslNone"), "SSL/TLS", "STARTTLS" });

            // Notifications the NAS has no feature for stay off and cannot be switched on.
            m_BackupErrorCheckBox.Visible = m_NasFeatureMgr.isSupportBackup();
            m_ReplicationErrorCheckBox.Visible = m_NasFeatureMgr.isSupportReplication();
            m_PSUErrorCheckBox.Visible = m_NasFeatureMgr.isSupportPSUError();

            m_Params.Read();
            LoadParameters();
            UpdateControls();
        }

        #endregion

        #region Control

        private void Control_Changed(object sender,
            EventArgs e)
        {
            UpdateControls();
        }

        private void List_DoubleClick(object sender,
            EventArgs e)
        {
            Button_Click((sender == m_ToAddressListBox) ? m_ToAddressEditButton : m_EventTriggerEditButton, e);
        }

        private void Button_Click(object sender,
            EventArgs e)
        {
            if (sender == m_ToAddressAddButton || sender == m_ToAddressEditButton)
            {
                Int32 index = (sender == m_ToAddressEditButton) ? m_ToAddressListBox.SelectedIndex : -1;
                if (sender == m_ToAddressEditButton && index < 0) { return; }
                String address = (index >= 0) ? (String)m_ToAddressListBox.Items[index] : String.Empty;
                if (ToAddressEditDialog.Show(this, cLanguage, ref address))
                {
                    if (index >= 0) { m_ToAddressListBox.Items[index] = address; }
                    else { m_ToAddressListBox.Items.Add(address); }
                }
            }
            else if (sender == m_ToAddressRemoveButton)
            {
                if (m_ToAddressListBox.SelectedIndex >= 0) { m_ToAddressListBox.Items.RemoveAt(m_ToAddressListBox.SelectedIndex); }
            }
            else if (sender == m_EventTriggerAddButton || sender == m_EventTriggerEditButton)
            {
                ListViewItem item = (sender == m_EventTriggerEditButton && m_EventTriggerListView.SelectedItems.Count > 0) ? m_EventTriggerListView.SelectedItems[0] : null;
                if (sender == m_EventTriggerEditButton && item == null) { return; }
                EventTriggerInfo info = (item != null) ? new EventTriggerInfo((EventTriggerInfo)item.Tag) : new EventTriggerInfo();
                if (EventTriggerEditDialog.Show(this, cLanguage, ref info))
                {
                    if (item != null) { m_EventTriggerListView.Items.Remove(item); }
                    AddEventTriggerItem(info);
                }
            }
            else if (sender == m_EventTriggerRemoveButton)
            {
                if (m_EventTriggerListView.SelectedItems.Count > 0) { m_EventTriggerListView.Items.Remove(m_EventTriggerListView.SelectedItems[0]); }
            }
            else if (sender == m_TestMailButton)
            {
                SendTestMail();
            }
            else if (sender == m_OKButton)
            {
                if (SaveAndRegister()) { this.DialogResult = DialogResult.OK; this.Close(); }
            }
            else if (sender == m_ApplyButton)
            {
                SaveAndRegister();
            }
            else if (sender == m_CancelButton)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            UpdateControls();
        }

        #endregion

        #region Data

        private void LoadParameters()
        {
            m_Loading = true;
            m_EnableCheckBox.Checked = m_Params.EnableMailNotification;
            m_SmtpServerTextBox.Text = m_Params.SmtpServerAddress;
            m_SmtpPortUpDown.Value = Math.Max(m_SmtpPortUpDown.Minimum, Math.Min(m_SmtpPortUpDown.Maximum, m_Params.SmtpServerPort));
            m_AuthMethodDropDown.SelectedValue = (Int32)m_Params.AuthMethod;
            m_PopServerTextBox.Text = m_Params.PopServerAddress;
            m_PopPortUpDown.Value = Math.Max(m_PopPortUpDown.Minimum, Math.Min(m_PopPortUpDown.Maximum, m_Params.PopServerPort));
            m_UserNameTextBox.Text = m_Params.UserName;
            m_PasswordTextBox.Text = m_Params.Password;
            m_SslTlsModeDropDown.SelectedValue = (Int32)m_Params.SslTlsMode;
            m_AcceptUntrustedRootCheckBox.Checked = m_Params.AcceptUntrustedRoot;
            m_SubjectTextBox.Text = m_Params.Subject;
            m_Ipv4CheckBox.Checked = m_Params.Ipv4;
            m_Ipv6CheckBox.Checked = m_Params.Ipv6;
            m_ToAddressListBox.Items.Clear();
            m_Params.ToAddressList.ForEach(a => m_ToAddressListBox.Items.Add(a));

            foreach (KeyValuePair<CheckBox, Types.NotifyMask> pair in NotifyCheckBoxes())
            {
                pair.Key.Checked = pair.Key.Visible && m_Params.NotifyTypeEnabled(pair.Value);
            }
            m_PeriodicReportHourUpDown.Value = m_Params.PeriodicReportHour;

            m_EventTriggerListView.Items.Clear();
            m_Params.EventTriggerList.ForEach(t => AddEventTriggerItem(t));
            m_Loading = false;
        }

        private void SaveParameters(SettingParams ioParams)
        {
            ioParams.EnableMailNotification = m_EnableCheckBox.Checked;
            ioParams.SmtpServerAddress = m_SmtpServerTextBox.Text;
            ioParams.SmtpServerPort = (Int32)m_SmtpPortUpDown.Value;
            ioParams.AuthMethod = (Types.AuthMethod)m_AuthMethodDropDown.SelectedValue;
            ioParams.PopServerAddress = m_PopServerTextBox.Text;
            ioParams.PopServerPort = (Int32)m_PopPortUpDown.Value;
            ioParams.UserName = m_UserNameTextBox.Text;
            ioParams.Password = m_PasswordTextBox.Text;
            ioParams.SslTlsMode = (Types.SslTlsMode)m_SslTlsModeDropDown.SelectedValue;
            ioParams.AcceptUntrustedRoot = m_AcceptUntrustedRootCheckBox.Checked;
            ioParams.Subject = m_SubjectTextBox.Text;
            ioParams.Ipv4 = m_Ipv4CheckBox.Checked;
            ioParams.Ipv6 = m_Ipv6CheckBox.Checked;
            ioParams.ClearToAddressList();
            foreach (String address in m_ToAddressListBox.Items) { ioParams.AddToAddressList(address); }

            foreach (KeyValuePair<CheckBox, Types.NotifyMask> pair in NotifyCheckBoxes())
            {
                ioParams.SetNotifyTypeEnabled(pair.Value, pair.Key.Visible && pair.Key.Checked);
            }
            ioParams.PeriodicReportHour = (Int32)m_PeriodicReportHourUpDown.Value;

            ioParams.ClearEventTriggerList();
            foreach (ListViewItem item in m_EventTriggerListView.Items) { ioParams.AddEventTriggerList((EventTriggerInfo)item.Tag); }
        }

        /// <summary>
        /// Saves the settings and brings every registration in line with them. Any failure is shown
        /// and returns false, so OK keeps the window open.
        /// </summary>
        private Boolean SaveAndRegister()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                SaveParameters(m_Params);

                ScriptFileMgr scriptFileMgr = ScriptFileMgr.Instance;
                SchTasksMgr schMgr = SchTasksMgr.Instance;
                EventTriggersMgr etMgr = EventTriggersMgr.Instance;

                // 定時レポート: the old task and its script go, a new one is made when enabled.
                if (!String.IsNullOrEmpty(m_Params.PeriodicReportTaskName) && schMgr.ExistsTask(m_Params.PeriodicReportTaskName))
                {
                    schMgr.DeleteTask(m_Params.PeriodicReportTaskName);
                }
                scriptFileMgr.DeleteScriptFile(m_Params.PeriodicReportTaskName);
                m_Params.PeriodicReportTaskName = String.Empty;
                if (IsNotifyOn(Types.NotifyMask.PeriodicReport))
                {
                    String taskName = SchTasksMgr.CreateTaskName();
                    scriptFileMgr.CreateScriptFile(taskName, MailTemplateInfo.TemplateNumber.PeriodicalReport, null);
                    schMgr.CreateTask(new SchTaskInfo(taskName, m_Params.PeriodicReportHour, ScriptFileMgr.GetFilePath(taskName)));
                    m_Params.PeriodicReportTaskName = taskName;
                }

                // 起動時・再起動時: the Run value starts the boot script.
                if (IsNotifyOn(Types.NotifyMask.BootReboot))
                {
                    scriptFileMgr.CreateScriptFile(BootRunRegistMgr.BootRunName, MailTemplateInfo.TemplateNumber.BootReboot, null);
                    BootRunRegistMgr.RegisterBootRun(ScriptFileMgr.GetFilePath(BootRunRegistMgr.BootRunName));
                    m_Params.BootRebootCommandName = BootRunRegistMgr.BootRunName;
                }
                else
                {
                    BootRunRegistMgr.DeleteBootRun();
                    scriptFileMgr.DeleteScriptFile(BootRunRegistMgr.BootRunName);
                    m_Params.BootRebootCommandName = String.Empty;
                }

                // Event triggers: all of ours are made again from the settings.
                foreach (EventTriggerInfo info in etMgr.QueryTriggers(Types.EventCategory.All))
                {
                    etMgr.DeleteTrigger(info.TriggerName);
                    scriptFileMgr.DeleteScriptFile(info.TriggerName);
                }
                Int32 sequence = 0;
                foreach (var preset in PresetCategories)
                {
                    if (!IsNotifyOn(preset.Mask)) { continue; }
                    foreach (EventIdPreset p in EventIdPresetMgr.Instance.GetEventIdPresets(preset.Category))
                    {
                        CreateTrigger(new EventTriggerInfo(preset.Category, EventTriggersMgr.GetTriggerName(preset.Category, ++sequence),
                            p.EventLogType, p.Source, p.EventId, String.Empty), p.MailTemplateNumber);
                    }
                }
                foreach (EventTriggerInfo info in m_Params.EventTriggerList)
                {
                    info.TriggerName = String.Empty;
                    if (!IsNotifyOn(Types.NotifyMask.EventID)) { continue; }
                    info.Category = Types.EventCategory.UserCustom;
                    info.TriggerName = EventTriggersMgr.GetTriggerName(info.Category, ++sequence);
                    CreateTrigger(info, MailTemplateInfo.TemplateNumber.EventTrigger);
                }

                // The NAS's own errors: BufController runs the script when sendmail is on.
                ErrorActionMgr errorActionMgr = new ErrorActionMgr();
                errorActionMgr.setHddErrorState(IsNotifyOn(Types.NotifyMask.HddError));
                errorActionMgr.setFanErrorState(IsNotifyOn(Types.NotifyMask.FanError));
                errorActionMgr.setBootRebootState(IsNotifyOn(Types.NotifyMask.BootReboot));
                errorActionMgr.setBackupErrorState(IsNotifyOn(Types.NotifyMask.BackupError));
                errorActionMgr.setWindowsBackupErrorState(IsNotifyOn(Types.NotifyMask.BackupError));
                errorActionMgr.setReplicationErrorState(IsNotifyOn(Types.NotifyMask.ReplicationError));
                errorActionMgr.setTempErrorState(IsNotifyOn(Types.NotifyMask.TempError));
                errorActionMgr.setPSUErrorState(IsNotifyOn(Types.NotifyMask.PSUError));
                errorActionMgr.UpdateFile();
                foreach (var script in ErrorActionScripts)
                {
                    String name = script.Name + ((Int32)script.Template).ToString();
                    if (IsNotifyOn(script.Mask)) { scriptFileMgr.CreateScriptFile(name, script.Template, null); }
                    else { scriptFileMgr.DeleteScriptFile(name); }
                }

                m_Params.Write();
                scriptFileMgr.SearchScriptFiles();
                return true;
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The trigger's script sends the template with the event it fired on ("/EVENT log source id").
        /// </summary>
        private void CreateTrigger(EventTriggerInfo inInfo, MailTemplateInfo.TemplateNumber inTemplate)
        {
            ScriptFileMgr.Instance.CreateScriptFile(inInfo.TriggerName, inTemplate, new String[] {
                MailSender.ParameterSwitch_Event, inInfo.EventLogType.ToString(), inInfo.Source, inInfo.EventIdDisplayString });
            inInfo.CommandPath = ScriptFileMgr.GetFilePath(inInfo.TriggerName);
            EventTriggersMgr.Instance.CreateTrigger(inInfo);
        }

        private void SendTestMail()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                SettingParams prm = new SettingParams();
                SaveParameters(prm);
                new MailSender(prm, MailTemplateInfo.TemplateNumber.TestMail, null).SendMail();
                MessageBox.Show(this, cLanguage.GetLangText("SETTING::TestMailSent"), this.Text);
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
                String message = String.Empty;
                for (Exception e = ex; e != null; e = e.InnerException) { message += e.Message + Environment.NewLine; }
                MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private Boolean IsNotifyOn(Types.NotifyMask inMask)
        {
            return m_Params.EnableMailNotification && m_Params.NotifyTypeEnabled(inMask);
        }

        private Dictionary<CheckBox, Types.NotifyMask> NotifyCheckBoxes()
        {
            return new Dictionary<CheckBox, Types.NotifyMask> {
                { m_PeriodicReportCheckBox, Types.NotifyMask.PeriodicReport },
                { m_HddErrorCheckBox, Types.NotifyMask.HddError },
                { m_FanErrorCheckBox, Types.NotifyMask.FanError },
                { m_BootRebootCheckBox, Types.NotifyMask.BootReboot },
                { m_BackupErrorCheckBox, Types.NotifyMask.BackupError },
                { m_ReplicationErrorCheckBox, Types.NotifyMask.ReplicationError },
                { m_TempErrorCheckBox, Types.NotifyMask.TempError },
                { m_PSUErrorCheckBox, Types.NotifyMask.PSUError },
                { m_EventIdCheckBox, Types.NotifyMask.EventID } };
        }

        private void AddEventTriggerItem(EventTriggerInfo inInfo)
        {
            ListViewItem item = new ListViewItem(new String[] { inInfo.EventLogTypeDisplayString, inInfo.Source, inInfo.EventIdDisplayString });
            item.Tag = inInfo;
            m_EventTriggerListView.Items.Add(item);
        }

        #endregion

        #region UI

        private void UpdateControls()
        {
            if (m_Loading) { return; }
            Types.AuthMethod auth = (m_AuthMethodDropDown.SelectedValue is Int32) ? (Types.AuthMethod)m_AuthMethodDropDown.SelectedValue : Types.AuthMethod.None;
            m_PopServerTextBox.Enabled = m_PopPortUpDown.Enabled = (auth == Types.AuthMethod.PopBeforeSmtp);
            m_UserNameTextBox.Enabled = m_PasswordTextBox.Enabled = (auth != Types.AuthMethod.None);
            m_PeriodicReportHourUpDown.Enabled = m_PeriodicReportCheckBox.Checked;
            // SettingParams keeps at most five recipients and fifty triggers.
            m_ToAddressAddButton.Enabled = (m_ToAddressListBox.Items.Count < 5);
            m_ToAddressEditButton.Enabled = m_ToAddressRemoveButton.Enabled = (m_ToAddressListBox.SelectedIndex >= 0);
            m_EventTriggerAddButton.Enabled = (m_EventTriggerListView.Items.Count < 50);
            m_EventTriggerEditButton.Enabled = m_EventTriggerRemoveButton.Enabled = (m_EventTriggerListView.SelectedItems.Count > 0);
            m_TestMailButton.Enabled = m_EnableCheckBox.Checked && (m_ToAddressListBox.Items.Count > 0);
        }

        #endregion
    }
}
