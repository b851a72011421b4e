/*
 * Turns a template number, message parameters and optional event-log details into notification
 * mails, and sends one message to each configured recipient. One constructor takes ready-made
 * settings and parameters. The other parses command-line arguments, removes an optional /EVENT
 * switch and its three values from the parameters, and then loads settings from the XML file
 * through SettingParams.Read. SendMail first checks the master switch and the notify flag for the
 * chosen template, and returns quietly when sending is off. It then renders the body with
 * MailTemplateInfo, copies the server, authentication and SSL/TLS settings into MailSendParams,
 * and hands all messages to MailSendClient in one call. Rendering and sending failures are
 * rethrown as ApplicationException with a localized text and the original exception inside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    /// <summary>
    /// メールの送信を行うクラスを定義しています。
    /// </summary>
    public class MailSender
    {
        /// <summary>
        /// コマンドライン引数の送信先イベント情報の切り替えスイッチ名を定義しています。
        /// </summary>
        public const string ParameterSwitch_Event = "/EVENT";

        /// <summary>
        /// メールに指定するパラメータの文字列リストを保持します。
        /// </summary>
        private string[] m_Parameters;
        /// <summary>
        /// 送信先イベント情報に指定するイベント情報ファイルのログ種別を保持します。
        /// </summary>
        private Types.EventLogType m_EventLogType;
        /// <summary>
        /// 送信先イベント情報に指定するイベント情報ファイルのソースを保持します。
        /// </summary>
        private string m_Source = String.Empty;
        /// <summary>
        /// 送信先イベント情報に指定するイベントIDを保持します。
        /// </summary>
        private int m_EventId = -1;
        /// <summary>
        /// メール送信に参照する設定情報を保持します。
        /// </summary>
        private SettingParams m_SettingParams = new SettingParams();
        /// <summary>
        /// メールの題名および本文で参照するテンプレート番号を保持します。
        /// </summary>
        private MailTemplateInfo.TemplateNumber m_TemplateNumber = MailTemplateInfo.TemplateNumber.TestMail;

        /// <summary>
        /// 設定情報、テンプレート番号およびメールパラメータを指定してインスタンスを初期化します。
        /// </summary>
        /// <param name="inSettingParams">メール送信に参照する設定情報を指定します。</param>
        /// <param name="inTemplateNumber">メールの題名および本文で参照するテンプレート番号を指定します。</param>
        /// <param name="inParameters">メールに指定するパラメータの文字列リストを指定します。</param>
        public MailSender(SettingParams inSettingParams, MailTemplateInfo.TemplateNumber inTemplateNumber, string[] inParameters)
        {
            // The settings object is stored as given and Read is not called, so the caller must
            // pass settings that are already filled in; SendMail reads them only when it runs.
            this.m_SettingParams = inSettingParams;
            this.m_TemplateNumber = inTemplateNumber;
            // Stored as given and passed unchanged to MailTemplateInfo in SendMail; on this path
            // the event fields keep their initial values, an empty source and event id -1.
            this.m_Parameters = inParameters;
        }

        /// <summary>
        /// インスタンスを初期化し、アプリケーション引数を解析します。
        /// </summary>
        /// <param name="inArguments">アプリケーション引数のコレクションを指定します。</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public MailSender(string[] inArguments)
        {
            // アプリケーション引数の解析

            // 第1引数は必須、第2引数以降は任意
            int argCount = inArguments.Length;
            // Only the first argument, the template number, is required; every later argument is
            // optional.
            Trace.Assert(argCount >= 1);
            // 第1引数は必ずメール本文に使用するテンプレート番号
            {
                int intTemplateNumber = 0;
                // Text that is not an Int32 literal, such as "abc" or "1.5", is rejected with the
                // localized error and the raw argument appended.
                if (!Int32.TryParse(inArguments[0], out intTemplateNumber))
                {
                    throw new ApplicationException(LanguageXMLUtil.GetText("RES_Error_InvalidMailTemplateNumber") + " (" + inArguments[0] + ")");
                }

                // The cast to int[] needs the enum's underlying type to be int. The search below
                // then rejects a number that parses but is not a defined member, say 999 when no
                // member has that value.
                int[] templateNumbers = (int[])Enum.GetValues(typeof(MailTemplateInfo.TemplateNumber));
                if (Array.Exists(templateNumbers, delegate(int i) { if (i != intTemplateNumber) { return false; } return true; }) == false)
                {
                    throw new ApplicationException(LanguageXMLUtil.GetText("RES_Error_InvalidMailTemplateNumber") + " (" + intTemplateNumber.ToString() + ")");
                }

                // The number is a defined member by now, so the cast yields a real template.
                this.m_TemplateNumber = (MailTemplateInfo.TemplateNumber)intTemplateNumber;
            }

            // 第2引数以降が1つ以上存在する場合は、メールパラメータおよびオプション引数の解析を行う
            if (argCount >= 2)
            {
                // All arguments after the first are copied at once. This copy stays in effect when
                // the option pass below leaves no ordinary parameter, and in that case the /EVENT
                // switch and its values remain in it.
                this.m_Parameters = new string[argCount - 1];
                Array.Copy(inArguments, 1, this.m_Parameters, 0, this.m_Parameters.Length);
            }

            // 第2引数以降が1つ以上存在する場合はオプションを解析
            if (argCount >= 2)
            {
                // Collects the arguments not consumed as /EVENT options. Example:
                // {"5","/EVENT","Application","Src","100","x"} has argCount 6; at i=1, 1+3 < 6
                // holds, so the switch is parsed, i moves past "100", and only "x" is collected.
                List<string> parameterList = new List<string>();
                for (int i = 1; i < argCount; i++)
                {
                    // この引数スイッチはオプション引数のカラム数分を指定する
                    if (inArguments[i] == MailSender.ParameterSwitch_Event && (i + 3) < argCount)
                    {
                        // The switch is recognised only when three more arguments follow it: log
                        // type, source and event id. With fewer, "/EVENT" falls through and is
                        // kept as an ordinary parameter.
                        bool result = false;
                        Types.EventLogType eventLogType = Types.EventLogType.None;
                        int eventId = -1;

                        try
                        {
                            // Enum.Parse accepts a case-sensitive member name or a numeric string;
                            // an unknown name throws, the exception is swallowed below, and result
                            // stays false.
                            eventLogType = (Types.EventLogType)Enum.Parse(typeof(Types.EventLogType), inArguments[i + 1]);
                            // An empty event-id argument is allowed and keeps the id at -1.
                            if (!String.IsNullOrEmpty(inArguments[i + 3]))
                            {
                                // Int32.Parse throws on non-numeric or out-of-range text, which
                                // also ends in the catch below.
                                eventId = Int32.Parse(inArguments[i + 3]);
                            }

                            result = true;
                        }
                        catch
                        {
                            // 後続の引数読み飛ばし
                        }

                        // When parsing failed, nothing is stored: the switch token is added as a
                        // parameter and the three arguments after it are handled by later
                        // iterations as ordinary arguments. A later valid /EVENT overwrites the
                        // values of an earlier one.
                        if (result)
                        {
                            this.m_EventLogType = eventLogType;
                            this.m_Source = inArguments[i + 2];
                            this.m_EventId = eventId;

                            // オプションスイッチ自身とオプション引数のカラム数分をメールパラメータから除外する
                            i += 3;
                            // Together with the i += 3 above and the loop's own i++, the index
                            // moves four places, past the switch and its three values.
                            continue;
                        }
                    }

                    // オプション引数に該当しなかった引数をメールパラメータとして追加
                    parameterList.Add(inArguments[i]);
                }

                // オプション引数を除いたメールパラメータが1つ以上残っていることを確認し、メールパラメータを差し替える
                if (parameterList.Count > 0)
                {
                    // Only a non-empty result replaces the copy made earlier.
                    this.m_Parameters = parameterList.ToArray();
                }
            }

            // 設定の読み込み
            this.m_SettingParams = new SettingParams();
            // Read falls back to field defaults when the settings file cannot be read, so a
            // missing file does not make construction fail.
            this.m_SettingParams.Read();
        }
        
        /// <summary>
        /// メールの送信を行います。
        /// </summary>
        public void SendMail()
        {
            // メール送信が無効であれば何もせずに正常終了する
            if (!this.m_SettingParams.EnableMailNotification ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.PeriodicReport) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.PeriodicalReport) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.HddError) &&
                    (this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.RaidDegrade ||
                        this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.HddSmartError ||
                        this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.RaidResync ||
                        this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.RaidRebuild ||
                        this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.HddIOError ||
                        this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.HddInsertRemove)
                ) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.FanError) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.FanError) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.BootReboot) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.BootReboot) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.EventID) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.EventTrigger) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.BackupError) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.BackupError) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.ReplicationError) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.ReplicationError) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.TempError) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.TempError) ||
                (!this.m_SettingParams.NotifyTypeEnabled(Types.NotifyMask.PSUError) && this.m_TemplateNumber == MailTemplateInfo.TemplateNumber.PSUError))
            {
                // Logged as a notice and treated as success. Templates not named in the condition,
                // such as TestMail, are held back only by the master switch; every template in the
                // HDD group is skipped while the HddError flag is off.
                Logger.Notice(Properties.Resources.Message_MailNotificationDisabled);
                return;
            }

            // メールの本文を作成する
            string mailBody = String.Empty;
            try
            {
                // The event fields reach the template only when the argument constructor parsed an
                // /EVENT switch; otherwise they hold their initial values.
                MailTemplateInfo templateInfo = new MailTemplateInfo(this.m_TemplateNumber, this.m_EventLogType, this.m_Source, this.m_EventId, this.m_Parameters);
                mailBody = templateInfo.Body;
            }
            catch (Exception exc)
            {
                // Any failure while building the body is rethrown as ApplicationException with the
                // original as inner exception, and nothing is sent.
                throw new ApplicationException(LanguageXMLUtil.GetText("RES_Error_FailedCreateMailBodyFromTemplate"), exc);
            }

            // メールの送信を行う
            try
            {
                MailSendParams oSendParams = new MailSendParams();

                // SMTPサーバ
                oSendParams.SmtpServerAddress = this.m_SettingParams.SmtpServerAddress;
                oSendParams.SmtpServerPort = this.m_SettingParams.SmtpServerPort;

                MailSendParams.AuthMethod authMethod = MailSendParams.AuthMethod.None;
                bool usePbS = false;

                // PopBeforeSmtp sets no SMTP authentication and turns on POP-before-SMTP instead.
                // A stored value that matches no case leaves authentication None and
                // POP-before-SMTP off; the settings reader accepts any integer here.
                switch (this.m_SettingParams.AuthMethod)
                {
                    case Types.AuthMethod.None:
                        authMethod = MailSendParams.AuthMethod.None;
                        break;
                    case Types.AuthMethod.Login:
                        authMethod = MailSendParams.AuthMethod.Login;
                        break;
                    case Types.AuthMethod.CramMd5:
                        authMethod = MailSendParams.AuthMethod.CRAMMD5;
                        break;
                    case Types.AuthMethod.PopBeforeSmtp:
                        usePbS = true;
                        break;
                }

                oSendParams.AuthMethodValue = authMethod;
                // The same user name and password are supplied both for SMTP authentication and
                // for the POP login, whichever method is chosen.
                oSendParams.AuthUserName = this.m_SettingParams.UserName;
                oSendParams.AuthPassword = this.m_SettingParams.Password;

                // POP before SMTP 認証
                oSendParams.UsePbS = usePbS;
                // POP server values are copied even when UsePbS is false.
                oSendParams.PbSPopServerAddress = this.m_SettingParams.PopServerAddress;
                oSendParams.PbSPopServerPort = this.m_SettingParams.PopServerPort;
                oSendParams.PbSUserName = this.m_SettingParams.UserName;
                oSendParams.PbSPassword = this.m_SettingParams.Password;

                // 文字コード
                oSendParams.CharSetValue = MailSendParams.CharSet.UTF8;

                // SSL/TLS 使用設定
                MailSendParams.SSLTLSMode sslTlsMode = MailSendParams.SSLTLSMode.None;
                // A mode value that matches no case leaves SSL/TLS set to None.
                switch (this.m_SettingParams.SslTlsMode)
                {
                    case Types.SslTlsMode.None:
                        sslTlsMode = MailSendParams.SSLTLSMode.None;
                        break;
                    case Types.SslTlsMode.WrapperMode:
                        sslTlsMode = MailSendParams.SSLTLSMode.WrapperMode;
                        break;
                    case Types.SslTlsMode.StartTls:
                        sslTlsMode = MailSendParams.SSLTLSMode.StartTls;
                        break;
                }
                oSendParams.SslTlsMode = sslTlsMode;
                // TLS 1.0, 1.1 and 1.2 are offered together as one flag combination.
                oSendParams.SslTlsProtocol = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
                oSendParams.AcceptUntrustedRootOnSslTls = this.m_SettingParams.AcceptUntrustedRoot;

                // メールの設定
                List<MailMessage> oMessages = new List<MailMessage>();
                // One message is built per configured address. With no addresses, an empty array
                // is passed to SendMessages.
                foreach (string s in this.m_SettingParams.ToAddressList)
                {
                    oMessages.Add(
                        new MailMessage(
                            s,                      // 送信先メールアドレス
                            s,                      // 送信元表示名。送信先メールアドレスと同一を指定。
                                                    // そのままだと文字化けするので、改修する場合はEncodedWordUtilを使用すること
                            this.m_SettingParams.Subject,       // 件名
                            mailBody                // 本文
                        )
                    );
                }

                // メールの送信
                MailSendClient oSendClient = new MailSendClient();
                oSendClient.Params = oSendParams;
                // All messages are handed over in a single call.
                oSendClient.SendMessages(oMessages.ToArray());
            }
            catch (Exception exc)
            {
                // Any exception from filling the parameters or from SendMessages is wrapped with
                // the localized send-failure text and the original as inner exception.
                throw new ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_SendMailFailed"), exc);
            }
        }
    }
}
