/*
 * Shows a modal dialog that collects a new asset tag and a supervisor password. When OK is pressed
 * and the tag passes the printable-ASCII check, both values go into ClientMgrControl's static
 * fields and the dialog closes with DialogResult true. The caller reads those fields after
 * ShowDialog returns. Cancel closes with false and leaves the fields as they were.
 */
using CommLib;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace ConUI
{
    /// <summary>
    /// Asks for a client's new asset tag and the BIOS supervisor password it is written with; hands them to
    /// ClientMgrControl (_AssetTag_NewTag, _AssetTag_SupervisorPwd), which sends Remote_AgentAssetTag_Change.
    /// </summary>
    public partial class Window_AssetTag : Window
    {
        #region MUI_Text
        /// <summary>
        /// English defaults. GetMUIText replaces them with the language strings before the
        /// constructor copies them into the controls.
        /// </summary>
        string MUI_ChangeAssetTag = "Change asset tag";
        string MUI_AssetTag = "Asset tag";
        string MUI_SupervisorPwd = "Supervisor password";
        string MUI_OK = "OK";
        string MUI_Cancel = "Cancel";

        public void GetMUIText()
        {
            MUI_ChangeAssetTag = MUISetting.GetMUIString("t_ChangeAssetTag");
            MUI_AssetTag = MUISetting.GetMUIString("t_AssetTag");
            MUI_SupervisorPwd = MUISetting.GetMUIString("t_SupervisorPSD");
            MUI_OK = MUISetting.GetMUIString("t_OK");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
        }
        #endregion

        public Window_AssetTag()
        {
            InitializeComponent();
            GetMUIText();
            this.Title = Window1._Caption;

            TextBlock_Desc.Text = MUI_ChangeAssetTag;
            TextBlock_AssetTag.Text = MUI_AssetTag;
            TextBlock_SupervisorPwd.Text = MUI_SupervisorPwd;
            button_OK.Content = MUI_OK;
            button_Cancel.Content = MUI_Cancel;
            TextBox_AssetTag.Focus();
        }

        /// <summary>An asset tag is the SMBIOS string: printable ASCII, 1 to 64 characters.</summary>
        private bool IsValidAssetTag(string tag)
        {
            // The range \x20-\x7E runs from space to tilde. So "PC-0042 A" passes, while an empty
            // string, a tag containing a tab or a non-ASCII letter, or one of 65 characters fails.
            return Regex.IsMatch(tag, "^[\\x20-\\x7E]{1,64}$");
        }

        private void TextBox_AssetTag_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only presence is checked while typing. Length and character rules wait for OK, so a
            // 70-character tag still enables the button.
            button_OK.IsEnabled = TextBox_AssetTag.Text.Length > 0;
        }

        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            if (!IsValidAssetTag(TextBox_AssetTag.Text))
            {
                // On a bad tag the dialog stays open and the text is selected for retyping. The
                // ClientMgrControl fields are not written.
                Window_Msg wMsg = new Window_Msg(MsgDef.MsgEnum.InvalidAssetTag, MsgDef.MsgType.Warning, new List<string>());
                wMsg.ShowDialog();
                TextBox_AssetTag.SelectAll();
                TextBox_AssetTag.Focus();
                return;
            }
            // Written only after validation and before DialogResult is set, so the caller finds
            // both values once ShowDialog returns true. The password is not checked here and may
            // be empty.
            ClientMgrControl._AssetTag_NewTag = TextBox_AssetTag.Text;
            ClientMgrControl._AssetTag_SupervisorPwd = PasswordBox_SupervisorPwd.Password;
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
