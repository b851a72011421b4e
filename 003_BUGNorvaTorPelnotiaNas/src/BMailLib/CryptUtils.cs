/*
 * Encrypts and decrypts strings with AES-128 in CBC mode. The key is the MD5 hash of the key
 * string's ASCII bytes. Each encryption picks a fresh random IV and returns
 * "Base64(IV)-Base64(ciphertext)", and decryption splits that text apart again, so the same key
 * string must be used on both sides. The one-argument overloads use the built-in default key.
 * Failures are logged and returned as an empty string rather than thrown.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;


namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	/// <summary>
	/// 暗号化クラス
	/// </summary>
	public class CryptUtils
	{
		// AES
		#region AES用の定数

		/// <summary>
		/// AES暗号化に使用するデフォルトキー
		/// </summary>
		private const string AesDefaultKey = "<AES_DEFAULT_KEY>";
		/// <summary>
		/// AES暗号化に使用するデフォルトブロックサイズ
		/// </summary>
		/// <remarks>ブロックサイズは128, 192, 256 bit</remarks>
		private const int AesDefaultBlockSize = 128;

		#endregion
		/// <summary>
		/// 文字列をAES暗号化してBase64エンコードする（IV付き）
		/// </summary>
		/// <param name="inInputStr"></param>
		/// <returns></returns>
		public static string GetBase64EncryptedStringWithIV(string inInputStr)
		{
			return GetBase64EncryptedStringWithIV(inInputStr, AesDefaultKey);
		}

		/// <summary>
		/// 文字列をAES暗号化してBase64エンコードする（IV付き）
		/// </summary>
		/// <param name="inIntputStr"></param>
		/// <returns></returns>
		public static string GetBase64EncryptedStringWithIV(string inIntputStr, string inKeyStr)
		{
			string encryptedStr = string.Empty;
			try
			{
				RijndaelManaged aes = new RijndaelManaged();
				aes.BlockSize = AesDefaultBlockSize;
				aes.Mode = System.Security.Cryptography.CipherMode.CBC;

				MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
				// MD5 always gives 16 bytes, so the key is 128 bits whatever the key string's
				// length; non-ASCII characters become '?' before hashing.
				byte[] key = md5.ComputeHash(Encoding.ASCII.GetBytes(inKeyStr));
				aes.Key = key;

				aes.GenerateIV();
				string iv64Str = Convert.ToBase64String(aes.IV);

				byte[] before = Encoding.UTF8.GetBytes(inIntputStr);
				byte[] after = aes.CreateEncryptor().TransformFinalBlock(before, 0, before.Length);
				string result64Str = Convert.ToBase64String(after);

				// Example: a 5-byte UTF-8 input is padded to one 16-byte block, so both parts are
				// 24 Base64 characters and the result is 49 characters long. '-' never occurs in
				// Base64, which lets decryption split on it.
				encryptedStr = iv64Str + "-" + result64Str;
			}
			catch (Exception e)
			{
				Logger.ExceptionError(e);
			}

			return encryptedStr;
		}

		/// <summary>
		/// Base64エンコードしたAES暗号化文字列を復元する（IV付き）
		/// </summary>
		/// <param name="inInputStr"></param>
		/// <returns></returns>
		public static string GetDecryptedBase64StringWithIV(string inIntputStr)
		{
			return GetDecryptedBase64StringWithIV(inIntputStr, AesDefaultKey);
		}

		/// <summary>
		/// Base64エンコードしたAES暗号化文字列を復元する（IV付き）
		/// </summary>
		/// <param name="inInputStr"></param>
		/// <returns></returns>
		public static string GetDecryptedBase64StringWithIV(string inInputStr, string inKeyStr)
		{
			string decryptedStr = string.Empty;
			try
			{
                string resultPatern = @"(\+|/|=|[0-9]|[A-Z]|[a-z])+";
				// Both parts may hold only Base64 characters; any other input fails to match and
				// returns the empty string without logging.
				Match m = Regex.Match(inInputStr, @"^(?<iv>" + resultPatern + ")-(?<value>" + resultPatern + ")$");
				if (m.Length > 0)
				{
					string iv64Str = m.Groups["iv"].ToString();
					string result64Str = m.Groups["value"].ToString();

					// Base64文字列からバイト配列に変換
					byte[] iv = Convert.FromBase64String(iv64Str);
					byte[] after = Convert.FromBase64String(result64Str);

					// 文字列キーからMD5で16バイトのバイト配列のキーを作る
					MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
					byte[] key = md5.ComputeHash(Encoding.ASCII.GetBytes(inKeyStr));

					RijndaelManaged aes = new RijndaelManaged();
					aes.BlockSize = AesDefaultBlockSize;
					aes.Mode = System.Security.Cryptography.CipherMode.CBC;
					aes.Key = key;
					// The IV is taken from the input, so decryption works even though each
					// encryption used a different IV.
					aes.IV = iv;

					// aesを使って暗号化されたBase64文字列を復元
					byte[] before = aes.CreateDecryptor().TransformFinalBlock(after, 0, after.Length);
					decryptedStr = Encoding.UTF8.GetString(before);
				}
			}
			catch (Exception e)
			{
				Logger.ExceptionError(e);
			}
			return decryptedStr;
		}
	}
}
