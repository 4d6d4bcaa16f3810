/*
 * Shows a modal password prompt that compares the typed text with the machine key read from the
 * console database on each click. A match closes with DialogResult true. A mismatch shows a
 * warning, clears the box and keeps the dialog open for another try. The LoginMode given to the
 * constructor only appears in the debug log lines here.
 */
using CommLib;
using dBAccess;
using System.Collections.Generic;
using System.Windows;

namespace ConUI
{
    /// <summary>
    /// Asks for the console password (kept as the machine key in the console's database) before a protected
    /// step: changing the console password or the email settings, the BIOS settings of a policy, or unlocking
    /// the console. DialogResult is true when the password matches.
    /// </summary>
    public partial class Window_Logon : Window
    {
        private LoginMode _mode;

        #region MUI_Text
        string MUI_EnterPassword = "Please enter the password.";
        string MUI_Password = "Password";
        string MUI_OK = "OK";
        string MUI_Cancel = "Cancel";

        public void GetMUIText()
        {
            MUI_EnterPassword = MUISetting.GetMUIString("t_W_EnterPSD");
            MUI_Password = MUISetting.GetMUIString("t_Password");
            MUI_OK = MUISetting.GetMUIString("t_OK");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
        }
        #endregion

        public Window_Logon(LoginMode mode)
        {
            InitializeComponent();
            GetMUIText();
            this.Title = Window1._Caption;
            _mode = mode;

            TextBlock_Desc.Text = MUI_EnterPassword;
            TextBlock_Password.Text = MUI_Password;
            button_OK.Content = MUI_OK;
            button_Cancel.Content = MUI_Cancel;
            PasswordBox_Password.Focus();
        }

        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            MachineKey key = new MachineKey();
            IMachineKey iMachineKey = BRAVATRAFactory.CreateMachineKey(Window1._DBPath);
            // The key is read again on every OK, so a password changed elsewhere while the dialog
            // is open is the one compared.
            iMachineKey.GetMachineKey(ref key);

            // String.Equals is an ordinal, case-sensitive comparison: "Abc1" does not match
            // "abc1".
            if (PasswordBox_Password.Password.Equals(key.machineKey))
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_Logon] password accepted, mode: " + _mode.ToString());
                DialogResult = true;
                Close();
                return;
            }

            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_Logon] wrong password, mode: " + _mode.ToString());
            Window_Msg wMsg = new Window_Msg(MsgDef.MsgEnum.Login_WrongPassword, MsgDef.MsgType.Warning, new List<string>());
            wMsg.ShowDialog();
            // The box is emptied so the next try starts fresh. No DialogResult is set, so the
            // dialog stays up.
            PasswordBox_Password.Clear();
            PasswordBox_Password.Focus();
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
