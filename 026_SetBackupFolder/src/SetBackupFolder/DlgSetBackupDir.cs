using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LanguageXML;

using BralaVioGui;
namespace SetBackupFolder
{
	/// <summary>
	/// バックアップフォルダー設定画面。SetBackupFolder.bpfl の Label/Path/Password の一覧を編集し、
	/// OK で SetBackupFolderCore を通して .bpfl、rsyncd.conf、rsyncd.secret に保存する。
	/// </summary>
	class DlgSetBackupDir : Form
	{
		// 一覧のカラムインデックス (RegisterBackupFolderListCheck が返す x と同じ並び)
		private const int COLIDX_LABEL = 0;
		private const int COLIDX_PATH = 1;
		private const int COLIDX_PASSWORD = 2;

		private System.Windows.Forms.DataGridView m_GridFolder;
		private System.Windows.Forms.Label m_LblLabel;
		private System.Windows.Forms.Label m_LblPath;
		private System.Windows.Forms.Label m_LblPassword;
		private System.Windows.Forms.TextBox m_TxtLabel;
		private BralaVioGui.FolderPicker m_FolderPicker;
		private System.Windows.Forms.TextBox m_TxtPassword;
		private System.Windows.Forms.Button m_BtnAdd;
		private System.Windows.Forms.Button m_BtnEdit;
		private System.Windows.Forms.Button m_BtnDelete;
		private System.Windows.Forms.Button m_BtnOk;
		private System.Windows.Forms.Button m_BtnCancel;

		SetBackupFolderCore m_Core;
		List<BackupFolderInfo> m_List;
		LanguageXML.CLanguage cLanguage;

		#region Windows Form デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.m_GridFolder = new System.Windows.Forms.DataGridView();
			this.m_LblLabel = new System.Windows.Forms.Label();
			this.m_LblPath = new System.Windows.Forms.Label();
			this.m_LblPassword = new System.Windows.Forms.Label();
			this.m_TxtLabel = new System.Windows.Forms.TextBox();
			this.m_FolderPicker = new BralaVioGui.FolderPicker();
			this.m_TxtPassword = new System.Windows.Forms.TextBox();
			this.m_BtnAdd = new System.Windows.Forms.Button();
			this.m_BtnEdit = new System.Windows.Forms.Button();
			this.m_BtnDelete = new System.Windows.Forms.Button();
			this.m_BtnOk = new System.Windows.Forms.Button();
			this.m_BtnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_GridFolder
			// 
			this.m_GridFolder.AllowUserToAddRows = false;
			this.m_GridFolder.AllowUserToDeleteRows = false;
			this.m_GridFolder.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.m_GridFolder.ColumnCount = 3;
			this.m_GridFolder.Location = new System.Drawing.Point(12, 12);
			this.m_GridFolder.MultiSelect = false;
			this.m_GridFolder.Name = "m_GridFolder";
			this.m_GridFolder.ReadOnly = true;
			this.m_GridFolder.RowHeadersVisible = false;
			this.m_GridFolder.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_GridFolder.Size = new System.Drawing.Size(460, 180);
			this.m_GridFolder.TabIndex = 0;
			this.m_GridFolder.SelectionChanged += new System.EventHandler(this.m_GridFolder_SelectionChanged);
			// 
			// m_LblLabel, m_LblPath, m_LblPassword
			// 
			this.m_LblLabel.Location = new System.Drawing.Point(12, 205);
			this.m_LblLabel.Size = new System.Drawing.Size(90, 18);
			this.m_LblLabel.Text = "ラベル";
			this.m_LblPath.Location = new System.Drawing.Point(12, 232);
			this.m_LblPath.Size = new System.Drawing.Size(90, 18);
			this.m_LblPath.Text = "フォルダー";
			this.m_LblPassword.Location = new System.Drawing.Point(12, 259);
			this.m_LblPassword.Size = new System.Drawing.Size(90, 18);
			this.m_LblPassword.Text = "パスワード";
			// 
			// m_TxtLabel, m_FolderPicker, m_TxtPassword
			// 
			this.m_TxtLabel.Location = new System.Drawing.Point(105, 202);
			this.m_TxtLabel.Name = "m_TxtLabel";
			this.m_TxtLabel.Size = new System.Drawing.Size(200, 19);
			this.m_TxtLabel.TabIndex = 1;
			this.m_FolderPicker.Location = new System.Drawing.Point(105, 229);
			this.m_FolderPicker.Name = "m_FolderPicker";
			this.m_FolderPicker.Size = new System.Drawing.Size(280, 21);
			this.m_FolderPicker.TabIndex = 2;
			this.m_TxtPassword.Location = new System.Drawing.Point(105, 256);
			this.m_TxtPassword.Name = "m_TxtPassword";
			this.m_TxtPassword.PasswordChar = '*';
			this.m_TxtPassword.Size = new System.Drawing.Size(200, 19);
			this.m_TxtPassword.TabIndex = 3;
			// 
			// m_BtnAdd, m_BtnEdit, m_BtnDelete
			// 
			this.m_BtnAdd.Location = new System.Drawing.Point(397, 200);
			this.m_BtnAdd.Name = "m_BtnAdd";
			this.m_BtnAdd.Size = new System.Drawing.Size(75, 23);
			this.m_BtnAdd.TabIndex = 4;
			this.m_BtnAdd.Text = "追加";
			this.m_BtnAdd.Click += new System.EventHandler(this.m_BtnAdd_Click);
			this.m_BtnEdit.Location = new System.Drawing.Point(397, 227);
			this.m_BtnEdit.Name = "m_BtnEdit";
			this.m_BtnEdit.Size = new System.Drawing.Size(75, 23);
			this.m_BtnEdit.TabIndex = 5;
			this.m_BtnEdit.Text = "変更";
			this.m_BtnEdit.Click += new System.EventHandler(this.m_BtnEdit_Click);
			this.m_BtnDelete.Location = new System.Drawing.Point(397, 254);
			this.m_BtnDelete.Name = "m_BtnDelete";
			this.m_BtnDelete.Size = new System.Drawing.Size(75, 23);
			this.m_BtnDelete.TabIndex = 6;
			this.m_BtnDelete.Text = "削除";
			this.m_BtnDelete.Click += new System.EventHandler(this.m_BtnDelete_Click);
			// 
			// m_BtnOk, m_BtnCancel
			// 
			this.m_BtnOk.Location = new System.Drawing.Point(316, 292);
			this.m_BtnOk.Name = "m_BtnOk";
			this.m_BtnOk.Size = new System.Drawing.Size(75, 26);
			this.m_BtnOk.TabIndex = 7;
			this.m_BtnOk.Text = "OK";
			this.m_BtnOk.Click += new System.EventHandler(this.m_BtnOk_Click);
			this.m_BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_BtnCancel.Location = new System.Drawing.Point(397, 292);
			this.m_BtnCancel.Name = "m_BtnCancel";
			this.m_BtnCancel.Size = new System.Drawing.Size(75, 26);
			this.m_BtnCancel.TabIndex = 8;
			this.m_BtnCancel.Text = "キャンセル";
			this.m_BtnCancel.Click += new System.EventHandler(this.m_BtnCancel_Click);
			// 
			// DlgSetBackupDir
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_BtnCancel;
			this.ClientSize = new System.Drawing.Size(484, 330);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.m_GridFolder,
				this.m_LblLabel, this.m_LblPath, this.m_LblPassword, this.m_TxtLabel, this.m_FolderPicker,
				this.m_TxtPassword, this.m_BtnAdd, this.m_BtnEdit, this.m_BtnDelete, this.m_BtnOk, this.m_BtnCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetBackupDir";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "バックアップフォルダー設定";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public DlgSetBackupDir(SetBackupFolderCore core)
		{
			InitializeComponent();

			// 言語ファイル (SetBackupFolderCore がカレントディレクトリをインストールフォルダーにしている)
			cLanguage = new CLanguage();
			cLanguage.Open(DataList.local_xml_file);
			m_Core = core;
			m_Core.m_cLanguage = cLanguage;

			this.Text = cLanguage.GetLangText("Title");
			m_GridFolder.Columns[COLIDX_LABEL].HeaderText = m_LblLabel.Text = cLanguage.GetLangText("Label_Label");
			m_GridFolder.Columns[COLIDX_PATH].HeaderText = m_LblPath.Text = cLanguage.GetLangText("Label_Path");
			m_GridFolder.Columns[COLIDX_PASSWORD].HeaderText = m_LblPassword.Text = cLanguage.GetLangText("Label_Password");
			m_BtnAdd.Text = cLanguage.GetLangText("Button_Add");
			m_BtnEdit.Text = cLanguage.GetLangText("Button_Edit");
			m_BtnDelete.Text = cLanguage.GetLangText("Button_Delete");
			m_BtnOk.Text = cLanguage.GetLangText("Button_OK");
			m_BtnCancel.Text = cLanguage.GetLangText("Button_Cancel");

			m_List = m_Core.BackupFolderInfoList;
			ShowList();
		}

		// 一覧を m_List から作り直す。パスワードは * で表示する。
		private void ShowList()
		{
			m_GridFolder.Rows.Clear();
			foreach (BackupFolderInfo info in m_List)
			{
				m_GridFolder.Rows.Add(info.m_StrLabel, info.m_StrFolderPath, new string('*', info.m_StrPassword.Length));
			}
		}

		private BackupFolderInfo InputInfo()
		{
			return new BackupFolderInfo(m_TxtLabel.Text, m_FolderPicker.Text, m_TxtPassword.Text);
		}

		private void m_GridFolder_SelectionChanged(object sender, EventArgs e)
		{
			if (m_GridFolder.CurrentRow == null || m_GridFolder.CurrentRow.Index >= m_List.Count) return;
			BackupFolderInfo info = m_List[m_GridFolder.CurrentRow.Index];
			m_TxtLabel.Text = info.m_StrLabel;
			m_FolderPicker.Text = info.m_StrFolderPath;
			m_TxtPassword.Text = info.m_StrPassword;
		}

		private void m_BtnAdd_Click(object sender, EventArgs e)
		{
			m_List.Add(InputInfo());
			ShowList();
			m_GridFolder.CurrentCell = m_GridFolder.Rows[m_List.Count - 1].Cells[COLIDX_LABEL];
		}

		private void m_BtnEdit_Click(object sender, EventArgs e)
		{
			if (m_GridFolder.CurrentRow == null) return;
			int row = m_GridFolder.CurrentRow.Index;
			m_List[row] = InputInfo();
			ShowList();
			m_GridFolder.CurrentCell = m_GridFolder.Rows[row].Cells[COLIDX_LABEL];
		}

		private void m_BtnDelete_Click(object sender, EventArgs e)
		{
			if (m_GridFolder.CurrentRow == null) return;
			m_List.RemoveAt(m_GridFolder.CurrentRow.Index);
			ShowList();
		}

		// 入力チェックで止まった行 (y) と項目 (x) を選んで戻る。問題がなければ保存して閉じる。
		private void m_BtnOk_Click(object sender, EventArgs e)
		{
			int x = 0;
			int y = 0;
			if (m_Core.RegisterBackupFolderListCheck(m_List, ref x, ref y) == false)
			{
				if (y < m_GridFolder.Rows.Count)
				{
					m_GridFolder.CurrentCell = m_GridFolder.Rows[y].Cells[x];
				}
				return;
			}
			if (m_Core.RegisterBackupFolderList(m_List) == false) return;

			DialogResult = DialogResult.OK;
			Close();
		}

		private void m_BtnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
