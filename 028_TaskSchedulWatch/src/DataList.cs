/*
 * Holds the service's shared constants: event numbers, file and folder paths, timer and wait times
 * and the task list limit. It also holds the fixed-size array of watched task names that ListFile
 * fills and CheckThread reads.
 */
using System;

namespace TaskSchedulWatch
{
    class DataList
    {
        public const int event_exe_fail = 2000;
        public const int event_log_fail = 2001;
        public const int event_list_read_fail = 2002;
        public const int event_apli_find_fail = 2003;
        public const int event_initialize_fail = 2004;
        public const int event_error_stop = 2005;
        public const int event_xml_file_error = 4000;
        public const int event_xml_read_error = 4001;
        public const int event_xml_open_error = 4002;
        public const int info_error_message = 10099;

        public const String event_xml_source_str = "TaskScheduleWatch";
               
        public const String task_log_path = @"/Tasks/SchedLgU.Txt";

        /// <summary>
        /// Timer interval in milliseconds, so the timer in Service fires once a minute.
        /// </summary>
        public const int timer_pace = 60000;

        /// <summary>
        /// OnStop waits up to 30 seconds for the worker thread before aborting it.
        /// </summary>
        public const int thread_wait = 30000;

        /// <summary>
        /// Cap on watched tasks; it sizes BackupTask_List and stops list reading at 32 names.
        /// </summary>
        public const int wat_count = 32;

        public const String StartupPath = @"/ExampleVendor/WSUtil/Backup_Replication";

        public const String set_file = "BackupSchedule.bptl";

        public const String err_xml = @"err/TaskScheduleWatch.xml";


        public static String ProgramFiles_Path()
        {
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        public String Schedul_log_Path()
        {
            return Environment.GetEnvironmentVariable("SystemRoot");
        }

        public String[] BackupTask_List = new String[wat_count];
    }

}
