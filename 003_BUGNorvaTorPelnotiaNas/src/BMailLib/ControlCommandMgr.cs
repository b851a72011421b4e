/*
 * Runs an external console command for a derived class and records its outcome on the instance. A
 * subclass supplies the program name and failure text, then calls ExecuteCommand with an argument
 * string. ExecuteCommand resets the stored output, error, exception and exit code, starts the
 * process hidden with both streams redirected, logs the arguments with any /rp value masked, and
 * waits for exit. ThrowIfError must follow, to turn a non-zero exit code or a caught start failure
 * into an exception. Results live in instance fields, so each run overwrites the one before.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib  // NameSpace
{   public abstract class ControlCommandMgr
{
    private const string AuthSwitches = @"/ru {0} /rp {1}";
    private const string SystemAuthSwitches = @"/ru """" /rp ";

    protected System.Exception m_Exception;
    protected int m_ExitCode = 0;
    protected string m_UserName = System.Environment.UserName;
    protected string m_Password = string.Empty;
    protected string m_StandardOutput = string.Empty;
    protected string m_StandardError = string.Empty;

    #region Constructors

    protected ControlCommandMgr(){}

    #endregion

    #region Properties

    public string UserName { get { return m_UserName; } }
    public string Password { get { return m_Password; } set { m_Password = value; } }
    public string StandardOutput { get { return m_StandardOutput; } }
    public string StandardError { get { return m_StandardError; } }
    public System.Exception Exception { get { return m_Exception; } }
    public int ExitCode { get { return m_ExitCode; } }

    #endregion

    #region Methods

    #region Execute a command

    protected abstract string GetCommandName();
    protected abstract string GetCommandFailedMessage();

    protected int ExecuteCommand(string inArguments)
    {
        m_StandardOutput = string.Empty;
        m_StandardError = string.Empty;
        // Cleared first so a result from an earlier run never carries into this one; if Start
        // throws, the exit code stays 0 and only the exception is set.
        m_Exception = null;
        m_ExitCode = 0;

        Process process = new Process();

        process.StartInfo.FileName = GetCommandName();
        process.StartInfo.Arguments = inArguments;

        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.UseShellExecute = false;

        process.StartInfo.RedirectStandardOutput = true;
        process.StartInfo.RedirectStandardError = true;
        process.OutputDataReceived += new DataReceivedEventHandler(CommandStandardOutputRedirectHandler);
        process.ErrorDataReceived += new DataReceivedEventHandler(CommandStandardErrorRedirectHandler);

        try
        {
            // the password may be passed in the arguments, so hide it in the log
            string args4Eventlog = Regex.Replace(process.StartInfo.Arguments, @"/rp .+", "/rp ********");

            Logger.Notice("Command execution" + process.StartInfo.FileName + " " + args4Eventlog);

            process.Start();
            // Asynchronous reading can begin only after Start; the handlers below then append each
            // line as it arrives, so a full output pipe does not stall the child process.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process.WaitForExit();
            process.CancelOutputRead();
            process.CancelErrorRead();
            m_ExitCode = process.ExitCode;
        }
        catch (System.Exception exception)
        {
            m_Exception = exception;
        }
        return m_ExitCode;
    }
    private void CommandStandardOutputRedirectHandler(object sender, DataReceivedEventArgs e)
    {
        // Null marks the end of the stream and empty lines are skipped, so blank lines in the
        // output are lost; every kept line gets a trailing newline.
        if (!string.IsNullOrEmpty(e.Data)) m_StandardOutput += e.Data + Environment.NewLine;
    }
    private void CommandStandardErrorRedirectHandler(object sender, DataReceivedEventArgs e)
    {
        if (!string.IsNullOrEmpty(e.Data)) m_StandardError += e.Data + Environment.NewLine;
    }

    #endregion

    #region Authentication 

    protected string GetAuthSwitches()
    {
            // Always returns the switch that runs the task under the System account.
            return @"/ru ""System""";  
    }

    #endregion

    #region Error handling

    protected void ThrowIfError()
    {
        // The exit code is checked first. A non-zero code throws an ApplicationException built
        // from the failure text, the captured stderr and the code, e.g. failure text, then stderr,
        // then the exit-code label followed by "=1". A stored start exception is rethrown only
        // when the exit code is 0.
        if (m_ExitCode != 0)
        {
            string messages = string.Empty;
            string failedMessage = GetCommandFailedMessage();

            if (!string.IsNullOrEmpty(failedMessage))    messages += failedMessage + Environment.NewLine;
            if (!string.IsNullOrEmpty(m_StandardError))  messages += m_StandardError + Environment.NewLine;
            messages += LanguageXMLUtil.GetText(@"RES_String_ExitCode") + "=" + m_ExitCode.ToString();

            Logger.Error("Error during command execution" + Environment.NewLine + messages);

            throw new ApplicationException(messages);
        }
        if (m_Exception != null) throw m_Exception;
    }
    #endregion

    #endregion
}
}
