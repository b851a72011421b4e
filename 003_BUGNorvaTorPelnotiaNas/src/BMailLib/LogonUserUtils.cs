/*
 * Checks a user name and password by asking Windows for an interactive logon in the current
 * process's user domain. The token it receives is closed at once and only the success flag is
 * returned, so no impersonation takes place.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	/// <summary>
	/// ユーザー認証
	/// </summary>
	public class LogonUserUtils
	{

		// http://support.microsoft.com/kb/315588/ja
		 
		#region from advapi32.dll
		#region ENUM

		enum LOGONPROVIDER
		{
			/// <summary>
			/// Numbered 0 to 3 in order, matching the Win32 LOGON32_PROVIDER constants.
			/// </summary>
			LOGON32_PROVIDER_DEFAULT = 0,
			LOGON32_PROVIDER_WINNT35,
			LOGON32_PROVIDER_WINNT40,
			LOGON32_PROVIDER_WINNT50
		}

		/// <summary>
		/// Values 2 to 5 run in order, then UNLOCK is 7 and the two after it are 8 and 9, matching
		/// the Win32 LOGON32_LOGON values.
		/// </summary>
		enum LOGONTYPE
		{
			LOGON32_LOGON_INTERACTIVE = 2,  // コンソールから対話的なログオン
			LOGON32_LOGON_NETWORK,          // サーバーアクセス（サーバーサービスを使用）
			LOGON32_LOGON_BATCH,            // バッチログオン
			LOGON32_LOGON_SERVICE,          // サービスのログオン
			LOGON32_LOGON_UNLOCK = 7,       // ロックを解除する
			LOGON32_LOGON_NETWORK_CLEARTEXT,
			LOGON32_LOGON_NEW_CREDENTIALS
		}
		#endregion

		#region インポートメソッド
		/// <summary>
		/// WIN API LogonUser
		/// </summary>
		/// <param name="lpszUsername">ユーザー名</param>
		/// <param name="lpszDomain">ドメイン名</param>
		/// <param name="lpszPassword">パスワード</param>
		/// <param name="dwLogonType">ログオンタイプ</param>
		/// <param name="dwLogonProvider">認証プロバイダー</param>
		/// <param name="phToken">ハンドル</param>
		/// <returns></returns>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);
		#endregion

		#region from kernel32.dll
		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto)]
		public static extern bool CloseHandle(IntPtr handle);

		#endregion
		#endregion

		/// <summary>
		/// ユーザー認証
		/// </summary>
		/// <param name="inUserName">アカウント名</param>
		/// <param name="inPassword">パスワード</param>
		/// <returns></returns>
		public static bool QueryLogonUser(string inUserName, string inPassword)
		{
			bool retVal = false;
			IntPtr _token = IntPtr.Zero;

			try {
				// This is the domain of the account running the process, so the user name is
				// always checked against that domain.
				string domainName = Environment.UserDomainName;
				
				retVal = LogonUser(inUserName, 
								   domainName,
								   inPassword, 
						           (int)LOGONTYPE.LOGON32_LOGON_INTERACTIVE,
								   (int)LOGONPROVIDER.LOGON32_PROVIDER_DEFAULT, 
								   out _token);
			}
			catch(Exception e) {
				throw e;
			}
			finally {
                // The token is closed whenever one was returned, even when an exception is thrown,
                // so the check leaves no open handle.
                if (_token != IntPtr.Zero)
                {
                    CloseHandle(_token);
                }
			}

            return retVal;
		}
	}
}
