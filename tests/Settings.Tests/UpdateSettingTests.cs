using System.IO;
using System.Reflection;
using LanbeLixLibrary;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "Settings.Tests")]

namespace WSUtil.Tests
{
    /// <summary>
    /// UpdateSetting's Main, run as the installer runs it: the old files' names under micon/etc.
    /// </summary>
    [Collection("micon/etc")]
    public class UpdateSettingTests
    {
        static string Etc { get { return TestDrive.WSUtil + "/micon/etc/"; } }

        static void RunMain(params string[] args)
        {
            Assembly.Load("UpdateSetting").GetType("UpdateSetting.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
        }

        [Fact]
        public void OldLcdLedOnlineUpdateAndMailFlagsAreCarriedIntoTheCurrentFiles()
        {
            int mainInterval = new LanbeLixMiconDyn("micon.xml").items.interval.mainInterval;
            var oldMicon = new LanbeLixMiconDyn("old_micon.xml");
            oldMicon.items.lcdled.lcdLuminance = 1;
            oldMicon.items.lcdled.lcdDisp_Date = false;
            oldMicon.items.onlineUpdate.enableOnlineUpdateCheck = false;
            oldMicon.items.onlineUpdate.onlineUpdateCompletion = true;
            oldMicon.items.interval.mainInterval = mainInterval + 8;   // not carried over
            oldMicon.Save();

            File.Copy(Etc + "ErrorAction.xml", Etc + "old_ErrorAction.xml", true);
            var oldActions = new LanbeLixActionListDyn("old_ErrorAction.xml");
            oldActions.SetErrorActionSendmail(1, 11, true);
            oldActions.SetErrorActionSendmail(0, 52, true);   // not one of the alerts carried over
            oldActions.GetErrorAction(1, 11).eventViewerDetail.description = "old text";
            oldActions.Save();

            RunMain("old_micon.xml", "old_ErrorAction.xml");

            var micon = new LanbeLixMiconDyn("micon.xml").items;
            Assert.Equal(1, micon.lcdled.lcdLuminance);
            Assert.False(micon.lcdled.lcdDisp_Date);
            Assert.False(micon.onlineUpdate.enableOnlineUpdateCheck);
            Assert.True(micon.onlineUpdate.onlineUpdateCompletion);
            Assert.Equal(mainInterval, micon.interval.mainInterval);
            var actions = new LanbeLixActionListDyn("ErrorAction.xml");
            Assert.True(actions.GetErrorAction(1, 11).sendmail);
            Assert.False(actions.GetErrorAction(0, 52).sendmail);
            Assert.NotEqual("old text", actions.GetErrorAction(1, 11).eventViewerDetail.description);
        }

        [Fact]
        public void AMissingOldErrorActionFileLeavesTheMailFlagsAndAWrongArgumentCountTouchesNothing()
        {
            string before = File.ReadAllText(Etc + "micon.xml");
            RunMain("micon.xml");
            Assert.Equal(before, File.ReadAllText(Etc + "micon.xml"));

            var flags = new LanbeLixActionListDyn("ErrorAction.xml");
            bool sendmail = !flags.GetErrorAction(1, 16).sendmail;
            flags.SetErrorActionSendmail(1, 16, sendmail);
            flags.Save();

            RunMain("micon.xml", "no_such_ErrorAction.xml");

            Assert.Equal(sendmail, new LanbeLixActionListDyn("ErrorAction.xml").GetErrorAction(1, 16).sendmail);
        }
    }
}
