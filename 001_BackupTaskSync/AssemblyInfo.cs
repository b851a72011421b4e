using System.Runtime.CompilerServices;

// BackupTaskSync のテスト (Rsync の標準エラー判定)
[assembly: InternalsVisibleTo("Backup.Tests")]
