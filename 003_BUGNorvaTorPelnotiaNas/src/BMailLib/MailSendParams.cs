/*
 * Holds the settings for one mail send (SMTP server, port, authentication, the PbS POP server
 * details, character set and SSL/TLS options) and turns a message into the text sent after the
 * SMTP DATA command. GetMessageData writes From and To, a Subject split into base64 encoded-words,
 * the MIME headers and the body, ending with the lone-dot terminator line. The chosen CharSet
 * drives both the charset name in the headers and the Encoding used for the bytes, so
 * GetCharSetString and GetEncoding must map each value alike. With UTF-8 the body is base64; with
 * ISO-2022-JP it is sent as 7bit text.
 */
using System;
using System.Security.Authentication;
using System.Text;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    public class MailSendParams
    {
        /// <summary>
        /// Flags, so several methods can be combined in one value; the field defaults to None (0).
        /// </summary>
        [FlagsAttribute]
        public enum AuthMethod
        {
            None    = 0, // Not use Authentication
            Plain   = 1, // Plain
            Login   = (1 << 1), // 2 // Login
            CRAMMD5 = (1 << 2)  // 4 // CRAM-MD5
        };
        public enum CharSet
        {
            UTF8,
            ISO2022JP
        };
        public enum SSLTLSMode
        {
            None = 0,    // No use SSL/TLS
            WrapperMode, // 1 // WrapperMode (SSL/TLS used from the start, port 465)
            StartTls     // 2 // StartTLS
        };

        #region Member variables

        // Server information
        private AuthMethod m_AuthMethod;
        private string     m_SmtpServerAddress       = string.Empty;
        /// <summary>
        /// Default SMTP port 25 and POP port 110; no code here changes them when SslTlsMode is set.
        /// </summary>
        private Int32      m_SmtpServerPort          = 25;
        private string     m_AuthUserName            = string.Empty;
        private string     m_AuthPassword            = string.Empty;

        // PbS information
        private bool       m_UsePbS                  = false;
        private string     m_PbSPopServerAddress     = string.Empty;
        private Int32      m_PbSPopServerPort        = 110;
        private string     m_PbSUserName             = string.Empty;
        private string     m_PbSPassword             = string.Empty;

        // Option information
        private CharSet    m_CharSet;
        /// <summary>
        /// Defaults to None, the zero member; m_CharSet likewise starts as UTF8.
        /// </summary>
        private SSLTLSMode m_SslTlsMode;

        private bool       m_AcceptUntrustedRootOnSslTls = false;

        private SslProtocols m_SslTlsProtocol            = SslProtocols.Tls;

        #endregion

        #region Constructors

        public MailSendParams()
        {
        }

        #endregion

        #region Properties

        #region Server information

        public string SmtpServerAddress
        {
            get { return m_SmtpServerAddress; }
            set { m_SmtpServerAddress = value; }
        }
        public Int32 SmtpServerPort
        {
            get { return m_SmtpServerPort; }
            set { m_SmtpServerPort = value; }
        }
        public AuthMethod AuthMethodValue
        {
            get { return m_AuthMethod; }
            set { m_AuthMethod = value; }
        }
        public string AuthUserName
        {
            get { return m_AuthUserName; }
            set { m_AuthUserName = value; }
        }
        public string AuthPassword
        {
            get { return m_AuthPassword; }
            set { m_AuthPassword = value; }
        }

        #endregion

        #region PbS information

        public bool UsePbS
        {
            get { return m_UsePbS; }
            set { m_UsePbS = value; }
        }
        public string PbSPopServerAddress
        {
            get { return m_PbSPopServerAddress; }
            set { m_PbSPopServerAddress = value; }
        }
        public Int32 PbSPopServerPort
        {
            get { return m_PbSPopServerPort; }
            set { m_PbSPopServerPort = value; }
        }
        public string PbSUserName
        {
            get { return m_PbSUserName; }
            set { m_PbSUserName = value; }
        }
        public string PbSPassword
        {
            get { return m_PbSPassword; }
            set { m_PbSPassword = value; }
        }

        #endregion

        #region Option information
        public CharSet CharSetValue
        {
            get { return m_CharSet; }
            set { m_CharSet = value; }
        }
        public SSLTLSMode SslTlsMode
        {
            get { return m_SslTlsMode; }
            set { m_SslTlsMode = value; }
        }
        public bool AcceptUntrustedRootOnSslTls
        {
            get { return m_AcceptUntrustedRootOnSslTls; }
            set { m_AcceptUntrustedRootOnSslTls = value; }
        }

        public SslProtocols SslTlsProtocol
        {
            get { return m_SslTlsProtocol; }
            set { m_SslTlsProtocol = value; }
        }

        #endregion

        #endregion

        #region Methods

        public string GetMessageData(MailMessage inMessage)
        {
            // ISO-2022-JP text is already 7-bit, so only UTF-8 is base64-encoded.
            bool isUsingBase64 = (CharSetValue == CharSet.ISO2022JP) ? false : true;

            string strData = string.Empty;
            strData += "From: " + inMessage.From + "\r\n";
            strData += "To: "   + inMessage.To   + "\r\n";

            // Subject
            strData += CreateEncodedSubjectField(inMessage.Subject);

            // Other headers and Body
            strData += "MIME-Version: 1.0\r\n";
            strData += "Content-Type: text/plain; charset=" + GetCharSetString() + "\r\n";
            strData += "Content-Transfer-Encoding: " + (isUsingBase64 ? "base64" : "7bit") + "\r\n";
            strData += "\r\n";

            // A line holding only a dot would end the DATA section early, so it is doubled; this
            // runs on the raw text before any base64 step.
            string body = inMessage.Body.Replace("\r\n.\r\n", "\r\n..\r\n");
            // InsertLineBreaks splits the base64 text into lines of 76 characters.
            if (isUsingBase64) body = GetBase64String(body, Base64FormattingOptions.InsertLineBreaks);
            // The closing CRLF, dot, CRLF ends the SMTP DATA section.
            strData += body + "\r\n" + ".\r\n";

            return strData;
        }
        /// <summary>
        /// Returns the whole Subject header as encoded-words of the form =?charset?B?base64?=, with
        /// continuation lines starting with a space and every line ending in CRLF.
        /// </summary>
        private string CreateEncodedSubjectField(string inSubject)
        {
            string result = string.Empty;

            string delimiterHead  = "=?";
            string delimiterTail  = "?=";
            int    stringPosition = 0;
            do
            {
                string strField = (result.Length <= 0) ? "Subject: " : " ";
                strField += delimiterHead + GetCharSetString() + "?B?";

                int length = 0;
                // Tries ever longer prefixes of the remaining text and keeps the longest whose
                // line stays under 75 characters. Example with UTF-8 and ASCII text: the first
                // line starts "Subject: =?utf-8?B?" (19 chars), so 19 + encoded + 2 < 75 allows 52
                // base64 chars, that is 13 groups or 39 bytes; continuation lines start with 11
                // chars and take 45 bytes.
                for (int index = 0; (stringPosition + index) <= inSubject.Length; index++)
                {
                    Int32 bytes = GetBytesFromString(inSubject.Substring(stringPosition, index)).Length;

                    // Base64 turns every 3 bytes (3*8=24 bits) into 4 characters of 6 bits each (4*6=24 bits).
                    Int32 trim          = (bytes / 3) + ((bytes % 3 == 0) ? 0 : 1);    // =(bytes-remainder) / 3 + (remainder is 0 ? 0 : 1)
                    Int32 encodedBytes  = trim * 4;

                    // Bytes are counted anew for each whole prefix rather than summed, so escape
                    // bytes of a stateful encoding such as ISO-2022-JP are included.
                    if ((strField.Length + encodedBytes + delimiterTail.Length) >= 75) break;
                    length = index;
                }
                // An empty subject still gives one line with an empty encoded-word, because the
                // do-while runs once and then 0 < 0 ends it.
                strField += GetBase64String(inSubject.Substring(stringPosition, length));
                strField += delimiterTail;
                stringPosition += length;
                result    = result + strField + "\r\n";
            } while(stringPosition < inSubject.Length);

            return result;
        }

        #region String and Bytes convert

        public string GetBase64String(string inString)
        {
            return GetBase64String(inString, Base64FormattingOptions.None);
        }

        public string GetBase64String(string inString, Base64FormattingOptions inOptions)
        {
            return Convert.ToBase64String(GetBytesFromString(inString), inOptions);
        }

        public byte[] GetBytesFromString(string inString)
        {
            return GetEncoding().GetBytes(inString);
        }

        public string GetStringFromBytes(byte[] inBytes)
        {
            return GetEncoding().GetString(inBytes);
        }

        public Encoding GetEncoding()
        {
            Encoding encoding = null;
            // Any value not listed falls back to UTF-8.
            switch (m_CharSet)
            {
                case CharSet.ISO2022JP:
                    encoding = Encoding.GetEncoding(50220);   // japanese (iso-2022-jp)
                    break;
                case CharSet.UTF8:
                default:
                    encoding = Encoding.GetEncoding(65001);   // Unicode (UTF-8)
                    break;
            }
            return encoding;
        }
        #endregion

        public string GetCharSetString()
        {
            string str = string.Empty;
            // Must match GetEncoding case for case, since this name is declared in the headers for
            // bytes that GetEncoding produces.
            switch (m_CharSet)
            {
                case CharSet.ISO2022JP:
                    str = @"ISO-2022-JP";
                    break;
                case CharSet.UTF8:
                default:
                    str = @"utf-8";
                    break;
            }
            return str;
        }

        #endregion
    }
}
