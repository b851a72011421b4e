/*
 * Plain data holders for backup settings. BackupTask carries schedule, credential and rsync-option
 * fields for one task, plus a list of BackupFolderPare entries. Each BackupFolderPare pairs a
 * local folder path with the host name it is sent to. Neither type validates or computes anything.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// o̓t@C
/// </summary>
namespace BralaVio
{
    public class BackupTask
    {
       // taskmode
       // 0 æð
       // 1 
       public string batFile;
       public string passWord;
       public string userName;
       public string TaskName;
       public int TaskMode;
       public short ExecuteHour;
       public short ExecuteMinute;
       public short Day_interval;
       public short Week_interval;
       /// <summary>
       /// Fixed at 7 entries, and Execute_Month at 12, so code indexing them must stay within those
       /// sizes. Nothing here keeps them in step with the matching _bit fields.
       /// </summary>
       public bool[] Execute_Week = new bool[7];
       public short Execute_Week_bit;
       public bool[] Execute_Month = new bool[12];
       public bool Month_Exe_interval;
       public short Month_Exe_Days;
       public short Week_Index;
       public short Week_Rows;
       public short Execute_Month_bit;
       public DateTime Start_Day;
       public DateTime Save_Day;
       /// <summary>
       /// Created empty so callers can Add without a null check.
       /// </summary>
       public List<BackupFolderPare> tasklist = new List<BackupFolderPare>();

       public int RsyncMode;
       public bool Rsync_Fol;
       public bool Rsync_Log;
       public bool Rsync_SSL;
       public bool Rsync_ZIP;
       public bool Rsync_Err;
       public bool Rsync_Ins;
    }
    /// <summary>
    ///  pair|C^
    /// </summary>
    public class BackupFolderPare
    {
        /// <summary>
        /// M
        /// </summary>
        public string m_StrMyFolderPath;
        /// <summary>
        /// M
        /// </summary>
        public string m_StrSendHostName;

        /// <summary>
        /// R|[lgƐ
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="Reciver"></param>
        public BackupFolderPare(string Sender, string Reciver)
        {
            // Sender becomes the folder path that Pattern.Set_PatternFile later reads for exclude
            // entries. Reciver is only stored.
            m_StrMyFolderPath = Sender;
            m_StrSendHostName = Reciver;
        }
    }
}
