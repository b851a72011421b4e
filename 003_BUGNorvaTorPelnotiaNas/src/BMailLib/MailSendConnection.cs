using System;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
  /// <summary>
  /// Manages a connection between Send Mail and smtp server.
  /// </summary>
  public class MailSendConnection : IDisposable {
    /// <summary>
    /// Processes server certificate validation.
    /// </summary>
    public class SslTlsCertificateValidation {

      /// <summary>
      /// RemoteCertificateValidationCallback returned
      /// value.
      /// </summary>
      public SslPolicyErrors ResultSslPolicyErrors;

      /// <summary>
      /// RemoteCertificateValidationCallback returned
      /// value.
      /// </summary>
      public X509ChainStatusFlags ResultX509ChainStatusFlags;

      /// <summary>
      /// True to accept server certificate includes
      /// UntrustedRoot even though
      /// SslPolicyErrors.RemoteCertificateChainErrors is
      /// set to ResultSslPolicyErrors.
      /// </summary>
      private bool m_AcceptUntrustedRoot;

      public SslTlsCertificateValidation() {
      }

      /// <summary>
      /// Constructor to initialize member.
      /// </summary>
      /// <param name="inAcceptUntrustedRoot">
      /// True to accept server certificate includes
      /// UntrustedRoot even though
      /// SslPolicyErrors.RemoteCertificateChainErrors is
      /// set to RemoteCertificateValidationCallback
      /// sslPolicyErrors argument</param>
      public SslTlsCertificateValidation(bool inAcceptUntrustedRoot) {
        this.m_AcceptUntrustedRoot = inAcceptUntrustedRoot;
      }

      /// <summary>
      /// Method process server certificate validation.
      /// </summary>
      /// <param name="sender">
      /// An object that contains state information for this
      /// validation.</param>
      /// <param name="inCertificate">The certificate used to
      /// authenticate the remote party.</param>
      /// <param name="inChain">The chain of certificate
      /// authorities associated with the remote
      /// certificate.</param>
      /// <param name="inErrors">One or more errors
      /// encountered while attempting to validate the
      /// supplied remote certificate.</param>
      /// <returns>true to indicate thet the specified
      /// certificate is valid; otherwise, false.</returns>
      /// <remarks>Specified to
      /// RemoteCertificateValidationCallback.</remarks>
      public bool OnCertificateValidation(object sender, X509Certificate inCertificate, X509Chain inChain,
          SslPolicyErrors inErrors) {
        Logger.Notice("--- Server certificate ---------------------------");
        Logger.Notice(inCertificate.ToString());
        Logger.Notice("--------------------------------------------------");

        bool result = true;
        ResultSslPolicyErrors = inErrors;

        if((inErrors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0) {
          result = false;
        }

        if((inErrors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0) {
          result = false;
        }

        // Chain errors are accepted only when untrusted roots are allowed, some chain element
        // reports UntrustedRoot, and no other policy error is set.
        if((inErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0) {
          // This server is self certificate.
          if(this.m_AcceptUntrustedRoot) {
            result = false;
            bool accept = false;
            // Every element is visited, so ResultX509ChainStatusFlags ends up holding the status
            // of the last chain element only.
            Array.ForEach(inChain.ChainStatus, s => {
              if(s.Status == X509ChainStatusFlags.UntrustedRoot) {
                accept = true;
              }
              ResultX509ChainStatusFlags = s.Status;
            });

            if(accept && (inErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) == 0) {
              result = true;
            }
          }
          else {
            result = false;
            bool accept = false;
            Array.ForEach(inChain.ChainStatus, s => {
              accept = false;
              ResultX509ChainStatusFlags = s.Status;
            });

            if(accept) {
              result = true;
            }
          }
        }

        if(!result) {
          // Case of an invalid certificate.
          Logger.Error("When an error is detected Certificates: " + inErrors.ToString());
        }

        return result;
      }
    }

    private TcpClient m_TcpClient;
    private Stream m_Stream;
    private string m_ServerAddress = String.Empty;
    private int m_ServerPort = Consts.DefaultSmtpServerPort;
    private int m_ReplyCode;
    private bool m_ReplyLineEnd;
    private Encoding m_Encoding = Encoding.ASCII;
    private string m_ReceivedMessage = String.Empty;

    /// <summary>
    /// The TcpClient is created here and Close nulls it, so an instance cannot connect again after
    /// Close.
    /// </summary>
    public MailSendConnection(string inServerAddress, int inServerPort, Encoding inEncoding) {
      m_ServerAddress = inServerAddress;
      m_ServerPort = inServerPort;
      m_Encoding = inEncoding;
      m_TcpClient = new TcpClient();
    }

    /// <summary>
    /// Server address. This is an URL or an IP address.
    /// </summary>
    public string ServerAddress {
      get { return m_ServerAddress; }
      set { m_ServerAddress = value; }
    }

    /// <summary>
    /// Server port.
    /// </summary>
    public int ServerPort {
      get { return m_ServerPort; }
      set { m_ServerPort = value; }
    }

    public Encoding Encoding {
      get { return this.m_Encoding; }
      set { this.m_Encoding = value; }
    }

    /// <summary>
    /// Received message from a server.
    /// </summary>
    public string ReceivedMessage {
      get {
        return this.m_ReceivedMessage;
      }
    }

    /// <summary>
    /// Recieved reply code of SMTP server.
    /// </summary>
    public int ReplyCode {
      get { return this.m_ReplyCode; }
    }

    public bool ReplyLineEnd {
      get { return this.m_ReplyLineEnd; }
    }

    public bool IsSslTls {
      get {
        if(m_Stream is SslStream) {
          return true;
        }
        else {
          return false;
        }
      }
    }

    public void Connect() {
      Trace.Assert(null != m_TcpClient);

      m_TcpClient.Connect(m_ServerAddress, m_ServerPort);
      m_Stream = m_TcpClient.GetStream();
      // Reads block for at most the configured timeout and then throw instead of waiting for the
      // server forever.
      m_Stream.ReadTimeout = Preference.Instance.SmtpServerReadTimeoutMilliSec;
    }

    /// <summary>
    /// Can be called repeatedly; later calls find both fields null and do nothing.
    /// </summary>
    public void Close() {
      if(null != m_Stream) {
        m_Stream.Close();
      }
      m_Stream = null;

      if(null != m_TcpClient) {
        m_TcpClient.Close();
      }
      m_TcpClient = null;
    }

    public bool IsConnected {
      get {
        return (null != m_Stream) && (null != m_TcpClient);
      }
    }

    public void Send(String inString) {
      Send(inString, false);
    }

    /// <summary>
    /// With inHideLogOutput, every character except CR and LF is logged as '*', so "abc\r\n" is
    /// logged as "***\r\n". Length and line breaks stay visible.
    /// </summary>
    public void Send(String inString, bool inHideLogOutput) {
      Trace.Assert(null != m_Encoding);
      Trace.Assert(null != m_Stream);

      // Convert from string to byte[].
      byte[] dBytesData = m_Encoding.GetBytes(inString);

      // Send a message string to server.
      m_Stream.Write(dBytesData, 0, dBytesData.Length);

      // Write to log
      Logger.Notice("<- " + (inHideLogOutput ? Regex.Replace(inString, "[^\r\n]", "*") : inString));
    }

    /// <summary>
    /// Recieves a command message from smtp server.
    /// </summary>
    /// <returns>Received a message.</returns>
    public string Receive() {
      Trace.Assert(null != m_Encoding);
      Trace.Assert(null != m_Stream);

      m_ReplyLineEnd = false;

      byte[] dReceivedBytes = new byte[1024];
      string message = String.Empty;
      // Without the Multiline option this matches only when the whole buffer is a single
      // continuation line, for example "250-SIZE\r\n".
      const string multiLineEndPattern = @"^\d{3}-[^\r\n]*\r\n$";

      using(MemoryStream memoryStream = new MemoryStream()) {
        Int32 readLength;
        // Keeps reading until the buffer ends with CRLF and is not just one "NNN-" continuation
        // line. Text is decoded from the whole buffer each time, so a multi-byte character split
        // across reads is joined.
        do {
          readLength = 0;
          readLength = m_Stream.Read(dReceivedBytes, 0, dReceivedBytes.Length);
          // Read returns 0 only when the peer has closed; without this check the loop would spin
          // forever.
          if(0 == readLength) {
            throw new IOException("The connection was closed by the server.");
          }

          memoryStream.Write(dReceivedBytes, 0, readLength);

          // Byte[] -> String
          message = m_Encoding.GetString(memoryStream.ToArray());
        } while(!message.EndsWith("\r\n") || Regex.IsMatch(message, multiLineEndPattern));
      }

      // True when the last line is a final reply line "NNN text\r\n", for example "250 OK\r\n".
      if(Regex.IsMatch(message, @"\d{3}\s[^\r\n]*\r\n$")) {
        m_ReplyLineEnd = true;
      }

      // The code comes from the first three digits of the buffer: "250-a\r\n250 b\r\n" gives 250.
      // If there is no match, ReplyCode keeps its previous value.
      Match match = Regex.Match(message, @"^(?<reply>\d{3}).+");
      if(match.Length > 0) {
        m_ReplyCode = Int32.Parse(match.Groups["reply"].ToString());
      }

      m_ReceivedMessage = message;

      // Write to log.
      Logger.Notice("-> " + message);

      return m_ReceivedMessage;
    }

    /// <summary>
    /// Wraps the already connected stream in TLS, as needed for implicit TLS or after STARTTLS. On
    /// success all later Send and Receive calls go through the TLS stream.
    /// </summary>
    public void AuthSslTls(SslProtocols inSslTlsProtocol, bool inAcceptUntrustedRoot) {
      Trace.Assert(null != m_Stream);

      SslStream sslTlsStream = null;
      SslTlsCertificateValidation callback = null;
      try {
        callback = new SslTlsCertificateValidation(inAcceptUntrustedRoot);

        sslTlsStream = new SslStream(
            m_Stream, // Inner Stream
            true, // leaveInnerStreamOpen
            new RemoteCertificateValidationCallback(callback.OnCertificateValidation), // userCertificateValidationCallback
            null); // userCertificateSelectionCallback

        sslTlsStream.ReadTimeout = Preference.Instance.SmtpServerReadTimeoutMilliSec;

        // Establish an SSL/TLS connection
        sslTlsStream.AuthenticateAsClient(
            ServerAddress, // targetHost
            null, // clientCertificates
            inSslTlsProtocol, // enabledSslProtocols
            false); // checkCertificateRevocation

        if(!sslTlsStream.IsAuthenticated) {
          Logger.Error("Failed SSL/TLS authentication.");
          throw new ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_SslTlsFailedAuthentication"));
        }

        if(!sslTlsStream.IsEncrypted) {
          Logger.Error("Data encryption is not enabled for this SSL/TLS connection.");
          throw new ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_SslTlsIsNotEncrypted"));
        }

        if(!sslTlsStream.IsSigned) {
          Logger.Error("Data signature is not enabled for this SSL/TLS connection.");
          throw new ApplicationException(LanguageXMLUtil.GetText("RES_MailSendErr_SslTlsIsNotDataSigned"));
        }
      }
      catch(Exception ex) {
        Logger.Notice("              IsAuthenticated = " + sslTlsStream.IsAuthenticated.ToString());
        Logger.Notice("                  IsEncrypted = " + sslTlsStream.IsEncrypted.ToString());
        Logger.Notice("      IsMutuallyAuthenticated = " + sslTlsStream.IsMutuallyAuthenticated.ToString());
        Logger.Notice("                     IsServer = " + sslTlsStream.IsServer.ToString());
        Logger.Notice("                     IsSigned = " + sslTlsStream.IsSigned.ToString());

        // Closes the TLS wrapper and then the whole connection, so a failed handshake leaves
        // IsConnected false.
        sslTlsStream.Close();
        Close();

        Logger.ExceptionError(ex);

        // SslPolicyErrors data is good for debug.
        if(0 != callback.ResultSslPolicyErrors) {
          ex.Data.Add("SslPolicyErrors", callback.ResultSslPolicyErrors);
        }

        // X509ChainStatusFlags data is good for debug.
        if(0 != callback.ResultX509ChainStatusFlags) {
          ex.Data.Add("X509ChainStatusFlags", callback.ResultX509ChainStatusFlags);
        }

        Logger.Notice("SslPolicyError = " + callback.ResultSslPolicyErrors.ToString());
        Logger.Notice("X509ChainStatusFlags = " + callback.ResultX509ChainStatusFlags.ToString());

        throw ex;
      }

      // Established an SSL/TLS connection
      Logger.Notice("Establish an SSL/TLS connection");
      Logger.Notice("        Authenticated = " + sslTlsStream.IsAuthenticated.ToString());
      Logger.Notice("            Encrypted = " + sslTlsStream.IsEncrypted.ToString());
      Logger.Notice("               Signed = " + sslTlsStream.IsSigned.ToString());
      Logger.Notice("          SslProtocol = " + sslTlsStream.SslProtocol.ToString());
      Logger.Notice("      CipherAlgorithm = " + sslTlsStream.CipherAlgorithm.ToString());
      Logger.Notice("       CipherStrength = " + sslTlsStream.CipherStrength.ToString());
      Logger.Notice("        HashAlgorithm = " + sslTlsStream.HashAlgorithm.ToString());
      // HashStrength is only logged when a hash algorithm is in use; with None it is reported as
      // 0.
      Logger.Notice("         HashStrength = " + (sslTlsStream.HashAlgorithm == HashAlgorithmType.None ? "0" : sslTlsStream.HashStrength.ToString()));
      Logger.Notice(" KeyExchangeAlgorithm = " + sslTlsStream.KeyExchangeAlgorithm.ToString());
      Logger.Notice("  KeyExchangeStrength = " + sslTlsStream.KeyExchangeStrength.ToString());

      // From here IsSslTls is true and the plain network stream is reached only through the TLS
      // stream.
      m_Stream = sslTlsStream;
    }

    /// <summary>
    /// Disposes all resources who had been used.
    /// </summary>
    public void Dispose() {
      Close();
    }

    /// <summary>
    /// Deconstructor
    /// </summary>
    ~MailSendConnection() {
      // TcpClient is implemented IDisposable. When finalizer
      // is not called Deconstructor will be released all
      // resources of m_TcpClient.
      Close();
    }
  }
}
