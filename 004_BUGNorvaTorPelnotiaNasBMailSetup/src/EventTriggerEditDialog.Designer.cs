namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    partial class EventTriggerEditDialog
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
            this.m_EventIdLabel = new System.Windows.Forms.Label();
            this.m_EventIdTextBox = new System.Windows.Forms.TextBox();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_LogTypeLabel = new System.Windows.Forms.Label();
            this.m_LogTypeDropDown = new System.Windows.Forms.ComboBox();
            this.m_SourceLabel = new System.Windows.Forms.Label();
            this.m_SourceTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_EventIdLabel
            // 
            this.m_EventIdLabel.Location = new System.Drawing.Point(20, 79);
            this.m_EventIdLabel.Name = "m_EventIdLabel";
            this.m_EventIdLabel.Size = new System.Drawing.Size(56, 12);
            this.m_EventIdLabel.TabIndex = 0;
            this.m_EventIdLabel.Text = "イベントID:";
            this.m_EventIdLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_EventIdTextBox
            // 
            this.m_EventIdTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.m_EventIdTextBox.Location = new System.Drawing.Point(82, 76);
            this.m_EventIdTextBox.MaxLength = 5;
            this.m_EventIdTextBox.Name = "m_EventIdTextBox";
            this.m_EventIdTextBox.Size = new System.Drawing.Size(110, 19);
            this.m_EventIdTextBox.TabIndex = 1;
            this.m_EventIdTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_EventIdTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.m_EventIdTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.CausesValidation = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(117, 109);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "キャンセル";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(36, 109);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 3;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_LogTypeLabel
            // 
            this.m_LogTypeLabel.Location = new System.Drawing.Point(20, 28);
            this.m_LogTypeLabel.Name = "m_LogTypeLabel";
            this.m_LogTypeLabel.Size = new System.Drawing.Size(56, 12);
            this.m_LogTypeLabel.TabIndex = 4;
            this.m_LogTypeLabel.Text = "ログ種:";
            this.m_LogTypeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_LogTypeDropDown
            // 
            this.m_LogTypeDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_LogTypeDropDown.FormattingEnabled = true;
            this.m_LogTypeDropDown.Location = new System.Drawing.Point(82, 25);
            this.m_LogTypeDropDown.Name = "m_LogTypeDropDown";
            this.m_LogTypeDropDown.Size = new System.Drawing.Size(110, 20);
            this.m_LogTypeDropDown.TabIndex = 5;
            this.m_LogTypeDropDown.SelectedIndexChanged += new System.EventHandler(this.DropDown_SelectedIndexChanged);
            // 
            // m_SourceLabel
            // 
            this.m_SourceLabel.Location = new System.Drawing.Point(20, 54);
            this.m_SourceLabel.Name = "m_SourceLabel";
            this.m_SourceLabel.Size = new System.Drawing.Size(56, 12);
            this.m_SourceLabel.TabIndex = 6;
            this.m_SourceLabel.Text = "ソース:";
            this.m_SourceLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_SourceTextBox
            // 
            this.m_SourceTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.m_SourceTextBox.Location = new System.Drawing.Point(82, 51);
            this.m_SourceTextBox.MaxLength = 253;
            this.m_SourceTextBox.Name = "m_SourceTextBox";
            this.m_SourceTextBox.Size = new System.Drawing.Size(110, 19);
            this.m_SourceTextBox.TabIndex = 7;
            this.m_SourceTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.m_SourceTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
            // 
            // EventTriggerEditDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(219, 174);
            this.ControlBox = false;
            this.Controls.Add(this.m_SourceTextBox);
            this.Controls.Add(this.m_SourceLabel);
            this.Controls.Add(this.m_LogTypeDropDown);
            this.Controls.Add(this.m_LogTypeLabel);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_EventIdTextBox);
            this.Controls.Add(this.m_EventIdLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventTriggerEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "イベントトリガ";
            this.Load += new System.EventHandler(this.EventIDEditDialog_Load);
            this.Shown += new System.EventHandler(this.EventTriggerEditDialog_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_EventIdLabel;
        private System.Windows.Forms.TextBox m_EventIdTextBox;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Label m_LogTypeLabel;
        private System.Windows.Forms.ComboBox m_LogTypeDropDown;
        private System.Windows.Forms.Label m_SourceLabel;
        private System.Windows.Forms.TextBox m_SourceTextBox;
    }
}
