/*
 * Writes exclude pattern files under %SystemDrive%/cygwin/etc/exclude. Create_PtnFiles first
 * deletes the target folder, clearing read-only flags recursively so the delete can succeed, then
 * recreates it empty. It then writes one numbered .eptn file per BackupFolderPare. Each file holds
 * NUL-terminated patterns taken from the Exclude.EX_PATH entries under that pair's folder, plus
 * optional fixed names. Failures are logged through EventUtil and most are also shown in a message
 * box, with false returned to the caller.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using RsyncModule;
using LanguageXML;
using System.Windows.Forms;

namespace BralaVio
{
    class Pattern
    {
        /// <summary>
        /// Walks the directory, every file directly in it and every subdirectory, resetting
        /// read-only items to Normal so DirectoryInfo.Delete(true) does not fail on them. Resetting
        /// to Normal also drops any other attributes the item had.
        /// </summary>
        public static void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
        {
            if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
	        {
                dirInfo.Attributes = FileAttributes.Normal;
	        }
            foreach (FileInfo fi in dirInfo.GetFiles())
            {
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fi.Attributes = FileAttributes.Normal;
                }
            }
            foreach (DirectoryInfo di in dirInfo.GetDirectories())
            {
                RemoveReadonlyAttribute(di);
            }
        }

        /// <summary>
        /// 폜:pĂ[́CJg29,\tH
        /// C:\cygwin\etc\exclude\Backup\100
        /// ez\LISTߓ̃tH_p^[Ճfg̃tH_폜
        /// 66\\\LIST ̎zpw
        /// </summary>
        public static bool Delete_PtnFolder(string FolderName, CLanguage cLanguage)
        {
            string PtnFolderName = null;

            try
            {
                // The literal \exclude\Replication selects the fixed Replication folder. Any other
                // value is appended under exclude/Backup/, so "100" gives
                // %SystemDrive%/cygwin/etc/exclude/Backup/100.
                if (FolderName == @"\exclude\Replication")
                {
                    PtnFolderName = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Replication";
                }
                else 
                {
                    PtnFolderName = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Backup/" + FolderName;
                }
                // A missing folder is not an error; true is returned so the create step can go on.
                if (Directory.Exists(PtnFolderName))
                {
                    // DirectoryInfo̍쐬
                    DirectoryInfo dirInfo = new DirectoryInfo(PtnFolderName);

                    // ǂݎpĂ @
                    RemoveReadonlyAttribute(dirInfo);

                    dirInfo.Delete(true);
                }
            }
            catch (Exception e)
            {
                // exceptionω\̂ōČ
                EventUtil.ExceptionError("BackupReplication", e, 10099);

                // Logged with event id 10099 but not shown here. Create_PtnFiles shows
                // Msg_Error_34 for this case.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 쐬:pĂ[́CJg30,\tH
        /// C:\cygwin\etc\exclude\Backup\100
        /// ez\LISTp^[tH_쐬
        /// 66\\\LIST ̎zpw
        /// </summary>
        private static bool Create_PtnFolder(string FolderName, CLanguage cLanguage)
        {
            string PtnFolderName = null;

            try
            {
                // Must build the same path as Delete_PtnFolder. Set_PatternFile also places its
                // files under this path.
                if (FolderName == @"\exclude\Replication")
                {
                    PtnFolderName = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Replication";
                }
                else
                {
                    PtnFolderName = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Backup/" + FolderName;
                }
                // w肳ꂽfBNgɓ̖ق̃fBNgȂ̂ݍ邙
                if (!Directory.Exists(PtnFolderName))
                {
                    // u萔Ɨ1200
                    // Create
                    // -w肵pX̑SłfBNgEt@C쐬
                    Directory.CreateDirectory(PtnFolderName);
                }
            }
            catch (Exception e)
            {
                // exceptionω\̂ōČ
                EventUtil.ExceptionError("BackupReplication", e, 10099);

                // Unlike Delete_PtnFolder, this method reports its own failure (Msg_Error_35), so
                // Create_PtnFiles just returns false.
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_35"), cLanguage.GetLangText("Msg_Title_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }


        /// <summary>
        /// [͑́\͓̉IɍłȂȂ̂ŁA
        /// e[úxʃp^[t@C ,
        /// e[uĘAŁA񂲂p^[t@C쐬]
        /// pX̎_ŃgbvȂC
        /// vAvACAz[TZbgătH_S폜
        /// K v Cӂ̖tH_p^[  [AvACAz[T\ Ύw肷
        /// yAivACAz[ó́C
        /// t@Ci̒PʂŃp^[쐬Kv͂̂ŁC
        /// p^[t@C̒̍PʓIɍ쐬]
        /// Ύậ́C
        /// t@CʂQƂłȂ̂ଂp^[쐬̂
        /// p^[t@C̒̍PʓIɍ쐬]
        /// </summary>
        /// <param name="SetFolders">tH_pX</param>
        /// <param name="FolderName">ꏊ̖</param>
        /// <param name="FolderMakeFlag">̐̃xɃt@Cޓtꍇ̂ݗLȂ</param>
        /// <returns></returns>
        public static bool Create_PtnFiles(string FolderName,
            bool FolderMakeFlag, List<BackupFolderPare> SetFolders, CLanguage cLanguage)
        {
            // Numbers the pattern files: the first pair gets 00, the second 01, and so on.
            int ListNum = 0;

            // wt@Cꏊ̖폜
            if (!Delete_PtnFolder(FolderName, cLanguage))
            {
                // Deleting first removes files left from a previous, possibly longer list, so no
                // stale numbered file survives.
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_34"), cLanguage.GetLangText("Msg_Title_Error"),
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // wt@Cꏊ̖ؐ 
            if (!Create_PtnFolder(FolderName, cLanguage))
            {
                return false;
            }
            // ͈̓`Fbŗ͑p^[쐬
            foreach (BackupFolderPare SetPare in SetFolders)
            {
                // ListNum++ passes the current index and then advances it. The first pair that
                // fails stops the loop, leaving files already written for earlier pairs in place.
                if(!Set_PatternFile(
                    ListNum++, SetPare.m_StrMyFolderPath, FolderName, FolderMakeFlag, cLanguage))
                {
                    return false;
                }
            }
            // An empty SetFolders list still returns true, leaving just the empty folder.
            return true;
        }
        /// <summary>
        /// pW[
        /// p^[t@C쐬
        /// e[uϐ쐬
        /// 66\\\LIST ̎z
        /// 066
        /// 066 񂾃tH_C:\public\img
        /// 066 BuckupListElementN񐔂Ȃvv
        /// </summary>
        /// <param name="ListNum"></param>
        /// <param name="FolderPath"></param>
        /// <param name="FolderName"></param>
        private static bool Set_PatternFile(int ListNum,
            string FolderPath, string FolderName, bool FolderMakeFlag, CLanguage cLanguage)
        {
            // Accumulates every pattern in write order, each ended by a NUL character.
            string fileNameStr = "";
            string filePath = null;
            string UseFolder = null;
            string removePath = null;
            List<string> canPaths = new List<string>();
            List<string> ptnTemp = new List<string>();

            // ꏊ쐬ݒt@C
            // 00200
            // Œ̃tH_́C66\\\
            // FolderNamecs ێ
            if (FolderName == @"\exclude\Replication")
            {
                // The index is zero-padded to two digits: ListNum 3 gives Replication_03.eptn,
                // while 123 gives Replication_123.eptn.
                filePath = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Replication/Replication_" + 
                    String.Format("{0:D2}", ListNum) + ".eptn";
            }
            else
            {
                filePath = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/exclude/Backup/" + FolderName +
                    @"/Backup_" + String.Format("{0:D2}", ListNum) + ".eptn";
            }

            // t@C񂪂ǂC܂ސꏊpX݂̂𗘗p
            canPaths.Clear();

            // pXf[^ݒ
            int removeThePathNum = 
                FolderPath.LastIndexOf(@"\") + 1;

            // removeThePathNum is the position just past the last backslash. For C:\data\img it is
            // 8, so UseFolder becomes img. For the drive root C:\ it is 3 and equals the length,
            // so UseFolder becomes the lower-cased letter c. With no backslash it is 0 and the
            // whole path is used.
            if (FolderMakeFlag)
            {
                if ((removeThePathNum <= 3) && (removeThePathNum == FolderPath.Length))
                {
                    // h CɃLbgꍇ1ԖڂŎw
                    // CƂ͂1ԖڂňႪ
                    UseFolder = FolderPath.Substring(0, 1).ToLower();
                }
                else
                {
                    UseFolder = FolderPath.Substring(removeThePathNum, FolderPath.Length - removeThePathNum);
                }
            }
            // ͗pȂʒu
            if ((removeThePathNum <= 3) && (removeThePathNum == FolderPath.Length))
            {
                // h CɃLbgꍇ
                removePath = FolderPath;
                // For a drive root the prefix to match is C:\ itself, and FolderPath is trimmed to
                // C:. Cutting that length below then leaves each path starting with a backslash,
                // as in the non-root case.
                FolderPath = FolderPath.TrimEnd('\\');
            }
            else
            {
                // The trailing backslash makes C:\data\img match C:\data\img\tmp but not a sibling
                // such as C:\data\img2.
                removePath = FolderPath + @"\";
            }

            // Keeps each Exclude.EX_PATH entry under the folder, compared case-insensitively with
            // the current culture because the culture argument is null. Duplicates are dropped.
            foreach (string addPath in Exclude.EX_PATH)
            {
                if (addPath.StartsWith(removePath, true, null))
                {
                    if (!canPaths.Contains(addPath))
                    {
                        canPaths.Add(addPath);
                    }
                }
            }

            // cs݂񂷂
            ptnTemp.Clear();
            foreach (string canPath in canPaths)
            {
                // Cuts the folder prefix, so C:\data\img\tmp\a.txt becomes \tmp\a.txt.
                String temp = canPath.Remove(0, FolderPath.Length);
                ptnTemp.Add(temp);
            }


            // cپCpƂ༂
            foreach (string canPath in ptnTemp)
            {
                String make = canPath;
                if (FolderMakeFlag)
                {
                    // csO
                    make = Path.DirectorySeparatorChar + UseFolder + make;
                }
                // Slashes are swapped before escaping so the added backslashes survive. Then [, ],
                // * and ? each get a backslash, so \img\a[1].txt ends as /img/a\[1\].txt.
                make = make.Replace(@"\", @"/");
                make = make.Replace(@"[", @"\[");
                make = make.Replace(@"]", @"\]");
                make = make.Replace(@"*", @"\*");
                make = make.Replace(@"?", @"\?");

                // Each pattern ends with NUL (0x00) instead of a newline.
                fileNameStr = fileNameStr + make + (char)0x00;
            }


            // Names in Exclude.EX_FILES are added as given, with no slash swap or escaping.
            if (Exclude.EX_DS_SOTRE)
            {
                foreach (string file in Exclude.EX_FILES)
                {
                    fileNameStr = fileNameStr + file + (char)0x00;
                }
            }


            // Adds two fixed patterns: names starting with ._ and the name Icon followed by a
            // carriage return (0x0d). The * here is left unescaped.
            if (Exclude.EX_RESOURCE)
            {
                fileNameStr = fileNameStr + @"._*" + (char)0x00;
                fileNameStr = fileNameStr + @"Icon" + (char)0x0d + (char)0x00;
            }

            try
            {
                // t@C쐬 [2004/12/07
                Byte[] fileNameBytes = Encoding.UTF8.GetBytes(fileNameStr);
                // Encoding.UTF8.GetBytes emits no byte-order mark, so the file holds only the
                // pattern bytes.
                int length = fileNameBytes.Length;

                // FileMode.Create truncates an existing file with the same name.
                FileStream fileNameTxt = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                fileNameTxt.Write(fileNameBytes, 0, length);
                fileNameTxt.Close();
                
            }
            catch (Exception e)
            {
                // exceptionω\̂ōČ
                EventUtil.ExceptionError("BackupReplication", e, 10099);

                MessageBox.Show(cLanguage.GetLangText("Msg_Error_33"), cLanguage.GetLangText("Msg_Title_Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Logged with id 10099 and shown as Msg_Error_33. Returning false stops
                // Create_PtnFiles at this pair.
                return false;
            }
            return true;
        }

    }
}
