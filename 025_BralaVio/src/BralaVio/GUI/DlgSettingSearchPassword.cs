/*
 * Shows a fixed-size modal dialog where the user edits a password that is bound, change by change,
 * to the Password property. When the dialog first appears, it records the starting value and takes
 * its title, label and button text and positions from cLanguage. Pressing the register button or
 * Enter checks the value. The dialog closes with OK only when the value passes and, if a previous
 * value is being replaced, the user confirms. The close button or Esc cancels. Callers set
 * cLanguage and Password before showing the dialog and read Password afterwards.
 */
namespace BralaVio.GUI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using LanguageXML;

    public class DlgSettingSearchPassword : Form
    {
        private IContainer components;
        private Label m_LblPassword;
        private MaskedTextBox PasswordTextBox;
        private Button CloseButton;
        private Button RegisterButton;
        private BindingSource dlgSettingSearchPasswordBindingSource;
        /// <summary>
        /// Value of Password when the dialog was shown, compared with the edited value to decide
        /// whether to ask for confirmation.
        /// </summary>
        private string oldPassword;

        public CLanguage cLanguage { get; set; }
        public string Password { get; set; }

        public DlgSettingSearchPassword()
        {
            this.InitializeComponent();
            // Replaces the type placeholder set in InitializeComponent with this instance, so the
            // text box binding reads and writes this form's own Password property.
            this.dlgSettingSearchPasswordBindingSource.DataSource = this;
            // Runs after RegisterButton_Click. On Mono no control has the keyboard focus once its
            // message box has closed, and a click does not give it back, so an OK that leaves the
            // dialog open gives it to the password box for the correction.
            this.RegisterButton.Click += (sender, e) =>
            {
                if (this.DialogResult != DialogResult.OK) this.PasswordTextBox.Focus();
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// cLanguage must already be set when the form is shown, or the first GetLangText call
        /// throws NullReferenceException.
        /// </summary>
        private void DlgSettingSearchPassword_Shown(object sender, EventArgs e)
        {
            //存在チェックと、表示をするだけの為、事前に控えを取り、フィールドに持つ。
            this.oldPassword = this.Password;

            //画面開始(表示は停止)
            this.SuspendLayout();

            //文言設定
            this.Text = cLanguage.GetLangText("Title_SearchPass");

            //パスワード
            this.m_LblPassword.Text = cLanguage.GetLangText("Label_SearchPass");

            //登録ボタン
            const short LETTER_WIDTH = 298;
            const short LETTER_HEIGHT = 120;
            // An ID of -1 means the key was not found, and the button keeps its designer text and
            // bounds.
            short lngID = cLanguage.GetLangTextID("Bottun_SearchPass_SetPass");
            if (lngID != -1)
            {
                short lngTop = cLanguage.GetLangRectTopByID(lngID);
                short lngLeft = cLanguage.GetLangRectLeftByID(lngID);

                // Top and left are scaled from a 298 x 120 reference to the current outer form
                // size with integer division; for example, a form 240 high with lngTop 50 gives
                // 240*50/120 = 100. Width and height are used unscaled.
                int intTop = this.Size.Height * lngTop / LETTER_HEIGHT;
                int intLeft = this.Size.Width * lngLeft / LETTER_WIDTH;
                this.RegisterButton.Text = cLanguage.GetLangTextByID(lngID);
                this.RegisterButton.Top = intTop;
                this.RegisterButton.Left = intLeft;
                this.RegisterButton.Width = cLanguage.GetLangRectWidthByID(lngID);
                this.RegisterButton.Height = cLanguage.GetLangRectHeightByID(lngID);
            }

            //閉じるボタン
            lngID = cLanguage.GetLangTextID("Bottun_SearchPass_Close");
            if (lngID != -1)
            {
                short lngTop = cLanguage.GetLangRectTopByID(lngID);
                short lngLeft = cLanguage.GetLangRectLeftByID(lngID);

                int intTop = this.Size.Height * lngTop / LETTER_HEIGHT;
                int intLeft = this.Size.Width * lngLeft / LETTER_WIDTH;
                this.CloseButton.Text = cLanguage.GetLangTextByID(lngID);
                this.CloseButton.Top = intTop;
                this.CloseButton.Left = intLeft;
                this.CloseButton.Width = cLanguage.GetLangRectWidthByID(lngID);
                this.CloseButton.Height = cLanguage.GetLangRectHeightByID(lngID);
            }

            //画面再開　(表示開始)
            this.ResumeLayout(false);

            //データリスト生成
            var dataList = new DataList(cLanguage);

        }

        /// <summary>
        /// The binding writes Password on each text change (OnPropertyChanged). AcceptButton makes
        /// Enter click the register button, and CancelButton makes Esc act as the close button,
        /// whose Cancel result closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_LblPassword = new System.Windows.Forms.Label();
            this.PasswordTextBox = new System.Windows.Forms.MaskedTextBox();
            this.dlgSettingSearchPasswordBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.CloseButton = new System.Windows.Forms.Button();
            this.RegisterButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dlgSettingSearchPasswordBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_LblPassword
            // 
            this.m_LblPassword.AutoSize = true;
            this.m_LblPassword.Location = new System.Drawing.Point(13, 13);
            this.m_LblPassword.Name = "m_LblPassword";
            this.m_LblPassword.Size = new System.Drawing.Size(126, 12);
            this.m_LblPassword.TabIndex = 11;
            this.m_LblPassword.Text = "バックアップ検索パスワード";
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dlgSettingSearchPasswordBindingSource, "Password", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.PasswordTextBox.Location = new System.Drawing.Point(12, 31);
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.PasswordChar = '*';
            this.PasswordTextBox.ShortcutsEnabled = false;
            this.PasswordTextBox.Size = new System.Drawing.Size(268, 19);
            this.PasswordTextBox.TabIndex = 8;
            // 
            // dlgSettingSearchPasswordBindingSource
            // 
            this.dlgSettingSearchPasswordBindingSource.DataSource = typeof(DlgSettingSearchPassword);
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(205, 56);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 26);
            this.CloseButton.TabIndex = 10;
            this.CloseButton.Text = "閉じる";
            this.CloseButton.UseVisualStyleBackColor = true;
            // 
            // RegisterButton
            // 
            this.RegisterButton.Location = new System.Drawing.Point(124, 56);
            this.RegisterButton.Name = "RegisterButton";
            this.RegisterButton.Size = new System.Drawing.Size(75, 26);
            this.RegisterButton.TabIndex = 9;
            this.RegisterButton.Text = "登録";
            this.RegisterButton.UseVisualStyleBackColor = true;
            this.RegisterButton.Click += new System.EventHandler(this.RegisterButton_Click);
            // 
            // DlgSettingSearchPassword
            // 
            this.AcceptButton = this.RegisterButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(292, 95);
            this.Controls.Add(this.m_LblPassword);
            this.Controls.Add(this.PasswordTextBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.RegisterButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSettingSearchPassword";
            this.Text = "バックアップ検索パスワードの設定";
            this.Shown += new System.EventHandler(this.DlgSettingSearchPassword_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dlgSettingSearchPasswordBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The checks run in order, and the first failure shows one error box and returns without
        /// setting a result, so the dialog stays open. A null Password is treated as empty, and an
        /// empty password passes every check.
        /// </summary>
        private void RegisterButton_Click(object sender, EventArgs e)
        {
            //データリスト生成
            var dataList = new DataList(cLanguage);

            //使用可能な文字のチェック (a-z,A-Z,0-9)
            if (this.Password == null) this.Password = string.Empty;
            byte[] buf = Encoding.UTF8.GetBytes(this.Password);
            // UTF-8 uses one byte per character only for ASCII, so any other character makes the
            // counts differ; for example, "aé" is 2 chars but 3 bytes.
            if (this.Password.Length != buf.Length)
            {
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_10"),
                    cLanguage.GetLangText("Msg_Title_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // All characters are single-byte by this point, so this caps the password at 8
            // characters.
            if (buf.Length > 8)
            {
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_09"),
                cLanguage.GetLangText("Msg_Title_Error"),
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            //-,_,O-9,a-z,A-Zで構成されているのみ入力可能とする
            bool bError = false;
            for (int i = 0; i < buf.Length; i++)
            {
                // A hyphen or underscore is accepted after the first position, so "a-b" passes and
                // "_ab" fails with error 25.
                if (buf[i] == 0x2D || buf[i] == 0x5F)
                {
                    //文字列先頭に-や_を認めない
                    if (i == 0)
                    {
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_25"),
                    cLanguage.GetLangText("Msg_Title_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        bError = true;
                        break;
                    }
                }
                else if (buf[i] >= 0x61 && buf[i] <= 0x7A)
                {
                    //何もしない
                }
                else if (buf[i] >= 0x41 && buf[i] <= 0x5A)
                {
                    //何もしない
                }
                else if (buf[i] >= 0x30 && buf[i] <= 0x39)
                {
                    //何もしない
                }
                else
                {
                    MessageBox.Show(cLanguage.GetLangText("Msg_Error_10"),
                        cLanguage.GetLangText("Msg_Title_Error"),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    bError = true;
                    break;
                }
            }
            //入力禁止文字があった時は、処理しない。
            if (bError) return;

            //旧パスワードと新しいパスワードが異なるとき、警告メッセージを表示 2015/5/8
            if (this.oldPassword != this.Password && !String.IsNullOrEmpty(this.oldPassword))
            {
                // Asked only when a nonempty starting password would change; setting one for the
                // first time or re-registering the same value skips it. Cancel keeps the dialog
                // open with the edited text.
                DialogResult result = MessageBox.Show(
                    cLanguage.GetLangText("Msg_Warning_Password_Change").Replace("\\n", "\n"),
                    cLanguage.GetLangText("Msg_Title_Question"),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
            }
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
