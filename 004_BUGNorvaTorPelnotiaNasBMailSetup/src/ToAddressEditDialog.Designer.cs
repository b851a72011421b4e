namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    partial class ToAddressEditDialog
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
            this.m_ToAddressLabel = new System.Windows.Forms.Label();
            this.m_ToAddressTextBox = new System.Windows.Forms.TextBox();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_ToAddressLabel
            // 
            this.m_ToAddressLabel.AutoSize = true;
            this.m_ToAddressLabel.Location = new System.Drawing.Point(19, 29);
            this.m_ToAddressLabel.Name = "m_ToAddressLabel";
            this.m_ToAddressLabel.Size = new System.Drawing.Size(93, 12);
            this.m_ToAddressLabel.TabIndex = 0;
            this.m_ToAddressLabel.Text = "宛先メールアドレス";
            // 
            // m_ToAddressTextBox
            // 
            this.m_ToAddressTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.m_ToAddressTextBox.Location = new System.Drawing.Point(19, 46);
            this.m_ToAddressTextBox.MaxLength = 255;
            this.m_ToAddressTextBox.Name = "m_ToAddressTextBox";
            this.m_ToAddressTextBox.Size = new System.Drawing.Size(268, 19);
            this.m_ToAddressTextBox.TabIndex = 1;
            this.m_ToAddressTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.m_ToAddressTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.CausesValidation = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(212, 84);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "キャンセル";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(131, 84);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 3;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // ToAddressEditDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(309, 138);
            this.ControlBox = false;
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_ToAddressTextBox);
            this.Controls.Add(this.m_ToAddressLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToAddressEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "宛先メールアドレス";
            this.Load += new System.EventHandler(this.ToAddressEditDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_ToAddressLabel;
        private System.Windows.Forms.TextBox m_ToAddressTextBox;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
    }
}
