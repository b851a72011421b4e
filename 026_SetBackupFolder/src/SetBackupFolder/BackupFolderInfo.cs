/*
 * Holds one backup folder entry: a label, a folder path and a password, all set by the constructor
 * into public fields without checks.
 */
namespace SetBackupFolder
{
    /// <summary>
    /// バックアップフォルダーのラベル、フォルダーパスの情報を格納するためのクラス。
    /// 2012/6/10 PASSWORD 機能追加
    /// </summary>
    public class BackupFolderInfo
    {
        public string m_StrLabel;
        public string m_StrFolderPath;
        public string m_StrPassword;

        public BackupFolderInfo(string label, string path, string pw)
        {
            this.m_StrLabel = label;
            this.m_StrFolderPath = path;
            this.m_StrPassword = pw;
        }
    }

}
