/*
 * Shows a status on the device hardware: the HDD error LED, the LCD and LEDs, and the buzzer.
 * These are driven through Micon calls while a PriteTorWrapper is held open. Recovery statuses
 * turn the HDD LED off and never sound the buzzer. A private helper also turns the current error
 * and info status lists into LCD message strings using each status's configured template.
 */
using System;
using System.Collections.Generic;

using QuaviMex;
using SelreNex;
using AltaLin;
using LanbeLixLibrary;

namespace GarriNix
{
    public class ActionMiconapl
    {
        /// <summary>
        /// Each status with no configured action, or with this output disabled, is skipped.
        /// Messages are appended to the caller's lists in the order of the status lists.
        /// </summary>
        private void GetMiconaplList(ref List<string> errMessages, ref List<string> infoMessages)
        {
            foreach (var error in MiriNex.ValbetiaErrorStructDetails.errStatusList)
            {
                var errorInfo = LanbeLixActionList.GetErrorInfoAction(error);
                if (errorInfo != null && errorInfo.miconapl == true)
                {
                    // Unlike the event log path, the target is passed as is, so a drive target of
                    // 65 formats as "65", not "A".
                    string errMessage = string.Format(errorInfo.miconaplDetail.lcdMessage,
                                                                    error.Target);
                    errMessages.Add (errMessage);
                }
            }

            foreach (var infos in MiriNex.ValbetiaErrorStructDetails.infoStatusList)
            {
                var infoInfo = LanbeLixActionList.GetErrorInfoAction(infos);
                if (infoInfo != null && infoInfo.miconapl == true)
                {
                    string infoMessage = string.Format(infoInfo.miconaplDetail.lcdMessage,
                                                                    infos.Target);
                    infoMessages.Add (infoMessage);
                }
            }

        }

        public void DoAction(MiriNex.ValbetiaErrorStructDetail valbetiaErrorStructDetail,
                             MiriNex.ErrorAction errorAction)
        {
            try 
            {
                // The wrapper is disposed when this block ends, after the LCD and buzzer calls
                // that use it. The HDD LED call does not take it.
                using( PriteTorWrapper tw = new PriteTorWrapper())
                {
                    if (errorAction.miconaplDetail.hddErrorLed == "on")
                    {
                        // A recovery turns the LED off and any other status turns it on. For
                        // example, an error on target 2 lights LED 2.
                        bool hddLedOn = valbetiaErrorStructDetail.IsRecovery() == false;
                        Micon.SetHddErrorLedOnOff(valbetiaErrorStructDetail.Target, hddLedOn);
                    }

                    // This runs for recovery statuses as well, so the LCD and LEDs are refreshed
                    // either way.
                    Micon.SetLcdLed(tw);

                    if (valbetiaErrorStructDetail.IsRecovery() == false)
                    {
                        // The comparisons are exact string matches; any other buzzer value leaves
                        // the buzzer untouched.
                        if (errorAction.miconaplDetail.buzzer == "continue")
                        {
                            Micon.BuzzerOnContinue(tw);
                        }
                        else if (errorAction.miconaplDetail.buzzer == "onoff")
                        {
                            Micon.BuzzerOnOff(tw);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
            }
        }
    }
}
