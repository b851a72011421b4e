using System;
using System.Windows.Forms;



namespace BralaVioGui
{
	public partial class FolderPicker : UserControl
	{
		public FolderPicker()
		{
			InitializeComponent();

			m_BtnBrowse.Visible = false;
		}

		#region event handler

		private void m_BtnBrowse_Click(object sender, EventArgs e)
		{
			if(m_DlgBrowseFolder.ShowDialog() == DialogResult.OK){
				m_TxtDirPath.Text = m_DlgBrowseFolder.SelectedPath;
			}
		}

		#endregion

		#region property

		public override string Text
		{
			get{ return m_TxtDirPath.Text; }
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
			this.m_Layout.ColumnStyles[1].Width = 0;
		}

		private void m_TxtDirPath_TextChanged(object sender, EventArgs e)
		{
			OnValueChanged(new EventArgs());
		}

		protected virtual void OnValueChanged(EventArgs eventargs)
		{
		}
	}
}
