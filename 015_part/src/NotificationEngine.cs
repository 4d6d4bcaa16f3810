using System;
using System.Text;
using LogMgr;
using System.Net;
using System.Net.Mail;

namespace NtfyEng {
    public class NotificationEngine {
        // This is a utility class - generally you'll be using the static functions you find in it.
        // The email/sms gateway commands are implemented as C# functions which use the .NET framework
        // (SmtpClient()) and let it handle things like whether or not to use TLS/SSL.

        public static bool SendMail(string _addFrom, string _disnameFrom, string _hostFrom, string _portFrom, string _userFrom, string _pwFrom, string _addTo, string _subject, string _body, bool _ssl, bool _console) {
            // send email notification out
            Log SendMailLog = new Log("NtfyEng.txt", _console);
            // Stays true when pass 0 is retried and pass 1 succeeds, since the retry path never
            // clears it.
            bool isOK = true;
            SendMailLog.WriteLog(LogLevel.Debug, "SendMail() Start");
            // The loop runs at most twice: every path reaches the break at the end unless pass 0
            // hits MustIssueStartTlsFirst.
            for (int pass = 0; pass < 2; pass++) {
                // there may be times we need to try things twice - for example if the first time we get an exception
                // where smtpex.StatusCode is SmtpStatusCode.MustIssueStartTlsFirst, we then try
                // again with the ssl param reversed
                try {
                    // A new client each pass, so the reversed EnableSsl applies to its own
                    // connection.
                    SmtpClient client = new SmtpClient();
                    client.Host = _hostFrom;
                    // A non-numeric port throws here; the general catch logs it and returns false
                    // without a retry.
                    client.Port = Int32.Parse(_portFrom);
                    client.Credentials = new NetworkCredential(_userFrom, _pwFrom);
                    if (pass == 0) {
                        // we're using the ssl flag we're handed by the caller in this block
                        // doing this provides us a workaround we can use if we get SmtpStatusCode.MustIssueStartTlsFirst back from send attempt
                        client.EnableSsl = _ssl;
                    } else if (pass == 1) {
                        // reverse the _ssl and see if that helps
                        client.EnableSsl = !_ssl;
                    }

                    MailMessage mm = new MailMessage();
                    // Let the mail sender include UTF8 characters in the sender name.
                    mm.From = new MailAddress(_addFrom, _disnameFrom);
                    // Specify the message recipient.
                    mm.To.Add(_addTo);
                    mm.SubjectEncoding = System.Text.Encoding.UTF8;
                    mm.Subject = _subject;
                    mm.BodyEncoding = System.Text.Encoding.UTF8;
                    mm.Body = _body;
                    // The body goes out as HTML, so callers pass markup rather than plain text.
                    mm.IsBodyHtml = true;

                    // Send the e-mail message.
                    client.Send(mm);
                    SendMailLog.WriteLog(LogLevel.Debug, "SendMail() Send Mail OK");
                }
                catch (System.Net.Mail.SmtpException smtpex) {
                    SendMailLog.WriteLog(LogLevel.Error, "SendMail() SmtpException - smtpex.StatusCode:" + smtpex.StatusCode.ToString());
                    SendMailLog.WriteLog(LogLevel.Error, "SendMail() SmtpException - Exception message:" + smtpex.Message);
                    // Only pass 0 retries; if the reversed flag fails the same way on pass 1, it
                    // falls to the other-failure branch and returns false.
                    if (pass == 0 && smtpex.StatusCode == SmtpStatusCode.MustIssueStartTlsFirst) {
                        // try again with ssl flag reversed
                        SendMailLog.WriteLog(LogLevel.Error, "SendMail() SmtpException - MustIssueStartTlsFirst");
                        continue;
                    } else if (smtpex.StatusCode == SmtpStatusCode.GeneralFailure) {
                        SendMailLog.WriteLog(LogLevel.Error, "SendMail() SmtpException - GeneralFailure");
                        isOK = false;
                        break;
                    } else {
                        SendMailLog.WriteLog(LogLevel.Error, "SendMail() SmtpException - Other failure");
                        isOK = false;
                    }
                }
                catch (System.Exception ex) {
                    SendMailLog.WriteLog(LogLevel.Error, "SendMail() Exception - message:" + ex.Message);
                    isOK = false;
                }
                // Reached after a success or any failure not retried, so a second send never
                // follows a successful one.
                break;
            }
            SendMailLog.WriteLog(LogLevel.Debug, "SendMail() End");
            return isOK;
        }
    }
}
