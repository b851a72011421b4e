namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    partial class SettingForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_EnableCheckBox = new System.Windows.Forms.CheckBox();
            this.m_SmtpServerLabel = new System.Windows.Forms.Label();
            this.m_SmtpServerTextBox = new System.Windows.Forms.TextBox();
            this.m_SmtpPortLabel = new System.Windows.Forms.Label();
            this.m_SmtpPortUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_AuthMethodLabel = new System.Windows.Forms.Label();
            this.m_AuthMethodDropDown = new System.Windows.Forms.ComboBox();
            this.m_PopServerLabel = new System.Windows.Forms.Label();
            this.m_PopServerTextBox = new System.Windows.Forms.TextBox();
            this.m_PopPortLabel = new System.Windows.Forms.Label();
            this.m_PopPortUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_UserNameLabel = new System.Windows.Forms.Label();
            this.m_UserNameTextBox = new System.Windows.Forms.TextBox();
            this.m_PasswordLabel = new System.Windows.Forms.Label();
            this.m_PasswordTextBox = new System.Windows.Forms.TextBox();
            this.m_SslTlsModeLabel = new System.Windows.Forms.Label();
            this.m_SslTlsModeDropDown = new System.Windows.Forms.ComboBox();
            this.m_AcceptUntrustedRootCheckBox = new System.Windows.Forms.CheckBox();
            this.m_SubjectLabel = new System.Windows.Forms.Label();
            this.m_SubjectTextBox = new System.Windows.Forms.TextBox();
            this.m_Ipv4CheckBox = new System.Windows.Forms.CheckBox();
            this.m_Ipv6CheckBox = new System.Windows.Forms.CheckBox();
            this.m_ToAddressLabel = new System.Windows.Forms.Label();
            this.m_ToAddressListBox = new System.Windows.Forms.ListBox();
            this.m_ToAddressAddButton = new System.Windows.Forms.Button();
            this.m_ToAddressEditButton = new System.Windows.Forms.Button();
            this.m_ToAddressRemoveButton = new System.Windows.Forms.Button();
            this.m_NotifyLabel = new System.Windows.Forms.Label();
            this.m_PeriodicReportCheckBox = new System.Windows.Forms.CheckBox();
            this.m_PeriodicReportHourUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_PeriodicReportHourLabel = new System.Windows.Forms.Label();
            this.m_HddErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.m_FanErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.m_BootRebootCheckBox = new System.Windows.Forms.CheckBox();
            this.m_BackupErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.m_ReplicationErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.m_TempErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.m_PSUErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.m_EventIdCheckBox = new System.Windows.Forms.CheckBox();
            this.m_EventTriggerLabel = new System.Windows.Forms.Label();
            this.m_EventTriggerListView = new System.Windows.Forms.ListView();
            this.m_EventTriggerAddButton = new System.Windows.Forms.Button();
            this.m_EventTriggerEditButton = new System.Windows.Forms.Button();
            this.m_EventTriggerRemoveButton = new System.Windows.Forms.Button();
            this.m_TestMailButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_ApplyButton = new System.Windows.Forms.Button();
            this.m_LogTypeColumn = new System.Windows.Forms.ColumnHeader();
            this.m_SourceColumn = new System.Windows.Forms.ColumnHeader();
            this.m_EventIdColumn = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.m_SmtpPortUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PopPortUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PeriodicReportHourUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // m_EnableCheckBox
            // 
            this.m_EnableCheckBox.AutoSize = true;
            this.m_EnableCheckBox.Location = new System.Drawing.Point(12, 12);
            this.m_EnableCheckBox.Name = "m_EnableCheckBox";
            this.m_EnableCheckBox.Size = new System.Drawing.Size(300, 20);
            this.m_EnableCheckBox.TabIndex = 0;
            this.m_EnableCheckBox.UseVisualStyleBackColor = true;
            this.m_EnableCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_SmtpServerLabel
            // 
            this.m_SmtpServerLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_SmtpServerLabel.Location = new System.Drawing.Point(12, 42);
            this.m_SmtpServerLabel.Name = "m_SmtpServerLabel";
            this.m_SmtpServerLabel.Size = new System.Drawing.Size(110, 12);
            this.m_SmtpServerLabel.TabIndex = 1;
            // 
            // m_SmtpServerTextBox
            // 
            this.m_SmtpServerTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.m_SmtpServerTextBox.Location = new System.Drawing.Point(128, 39);
            this.m_SmtpServerTextBox.MaxLength = 255;
            this.m_SmtpServerTextBox.Name = "m_SmtpServerTextBox";
            this.m_SmtpServerTextBox.Size = new System.Drawing.Size(180, 19);
            this.m_SmtpServerTextBox.TabIndex = 2;
            // 
            // m_SmtpPortLabel
            // 
            this.m_SmtpPortLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_SmtpPortLabel.Location = new System.Drawing.Point(12, 68);
            this.m_SmtpPortLabel.Name = "m_SmtpPortLabel";
            this.m_SmtpPortLabel.Size = new System.Drawing.Size(110, 12);
            this.m_SmtpPortLabel.TabIndex = 3;
            // 
            // m_SmtpPortUpDown
            // 
            this.m_SmtpPortUpDown.Location = new System.Drawing.Point(128, 66);
            this.m_SmtpPortUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_SmtpPortUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_SmtpPortUpDown.Name = "m_SmtpPortUpDown";
            this.m_SmtpPortUpDown.Size = new System.Drawing.Size(80, 19);
            this.m_SmtpPortUpDown.TabIndex = 4;
            // 
            // m_AuthMethodLabel
            // 
            this.m_AuthMethodLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_AuthMethodLabel.Location = new System.Drawing.Point(12, 94);
            this.m_AuthMethodLabel.Name = "m_AuthMethodLabel";
            this.m_AuthMethodLabel.Size = new System.Drawing.Size(110, 12);
            this.m_AuthMethodLabel.TabIndex = 5;
            // 
            // m_AuthMethodDropDown
            // 
            this.m_AuthMethodDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_AuthMethodDropDown.FormattingEnabled = true;
            this.m_AuthMethodDropDown.Location = new System.Drawing.Point(128, 91);
            this.m_AuthMethodDropDown.Name = "m_AuthMethodDropDown";
            this.m_AuthMethodDropDown.Size = new System.Drawing.Size(180, 20);
            this.m_AuthMethodDropDown.TabIndex = 6;
            this.m_AuthMethodDropDown.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_PopServerLabel
            // 
            this.m_PopServerLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_PopServerLabel.Location = new System.Drawing.Point(12, 120);
            this.m_PopServerLabel.Name = "m_PopServerLabel";
            this.m_PopServerLabel.Size = new System.Drawing.Size(110, 12);
            this.m_PopServerLabel.TabIndex = 7;
            // 
            // m_PopServerTextBox
            // 
            this.m_PopServerTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.m_PopServerTextBox.Location = new System.Drawing.Point(128, 117);
            this.m_PopServerTextBox.MaxLength = 255;
            this.m_PopServerTextBox.Name = "m_PopServerTextBox";
            this.m_PopServerTextBox.Size = new System.Drawing.Size(180, 19);
            this.m_PopServerTextBox.TabIndex = 8;
            // 
            // m_PopPortLabel
            // 
            this.m_PopPortLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_PopPortLabel.Location = new System.Drawing.Point(12, 146);
            this.m_PopPortLabel.Name = "m_PopPortLabel";
            this.m_PopPortLabel.Size = new System.Drawing.Size(110, 12);
            this.m_PopPortLabel.TabIndex = 9;
            // 
            // m_PopPortUpDown
            // 
            this.m_PopPortUpDown.Location = new System.Drawing.Point(128, 144);
            this.m_PopPortUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_PopPortUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_PopPortUpDown.Name = "m_PopPortUpDown";
            this.m_PopPortUpDown.Size = new System.Drawing.Size(80, 19);
            this.m_PopPortUpDown.TabIndex = 10;
            // 
            // m_UserNameLabel
            // 
            this.m_UserNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_UserNameLabel.Location = new System.Drawing.Point(12, 172);
            this.m_UserNameLabel.Name = "m_UserNameLabel";
            this.m_UserNameLabel.Size = new System.Drawing.Size(110, 12);
            this.m_UserNameLabel.TabIndex = 11;
            // 
            // m_UserNameTextBox
            // 
            this.m_UserNameTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.m_UserNameTextBox.Location = new System.Drawing.Point(128, 169);
            this.m_UserNameTextBox.MaxLength = 255;
            this.m_UserNameTextBox.Name = "m_UserNameTextBox";
            this.m_UserNameTextBox.Size = new System.Drawing.Size(180, 19);
            this.m_UserNameTextBox.TabIndex = 12;
            // 
            // m_PasswordLabel
            // 
            this.m_PasswordLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_PasswordLabel.Location = new System.Drawing.Point(12, 198);
            this.m_PasswordLabel.Name = "m_PasswordLabel";
            this.m_PasswordLabel.Size = new System.Drawing.Size(110, 12);
            this.m_PasswordLabel.TabIndex = 13;
            // 
            // m_PasswordTextBox
            // 
            this.m_PasswordTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.m_PasswordTextBox.Location = new System.Drawing.Point(128, 195);
            this.m_PasswordTextBox.MaxLength = 255;
            this.m_PasswordTextBox.Name = "m_PasswordTextBox";
            this.m_PasswordTextBox.PasswordChar = '*';
            this.m_PasswordTextBox.Size = new System.Drawing.Size(180, 19);
            this.m_PasswordTextBox.TabIndex = 14;
            // 
            // m_SslTlsModeLabel
            // 
            this.m_SslTlsModeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_SslTlsModeLabel.Location = new System.Drawing.Point(12, 224);
            this.m_SslTlsModeLabel.Name = "m_SslTlsModeLabel";
            this.m_SslTlsModeLabel.Size = new System.Drawing.Size(110, 12);
            this.m_SslTlsModeLabel.TabIndex = 15;
            // 
            // m_SslTlsModeDropDown
            // 
            this.m_SslTlsModeDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_SslTlsModeDropDown.FormattingEnabled = true;
            this.m_SslTlsModeDropDown.Location = new System.Drawing.Point(128, 221);
            this.m_SslTlsModeDropDown.Name = "m_SslTlsModeDropDown";
            this.m_SslTlsModeDropDown.Size = new System.Drawing.Size(180, 20);
            this.m_SslTlsModeDropDown.TabIndex = 16;
            this.m_SslTlsModeDropDown.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_AcceptUntrustedRootCheckBox
            // 
            this.m_AcceptUntrustedRootCheckBox.AutoSize = true;
            this.m_AcceptUntrustedRootCheckBox.Location = new System.Drawing.Point(128, 247);
            this.m_AcceptUntrustedRootCheckBox.Name = "m_AcceptUntrustedRootCheckBox";
            this.m_AcceptUntrustedRootCheckBox.Size = new System.Drawing.Size(190, 20);
            this.m_AcceptUntrustedRootCheckBox.TabIndex = 17;
            this.m_AcceptUntrustedRootCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_SubjectLabel
            // 
            this.m_SubjectLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_SubjectLabel.Location = new System.Drawing.Point(12, 276);
            this.m_SubjectLabel.Name = "m_SubjectLabel";
            this.m_SubjectLabel.Size = new System.Drawing.Size(110, 12);
            this.m_SubjectLabel.TabIndex = 18;
            // 
            // m_SubjectTextBox
            // 
            this.m_SubjectTextBox.Location = new System.Drawing.Point(128, 273);
            this.m_SubjectTextBox.MaxLength = 255;
            this.m_SubjectTextBox.Name = "m_SubjectTextBox";
            this.m_SubjectTextBox.Size = new System.Drawing.Size(180, 19);
            this.m_SubjectTextBox.TabIndex = 19;
            // 
            // m_Ipv4CheckBox
            // 
            this.m_Ipv4CheckBox.AutoSize = true;
            this.m_Ipv4CheckBox.Location = new System.Drawing.Point(128, 299);
            this.m_Ipv4CheckBox.Name = "m_Ipv4CheckBox";
            this.m_Ipv4CheckBox.Size = new System.Drawing.Size(80, 20);
            this.m_Ipv4CheckBox.TabIndex = 20;
            this.m_Ipv4CheckBox.UseVisualStyleBackColor = true;
            // 
            // m_Ipv6CheckBox
            // 
            this.m_Ipv6CheckBox.AutoSize = true;
            this.m_Ipv6CheckBox.Location = new System.Drawing.Point(214, 299);
            this.m_Ipv6CheckBox.Name = "m_Ipv6CheckBox";
            this.m_Ipv6CheckBox.Size = new System.Drawing.Size(80, 20);
            this.m_Ipv6CheckBox.TabIndex = 21;
            this.m_Ipv6CheckBox.UseVisualStyleBackColor = true;
            // 
            // m_ToAddressLabel
            // 
            this.m_ToAddressLabel.AutoSize = true;
            this.m_ToAddressLabel.Location = new System.Drawing.Point(12, 330);
            this.m_ToAddressLabel.Name = "m_ToAddressLabel";
            this.m_ToAddressLabel.Size = new System.Drawing.Size(216, 12);
            this.m_ToAddressLabel.TabIndex = 22;
            // 
            // m_ToAddressListBox
            // 
            this.m_ToAddressListBox.FormattingEnabled = true;
            this.m_ToAddressListBox.ItemHeight = 12;
            this.m_ToAddressListBox.Location = new System.Drawing.Point(12, 347);
            this.m_ToAddressListBox.Name = "m_ToAddressListBox";
            this.m_ToAddressListBox.Size = new System.Drawing.Size(216, 88);
            this.m_ToAddressListBox.TabIndex = 23;
            this.m_ToAddressListBox.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
            this.m_ToAddressListBox.DoubleClick += new System.EventHandler(this.List_DoubleClick);
            // 
            // m_ToAddressAddButton
            // 
            this.m_ToAddressAddButton.Location = new System.Drawing.Point(234, 347);
            this.m_ToAddressAddButton.Name = "m_ToAddressAddButton";
            this.m_ToAddressAddButton.Size = new System.Drawing.Size(75, 23);
            this.m_ToAddressAddButton.TabIndex = 24;
            this.m_ToAddressAddButton.UseVisualStyleBackColor = true;
            this.m_ToAddressAddButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_ToAddressEditButton
            // 
            this.m_ToAddressEditButton.Location = new System.Drawing.Point(234, 376);
            this.m_ToAddressEditButton.Name = "m_ToAddressEditButton";
            this.m_ToAddressEditButton.Size = new System.Drawing.Size(75, 23);
            this.m_ToAddressEditButton.TabIndex = 25;
            this.m_ToAddressEditButton.UseVisualStyleBackColor = true;
            this.m_ToAddressEditButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_ToAddressRemoveButton
            // 
            this.m_ToAddressRemoveButton.Location = new System.Drawing.Point(234, 405);
            this.m_ToAddressRemoveButton.Name = "m_ToAddressRemoveButton";
            this.m_ToAddressRemoveButton.Size = new System.Drawing.Size(75, 23);
            this.m_ToAddressRemoveButton.TabIndex = 26;
            this.m_ToAddressRemoveButton.UseVisualStyleBackColor = true;
            this.m_ToAddressRemoveButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_NotifyLabel
            // 
            this.m_NotifyLabel.AutoSize = true;
            this.m_NotifyLabel.Location = new System.Drawing.Point(330, 14);
            this.m_NotifyLabel.Name = "m_NotifyLabel";
            this.m_NotifyLabel.Size = new System.Drawing.Size(278, 12);
            this.m_NotifyLabel.TabIndex = 27;
            // 
            // m_PeriodicReportCheckBox
            // 
            this.m_PeriodicReportCheckBox.AutoSize = true;
            this.m_PeriodicReportCheckBox.Location = new System.Drawing.Point(330, 34);
            this.m_PeriodicReportCheckBox.Name = "m_PeriodicReportCheckBox";
            this.m_PeriodicReportCheckBox.Size = new System.Drawing.Size(180, 20);
            this.m_PeriodicReportCheckBox.TabIndex = 28;
            this.m_PeriodicReportCheckBox.UseVisualStyleBackColor = true;
            this.m_PeriodicReportCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_PeriodicReportHourUpDown
            // 
            this.m_PeriodicReportHourUpDown.Location = new System.Drawing.Point(516, 34);
            this.m_PeriodicReportHourUpDown.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.m_PeriodicReportHourUpDown.Name = "m_PeriodicReportHourUpDown";
            this.m_PeriodicReportHourUpDown.Size = new System.Drawing.Size(50, 19);
            this.m_PeriodicReportHourUpDown.TabIndex = 29;
            // 
            // m_PeriodicReportHourLabel
            // 
            this.m_PeriodicReportHourLabel.AutoSize = true;
            this.m_PeriodicReportHourLabel.Location = new System.Drawing.Point(570, 37);
            this.m_PeriodicReportHourLabel.Name = "m_PeriodicReportHourLabel";
            this.m_PeriodicReportHourLabel.Size = new System.Drawing.Size(40, 12);
            this.m_PeriodicReportHourLabel.TabIndex = 30;
            // 
            // m_HddErrorCheckBox
            // 
            this.m_HddErrorCheckBox.AutoSize = true;
            this.m_HddErrorCheckBox.Location = new System.Drawing.Point(330, 58);
            this.m_HddErrorCheckBox.Name = "m_HddErrorCheckBox";
            this.m_HddErrorCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_HddErrorCheckBox.TabIndex = 31;
            this.m_HddErrorCheckBox.UseVisualStyleBackColor = true;
            this.m_HddErrorCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_FanErrorCheckBox
            // 
            this.m_FanErrorCheckBox.AutoSize = true;
            this.m_FanErrorCheckBox.Location = new System.Drawing.Point(330, 82);
            this.m_FanErrorCheckBox.Name = "m_FanErrorCheckBox";
            this.m_FanErrorCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_FanErrorCheckBox.TabIndex = 32;
            this.m_FanErrorCheckBox.UseVisualStyleBackColor = true;
            this.m_FanErrorCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_BootRebootCheckBox
            // 
            this.m_BootRebootCheckBox.AutoSize = true;
            this.m_BootRebootCheckBox.Location = new System.Drawing.Point(330, 106);
            this.m_BootRebootCheckBox.Name = "m_BootRebootCheckBox";
            this.m_BootRebootCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_BootRebootCheckBox.TabIndex = 33;
            this.m_BootRebootCheckBox.UseVisualStyleBackColor = true;
            this.m_BootRebootCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_BackupErrorCheckBox
            // 
            this.m_BackupErrorCheckBox.AutoSize = true;
            this.m_BackupErrorCheckBox.Location = new System.Drawing.Point(330, 130);
            this.m_BackupErrorCheckBox.Name = "m_BackupErrorCheckBox";
            this.m_BackupErrorCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_BackupErrorCheckBox.TabIndex = 34;
            this.m_BackupErrorCheckBox.UseVisualStyleBackColor = true;
            this.m_BackupErrorCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_ReplicationErrorCheckBox
            // 
            this.m_ReplicationErrorCheckBox.AutoSize = true;
            this.m_ReplicationErrorCheckBox.Location = new System.Drawing.Point(330, 154);
            this.m_ReplicationErrorCheckBox.Name = "m_ReplicationErrorCheckBox";
            this.m_ReplicationErrorCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_ReplicationErrorCheckBox.TabIndex = 35;
            this.m_ReplicationErrorCheckBox.UseVisualStyleBackColor = true;
            this.m_ReplicationErrorCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_TempErrorCheckBox
            // 
            this.m_TempErrorCheckBox.AutoSize = true;
            this.m_TempErrorCheckBox.Location = new System.Drawing.Point(330, 178);
            this.m_TempErrorCheckBox.Name = "m_TempErrorCheckBox";
            this.m_TempErrorCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_TempErrorCheckBox.TabIndex = 36;
            this.m_TempErrorCheckBox.UseVisualStyleBackColor = true;
            this.m_TempErrorCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_PSUErrorCheckBox
            // 
            this.m_PSUErrorCheckBox.AutoSize = true;
            this.m_PSUErrorCheckBox.Location = new System.Drawing.Point(330, 202);
            this.m_PSUErrorCheckBox.Name = "m_PSUErrorCheckBox";
            this.m_PSUErrorCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_PSUErrorCheckBox.TabIndex = 37;
            this.m_PSUErrorCheckBox.UseVisualStyleBackColor = true;
            this.m_PSUErrorCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_EventIdCheckBox
            // 
            this.m_EventIdCheckBox.AutoSize = true;
            this.m_EventIdCheckBox.Location = new System.Drawing.Point(330, 226);
            this.m_EventIdCheckBox.Name = "m_EventIdCheckBox";
            this.m_EventIdCheckBox.Size = new System.Drawing.Size(278, 20);
            this.m_EventIdCheckBox.TabIndex = 38;
            this.m_EventIdCheckBox.UseVisualStyleBackColor = true;
            this.m_EventIdCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // m_EventTriggerLabel
            // 
            this.m_EventTriggerLabel.AutoSize = true;
            this.m_EventTriggerLabel.Location = new System.Drawing.Point(330, 256);
            this.m_EventTriggerLabel.Name = "m_EventTriggerLabel";
            this.m_EventTriggerLabel.Size = new System.Drawing.Size(278, 12);
            this.m_EventTriggerLabel.TabIndex = 39;
            // 
            // m_EventTriggerListView
            // 
            this.m_EventTriggerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_LogTypeColumn,
            this.m_SourceColumn,
            this.m_EventIdColumn});
            this.m_EventTriggerListView.FullRowSelect = true;
            this.m_EventTriggerListView.HideSelection = false;
            this.m_EventTriggerListView.MultiSelect = false;
            this.m_EventTriggerListView.View = System.Windows.Forms.View.Details;
            this.m_EventTriggerListView.Location = new System.Drawing.Point(330, 273);
            this.m_EventTriggerListView.Name = "m_EventTriggerListView";
            this.m_EventTriggerListView.Size = new System.Drawing.Size(278, 125);
            this.m_EventTriggerListView.TabIndex = 40;
            this.m_EventTriggerListView.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
            this.m_EventTriggerListView.DoubleClick += new System.EventHandler(this.List_DoubleClick);
            // 
            // m_EventTriggerAddButton
            // 
            this.m_EventTriggerAddButton.Location = new System.Drawing.Point(371, 404);
            this.m_EventTriggerAddButton.Name = "m_EventTriggerAddButton";
            this.m_EventTriggerAddButton.Size = new System.Drawing.Size(75, 23);
            this.m_EventTriggerAddButton.TabIndex = 41;
            this.m_EventTriggerAddButton.UseVisualStyleBackColor = true;
            this.m_EventTriggerAddButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_EventTriggerEditButton
            // 
            this.m_EventTriggerEditButton.Location = new System.Drawing.Point(452, 404);
            this.m_EventTriggerEditButton.Name = "m_EventTriggerEditButton";
            this.m_EventTriggerEditButton.Size = new System.Drawing.Size(75, 23);
            this.m_EventTriggerEditButton.TabIndex = 42;
            this.m_EventTriggerEditButton.UseVisualStyleBackColor = true;
            this.m_EventTriggerEditButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_EventTriggerRemoveButton
            // 
            this.m_EventTriggerRemoveButton.Location = new System.Drawing.Point(533, 404);
            this.m_EventTriggerRemoveButton.Name = "m_EventTriggerRemoveButton";
            this.m_EventTriggerRemoveButton.Size = new System.Drawing.Size(75, 23);
            this.m_EventTriggerRemoveButton.TabIndex = 43;
            this.m_EventTriggerRemoveButton.UseVisualStyleBackColor = true;
            this.m_EventTriggerRemoveButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_TestMailButton
            // 
            this.m_TestMailButton.Location = new System.Drawing.Point(12, 450);
            this.m_TestMailButton.Name = "m_TestMailButton";
            this.m_TestMailButton.Size = new System.Drawing.Size(120, 23);
            this.m_TestMailButton.TabIndex = 44;
            this.m_TestMailButton.UseVisualStyleBackColor = true;
            this.m_TestMailButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(371, 450);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 45;
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Location = new System.Drawing.Point(452, 450);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 46;
            this.m_CancelButton.CausesValidation = false;
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_ApplyButton
            // 
            this.m_ApplyButton.Location = new System.Drawing.Point(533, 450);
            this.m_ApplyButton.Name = "m_ApplyButton";
            this.m_ApplyButton.Size = new System.Drawing.Size(75, 23);
            this.m_ApplyButton.TabIndex = 47;
            this.m_ApplyButton.UseVisualStyleBackColor = true;
            this.m_ApplyButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_LogTypeColumn
            // 
            this.m_LogTypeColumn.Width = 80;
            // 
            // m_SourceColumn
            // 
            this.m_SourceColumn.Width = 120;
            // 
            // m_EventIdColumn
            // 
            this.m_EventIdColumn.Width = 60;
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(620, 485);
            this.Controls.Add(this.m_ApplyButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_TestMailButton);
            this.Controls.Add(this.m_EventTriggerRemoveButton);
            this.Controls.Add(this.m_EventTriggerEditButton);
            this.Controls.Add(this.m_EventTriggerAddButton);
            this.Controls.Add(this.m_EventTriggerListView);
            this.Controls.Add(this.m_EventTriggerLabel);
            this.Controls.Add(this.m_EventIdCheckBox);
            this.Controls.Add(this.m_PSUErrorCheckBox);
            this.Controls.Add(this.m_TempErrorCheckBox);
            this.Controls.Add(this.m_ReplicationErrorCheckBox);
            this.Controls.Add(this.m_BackupErrorCheckBox);
            this.Controls.Add(this.m_BootRebootCheckBox);
            this.Controls.Add(this.m_FanErrorCheckBox);
            this.Controls.Add(this.m_HddErrorCheckBox);
            this.Controls.Add(this.m_PeriodicReportHourLabel);
            this.Controls.Add(this.m_PeriodicReportHourUpDown);
            this.Controls.Add(this.m_PeriodicReportCheckBox);
            this.Controls.Add(this.m_NotifyLabel);
            this.Controls.Add(this.m_ToAddressRemoveButton);
            this.Controls.Add(this.m_ToAddressEditButton);
            this.Controls.Add(this.m_ToAddressAddButton);
            this.Controls.Add(this.m_ToAddressListBox);
            this.Controls.Add(this.m_ToAddressLabel);
            this.Controls.Add(this.m_Ipv6CheckBox);
            this.Controls.Add(this.m_Ipv4CheckBox);
            this.Controls.Add(this.m_SubjectTextBox);
            this.Controls.Add(this.m_SubjectLabel);
            this.Controls.Add(this.m_AcceptUntrustedRootCheckBox);
            this.Controls.Add(this.m_SslTlsModeDropDown);
            this.Controls.Add(this.m_SslTlsModeLabel);
            this.Controls.Add(this.m_PasswordTextBox);
            this.Controls.Add(this.m_PasswordLabel);
            this.Controls.Add(this.m_UserNameTextBox);
            this.Controls.Add(this.m_UserNameLabel);
            this.Controls.Add(this.m_PopPortUpDown);
            this.Controls.Add(this.m_PopPortLabel);
            this.Controls.Add(this.m_PopServerTextBox);
            this.Controls.Add(this.m_PopServerLabel);
            this.Controls.Add(this.m_AuthMethodDropDown);
            this.Controls.Add(this.m_AuthMethodLabel);
            this.Controls.Add(this.m_SmtpPortUpDown);
            this.Controls.Add(this.m_SmtpPortLabel);
            this.Controls.Add(this.m_SmtpServerTextBox);
            this.Controls.Add(this.m_SmtpServerLabel);
            this.Controls.Add(this.m_EnableCheckBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.SettingForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_SmtpPortUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PopPortUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PeriodicReportHourUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox m_EnableCheckBox;
        private System.Windows.Forms.Label m_SmtpServerLabel;
        private System.Windows.Forms.TextBox m_SmtpServerTextBox;
        private System.Windows.Forms.Label m_SmtpPortLabel;
        private System.Windows.Forms.NumericUpDown m_SmtpPortUpDown;
        private System.Windows.Forms.Label m_AuthMethodLabel;
        private System.Windows.Forms.ComboBox m_AuthMethodDropDown;
        private System.Windows.Forms.Label m_PopServerLabel;
        private System.Windows.Forms.TextBox m_PopServerTextBox;
        private System.Windows.Forms.Label m_PopPortLabel;
        private System.Windows.Forms.NumericUpDown m_PopPortUpDown;
        private System.Windows.Forms.Label m_UserNameLabel;
        private System.Windows.Forms.TextBox m_UserNameTextBox;
        private System.Windows.Forms.Label m_PasswordLabel;
        private System.Windows.Forms.TextBox m_PasswordTextBox;
        private System.Windows.Forms.Label m_SslTlsModeLabel;
        private System.Windows.Forms.ComboBox m_SslTlsModeDropDown;
        private System.Windows.Forms.CheckBox m_AcceptUntrustedRootCheckBox;
        private System.Windows.Forms.Label m_SubjectLabel;
        private System.Windows.Forms.TextBox m_SubjectTextBox;
        private System.Windows.Forms.CheckBox m_Ipv4CheckBox;
        private System.Windows.Forms.CheckBox m_Ipv6CheckBox;
        private System.Windows.Forms.Label m_ToAddressLabel;
        private System.Windows.Forms.ListBox m_ToAddressListBox;
        private System.Windows.Forms.Button m_ToAddressAddButton;
        private System.Windows.Forms.Button m_ToAddressEditButton;
        private System.Windows.Forms.Button m_ToAddressRemoveButton;
        private System.Windows.Forms.Label m_NotifyLabel;
        private System.Windows.Forms.CheckBox m_PeriodicReportCheckBox;
        private System.Windows.Forms.NumericUpDown m_PeriodicReportHourUpDown;
        private System.Windows.Forms.Label m_PeriodicReportHourLabel;
        private System.Windows.Forms.CheckBox m_HddErrorCheckBox;
        private System.Windows.Forms.CheckBox m_FanErrorCheckBox;
        private System.Windows.Forms.CheckBox m_BootRebootCheckBox;
        private System.Windows.Forms.CheckBox m_BackupErrorCheckBox;
        private System.Windows.Forms.CheckBox m_ReplicationErrorCheckBox;
        private System.Windows.Forms.CheckBox m_TempErrorCheckBox;
        private System.Windows.Forms.CheckBox m_PSUErrorCheckBox;
        private System.Windows.Forms.CheckBox m_EventIdCheckBox;
        private System.Windows.Forms.Label m_EventTriggerLabel;
        private System.Windows.Forms.ListView m_EventTriggerListView;
        private System.Windows.Forms.Button m_EventTriggerAddButton;
        private System.Windows.Forms.Button m_EventTriggerEditButton;
        private System.Windows.Forms.Button m_EventTriggerRemoveButton;
        private System.Windows.Forms.Button m_TestMailButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_ApplyButton;
        private System.Windows.Forms.ColumnHeader m_LogTypeColumn;
        private System.Windows.Forms.ColumnHeader m_SourceColumn;
        private System.Windows.Forms.ColumnHeader m_EventIdColumn;
    }
}
