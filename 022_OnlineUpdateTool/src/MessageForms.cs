using System;
using System.Drawing;
using System.Windows.Forms;
using LanguageXML;

namespace OnlineUpdateTool
{
    /// <summary>
    /// A notice window: an icon, the language text of one key and an OK button.
    /// </summary>
    public class MessageForm : Form
    {
        public CLanguage Language { get; set; }

        private readonly string messageKey;
        private readonly Label label = new Label();
        private readonly Button okButton = new Button();
        private readonly PictureBox pictureBox = new PictureBox();

        protected MessageForm(string messageKey, Icon icon)
        {
            this.messageKey = messageKey;

            this.pictureBox.Image = icon.ToBitmap();
            this.pictureBox.Location = new Point(12, 20);
            this.pictureBox.Size = new Size(50, 50);
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.label.Font = new Font("Meiryo UI", 9F);
            this.label.Location = new Point(68, 9);
            this.label.Size = new Size(314, 72);
            this.label.TextAlign = ContentAlignment.MiddleLeft;
            this.okButton.BackColor = Color.FromArgb(224, 224, 224);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Font = new Font("Meiryo UI", 9F);
            this.okButton.Location = new Point(282, 90);
            this.okButton.Size = new Size(100, 25);
            this.okButton.Text = "OK";

            this.AcceptButton = this.okButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(394, 127);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.label);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.Language != null)
            {
                this.label.Text = this.Language.GetLangText(this.messageKey).Replace("\\n", "\n");
                this.okButton.Text = this.Language.GetLangText("OK");
            }
        }
    }

    /// <summary>
    /// 更新完了
    /// </summary>
    public class FinishedForm : MessageForm
    {
        public FinishedForm() : base("FINISHEDDIALOG_MESSAGE", SystemIcons.Information) { }
    }

    /// <summary>
    /// 更新失敗
    /// </summary>
    public class ErrorInstalForm : MessageForm
    {
        public ErrorInstalForm() : base("ERRORINSTALLDIALOG_MESSAGE", SystemIcons.Error) { }
    }

    /// <summary>
    /// ダウンロード失敗
    /// </summary>
    public class ErrorDownloadForm : MessageForm
    {
        public ErrorDownloadForm() : base("ERRORDOWNLOADDIALOG_MESSAGE", SystemIcons.Error) { }
    }
}
