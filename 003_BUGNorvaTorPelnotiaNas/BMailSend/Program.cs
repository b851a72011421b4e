using System;
using BUG.NorvaTor.Pelnotia.Nas.BMailLib;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSend
{
    static class Program
    {
        /// <summary>
        /// BMailSend &lt;templateNo&gt; [p0..p9] [/EVENT &lt;Application|System|Security&gt; &lt;Source&gt; &lt;EventId&gt;]
        /// Sends the template's mail to every recipient of BMailSetting.xml (see MailSender).
        /// </summary>
        /// <returns>0: sent or notification off, -1: failed</returns>
        static int Main(string[] args)
        {
            try
            {
                Logger.Instance.SetLogLevel(Preference.Instance.LogLevel);
                Logger.Notice("Start the application " + Environment.CommandLine);

                NetInfoCache.Initialize();
                new MailSender(args).SendMail();

                Logger.Notice("Exit the application");
                return 0;
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
                for (Exception e = ex; e != null; e = e.InnerException)
                    Console.Error.WriteLine(e.Message);
                return -1;
            }
        }
    }
}
