/*
 * Edits one EventTriggerInfo in a modal dialog. Show passes the caller's value in, and Load fills
 * a three-entry log-type list and copies the value into the controls. After that, each control
 * event writes the controls back through SaveParameters. Load raises the view-to-model flag while
 * it fills controls, so the change events it triggers do not copy half-filled controls back. The
 * value reaches the caller through the ref argument only when the dialog ends with OK.
 */
using System;
using System.Windows.Forms;

using BUG.NorvaTor.Pelnotia.Nas.BMailLib;
using static BUG.NorvaTor.Pelnotia.Nas.BMailLib.Types;
using BUG.NorvaTor.Pelnotia.Nas.BMailSetup.Properties;

using LanguageXML;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    public partial class EventTriggerEditDialog : Form
    {
        /// <summary>
        /// The value being edited. Show replaces it with the caller's value before the form loads,
        /// and every unsuppressed SaveParameters call writes into it.
        /// </summary>
        private EventTriggerInfo m_EventTriggerInfo = new EventTriggerInfo();

        private Boolean m_StopSyncModelToView = false; //コントローラ内でのData→Viewの同期の抑止
        private Boolean m_StopSyncViewToModel = false; //コントローラ内でのView→Dataの同期の抑止
        private CLanguage cLanguage;

        public EventTriggerEditDialog(CLanguage _cLanguage)
        {
            cLanguage = _cLanguage;
            InitializeComponent();
        }

        public EventTriggerInfo EventTriggerInfo
        {
            get { return m_EventTriggerInfo; }
            set { m_EventTriggerInfo = value; }
        }

        /// <summary>
        /// Returns true and assigns the edited value to ioEventTriggerInfo only on OK; on Cancel
        /// the caller's variable is not reassigned.
        /// </summary>
        public static Boolean Show(IWin32Window inOwner, CLanguage _cLanguage, ref EventTriggerInfo ioEventTriggerInfo)
        {
            Boolean retBool = false;
            using (EventTriggerEditDialog form = new EventTriggerEditDialog(_cLanguage))
            {
                form.EventTriggerInfo = ioEventTriggerInfo;
                if (form.ShowDialog(inOwner) == DialogResult.OK)
                {
                    ioEventTriggerInfo = form.EventTriggerInfo;
                    retBool = true;
                }
                return retBool;
            }
        }

        #region Form

        private void EventIDEditDialog_Load(object sender,
            EventArgs e)
        {
            this.Text = cLanguage.GetLangText("EVENTTRIGGER::WINDOW_TITLE");
            m_EventIdLabel.Text = cLanguage.GetLangText("EVENTTRIGGER::EventIdLabel");
            m_LogTypeLabel.Text = cLanguage.GetLangText("EVENTTRIGGER::LogTypeLabel");
            m_SourceLabel.Text = cLanguage.GetLangText("EVENTTRIGGER::SourceLabel");
            m_CancelButton.Text = cLanguage.GetLangText("EVENTTRIGGER::CancelButton");
            m_OKButton.Text = cLanguage.GetLangText("EVENTTRIGGER::OKButton");

            // Binding the data source can raise SelectedIndexChanged. With the flag set,
            // SaveParameters returns at once instead of copying the still-empty text boxes into
            // the model.
            m_StopSyncViewToModel = true;
            Int32[] ddsVals = new Int32[] {
                (Int32)EventLogType.Application,
                (Int32)EventLogType.System,
                (Int32)EventLogType.Security };
            String[] ddsLabels = new String[] {
                EventLogType.Application.ToString(),
                EventLogType.System.ToString(),
                EventLogType.Security.ToString() };
            ControlUtils.SetDataSourceToDropDown(m_LogTypeDropDown, ddsVals, ddsLabels);
            m_StopSyncViewToModel = false;

            // Setting SelectedValue and the two Text properties raises the change handlers.
            // Without the flag, the first of them would save the not-yet-loaded Source and EventId
            // boxes over the loaded values.
            m_StopSyncViewToModel = true;
            LoadParameters();
            m_StopSyncViewToModel = false;
            UpdateControls();
        }

        private void EventTriggerEditDialog_Shown(object sender,
            EventArgs e)
        {
            m_LogTypeDropDown.Focus();
        }

        #endregion

        #region Control

        private void DropDown_SelectedIndexChanged(object sender,
            EventArgs e)
        {
            SaveParameters();
        }

        private void TextBox_TextChanged(object sender,
            EventArgs e)
        {
            // Errors from partly typed input are ignored here, so typing raises no message box.
            // Validating or OK reports the same errors, and UpdateControls runs either way.
            try
            {
                SaveParameters();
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
            // Skips validation when focus is moving to a control with CausesValidation false, such
            // as Cancel, or when the sender is still active. This lets Cancel close the dialog
            // over invalid text.
            Control activeControl = (this.ActiveControl != null) ? this.ActiveControl : this.FindForm().ActiveControl;
            if (activeControl != null && activeControl.CausesValidation == false) { return; }
            if (activeControl == sender) { return; }

            try
            {
                SaveParameters();
            }
            catch (Exception ex)
            {
                // Cancelling Validating keeps focus in the box until its text is corrected.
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
                try
                {
                    // Saves again so the model matches the controls even when no Validating event
                    // has run, such as when Enter triggers OK while focus stays in a text box. A
                    // throw skips setting DialogResult, so the dialog stays open.
                    SaveParameters();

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
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else if (sender == m_CancelButton)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        #endregion

        #region Data

        private void LoadParameters()
        {
            if (m_EventTriggerInfo == null) { return; }
            if (m_StopSyncModelToView == true) { return; }

            m_LogTypeDropDown.SelectedValue = (Int32)m_EventTriggerInfo.EventLogType;
            m_SourceTextBox.Text = m_EventTriggerInfo.Source;
            // A negative EventId means no ID: -1 shows an empty box, while 100 shows "100".
            m_EventIdTextBox.Text = (m_EventTriggerInfo.EventId >= 0) ? m_EventTriggerInfo.EventId.ToString() : String.Empty;
        }

        private void SaveParameters()
        {
            UInt32 eventId = 0;

            if (m_EventTriggerInfo == null) { return; }
            if (m_StopSyncViewToModel == true) { return; }

            m_EventTriggerInfo.EventLogType = (EventLogType)m_LogTypeDropDown.SelectedValue;
            // Source is stored before the ID is parsed, so a bad ID still leaves the new log type
            // and Source in the model.
            if (StringUtils.HasNonAsciiChars(m_SourceTextBox.Text) == false)
            {
                m_EventTriggerInfo.Source = m_SourceTextBox.Text;
            }
            else
            {
                throw new ApplicationException(Resources.Error_InvalidCharsInString);
            }

            // An empty box maps to -1. UInt32.TryParse refuses text such as "-5" or "12a", which
            // throws. With the box's MaxLength of 5, the largest text is 99999, which fits Int32
            // in the cast.
            Int32 eventIdNum = -1;
            if (!String.IsNullOrEmpty(m_EventIdTextBox.Text))
            {
                if (UInt32.TryParse(m_EventIdTextBox.Text, out eventId))
                {
                    eventIdNum = (Int32)eventId;
                }
                else
                {
                    throw new ApplicationException(Resources.Error_InvalidEventId);
                }
            }
            m_EventTriggerInfo.EventId = eventIdNum;
        }

        #endregion

        #region UI

        private void UpdateControls()
        {
            // Needs at least one criterion. For example, an empty Source with an empty ID box
            // (EventId -1) disables OK, while Source "App" or ID 0 enables it.
            m_OKButton.Enabled = (!String.IsNullOrEmpty(m_EventTriggerInfo.Source) || (m_EventTriggerInfo.EventId >= 0)) ? true : false;
        }

        /// <summary>
        /// Accepts every state, so on OK the only rejections come from SaveParameters throwing.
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
