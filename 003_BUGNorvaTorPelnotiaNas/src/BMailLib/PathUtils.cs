/*
 * Static helpers for quoted strings and for paths based on the running executable's location.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    public class PathUtils
    {  
        public static string TrimEnclosingDoubleQuotes(string inString)
        {
            // Greedy and line by line: the text from the first to the last quote loses those two
            // quotes, e.g. "a b" becomes a b; an empty pair "" is left alone.
            return Regex.Replace(inString, @"""(.+)""", "$1");
        }
        public static string MergeEnclosing2DoubleQuotes(string inString)
        {
            // Turns ""x"" into "x" on each line, between the first and last doubled pair.
            return Regex.Replace(inString, @"""""(.+)""""", @"""$1""");
        }
        public static string Combine(string[] inPaths)
        {
            Trace.Assert(inPaths != null && inPaths.Length > 0);
            string result = inPaths[0];

            for (int i = 1; i < inPaths.Length; i++)
            {
                // A rooted later element replaces everything before it, as Path.Combine does.
                result = Path.Combine(result, inPaths[i]);
            }
            return result;
        }
        public static string GetApplicationPath()
        {
            return  Application.ExecutablePath;
        }
        public static string GetApplicationName()
        {
            return Path.GetFileNameWithoutExtension(Application.ExecutablePath);
        }
        public static string GetApplicationFolderPath()
        {
            return Path.GetDirectoryName(Application.ExecutablePath);
        }
    }
}
