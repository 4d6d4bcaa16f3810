/*
 * Shows a modal dialog that checks a new console password typed twice and sends it to the server
 * as a ChangePassword message, together with the password hint already stored with the machine
 * key. Validation runs in a fixed order (empty, mismatch, format) and shows one warning for the
 * first failure. The dialog closes with true only after SendMessageToServer returns without
 * throwing.
 */
using CommLib;
using System;
using dBAccess;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;

namespace ConUI
{
    /// <summary>
    /// Sets a new console password, entered twice (4 to 8 characters with at least one digit, one upper case and
    /// one lower case letter), through the service (ChangePassword), which keeps it as the console's machine key.
    /// </summary>
    public partial class Window_Setting_ChangeConsolePwd : Window
    {
        #region MUI_Text
        string MUI_Desc = "The console password must have 4 to 8 characters.";
        string MUI_Password = "Password";
        string MUI_Confirm = "Confirm";
        string MUI_OK = "OK";
        string MUI_Cancel = "Cancel";

        public void GetMUIText()
        {
            MUI_Desc = MUISetting.GetMUIString("t_Console_Password_Format");
            MUI_Password = MUISetting.GetMUIString("t_Password");
            MUI_OK = MUISetting.GetMUIString("t_OK");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
        }
        #endregion

        public Window_Setting_ChangeConsolePwd()
        {
            InitializeComponent();
            GetMUIText();
            this.Title = Window1._Caption;

            TextBlock_Desc.Text = MUI_Desc;
            TextBlock_Password.Text = MUI_Password;
            TextBlock_Confirm.Text = MUI_Confirm;
            button_OK.Content = MUI_OK;
            button_Cancel.Content = MUI_Cancel;
            PasswordBox_Password.Focus();
        }

        private bool IsValidPassword(string pwd)
        {
            // All four tests must hold. "Abc1" passes; "abc1" fails for the missing upper-case
            // letter; "Ab1" fails as too short; "Abcdefg12" fails at 9 characters.
            return pwd.Length >= 4 && pwd.Length <= 8 &&
                Regex.IsMatch(pwd, "[0-9]") && Regex.IsMatch(pwd, "[A-Z]") && Regex.IsMatch(pwd, "[a-z]");
        }

        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Null marks "no error yet". Each branch below stops at the first failure, so a
            // password that is both mismatched and badly formed only reports PasswordMismatch.
            MsgDef.MsgEnum error = MsgDef.MsgEnum.Null;
            if (PasswordBox_Password.Password.Length == 0)
            {
                error = MsgDef.MsgEnum.PasswordEmpty;
            }
            else if (!PasswordBox_Password.Password.Equals(PasswordBox_Confirm.Password))
            {
                error = MsgDef.MsgEnum.PasswordMismatch;
            }
            else if (!IsValidPassword(PasswordBox_Password.Password))
            {
                error = MsgDef.MsgEnum.ConsolePasswordInvalid;
            }

            if (error != MsgDef.MsgEnum.Null)
            {
                Window_Msg wMsg = new Window_Msg(error, MsgDef.MsgType.Warning, new List<string>());
                wMsg.ShowDialog();
                PasswordBox_Password.Focus();
                return;
            }

            // the service keeps the password as its key with the agents: it saves it and hands it on to them
            IMachineKey iMachineKey = BRAVATRAFactory.CreateMachineKey(Window1._DBPath);
            // The current key is loaded only to carry its PasswordHint over unchanged. The old
            // password itself is not sent.
            MachineKey key = new MachineKey();
            iMachineKey.GetMachineKey(ref key);
            List<string> query = new List<string>();
            // Positional message: the command name, then the new password, then the hint. The
            // receiver reads them by index, so the order matters.
            query.Add("ChangePassword");
            query.Add(PasswordBox_Password.Password);
            query.Add(key.PasswordHint);
            try
            {
                Window1.rmobj_Server.SendMessageToServer(query);
            }
            catch (Exception ex)
            {
                // A failed send is logged and the dialog stays open with the entries kept, so the
                // user can press OK again.
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_Setting_ChangeConsolePwd] ChangePassword: " + ex.Message);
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
