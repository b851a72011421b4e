/*
 * Asks for a password for a user name that is shown but not editable. Show passes in the name and
 * a starting password, and Load fills the label and the masked box. From then on, the box handlers
 * keep m_Password in step with the box. Only the password goes back, through the ref argument, and
 * only when the dialog ends with OK.
 */
using System;
using System.Windows.Forms;

using BUG.NorvaTor.Pelnotia.Nas.BMailLib;
using static BUG.NorvaTor.Pelnotia.Nas.BMailLib.Types;
using BUG.NorvaTor.Pelnotia.Nas.BMailSetup.Properties;

using LanguageXML;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    public partial class UserAuthDialog : Form
    {
        /// <summary>
        /// Display only; after Show sets it, this class only copies it into the label.
        /// </summary>
        private String m_UserName = String.Empty;
        private String m_Password = String.Empty;
        private CLanguage cLanguage;

        public UserAuthDialog(CLanguage _cLanguage)
        {
            cLanguage = _cLanguage;
            InitializeComponent();
        }

        public String UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        public String Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        /// <summary>
        /// Returns true and assigns the entered password to ioPassword only on OK. The form is
        /// disposed before the result is returned.
        /// </summary>
        public static Boolean Show(IWin32Window inOwner, CLanguage _cLanguage, String inUserName, ref String ioPassword)
        {
            Boolean retBool = false;
            using (UserAuthDialog form = new UserAuthDialog(_cLanguage))
            {
                form.UserName = inUserName;
                form.Password = ioPassword;
                if (form.ShowDialog(inOwner) == DialogResult.OK)
                {
                    ioPassword = form.Password;
                    retBool = true;
                }
            }
            return retBool;
        }

        #region Form

        private void AdminAuthDialog_Load(object sender,
            EventArgs e)
        {
            this.Text = cLanguage.GetLangText("USERAUTH::WINDOW_TITLE");
            m_DescriptionLabel.Text = cLanguage.GetLangText("USERAUTH::DescriptionLabel");
            m_UserNameLabel.Text = cLanguage.GetLangText("USERAUTH::UserNameLabel");
            m_PasswordLabel.Text = cLanguage.GetLangText("USERAUTH::PasswordLabel");
            m_CancelButton.Text = cLanguage.GetLangText("USERAUTH::CancelButton");
            m_OKButton.Text = cLanguage.GetLangText("USERAUTH::OKButton");

            m_UserNameText.Text = m_UserName;
            m_PasswordTextBox.Text = m_Password;
            // Puts the caret after any prefilled password. If that password was non-empty, setting
            // Text already raised TextChanged, which copied it back and updated the OK button.
            m_PasswordTextBox.SelectionStart = m_PasswordTextBox.Text.Length;
            UpdateControls();
        }

        #endregion

        #region Control

        private void TextBox_TextChanged(object sender,
            EventArgs e)
        {
            try
            {
                // Copies each keystroke without the ASCII check, so the OK button tracks the box;
                // the check runs in TextBox_Validating.
                m_Password = m_PasswordTextBox.Text;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                UpdateControls();
            }
        }

        private void TextBox_Validating(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
            // Skips the check when focus is moving to a control that does not cause validation,
            // such as Cancel, or when the box itself is still active.
            Control activeControl = (this.ActiveControl != null) ? this.ActiveControl : this.FindForm().ActiveControl;
            if (activeControl != null && activeControl.CausesValidation == false) { return; }
            if (activeControl == sender) { return; }

            try
            {
                if (StringUtils.HasNonAsciiChars(m_PasswordTextBox.Text) == false)
                {
                    m_Password = m_PasswordTextBox.Text;
                }
                else
                {
                    throw new ApplicationException(Resources.Error_InvalidCharsInString);
                }
            }
            catch (Exception ex)
            {
                // Keeps focus in the password box until the non-ASCII characters are removed.
                e.Cancel = true;
                MessageBox.Show(ex.Message);
            }
            finally
            {
                UpdateControls();
            }
        }

        private void Button_Click(object sender,
            EventArgs e)
        {
            if (sender == m_OKButton)
            {
                Control focusControl = null;
                String message = String.Empty;
                if (CheckValues(out focusControl, out message))
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    if (focusControl != null) { focusControl.Focus(); }
                    if (!String.IsNullOrEmpty(message)) { MessageBox.Show(message); }
                }
            }
            else if (sender == m_CancelButton)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        #endregion

        #region UI

        private void UpdateControls()
        {
            // An empty starting password leaves OK disabled until a character is typed.
            m_OKButton.Enabled = (m_Password.Length > 0) ? true : false;
        }

        /// <summary>
        /// Accepts every state, so the password's ASCII check happens only in TextBox_Validating.
        /// </summary>
        private Boolean CheckValues(out Control outControl, out String outMessage)
        {
            outControl = null;
            outMessage = String.Empty;

            return true;
        }

        #endregion
    }
}
