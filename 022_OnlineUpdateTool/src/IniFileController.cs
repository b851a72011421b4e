/*
 * Declares P/Invoke bindings to the Win32 profile-string functions in kernel32, so other code can
 * read and write values in INI-format files by section and key name.
 */
using System.Text;
using System.Runtime.InteropServices;
using SelreNex;

namespace OnlineUpdateTool
{
    /// <summary>
    /// iniファイル取得・更新
    /// </summary>
    class IniFileController
    {
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileString")]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("KERNEL32.DLL", EntryPoint = "WritePrivateProfileString")]
        public static extern uint WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);
    }
}
