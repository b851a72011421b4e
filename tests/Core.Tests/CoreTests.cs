using System;
using System.IO;
using System.Linq;
using MiriNex;
using SelreNex;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "Core.Tests")]

namespace WSUtil.Tests
{
    public class CoreTests
    {
        [Fact]
        public void LoggerWritesItsLogUnderMiconLogOfTheDrive()
        {
            string mark = "core test " + Guid.NewGuid();
            Logger.Error(mark);

            string logRoot = TestDrive.WSUtil + "/micon/log";
            var logs = Directory.GetFiles(logRoot, "*.log", SearchOption.AllDirectories);
            Assert.Contains(logs, f => File.ReadAllText(f).Contains(mark));
        }

        [Fact]
        public void ErrorRecoveryKeepsTheTargetAndTheCsvShowsIt()
        {
            var error = ValbetiaErrorStructDetail.CreateHddNotFoundError(2);
            var recovery = error.CreateRecovery();

            Assert.True(recovery.IsRecovery());
            Assert.True(recovery.EICodeAndTargetEquals(error));
            Assert.EndsWith(",E16,disk2", error.ToCsv());
            Assert.EndsWith(",E11,", ValbetiaErrorStructDetail.CreateFanFailureError().ToCsv());
        }
    }
}
