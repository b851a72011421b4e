using System;
using System.Collections.Generic;

namespace MiriNex
{
    /// <summary>
    /// Notification settings for one code; the EI constants repeat the values in
    /// ValbetiaErrorStructDetail and must stay equal to them.
    /// </summary>
    public class ErrorAction
    {
        // ********** Constant define List ****************************

        /// <summary>
        /// Notification type : information
        /// </summary>
        public const int EI_NOTIFICATION_INFO = 0;

        /// <summary>
        /// Notification type : error
        /// </summary>
        public const int EI_NOTIFICATION_ERROR = 1;

        // ********** Constant define List ****************************

        // ********** Setting List Info ****************************
        /// <summary>
        /// Notification type   Info or Error
        /// </summary>
        public int ei { get; set; }

        /// <summary>
        /// Error occurrence code number
        /// </summary>
        public byte code { get; set; }
        /// <summary>
        /// A second byte code, separate from code, kept next to it.
        /// </summary>
        public byte notificationCode { get; set; }
        /// <summary>
        /// Details IDnumber for the event viewer
        /// </summary>
        public int eventId { get; set; }
        /// <summary>
        /// Whether or not NASNavi Notice
        /// </summary>
        public bool nasnavi { get; set; }
        /// <summary>
        /// Event viewer notification settings
        /// </summary>
        public bool eventviewer { get; set; }
        /// <summary>
        /// Micon apl command notification settings
        /// </summary>
        public bool miconapl { get; set; }
        /// <summary>
        /// Whether or not sendmail Notice
        /// </summary>
        public bool sendmail {get; set; }

        /// <summary>
        /// Details Setting of Notifications for the event viewer
        /// </summary>
        public EventViewerDetail eventViewerDetail { get; set; }

        /// <summary>
        /// Setting of Notifications for the mail
        /// </summary>
        public SendMailScript sendmailScript { get; set; }

        /// <summary>
        /// Micon apl command notification file
        /// </summary>
        public MiconaplDetail miconaplDetail { get; set; }
        // ********** Setting List Info ****************************

        // ***** Constructor *****
        /// <summary>
        /// constructor
        /// </summary>
        public ErrorAction()
        {
            // Sub-objects are created up front so callers can set their properties without null
            // checks.
            this.eventViewerDetail = new EventViewerDetail();
            this.sendmailScript = new SendMailScript();
            this.miconaplDetail = new MiconaplDetail();
        }
    }
    /// <summary>
    /// LED, buzzer and display settings, all held as strings.
    /// </summary>
    public class MiconaplDetail
    {
        /// <summary>
        /// HDD/SYSTEM error LED notification information
        /// </summary>
        public string led { get; set; }
        /// <summary>
        /// A separate LED setting kept next to led.
        /// </summary>
        public string hddErrorLed { get; set; }
        /// <summary>
        /// Buzzer notification information
        /// </summary>
        public string buzzer { get; set; }
        /// <summary>
        /// LCD message string
        /// </summary>
        public string lcdMessage { get; set; }
    }

    /// <summary>
    /// Mail text pieces in two strings, forward and backward.
    /// </summary>
    public class SendMailScript
    {
        /// <summary>
        /// Send (e-mail template printout)
        /// </summary>
        public string forward { get; set; }
        /// <summary>
        /// Send (e-mail template printout)
        /// </summary>
        public string backward { get; set; }

        /// <summary>
        /// Empty constructor; both strings stay null until set.
        /// </summary>
        public SendMailScript()
        {
        }
    }

    /// <summary>
    /// Event log description and source.
    /// </summary>
    public class EventViewerDetail
    {
        /// <summary>
        /// Description on the event message
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// Source on the event message
        /// </summary>
        public string source { get; set; }

        /// <summary>
        /// Empty constructor; both strings stay null until set.
        /// </summary>
        public EventViewerDetail()
        {
        }
    }

    /// <summary>
    /// Resource type
    /// </summary>
	public enum TargetType
	{
		/// <summary>
		/// None means no resource; ToCsv leaves the third field empty for it.
		/// </summary>
		None = 0,
		Disk = 1,
		Array = 2,
		UsbDisk = 3,
        Task = 4,
        /// <summary>
        /// Drive stores a character code in the target number, while DriveNoLetter writes no number
        /// at all.
        /// </summary>
        Drive = 5,
        DriveNoLetter = 6
    }
}
