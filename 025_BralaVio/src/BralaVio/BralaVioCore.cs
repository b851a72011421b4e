/*
 * Manages backup tasks. It keeps the folder-pair list, writes a one-line .bat file per task that
 * starts BackupTaskSync.exe with the task name, and registers or removes the matching Windows
 * scheduled task. It also converts between the conf record (DataList.BackupList, which stores
 * modes as strings) and BackupTask (which stores modes as numbers). TaskList_Read and
 * Set_BackupList are inverse mappings, so a string or code added to one must be added to the
 * other. Make_TaskFile sets batFile to the same path Make_batFile writes to, so the .bat is
 * expected to be created for the task name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using RsyncModule;
using LanguageXML;

namespace BralaVio
{
    // 共通ロジック
    internal class BralaVioCore
    {
        /// <summary>
        /// Holds the BackupTask most recently passed to Make_batFile or Make_TaskFile; each call
        /// overwrites it before setting batFile.
        /// </summary>
        private BackupTask m_DataObj;                       // 割り当て処理
        /*************************
         *  各フォルダペア
         */
        private List<BackupFolderPare> m_BackupFolderPareList;  // バックアップフォルダ設定リスト

        /// <summary>
        /// Returns a new list holding the stored pairs, so callers can add or remove entries
        /// without changing m_BackupFolderPareList.
        /// </summary>
        public List<BackupFolderPare> BackupFolderPareList
        {
            get
            {
                List<BackupFolderPare> results = new List<BackupFolderPare>() { };
                results.AddRange(m_BackupFolderPareList);
                return results;
            }
        }
        /// <summary>
        /// Replaced with a fresh DataList by the constructor and by each Register call, so it never
        /// keeps state between those calls.
        /// </summary>
        DataList Set_Data;
        /*************************
         *  多言語設定
         */
        private CLanguage cLanguage;
        /// <summary>
        /// Write-only. Each DataList created afterwards receives this value. The constructor's
        /// DataList is built before this setter can run, so it gets whatever cLanguage holds at
        /// construction.
        /// </summary>
        public CLanguage m_cLanguage { set { cLanguage = value; } }

        //
        /// コンストラクタ
        //
        public BralaVioCore()
        {
            // 各リストの初期化
            m_BackupFolderPareList = new List<BackupFolderPare>();
            // FileCheck runs at construction, so the conf handling in DataList happens as soon as
            // the core object exists.
            Set_Data = new DataList(cLanguage);
            //受け取ったリストの情報をConfファイルへ書き込む
            Set_Data.FileCheck();
        }
        //
        /// バックアップ先フォルダ設定のリストへの登録
        //
        /// <param name="list">バックアップフォルダ設定リスト</param>
        public bool RegisterBackupFolderListCheck(List<BackupFolderPare> list)
        {
            // Only validates the pairs through WindowsPath_Check. The stored list is left
            // unchanged, so call RegisterBackupFolderList afterwards to store them.
            Set_Data = new DataList(cLanguage);  // 共通ロジック
            if (!Set_Data.WindowsPath_Check(list))
            {
                return false;//エラー有り
            }
            return true;
        }
        //
        /// バックアップ先フォルダ設定のリストへの登録
        //
        /// <param name="list">バックアップフォルダ設定リスト</param>
        public void RegisterBackupFolderList(List<BackupFolderPare> list)
        {
            // A new DataList is made here as well, so FileCheck below runs with the current
            // cLanguage.
            Set_Data = new DataList(cLanguage);                         // 共通ロジック
            // リスト全て削除
            m_BackupFolderPareList.Clear();
            // Replaces the contents entirely and keeps the caller's order. Duplicate pairs in the
            // input are stored as given.
            m_BackupFolderPareList.AddRange(list);
            Set_Data.FileCheck();
        }

        /// <summary>
        /// Only tests whether the scheduler's .job file exists. For example, task "Daily" checks
        /// Windows_Path() + "/Tasks/Daily.job".
        /// </summary>
        public bool TaskName_Cheker(string TaskName)
        {
            string taskfile = DataList.Windows_Path() + "/Tasks/" + TaskName + ".job"; //指定したタスクファイルを指定
            if (File.Exists(taskfile))
            {
                return true;
            }
            return false;
        }

        public void Delete_TaskFile(string TaskName)
        {
            // The scheduled task and the .bat file are removed independently, so either one may
            // already be missing without affecting removal of the other.
            TaskScheduler detask = new TaskScheduler();
            if (TaskName_Cheker(TaskName))
            {
                //タスクスケジューラからスケジュールを削除
                detask.DeleteTask(TaskName);
            }
            // .batファイル削除
            string batfile = DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication/bat/" + TaskName + ".bat";
            // The .bat path must match the one built in Make_batFile and Make_TaskFile, otherwise
            // the file is left behind.
            if (File.Exists(batfile))
            {
                File.Delete(batfile);
            }
        }
        //総コマンドの作成----------------------------------------------
        public bool Make_batFile(BackupTask DataObj)
        {
            // 連絡用の構造体と連携
            m_DataObj = DataObj;
            // バッチファイル生成
            m_DataObj.batFile = DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication/bat/" + m_DataObj.TaskName + ".bat";
            //一つ下の階層のbatファイルを呼び出す
            String StrBat = "\"" + DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication/BackupTaskSync.exe\"" + " " + "\"" + m_DataObj.TaskName + "\"";
            //ShiftJISにコードを変更
            byte[] strByteData = System.Text.Encoding.Default.GetBytes(StrBat);
            // The file receives exactly these bytes: one line with no trailing newline. For task
            // "Daily" it reads
            // "<ProgramFiles>/ExampleVendor/WSUtil/Backup_Replication/BackupTaskSync.exe" "Daily".
            // Both parts are quoted so that spaces in the path or the name survive.
            int strByteCount = strByteData.Length;
            // Encoding.Default is the system's default code page, so a task name outside that code
            // page is written as replacement characters.
            try
            {
                // FileMode.Create truncates an existing .bat, so regenerating a task always
                // overwrites its previous command.
                FileStream strFileStream = new FileStream(m_DataObj.batFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                strFileStream.Write(strByteData, 0, strByteCount);
                strFileStream.Close();
                return true;
            }
            catch (Exception e)
            {
                // Any I/O failure is logged to the event log under source "BackupReplication" with
                // ID 10099, and the caller gets false instead of an exception.
                RsyncModule.EventUtil.ExceptionError("BackupReplication", e, 10099);
                return false;
            }
        }
        //総タスクの作成----------------------------------------------
        public bool Make_TaskFile(BackupTask DataObj)
        {
            // 連絡用の構造体と連携
            m_DataObj = DataObj;
            // Registration goes through TaskScheduler, with one method per schedule type.
            TaskScheduler schedule = new TaskScheduler();

            // バッチファイルのパス取得
            m_DataObj.batFile = DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication/bat/" + m_DataObj.TaskName + ".bat";

            // An existing job with the same name is deleted first, so re-saving a task replaces
            // its schedule rather than adding a second one.
            if (TaskName_Cheker(m_DataObj.TaskName))
            {
                //タスクスケジューラからスケジュールを削除
                schedule.DeleteTask(m_DataObj.TaskName);
            }
            // TaskMode codes match TaskList_Read: 0 day, 1 week, 2 month, 3 once, 4 run now. A
            // value outside 0–4 schedules nothing but still reaches return true.
            switch (m_DataObj.TaskMode)
            {
                case 0://０
                    schedule.Task_Day(m_DataObj);
                    break;
                case 1://１
                    schedule.Task_Week(m_DataObj);
                    break;
                case 2://２
                    // Month_Exe_interval false means fixed day-of-month scheduling
                    // (Month_Exe_Days). True means the nth-weekday form (Week_Index and
                    // Week_Rows).
                    if (!m_DataObj.Month_Exe_interval)
                    {
                        schedule.Task_Month_One(m_DataObj);
                    }
                    else
                    {
                        schedule.Task_Month_Interval(m_DataObj);
                    }
                    break;
                case 3://３
                    schedule.Task_One(m_DataObj);
                    break;
                case 4://４
                    schedule.Task_Run(m_DataObj);
                    // After Task_Run the thread waits one second before returning.
                    Thread.Sleep(1000);
                    break;
            }
            // Returns true on every path, so a caller cannot detect a scheduling failure from this
            // value.
            return true;
        }
        //コンフ読み込み---------------------------------
        public bool TaskList_Read(ref BackupTask DataObj, String TaskName)
        {
            // Reads the conf again on each call and scans the first 32 entries of BackupTask_List,
            // taking the first entry whose TaskName equals the argument exactly.
            int i = 32;
            //conf呼び出し
            DataList cSub = new DataList(cLanguage);
            cSub.Backup_List_Read(false);
            //タスクリストの項目検索
            for (i = 0; i < 32; i++)
            {
                //confから取り出す
                if (cSub.BackupTask_List[i].TaskName == TaskName)
                {
                    break;
                }
            }
            //confから一致するタスク名が無かった時
            if (i >= 32)
            {
                // No entry among the 32 matched, and DataObj is left untouched.
                return false;//エラー有り
            }
            //TaskName
            DataObj.TaskName = cSub.BackupTask_List[i].TaskName;
            //開始日
            DataObj.Start_Day = DateTime.Parse(cSub.BackupTask_List[i].Start_Date);
            //実行時間
            String hour = cSub.BackupTask_List[i].Execute_Time.Substring(0, 2);
            // Execute_Time is read as "HH:mm" by fixed positions. For example, "09:05" gives hour
            // "09" → 9 and minute "05" → 5, which is the format Set_BackupList writes.
            String min = cSub.BackupTask_List[i].Execute_Time.Substring(3, 2);
            DataObj.ExecuteHour = Int16.Parse(hour);
            DataObj.ExecuteMinute = Int16.Parse(min);
            //スケジュールモード２６パターン+now実行
            switch (cSub.BackupTask_List[i].Schedul_Mode)
            {
                // An unrecognised Schedul_Mode matches no case, so TaskMode keeps whatever value
                // DataObj already had and reading continues.
                case "Day_Interval"://０
                    DataObj.TaskMode = 0;
                    DataObj.Day_interval = (short)cSub.BackupTask_List[i].Day_Interval;
                    break;
                case "Week_Interval"://１
                    DataObj.TaskMode = 1;
                    DataObj.Week_interval = (Int16)cSub.BackupTask_List[i].Week_Interval;
                    DataObj.Execute_Week = cSub.BackupTask_List[i].Week_flag;
                    break;
                case "Month_Interval"://２
                    DataObj.TaskMode = 2;
                    // Because DataObj is passed by ref, fields set before any later return false
                    // stay changed in the caller's object.
                    DataObj.Month_Exe_interval = cSub.BackupTask_List[i].Month_Interva;
                    DataObj.Execute_Month = cSub.BackupTask_List[i].Month_flag;
                    //ON OFFで判断
                    if (!DataObj.Month_Exe_interval)
                    {
                        DataObj.Month_Exe_Days = (Int16)cSub.BackupTask_List[i].Month_Exe_Day;
                    }
                    else
                    {
                        // Encoded as "<ordinal>@<weekday>" by Set_BackupList. For example,
                        // "2nd@Wed" gives Week_Index 2 and Week_Rows 8.
                        String mem = cSub.BackupTask_List[i].Month_Num_Week;
                        if (mem.StartsWith("1st"))
                        {
                            // Week_Index 1–4 is the first to fourth week of the month, and 5
                            // ("Fin") is the last.
                            DataObj.Week_Index = 1;
                        }
                        else if (mem.StartsWith("2nd"))
                        {
                            DataObj.Week_Index = 2;
                        }
                        else if (mem.StartsWith("3rd"))
                        {
                            DataObj.Week_Index = 3;
                        }
                        else if (mem.StartsWith("4th"))
                        {
                            DataObj.Week_Index = 4;
                        }
                        else if (mem.StartsWith("Fin"))
                        {
                            DataObj.Week_Index = 5;
                        }
                        else
                        {
                            return false;
                        }
                        // IndexOf > 0 requires the weekday text to appear after the start of the
                        // string; the ordinal prefix always occupies position 0.
                        if (mem.IndexOf("Sun") > 0)
                        {
                            // Week_Rows is a single-bit weekday flag running from Sunday = 1 to
                            // Saturday = 64, doubling each day.
                            DataObj.Week_Rows = 1;
                        }
                        else if (mem.IndexOf("Mon") > 0)
                        {
                            DataObj.Week_Rows = 2;
                        }
                        else if (mem.IndexOf("Tues") > 0)
                        {
                            DataObj.Week_Rows = 4;
                        }
                        else if (mem.IndexOf("Wed") > 0)
                        {
                            DataObj.Week_Rows = 8;
                        }
                        else if (mem.IndexOf("Thurs") > 0)
                        {
                            DataObj.Week_Rows = 16;
                        }
                        else if (mem.IndexOf("Fri") > 0)
                        {
                            DataObj.Week_Rows = 32;
                        }
                        else if (mem.IndexOf("Sat") > 0)
                        {
                            DataObj.Week_Rows = 64;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    break;
                case "Once_execute"://３
                    DataObj.TaskMode = 3;
                    break;
                case "Now_execute"://４
                    DataObj.TaskMode = 4;
                    break;
            }
            //----------------------------------------
            //rsyncモード取得
            switch (cSub.BackupTask_List[i].Rsync_Mode)
            {
                // Unlike the schedule mode, an unknown Rsync_Mode string makes the whole read
                // fail.
                case "Normal_Backup"://通常バックアップ
                    DataObj.RsyncMode = 0;
                    break;
                case "Overwrite_Inc"://差分上書き
                    DataObj.RsyncMode = 1;
                    break;
                case "Overwrite_Diff"://差分統合
                    DataObj.RsyncMode = 2;
                    break;
                default:
                    return false;
            }
            //rsync各種設定参照
            DataObj.Rsync_ZIP = cSub.BackupTask_List[i].ZIP_Sender;
            DataObj.Rsync_SSL = cSub.BackupTask_List[i].SSL_Sender;
            DataObj.Rsync_Log = cSub.BackupTask_List[i].LogFile_Create;
            DataObj.Rsync_Ins = cSub.BackupTask_List[i].All_Overwrite;
            DataObj.Rsync_Fol = cSub.BackupTask_List[i].Host_Folder_Create;
            DataObj.Rsync_Err = cSub.BackupTask_List[i].Error_Retry;
            //フォルダパス
            List<BackupFolderPare> cFolder = new List<BackupFolderPare>();
            int j;
            // Folder pairs are rebuilt by index from the two parallel arrays, so My_Folder_Path[j]
            // and Send_Host_Name[j] must belong to the same pair.
            for (j = 0; j < cSub.BackupTask_List[i].Folder_count; j++)
            {
                String WinP = cSub.BackupTask_List[i].My_Folder_Path[j];
                String RsyP = cSub.BackupTask_List[i].Send_Host_Name[j];
                cFolder.Add(new BackupFolderPare(WinP, RsyP));
            }
            // The list is rebuilt fresh on each read, so it holds only the pairs in the conf
            // entry.
            DataObj.tasklist = cFolder;
            //読み込み終了
            return true;
        }
        /// <summary>
        /// Fills a conf record from a BackupTask, the inverse of TaskList_Read. A false return
        /// leaves the record partly filled, since it is passed by ref.
        /// </summary>
        public bool Set_BackupList(ref DataList.BackupList BackupTask_List, BackupTask DataObj)
        {
            String mem;
            int i;
            // タスク名を代入
            BackupTask_List.TaskName = null;
            BackupTask_List.Rsync_Mode = null;
            BackupTask_List.Schedul_Mode = null;
            BackupTask_List.TaskName = DataObj.TaskName;
            // In .NET custom formats "/" is the current culture's date separator, so the stored
            // text depends on the system culture.
            BackupTask_List.Start_Date = DataObj.Start_Day.ToString("yyyy/MM/dd");
            // Save_Date is written here but TaskList_Read does not read it back into the
            // BackupTask.
            BackupTask_List.Save_Date = DataObj.Save_Day.ToString("yyyy/MM/dd");
            // The "00" format pads to two digits, for example 9 and 5 → "09:05", matching the
            // fixed-position parsing in TaskList_Read.
            BackupTask_List.Execute_Time = DataObj.ExecuteHour.ToString("00") + ":" + DataObj.ExecuteMinute.ToString("00");
            switch (DataObj.TaskMode)
            {
                case 0:
                    BackupTask_List.Schedul_Mode = "Day_Interval";
                    BackupTask_List.Day_Interval = DataObj.Day_interval;
                    break;
                case 1:
                    BackupTask_List.Schedul_Mode = "Week_Interval";
                    BackupTask_List.Week_Interval = DataObj.Week_interval;
                    BackupTask_List.Week_flag = DataObj.Execute_Week;
                    break;
                case 2:
                    BackupTask_List.Schedul_Mode = "Month_Interval";
                    BackupTask_List.Month_Interva = DataObj.Month_Exe_interval;
                    BackupTask_List.Month_flag = DataObj.Execute_Month;
                    if (!DataObj.Month_Exe_interval) //N目の日曜日
                    {
                        BackupTask_List.Month_Exe_Day = DataObj.Month_Exe_Days;
                    }
                    else
                    {
                        // Concatenating onto a null string in C# behaves like concatenating onto
                        // "", so the first += yields just the ordinal.
                        mem = null;
                        switch (DataObj.Week_Index)
                        {
                            case 1:
                                mem += "1st";
                                break;
                            case 2:
                                mem += "2nd";
                                break;
                            case 3:
                                mem += "3rd";
                                break;
                            case 4:
                                mem += "4th";
                                break;
                            case 5:
                                mem += "Fin";
                                break;
                            default:
                                return false;
                        }
                        // The "@" separator places the weekday after the ordinal, giving for
                        // example "Fin@Sat" for the last Saturday.
                        mem += "@";
                        // Only single-bit values 1–64 are accepted, so a combination of several
                        // weekdays returns false here.
                        switch (DataObj.Week_Rows)
                        {
                            case 1:
                                mem += "Sun";
                                break;
                            case 2:
                                mem += "Mon";
                                break;
                            case 4:
                                mem += "Tues";
                                break;
                            case 8:
                                mem += "Wed";
                                break;
                            case 16:
                                mem += "Thurs";
                                break;
                            case 32:
                                mem += "Fri";
                                break;
                            case 64:
                                mem += "Sat";
                                break;
                            default:
                                return false;
                        }
                        BackupTask_List.Month_Num_Week = mem;
                    }
                    break;
                case 3:
                    BackupTask_List.Schedul_Mode = "Once_execute";
                    break;
                case 4:
                    BackupTask_List.Schedul_Mode = "Now_execute";
                    break;
            }

            //----モード---------
            switch (DataObj.RsyncMode)
            {
                // Mode codes and strings must stay in sync with the switch in TaskList_Read, or a
                // saved task cannot be read back.
                case 0:
                    BackupTask_List.Rsync_Mode = "Normal_Backup";
                    break;
                case 1:
                    BackupTask_List.Rsync_Mode = "Overwrite_Inc";
                    break;
                case 2:
                    BackupTask_List.Rsync_Mode = "Overwrite_Diff";
                    break;
                default:
                    return false;
            }
            //rsync各種設定参照
            BackupTask_List.ZIP_Sender = DataObj.Rsync_ZIP;
            BackupTask_List.SSL_Sender = DataObj.Rsync_SSL;
            BackupTask_List.LogFile_Create = DataObj.Rsync_Log;
            BackupTask_List.All_Overwrite = DataObj.Rsync_Ins;
            BackupTask_List.Host_Folder_Create = DataObj.Rsync_Fol;
            BackupTask_List.Error_Retry = DataObj.Rsync_Err;
            //--------------------
            i = 0;
            // Both arrays are sized to the current pair count, replacing any previous arrays and
            // their length in the record.
            BackupTask_List.Folder_count = DataObj.tasklist.Count;
            BackupTask_List.My_Folder_Path = new String[BackupTask_List.Folder_count];
            BackupTask_List.Send_Host_Name = new String[BackupTask_List.Folder_count];
            foreach (BackupFolderPare ByData in DataObj.tasklist)
            {
                // The pair's local path and its send-host string go to the same index i, keeping
                // the two arrays aligned for TaskList_Read.
                BackupTask_List.My_Folder_Path[i] = ByData.m_StrMyFolderPath;
                BackupTask_List.Send_Host_Name[i] = ByData.m_StrSendHostName;
                i++;
                if (BackupTask_List.Folder_count < i)
                {
                    break;
                }
            }
            // Reached only when both the schedule encoding and the rsync mode were recognised.
            return true;

        }
    }
}
