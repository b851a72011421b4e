using System.Runtime.CompilerServices;

// RsyncModule の internal クラス (ErrorString, RsyncSetting, SleepTimer, LCD_Display ...) を使う実行ファイルとテスト
[assembly: InternalsVisibleTo("BackupTaskSync")]
[assembly: InternalsVisibleTo("Replication")]
[assembly: InternalsVisibleTo("BralaVio")]
[assembly: InternalsVisibleTo("TaskSchedulWatch")]
[assembly: InternalsVisibleTo("Backup.Tests")]
[assembly: InternalsVisibleTo("Replication.Tests")]
[assembly: InternalsVisibleTo("BralaVio.Tests")]
