namespace BralaVio
{
    /// <summary>
    /// zX gpXCw
    /// </summary>
    public class HostFolderInfo
    {
        /// <summary>
        /// zXg
        /// </summary>
        public string m_StrHostName;
        /// <summary>
        /// IPAhX
        /// </summary>
        public string m_StrIPaddress;
        /// <summary>
        /// Edl t@CpX
        /// </summary>
        public string m_StrFolder;
        /// <summary>
        ///  c[WԂ肩
        /// </summary>
        public bool m_bPrimary;

        /// <summary>
        /// R|[lgƐ
        /// </summary>
        /// <param name="HostName"></param>
        /// <param name="IpAddress"></param>
        /// <param name="Folder"></param>
        /// <param name="bPrimary"></param>
        public HostFolderInfo(string HostName, string IpAddress, string Folder,
            bool bPrimary)
        {
            // No validation: every argument, null included, is stored as passed.
            m_StrHostName = HostName;
            m_StrIPaddress = IpAddress;
            m_StrFolder = Folder;
            m_bPrimary = bPrimary;
        }
        /// <summary>
        /// Joins host and folder with '@'. For example, host "nas1" and folder "/share" give
        /// "nas1@/share". A null part contributes an empty string.
        /// </summary>
        public string GetHostFolder()
        {
            return m_StrHostName + "@" + m_StrFolder; 
        }
    }
    /// <summary>
    /// ̎z Ȃݝb̎z
    /// pair|C^
    /// </summary>
    public class IpAddressPare
    {
        /// <summary>
        /// m|[hHOST@
        /// </summary>
        public string m_StrHostName;
        /// <summary>
        /// IP Aqb[2ԑg
        /// </summary>
        public string m_StrIPaddress;

        /// <summary>
        /// R|[lgƐ
        /// </summary>
        /// <param name="HOST"></param>
        /// <param name="IP"></param>
        public IpAddressPare(string HOST, string IP)
        {
            // Both values are kept as passed; the IP text is not checked here.
            m_StrHostName = HOST;
            m_StrIPaddress = IP;
        }
    }
    /// <summary>
    /// NXX^rXgA~g
    /// </summary>
    public class LsListElement
    {
        /// <summary>
        /// HOST
        /// </summary>
        public string m_StrHostName;
        /// <summary>
        /// Aqb[2
        /// </summary>
        public string m_StrIPaddress;
        /// <summary>
        /// [Isǉ trueFLS2LS false:Isǉ^LS2LS
        /// </summary>
        public string m_StrLS2LSFlag;
        /// <summary>
        /// Zbg tureF NALS2LŜlbgύX false:LS2LSNALS2LSlbg݂Ȃ
        /// </summary>
        public string m_StrSLEEPFlag;
        /// <summary>
        /// MACAhX
        /// </summary>
        public string m_StrMACaddress;
        /// <summary>
        /// R[Ay
        /// </summary>
        public string m_StrCodePage;

        /// <summary>
        /// R|[lgƐ
        /// </summary>
        /// <param name="HOST"></param>
        /// <param name="IP"></param>
        /// <param name="LS2LS"></param>
        /// <param name="SLEEP"></param>
        /// <param name="MAC"></param>
        /// <param name="CODE"></param>
        public LsListElement(string HOST, string IP, string LS2LS, string SLEEP, string MAC, string CODE)
        {
            // The LS2LS and SLEEP flags and the code page are stored as the strings passed in;
            // nothing here parses or checks them.
            m_StrHostName = HOST;
            m_StrIPaddress = IP;
            m_StrLS2LSFlag = LS2LS;
            m_StrSLEEPFlag = SLEEP;
            m_StrMACaddress = MAC;
            m_StrCodePage = CODE;
        }
    }
    /// <summary>
    /// NXX^rXgA
    /// </summary>
    public class DstListElement
    {
        public string m_StrHostName;
        public string m_StrShareName;
        public string m_StrDrive;
        public string m_StrSize;

        public DstListElement(string HostName, string ShareName, string Drive, string Size)
        {
            // Size stays a string, so no unit or numeric range is enforced here.
            m_StrHostName = HostName;
            m_StrShareName = ShareName;
            m_StrDrive = Drive;
            m_StrSize = Size;
        }
    }
}
