using System;
using System.Windows.Forms;
using SelreNex;

namespace OnlineUpdateTool
{
    /// <summary>
    /// The firmware download: DownloadProgressForm's download with progress, then the checksum check of the file
    /// and its unzip into FileUnzipDir.
    /// </summary>
    public class DownloadFirmwareForm : DownloadProgressForm
    {
        public DOWNLOADFIRMWARE_RESULT DownloadFirmwareResult = DOWNLOADFIRMWARE_RESULT.CANCEL;
        public string FileUnzipDir;
        public string ChecksumType;
        public string ChecksumHash;

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            if (this.DownloadProgressResult == DOWNLOADPROGRESS_RESULT.CANCEL)
            {
                this.DownloadFirmwareResult = DOWNLOADFIRMWARE_RESULT.CANCEL;
                return;
            }
            if (this.DownloadProgressResult != DOWNLOADPROGRESS_RESULT.SUCCESS)
            {
                this.DownloadFirmwareResult = DOWNLOADFIRMWARE_RESULT.FAILED;
                return;
            }

            // ToolUtil computes MD5, the checksum type the firmware information gives
            string hash;
            if (!ToolUtil.md5HashMethod(this.FilePath, out hash) || !hash.Equals(this.ChecksumHash, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Notice("Checksum mismatch. type = " + this.ChecksumType + ", hash = " + hash + ", expected = " + this.ChecksumHash);
                this.DownloadFirmwareResult = DOWNLOADFIRMWARE_RESULT.FAILED;
                return;
            }
            Logger.Notice("Checksum OK. Unzip to " + this.FileUnzipDir);

            this.DownloadFirmwareResult = ToolUtil.ExecUnzipVBSMethod(this.FilePath, this.FileUnzipDir)
                ? DOWNLOADFIRMWARE_RESULT.SUCCESS : DOWNLOADFIRMWARE_RESULT.FAILED;
        }
    }
}
