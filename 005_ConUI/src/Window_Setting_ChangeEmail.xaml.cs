/*
 * Shows a modal dialog, pre-filled from the stored MailSetting, for editing the mail account's
 * address, password, SMTP server and port. On OK it checks the fields in order and sends them as a
 * Remote_ChangeEmailSetting message to the server. The dialog closes with true only when the send
 * does not throw; validation failures and send errors leave it open.
 */
using CommLib;
using System;
using dBAccess;
using System.Collections.Generic;
using System.Windows;

namespace ConUI
{
    /// <summary>
    /// Edits the email account the console sends its notifications and password recovery key with
    /// (address, password, SMTP server, port); the service (Remote_ChangeEmailSetting) saves it and hands it on to the agents.
    /// </summary>
    public partial class Window_Setting_ChangeEmail : Window
    {
        #region MUI_Text
        string MUI_EmailSetting = "Email settings";
        string MUI_Address = "Email address";
        string MUI_Password = "Password";
        string MUI_Port = "Port";
        string MUI_OK = "OK";
        string MUI_Cancel = "Cancel";

        public void GetMUIText()
        {
            MUI_EmailSetting = MUISetting.GetMUIString("t_EmailSetting");
            MUI_Address = MUISetting.GetMUIString("t_EmailAddress");
            MUI_Password = MUISetting.GetMUIString("t_Password");
            MUI_Port = MUISetting.GetMUIString("t_Port");
            MUI_OK = MUISetting.GetMUIString("t_OK");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
        }
        #endregion

        public Window_Setting_ChangeEmail()
        {
            InitializeComponent();
            GetMUIText();
            this.Title = Window1._Caption;

            TextBlock_Desc.Text = MUI_EmailSetting;
            TextBlock_Address.Text = MUI_Address;
            TextBlock_Password.Text = MUI_Password;
            TextBlock_Port.Text = MUI_Port;
            button_OK.Content = MUI_OK;
            button_Cancel.Content = MUI_Cancel;

            // The current values are read once at construction, so reopening the dialog shows what
            // was last saved in the database.
            MailSetting setting = new MailSetting();
            IEmailSetting iMailSetting = BRAVATRAFactory.CreateMailSetting(CommDef.DBPath());
            iMailSetting.Get(ref setting);
            TextBox_Address.Text = setting.Address;
            PasswordBox_Password.Password = setting.Password;
            TextBox_Server.Text = setting.SMTPServer;
            TextBox_Port.Text = setting.Port;
        }

        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            int port;
            // Null means no error so far. The else-if chain stops at the first problem, in the
            // order address, password, server, port.
            MsgDef.MsgEnum error = MsgDef.MsgEnum.Null;
            if (TextBox_Address.Text.Trim().Length == 0)
            {
                error = MsgDef.MsgEnum.EmailEmpty;
            }
            else if (PasswordBox_Password.Password.Length == 0)
            {
                error = MsgDef.MsgEnum.EmailPasswordEmpty;
            }
            else if (TextBox_Server.Text.Trim().Length == 0)
            {
                error = MsgDef.MsgEnum.SMPTServerEmpty;
            }
            else if (!int.TryParse(TextBox_Port.Text, out port))
            {
                // Any text int.TryParse rejects, empty or not, is reported as PortEmpty. "587"
                // passes, while "smtp" or "" fail.
                error = MsgDef.MsgEnum.PortEmpty;
            }

            if (error != MsgDef.MsgEnum.Null)
            {
                Window_Msg wMsg = new Window_Msg(error, MsgDef.MsgType.Warning, new List<string>());
                wMsg.ShowDialog();
                return;
            }

            // the service saves the setting and hands it on to the agents
            List<string> query = new List<string>();
            // Positional message: the command, the trimmed address, the password, the trimmed
            // server, then the port. The port goes as the typed text, not the parsed number.
            query.Add("Remote_ChangeEmailSetting");
            query.Add(TextBox_Address.Text.Trim());
            query.Add(PasswordBox_Password.Password);
            query.Add(TextBox_Server.Text.Trim());
            query.Add(TextBox_Port.Text);
            try
            {
                Window1.rmobj_Server.SendMessageToServer(query);
            }
            catch (Exception ex)
            {
                // The error is logged and the dialog stays open with the entries intact, so OK can
                // be retried.
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_Setting_ChangeEmail] Remote_ChangeEmailSetting: " + ex.Message);
                return;
            }

            DialogResult = true;
            Close();
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
