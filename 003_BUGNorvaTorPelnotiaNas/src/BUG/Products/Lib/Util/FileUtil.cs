/*
 * Path-string helpers. They find the newest or oldest file with an extension by last write time,
 * find the first unused numbered file name, add or remove one trailing separator, read the
 * application base folder and name, and check file names for invalid characters. The newest and
 * oldest searches swallow exceptions and return an empty string.
 */
using System;
using System.IO;

using BUG.Products.Lib.Util;


namespace BUG.Products.Lib.Util {
	public class FileUtil {
		/// <summary>
		/// 指定ディレクトリ内で最後に作成されたファイルを探す
		/// </summary>
		/// <param name="searchDirectory">指定ディレクトリ</param>
		/// <param name="serachExtension">指定ファイル</param>
		/// <returns>最後に作成されたファイル名</returns>
		public static string FindNewestFileName(string searchDirectory, string serachExtension) {
			// DateTime(0) marks that no file has been seen yet.
			DateTime tempLastIime = new DateTime(0);
			string tempNewestFileName = "";
			string returnNewestFilePath = "";

			try {
				DirectoryInfo dirInfo = new DirectoryInfo(searchDirectory);
				FileInfo[] fiList= dirInfo.GetFiles("*." + serachExtension);

				foreach (FileInfo fileInfo in fiList) {
					// The comparison is strict, so when two files have equal times the first one
					// in GetFiles order is kept.
					if (tempLastIime == new DateTime(0) || tempLastIime < fileInfo.LastWriteTime) {
						tempNewestFileName = fileInfo.Name;
						tempLastIime = fileInfo.LastWriteTime;
					}
				}

				// Empty when the folder holds no such file; a missing or unreadable folder also
				// gives the empty string through the catch.
				if (tempNewestFileName.Length > 0) {
					returnNewestFilePath = ForceEndSeparator(searchDirectory) + tempNewestFileName;
				}
			}
			catch {
			}

			return returnNewestFilePath;
		}


		/// <summary>
		/// 指定ディレクトリ内で新規に作成可能なファイルを探す
		/// </summary>
		/// <param name="searchDirectory">指定ディレクトリ</param>
		/// <param name="searchExtension">指定ファイル</param>
		/// <param name="maxNumber"></param>
		/// <returns></returns>
		public static string FindNewFileName(string searchDirectory, string searchExtension, int maxNumber) {
			if(!Directory.Exists(searchDirectory)) {
				return string.Empty;
			}

			// A limit of zero or less falls back to 9 names.
			if(maxNumber <= 0) { maxNumber = 9; }

			string returnNewFilePath;
			// Digits for the largest index, maxNumber - 1: 9 gives 1 digit (0 to 8) and 100 gives
			// 2 digits (00 to 99).
			int digit = (int)Math.Log10((double)(maxNumber - 1)) + 1;
			for(int i = 0; i < maxNumber; ++i) {
				returnNewFilePath = ForceEndSeparator(searchDirectory) + i.ToString("D" + digit.ToString()) + "." + searchExtension;
				// Returns the first name that is not on disk without creating the file; an empty
				// result means every name is taken.
				if(!File.Exists(returnNewFilePath)) {
					return returnNewFilePath;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// 指定ディレクトリ内で最も古い作成日時のファイルを探す
		/// </summary>
		/// <param name="searchDirectory">指定ディレクトリ</param>
		/// <param name="serachExtension">指定ファイル</param>
		/// <returns>ファイルパスまたはEmpty</returns>
		public static string FindOldestFileName(string searchDirectory, string searchExtension) {
			string returnOldestFilePath = "";

			try {
				DirectoryInfo dirInfo = new DirectoryInfo(searchDirectory);
				FileInfo[] fiList = dirInfo.GetFiles("*." + searchExtension);

				DateTime tempLastTime = new DateTime(0);
				string tempOldestFileName = "";

				foreach (FileInfo fileInfo in fiList) {
					// Same scan as the newest search with the comparison reversed; ties keep the
					// first file.
					if (tempLastTime == new DateTime(0) || tempLastTime > fileInfo.LastWriteTime) {
						tempOldestFileName = fileInfo.Name;
						tempLastTime = fileInfo.LastWriteTime;
					}
				}

				if (tempOldestFileName.Length > 0) {
					returnOldestFilePath = ForceEndSeparator(searchDirectory) + tempOldestFileName;
				}
			}
			catch {
			}

			return returnOldestFilePath;
		}

		/// <summary>
		/// 文字列末尾のセパレータを強制する。
		/// </summary>
		/// <param name="dir">ディレクトリ</param>
		/// <returns>変換後文字列</returns>
		/// <remarks>セミコロン区切りのパスには未対応</remarks>
		public static string ForceEndSeparator(string dir) {
			// Only DirectorySeparatorChar is checked; an empty string stays empty.
			if (dir != "" && dir[dir.Length - 1] != Path.DirectorySeparatorChar) {
				dir += System.IO.Path.DirectorySeparatorChar;
			}
			return dir;
		}

		/// <summary>
		/// 文字列末尾のセパレータを削除する。
		/// </summary>
		/// <param name="dir">ディレクトリ</param>
		/// <returns>変換後文字列</returns>
		/// <remarks>セミコロン区切りのパスには未対応</remarks>
		public static string RemoveEndSeparator(string dir) {
			if (dir.Length == 0) return dir;

			// Removes at most one separator, so a path ending in two separators keeps one.
			if (dir[dir.Length - 1] == Path.DirectorySeparatorChar) {
				dir = dir.Substring(0, dir.Length - 1);
			}
			return dir;
		}

		public static string GetAppFolder() {
			return FileUtil.ForceEndSeparator(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
		}

		public static string GetAppName() {
            return AppDomain.CurrentDomain.SetupInformation.ApplicationName;
		}

        public static bool CheckFileName(string inFileName)
        {
            // True when no invalid file-name character is present; an empty string also passes.
            return (-1 == inFileName.IndexOfAny(Path.GetInvalidFileNameChars()));
        }
	}
}
