using System;

namespace OnlineUpdateTool
{
    /// <summary>
    /// The update dialog of a firmware that restarts the NAS: OnlineUpdateForm_NoReboot with the restart told.
    /// </summary>
    public class OnlineUpdateForm : OnlineUpdateForm_NoReboot
    {
        public new INFORMDIALOG_RESULT InformResult
        {
            get { return base.InformResult == INFORMDIALOG_NOREBOOT_RESULT.EXECUTE ? INFORMDIALOG_RESULT.EXECUTE : INFORMDIALOG_RESULT.CANCEL; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.Language != null)
            {
                this.bottom_label.Text += "\n" + this.Language.GetLangText("INFORMATIONDIALOG_REBOOTTEXT").Replace("\\n", "\n");
            }
        }
    }
}
