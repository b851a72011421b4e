/*
 * Writes one Windows event log entry for a status detail. It first registers the configured source
 * under the Application log if that source does not exist yet. It then fills the configured
 * description template with the detail's target and writes the entry as Information or Error,
 * using the action's event id. Any exception, including one from source registration, is logged
 * and not rethrown, so the caller carries on with its other actions.
 */
using System;
using System.Linq;

namespace GarriNix
{
    internal class ActionEventViewer
    {
        public void DoAction(MiriNex.ErrorAction errorAction,
                         MiriNex.ValbetiaErrorStructDetail valbetiaErrorStructDetail)
        {
            try
            {
                string source = errorAction.eventViewerDetail.source;
                // Registration only runs the first time a source is seen; later calls find the
                // source and go straight to writing.
                if (System.Diagnostics.EventLog.SourceExists(source) == false)
                {
                    System.Diagnostics.EventLog.CreateEventSource(source, "Application");
                }

                // The template's {0} placeholder receives the target in one of three forms chosen
                // by the target type below.
                string description;
                // Drive targets are stored as a character code, so 65 formats as "A"; other
                // targets format as their number.
                if (valbetiaErrorStructDetail.TargetType ==
                    MiriNex.TargetType.Drive)
                {
                    description = string.Format(errorAction.eventViewerDetail.description,
                                                ((char)valbetiaErrorStructDetail.Target).ToString());
                }
                else if (valbetiaErrorStructDetail.TargetType ==
                         MiriNex.TargetType.DriveNoLetter)
                {
                    // DriveNoLetter events fill the placeholder with an empty string.
                    description = string.Format(errorAction.eventViewerDetail.description, "");
                }
                else
                {
                    description = string.Format(errorAction.eventViewerDetail.description,
                                                valbetiaErrorStructDetail.Target);
                }

                // A detail that is neither info nor error still gets a formatted description, but
                // nothing is written.
                if (valbetiaErrorStructDetail.IsInfo() == true)
                {
                    System.Diagnostics.EventLog.WriteEntry(source,
                         description,
                         System.Diagnostics.EventLogEntryType.Information,
                         errorAction.eventId);
                }
                else if (valbetiaErrorStructDetail.IsError() == true)
                {
                    System.Diagnostics.EventLog.WriteEntry(source,
                        description,
                        System.Diagnostics.EventLogEntryType.Error,
                        errorAction.eventId);
                }
            }
            catch (Exception ex)
            {
                // If an error occurs before the write, no entry is produced for this detail.
                SelreNex.Logger.ExceptionError(ex);
            }
        }
    }
}
