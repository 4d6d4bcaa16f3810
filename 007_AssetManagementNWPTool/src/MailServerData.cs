/*
 * Holds a mail server's host, port and SSL flag as a small cloneable value object. The port is
 * kept as text and is not checked here.
 */
using System;


namespace XMLParser
{
    /// <summary>
    /// 邮件服务器的数据及XML路径
    /// </summary>
    public class MailServerData : ICloneable
    {
        private string _server = string.Empty;
        private string _port = string.Empty;
        private bool _ssl;

        /// <summary>
        /// EMail的服务器
        /// </summary>
        public string Server
        {
            get { return _server; }
            set
            {
                // The value is stored only when it differs. With no change notification in this
                // class, the result is the same as a plain assignment.
                if( value != _server )
                {
                    _server = value;
                }
            }
        }

        /// <summary>
        /// EMail的服务器端口
        /// </summary>
        public string Port
        {
            get { return _port; }
            set
            {
                if( value != _port )
                {
                    _port = value;
                }
            }
        }

        /// <summary>
        /// EMail的服务器是否使用SSL
        /// </summary>
        public bool SSL
        {
            get { return _ssl; }
            set
            {
                if( value != _ssl )
                {
                    _ssl = value;
                }
            }
        }

        public object Clone()
        {
            // Copies the three values into a new object. Strings are immutable and the flag is a
            // value, so the copy shares no changeable state with the original.
            MailServerData TempMsData = new MailServerData() { Server = this.Server, Port = this.Port, SSL = this.SSL };
            return TempMsData;
        }
    }
}
