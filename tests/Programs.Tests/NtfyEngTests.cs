/*
 * Tests NotificationEngine.SendMail against SmtpListener, a minimal SMTP server that runs on a
 * background thread on a free loopback port. The test thread calls SendMail, which talks to the
 * server. The server stores whether login succeeded, the RCPT TO addresses and the DATA text in
 * public fields, and the test reads them after SendMail returns. Dispose stops the listener, which
 * makes the blocked accept throw and ends the server thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NtfyEng;
using Xunit;

namespace Programs.Tests
{
    public class NtfyEngTests
    {
        [Fact]
        public void SendMail_DeliversHtmlMailThroughTheGivenServer()
        {
            using (SmtpListener smtp = new SmtpListener("mailer", "secret"))
            {
                bool ok = NotificationEngine.SendMail("console@test.local", "Console", "127.0.0.1", smtp.Port.ToString(),
                    "mailer", "secret", "admin@test.local", "Agent offline", "<b>PC-01</b> is offline", false, true);

                Assert.True(ok);
                Assert.True(smtp.Authenticated);
                // The recipient is recorded exactly as sent after "RCPT TO:", angle brackets
                // included.
                Assert.Contains("<admin@test.local>", smtp.Recipients[0]);
                Assert.Contains("text/html", smtp.Data);
                // The body may be base64 or quoted-printable, so it is decoded before it is
                // searched.
                Assert.Contains("<b>PC-01</b> is offline", SmtpListener.DecodedBody(smtp.Data));
            }
        }

        [Fact]
        public void SendMail_FailsWhenTheServerRefusesTheLogin()
        {
            using (SmtpListener smtp = new SmtpListener("mailer", "secret"))
            {
                bool ok = NotificationEngine.SendMail("console@test.local", "Console", "127.0.0.1", smtp.Port.ToString(),
                    "mailer", "wrong", "admin@test.local", "Agent offline", "<b>PC-01</b> is offline", false, true);

                // With the wrong password, SendMail reports false and the server never receives
                // DATA.
                Assert.False(ok);
                Assert.False(smtp.Authenticated);
                Assert.Null(smtp.Data);
            }
        }
    }

    /// <summary>A small SMTP server on 127.0.0.1 that takes AUTH PLAIN/LOGIN with one user and records the mail.</summary>
    internal class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, and Port reads that port after Start.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string _user;
        private readonly string _password;
        private readonly Thread _thread;

        /// <summary>
        /// These fields are written by the server thread and read by the test after SendMail
        /// returns.
        /// </summary>
        public bool Authenticated;
        public List<string> Recipients = new List<string>();
        public string Data;

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public SmtpListener(string user, string password)
        {
            _user = user;
            _password = password;
            _listener.Start();
            // The thread runs in the background, so a thread still blocked in accept does not keep
            // the test process alive.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // Connections are served one after another, and each ends at QUIT or when the
                    // client closes it.
                    using (TcpClient client = _listener.AcceptTcpClient())
                    using (NetworkStream ns = client.GetStream())
                    using (StreamReader reader = new StreamReader(ns, Encoding.ASCII))
                    using (StreamWriter writer = new StreamWriter(ns, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        writer.WriteLine("220 localhost SMTP ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Commands are matched in upper case, while arguments are taken from
                            // the original line so their case is kept.
                            string cmd = line.ToUpperInvariant();
                            if (cmd.StartsWith("EHLO"))
                            {
                                // This is a multi-line EHLO reply: lines starting "250-" continue,
                                // and the final "250 " line announces both AUTH mechanisms.
                                writer.WriteLine("250-localhost");
                                writer.WriteLine("250 AUTH PLAIN LOGIN");
                            }
                            else if (cmd.StartsWith("AUTH PLAIN"))
                            {
                                // Skips the 10 characters of "AUTH PLAIN". The decoded text is
                                // authorization id, user and password separated by NUL, so
                                // "\0mailer\0secret" gives "", "mailer" and "secret".
                                string[] parts = Decode(line.Substring(10).Trim()).Split('\0');
                                Login(writer, parts[1], parts[2]);
                            }
                            else if (cmd.StartsWith("AUTH LOGIN"))
                            {
                                // The client answers each 334 challenge with one base64 line:
                                // first the user name, then the password.
                                writer.WriteLine("334 VXNlcm5hbWU6");
                                string user = Decode(reader.ReadLine());
                                writer.WriteLine("334 UGFzc3dvcmQ6");
                                Login(writer, user, Decode(reader.ReadLine()));
                            }
                            else if (cmd.StartsWith("MAIL FROM") || cmd.StartsWith("RSET") || cmd.StartsWith("HELO"))
                            {
                                writer.WriteLine("250 OK");
                            }
                            else if (cmd.StartsWith("RCPT TO"))
                            {
                                // Substring(8) skips the 8 characters of "RCPT TO:" and keeps the
                                // address part in angle brackets.
                                Recipients.Add(line.Substring(8).Trim());
                                writer.WriteLine("250 OK");
                            }
                            else if (cmd.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                StringBuilder data = new StringBuilder();
                                // Collects lines until the single "." that ends DATA, adding CRLF
                                // after each one.
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    data.Append(line).Append("\r\n");
                                }
                                Data = data.ToString();
                                writer.WriteLine("250 OK queued");
                            }
                            else if (cmd.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 Bye");
                                break;
                            }
                            else
                            {
                                writer.WriteLine("502 Command not implemented");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // listener stopped
            }
        }

        private void Login(StreamWriter writer, string user, string password)
        {
            // Both the user and the password must match, and a failed try also sets Authenticated
            // back to false.
            Authenticated = user == _user && password == _password;
            writer.WriteLine(Authenticated ? "235 Authentication successful" : "535 Authentication credentials invalid");
        }

        private static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>The mail's body, decoded from base64 or quoted-printable where the sender coded it so.</summary>
        public static string DecodedBody(string data)
        {
            // Splits the headers from the body at the first empty line.
            int start = data.IndexOf("\r\n\r\n");
            string head = data.Substring(0, start);
            string body = data.Substring(start + 4);
            // Any mention of base64 in the headers selects base64, and the line breaks are removed
            // before decoding.
            if (head.IndexOf("base64", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return Decode(body.Replace("\r\n", ""));
            }
            if (head.IndexOf("quoted-printable", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Soft line breaks ("=" at the end of a line) are joined first, then each "=XX"
                // becomes the character with that hex code; for example "=3D" becomes "=".
                body = body.Replace("=\r\n", "");
                return System.Text.RegularExpressions.Regex.Replace(body, "=([0-9A-F]{2})",
                    m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            }
            // When neither encoding is named, the body is returned as sent.
            return body;
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
