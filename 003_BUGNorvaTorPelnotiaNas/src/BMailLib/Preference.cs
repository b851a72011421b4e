/*
 * Reads program preferences once from BMailPrefs.xml in the application folder into a single
 * lazily built instance, falling back to defaults for anything missing. The constructor calls
 * Read, which scans every element by local name and keeps each integer that parses; the values are
 * exposed read-only and never reloaded. MailSendConnection uses the SMTP read timeout as its
 * stream's ReadTimeout.
 */
using System;
using System.IO;
using System.Xml;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
  public class Preference {
    private const string XmlFileName = "BMailPrefs";
    private const string XmlFileExtension = "xml";
    private const string XmlNodeName_Root = "BMailPrefs";
    private const string XmlNodeName_LogLevel = "LogLevel";
    private const string XmlNodeName_NetworkAdaptorIndex = "NetworkAdaptorIndex";
    private const string XmlNodeName_SmtpServerReadTimeoutMilliSec = "SMTPServerReadTimeoutMilliSec";
    private const string XmlNodeName_PopServerReadTimeoutMilliSec = "POPServerReadTimeoutMilliSec";

    private const Int32 DefaultLogLevel = 5;
    private const Int32 DefaultNetworkAdaptorIndex = 0; // First network adapter.
    private const Int32 DefaultSmtpServerReadTimeoutMilliSec = 5000;
    private const Int32 DefaultPopServerReadTimeoutMilliSec = 5000;

    public int LogLevel {
      get { return m_LogLevel; }
    }

    public int NetworkAdaptorIndex {
      get { return m_NetworkAdaptorIndex; }
    }

    public int SmtpServerReadTimeoutMilliSec {
      get { return m_SmtpServerReadTimeoutMilliSec; }
    }

    public int PopServerReadTimeoutMilliSec {
      get { return m_PopServerReadTimeoutMilliSec; }
    }

    public static Preference Instance {
      get { return Singleton; }
    }

    public static Preference GetInstance() {
      return Instance;
    }

    static readonly Preference Singleton = new Preference();

    /// <summary>
    /// ChangeExtension turns "BMailPrefs" into "BMailPrefs.xml", which is then joined to the
    /// application folder path.
    /// </summary>
    private string m_XmlFilePath = Path.Combine(PathUtils.GetApplicationFolderPath(), Path.ChangeExtension(XmlFileName, XmlFileExtension));

    // Member.
    private int m_LogLevel = DefaultLogLevel;
    /// <summary>
    /// Starts at 0 by the language default, the same value as DefaultNetworkAdaptorIndex.
    /// </summary>
    private int m_NetworkAdaptorIndex;
    private Int32 m_SmtpServerReadTimeoutMilliSec = DefaultSmtpServerReadTimeoutMilliSec;
    private Int32 m_PopServerReadTimeoutMilliSec = DefaultPopServerReadTimeoutMilliSec;

    private Preference() {
      Read();
    }

    // Read.
    private void Read() {
      Int32 intResult = 0;

      XmlTextReader xml = null;
      // A missing or malformed file throws; the empty catch keeps the defaults and any values
      // already read, and the finally closes the reader.
      try {
        xml = new XmlTextReader(this.m_XmlFilePath);
        xml.XmlResolver = null;
        // Element names are matched wherever they appear, not just under the root, and a repeated
        // element overwrites the earlier value.
        while(xml.Read()) {
          XmlNodeType nodeType = xml.NodeType;
          switch(nodeType) {
            case XmlNodeType.Element:
              switch(xml.LocalName) {
                case XmlNodeName_LogLevel:
                  // Non-numeric text keeps the current value; any integer, including zero or a
                  // negative one, is stored as is.
                  if(Int32.TryParse(xml.ReadString(), out intResult)) {
                    this.m_LogLevel = intResult;
                  }
                  break;

                case XmlNodeName_NetworkAdaptorIndex:
                  if(Int32.TryParse(xml.ReadString(), out intResult)) {
                    this.m_NetworkAdaptorIndex = intResult;
                  }
                  break;

                case XmlNodeName_SmtpServerReadTimeoutMilliSec:
                  if(Int32.TryParse(xml.ReadString(), out intResult)) {
                    this.m_SmtpServerReadTimeoutMilliSec = intResult;
                  }
                  break;

                case XmlNodeName_PopServerReadTimeoutMilliSec:
                  if(Int32.TryParse(xml.ReadString(), out intResult)) {
                    this.m_PopServerReadTimeoutMilliSec = intResult;
                  }
                  break;
              }
              break;
          }
        }
      }
      catch {
        // non-exception
      }
      finally {
        if(null != xml) {
          xml.Close();
        }
      }
    }
  }
}
