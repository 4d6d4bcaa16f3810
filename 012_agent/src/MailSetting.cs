/*
 * MailSetting groups the SMTP sending parameters as strings: address, password, server, port and
 * SSL flag. It has an all-empty default and a five-argument constructor that takes them in that
 * order.
 */
using System;
using System.Data.SQLite;
using CommLib;

namespace dBAccess
{
    ////////////////////////////////////////////////
    //MailSetting 
    //邮件设置信息存储
    ////////////////////////////////////////////////
    public class MailSetting : ICloneable
    {
        public string Address { set; get; }
        public string Password { set; get; }
        public string SMTPServer { set; get; }
        public string Port { set; get; }
        public string SSL { set; get; }

        public MailSetting()
        {
            this.Address = string.Empty;
            this.Password = string.Empty;
            this.SMTPServer = string.Empty;
            this.Port = string.Empty;
            this.SSL = string.Empty;
        }
        public MailSetting(string address, string password, string smtpserver, string port, string ssl)
        {
            this.Address = address;
            this.Password = password;
            this.SMTPServer = smtpserver;
            this.Port = port;
            this.SSL = ssl;
        }
        public object Clone()
        {
            // MemberwiseClone gives a shallow copy, and every member is an immutable string. The
            // clone can therefore be changed without affecting the original.
            return this.MemberwiseClone();
        }
    }
}
