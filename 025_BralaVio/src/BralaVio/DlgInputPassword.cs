/*
 * A modal dialog that asks the current Windows user for their password and checks it with the
 * Win32 LogonUser call. The constructor loads captions from a CLanguage object and may move and
 * resize the OK button from its layout data. The OK handler tries an interactive logon for
 * Environment.UserName in Environment.UserDomainName. Only on success does it set Authentication
 * true and store the typed text in Password; until then Password stays null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BralaVio
{
	public class DlgInputPassword : System.Windows.Forms.Form
	{
        // 認証方法の定数定義
        private enum LOGONTYPE : uint
        {
            /// <summary>
            /// Later members take the next integers implicitly: NETWORK 3, BATCH 4, SERVICE 5, then
            /// NETWORK_CLEARTEXT 8 and NEW_CREDENTIALS 9 after the explicit 7. These values are
            /// passed straight to LogonUser.
            /// </summary>
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK,
            LOGON32_LOGON_BATCH,
            LOGON32_LOGON_SERVICE,
            LOGON32_LOGON_UNLOCK = 7,
            LOGON32_LOGON_NETWORK_CLEARTEXT,
            LOGON32_LOGON_NEW_CREDENTIALS
        }

        // LogonProviderの定数定義
        private enum LOGONPROVIDER : uint
        {
            /// <summary>
            /// Numbered 0 to 3 in order and passed unchanged to LogonUser.
            /// </summary>
            LOGON32_PROVIDER_DEFAULT = 0,
            LOGON32_PROVIDER_WINNT35,
            LOGON32_PROVIDER_WINNT40,
            LOGON32_PROVIDER_WINNT50
        }

        // Logon Win32APIを利用した認証
        [DllImport("Advapi32.dll", CharSet = CharSet.Auto)]
        private static extern bool LogonUser(
            string strUserName,
            string strDomein,
            string strPassword,
            LOGONTYPE unLogonType,
            LOGONPROVIDER unLogonProvider,
            out IntPtr token);

        // Win32APIからエラー情報を取得する場合
        [DllImport("Kernel32.dll")]
        private static extern uint GetLastError();

        // Win32APIのハンドル削除
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label m_LblPassword;
		private System.Windows.Forms.MaskedTextBox m_MTxtPassword;
		private System.Windows.Forms.Button m_BtnCancel;
		private System.Windows.Forms.Label label1;
        /// <summary>
        /// False until a logon succeeds; the constructor sets it false before the dialog is shown.
        /// </summary>
        private bool m_Authentication;
        private String m_Password;

        LanguageXML.CLanguage cLanguage;


		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.m_LblPassword = new System.Windows.Forms.Label();
            this.m_MTxtPassword = new System.Windows.Forms.MaskedTextBox();
            this.m_BtnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_LblPassword
            // 
            this.m_LblPassword.AutoSize = true;
            this.m_LblPassword.Location = new System.Drawing.Point(12, 35);
            this.m_LblPassword.Name = "m_LblPassword";
            this.m_LblPassword.Size = new System.Drawing.Size(101, 12);
            this.m_LblPassword.TabIndex = 11;
            this.m_LblPassword.Text = "タスク実行パスワード";
            // 
            // m_MTxtPassword
            // 
            this.m_MTxtPassword.Location = new System.Drawing.Point(43, 50);
            this.m_MTxtPassword.Name = "m_MTxtPassword";
            this.m_MTxtPassword.PasswordChar = '*';
            this.m_MTxtPassword.ShortcutsEnabled = false;
            this.m_MTxtPassword.Size = new System.Drawing.Size(236, 19);
            this.m_MTxtPassword.TabIndex = 5;
            // 
            // m_BtnCancel
            // 
            this.m_BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_BtnCancel.Location = new System.Drawing.Point(204, 75);
            this.m_BtnCancel.Name = "m_BtnCancel";
            this.m_BtnCancel.Size = new System.Drawing.Size(75, 26);
            this.m_BtnCancel.TabIndex = 9;
            this.m_BtnCancel.Text = "OK";
            this.m_BtnCancel.UseVisualStyleBackColor = true;
            this.m_BtnCancel.Click += new System.EventHandler(this.m_BtnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(111, 12);
            this.label1.TabIndex = 12;
            this.label1.Text = "アカウント：アカウント名";
            // 
            // DlgInputPassword
            // 
            this.AcceptButton = this.m_BtnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(290, 108);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_LblPassword);
            this.Controls.Add(this.m_MTxtPassword);
            this.Controls.Add(this.m_BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgInputPassword";
            this.ShowInTaskbar = false;
            this.Text = "タスク実行パスワード";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary> 
        /// DlgInputPasswordコンストラクタ
        /// </summary>
        public DlgInputPassword(LanguageXML.CLanguage m_cLanguage)
        {
            cLanguage = m_cLanguage;
            InitializeComponent();

            this.SuspendLayout();
            this.Text = cLanguage.GetLangText("Title_LogonPassword");
            this.label1.Text = cLanguage.GetLangText("Label_LogonPassword_Account");
            // The account name is appended after the translated label, so the label reads as the
            // caption followed by the user name.
            label1.Text += Environment.UserName;
            this.m_LblPassword.Text = cLanguage.GetLangText("Label_LogonPassword_Password");

            // The language data gives the button's top and left for a 296×133 form, and they are
            // scaled to the form's actual size with integer division. Example: a top of 75 on a
            // form 150 high gives 150*75/133 = 84. Width and height are used unscaled.
            int baseWidth = 296;
            int baseHeight = 133;
            short id;

            id = (short)cLanguage.GetLangTextID("Bottun_LogonPassword_Close");
            // An id of -1 means the language data has no entry for the button, so it keeps its
            // designer text and position.
            if (id != -1)
            {
                int top, left;
                long textTop, textLeft;
                textTop = cLanguage.GetLangRectTopByID(id);
                textLeft = cLanguage.GetLangRectLeftByID(id);
                top = this.Size.Height * (int)textTop / baseHeight;
                left = this.Size.Width * (int)textLeft / baseWidth;
                m_BtnCancel.Text = cLanguage.GetLangTextByID(id);
                m_BtnCancel.Top = (int)top;
                m_BtnCancel.Left = (int)left;
                m_BtnCancel.Width = (int)cLanguage.GetLangRectWidthByID(id);
                m_BtnCancel.Height = (int)cLanguage.GetLangRectHeightByID(id);
            }

            this.ResumeLayout(false);

            // 認証状態を「未認証」の状態にリセットしておく。
            m_Authentication = false;
        }


        // 認証状態を返すプロパティ
        public Boolean Authentication
        {
            get { return (m_Authentication); }
        }

        // 入力し付けられた値を返す関数
        public String Password
        {
            get { return (m_Password); }
        }

        //-----------------------------------------------------------------
        // イベントハンドラ
        //-----------------------------------------------------------------
        // OKボタンの押下時のイベント
        private void m_BtnCancel_Click(object sender, System.EventArgs e)
        {
            // アカウント名の取得
            String strUserName = Environment.UserName;

            // ドメイン名の取得
            String strDomainName = Environment.UserDomainName;

            // パスワードの取得
            String strPassword = m_MTxtPassword.Text;

            // The button's DialogResult is Cancel, so clicking it closes the dialog with Cancel
            // whether or not the logon succeeds. Callers must check Authentication rather than the
            // dialog result.
            IntPtr token = IntPtr.Zero;
            // The token is needed only to confirm the password. On success it is closed straight
            // away and never used.
            Boolean success = DlgInputPassword.LogonUser(
                                strUserName,
                                strDomainName,
                                strPassword,
                                LOGONTYPE.LOGON32_LOGON_INTERACTIVE, // 対話型 
                                LOGONPROVIDER.LOGON32_PROVIDER_DEFAULT,
                                out token);

            if (!success)
            {
                // 認証に失敗した場合は、未認証の状態として処理する。
                m_Authentication = false;
                // On failure only an error box is shown, and Password keeps whatever value it had
                // before.
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_15"), cLanguage.GetLangText("Msg_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                // HandleのClose
                DlgInputPassword.CloseHandle(token);

                // 認証状態をOKの状態に設定する。
                m_Authentication = true;

                // 指定されたパスワードを読み込む。
                m_Password = strPassword;
            }
        }
    }
}
