using System;
using System.Windows.Forms;

namespace BralaVio
{
    static class Program
    {
        /// <summary>
        /// レプリケーション設定画面を開く。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DlgMainSetting(new BralaVioCore()));
        }
    }
}
