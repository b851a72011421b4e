using System;
using System.Text.RegularExpressions;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	/// <summary>
	/// EHLO応答の拡張行からサーバがサポートするESMTPサービスを解析します。
	/// </summary>
	/// <remarks>
	/// Each reply line is "250-KEYWORD params" or, for the last one, "250 KEYWORD params". The AUTH
	/// line lists the SASL mechanisms ("250-AUTH LOGIN PLAIN CRAM-MD5"); the older "AUTH=..." form
	/// is read too. A HELO reply holds no extensions, so nothing is supported.
	/// </remarks>
	public class EsmtpServices
	{
		private bool m_StartTls = false;
		private MailSendParams.AuthMethod m_AuthMethods = MailSendParams.AuthMethod.None;

		public EsmtpServices(string inEhloReply)
		{
			string[] lines = inEhloReply.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
			// The first line greets with the server name; its name never reads as a keyword below.
			foreach (string line in lines) {
				Match match = Regex.Match(line, @"^250[- ](?<keyword>[A-Za-z0-9][A-Za-z0-9-]*)[ =]?(?<params>.*)$");
				if (!match.Success) {
					continue;
				}
				string keyword = match.Groups["keyword"].Value.ToUpperInvariant();
				if (keyword == MailSendConsts.SmtpStartTls) {
					m_StartTls = true;
				}
				else if (keyword == MailSendConsts.SmtpAuth) {
					foreach (string mechanism in match.Groups["params"].Value.ToUpperInvariant().Split(new char[] { ' ', '=' }, StringSplitOptions.RemoveEmptyEntries)) {
						switch (mechanism) {
							case MailSendConsts.SmtpAuthPlain:
								m_AuthMethods |= MailSendParams.AuthMethod.Plain;
								break;
							case MailSendConsts.SmtpAuthLogin:
								m_AuthMethods |= MailSendParams.AuthMethod.Login;
								break;
							case MailSendConsts.SmtpAuthCramMd5:
								m_AuthMethods |= MailSendParams.AuthMethod.CRAMMD5;
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// STARTTLSがサポートされているか
		/// </summary>
		public bool StartTls
		{
			get { return m_StartTls; }
		}

		/// <summary>
		/// 指定した認証方式がすべてサポートされているか
		/// </summary>
		public bool IsAuthEnabled(MailSendParams.AuthMethod inAuthMethod)
		{
			return (m_AuthMethods & inAuthMethod) == inAuthMethod;
		}
	}
}
