/*
 * Sends a batch of mail messages over one SMTP session and reports failures as
 * ApplicationException. SendMessages drives the exchange: optional POP before SMTP, connect with
 * optional immediate TLS, the 220 greeting, EHLO or HELO, optional STARTTLS with a second EHLO,
 * optional authentication, then MAIL FROM, RCPT TO and DATA per message, and QUIT. The helpers all
 * work on m_Connection, which exists only while SendMessages runs. Each command is sent, its reply
 * read under a time limit, and GetReplyCode checks the latest code. A failed message does not stop
 * the batch; its sender is collected and thrown after the connection is closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using BUG.Products.Lib.Util;
using BUG.NorvaTor.Pelnotia.Nas;
namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	/// <summary>
	/// メール送信を行います。
	/// </summary>
	public class MailSendClient
	{
		/// <summary>
		/// The setter accepts any value, including null, which is why SendMessages asserts on it.
		/// </summary>
		private MailSendParams m_Params = new MailSendParams();
		private MailSendConnection m_Connection;

		public MailSendParams Params
		{
			get { return this.m_Params; }
			set	{ this.m_Params = value; }
		}

		/// <summary>
		/// メールメッセージを送信します。
		/// エラー発生時は、例外丸投げします
		/// </summary>
		/// <param name="inMessages">送信メッセージデータ配列</param>
		public void SendMessages(MailMessage[] inMessages)
		{
			Trace.Assert(this.m_Params != null);

			// Cleared first, so GetReplyCode returns 0 and the finally block skips cleanup when
			// the failure comes before a connection exists.
			this.m_Connection = null;

			// Collects the From address of each failed message, one per line. If it is non-empty
			// at the end, it becomes the thrown message.
			string errMessage = string.Empty;

			try {
				// POP before SMTP
				if (this.m_Params.UsePbS) {
					// Uses its own POP connection and finishes before the SMTP connection opens.
					PopBeforeSmtp();
				}

				Logger.Notice("Initiate a connection to SMTP server (" + this.m_Params.SmtpServerAddress + ":" + this.m_Params.SmtpServerPort.ToString() + ")");
				// SMTP接続
				this.m_Connection = new MailSendConnection(this.m_Params.SmtpServerAddress, this.m_Params.SmtpServerPort, this.m_Params.GetEncoding());
				this.m_Connection.Connect();
				// Wrapper mode starts TLS right after the TCP connect, before the greeting is
				// read. StartTls mode instead upgrades after EHLO below.
				if (this.m_Params.SslTlsMode == MailSendParams.SSLTLSMode.WrapperMode) {
					this.m_Connection.AuthSslTls(this.m_Params.SslTlsProtocol, this.m_Params.AcceptUntrustedRootOnSslTls);
				}
				ReceiveData();
				if (GetReplyCode() != 220) {
					ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedToConnectServer"));
				}

				// ここから先は改行は"\r\n"とする
				SendAndReceiveEHLO(MailSendConsts.SmtpEhlo + " " + this.m_Params.SmtpServerAddress);
				// A server without EHLO answers 502 and gets HELO instead. Either reply must then
				// be 250.
				if (GetReplyCode() == 502) { // EHLO未サポートの場合はHELO
					SendAndReceive(MailSendConsts.SmtpHelo + " " + this.m_Params.SmtpServerAddress);
				}
				if (GetReplyCode() != 250) {
					ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedSmtpSession"));
				}

				EsmtpServices esmtpServices = new EsmtpServices(GetReceivedMessage());
	
				// STARTTLS
				if (this.m_Params.SslTlsMode == MailSendParams.SSLTLSMode.StartTls) {
					if (!esmtpServices.StartTls) {
						throw new System.ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_StartTlsNotSupported"));
					}
					SendAndReceive(MailSendConsts.SmtpStartTls);
					if (GetReplyCode() != 220) {
						ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedStartTls"));
					}
					// TLS starts on the same connection after the 220 reply. EHLO is then sent
					// again because the server lists its extensions anew, and that new list
					// replaces the one read before TLS.
					this.m_Connection.AuthSslTls(this.m_Params.SslTlsProtocol, this.m_Params.AcceptUntrustedRootOnSslTls);

					SendAndReceiveEHLO(MailSendConsts.SmtpEhlo + " " + this.m_Params.SmtpServerAddress);
					if (GetReplyCode() != 250) {
						ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedSmtpSession"));
					}
	
					esmtpServices = new EsmtpServices(GetReceivedMessage());
				}
	
				// SMTP認証
				MailSendParams.AuthMethod authMethod = this.m_Params.AuthMethodValue;
				if (authMethod != MailSendParams.AuthMethod.None) {
					// An AUTH method the server did not list stops the whole send before any
					// message goes out.
					if (!esmtpServices.IsAuthEnabled(authMethod)) {
						throw new System.ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_AuthMethodNotSupported") + "(" + authMethod.ToString() + ")");
					}
					AuthSmtp();
				}
	
				// メール送信
				foreach (MailMessage msg in inMessages) {
					try {
						// Each message gets one sender and one recipient, each in angle brackets
						// after the command verb.
						SendAndReceive(MailSendConsts.SmtpMailFrom + "<" + msg.From + ">");
						if (GetReplyCode() != 250) {
							ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedMailFrom"));
						}
						SendAndReceive(MailSendConsts.SmtpRcptTo + "<" + msg.To + ">");
						if (GetReplyCode() != 250) {
							ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedRcptTo"));
						}
						SendAndReceive(MailSendConsts.SmtpData);
						if (GetReplyCode() != 354) {
							ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedData"));
						}
	
						string tmpMsg = this.m_Params.GetMessageData(msg);
						// Unlike commands, this is sent with no CRLF appended, so the text from
						// GetMessageData goes out as is. The 250 reply then confirms acceptance.
						SendData(tmpMsg, false);
						ReceiveData();
						if (GetReplyCode() != 250) {
							ThrowMailSendException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedToSendData"));
						}
					}
					catch(Exception ex) {
						Logger.ExceptionError(ex);
						// Only the sender is recorded, and the loop moves on to the next message.
						errMessage += msg.From + System.Environment.NewLine;
						// Clear the open mail transaction so the next message can start.
						try {
							// RSET clears the open mail transaction so the next MAIL FROM can
							// start. If it fails too, that is only logged.
							SendAndReceive("RSET");
						}
						catch(Exception rsetEx) {
							Logger.ExceptionError(rsetEx);
						}
					}
				}
	
				// Normal end of the session. The finally block repeats QUIT and close for paths
				// that left the try block early.
				SendAndReceive(MailSendConsts.SmtpQuit);
				this.m_Connection.Close();
			}
			catch(Exception ex) {
				Logger.ExceptionError(ex);
				throw ex;
			}
			finally {
				if (this.m_Connection != null && this.m_Connection.IsConnected) {
					// A server that has already closed makes this QUIT throw; the close below still runs.
					try {
						SendAndReceive(MailSendConsts.SmtpQuit);
					}
					catch(Exception quitEx) {
						Logger.ExceptionError(quitEx);
					}
				}
				if (this.m_Connection != null) {
					this.m_Connection.Close();
				}
				this.m_Connection = null;

				// 送信に失敗したメールが存在したとき
				if (errMessage != string.Empty) {
					throw new System.ApplicationException(errMessage);
				}
			}
		}

		/// <summary>
		/// SMTPに認証させる
		/// </summary>
		private void AuthSmtp()
		{
			// None, and any value not listed, falls through with no authentication.
			switch (this.m_Params.AuthMethodValue) {
				case MailSendParams.AuthMethod.Plain:
					AuthPlain();
					break;

				case MailSendParams.AuthMethod.Login:
					AuthLogin();
					break;

				case MailSendParams.AuthMethod.CRAMMD5:
					AuthCramMd5();
					break;
			}
		}

		/// <summary>
		/// SMTP認証を行う(平文認証)
		/// </summary>
		private void AuthPlain()
		{
			Logger.Notice("Start the SMTP authentication(PLAIN)");

			string exceptionMessage = LanguageXMLUtil.GetText("RES_MailSendErr_FailedSmtputh") + "(PLAIN)";
			SendAndReceive(MailSendConsts.SmtpAuth + " " + MailSendConsts.SmtpAuthPlain);
			// A 502 reply returns without authenticating and without an error, so sending goes on
			// unauthenticated.
			if (GetReplyCode() == 502) { //AUTHがサポートされていない場合
				return;
			}
			if (GetReplyCode() != 334) {
				ThrowMailSendException(exceptionMessage);
			}

			// The credential is user name, NUL, user name, NUL, password, as ASCII and then
			// Base64. For user "a" and password "b", the bytes 61 00 61 00 62 encode to
			// "YQBhAGI=".
			string str = this.m_Params.AuthUserName + "\u0000" + this.m_Params.AuthUserName + "\u0000" + this.m_Params.AuthPassword;
			// true keeps the encoded credentials out of the connection's log.
			SendAndReceive(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(str)), true);
			if (GetReplyCode() != 235) {
				ThrowMailSendException(exceptionMessage);
			}
		}

		/// <summary>
		/// SMTP認証を行う(LOGIN認証)
		/// </summary>
		private void AuthLogin()
		{
			Logger.Notice("Start the SMTP authentication(LOIGIN)");

			string exceptionMessage = LanguageXMLUtil.GetText("RES_MailSendErr_FailedSmtputh") + "(LOGIN)";
			SendAndReceive(MailSendConsts.SmtpAuth + " " + MailSendConsts.SmtpAuthLogin);
			if (GetReplyCode() == 502) { //AUTHがサポートされていない場合
				return;
			}
			if (GetReplyCode() != 334) {
				ThrowMailSendException(exceptionMessage);
			}

			// The user name goes out after the first 334 and the password after the second. Only
			// the password line is hidden from the log.
			SendAndReceive(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(this.m_Params.AuthUserName)));
			if (GetReplyCode() != 334) {
				ThrowMailSendException(exceptionMessage);
			}

			SendAndReceive(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(this.m_Params.AuthPassword)), true);
			if (GetReplyCode() != 235) {
				ThrowMailSendException(exceptionMessage);
			}
		}

		/// <summary>
		/// SMTP認証を行う(CRAM-MD5認証)
		/// </summary>
		private void AuthCramMd5()
		{
			Logger.Notice("Start the SMTP authentication(CRAM-MD5)");

			string exceptionMessage = LanguageXMLUtil.GetText("RES_MailSendErr_FailedSmtputh") + "(CRAM-MD5)";
			SendAndReceive(MailSendConsts.SmtpAuth + " " + MailSendConsts.SmtpAuthCramMd5);
			if (GetReplyCode() == 502) { //AUTHがサポートされていない場合
				return;
			}
			if (GetReplyCode() != 334) {
				ThrowMailSendException(exceptionMessage);
			}

			/*
			 * CRAM-MD5認証に必要なデータを生成する
			 */
			string cramStr = string.Empty;
			try
			{
				// Takes the challenge after the three-digit code and any enhanced status codes
				// such as 3.0.0, up to the single CRLF that ends the reply. With no match, the
				// challenge is empty and decodes to no bytes.
				Match match = Regex.Match(GetReceivedMessage(), @"^\d{3}( \d\.\d\.\d)* (?<challenge>[^\r\n]+)\r\n$");
				string challengeStr = (match.Length > 0) ? match.Groups["challenge"].ToString() : string.Empty;
				byte[] decChallengeBytes = System.Convert.FromBase64String(challengeStr);
				// The HMAC-MD5 key is the ASCII password and the data is the decoded challenge.
				// The 16-byte result becomes 32 lowercase hex digits.
				HMACMD5 cryptHMACMD5 = new HMACMD5(System.Text.Encoding.ASCII.GetBytes(this.m_Params.AuthPassword));
				byte[] bs = cryptHMACMD5.ComputeHash(decChallengeBytes);
				StringBuilder strBuilder = new StringBuilder();
				Array.ForEach(bs, b => strBuilder.Append(b.ToString("x2")));	//16進2桁に変換して結合する。

				string md5PassStr = strBuilder.ToString();
				string cramMessage = this.m_Params.AuthUserName + " " + md5PassStr;

				cramStr = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(cramMessage));
			}
			catch(Exception ex) {
				// Any failure while building the response, such as a challenge that is not valid
				// Base64, is reported as an authentication failure with the cause inside.
				throw new System.ApplicationException(exceptionMessage, ex);
			}

			SendAndReceive(cramStr, true);
			if (GetReplyCode() != 235) {
				ThrowMailSendException(exceptionMessage);
			}
		}

		/// <summary>
		/// POP B4 SMTPを行う
		/// </summary>
		private void PopBeforeSmtp()
		{
			// Runs USER, PASS and QUIT on a separate TCP connection. Every reply before QUIT must
			// start with +OK; otherwise the last reply goes into the thrown message.
			PopInfo popInfo = new PopInfo(	this.m_Params.PbSPopServerAddress,
											this.m_Params.PbSPopServerPort,
											this.m_Params.PbSUserName,
											this.m_Params.PbSPassword);

			bool isSucceeded = false;
			string popMessage = string.Empty;
			TcpClient tc = null;
			try {
				Logger.Notice("Start the POP before SMTP authentication(" + popInfo.ServerAddress + ":" + popInfo.ServerPort.ToString() + ")");

				tc = new TcpClient();
				tc.Connect(popInfo.ServerAddress, popInfo.ServerPort);
				//NetworkStream型に変換する
				NetworkStream ns = tc.GetStream();
				// POP reads use the preference timeout, so a silent server raises an exception
				// instead of blocking.
				ns.ReadTimeout = Preference.Instance.PopServerReadTimeoutMilliSec;
				//NetworkStreamを基に読み書きする
				using (StreamWriter sw = new StreamWriter(ns)) {
					using (StreamReader sr = new StreamReader(ns)) {
						string popSendMsg = string.Empty;
						sw.AutoFlush = true;

						// サーバの応答を受け取る
						popMessage = sr.ReadLine();
						Logger.Notice("-> " + popMessage);
						// If the server closes the connection, ReadLine returns null and
						// StartsWith throws. The catch below reports that as a POP before SMTP
						// failure.
						if (popMessage.StartsWith("+OK")) {
							// USERコマンド送信
							popSendMsg = "USER " + popInfo.UserName + "\r\n";
							sw.Write(popSendMsg);
							Logger.Notice("<- " + popSendMsg);

							// サーバからの応答を受け取る
							popMessage = sr.ReadLine();
							Logger.Notice("-> " + popMessage);
							if (popMessage.StartsWith("+OK")) {
								// PASSコマンド送信
								popSendMsg = "PASS " + popInfo.Password + "\r\n";
								sw.Write(popSendMsg);
								// The log shows one asterisk per password character.
								Logger.Notice("<- PASS " + new string('*', popInfo.Password.Length) + "\r\n");

								// サーバーからの応答を受け取る
								popMessage = sr.ReadLine();
								Logger.Notice("-> " + popMessage);
								if (popMessage.StartsWith("+OK")) {
									// QUITコマンド送信
									popSendMsg = "QUIT\r\n";
									sw.Write(popSendMsg);
									Logger.Notice("<- " + popSendMsg);

									// サーバからの応答を受け取る
									popMessage = sr.ReadLine();
									// The QUIT reply is logged but not checked; success needs only
									// the PASS reply.
									Logger.Notice("-> " + popMessage);

									isSucceeded = true;
								}
							}
						}
					}
				}
			}
			catch(Exception ex) {
				throw new System.ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedPopBeforeSmtpAuth"), ex);
			}
			finally {
				if (tc != null) {
					tc.Close();
				}
			}
			
			if (!isSucceeded) {
				throw new System.ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_FailedPopBeforeSmtpAuth") + System.Environment.NewLine + popMessage);
			}
		}

		/// <summary>
		/// 送信＆受信
		/// </summary>
		/// <param name="inStr">送信文字列></param>
		private void SendAndReceive(string inStr)
		{
			SendAndReceive(inStr,false);
		}
		
		/// <summary>
		/// 送信＆受信
		/// </summary>
		/// <param name="inStr">送信文字列></param>
		/// <param name="inHideLogOutput">ログを出力しない場合はtrue</param>
		private void SendAndReceive(string inStr, bool inHideLogOutput)
		{
			SendData(inStr + "\r\n", inHideLogOutput);
			ReceiveData();
		}

		/// <summary>
		/// 送信＆受信(EHLO固有 複数行の応答を全て受信する)
		/// </summary>
		/// <param name="inStr">送信文字列></param>
		private void SendAndReceiveEHLO(string inStr)
		{
			SendAndReceiveEHLO(inStr, false);
		}
		
		/// <summary>
		/// 送信＆受信(EHLO固有 複数行の応答を全て受信する)
		/// </summary>
		/// <param name="inStr">送信文字列></param>
		/// <param name="inHideLogOutput">ログを出力しない場合はtrue</param>

		private void SendAndReceiveEHLO(string inStr, bool inHideLogOutput)
		{
			SendData(inStr + "\r\n", inHideLogOutput);
			ReceiveData();

			//応答を全部受信したかどうか確認する
			int count = 0;
			// ReplyLineEnd stays false until the last line of a multi-line reply arrives. The
			// counter rises before the test, so at most 11 reads follow the first one.
			while (m_Connection.ReplyLineEnd == false) {
				ReceiveData();
				if(10 < ++count){
					break;
				}
			}
		}


		/// <summary>
		/// 送信
		/// </summary>
		/// <param name="inStr">送信文字列</param>
		/// <param name="inHideLogOutput">ログを出力しない場合はtrue</param>
		private void SendData(string inStr, bool inHideLogOutput)
		{
			Trace.Assert(this.m_Connection != null);
			this.m_Connection.Send(inStr, inHideLogOutput);
		}

		/// <summary>
		/// 受信
		/// </summary>
		private void ReceiveData()
		{
			Trace.Assert(this.m_Connection != null);

			// Receive runs on a background thread under the SMTP read timeout. An exception raised
			// within the time limit is rethrown here. When time runs out, the thread is aborted
			// and this returns without throwing.
			Timeout.Invoke( TimeSpan.FromMilliseconds(Preference.Instance.SmtpServerReadTimeoutMilliSec)
						  , new Timeout.TimedDelegate(()=>
						  	{
								this.m_Connection.Receive();
							}
						  )
						  );
		}

		/// <summary>
		/// 直近に受け取った受信データを返す
		/// </summary>
		private string GetReceivedMessage()
		{
			if (this.m_Connection == null) {
				return string.Empty;
			}
			return this.m_Connection.ReceivedMessage;
		}

		/// <summary>
		/// 直近に受け取った受信データの返答値部を返す
		/// </summary>
		private int GetReplyCode()
		{
			// 0 matches none of the expected codes, so a missing connection counts as a failed
			// reply.
			if (this.m_Connection == null) {
				return 0;
			}
			return this.m_Connection.ReplyCode;
		}

		/// <summary>
		/// 各種メール送信処理時の例外発生するメソッド
		/// </summary>
		/// <param name="inString">例外メッセージ</param>
		private void ThrowMailSendException(string inString)
		{
			// The message is the given text, a line break and the server's last reply.
			throw new System.ApplicationException(inString + System.Environment.NewLine + GetReceivedMessage());
		}
	}
}
