/*
 * SMTP command verbs and AUTH mechanism names that MailSendClient joins with arguments. MAIL FROM:
 * and RCPT TO: already end in a colon, so the bracketed address follows directly.
 */
namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	public class MailSendConsts
	{
		public const string SmtpEhlo = "EHLO";
		public const string SmtpHelo = "HELO";
		public const string SmtpStartTls = "STARTTLS";
		public const string SmtpAuth = "AUTH";
		public const string SmtpMailFrom = "MAIL FROM:";
		public const string SmtpRcptTo = "RCPT TO:";
		public const string SmtpData = "DATA";
		public const string SmtpQuit = "QUIT";

		public const string SmtpAuthPlain = "PLAIN";
		public const string SmtpAuthLogin = "LOGIN";
		public const string SmtpAuthCramMd5 = "CRAM-MD5";
	}
}
