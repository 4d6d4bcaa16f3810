using System;
using System.Collections.Generic;

using LogMgr;

namespace WcfConsoleService
{
    // http://www.codeproject.com/Articles/21360/Invoke-and-BeginInvoke-for-Beginners

    /// <summary>
    /// thread object to send message to the UI thread
    /// </summary>
    public class SendMessageToUIThread
    {
        /// <summary>
        /// List<string> object for input parameter, include type of action and contents
        /// </summary>
        protected List<string> _msg;

        /// <summary>
        /// The remote side, if this is Client, means the SendMsgToUI inherited by UI class MainForm, 
        /// if this is Server, means the SendMsgToUI inherited by other Services
        /// </summary>
        protected SendMsgToUI myRemote;

        /// <summary>
        /// only for debug use, using the common console log
        /// </summary>
        protected Log _Log;

        /// <summary>
        /// SendMessageToUIThread contructor
        /// </summary>
        /// <param name="msg">List<string> object for input parameter, include type of action and contents</param>
        /// <param name="_myRemote">MainForm inherited by SendMsgToUI</param>
        public SendMessageToUIThread(List<string> msg, SendMsgToUI _myRemote)
        {
            // The list is copied, so changes the caller makes after construction do not alter what
            // is sent.
            _msg = new List<string>(msg);
            myRemote = _myRemote;
            _Log = new Log("ConSvc.txt", true);
        }

        /// <summary>
        /// method to send the message to the UI side.
        /// </summary>
        public void doAction()
        {
            // This method runs as a thread entry point, so every exception is logged and
            // swallowed. An unhandled exception on a thread ends the process. A null myRemote
            // lands here too.
            try
            {
                _Log.WriteLog(LogLevel.INFO, "[SendMessageToUIThread] doAction() Start");
                myRemote.Invoke(_msg);
                _Log.WriteLog(LogLevel.INFO, "[SendMessageToUIThread] doAction() End");
            }
            catch (Exception e)
            {
                _Log.WriteLog(LogLevel.ERROR, string.Format("[SendMessageToUIThread] doAction() ExMsg: {0}, Stack: {1}",
                    e.Message, e.StackTrace));
            }
        }
    }
}
