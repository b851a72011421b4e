using System;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	/// <summary>
	/// EventCategory values are bit values from 0x1 up to 0x80, and All sets bits 0 to 27.
	/// </summary>
	public class Types
	{
		/**
		 * イベント通報トリガのカテゴリ
		 */
		public enum EventCategory
		{
			// なし
			None = 0,
			// ユーザー設定
			UserCustom = 0x00000001,
			// ディスク障害
			HddError = 0x00000002,
			// 冷却ファン障害
			FanError = 0x00000004,
			// 起動時・再起動時
			Bootup = 0x00000008,
			// バックアップ障害
			BackupError = 0x00000010,
			// データ同期障害
			ReplicationError = 0x00000020,
			// 温度異常
			TempError = 0x00000040,
			// 電源モジュール障害
			PSUError = 0x00000080,
			// 全て
			All = 0x0FFFFFFF
		}

		/// <summary>
		/// EventLogType values are plain numbers, not bits, so they must not be combined.
		/// </summary>
		public enum EventLogType
		{
			None = 0,
			Application = 0x00000001,
			System = 0x00000002,
			/// <summary>
			/// Security is 3, which is Application and System ORed together, so masking against
			/// this enum gives wrong results.
			/// </summary>
			Security = 0x00000003
		}

		public Types()
		{
		}
		
		/// <summary>
		/// 認証の種類
		/// </summary>
		public enum AuthMethod
		{
			/// <summary>
			/// 認証機能無し
			/// </summary>
			None = 0,
			/// <summary>
			/// POP-before-SMTP
			/// </summary>
			PopBeforeSmtp = 1,
			/// <summary>
			/// SMTP認証の"LOGIN"と、"PLAIN"
			/// </summary>
			Login = 2,
			/// <summary>
			/// SMTP認証の"CRAM-MD5"
			/// </summary>
			CramMd5 = 3
		}

		/// <summary>
		/// 接続時の暗号化通信の接続方式
		/// </summary>
		public enum SslTlsMode
		{
			/// <summary>
			/// 暗号化無し
			/// </summary>
			None = 0,
			/// <summary>
			/// オリジナル方式
			/// </summary>
			WrapperMode = 1,
			/// <summary>
			/// STARTTLS方式
			/// </summary>
			StartTls = 2
		}

		/// <summary>
		/// メール送信タイプを組み合わせたビット列
		/// </summary>
		[Flags]
		public enum NotifyMask
		{
			/// <summary>
			/// 定期的なレポート
			/// </summary>
			PeriodicReport = 0x00000001,
			/// <summary>
			/// HDD障害
			/// </summary>
			HddError = 0x00000002,
			/// <summary>
			/// 冷却ファン障害
			/// </summary>
			FanError = 0x00000004,
			/// <summary>
			/// 起動時・再起動時
			/// </summary>
			BootReboot = 0x00000008,
			/// <summary>
			/// 「E-mail通知：トリガー設定」で指定したイベントログ
			/// </summary>
			EventID = 0x00000010,
			/// <summary>
			/// バックアップ障害
			/// </summary>
			BackupError = 0x00000020,
			/// <summary>
			/// データ同期障害
			/// </summary>
			ReplicationError = 0x00000040,
			/// <summary>
			/// 温度異常
			/// </summary>
			TempError = 0x00000080,
			/// <summary>
			/// 電源モジュール障害
			/// </summary>
			PSUError = 0x00000100
		}
	}
}
