/*
 * Holds POP server connection settings (address, port, user name and password) as get/set
 * properties over private fields.
 */
namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
  public class PopInfo {
    private string m_ServerAddress = string.Empty;
    /// <summary>
    /// The parameterless constructor leaves address, user name and password empty and the port at
    /// the POP default of 110.
    /// </summary>
    private int m_ServerPort = Consts.DefaultPopServerPort;
    private string m_UserName = string.Empty;
    private string m_Password = string.Empty;

    public PopInfo() {
    }

    /// <summary>
    /// Values are stored exactly as given; no range or null checks are made.
    /// </summary>
    public PopInfo(string inServerAddress, int inServerPort, string inUserName, string inPassword) {
      this.m_ServerAddress = inServerAddress;
      this.m_ServerPort = inServerPort;
      this.m_UserName = inUserName;
      this.m_Password = inPassword;
    }

    public string ServerAddress {
      get { return this.m_ServerAddress; }
      set { this.m_ServerAddress = value; }
    }

    public int ServerPort {
      get { return this.m_ServerPort; }
      set { this.m_ServerPort = value; }
    }

    public string UserName {
      get { return this.m_UserName; }
      set { this.m_UserName = value; }
    }

    public string Password {
      get { return this.m_Password; }
      set { this.m_Password = value; }
    }

  }
}
