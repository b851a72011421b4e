namespace BralaVioGui
{
	partial class FolderPicker
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.m_BtnBrowse = new System.Windows.Forms.Button();
			this.m_TxtDirPath = new System.Windows.Forms.TextBox();
			this.m_DlgBrowseFolder = new System.Windows.Forms.FolderBrowserDialog();
			this.m_Layout = new System.Windows.Forms.TableLayoutPanel();
			this.m_Layout.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_BtnBrowse
			// 
			this.m_BtnBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BtnBrowse.Location = new System.Drawing.Point(116, 0);
			this.m_BtnBrowse.Margin = new System.Windows.Forms.Padding(0);
			this.m_BtnBrowse.Name = "m_BtnBrowse";
			this.m_BtnBrowse.Size = new System.Drawing.Size(20, 21);
			this.m_BtnBrowse.TabIndex = 0;
			this.m_BtnBrowse.Text = "...";
			this.m_BtnBrowse.UseVisualStyleBackColor = true;
			this.m_BtnBrowse.Click += new System.EventHandler(this.m_BtnBrowse_Click);
			// 
			// m_TxtDirPath
			// 
			this.m_TxtDirPath.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TxtDirPath.Location = new System.Drawing.Point(0, 0);
			this.m_TxtDirPath.Margin = new System.Windows.Forms.Padding(0);
			this.m_TxtDirPath.MaxLength = 256;
			this.m_TxtDirPath.Name = "m_TxtDirPath";
			this.m_TxtDirPath.Size = new System.Drawing.Size(116, 19);
			this.m_TxtDirPath.TabIndex = 1;
			this.m_TxtDirPath.TextChanged += new System.EventHandler(this.m_TxtDirPath_TextChanged);
			// 
			// m_Layout
			// 
			this.m_Layout.ColumnCount = 2;
			this.m_Layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_Layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.m_Layout.Controls.Add(this.m_TxtDirPath, 0, 0);
			this.m_Layout.Controls.Add(this.m_BtnBrowse, 1, 0);
			this.m_Layout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Layout.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
			this.m_Layout.Location = new System.Drawing.Point(0, 0);
			this.m_Layout.Name = "m_Layout";
			this.m_Layout.RowCount = 1;
			this.m_Layout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_Layout.Size = new System.Drawing.Size(136, 21);
			this.m_Layout.TabIndex = 2;
			// 
			// FolderPicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_Layout);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "FolderPicker";
			this.Size = new System.Drawing.Size(136, 21);
			this.Leave += new System.EventHandler(this.FolderPicker_Leave);
			this.Enter += new System.EventHandler(this.FolderPicker_Enter);
			this.m_Layout.ResumeLayout(false);
			this.m_Layout.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button m_BtnBrowse;
		private System.Windows.Forms.TextBox m_TxtDirPath;
		private System.Windows.Forms.FolderBrowserDialog m_DlgBrowseFolder;
		private System.Windows.Forms.TableLayoutPanel m_Layout;
	}
}
