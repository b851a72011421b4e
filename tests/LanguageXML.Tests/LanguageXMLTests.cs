using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LanguageXML;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "LanguageXML.Tests")]

namespace WSUtil.Tests
{
    public class LanguageXMLTests
    {
        [Fact]
        public void OpenReadsTextIdAndRectangleAndTellsMissingFileAndBrokenLine()
        {
            var lang = new CLanguage();
            Assert.Equal(0, lang.Open(TestDrive.WSUtil + "/Backup_Replication/ReplicationSetting.xml"));

            Assert.Equal("Error", lang.GetLangText("Msg_Title_Error"));
            Assert.Contains("\\n", lang.GetLangText("Msg_Warning_Password_Change"));
            Assert.Equal("", lang.GetLangText("No_Such_Key"));
            Assert.Equal(-1, lang.GetLangTextID("No_Such_Key"));

            short id = lang.GetLangTextID("Bottun_SearchPass_SetPass");
            Assert.Equal("OK", lang.GetLangTextByID(id));
            Assert.Equal(new short[] { 56, 124, 75, 26 }, new[] { lang.GetLangRectTopByID(id), lang.GetLangRectLeftByID(id), lang.GetLangRectWidthByID(id), lang.GetLangRectHeightByID(id) });

            lang.Close();
            Assert.Equal("", lang.GetLangText("Msg_Title_Error"));
            Assert.True(lang.Open(TestDrive.Path + "/no-such-language.xml") < 0);

            string broken = Path.Combine(TestDrive.Path, "broken.xml");
            File.WriteAllText(broken, "<Language>\n  <Item key=\"A\" id=\"1\">a</Item>\n  <Item key=\"B\" id=\"2\">b</Iten>\n</Language>\n");
            Assert.Equal(3, lang.Open(broken));
        }

        [Theory]
        [InlineData("003_BUGNorvaTorPelnotiaNas", "BMailSend/languageBMailLib.xml_")]
        [InlineData("004_BUGNorvaTorPelnotiaNasBMailSetup", "BMailSend/languageBMailSetup.xml_")]
        [InlineData("022_OnlineUpdateTool", "micon/bin/LanguageOnlineUpdate.xml_")]
        [InlineData("025_BralaVio", "Backup_Replication/ReplicationSetting.xml")]
        [InlineData("026_SetBackupFolder", "Backup_Replication/SetBackupFolder.xml")]
        public void ShippedLanguageFileHoldsEveryKeyItsCallersAskFor(string part, string file)
        {
            var keys = Directory.GetFiles(Path.Combine(TestDrive.Repo, part, "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(?:GetLangText|GetLangTextID|GetText)\(@?""([^""]+)""\)").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToList();
            Assert.NotEmpty(keys);

            var lang = new CLanguage();
            Assert.Equal(0, lang.Open(Path.Combine(TestDrive.WSUtil, file)));
            Assert.Empty(keys.Where(k => lang.GetLangTextID(k) == -1));
        }
    }
}
