/*
 * Holds the mail-notification settings in memory and loads and saves them as BMailSetting.xml in
 * the application folder. Read walks the file node by node with an XmlTextReader and assigns each
 * recognised element to its field. It uses flags to know when it is inside the address list or the
 * event-trigger list, and it swallows any error, so values not yet read keep their current
 * contents. Write emits every field in a fixed order with XmlWriter and retries a failed write
 * after a short pause. The password is decrypted on read and encrypted on write through
 * CryptUtils, and the list helpers cap addresses at five and event triggers at fifty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    /// <summary>
    /// メール送信を行うための設定の読み書きを行うクラスを定義しています。
    /// </summary>
    public class SettingParams
    {
        /// <summary>
        /// 設定ファイル名を定義しています。
        /// </summary>
        private const string SettingXmlFileName = "BMailSetting.xml";
        /// <summary>
        /// XmlWriter生成時に、省略時の字下げ文字を上書きする為の XmlWriterSettings.IndentChars プロパティに設定する文字列(空白2文字)を定義しています。
        /// </summary>
        private const string XmlWriterSetting_IndentChars = "  ";
        /// <summary>
        /// 設定情報XML内のルート要素名を定義しています。
        /// </summary>
        private const string XmlNodeName_Root = "BMailSetting";
        /// <summary>
        /// 設定情報XML内のメール通知機能有効の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_EnableMailNotification = "EnableMailNotification";

        /// <summary>
        /// 設定情報XML内の送信先メールアドレスリストの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_ToAddresses = "ToAddesses";
        /// <summary>
        /// 設定情報XML内の送信先メールアドレスの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_ToAddress = "ToAddress";
        /// <summary>
        /// 設定情報XML内のSMTPサーバアドレスの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_SmtpServerAddress = "SMTPServerAddress";
        /// <summary>
        /// 設定情報XML内のポート番号の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_SmtpServerPort = "SMTPServerPort";
        /// <summary>
        /// 設定情報XML内のポート番号が標準ポートか否かの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_SmtpServerPortNonStandard = "SMTPServerPortNonStandard";
        /// <summary>
        /// 設定情報XML内のSMTPサーバ認証方式の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_AuthMethod = "AuthMethod";
        /// <summary>
        /// 設定情報XML内のPOPサーバアドレスの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_PopServerAddress = "POPServerAddress";
        /// <summary>
        /// 設定情報XML内のPOPサーバポート番号の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_PopServerPort = "POPServerPort";
        /// <summary>
        /// 設定情報XML内のSSL/TLS通信方式の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_SslTlsMode = "SSLTLSMode";
        /// <summary>
        /// 設定情報XML内の未信頼ルート証明書受諾の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_AcceptUntrustedRoot = "AcceptUntrustedRoot";
        /// <summary>
        /// 設定情報XML内のユーザー名の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_UserName = "UserName";
        /// <summary>
        /// 設定情報XML内のパスワードの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_Password = "Password";
        /// <summary>
        /// 設定情報XML内のメール件名の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_Subject = "Subject";
        /// <summary>
        /// 設定情報XML内の通知タイプの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_NotifyType = "NotifyType";
        /// <summary>
        /// 設定情報XML内の定時レポート送信時刻（時）の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_PeriodicReportHour = "PeriodicReportHour";
        /// <summary>
        /// 設定情報XML内の定時レポートに登録するタスク名の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_PeriodicReportTaskName = "PeriodicReportTaskName";
        /// <summary>
        /// 設定情報XML内の起動時再起動通知に登録するコマンド名の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_BooRebootCommandName = "BootRebootCommandName";

        /// <summary>
        /// 設定情報XML内の監視イベント情報リストの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_EventTriggers = "EventTriggers";
        /// <summary>
        /// 設定情報XML内の監視イベント情報の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_EventTrigger = "EventTrigger";
        /// <summary>
        /// 設定情報XML内の監視イベント情報のログ種別の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_EventTriggerLogType = "LogType";
        /// <summary>
        /// 設定情報XML内の監視イベント情報のソースの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_EventTriggerSource = "Source";
        /// <summary>
        /// 設定情報XML内の監視イベント情報のイベントIDの項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_EventTriggerEventID = "EventID";
        /// <summary>
        /// 設定情報XML内の監視イベント情報のイベント名の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_EventTriggerName = "TriggerName";
        /// <summary>
        /// 設定情報XML内のIPv4使用設定の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_IPv4 = "IPv4";
        /// <summary>
        /// 設定情報XML内のIPv6使用設定の項目名を定義しています。
        /// </summary>
        private const string XmlNodeName_IPv6 = "IPv6";

        /// <summary>
        /// 設定ファイルの書き込みに失敗した場合に再試行する最大回数を定義します。この回数に0を指定すると失敗してもリトライしません。
        /// </summary>
        private int WriteRetryMaxCount = 5;
        /// <summary>
        /// 設定ファイルの書き込みを再試行するまでの待機時間をミリ秒単位で定義します。
        /// </summary>
        private int WriteRetryIntervalMilliSec = 100;

        /// <summary>
        /// メール通知機能を有効にするか否かを示すフラグを保持します。
        /// </summary>
        private bool m_EnableMailNotification = false;
        /// <summary>
        /// 送信先メールアドレスのリストを保持します。
        /// </summary>
        private List<string> m_ToAddressList = new List<string>();
        /// <summary>
        /// SMTPサーバのアドレスを保持します。
        /// </summary>
        private string m_SmtpServerAddress = String.Empty;
        /// <summary>
        /// SMTPサーバのポート番号を保持します。
        /// </summary>
        private int m_SmtpServerPort = 25;
        /// <summary>
        /// SMTPサーバのポート番号が標準ポートを使用しているか否かを示すフラグを保持します。
        /// </summary>
        private bool m_SmtpServerPortNonStandard = false;
        /// <summary>
        /// SMTPサーバの認証方式を保持します。
        /// </summary>
        private Types.AuthMethod m_AuthMethod = Types.AuthMethod.None;
        /// <summary>
        /// POPサーバのアドレスを保持します。
        /// </summary>
        private string m_PopServerAddress = String.Empty;
        /// <summary>
        /// POPサーバのポート番号を保持します。
        /// </summary>
        private int m_PopServerPort = 110;
        /// <summary>
        /// SSL/TLS通信方式を保持します。
        /// </summary>
        private Types.SslTlsMode m_SslTlsMode = Types.SslTlsMode.None;
        /// <summary>
        /// 未信頼ルート証明書受諾を保持します。
        /// </summary>
        private bool m_AcceptUntrustedRoot = false;
        /// <summary>
        /// ユーザー名を保持します。
        /// </summary>
        private string m_UserName = String.Empty;
        /// <summary>
        /// パスワードを保持します。
        /// </summary>
        private string m_Password = String.Empty;
        /// <summary>
        /// メール件名を保持します。
        /// </summary>
        private string m_Subject = Properties.Resources.DefaultMailSubject;
        /// <summary>
        ///IPv4使用設定を保持します。
        /// </summary>
        private bool m_Ipv4 = true;
        /// <summary>
        ///IPv6使用設定を保持します。
        /// </summary>
        private bool m_Ipv6 = false;
        /// <summary>
        /// 通知タイプのフラグを保持します。
        /// </summary>
        private Types.NotifyMask m_NotifyType = 0;
        /// <summary>
        /// 定時レポートのメール送信時刻（時）を保持します。
        /// </summary>
        private int m_PeriodicReportHour = 0;
        /// <summary>
        /// 定時レポートに登録されているタスク名を保持します。
        /// </summary>
        private string m_PeriodicReportTaskName = String.Empty;
        /// <summary>
        /// 起動時再起動通知に登録されているコマンド名を保持します。
        /// </summary>
        private string m_BootRebootCommandName = String.Empty;

        /// <summary>
        /// 監視対象のイベント情報(ファイル出力対象レベルのみ)のリストを保持します。
        /// </summary>
        private List<EventTriggerInfo> m_EventTriggerList = new List<EventTriggerInfo>();

        /// <summary>
        /// SettingParams クラスの新しいインスタンスを初期化します。
        /// </summary>
        public SettingParams()
        {
        }

        /// <summary>
        /// メール通知機能を有効にするか否かを示すフラグを取得または設定します。
        /// </summary>
        public bool EnableMailNotification
        {
            get
            {
                return this.m_EnableMailNotification;
            }
            set
            {
                this.m_EnableMailNotification = value;
            }
        }

        /// <summary>
        /// 送信先メールアドレスのリストを取得します。
        /// </summary>
        public List<string> ToAddressList
        {
            get
            {
                // Returns the stored list itself, not a copy, so changes made through it show up
                // in this instance, in SendMail's recipients and in what Write saves, and are not
                // subject to the five-address cap of AddToAddressList.
                return this.m_ToAddressList;
            }
        }

        /// <summary>
        /// 送信先メールアドレスのリストにメールアドレスを追加します。
        /// </summary>
        /// <param name="inAddress">追加するメールアドレスを指定します。</param>
        public void AddToAddressList(string inAddress)
        {
            // 最大5個までの制限導入
            if (this.m_ToAddressList.Count < 5)
            {
                // Once five addresses are stored, further ones are dropped without an error.
                // Duplicates are not checked, so one address can take several of the five places.
                this.m_ToAddressList.Add(inAddress);
            }
        }

        /// <summary>
        /// 送信先メールアドレスのリストからメールアドレスを削除します。
        /// </summary>
        /// <param name="inAddress">削除するメールアドレスを指定します。</param>
        public void RemoveToAddressList(string inAddress)
        {
            // List.Remove deletes only the first occurrence, compared by exact case-sensitive
            // string equality; an address not in the list is ignored.
            this.m_ToAddressList.Remove(inAddress);
        }

        /// <summary>
        /// 送信先メールアドレスのリストをクリアします。
        /// </summary>
        public void ClearToAddressList()
        {
            // After clearing, a following Write stores an empty address list element.
            this.m_ToAddressList.Clear();
        }

        /// <summary>
        /// 送信先メールアドレスのリスト中に、指定したメールアドレスがあるか否かを調べます。
        /// なお、メールアドレスの比較は文字列の大文字小文字まで完全に一致していないと一致とみなされないので注意すること。
        /// </summary>
        /// <param name="inAddress">メールアドレスを指定します。</param>
        /// <returns>指定したメールアドレスが送信先メールアドレスのリストに含まれていれば true を、存在しなければ false を返します。</returns>
        public bool ContainsToAddressList(string inAddress)
        {
            return this.m_ToAddressList.Exists(delegate(string s) { return (s == inAddress); });
        }

        /// <summary>
        /// SMTPサーバのアドレスを取得または設定します。
        /// </summary>
        public string SmtpServerAddress
        {
            get
            {
                return this.m_SmtpServerAddress;
            }
            set
            {
                this.m_SmtpServerAddress = value;
            }
        }

        /// <summary>
        /// SMTPサーバのポート番号を取得または設定します。
        /// </summary>
        public int SmtpServerPort
        {
            get
            {
                return this.m_SmtpServerPort;
            }
            // No range check is made here. Read accepts only values that parse as UInt32, but this
            // setter takes any int, and Write saves it as is.
            set
            {
                this.m_SmtpServerPort = value;
            }
        }

        /// <summary>
        /// SMTPサーバのポート番号が標準ポートを使用しているか否かを示すフラグを取得または設定します。
        /// </summary>
        public bool SmtpServerPortNonStandard
        {
            get
            {
                return this.m_SmtpServerPortNonStandard;
            }
            set
            {
                this.m_SmtpServerPortNonStandard = value;
            }
        }

        /// <summary>
        /// 認証方式を取得または設定します。
        /// </summary>
        public Types.AuthMethod AuthMethod
        {
            get
            {
                return this.m_AuthMethod;
            }
            // Any value is stored. MailSender.SendMail maps only None, Login, CramMd5 and
            // PopBeforeSmtp, and treats any other value as no authentication.
            set
            {
                this.m_AuthMethod = value;
            }
        }

        /// <summary>
        /// POPサーバのアドレスを取得または設定します。
        /// </summary>
        public string PopServerAddress
        {
            get
            {
                return this.m_PopServerAddress;
            }
            set
            {
                this.m_PopServerAddress = value;
            }
        }

        /// <summary>
        /// POPサーバのポート番号を取得または設定します。
        /// </summary>
        public int PopServerPort
        {
            get
            {
                return this.m_PopServerPort;
            }
            set
            {
                this.m_PopServerPort = value;
            }
        }

        /// <summary>
        /// SSL/TLS通信方式を取得または設定します。
        /// </summary>
        public Types.SslTlsMode SslTlsMode
        {
            get
            {
                return this.m_SslTlsMode;
            }
            set
            {
                this.m_SslTlsMode = value;
            }
        }

        /// <summary>
        /// 未信頼ルート証明書受諾を取得または設定します。
        /// </summary>
        public bool AcceptUntrustedRoot
        {
            get
            {
                return this.m_AcceptUntrustedRoot;
            }
            set
            {
                this.m_AcceptUntrustedRoot = value;
            }
        }

        /// <summary>
        /// ユーザー名を取得または設定します。
        /// </summary>
        public string UserName
        {
            get
            {
                return this.m_UserName;
            }
            set
            {
                this.m_UserName = value;
            }
        }

        /// <summary>
        /// パスワードを取得または設定します。
        /// </summary>
        public string Password
        {
            get
            {
                return this.m_Password;
            }
            // Kept as plain text in memory; only Write encrypts it, and Read decrypts what Write
            // stored.
            set
            {
                this.m_Password = value;
            }
        }

        /// <summary>
        /// メール件名を取得または設定します。
        /// </summary>
        public string Subject
        {
            get
            {
                // Starts as the DefaultMailSubject resource text until Read or the setter replaces
                // it; MailSender uses it unchanged for every recipient.
                return this.m_Subject;
            }
            set
            {
                this.m_Subject = value;
            }
        }

        /// <summary>
        /// IPv4の使用設定を取得または設定します。
        /// </summary>
        public bool Ipv4
        {
            get
            {
                return this.m_Ipv4;
            }
            set
            {
                this.m_Ipv4 = value;
            }
        }

        /// <summary>
        /// IPv6の使用設定を取得または設定します。
        /// </summary>
        public bool Ipv6
        {
            get
            {
                return this.m_Ipv6;
            }
            set
            {
                this.m_Ipv6 = value;
            }
        }


        /// <summary>
        /// 通知タイプのフラグを取得または設定します。
        /// </summary>
        public Types.NotifyMask NotifyType
        {
            get
            {
                return this.m_NotifyType;
            }
            set
            {
                this.m_NotifyType = value;
            }
        }

        /// <summary>
        /// 指定した通知タイプのフラグが有効か調べます。
        /// </summary>
        /// <param name="inMask">調べる通知タイプを指定します。</param>
        /// <returns>指定した通知タイプが有効な場合は true を、無効な場合は false を返します。</returns>
        public bool NotifyTypeEnabled(Types.NotifyMask inMask)
        {
            // True when the stored flags share at least one bit with the mask. With stored 5 (bits
            // 1 and 4), mask 6 (bits 2 and 4) gives true through the shared 4, while mask 2 alone
            // gives false.
            if ((m_NotifyType & inMask) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定した通知タイプのフラグを有効にするか無効にするか設定します。
        /// </summary>
        /// <param name="inMask">通知タイプを指定します。</param>
        /// <param name="inEnabled">指定した通知タイプのフラグを有効にする場合は true を、無効にする場合は false を指定します。</param>
        public void SetNotifyTypeEnabled(Types.NotifyMask inMask, bool inEnabled)
        {
            // Enabling ORs the mask in and disabling ANDs with its complement, so every bit of the
            // mask ends up set or cleared whatever it was before. Stored 5 with mask 6 gives 7
            // when enabling and 1 when disabling.
            if (inEnabled)
            {
                m_NotifyType |= inMask;
            }
            else
            {
                m_NotifyType &= (~inMask);
            }
        }

        /// <summary>
        /// 指定した通知タイプのフラグを有効にします。
        /// </summary>
        /// <param name="inTypeMask">通知タイプを指定します。</param>
        public void AddNotifyType(Types.NotifyMask inTypeMask)
        {
            // Nothing changes when any bit of the mask is already set; otherwise the mask is ORed
            // in, so stored 1 with mask 2 gives 3.
            if ((m_NotifyType & inTypeMask) == 0)
            {
                m_NotifyType |= inTypeMask;
            }
        }

        /// <summary>
        /// 指定した通知タイプのフラグを無効にします。
        /// </summary>
        /// <param name="inTypeMask">通知タイプを指定します。</param>
        public void RemoveNotifyType(Types.NotifyMask inTypeMask)
        {
            // Acts only when at least one bit of the mask is set, and then subtracts the mask from
            // the stored value, so stored 3 minus mask 2 gives 1.
            if ((m_NotifyType & inTypeMask) != 0)
            {
                m_NotifyType -= inTypeMask;
            }
        }

        /// <summary>
        /// 定時レポートのメール送信時刻（時）を取得または設定します。
        /// </summary>
        public int PeriodicReportHour
        {
            get
            {
                return this.m_PeriodicReportHour;
            }
            set
            {
                // Unlike Read, which accepts only 0 to 23, this setter stores any int.
                this.m_PeriodicReportHour = value;
            }
        }

        /// <summary>
        /// 定時レポートに登録するタスク名を取得または設定します。
        /// </summary>
        public string PeriodicReportTaskName
        {
            get
            {
                return this.m_PeriodicReportTaskName;
            }
            set
            {
                this.m_PeriodicReportTaskName = value;
            }
        }

        /// <summary>
        /// 起動時再起動通知に登録されているコマンド名を取得または設定します。
        /// </summary>
        public string BootRebootCommandName
        {
            get
            {
                return this.m_BootRebootCommandName;
            }
            set
            {
                this.m_BootRebootCommandName = value;
            }
        }

        /// <summary>
        /// 監視対象のイベント情報(ファイル出力対象レベルのみ)のリストを取得します。
        /// </summary>
        public List<EventTriggerInfo> EventTriggerList
        {
            get
            {
                // Returns the stored list object, so entries added directly through it are not
                // counted against the fifty-entry cap and are still saved by Write.
                return this.m_EventTriggerList;
            }
        }

        /// <summary>
        /// 監視対象のイベント情報(ファイル出力対象レベルのみ)のリストにイベント情報を追加します。
        /// </summary>
        /// <param name="inTriggerInfo">イベント情報</param>
        public void AddEventTriggerList(EventTriggerInfo inTriggerInfo)
        {
            // Triggers beyond fifty are dropped without an error. Read also adds through here, so
            // a file with more than fifty triggers loads only the first fifty.
            if (this.m_EventTriggerList.Count < 50)
            {
                this.m_EventTriggerList.Add(inTriggerInfo);
            }
        }

        /// <summary>
        /// 監視対象のイベント情報(ファイル出力対象レベルのみ)のリストからイベント情報を削除します。
        /// </summary>
        /// <param name="inTriggerInfo">イベント情報</param>
        public void RemoveEventTriggerList(EventTriggerInfo inTriggerInfo)
        {
            // RemoveAll deletes every entry that EqualsTrigger reports equal to the given one, so
            // duplicates go in one call, unlike RemoveToAddressList.
            this.m_EventTriggerList.RemoveAll(delegate(EventTriggerInfo i) { return inTriggerInfo.EqualsTrigger(i); });
        }

        /// <summary>
        /// 監視対象のイベント情報(ファイル出力対象レベルのみ)のリストをクリアします。
        /// </summary>
        public void ClearEventTriggerList()
        {
            this.m_EventTriggerList.Clear();
        }

        /// <summary>
        /// 監視対象のイベント情報(ファイル出力対象レベルのみ)のリスト中に、指定したイベント情報があるか否かを調べます。
        /// なお、イベント情報の比較は文字列の大文字小文字まで完全に一致していないと一致とみなされないので注意すること。
        /// </summary>
        /// <param name="inTriggerInfo">イベント情報</param>
        /// <returns>指定したイベント情報が監視対象のイベント情報(ファイル出力対象レベルのみ)のリストに含まれていれば true を、存在しなければ false を返します。</returns>
        public bool ExistsEventTriggerList(EventTriggerInfo inTriggerInfo)
        {
            // Asks each stored entry whether it equals the given trigger; the comparison itself is
            // done by EqualsTrigger.
            return this.m_EventTriggerList.Exists(delegate(EventTriggerInfo i) { return i.EqualsTrigger(inTriggerInfo); });
        }

        /// <summary>
        /// 指定したイベント情報に含まれるイベント情報(自分自身を除く)の一覧を取得します。
        /// </summary>
        /// <param name="inTriggerInfo">イベント情報</param>
        /// <returns>指定したイベント情報に含まれるイベント情報の配列を返します。存在しなければ空の配列を返します。</returns>
        public EventTriggerInfo[] IncludedEventTriggerList(EventTriggerInfo inTriggerInfo)
        {
            List<EventTriggerInfo> list = new List<EventTriggerInfo>();

            foreach (EventTriggerInfo i in m_EventTriggerList)
            {
                // An entry is returned when the given trigger includes it but does not equal it,
                // so the trigger itself or an identical copy never appears in the result; an empty
                // list gives an empty array.
                if (!inTriggerInfo.EqualsTrigger(i) && inTriggerInfo.IncludesTrigger(i))
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// 監視対象のイベント情報(ファイル出力対象レベルのみ)のリスト中に、指定したイベント情報と包含関係にあるイベント情報があるか否かを調べます。
        /// なお、イベント情報の比較は文字列の大文字小文字まで完全に一致していないと一致とみなされないので注意すること。
        /// </summary>
        /// <param name="inTriggerInfo">イベント情報</param>
        /// <returns>指定したイベント情報と包含関係にあるイベント情報が監視対象のイベント情報(ファイル出力対象レベルのみ)のリストに含まれていれば true を、存在しなければ false を返します。</returns>
        public bool IncludeEventTriggerList(EventTriggerInfo inTriggerInfo)
        {
            // The direction is the reverse of IncludedEventTriggerList: this asks whether some
            // stored entry includes the given trigger, not whether the given trigger includes a
            // stored entry.
            return this.m_EventTriggerList.Exists(delegate(EventTriggerInfo i) { return i.IncludesTrigger(inTriggerInfo); });
        }

        /// <summary>
        /// 設定情報XMLファイルのフルパスを取得します。
        /// </summary>
        private static string SettingXmlFilePath { get { return Path.Combine(PathUtils.GetApplicationFolderPath(), SettingParams.SettingXmlFileName); } }

        /// <summary>
        /// 設定情報XMLファイルから読み込みを行います。
        /// </summary>
        public void Read()
        {
            // These flags record whether the reader is between the start and end tags of the
            // address list and the trigger list, because ToAddress elements are accepted only
            // inside the first and EventTrigger elements only inside the second.
            bool ReadingToAddresses = false;
            bool ReadingEventTriggerList = false;
            // Holds the trigger being built between an EventTrigger start tag and its end tag. It
            // is null outside one, so trigger child elements found elsewhere are ignored.
            EventTriggerInfo eventTriggerInfo = null;
            bool boolValue;
            int intValue;
            uint uValue;
            XmlTextReader reader = null;

            try
            {
                // A missing or unreadable file throws, either here or at the first Read call, into
                // the catch below, and every field keeps its current value.
                reader = new XmlTextReader(SettingXmlFilePath);
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    // Only element start and end nodes matter. Text is consumed through ReadString
                    // inside the element cases, and all other node kinds fall through the switch.
                    switch (reader.NodeType)
                    {
                        // 読み込んだXMLがコメントやプロセス命令、テキストノードの場合は何もしない。
                        case XmlNodeType.Element:
                            // Matching is by local name only, not by position, so elements may
                            // appear in any order and a repeated element overwrites the earlier
                            // value.
                            switch (reader.LocalName)
                            {
                                case XmlNodeName_EnableMailNotification:
                                    // Boolean.TryParse accepts "true" or "false" in any letter
                                    // case, which is what Write produces; any other text leaves
                                    // the field as it was.
                                    if (Boolean.TryParse(reader.ReadString(), out boolValue))
                                    {
                                        this.m_EnableMailNotification = boolValue;
                                    }
                                    break;

                                case XmlNodeName_ToAddresses:
                                    // Only marks entry into the list. Addresses already held are
                                    // not cleared, so calling Read on a filled instance appends up
                                    // to the cap.
                                    ReadingToAddresses = true;
                                    break;

                                case XmlNodeName_ToAddress:
                                    {
                                        string s = reader.ReadString();
                                        // Empty addresses and addresses outside the list element
                                        // are skipped; the rest go through AddToAddressList and
                                        // its five-address cap.
                                        if (ReadingToAddresses && !String.IsNullOrEmpty(s))
                                        {
                                            AddToAddressList(s);
                                        }
                                    }
                                    break;

                                case XmlNodeName_SmtpServerAddress:
                                    // Taken as raw text without validation; an empty element gives
                                    // an empty string.
                                    this.m_SmtpServerAddress = reader.ReadString();
                                    break;

                                case XmlNodeName_SmtpServerPort:
                                    // Parsed as UInt32, so negative text is rejected, then cast
                                    // without an overflow check: 25 stays 25, but 4294967295
                                    // becomes -1.
                                    if (UInt32.TryParse(reader.ReadString(), out uValue))
                                    {
                                        this.m_SmtpServerPort = unchecked((int)uValue);
                                    }
                                    break;

                                case XmlNodeName_SmtpServerPortNonStandard:
                                    if (Boolean.TryParse(reader.ReadString(), out boolValue))
                                    {
                                        this.m_SmtpServerPortNonStandard = boolValue;
                                    }
                                    break;

                                case XmlNodeName_AuthMethod:
                                    // Any integer is accepted and cast to the enum, even if no
                                    // member has that value.
                                    if (Int32.TryParse(reader.ReadString(), out intValue))
                                    {
                                        this.m_AuthMethod = unchecked((Types.AuthMethod)intValue);
                                    }
                                    break;

                                case XmlNodeName_PopServerAddress:
                                    this.m_PopServerAddress = reader.ReadString();
                                    break;

                                case XmlNodeName_PopServerPort:
                                    if (UInt32.TryParse(reader.ReadString(), out uValue))
                                    {
                                        // Same unsigned parse and unchecked cast as the SMTP port,
                                        // so 110 stays 110.
                                        this.m_PopServerPort = unchecked((int)uValue);
                                    }
                                    break;

                                case XmlNodeName_UserName:
                                    this.m_UserName = reader.ReadString();
                                    break;

                                case XmlNodeName_Password:
                                    // Decrypted by the counterpart of the call Write uses to
                                    // encrypt. If decryption throws, the outer catch ends the read
                                    // and later elements keep their current values.
                                    this.m_Password = CryptUtils.GetDecryptedBase64StringWithIV(reader.ReadString());
                                    break;
                                    
                                case XmlNodeName_SslTlsMode:
                                    if (Int32.TryParse(reader.ReadString(), out intValue))
                                    {
                                        // Any integer is kept, even one matching no member;
                                        // SendMail treats such a value as no SSL/TLS.
                                        this.m_SslTlsMode = unchecked((Types.SslTlsMode)intValue);
                                    }
                                    break;

                                case XmlNodeName_AcceptUntrustedRoot:
                                    if (Boolean.TryParse(reader.ReadString(), out boolValue))
                                    {
                                        this.m_AcceptUntrustedRoot = boolValue;
                                    }
                                    break;

                                case XmlNodeName_Subject:
                                    // An empty Subject element replaces the resource default with
                                    // an empty string.
                                    this.m_Subject = reader.ReadString();
                                    break;

                                case XmlNodeName_NotifyType:
                                    if (Int32.TryParse(reader.ReadString(), out intValue))
                                    {
                                        // The integer is taken as the whole flag set and replaces
                                        // every bit held before.
                                        this.m_NotifyType = unchecked((Types.NotifyMask)intValue);
                                    }
                                    break;

                                case XmlNodeName_PeriodicReportHour:
                                    // Values above 23, such as 24, are ignored and the hour keeps
                                    // its previous value; the lower bound holds for any unsigned
                                    // value.
                                    if (UInt32.TryParse(reader.ReadString(), out uValue) && (0 <= uValue && uValue <= 23))
                                    {
                                        this.m_PeriodicReportHour = unchecked((int)uValue);
                                    }
                                    break;

                                case XmlNodeName_PeriodicReportTaskName:
                                    this.m_PeriodicReportTaskName = reader.ReadString();
                                    break;
                                    
                                case XmlNodeName_BooRebootCommandName:
                                    this.m_BootRebootCommandName = reader.ReadString();
                                    break;

                                case XmlNodeName_IPv4:
                                    if (Boolean.TryParse(reader.ReadString(), out boolValue))
                                    {
                                        this.m_Ipv4 = boolValue;
                                    }
                                    break;

                                case XmlNodeName_IPv6:
                                    if (Boolean.TryParse(reader.ReadString(), out boolValue))
                                    {
                                        this.m_Ipv6 = boolValue;
                                    }
                                    break;

                                case XmlNodeName_EventTriggers:
                                    // Triggers already held are not cleared, so the file's
                                    // triggers are appended to them.
                                    ReadingEventTriggerList = true;
                                    break;

                                case XmlNodeName_EventTrigger:
                                    if (ReadingEventTriggerList)
                                    {
                                        // A new trigger is started only inside the trigger list;
                                        // an EventTrigger outside it leaves the current slot as it
                                        // is.
                                        eventTriggerInfo = new EventTriggerInfo();
                                    }
                                    break;

                                case XmlNodeName_EventTriggerLogType:
                                    if (eventTriggerInfo != null)
                                    {
                                        try
                                        {
                                            // Write stores the member name, which Enum.Parse reads
                                            // back. An unknown name throws, the exception is
                                            // ignored here, and the trigger keeps its initial log
                                            // type.
                                            eventTriggerInfo.EventLogType = (Types.EventLogType)Enum.Parse(typeof(Types.EventLogType), reader.ReadString());
                                        }
                                        catch
                                        {
                                            // 読み飛ばし
                                        }
                                    }
                                    break;

                                case XmlNodeName_EventTriggerSource:
                                    if (eventTriggerInfo != null)
                                    {
                                        eventTriggerInfo.Source = reader.ReadString();
                                    }
                                    break;

                                case XmlNodeName_EventTriggerEventID:
                                    if (eventTriggerInfo != null)
                                    {
                                        if (UInt32.TryParse(reader.ReadString(), out uValue))
                                        {
                                            // Same unsigned parse and unchecked cast as the port
                                            // values; a negative id cannot be read back.
                                            eventTriggerInfo.EventId = unchecked((int)uValue);
                                        }
                                    }
                                    break;

                                case XmlNodeName_EventTriggerName:
                                    if (eventTriggerInfo != null)
                                    {
                                        // Taken as raw text, like Source.
                                        eventTriggerInfo.TriggerName = reader.ReadString();
                                    }
                                    break;
                            }
                            break;

                        case XmlNodeType.EndElement:
                            switch (reader.LocalName)
                            {
                                case XmlNodeName_ToAddresses:
                                    // Closing the list stops ToAddress elements from being
                                    // accepted.
                                    ReadingToAddresses = false;
                                    break;

                                case XmlNodeName_EventTriggers:
                                    ReadingEventTriggerList = false;
                                    break;

                                case XmlNodeName_EventTrigger:
                                    // The finished trigger is added through AddEventTriggerList,
                                    // so the fifty-entry cap applies. The slot is then cleared so
                                    // that child elements are ignored until the next EventTrigger
                                    // start tag.
                                    if (eventTriggerInfo != null)
                                    {
                                        AddEventTriggerList(eventTriggerInfo);
                                    }
                                    eventTriggerInfo = null;
                                    break;
                            }
                            break;
                    }
                }
            }
            catch
            {
                // ファイルが存在しない等により読み込みに失敗した場合は、
                // 新規作成時の規定値を用いる
            }
            finally
            {
                if (reader != null)
                {
                    // The reader is closed whether reading finished or failed, releasing the file.
                    reader.Close();
                }
            }
        }
        
        /// <summary>
        /// 設定情報XMLファイルへ書き込みを行います。
        /// ファイル書込みに失敗した場合は所定間隔にて設定で指定された最大回数分を限度に再書込試行を繰り返します。
        /// (その間 呼出元はブロックされます)。
        /// </summary>
        public void Write()
        {
            // Output is indented by two spaces and encoded as UTF-8, and Encoding.UTF8 makes the
            // writer put a byte-order mark at the start of the file.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = XmlWriterSetting_IndentChars;
            settings.Encoding = System.Text.Encoding.UTF8; // throwOnInvalidBytes:false
            // writeRetryCount counts failed attempts. With WriteRetryMaxCount 5 the loop makes at
            // most six attempts, counts 0 to 5, with a 100 ms pause after each failure except the
            // last.
            int writeRetryCount = 0;
            bool writeSucceeded = false;

            do
            {
                XmlWriter writer = null;

                try
                {
                    // XmlWriter.Create opens the file for writing and replaces any existing
                    // content; each attempt starts with a fresh writer.
                    writer = XmlWriter.Create(SettingParams.SettingXmlFilePath, settings);

                    writer.WriteStartDocument();
                    writer.WriteStartElement(XmlNodeName_Root);

                    writer.WriteStartElement(XmlNodeName_EnableMailNotification);
                    // WriteValue on a bool emits "true" or "false", the form Read parses back.
                    writer.WriteValue(this.m_EnableMailNotification);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_ToAddresses);
                    // Every held address is written, including ones added directly through
                    // ToAddressList, and the list element is written even when it is empty.
                    foreach (string address in this.m_ToAddressList)
                    {
                        writer.WriteStartElement(XmlNodeName_ToAddress);
                        writer.WriteValue(address);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_SmtpServerAddress);
                    writer.WriteValue(this.m_SmtpServerAddress);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_SmtpServerPort);
                    // Ports are written as their int values, which Read accepts again only when
                    // they are not negative.
                    writer.WriteValue(this.m_SmtpServerPort);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_SmtpServerPortNonStandard);
                    writer.WriteValue(this.m_SmtpServerPortNonStandard);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_AuthMethod);
                    // AuthMethod, SslTlsMode and NotifyType are saved as integers, matching the
                    // Int32 parse in Read.
                    writer.WriteValue((int)this.m_AuthMethod);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_PopServerAddress);
                    writer.WriteValue(this.m_PopServerAddress);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_PopServerPort);
                    writer.WriteValue(this.m_PopServerPort);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_UserName);
                    writer.WriteValue(this.m_UserName);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_Password);
                    // Only the encrypted form of the password reaches the file; Read reverses it
                    // with the matching CryptUtils call.
                    writer.WriteValue(CryptUtils.GetBase64EncryptedStringWithIV(this.m_Password));
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_SslTlsMode);
                    writer.WriteValue((int)this.m_SslTlsMode);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_AcceptUntrustedRoot);
                    writer.WriteValue(this.m_AcceptUntrustedRoot);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_Subject);
                    writer.WriteValue(this.m_Subject);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_IPv4);
                    writer.WriteValue(this.m_Ipv4);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_IPv6);
                    writer.WriteValue(this.m_Ipv6);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_NotifyType);
                    writer.WriteValue((int)this.m_NotifyType);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_PeriodicReportHour);
                    // Written without a range check; a value outside 0 to 23 set through the
                    // property would be ignored by the next Read.
                    writer.WriteValue(this.m_PeriodicReportHour);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_PeriodicReportTaskName);
                    writer.WriteValue(this.m_PeriodicReportTaskName);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_BooRebootCommandName);
                    writer.WriteValue(this.m_BootRebootCommandName);
                    writer.WriteEndElement();

                    writer.WriteStartElement(XmlNodeName_EventTriggers);
                    foreach (EventTriggerInfo triggerInfo in this.m_EventTriggerList)
                    {
                        writer.WriteStartElement(XmlNodeName_EventTrigger);

                        writer.WriteStartElement(XmlNodeName_EventTriggerLogType);
                        // The log type is saved by member name, unlike the other enums, because
                        // Read parses it with Enum.Parse.
                        writer.WriteValue(triggerInfo.EventLogType.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement(XmlNodeName_EventTriggerSource);
                        writer.WriteValue(triggerInfo.Source);
                        writer.WriteEndElement();

                        writer.WriteStartElement(XmlNodeName_EventTriggerEventID);
                        // A negative EventId is written as is, but it fails the UInt32 parse in
                        // Read and is not restored.
                        writer.WriteValue(triggerInfo.EventId);
                        writer.WriteEndElement();

                        writer.WriteStartElement(XmlNodeName_EventTriggerName);
                        writer.WriteValue(triggerInfo.TriggerName);
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    // Set only after every closing tag has been written; the writer is still
                    // closed in finally, which flushes the content.
                    writeSucceeded = true;
                }
                catch (Exception exc)
                {
                    // Once the count reaches the maximum, the exception is rethrown to the caller;
                    // with a maximum of 0 the first failure is rethrown at once.
                    if(writeRetryCount >= this.WriteRetryMaxCount)
                    {
                        throw exc;
                    }

                    // Earlier failures are logged with the current count and the exception, and
                    // the loop then waits and tries again.
                    Logger.Error("Setting file exports fails(retry count=" + writeRetryCount.ToString() + ")");
                    Logger.ExceptionError(exc);
                }
                finally
                {
                    if (writer != null)
                    {
                        // Closing flushes buffered output and releases the file before a retry, or
                        // before a rethrown exception leaves the method.
                        writer.Close();
                    }
                }

                if (writeSucceeded)
                {
                    // A successful attempt leaves the loop before the pause.
                    break;
                }

                // Blocks the calling thread for WriteRetryIntervalMilliSec between attempts.
                System.Threading.Thread.Sleep(this.WriteRetryIntervalMilliSec);
            } while (++writeRetryCount <= this.WriteRetryMaxCount);
        }
    }
}
