using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using BUG.NorvaTor.Pelnotia.Nas.BMailLib;
using Xunit;

[assembly: Xunit.TestFramework("WSUtil.Tests.TestDrive", "BMail.Tests")]

namespace WSUtil.Tests
{
    /// <summary>
    /// BMailSend started as the launcher starts it (mono BMailSend.exe in its install folder), against a small
    /// SMTP/POP server on 127.0.0.1 that answers as told and keeps what it was sent.
    /// </summary>
    public class BMailTests
    {
        static readonly string Dir = TestDrive.WSUtil + "/BMailSend";
        const string User = "nas", Password = "p@ss";

        [Fact]
        public void SendsTheTemplateToEachRecipientWithItsMacrosFilled()
        {
            using (var smtp = new FakeServer())
            {
                Assert.Equal(0, BMailSend(Settings(smtp.Port), "21", "2", "disk3"));

                Assert.Equal(new[] { "To: a@example.com", "To: b@example.com" }, smtp.Messages.Select(m => m.Split('\n')[1].Trim()));
                string message = smtp.Messages[0];
                Assert.Contains("Subject: =?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Disk alert")) + "?=", message);
                string body = Encoding.UTF8.GetString(Convert.FromBase64String(message.Substring(message.IndexOf("\r\n\r\n")).Trim()));
                Assert.StartsWith("NAS: " + Dns.GetHostName() + " (", body);
                Assert.Contains("Disk: 2 disk3", body);
                Assert.DoesNotContain("%", body);
            }
        }

        [Fact]
        public void EventTriggerMailCarriesTheLoggedEvent()
        {
            if (!EventLog.SourceExists("BMailTest")) EventLog.CreateEventSource("BMailTest", "Application");
            EventLog.WriteEntry("BMailTest", "disk went away", EventLogEntryType.Error, 4321);
            using (var smtp = new FakeServer())
            {
                Assert.Equal(0, BMailSend(Settings(smtp.Port, notify: 0x10), "201", "/EVENT", "Application", "BMailTest", "4321"));

                string message = smtp.Messages[0];
                string body = Encoding.UTF8.GetString(Convert.FromBase64String(message.Substring(message.IndexOf("\r\n\r\n")).Trim()));
                Assert.Contains("Log: Application\nSource: BMailTest\nEvent ID: 4321\n", body);
                Assert.EndsWith("Message: disk went away", body.TrimEnd());
            }
        }

        [Theory]
        [InlineData(false, 0x1FF)]
        [InlineData(true, 0x1FF & ~0x2)]
        public void NothingIsSentWhenNotificationOrTheTemplatesNotifyBitIsOff(bool enabled, int notify)
        {
            using (var smtp = new FakeServer())
            {
                // 22 (disk I/O error) is one of the templates SendMail gates by the disk error bit.
                Assert.Equal(0, BMailSend(Settings(smtp.Port, enabled, notify), "22", "2"));
                Assert.Empty(smtp.Log);
            }
        }

        [Theory]
        [InlineData("HELO fallback", 0, 0, "EHLO,HELO,MAIL,RCPT,DATA,MAIL,RCPT,DATA,QUIT")]
        [InlineData("AUTH LOGIN", 2, 0, "EHLO,AUTH LOGIN,235,MAIL")]
        [InlineData("AUTH CRAM-MD5", 3, 0, "EHLO,AUTH CRAM-MD5,235,MAIL")]
        [InlineData("POP before SMTP", 1, 0, "POP USER nas,POP PASS p@ss,POP QUIT,EHLO,MAIL")]
        [InlineData("STARTTLS", 0, 2, "EHLO,STARTTLS,TLS,EHLO,MAIL")]
        public void EachWayToTheServerReachesItsExpectedExchange(string way, int auth, int ssl, string expected)
        {
            using (var smtp = new FakeServer())
            using (var pop = new FakeServer(smtp.Log))
            {
                if (way == "HELO fallback") smtp.EhloReply = "502 EHLO not implemented\r\n";
                Assert.Equal(0, BMailSend(Settings(smtp.Port, auth: auth, ssl: ssl, popPort: pop.Port), "21", "2"));

                Assert.Equal(2, smtp.Messages.Count);
                string log = string.Join(",", smtp.Log);
                Assert.Contains(expected, log);
            }
        }

        [Fact]
        public void AMailTheServerRefusesLeavesTheNextOneToBeSent()
        {
            using (var smtp = new FakeServer { RefusedRecipient = "a@example.com" })
            {
                BMailSend(Settings(smtp.Port), "21", "2");

                Assert.Equal(new[] { "To: b@example.com" }, smtp.Messages.Select(m => m.Split('\n')[1].Trim()));
            }
        }

        static int BMailSend(string settings, params string[] args)
        {
            File.WriteAllText(Dir + "/BMailSetting.xml", settings);
            var info = new ProcessStartInfo("mono", "BMailSend.exe " + string.Join(" ", args)) { WorkingDirectory = Dir, UseShellExecute = false };
            using (var p = Process.Start(info))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        static string Settings(int port, bool enabled = true, int notify = 0x2, int auth = 0, int ssl = 0, int popPort = 110)
        {
            return "<BMailSetting><EnableMailNotification>" + enabled + "</EnableMailNotification>"
                + "<ToAddesses><ToAddress>a@example.com</ToAddress><ToAddress>b@example.com</ToAddress></ToAddesses>"
                + "<SMTPServerAddress>127.0.0.1</SMTPServerAddress><SMTPServerPort>" + port + "</SMTPServerPort>"
                + "<AuthMethod>" + auth + "</AuthMethod><POPServerAddress>127.0.0.1</POPServerAddress><POPServerPort>" + popPort + "</POPServerPort>"
                + "<UserName>" + User + "</UserName><Password>" + CryptUtils.GetBase64EncryptedStringWithIV(Password) + "</Password>"
                + "<SSLTLSMode>" + ssl + "</SSLTLSMode><AcceptUntrustedRoot>true</AcceptUntrustedRoot>"
                + "<Subject>Disk alert</Subject><NotifyType>" + notify + "</NotifyType></BMailSetting>";
        }

        /// <summary>
        /// Answers one client at a time: SMTP (EHLO, HELO, STARTTLS, AUTH LOGIN/CRAM-MD5, MAIL, RCPT, DATA, QUIT) or,
        /// when made with another server's log, POP (USER, PASS, QUIT). Log holds each command in order ("235" after
        /// a sign-in with the right password, "TLS" once TLS is up), Messages each mail's DATA. A MAIL while a mail is
        /// open (not ended by DATA or RSET) is refused, and so is RCPT for RefusedRecipient.
        /// </summary>
        class FakeServer : IDisposable
        {
            public readonly List<string> Log;
            public readonly List<string> Messages = new List<string>();
            public string EhloReply = "250-fake.example\r\n250-AUTH LOGIN CRAM-MD5\r\n250 STARTTLS\r\n";
            public string RefusedRecipient;
            bool mailOpen;
            public readonly int Port;
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly bool pop;
            readonly Thread thread;

            public FakeServer(List<string> smtpLog = null)
            {
                pop = smtpLog != null;
                Log = smtpLog ?? new List<string>();
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            void Serve()
            {
                try
                {
                    while (true)
                        using (TcpClient client = listener.AcceptTcpClient())
                            if (pop) Pop(client.GetStream()); else Smtp(client.GetStream());
                }
                catch (Exception) { }
            }

            void Pop(Stream stream)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                Reply(stream, "+OK ready\r\n");
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    lock (Log) Log.Add("POP " + line);
                    Reply(stream, line == "PASS " + Password || !line.StartsWith("PASS") ? "+OK\r\n" : "-ERR\r\n");
                    if (line == "QUIT") return;
                }
            }

            void Smtp(Stream stream)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                Reply(stream, "220 fake.example ESMTP\r\n");
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    string command = line.Split(' ', ':')[0];
                    lock (Log) Log.Add(line.StartsWith("AUTH") ? line : command);
                    if (command == "EHLO") Reply(stream, EhloReply);
                    else if (command == "STARTTLS")
                    {
                        Reply(stream, "220 go ahead\r\n");
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smtp-test.pfx"), "test"), false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                        lock (Log) Log.Add("TLS");
                        stream = tls;
                        reader = new StreamReader(stream, Encoding.ASCII);
                    }
                    else if (line == "AUTH LOGIN")
                    {
                        Reply(stream, "334 VXNlcm5hbWU6\r\n");
                        string user = Decode(reader.ReadLine());
                        Reply(stream, "334 UGFzc3dvcmQ6\r\n");
                        SignedIn(stream, user == User && Decode(reader.ReadLine()) == Password);
                    }
                    else if (line == "AUTH CRAM-MD5")
                    {
                        string challenge = "<" + Guid.NewGuid() + "@fake.example>";
                        Reply(stream, "334 " + Convert.ToBase64String(Encoding.ASCII.GetBytes(challenge)) + "\r\n");
                        byte[] digest = new HMACMD5(Encoding.ASCII.GetBytes(Password)).ComputeHash(Encoding.ASCII.GetBytes(challenge));
                        SignedIn(stream, Decode(reader.ReadLine()) == User + " " + string.Concat(digest.Select(b => b.ToString("x2"))));
                    }
                    else if (command == "DATA")
                    {
                        Reply(stream, "354 go ahead\r\n");
                        var data = new StringBuilder();
                        for (string l; (l = reader.ReadLine()) != "."; ) data.Append(l).Append("\r\n");
                        lock (Messages) Messages.Add(data.ToString());
                        mailOpen = false;
                        Reply(stream, "250 queued\r\n");
                    }
                    else if (command == "MAIL") { Reply(stream, mailOpen ? "503 nested MAIL\r\n" : "250 ok\r\n"); mailOpen = true; }
                    else if (command == "RCPT" && RefusedRecipient != null && line.Contains(RefusedRecipient)) Reply(stream, "550 no such user\r\n");
                    else if (command == "RSET") { mailOpen = false; Reply(stream, "250 ok\r\n"); }
                    else if (command == "QUIT") { Reply(stream, "221 bye\r\n"); return; }
                    else Reply(stream, "250 ok\r\n");
                }
            }

            void SignedIn(Stream stream, bool ok)
            {
                if (ok) lock (Log) Log.Add("235");
                Reply(stream, ok ? "235 ok\r\n" : "535 no\r\n");
            }

            static string Decode(string base64)
            {
                return Encoding.ASCII.GetString(Convert.FromBase64String(base64));
            }

            static void Reply(Stream stream, string text)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }

            public void Dispose()
            {
                listener.Stop();
            }
        }
    }
}
