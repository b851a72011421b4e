/*
 * Reads exclusion settings from ExcludeFile.ini in the current working directory into static lists
 * and flags, using the Win32 GetPrivateProfileString call. Exclude_Initialize must run before the
 * EX_ properties are read. It clears the lists, checks that the file exists, then reads up to 20
 * numbered path keys, two MAC flags and up to 100 numbered file keys before normalising them.
 * Errors appear in message boxes with text from CLanguage. A missing file or an exception returns
 * false. All callers share the same static results, and each call replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

using LanguageXML;

namespace BralaVio
{
    class IniFileReader
    {
        /// <summary>
        /// Copies the value of section/key into the StringBuilder, up to nSize characters. If the
        /// key is absent, the default value, here empty, is copied instead.
        /// </summary>
        [DllImport("KERNEL32.DLL")]
        public static extern uint GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            System.Text.StringBuilder lpReturnedString,
            uint nSize,
            string lpFileName);
    }
    class Exclude
    {
		/// <summary>
		/// Holds distinct, non-empty paths with one trailing backslash removed.
		/// </summary>
		static List<string> ExcludePath = new List<string>();
		static List<string> strExcludeDS_Store = new List<string>();
		static List<string> strExcludeResource = new List<string>();
		static List<string> ExcludeFiles = new List<string>();
		/// <summary>
		/// These flags are not reset at the start of initialisation, so a call that returns false
		/// keeps the values from the previous run.
		/// </summary>
		static bool ExcludeDS_Store = false;
		static bool ExcludeResource = false;
		
        public static List<string> EX_PATH
        {
            get { return ExcludePath; }
        }
        public static bool EX_DS_SOTRE
        {
            get { return ExcludeDS_Store; }
        }
        public static bool EX_RESOURCE
        {
            get { return ExcludeResource; }
        }
        public static List<string> EX_FILES
        {
            get { return ExcludeFiles; }
        }

        public static bool Exclude_Initialize(LanguageXML.CLanguage m_cLanguage)
        {
			LanguageXML.CLanguage cLanguage = m_cLanguage;
            ExcludePath.Clear();
            strExcludeDS_Store.Clear();
            strExcludeResource.Clear();
            ExcludeFiles.Clear();
			
            // The file is resolved against the working directory, not the executable's folder, so
            // a change of working directory changes which file is read.
            if (!System.IO.File.Exists(System.IO.Directory.GetCurrentDirectory() + "/" + "ExcludeFile.ini"))
            {
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_30"), cLanguage.GetLangText("Msg_Title_Error"),MessageBoxButtons.OK, MessageBoxIcon.Error);
                
				return false;
            }

            string strMsg;
            try
            {
                // All 20 keys, EXCLUDE_PATH01 to EXCLUDE_PATH20, are read even if some are
                // missing, so gaps in the numbering are allowed.
                LoadINI("EXCLUDE", "EXCLUDE_PATH", 20, ref ExcludePath);
                LoadINI_Once("MAC", "EXCLUDE_DsStore", ref strExcludeDS_Store);
                LoadINI_Once("MAC", "EXCLUDE_ResourceFork", ref strExcludeResource);
                List<string> tmpFiles = new List<string>();
                // File keys are EXCLUDE_FILE1 to EXCLUDE_FILE100, without zero padding. Reading
                // stops at the first missing or empty key, so EXCLUDE_FILE3 is ignored if
                // EXCLUDE_FILE2 is absent. Because tmpFiles is cleared on each pass, repeated
                // names across keys are kept.
                for (int ii = 1; ii <= 100; ++ii)
                {
                    tmpFiles.Clear();
                    LoadINI_Once("MAC", string.Format("EXCLUDE_FILE{0}", ii), ref tmpFiles);
                    if (tmpFiles.Count == 0)
                    {
                        break;
                    }
                    ExcludeFiles.Add(tmpFiles[0]);
                }

            }
            catch
            {               
				// Any exception while reading lands here. The lists may already be partly filled
				// when false is returned.
				strMsg = cLanguage.GetLangText("Msg_Error_31");
                MessageBox.Show(strMsg, cLanguage.GetLangText("Msg_Title_Error"),MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            // The match is case-insensitive, so "TRUE" enables the flag. Any other value, such as
            // "1", and a missing key both give false.
            if (strExcludeDS_Store.Count != 0)
            {
                if (string.Compare(strExcludeDS_Store[0], "True", true) == 0)
                {
                    ExcludeDS_Store = true;
                }
                else
                {
                    ExcludeDS_Store = false;
                }
            }
            else
            {
                ExcludeDS_Store = false;
            }

            if (strExcludeResource.Count != 0)
            {
                if (string.Compare(strExcludeResource[0], "True", true) == 0)
                {
                    ExcludeResource = true;
                }
                else
                {
                    ExcludeResource = false;
                }
            }
            else
            {
                ExcludeResource = false;
            }

            if (ExcludePath.Count != 0)
            {
                for (int ii = 0; ii < ExcludePath.Count; ++ii)
                {
					// Removes only one trailing backslash: "C:\data\" becomes "C:\data".
					if (ExcludePath[ii].EndsWith("\\"))
					{
						ExcludePath[ii] = ExcludePath[ii].Remove(ExcludePath[ii].Length - 1, 1);
					}
                }
            }
			else if(ExcludePath.Count == 0) {
				// An empty path list only warns, and initialisation still returns true.
				MessageBox.Show(cLanguage.GetLangText("Msg_Warning_03"), cLanguage.GetLangText("Msg_Title_Error"),MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

            return true;
        }

        /// <summary>
        /// Builds each key from the base name and a two-digit index. For example, EXCLUDE_PATH with
        /// ii=3 reads EXCLUDE_PATH03. Empty values and values already in val are skipped. Values
        /// longer than the 1024-character buffer are cut short by the API.
        /// </summary>
        private static void LoadINI(string section, string key, int max, ref List<string> val)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);

            for (int ii = 1; ii <= max; ++ii)
            {
                IniFileReader.GetPrivateProfileString(
                    section,
                    key + string.Format("{0:D2}", ii),
                    String.Empty,
                    sb,
                    (uint)sb.Capacity,
                    System.IO.Directory.GetCurrentDirectory() + "/" + "ExcludeFile.ini");

                if (sb.ToString().Length > 0 && !(val.Contains(sb.ToString())))
                {
                    val.Add(sb.ToString());
                }
                // Clears the buffer so that the next key's result is not mixed with this one.
                sb.Length = 0;
            }
        }

        /// <summary>
        /// Reads a single key and adds at most one value, using the same empty and duplicate
        /// filtering as LoadINI.
        /// </summary>
        private static void LoadINI_Once(string section, string key, ref List<string> val)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);

            IniFileReader.GetPrivateProfileString(
                section,
                key,
                String.Empty,
                sb,
                (uint)sb.Capacity,
                System.IO.Directory.GetCurrentDirectory() + "/" + "ExcludeFile.ini");

            if (sb.ToString().Length > 0 && !(val.Contains(sb.ToString())))
            {
                val.Add(sb.ToString());
            }
            
            // バッファの初期化
            sb.Length = 0;
        }
    }
}
