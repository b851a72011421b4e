namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    partial class UserAuthDialog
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
            this.m_DescriptionLabel = new System.Windows.Forms.Label();
            this.m_UserNameLabel = new System.Windows.Forms.Label();
            this.m_PasswordLabel = new System.Windows.Forms.Label();
            this.m_UserNameText = new System.Windows.Forms.Label();
            this.m_PasswordTextBox = new System.Windows.Forms.TextBox();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_DescriptionLabel
            // 
            this.m_DescriptionLabel.Location = new System.Drawing.Point(25, 23);
            this.m_DescriptionLabel.Name = "m_DescriptionLabel";
            this.m_DescriptionLabel.Size = new System.Drawing.Size(256, 25);
            this.m_DescriptionLabel.TabIndex = 0;
            this.m_DescriptionLabel.Text = "操作を続行するには現在ログオンしているユーザーの認証が必要です。";
            // 
            // m_UserNameLabel
            // 
            this.m_UserNameLabel.Location = new System.Drawing.Point(25, 56);
            this.m_UserNameLabel.Name = "m_UserNameLabel";
            this.m_UserNameLabel.Size = new System.Drawing.Size(64, 12);
            this.m_UserNameLabel.TabIndex = 1;
            this.m_UserNameLabel.Text = "ユーザー名:";
            this.m_UserNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_PasswordLabel
            // 
            this.m_PasswordLabel.Location = new System.Drawing.Point(25, 78);
            this.m_PasswordLabel.Name = "m_PasswordLabel";
            this.m_PasswordLabel.Size = new System.Drawing.Size(64, 12);
            this.m_PasswordLabel.TabIndex = 2;
            this.m_PasswordLabel.Text = "パスワード:";
            this.m_PasswordLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_UserNameText
            // 
            this.m_UserNameText.Location = new System.Drawing.Point(98, 56);
            this.m_UserNameText.Name = "m_UserNameText";
            this.m_UserNameText.Size = new System.Drawing.Size(176, 12);
            this.m_UserNameText.TabIndex = 3;
            // 
            // m_PasswordTextBox
            // 
            this.m_PasswordTextBox.Location = new System.Drawing.Point(95, 75);
            this.m_PasswordTextBox.MaxLength = 255;
            this.m_PasswordTextBox.Name = "m_PasswordTextBox";
            this.m_PasswordTextBox.PasswordChar = '*';
            this.m_PasswordTextBox.Size = new System.Drawing.Size(180, 19);
            this.m_PasswordTextBox.TabIndex = 4;
            this.m_PasswordTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.m_PasswordTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.CausesValidation = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(199, 109);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 5;
            this.m_CancelButton.Text = "キャンセル";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(118, 109);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 6;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // UserAuthDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(309, 165);
            this.ControlBox = false;
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_PasswordTextBox);
            this.Controls.Add(this.m_UserNameText);
            this.Controls.Add(this.m_PasswordLabel);
            this.Controls.Add(this.m_UserNameLabel);
            this.Controls.Add(this.m_DescriptionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserAuthDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ユーザー認証";
            this.Load += new System.EventHandler(this.AdminAuthDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_DescriptionLabel;
        private System.Windows.Forms.Label m_UserNameLabel;
        private System.Windows.Forms.Label m_PasswordLabel;
        private System.Windows.Forms.Label m_UserNameText;
        private System.Windows.Forms.TextBox m_PasswordTextBox;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;

    }
}
