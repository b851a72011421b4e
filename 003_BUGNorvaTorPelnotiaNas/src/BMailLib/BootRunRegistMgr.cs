/*
 * Manages a single value named TeraStation_Boot under the HKLM Run key. RegisterBootRun writes a
 * command path in double quotes, ExistsBootRun tests for the value, GetBootRunCommandPath reads it
 * back without the quotes, and DeleteBootRun removes it. Each method opens and disposes the key on
 * its own.
 */
using System;

using Microsoft.Win32;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
	public class BootRunRegistMgr {
		public const string BootRunName = "TeraStation_Boot";
		private const string BootRunRegsryKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

		public static void RegisterBootRun(string inCommandPath) {
            // 64bit環境下でも、32bitアプリケーションが使用するレジストリになるため走らない
			using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(BootRunRegsryKey, true)) {
				// The quotes keep a path that contains spaces together as one command.
				rKey.SetValue(BootRunName, "\"" + inCommandPath + "\"");
			}
		}

		public static void DeleteBootRun() {
            // 64bit環境下でも、32bitアプリケーションが使用するレジストリになるため走らない
			using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(BootRunRegsryKey, true)) {
				// Passing false makes a missing value a no-op, so deleting twice does not throw.
				rKey.DeleteValue(BootRunName, false);
			}
		}

		public static Boolean ExistsBootRun()
		{
			Boolean retVal = false;

            // 64bit環境下でも、32bitアプリケーションが使用するレジストリになるため走らない
			using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(BootRunRegsryKey, false))
			{
				// Any stored value counts here, whatever its type or content.
				if (rKey.GetValue(BootRunName) != null)
				{
					retVal = true;
				}
				else
				{
					retVal = false;
				}
			}

			return retVal;
		}

		/// <summary>
		/// 自動実行登録アプリケーションのパスを取得します。
		/// </summary>
		/// <returns>取得結果。取得エラー時、空文字を返却する。</returns>
		public static string GetBootRunCommandPath()
		{
			string retVal = string.Empty;

            // 64bit環境下でも、32bitアプリケーションが使用するレジストリになるため走らない
			using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(BootRunRegsryKey, false))
			{
				// A value that is not a string becomes null through the as cast, so the result is
				// the empty string.
				string wkVal = rKey.GetValue(BootRunName) as string;
				if (!string.IsNullOrEmpty(wkVal))
				{
					retVal = PathUtils.TrimEnclosingDoubleQuotes(wkVal);
				}
			}
			return retVal;
		}
	}
}
