/*
 * Manages the VBScript files kept in a script folder beside the executable. Each script, with its
 * window hidden, runs a sender program from the application folder with a template number and
 * parameters. The shared instance scans the folder when created and keeps the base names it finds.
 * ExistsScriptFile and ExistsScriptFileRegex answer only from that list, so SearchScriptFiles must
 * be called again after files change by any route other than DeleteScriptFile. GetFilePath maps a
 * name to its full .vbs path and is also used by the trigger code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    public class ScriptFileMgr
    {
        private const string ScriptFileFolderName = @"script";
        private const string ScriptFileExtension = "vbs";
        private const string ScriptFileContents = 
@"Option Explicit
Dim objWshShell
Set objWshShell = WScript.CreateObject(""WScript.Shell"")
objWshShell.Run ""{0}"", 0
";

        private static readonly ScriptFileMgr Singleton = new ScriptFileMgr();

        public static ScriptFileMgr Instance
        {
            get { return Singleton; }
        }
        public static ScriptFileMgr GetInstance()
        {
            return Instance;
        }

        #region Member Variables

        private List<string> m_ScriptFileNames = new List<string>();

        #endregion

        #region Constructors

        private ScriptFileMgr()
        {
            SearchScriptFiles();
        }

        #endregion

        #region Properties

        public string[] ScriptFileNames
        {
            get
            {
                return m_ScriptFileNames.ToArray();
            }
        }
        private static string ScriptFileFolderPath
        {
            get
            {
                return Path.Combine(PathUtils.GetApplicationFolderPath(), ScriptFileFolderName);
            }
        }

        #endregion

        #region Methods

        public string[] SearchScriptFiles()
        {
            // Cleared first, so a failed scan such as a missing folder leaves an empty list and no
            // error; files of any extension are listed.
            m_ScriptFileNames.Clear();
            try
            {
                string[] files = Directory.GetFiles(ScriptFileFolderPath);
                foreach (string file in files)
                {
                    string fileName = Path.GetFileNameWithoutExtension(file);
                    m_ScriptFileNames.Add(fileName);
                }
            }
            catch (Exception)
            {
                // ignore
            }
            return m_ScriptFileNames.ToArray();
        }
        public void CreateScriptFile(string inFileName, MailTemplateInfo.TemplateNumber inTemplateNumber, string[] inParameters)
        {
            string filePath = GetFilePath(inFileName);
            string dir = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            // Overwrites any existing file and writes it in code page 932.
            using (StreamWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.GetEncoding(932)))
            {
                //default path
                string commandLine = Path.Combine(PathUtils.GetApplicationFolderPath(), @"BMailSend");
                // Quotes are doubled because the line goes inside a VBScript string literal, where
                // "" stands for one quote; e.g. template 3 gives ""<folder>\<sender>"" ""3"".
                commandLine = "\"\"" + commandLine + "\"\" \"\"" + ((int)inTemplateNumber).ToString() + "\"\"";
                if (inParameters != null && inParameters.Length > 0)
                {
                   // Quotes inside a parameter are removed so it cannot close the quoting; a null
                   // parameter becomes an empty argument.
                   Array.ForEach(inParameters, p => commandLine += " \"\"" + (p ?? string.Empty).Replace("\"", string.Empty) + "\"\"");
                }

                // The new name is not added to the in-memory list here.
                writer.WriteLine(string.Format(ScriptFileContents, commandLine));
            }
        }
        public bool DeleteScriptFile(string inFileName)
        {
            bool result = false;
            try
            {
                // File.Delete does not throw when the file is absent, so that case also returns
                // true; other errors return false.
                File.Delete(GetFilePath(inFileName));
                m_ScriptFileNames.Remove(inFileName);
                result = true;
            }
            catch (Exception)
            {
                // ignore
            }
            return result;
        }
        public bool ExistsScriptFile(string inFileName)
        {
            return m_ScriptFileNames.Exists(s => s == inFileName);
        }
        public bool ExistsScriptFileRegex(string inPattern)
        {
            // Unanchored search; a pattern that can only match the empty string counts as no
            // match.
            return m_ScriptFileNames.Exists(s => Regex.Match(s, inPattern).Length > 0);
        }
        public static string GetFilePath(string inFileName)
        {
            // Any extension on the name is replaced by vbs, e.g. x and x.txt both map to
            // script\x.vbs under the application folder.
            return Path.GetFullPath(Path.Combine(ScriptFileFolderPath, Path.ChangeExtension(inFileName, ScriptFileExtension)));
        }

        #endregion
    }
}
