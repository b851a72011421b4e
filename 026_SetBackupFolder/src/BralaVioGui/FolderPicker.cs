using System;
using System.Windows.Forms;



namespace BralaVioGui
{
	public partial class FolderPicker : UserControl
	{
		public FolderPicker()
		{
			InitializeComponent();

			// The browse button is shown only while the control has focus; Enter and Leave toggle
			// it together with column 1.
			m_BtnBrowse.Visible = false;
		}

		#region event handler

		private void m_BtnBrowse_Click(object sender, EventArgs e)
		{
			if(m_DlgBrowseFolder.ShowDialog() == DialogResult.OK){
				m_TxtDirPath.Text = Windows_Path(m_DlgBrowseFolder.SelectedPath);
			}
		}

		#endregion

		// A folder in the drive folder (SystemDrive) is named as Windows names it, "C:\...", the form the
		// settings hold; any other folder is kept as the dialog gives it.
		private static string Windows_Path(string path)
		{
			string drive = Environment.GetEnvironmentVariable("SystemDrive");
			if(drive == null || !(path + "/").StartsWith(drive + "/")) return path;
			return "C:\\" + path.Substring(drive.Length).TrimStart('/').Replace('/', '\\');
		}

		#region property

		public override string Text
		{
			get{ return m_TxtDirPath.Text; }
			// A null value is ignored and the previous path stays.
			set{ if(value != null){ m_TxtDirPath.Text = value; } }
		}

		#endregion

		private void FolderPicker_Enter(object sender, EventArgs e)
		{
			this.m_BtnBrowse.Visible = true;
			this.m_Layout.ColumnStyles[1].Width = 20;
		}

		private void FolderPicker_Leave(object sender, EventArgs e)
		{
			this.m_BtnBrowse.Visible = false;
			// A zero-width column 1 lets the text box fill the whole control; 20 restores the
			// designer's absolute width.
			this.m_Layout.ColumnStyles[1].Width = 0;
		}

		private void m_TxtDirPath_TextChanged(object sender, EventArgs e)
		{
			// Fires for typed edits and for paths set from the dialog alike.
			OnValueChanged(new EventArgs());
		}

		protected virtual void OnValueChanged(EventArgs eventargs)
		{
		}
	}
}
