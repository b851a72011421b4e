/*
 * Reports whether a string has any character outside 0x20 to 0x7F; null or empty gives false.
 */
using System.Text.RegularExpressions;


namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
	public class StringUtils {
		/// <summary>
		/// ASCII以外の文字を含んでいるか
		/// </summary>
		/// <param name="inString">チェック対象</param>
		/// <returns>true:ASCII以外の文字を含んでいる false:ASCII以外の文字が含まれていない</returns>
		public static bool HasNonAsciiChars (string inString)
		{
			// Control characters count too, so "a\tb" gives true.
			if (string.IsNullOrEmpty(inString) || Regex.Match(inString, @"[^\x20-\x7f]").Length <= 0) {
				return false;
			}
			else {
				return true;
			}
		}
	}
}
