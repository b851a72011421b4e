/*
 * Helpers for picking files in one directory by extension: the newest or oldest by last write
 * time, or the first free zero-padded numbered name. Results are full paths made by joining the
 * directory, with a trailing separator, to the file name. An empty string means nothing was found
 * or the lookup failed. The class also gives the application base folder and name, and checks a
 * name for invalid file name characters.
 */
using System;
using System.IO;

namespace SelreNex
{
    public class FileUtil
    {
        /// <summary>
        /// Scans the files matching *.ext and keeps the one with the latest LastWriteTime. The
        /// DateTime(0) sentinel makes the first file always taken. Any exception, such as a missing
        /// directory, returns the empty result.
        /// </summary>
        public static string FindNewestFileName( string searchDirectory, string serachExtension ){
            DateTime newest = new DateTime(0);
            string newestFile = "";
            string result = "";

            try
            {
                DirectoryInfo di = new DirectoryInfo(searchDirectory);
                FileInfo[] files = di.GetFiles("*." + serachExtension);

                foreach (FileInfo fi in files)
                {
                    if( newest == new DateTime(0) || newest < fi.LastWriteTime ){
                        newestFile = fi.Name;
                        newest = fi.LastWriteTime;
                    }
                }

                if(newestFile.Length > 0){
                    result = ForceEndSeparator(searchDirectory) + newestFile;
                }

            }catch {
                return result;
            }

            return result;
        }

        public static string FindNewFileName( string searchDirectory, string searchExtension, int maxNumber )
        {
            if( ! Directory.Exists(searchDirectory) ){
                return "";
            }

            if(maxNumber <= 0){
                maxNumber = 9;
            }

            // maxDigits is the digit count of the largest index, maxNumber-1. For maxNumber 10,
            // Log10(9) is about 0.95, which truncates to 0, plus 1 gives 1, so the names run 0 to
            // 9. For 100 it gives 2, so the names run 00 to 99.
            int maxDigits = (int)Math.Log10(maxNumber - 1) + 1;
            string targetStr;
            // Returns the first index with no existing file, so gaps left by deleted files are
            // filled before higher numbers. Returns empty when all maxNumber names exist.
            for( int count = 0 ; count < maxNumber ; count ++ ){
                targetStr = ForceEndSeparator(searchDirectory) + count.ToString("D" + maxDigits.ToString() ) + "." + searchExtension;
                if(! File.Exists(targetStr)){
                    return targetStr;
                }
            }

            return "";
        }

        public static string FindOldestFileName( string searchDirectory, string searchExtension ){
            string result = "";
            try
            {
                DirectoryInfo di = new DirectoryInfo(searchDirectory);
                FileInfo[] files = di.GetFiles("*." + searchExtension);

                DateTime oldest = new DateTime(0);
                string oldestFile = "";

                foreach (FileInfo fi in files)
                {
                    // Same scan as the newest search with the comparison reversed, so the earliest
                    // LastWriteTime wins.
                    if( oldest == new DateTime(0) || oldest > fi.LastWriteTime ){
                        oldestFile = fi.Name;
                        oldest = fi.LastWriteTime;
                    }
                }

                if(oldestFile.Length > 0){
                    result = ForceEndSeparator(searchDirectory) + oldestFile;
                }

            }catch {
                return result;
            }

            return result;
        }

        public static string ForceEndSeparator(string dir)
        {
            // An empty directory stays empty, so callers get a bare file name rather than one
            // starting with a separator.
            if (dir != "" && dir[dir.Length - 1] != Path.DirectorySeparatorChar)
            {
                dir = dir + Path.DirectorySeparatorChar;
            }

            return dir;
        }

        public static string RemoveEndSeparator(string dir)
        {
            if (dir != "" && dir[dir.Length - 1] == Path.DirectorySeparatorChar)
            {
                dir = dir.Substring(0, dir.Length - 1);
            }

            return dir;
        }

        public static string GetAppFolder()
        {
            return ForceEndSeparator(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
        }

        public static string GetAppName()
        {
            return AppDomain.CurrentDomain.SetupInformation.ApplicationName;
        }

        public static bool CheckFileName(string inFileName)
        {
            return inFileName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }
    }
}
