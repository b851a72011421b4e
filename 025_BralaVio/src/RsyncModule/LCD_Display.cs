/*
 * Tracks whether a replication error is being shown and reports state changes to
 * ErrorNotify.ReplicationError. LCD_Error_display sets the flag and LCD_Error_clear resets it.
 * LCD_Error_Continuation reports again based on the flag.
 */
using System.Windows.Forms;
using System.Net.Sockets;
using System.ServiceProcess;
using System.DirectoryServices;
using LanguageXML;

namespace RsyncModule
{
	class LCD_Display
	{
        /// <summary>
        /// One shared lock keeps each ErrorNotify call and flag update together across threads.
        /// </summary>
        private static object lockObject = new object();
        /// <summary>
        /// G[t O
        /// true:G[t @false:G[グ܂ś
        /// </summary>
        private static bool bReplicationError = false;

        /// <summary>
        /// G[\
        /// </summary>
        public static void LCD_Error_Continuation()
        {
            lock (lockObject)
            {
                // The flag picks the first argument: false after LCD_Error_display, and true after
                // LCD_Error_clear or before either has run. The second argument is always false
                // here.
                if (bReplicationError)
                {
                    ErrorNotify.ReplicationError(false, false);
                }
                else
                {
                    ErrorNotify.ReplicationError(true, false);
                }
            }
        }
        /// <summary>
        /// [ol
        /// </summary>
        public static void LCD_Error_display()
        {
            lock (lockObject)
            {
                // G[i[gàONɁI
                ErrorNotify.ReplicationError(false, true);
                // The flag is set after the notify call, inside the lock, so Continuation cannot
                // observe it in between.
                bReplicationError = true;
            }
        }
        /// <summary>
        /// l
        /// </summary>
        public static void LCD_Error_clear()
        {
            lock (lockObject)
            {
                // u[v@Pۂ
                ErrorNotify.ReplicationError(true, true);
                bReplicationError = false;
            }
        }
	}
}
