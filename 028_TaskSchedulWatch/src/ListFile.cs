/*
 * Parses the watch's two text inputs. Backup_List_Read copies the names from the Task: lines of
 * the schedule file into the DataList array, and Task_Log_Check scans the scheduler log for
 * finished runs of one task in the previous hour. CheckThread calls the first once per pass and
 * the second once per listed name.
 */
using System;
using System.Text;
using System.IO;


namespace TaskSchedulWatch
{
    class ListFile
    {
        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <param name="List_Data"></param>
        /// <param name="EventStr"></param>
        /// <returns></returns>
        public bool Backup_List_Read(ref DataList List_Data, ErrorString EventStr)
        {
            try
            {
                int Backup_count = 0;
                string label1_Text=null;

                // The relative file name is opened in the application folder that OnStart makes
                // current.
                FileStream fs = new FileStream(DataList.set_file, FileMode.Open, FileAccess.Read,FileShare.ReadWrite);

                //FileStreamの長さ(byte)を取得
                int fsLen = (int)fs.Length;
                byte[] bytes = new byte[fsLen];
                fs.Read(bytes, 0, fsLen);

                fs.Close();

                string str = System.Text.Encoding.UTF8.GetString(bytes);


                StringReader reader = new StringReader(str);

                while (true)
                {
                    label1_Text = reader.ReadLine();

                    //最終行で終了
                    if (label1_Text == null) break;

                    if (label1_Text.StartsWith("Task:"))  //Task行だけ表を作る
                    {
                        // Every occurrence of Task: is removed, so Task:Nightly becomes Nightly.
                        label1_Text = label1_Text.Replace("Task:", "");

                        List_Data.BackupTask_List[Backup_count++] = label1_Text;

                        // Reading stops once 32 names are stored; a file with no Task: lines
                        // stores nothing and still returns true.
                        if (Backup_count >= DataList.wat_count)
                            break;
                    }
                }

                reader.Close();

            }
            catch (Exception exception)
            {
                RsyncModule.EventUtil.ExceptionError("BackupReplication", exception, DataList.info_error_message);
                RsyncModule.EventUtil.Error(EventStr.Source_Names, EventStr.EventID_2000[2],DataList.event_list_read_fail);

                return false;
            }

            return true;
        }


        public bool Task_Log_Check(string Unicode_log, string TaskName, ref string ExeTime)
        {
            // Log entries begin with the quoted job file name, so Nightly is looked up as
            // "Nightly.job".
            TaskName = "\"" + TaskName + ".job\"";

            string label1_Text;

            StringReader reader = new StringReader(Unicode_log);

            // 現時刻を取得
            DateTime dt = DateTime.Now;
            // 1時間前に調整
            dt = dt.AddHours(-1);
            // 文字列に変換
            string str_dt = dt.ToString("yyyy/MM/dd H:");

            // The stamp is the previous hour without a leading zero; at 9:40 it ends in " 8:", and
            // the space and colon keep hour 1 from matching 11 or 21.
            while (true)
            {
                //ファイルから始まりを検索
                label1_Text = reader.ReadLine();

                if (label1_Text == null) break;

                //taskNameのログがあったらチェック開始

                if (label1_Text.StartsWith(TaskName))
                {
                    //ファイル名の下がログ開始時刻(終了の場合もある)
                    label1_Text = reader.ReadLine();
                    if (label1_Text == null) break;

                    // The line after the name holds the time; either completion marker counts, but
                    // only runs stamped in the previous hour are judged.
                    if (label1_Text.IndexOf("完了") >= 0)
                    {
                        if (label1_Text.IndexOf(str_dt) >= 0)
                        {
                            ExeTime = label1_Text.Replace("完了", "");
                            // The status line follows. One containing (0). counts as success and
                            // scanning goes on; anything else fails the check at once, with
                            // ExeTime holding the time line minus its marker.
                            label1_Text = reader.ReadLine();
                            if (label1_Text == null) break;
                            else if (label1_Text.IndexOf("(0).") >= 0) continue;
                            else return false;
                        }
                        else continue;
                    }
                    else if (label1_Text.IndexOf("Finished") >= 0)
                    {
                        if (label1_Text.IndexOf(str_dt) >= 0)
                        {
                            //時刻の下がステータス
                            ExeTime = label1_Text.Replace("Finished", "");
                            label1_Text = reader.ReadLine();
                            if (label1_Text == null) break;
                            else if (label1_Text.IndexOf("(0).") >= 0) continue;
                            else return false;
                        }
                    }
                }
            }
            // Reaching the end of the log, with no matching run or only successful ones, counts as
            // success.
            return true;
        }
    }
}
