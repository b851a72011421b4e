/*
 * Creates, deletes and lists Windows scheduled tasks by running schtasks with built switch strings
 * through the ControlCommandMgr base class. Daily report tasks use a fixed name prefix and
 * start-up tasks a fixed boot name; each kind has its own cached list, filled by parsing the CSV
 * output of a query. Create and delete calls clear the matching cache so that the next query runs
 * schtasks again.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
  /// <summary>
  /// Provides methods which be able to operate schtasks.
  /// </summary>
  public class SchTasksMgr : ControlCommandMgr {
    const string TaskNamePrefix = "TeraStation_PeriodicalReport_";
    const string CommandName = "schtasks";
    /// <summary>
    /// For task name Report, hour 7 and path C:\run.bat this formats to /create /tn Report /sc
    /// daily /st 07:00:00 /tr "cmd /c \"C:\run.bat\"", which runs the command through cmd at that
    /// hour each day.
    /// </summary>
    const string CreateSwitches = @"/create /tn {0} /sc daily /st {1}:00:00 /tr ""cmd /c \""{2}\""""";
    const string DeleteSwitches = @"/delete /f /tn ""{0}""";
    const string QuerySwithes = @"/query /fo csv";
    const string CreateSwitches_Reboot = @"/create /tn {0} /sc ONSTART /tr ""\""{1}""\""";
    const string TeraStationBoot = @"TeraStation_Boot";
    static readonly SchTasksMgr Singleton = new SchTasksMgr();
    List<SchTaskInfo> m_CachedTaskInfoList;
    List<SchTaskInfo> m_CachedTaskInfoList_Boot;

    public static SchTasksMgr Instance {
      get { return Singleton; }
    }

    public static SchTasksMgr GetInstance() {
      return Instance;
    }

    public SchTasksMgr() {
    }

    protected override string GetCommandName() {
      return CommandName;
    }

    protected override string GetCommandFailedMessage() {
      return LanguageXMLUtil.GetText("RES_Error_FailedSchTasks");
    }

    /// <summary>
    /// Strips every double quote so a name or path cannot close the quoted parts of the switch
    /// string early; null passes through unchanged.
    /// </summary>
    private static string RemoveDoubleQuotes(string inValue) {
      return (null == inValue) ? inValue : inValue.Replace("\"", String.Empty);
    }

    public void CreateTask(SchTaskInfo inTaskInfo) {
      // Only the daily-task cache is cleared; the boot-task cache stays as it was.
      m_CachedTaskInfoList = null;

      string switches = String.Format(CreateSwitches, RemoveDoubleQuotes(inTaskInfo.TaskName), inTaskInfo.ExecuteHour.ToString("00"), RemoveDoubleQuotes(inTaskInfo.CommandPath));
      string authSwithes = GetAuthSwitches();
      // Authentication switches are appended only when the base class returns a non-empty string.
      if(!String.IsNullOrEmpty(authSwithes)) {
        switches += " " + authSwithes;
      }

      ExecuteCommand(switches);
      ThrowIfError();
    }

    public void CreateTask_Reboot(SchTaskInfo inTaskInfo) {
      m_CachedTaskInfoList_Boot = null;

      string switches = String.Format(CreateSwitches_Reboot, RemoveDoubleQuotes(inTaskInfo.TaskName), RemoveDoubleQuotes(inTaskInfo.CommandPath));
      string authSwitches = GetAuthSwitches();
      if(!String.IsNullOrEmpty(authSwitches)) {
        switches += " " + authSwitches;
      }

      ExecuteCommand(switches);
      ThrowIfError();
    }

    public void DeleteTask(string inTaskName) {
      // A null or empty name does nothing; otherwise both caches are cleared, since the deleted
      // task may be of either kind.
      if(!String.IsNullOrEmpty(inTaskName)) {
        m_CachedTaskInfoList = null;
        m_CachedTaskInfoList_Boot = null;

        string switches = String.Format(DeleteSwitches, RemoveDoubleQuotes(inTaskName));

        ExecuteCommand(switches);
        ThrowIfError();
      }
    }

    public bool ExistsTask(string inTaskName) {
      SchTaskInfo[] infos = QueryTasks();
      return Array.Exists(infos, i => i.TaskName == inTaskName);
    }

    public SchTaskInfo[] QueryTasks() {
      List<SchTaskInfo> returnValue = new List<SchTaskInfo>();

      // The cached path returns a new array, but the SchTaskInfo objects in it are shared with the
      // cache.
      if(null != m_CachedTaskInfoList) {
        // マスター取得済みで、キャッシュが残っているなら、
        // キャッシュを返す。高速化のため。
        Logger.Notice("Using a cache of taskscheduler");
        returnValue.AddRange(m_CachedTaskInfoList);
      } else {
        int result = ExecuteCommand(QuerySwithes);
        // When the query exits with a non-zero code, the result is empty and the cache stays null,
        // so the next call runs the query again.
        if(result == 0) {
          List<SchTaskInfo> masterList = new List<SchTaskInfo>(); // タスクマスターのキャッシュ
          Regex tasknameRegex = new Regex(@"(?<hour>\d\d):(?<minute>\d\d):(?<second>\d\d),\s+.*");
          // The pattern is not anchored, so a name from CreateTaskName (the prefix plus 14 digits)
          // passes this 12-digit test.
          Regex commandRegex = new Regex(TaskNamePrefix + @"\d{12}");
          TextFieldParser parser = new TextFieldParser(new StringReader(PathUtils.MergeEnclosing2DoubleQuotes(StandardOutput)));
          parser.TextFieldType = FieldType.Delimited;
          parser.SetDelimiters(",");
          parser.HasFieldsEnclosedInQuotes = true;
          while(!parser.EndOfData) {
            long line = parser.LineNumber;
            string[] fields = parser.ReadFields();
            if(1 < line) {
              // Drops the first character of the name column, e.g. \ABC becomes ABC.
              string taskname = fields[0].Substring(1);
              Match commandMatch = commandRegex.Match(taskname);
              if(0 < commandMatch.Length) {
                try {
                  int hour = 0;
                  Match tasknameMatch = tasknameRegex.Match(fields[1]);
                  // The hour comes from the first two digits of an hh:mm:ss group in the second
                  // column that is followed by a comma and whitespace; without such a group it
                  // stays 0.
                  if(0 < tasknameMatch.Length) {
                    hour = Int32.Parse(tasknameMatch.Groups["hour"].ToString());
                  }

                  SchTaskInfo info = new SchTaskInfo(taskname, hour);
                  masterList.Add(info);
                  returnValue.Add(info);
                } catch(Exception ex) {
                  Logger.ExceptionError(ex);
                }
              }
            }
          }
          m_CachedTaskInfoList = masterList;
        }
      }

      return returnValue.ToArray();
    }

    public bool ExistsTask_Boot(string inTaskName) {
      SchTaskInfo[] infos = QueryTasksBoot();
      return Array.Exists(infos, i => i.TaskName == inTaskName);
    }

    public SchTaskInfo[] QueryTasksBoot() {
      List<SchTaskInfo> returnValue = new List<SchTaskInfo>();

      if(null != m_CachedTaskInfoList_Boot) {
        // マスター取得済みで、キャッシュが残っているなら、キャッシュを返す。高速化のため。
        Logger.Notice("Using a cache of taskscheduler");
        returnValue.AddRange(m_CachedTaskInfoList_Boot);
      } else {
        int result = ExecuteCommand(QuerySwithes);
        if(result == 0) {
          List<SchTaskInfo> masterList = new List<SchTaskInfo>(); // タスクマスターのキャッシュ
          Regex commandRegex = new Regex(TeraStationBoot);
          TextFieldParser parser = new TextFieldParser(new StringReader(PathUtils.MergeEnclosing2DoubleQuotes(StandardOutput)));
          parser.TextFieldType = FieldType.Delimited;
          parser.SetDelimiters(",");
          parser.HasFieldsEnclosedInQuotes = true;
          while(!parser.EndOfData) {
            long line = parser.LineNumber;
            string[] fields = parser.ReadFields();
            if(1 < line) {
              string taskname = fields[0].Substring(1);
              Match commandMatch = commandRegex.Match(taskname);
              // Any name that contains the boot name counts, and boot tasks are stored with hour
              // 0.
              if(0 < commandMatch.Length) {
                SchTaskInfo info = new SchTaskInfo(taskname, 0);
                masterList.Add(info);
                returnValue.Add(info);

                // The cache is assigned only when a matching row exists, so if none match, the
                // next call runs schtasks again.
                m_CachedTaskInfoList_Boot = masterList;
              }
            }
          }
        }
      }

      return returnValue.ToArray();
    }

    /// <summary>
    /// Build a new taskname.
    /// </summary>
    /// <returns>A new taskname.</returns>
    public static string CreateTaskName() {
      // Local time to the second is appended, so two calls within the same second return the same
      // name.
      return TaskNamePrefix + DateTime.Now.ToString("yyyyMMddHHmmss");
    }
  }
}
