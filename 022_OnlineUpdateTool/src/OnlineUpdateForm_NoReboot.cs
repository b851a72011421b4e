/*
 * Shows an update notice with two localized messages, warning and information icons, and the UTF-8
 * contents of TextFilePath in a read-only text box, and records the user's choice in InformResult.
 * Callers set Language, IsAdmin and TextFilePath before the form loads, because the Load handler
 * applies them once through SetItemName. The execute button sets EXECUTE, while the cancel button,
 * the Escape key and any other way of closing leave CANCEL.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanguageXML;
using System.IO;

namespace OnlineUpdateTool
{
    public partial class OnlineUpdateForm_NoReboot : Form
    {
        public delegate bool EiDelegate(int nParam);
        public INFORMDIALOG_NOREBOOT_RESULT InformResult = INFORMDIALOG_NOREBOOT_RESULT.CANCEL;

        public bool IsAdmin { get; set; }
        public CLanguage Language { get; set; }
        public string TextFilePath { get; set; }

        public OnlineUpdateForm_NoReboot()
        {
            InitializeComponent();
        }

        private void InfoForm_Load(object sender, EventArgs e)
        {
            this.SetItemName();

            this.pictureBox_warningicon.Image = SystemIcons.Warning.ToBitmap();
            this.pictureBox_informationicon.Image = SystemIcons.Information.ToBitmap();
        }

        public void SetItemName()
        {
            if (this.Language != null)
            {
                this.Text = "";
                this.middle_label.Text = this.Language.GetLangText("INFORMATIONDIALOG_MESSAGE").Replace("\\n", "\n");
                this.bottom_label.Text = this.Language.GetLangText("INFORMATIONDIALOG_INFORMATIONTEXT").Replace("\\n", "\n");
                this.funcButton.Text = this.Language.GetLangText("INFORMATIONDIALOG_EXECUTE");
                this.closeButton.Text = this.Language.GetLangText("CANCEL");

                // Non-admin users can read the notice but cannot execute; this check runs only
                // when Language is set.
                if (!this.IsAdmin)
                {
                    this.funcButton.Enabled = false;
                }
            }

            // Runs whether or not Language is set; a missing file is only logged, and the text box
            // keeps its empty designer text.
            if (this.TextFilePath != null)
            {
                SelreNex.Logger.Notice("TextFilePath = " + TextFilePath);

                if (File.Exists(this.TextFilePath))
                {
                    SelreNex.Logger.Notice("TextFilePath Exists");

                    StreamReader sr = new StreamReader(this.TextFilePath, System.Text.Encoding.GetEncoding("UTF-8"));
                    string txt = sr.ReadToEnd();
                    sr.Close();
                    this.txtBrowser.Text = txt;
                }
                else
                {
                    SelreNex.Logger.Notice("TextFilePath Not Exists");
                }
            }
        }

        private void funcButton_Click(object sender, EventArgs e)
        {
            this.InformResult = INFORMDIALOG_NOREBOOT_RESULT.EXECUTE;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.InformResult = INFORMDIALOG_NOREBOOT_RESULT.CANCEL;
            this.Close();
        }

        private void OnlineUpdateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // NONE is mapped to CANCEL; EXECUTE or CANCEL set by a button is kept.
            if (this.InformResult == INFORMDIALOG_NOREBOOT_RESULT.NONE)
            {
                this.InformResult = INFORMDIALOG_NOREBOOT_RESULT.CANCEL;
            }
            this.Close();
        }
    }
}
