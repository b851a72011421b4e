namespace BralaVio
{
    partial class DlgReplicationTarget
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false です。</param>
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
            this.components = new System.ComponentModel.Container();
            this.m_TbarDetectedList = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_TBtnUpdateDetectedList = new System.Windows.Forms.ToolStripButton();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.m_LstDetectedList = new System.Windows.Forms.ListView();
            this.m_ColHdrDetectedName = new System.Windows.Forms.ColumnHeader();
            this.m_ColHdrDetectedIpAddress = new System.Windows.Forms.ColumnHeader();
            this.m_LstTargetIpList = new System.Windows.Forms.ListView();
            this.m_ColHdrIpAddress = new System.Windows.Forms.ColumnHeader();
            this.m_ColHdrDetectedFolder = new System.Windows.Forms.ColumnHeader();
            this.m_BtnSelect = new System.Windows.Forms.Button();
            this.m_BtnCancel = new System.Windows.Forms.Button();
            this.m_TbarTargetIpList = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_TBtnAddIp = new System.Windows.Forms.ToolStripButton();
            this.m_TBtnDeleteIp = new System.Windows.Forms.ToolStripButton();
            this.checkTimer = new System.Windows.Forms.Timer(this.components);
            this.m_TbarDetectedList.SuspendLayout();
            this.m_TbarTargetIpList.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TbarDetectedList
            // 
            this.m_TbarDetectedList.AutoSize = false;
            this.m_TbarDetectedList.Dock = System.Windows.Forms.DockStyle.None;
            this.m_TbarDetectedList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripSeparator1,
            this.toolStripSeparator2,
            this.m_TBtnUpdateDetectedList,
            this.toolStripProgressBar});
            this.m_TbarDetectedList.Location = new System.Drawing.Point(0, 0);
            this.m_TbarDetectedList.Name = "m_TbarDetectedList";
            this.m_TbarDetectedList.Size = new System.Drawing.Size(596, 25);
            this.m_TbarDetectedList.TabIndex = 0;
            this.m_TbarDetectedList.Text = "test";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(227, 22);
            this.toolStripLabel1.Text = "検索済みTeraStation/LinkStation一覧";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // m_TBtnUpdateDetectedList
            // 
            this.m_TBtnUpdateDetectedList.Image = global::BralaVio.Properties.Resources.refresh;
            this.m_TBtnUpdateDetectedList.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_TBtnUpdateDetectedList.Name = "m_TBtnUpdateDetectedList";
            this.m_TBtnUpdateDetectedList.Size = new System.Drawing.Size(52, 22);
            this.m_TBtnUpdateDetectedList.Text = "更新";
            this.m_TBtnUpdateDetectedList.Click += new System.EventHandler(this.m_TBtnUpdateDetectedList_Click);
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(100, 22);
            // 
            // m_LstDetectedList
            // 
            this.m_LstDetectedList.CausesValidation = false;
            this.m_LstDetectedList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_ColHdrDetectedName,
            this.m_ColHdrDetectedIpAddress,
            this.m_ColHdrDetectedFolder});
            this.m_LstDetectedList.FullRowSelect = true;
            this.m_LstDetectedList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_LstDetectedList.HideSelection = false;
            this.m_LstDetectedList.Location = new System.Drawing.Point(12, 28);
            this.m_LstDetectedList.MultiSelect = false;
            this.m_LstDetectedList.Name = "m_LstDetectedList";
            this.m_LstDetectedList.Size = new System.Drawing.Size(570, 159);
            this.m_LstDetectedList.TabIndex = 1;
            this.m_LstDetectedList.UseCompatibleStateImageBehavior = false;
            this.m_LstDetectedList.View = System.Windows.Forms.View.Details;
            // 
            // m_ColHdrDetectedName
            // 
            this.m_ColHdrDetectedName.Text = "名称";
            this.m_ColHdrDetectedName.Width = 170;
            // 
            // m_ColHdrDetectedIpAddress
            // 
            this.m_ColHdrDetectedIpAddress.Text = "IPアドレス";
            this.m_ColHdrDetectedIpAddress.Width = 136;
            // 
            // m_LstTargetIpList
            // 
            this.m_LstTargetIpList.CheckBoxes = true;
            this.m_LstTargetIpList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_ColHdrIpAddress});
            this.m_LstTargetIpList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_LstTargetIpList.Location = new System.Drawing.Point(12, 232);
            this.m_LstTargetIpList.Name = "m_LstTargetIpList";
            this.m_LstTargetIpList.Size = new System.Drawing.Size(570, 141);
            this.m_LstTargetIpList.TabIndex = 3;
            this.m_LstTargetIpList.UseCompatibleStateImageBehavior = false;
            this.m_LstTargetIpList.View = System.Windows.Forms.View.Details;
            // 
            // m_ColHdrIpAddress
            // 
            this.m_ColHdrIpAddress.Text = "IPアドレス";
            this.m_ColHdrIpAddress.Width = 275;
            // 
            // m_ColHdrDetectedFolder
            // 
            this.m_ColHdrDetectedFolder.Text = "対象フォルダー";
            this.m_ColHdrDetectedFolder.Width = 230;
            // 
            // m_BtnSelect
            // 
            this.m_BtnSelect.Location = new System.Drawing.Point(426, 379);
            this.m_BtnSelect.Name = "m_BtnSelect";
            this.m_BtnSelect.Size = new System.Drawing.Size(75, 23);
            this.m_BtnSelect.TabIndex = 4;
            this.m_BtnSelect.Text = "選択";
            this.m_BtnSelect.UseVisualStyleBackColor = true;
            this.m_BtnSelect.Click += new System.EventHandler(this.m_BtnSelect_Click);
            // 
            // m_BtnCancel
            // 
            this.m_BtnCancel.Location = new System.Drawing.Point(507, 379);
            this.m_BtnCancel.Name = "m_BtnCancel";
            this.m_BtnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_BtnCancel.TabIndex = 5;
            this.m_BtnCancel.Text = "キャンセル";
            this.m_BtnCancel.UseVisualStyleBackColor = true;
            this.m_BtnCancel.Click += new System.EventHandler(this.m_BtnCancel_Click);
            // 
            // m_TbarTargetIpList
            // 
            this.m_TbarTargetIpList.AutoSize = false;
            this.m_TbarTargetIpList.Dock = System.Windows.Forms.DockStyle.None;
            this.m_TbarTargetIpList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel2,
            this.toolStripSeparator3,
            this.toolStripSeparator4,
            this.m_TBtnAddIp,
            this.m_TBtnDeleteIp});
            this.m_TbarTargetIpList.Location = new System.Drawing.Point(0, 204);
            this.m_TbarTargetIpList.Name = "m_TbarTargetIpList";
            this.m_TbarTargetIpList.Size = new System.Drawing.Size(596, 25);
            this.m_TbarTargetIpList.TabIndex = 2;
            this.m_TbarTargetIpList.Text = "toolStrip1";
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(109, 22);
            this.toolStripLabel2.Text = "検索対象IPアドレス";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // m_TBtnAddIp
            // 
            this.m_TBtnAddIp.Image = global::BralaVio.Properties.Resources.AddHS;
            this.m_TBtnAddIp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_TBtnAddIp.Name = "m_TBtnAddIp";
            this.m_TBtnAddIp.Size = new System.Drawing.Size(52, 22);
            this.m_TBtnAddIp.Text = "追加";
            this.m_TBtnAddIp.Click += new System.EventHandler(this.m_TBtnAddIp_Click);
            // 
            // m_TBtnDeleteIp
            // 
            this.m_TBtnDeleteIp.Image = global::BralaVio.Properties.Resources.DeleteHS;
            this.m_TBtnDeleteIp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_TBtnDeleteIp.Name = "m_TBtnDeleteIp";
            this.m_TBtnDeleteIp.Size = new System.Drawing.Size(52, 22);
            this.m_TBtnDeleteIp.Text = "削除";
            this.m_TBtnDeleteIp.Click += new System.EventHandler(this.m_TBtnDeleteIp_Click);
            // 
            // checkTimer
            // 
            this.checkTimer.Interval = 1000;
            this.checkTimer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // DlgReplicationTarget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 414);
            this.Controls.Add(this.m_TbarTargetIpList);
            this.Controls.Add(this.m_BtnCancel);
            this.Controls.Add(this.m_BtnSelect);
            this.Controls.Add(this.m_LstTargetIpList);
            this.Controls.Add(this.m_LstDetectedList);
            this.Controls.Add(this.m_TbarDetectedList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgReplicationTarget";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "レプリケーション先選択";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.m_FormClose_Click);
            this.Load += new System.EventHandler(this.DlgReplicationTarget_Load);
            this.m_TbarDetectedList.ResumeLayout(false);
            this.m_TbarDetectedList.PerformLayout();
            this.m_TbarTargetIpList.ResumeLayout(false);
            this.m_TbarTargetIpList.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStrip m_TbarDetectedList;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton m_TBtnUpdateDetectedList;
        private System.Windows.Forms.ListView m_LstDetectedList;
        private System.Windows.Forms.ColumnHeader m_ColHdrDetectedName;
        private System.Windows.Forms.ColumnHeader m_ColHdrDetectedIpAddress;
        private System.Windows.Forms.ListView m_LstTargetIpList;
        private System.Windows.Forms.ColumnHeader m_ColHdrIpAddress;
        private System.Windows.Forms.ColumnHeader m_ColHdrDetectedFolder;
        private System.Windows.Forms.Button m_BtnSelect;
        private System.Windows.Forms.Button m_BtnCancel;
        private System.Windows.Forms.ToolStrip m_TbarTargetIpList;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton m_TBtnAddIp;
        private System.Windows.Forms.ToolStripButton m_TBtnDeleteIp;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.Timer checkTimer;
    }
}
