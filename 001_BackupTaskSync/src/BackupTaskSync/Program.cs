/*
 * Runs one named backup task: it loads event message strings from an XML file, reads the task's
 * folder pairs from the backup list, and syncs each pair in order with a generated rsync command,
 * retrying failed attempts. Outcomes go to the Windows event log, to an optional per-task log file
 * and, through ErrorNotify, to the dashboard. A task that fails is added to the failed-task list.
 * A listed task that later completes every pair is reported as recovered. Setup and command errors
 * end with Environment.Exit(-1), a failed sync returns 1 and success returns 0.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Diagnostics;

using RsyncModule;

namespace BackupTaskSync
{
    class Program
    {
        /// <summary>
        /// Main
        /// </summary>
        /// <param name="args">[0]=TaskName</param>
        static int Main(string[] args)
        {
            string path;
            bool retry_flg;

            DateTime sys_date_time;

            Rsync Rs = new Rsync();
            DataList Dl = new DataList();
            ComCreate Comc = new ComCreate();
            ListFile List_File = new ListFile();
            RsyncModule.ErrorString Error_String = new ErrorString();

            int task_no = 0;



            // The message strings are checked for before anything else, so these first failures
            // are reported by ErrorString itself rather than through EventUtil.
            path = DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication/err/BackupTaskSync.xml";
            if (System.IO.File.Exists(path) == false)
            {
                Error_String.XML_Open_Error(path);
                Environment.Exit(-1);
            }


            // Every later event log call takes its text and source from the tables loaded here, so
            // they cannot be used if reading fails.
            if (Error_String.XML_Reader(path) == false)
            {
                Environment.Exit(-1);
            }
            Rs.FolderPare = 0;

            // Exactly one argument is accepted, the task name; zero or extra arguments end the
            // run.
            if (args.Length != 1)
            {
                EventUtil.Error(Error_String.Error_Source_Names, Error_String.EventID_0000[25] + "\r\nTaskName-Error", 25);
                Environment.Exit(-1);
            }

            Rs.Task_name = args[0];
            if (Directory.Exists(DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication") == false)
            {
                EventUtil.Error(Error_String.Error_Source_Names, Error_String.EventID_0000[33] + DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication", 33);
                Environment.Exit(-1);
            }

            // The working directory is set to the install folder before the list and settings are
            // read below.
            Directory.SetCurrentDirectory(DataList.ProgramFiles_Path() + "/ExampleVendor/WSUtil/Backup_Replication");

            // Each helper gets its own copy of the loaded messages, so these calls must follow
            // XML_Reader.
            List_File.xml_copy(Error_String);
            Comc.xml_copy(Error_String);
            Rs.xml_copy(Error_String);
            // Taken once, so every log and command in this run shares one timestamp.
            sys_date_time = DateTime.Now;

            retry_flg = false;

            // Fills Dl with the task's folder pairs and options and sets task_no, both through
            // ref. On failure the task goes into the failed list, and a log file is written only
            // when logging is on and error text was collected.
            if (List_File.Backup_List_Read(ref Dl, Rs.Task_name, retry_flg, ref Rs.error_log, ref task_no) == false)
            {
                // In each failure path, ErrorTaskList_Write runs only when this check returns
                // true, so a task already listed is not written again.
                if (List_File.ErrorTaskList_check(Rs.Task_name, retry_flg, ref Rs.error_log) == true)
                {
                    List_File.ErrorTaskList_Write(Rs.Task_name, retry_flg, ref Rs.error_log);
                }


                if (Dl.Replication_List.LogFile_Create == true)
                {
                    // The first pair's source folder serves as the log location when no pair has
                    // been chosen.
                    Rs.log_path = Dl.Replication_List.My_Folder_Path[0];
                    if (Rs.error_log.Length > 0)
                    {
                        Rs.Start_Log_Creat(0, sys_date_time);
                        Rs.End_Log_Creat(sys_date_time);
                    }
                }
                Environment.Exit(-1);
            }

            // Task already in the failed list (an earlier run failed): a recovery is reported for it once every pair
            // succeeds (BackupError with true).
            bool recovery_flg = false;
            // A false result marks the task as already listed, so a full success at the end sends
            // the recovered notice.
            if (List_File.ErrorTaskList_check(Rs.Task_name, retry_flg, ref Rs.error_log) == false)
            {
                recovery_flg = true;
            }

            string eventlogmsg;
            eventlogmsg = "BackupTask [" + Rs.Task_name + "] Started" + "\r\n";
            // Lists every pair in one Information entry; pair index 0 prints as "No.01".
            for (int i = 0; i < Dl.list_lim; i++)
            {
                eventlogmsg = eventlogmsg + "No." + (i + 1).ToString("00") + "[Original]" + Dl.Replication_List.My_Folder_Path[i];
                eventlogmsg = eventlogmsg + " -> " + "[Destination]" + Dl.Replication_List.Send_Host_Name[i] + "\r\n";
            }
            EventLog.WriteEntry(Error_String.Source_Names, eventlogmsg, EventLogEntryType.Information, 10000);

            // Must run before the pair loop, which reads MaxRetry and RetryInterval.
            RsyncSetting.RsyncSetting_Initialize(Error_String);

            // When retry is disabled and the task is already in the failed list, it logs, reports an
            // error and exits without syncing anything.
            if (Dl.Replication_List.Error_Retry == false && List_File.ErrorTaskList_check(Rs.Task_name, retry_flg, ref Rs.error_log) == false)
            {
                if (Dl.Replication_List.LogFile_Create == true)
                {
                    Rs.log_path = Dl.Replication_List.My_Folder_Path[0];
                    if (Rs.error_log.Length > 0)
                    {
                        Rs.Start_Log_Creat(0, sys_date_time);
                        Rs.End_Log_Creat(sys_date_time);
                    }
                }

                eventlogmsg = "BackupTask [" + Rs.Task_name + "]  do not retry\r\n";
                EventLog.WriteEntry(Error_String.Source_Names, eventlogmsg, EventLogEntryType.Information, 10005);

                ErrorNotify.BackupError(false, task_no);
                Environment.Exit(-1);
            }

            // Each pair gets its own command string; on a build failure, Rsync_command returns one
            // of five marker strings instead of a command.
            string command = null;

            for (int folder_pare = 0; folder_pare < Dl.list_lim; folder_pare++)
            {
                eventlogmsg = "BackupTask [" + Rs.Task_name + "] No."
                            + (folder_pare + 1).ToString("00")
                            + " StartTime:" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ff")
                            + "\r\n[Original]" + Dl.Replication_List.My_Folder_Path[folder_pare] + " -> [Destination]" + Dl.Replication_List.Send_Host_Name[folder_pare];
                EventLog.WriteEntry(Error_String.Source_Names, eventlogmsg, EventLogEntryType.Information, 10003);


                command = Comc.Rsync_command(Dl.Replication_List, folder_pare, sys_date_time, Rs.Task_name, ref Rs.error_log);
                // Set before Rsync_Execute so this pair's output goes beside its own source
                // folder.
                Rs.log_path = Dl.Replication_List.My_Folder_Path[folder_pare];


                // Any exact match with a marker string stops the whole task before any sync is
                // attempted for this pair.
                bool err_flg = false;
                err_flg |= "Error_ls_sonar" == command;
                err_flg |= "Not_Find_HostIP" == command;
                err_flg |= "Not_Find_Pass" == command;
                err_flg |= "Not_Find_File" == command;
                err_flg |= "Not_Find_PutternFile" == command;



                if (true == err_flg)
                {
                    if (List_File.ErrorTaskList_check(Rs.Task_name, retry_flg, ref Rs.error_log) == true)
                    {
                        List_File.ErrorTaskList_Write(Rs.Task_name, retry_flg, ref Rs.error_log);
                    }

                    if (Dl.Replication_List.LogFile_Create == true && Rs.error_log.Length > 0)
                    {
                        Rs.Start_Log_Creat(0, sys_date_time);
                        Rs.End_Log_Creat(sys_date_time);
                    }
                    eventlogmsg = "BackupTask [" + Rs.Task_name + "]  error command :" + command + "\r\n";
                    EventLog.WriteEntry(Error_String.Source_Names, eventlogmsg, EventLogEntryType.Information, 10006);

                    ErrorNotify.BackupError(false, task_no);
                    // Pairs already synced in this run stay synced; the run ends here with -1.
                    Environment.Exit(-1);
                }

                bool state_flg = true;
                // The number of attempts is MaxRetry + 1; for example, MaxRetry 2 allows attempts
                // 0, 1 and 2, and the first success ends the loop.
                for (int retry_count = 0, retry_max = (RsyncSetting.MaxRetry + 1); retry_count < retry_max; retry_count++)
                {
                    // Rs is told which pair it is working on before each attempt, and retry_count
                    // tells Rsync_Execute which attempt it is making.
                    Rs.FolderPare = folder_pare;
                    state_flg = Rs.Rsync_Execute(command, retry_count, Dl.Replication_List.LogFile_Create, Dl.Replication_List.SSL_Sender, Dl.Replication_List, sys_date_time);
                    if (state_flg == true)
                    {
                        break;
                    }
                    // After each failed attempt a fresh one-shot timer blocks for RetryInterval
                    // seconds (30 gives 30000 ms). This includes the last attempt, so the wait
                    // comes before the loop ends.
                    SleepTimer st;
                    st = null;
                    st = new SleepTimer();
                    int time;
                    time = RsyncSetting.RetryInterval * 1000;
                    st.SetTimer(time);
                    st.StartTimer();
                    st.ClearTimer();
                    st = null;
                }

                eventlogmsg = "BackupTask [" + Rs.Task_name + "] No."
                            + (folder_pare + 1).ToString("00")
                            + " EndTime:" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ff")
                            + "\r\n[Original]" + Dl.Replication_List.My_Folder_Path[folder_pare] + " -> [Destination]" + Dl.Replication_List.Send_Host_Name[folder_pare];
                EventLog.WriteEntry(Error_String.Source_Names, eventlogmsg, EventLogEntryType.Information, 10004);

                // The first pair that still fails after all attempts stops the task: later pairs
                // are not run, and the method returns 1 rather than calling Environment.Exit.
                if (state_flg == false)
                {
                    if (List_File.ErrorTaskList_check(Rs.Task_name, retry_flg, ref Rs.error_log) == true)
                    {
                        List_File.ErrorTaskList_Write(Rs.Task_name, retry_flg, ref Rs.error_log);
                    }

                    eventlogmsg = "BackupTask [" + Rs.Task_name + "] Error\r\n";
                    EventLog.WriteEntry(Error_String.Source_Names, eventlogmsg, EventLogEntryType.Information, 10002);

                    ErrorNotify.BackupError(false, task_no);
                    return (1);
                }

            }

            eventlogmsg = "BackupTask [" + Rs.Task_name + "] End" + "\r\n";
            EventLog.WriteEntry(Error_String.Source_Names, eventlogmsg, EventLogEntryType.Information, 10001);
            // The end entry is written whenever all pairs succeed, but the recovered notice goes
            // out only for a task found in the failed list at the start.
            if (recovery_flg == true)
            {
                ErrorNotify.BackupError(true, task_no);
            }
            return (0);
        }
    }
}
