/*
 * Edits one recipient address string in a modal dialog. Show passes the caller's address in, Load
 * puts it in the text box with the caret at its end, and the box handlers keep m_ToAddress in step
 * with the box. Non-ASCII text is refused both when the box loses focus and when OK is pressed.
 * The address goes back to the caller only on OK.
 */
using System;
using System.Windows.Forms;

using BUG.NorvaTor.Pelnotia.Nas.BMailLib;
using static BUG.NorvaTor.Pelnotia.Nas.BMailLib.Types;
using BUG.NorvaTor.Pelnotia.Nas.BMailSetup.Properties;

using LanguageXML;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    public partial class ToAddressEditDialog : Form
    {
        private String m_ToAddress = String.Empty;
        private CLanguage cLanguage;

        public ToAddressEditDialog(CLanguage _cLanguage)
        {
            cLanguage = _cLanguage;
            InitializeComponent();
        }

        public String ToAddress
        {
            get { return m_ToAddress; }
            set { m_ToAddress = value; }
        }

        /// <summary>
        /// Returns true and assigns the edited address to ioToAddress only on OK; on Cancel the
        /// caller's variable is not reassigned.
        /// </summary>
        public static Boolean Show(IWin32Window inOwner, CLanguage _cLanguage, ref String ioToAddress)
        {
            Boolean retBool = false;
            using (ToAddressEditDialog form = new ToAddressEditDialog(_cLanguage))
            {
                form.ToAddress = ioToAddress;
                if (form.ShowDialog(inOwner) == DialogResult.OK)
                {
                    ioToAddress = form.ToAddress;
                    retBool = true;
                }
                return retBool;
            }
        }

        #region Form

        private void ToAddressEditDialog_Load(object sender,
            EventArgs e)
        {
            this.Text = cLanguage.GetLangText("TOADDRESS::WINDOW_TITLE");
            m_ToAddressLabel.Text = cLanguage.GetLangText("TOADDRESS::ToAddressLabel");
            m_CancelButton.Text = cLanguage.GetLangText("TOADDRESS::CancelButton");
            m_OKButton.Text = cLanguage.GetLangText("TOADDRESS::OKButton");

            m_ToAddressTextBox.Text = m_ToAddress;
            // Puts the caret after the loaded text. If that text was non-empty, setting Text
            // already raised TextChanged, which copied it back unchanged and updated the OK
            // button.
            m_ToAddressTextBox.SelectionStart = m_ToAddressTextBox.Text.Length;
            UpdateControls();
        }

        #endregion

        #region Control

        private void TextBox_TextChanged(object sender,
            EventArgs e)
        {
            try
            {
                // Copied on every keystroke so the OK state tracks the box. The ASCII check
                // happens in TextBox_Validating and, for OK, in CheckValues.
                m_ToAddress = m_ToAddressTextBox.Text;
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
                if (StringUtils.HasNonAsciiChars(m_ToAddressTextBox.Text) == false)
                {
                    m_ToAddress = m_ToAddressTextBox.Text;
                }
                else
                {
                    throw new ApplicationException(Resources.Error_InvalidCharsInString);
                }
            }
            catch (Exception ex)
            {
                // Keeps focus in the box until the non-ASCII characters are removed.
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
            // An empty box disables OK. Any single character enables it, even one that will later
            // fail the ASCII check.
            m_OKButton.Enabled = (m_ToAddress.Length > 0) ? true : false;
        }

        private Boolean CheckValues(out Control outControl, out String outMessage)
        {
            outControl = null;
            outMessage = String.Empty;

            // Repeats the ASCII check because Enter can trigger OK while focus stays in the box,
            // and then no Validating event runs. On failure, Button_Click focuses the box and
            // shows the message.
            if (StringUtils.HasNonAsciiChars(m_ToAddressTextBox.Text))
            {
                outControl = m_ToAddressTextBox;
                outMessage = Resources.Error_InvalidCharsInString;
                return false;
            }

            return true;
        }

        #endregion
    }
}
