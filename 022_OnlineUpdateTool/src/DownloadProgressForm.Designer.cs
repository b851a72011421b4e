namespace OnlineUpdateTool
{
    partial class DownloadProgressForm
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
            this.button = new System.Windows.Forms.Button();
            this.mainlabel = new System.Windows.Forms.Label();
            this.sublabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // button
            // 
            this.button.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button.Font = new System.Drawing.Font("Meiryo UI", 9F);
            this.button.Location = new System.Drawing.Point(275, 115);
            this.button.Name = "button";
            this.button.Size = new System.Drawing.Size(100, 25);
            this.button.TabIndex = 4;
            this.button.Text = "キャンセル";
            this.button.UseVisualStyleBackColor = false;
            this.button.Click += new System.EventHandler(this.button_Click);
            // 
            // mainlabel
            // 
            this.mainlabel.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.mainlabel.Location = new System.Drawing.Point(12, 9);
            this.mainlabel.Name = "mainlabel";
            this.mainlabel.Size = new System.Drawing.Size(370, 30);
            this.mainlabel.TabIndex = 10;
            this.mainlabel.Text = "-------------------------------------";
            this.mainlabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sublabel
            // 
            this.sublabel.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.sublabel.Location = new System.Drawing.Point(12, 39);
            this.sublabel.Name = "sublabel";
            this.sublabel.Size = new System.Drawing.Size(370, 30);
            this.sublabel.TabIndex = 11;
            this.sublabel.Text = "-------------------------------------";
            this.sublabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(15, 72);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(367, 23);
            this.progressBar.TabIndex = 12;
            // 
            // DownloadProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.button;
            this.ClientSize = new System.Drawing.Size(394, 152);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.sublabel);
            this.Controls.Add(this.mainlabel);
            this.Controls.Add(this.button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadProgressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.FinishedForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FinishedForm_FormClosed);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button button;
        internal System.Windows.Forms.Label mainlabel;
        internal System.Windows.Forms.Label sublabel;
        private System.Windows.Forms.ProgressBar progressBar;
    }
}
