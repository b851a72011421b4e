namespace OnlineUpdateTool
{
    partial class OnlineUpdateForm_NoReboot
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.closeButton = new System.Windows.Forms.Button();
            this.funcButton = new System.Windows.Forms.Button();
            this.pictureBox_warningicon = new System.Windows.Forms.PictureBox();
            this.pictureBox_informationicon = new System.Windows.Forms.PictureBox();
            this.middle_label = new System.Windows.Forms.Label();
            this.bottom_label = new System.Windows.Forms.Label();
            this.txtBrowser = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_warningicon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_informationicon)).BeginInit();
            this.SuspendLayout();
            // 
            // closeButton
            // 
            this.closeButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Font = new System.Drawing.Font("Meiryo UI", 9F);
            this.closeButton.Location = new System.Drawing.Point(427, 454);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(180, 23);
            this.closeButton.TabIndex = 4;
            this.closeButton.Text = "キャンセル";
            this.closeButton.UseVisualStyleBackColor = false;
            this.closeButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // funcButton
            // 
            this.funcButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.funcButton.Font = new System.Drawing.Font("Meiryo UI", 9F);
            this.funcButton.Location = new System.Drawing.Point(171, 454);
            this.funcButton.Name = "funcButton";
            this.funcButton.Size = new System.Drawing.Size(250, 23);
            this.funcButton.TabIndex = 3;
            this.funcButton.Text = "ファームウェアを更新";
            this.funcButton.UseVisualStyleBackColor = false;
            this.funcButton.Click += new System.EventHandler(this.funcButton_Click);
            // 
            // pictureBox_warningicon
            // 
            this.pictureBox_warningicon.BackColor = System.Drawing.Color.White;
            this.pictureBox_warningicon.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_warningicon.Name = "pictureBox_warningicon";
            this.pictureBox_warningicon.Size = new System.Drawing.Size(68, 60);
            this.pictureBox_warningicon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox_warningicon.TabIndex = 6;
            this.pictureBox_warningicon.TabStop = false;
            // 
            // pictureBox_informationicon
            // 
            this.pictureBox_informationicon.Location = new System.Drawing.Point(12, 100);
            this.pictureBox_informationicon.Name = "pictureBox_informationicon";
            this.pictureBox_informationicon.Size = new System.Drawing.Size(50, 50);
            this.pictureBox_informationicon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox_informationicon.TabIndex = 7;
            this.pictureBox_informationicon.TabStop = false;
            // 
            // middle_label
            // 
            this.middle_label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.middle_label.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.middle_label.Location = new System.Drawing.Point(68, 0);
            this.middle_label.Name = "middle_label";
            this.middle_label.Size = new System.Drawing.Size(539, 100);
            this.middle_label.TabIndex = 9;
            this.middle_label.Text = "-------------------------------------";
            this.middle_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bottom_label
            // 
            this.bottom_label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bottom_label.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.bottom_label.Location = new System.Drawing.Point(68, 100);
            this.bottom_label.Name = "bottom_label";
            this.bottom_label.Size = new System.Drawing.Size(539, 50);
            this.bottom_label.TabIndex = 10;
            this.bottom_label.Text = "-------------------------------------";
            this.bottom_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBrowser
            // 
            this.txtBrowser.BackColor = System.Drawing.Color.White;
            this.txtBrowser.Location = new System.Drawing.Point(72, 154);
            this.txtBrowser.Multiline = true;
            this.txtBrowser.Name = "txtBrowser";
            this.txtBrowser.ReadOnly = true;
            this.txtBrowser.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBrowser.Size = new System.Drawing.Size(535, 294);
            this.txtBrowser.TabIndex = 11;
            // 
            // OnlineUpdateForm_NoReboot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(619, 489);
            this.Controls.Add(this.txtBrowser);
            this.Controls.Add(this.bottom_label);
            this.Controls.Add(this.middle_label);
            this.Controls.Add(this.pictureBox_informationicon);
            this.Controls.Add(this.pictureBox_warningicon);
            this.Controls.Add(this.funcButton);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OnlineUpdateForm_NoReboot";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.InfoForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnlineUpdateForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_warningicon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_informationicon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button funcButton;
        private System.Windows.Forms.PictureBox pictureBox_warningicon;
        private System.Windows.Forms.PictureBox pictureBox_informationicon;
        internal System.Windows.Forms.Label middle_label;
        internal System.Windows.Forms.Label bottom_label;
        private System.Windows.Forms.TextBox txtBrowser;
    }
}
