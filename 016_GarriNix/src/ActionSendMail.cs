using System;

namespace GarriNix
{
    public class ActionSendMail
    {
        /// <summary>
        /// Starts the mail script through the script host; an empty resolved path means no script
        /// is run, and start failures are only logged.
        /// </summary>
        public void DoAction(string sctiptFile)
        {
            try
            {
                string sctiptFileFullPath = LanbeLixLibrary.LanbeLixBMail.GetSctiptFileFullPath(sctiptFile);

                if( sctiptFileFullPath != "" )
                {
                    System.Diagnostics.Process.Start("wscript", "\"" + sctiptFileFullPath + "\"");
                }
            }
            catch (Exception ex)
            {
                SelreNex.Logger.ExceptionError(ex);
            }
        }
    }
}
