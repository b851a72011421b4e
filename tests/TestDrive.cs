using System;
using System.Diagnostics;
using System.IO;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace WSUtil.Tests
{
    /// <summary>
    /// The test assembly's start: lays out a fresh temporary drive with `wsutil layout` (shipped WSUtil/ data,
    /// stand-ins, device state, built programs) and points the environment at it before any test runs.
    /// Each test assembly names it with [assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "&lt;assembly&gt;")].
    /// </summary>
    public class TestDrive : XunitTestFramework
    {
        public static readonly string Repo = FindRepo();
        public static readonly string Path = Prepare();
        public static string WSUtil { get { return Path + "/Program Files (x86)/ExampleVendor/WSUtil"; } }

        public TestDrive(IMessageSink messageSink) : base(messageSink) { }

        static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(System.IO.Path.Combine(dir, "wsutil"))) dir = System.IO.Path.GetDirectoryName(dir);
            return dir;
        }

        static string Prepare()
        {
            string drive = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "wsutil-test-" + Guid.NewGuid().ToString("N"));
            Run("layout \"" + drive + "\"");
            foreach (string line in Run("env \"" + drive + "\"").Split('\n'))
            {
                if (!line.StartsWith("export ")) continue;
                string[] pair = line.Substring(7).Split(new[] { '=' }, 2);
                string value = pair[1].Trim('"').Replace("\\$", "$");
                foreach (string name in new[] { "PATH", "LD_LIBRARY_PATH" })
                    value = value.Replace("${" + name + ":+:$" + name + "}", ":" + Environment.GetEnvironmentVariable(name)).Replace("$" + name, Environment.GetEnvironmentVariable(name));
                Environment.SetEnvironmentVariable(pair[0], value);
            }
            return drive;
        }

        static string Run(string args)
        {
            var info = new ProcessStartInfo("bash", "\"" + Repo + "/wsutil\" " + args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
