/*
 * Runs the service's worker loop: once a second it tests a flag raised by the service timer, and
 * on each request it reloads the task names from the schedule file, reads the scheduler log as
 * UTF-16 text and logs event 2000 for every listed task whose previous-hour run ended without a
 * success status. The public flags are its only link to Service, which sets both before starting
 * the thread and clears thread_flag to end the loop.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;

namespace TaskSchedulWatch
{
    class CheckThread          
    {
        public bool thread_flag;
        public bool Log_Read_flag;

        public DataList Thre_Data = new DataList();


        /// <summary>
        /// スレッドが回す処理
        /// </summary>
        public void Read_Task_Log()
        {

            String unicode_log  = null;
            // This local instance, not the field of the same name, receives the task names and is
            // reused by every pass.
            DataList Thre_Data = new DataList();
                        
            ListFile ListFile = new ListFile();
            ErrorString EventStr = new ErrorString();

            String locate_path;
            locate_path = DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication/err/TaskScheduleWatch.xml";

            // The relative path names the same file as locate_path because OnStart has already
            // made the application folder the current directory.
            if (!File.Exists("err/TaskScheduleWatch.xml"))
            {
                EventStr.XML_Open_Error(locate_path);
                thread_flag = false;    //このスレッドを返す
            }

            if (!EventStr.XML_Reader(locate_path))
            {
                //スレッドを抜ける処理が書けない
                System.Environment.Exit(-1);
            }

            while (thread_flag)
            {
                Thread.Sleep(1000);
                //アクションタイミング待ち 起こされるまで待つ

                if (Log_Read_flag)
                {
                    // Clearing the flag before the work lets a request raised during a slow pass
                    // trigger one more pass.
                    Log_Read_flag = false;
                    //----------------------------------------------
                    // 設定ファイル読み込み(BackupSchedule.bptl)
                    //----------------------------------------------
                    if (ListFile.Backup_List_Read(ref Thre_Data, EventStr))
                    {
                        try
                        {
                            //----------------------------------------------
                            // ログ取り出し
                            //----------------------------------------------

                            string Locate_path = Thre_Data.Schedul_log_Path();
                            // With SystemRoot set to C:\Windows this gives
                            // C:\Windows\Tasks\SchedLgU.Txt, the Tasks folder 025 reads too.
                            Locate_path = Locate_path + DataList.task_log_path;

                            FileStream fs = new FileStream(Locate_path , FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                            //FileStreamの長さ(byte)を取得
                            int fsLen = (int)fs.Length;
                            byte[] bytes = new byte[fsLen];
                            fs.Read(bytes, 0, fsLen);

                            fs.Close();

                            unicode_log = System.Text.Encoding.Unicode.GetString(bytes);  
                        }

                        catch( Exception exception )
                        {
                            RsyncModule.EventUtil.ExceptionError(EventStr.Source_Names, exception, DataList.info_error_message);
                            RsyncModule.EventUtil.Error(EventStr.Source_Names, EventStr.EventID_2000[1],DataList.event_log_fail);
                            // A failed log read skips the whole pass, so no task is checked until
                            // the next request.
                            continue;
                        }
                        //----------------------------------------------
                        // ログの表示
                        //----------------------------------------------
                        for (int i = 0; i < DataList.wat_count; i++)
                        {
                            String extime = "";
                            // Names fill the array from index 0 without gaps, so the first null
                            // slot ends the list.
                            if (Thre_Data.BackupTask_List[i] == null) break;
                            else if (!ListFile.Task_Log_Check(unicode_log, Thre_Data.BackupTask_List[i], ref extime))
                            {
                                
                                // The text is entry 0 of the 2000 series, followed by the task
                                // name and the time line that Task_Log_Check returned.
                                RsyncModule.EventUtil.Error(EventStr.Source_Names, EventStr.EventID_2000[0] + "\r\nTaskName:" + Thre_Data.BackupTask_List[i]+ "\r\nExeTime:" + extime, DataList.event_exe_fail);
                            }
                        }
                    }
                }
            }
        }
    }
}
