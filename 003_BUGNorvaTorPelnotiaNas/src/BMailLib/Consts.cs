/*
 * Shared constants for the mail setup and send programs: executable base names, upper limits for
 * recipient and event ID counts, and default SMTP, SMTPS and POP ports.
 */
namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
  /// <summary>
  /// Constants (SendMail)
  /// </summary>
  public class Consts {
    /// <summary>
    /// For file path base.
    /// </summary>
    public const string AppExeName_MailSetup = "BMailSetup";
    public const string AppExeName_MailSend = "BMailSend";
    public const int MaxNumberOfToAddress = 5;
    public const int MaxNumberOfEventID = 50;

    public const int DefaultSmtpServerPort = 25;
    public const int DefaultSmtpsServerPort = 465;
    public const int DefaultPopServerPort = 110;
  }
}
