/*
 * Read-only record of a scheduled task's name, its run hour and an optional command path.
 */
namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib  // NameSpace
{   public class SchTaskInfo
{
    private int m_ExecuteHour;
    private string m_TaskName = string.Empty;
    private string m_CommandPath = string.Empty;

    /// <summary>
    /// CommandPath stays empty with this constructor; the hour is stored as given, with no range
    /// check.
    /// </summary>
    public SchTaskInfo(string inTaskName, int inExecuteHour)
    {
        m_TaskName = inTaskName;
        m_ExecuteHour = inExecuteHour;
    }

    public SchTaskInfo(string inTaskName, int inExecuteHour, string inCommandPath)
    {
        m_TaskName = inTaskName;
        m_ExecuteHour = inExecuteHour;
        m_CommandPath = inCommandPath;
    }

    public string TaskName
    {
        get { return m_TaskName; }
    }

    public int ExecuteHour
    {
        get { return m_ExecuteHour; }
    }

    public string CommandPath
    {
        get { return m_CommandPath; }
    }

}
}
