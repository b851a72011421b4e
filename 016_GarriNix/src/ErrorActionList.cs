/*
 * Routes a status detail to the outputs its configured action enables. An occurrence can go to the
 * event log, the device display, or a mail script, in that order. A recovery only updates the
 * device display. A status matching the cooling failure code and target also raises the static
 * CoolingFailureOccured event, with Recovery false on occurrence and true on recovery.
 */
using System;

using SelreNex;
using QuaviMex;

using MiriNex;
using LanbeLixLibrary;
using AltaLin;


namespace GarriNix
{
    public class ErrorActionList
    {
        public static void DoAction(ValbetiaErrorStructDetail valbetiaErrorStructDetail)
        {
            // A null result means no action is configured, so nothing runs, including the cooling
            // failure event.
            ErrorAction errorDetail = LanbeLixActionList.GetErrorInfoAction(valbetiaErrorStructDetail);
			if (errorDetail != null)
			{
				if (valbetiaErrorStructDetail.IsRecovery() == false)
				{
					if (errorDetail.eventviewer == true)
					{
						ActionEventViewer actionEventViewer = new ActionEventViewer();
						actionEventViewer.DoAction(errorDetail, valbetiaErrorStructDetail);
					}
					if (errorDetail.miconapl == true)
					{
						ActionMiconapl actionMiconapl = new ActionMiconapl();
						actionMiconapl.DoAction(valbetiaErrorStructDetail, errorDetail);
					}
					if (errorDetail.sendmail == true)
					{
						ActionSendMail actionSendMain = new ActionSendMail();
						// The script name is the two configured parts joined by "*", and that name
						// is then resolved to a path.
						actionSendMain.DoAction(errorDetail.sendmailScript.forward +
												"*" +
												errorDetail.sendmailScript.backward);
					}

					// Only the code and the target are compared, so the cooling failure is
					// recognised both when it occurs and when it recovers.
					if (valbetiaErrorStructDetail.EICodeAndTargetEquals(ValbetiaErrorStructDetail.CreateCoolingFailureError()))
					{
						OnCoolingFailureOccured(new CoolingFailureEventArgs(false));
					}
				}
				else if (valbetiaErrorStructDetail.IsRecovery() == true)
				{
					if (errorDetail.miconapl == true)
					{
						ActionMiconapl actionMiconapl = new ActionMiconapl();
						actionMiconapl.DoAction(valbetiaErrorStructDetail, errorDetail);
					}

					if (valbetiaErrorStructDetail.EICodeAndTargetEquals(ValbetiaErrorStructDetail.CreateCoolingFailureError()))
					{
						OnCoolingFailureOccured(new CoolingFailureEventArgs(true));
					}
				}
			}
        }


		public static event EventHandler<CoolingFailureEventArgs> CoolingFailureOccured;
		public static void OnCoolingFailureOccured(CoolingFailureEventArgs e)
		{
			if (CoolingFailureOccured != null)
			{
				// The sender is null because the event is static; handlers run on the thread that
				// called DoAction.
				CoolingFailureOccured(null, e);
			}
		}
    }

	/// <summary>
	/// Recovery is true when the cooling failure has cleared, and false when it has just occurred.
	/// </summary>
	public class CoolingFailureEventArgs : EventArgs
	{
        private bool recovery;
		public CoolingFailureEventArgs(bool recovery)
        {
            this.recovery = recovery;
        }
        
        public bool Recovery
        {
            get {return recovery;}
        }
	}
}
