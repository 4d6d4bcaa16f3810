/*
 * Dialog for editing the Intel AMT username and password stored for one device, identified by
 * UUID. The constructor loads localized labels, fills both boxes, and leaves Save enabled only
 * when both hold text. Save calls Clear and then Insert with a single record built from the boxes
 * and the stored version. It then shows a success message and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ConUI
{
    /// <summary>
    /// Interaction logic for Window_ChangeAMTSettings.xaml
    /// </summary>
    public partial class Window_ChangeAMTSettings : System.Windows.Window
    {
        /// <summary>
        /// Never edited here; copied unchanged into the saved record.
        /// </summary>
        string _Version;

        string MUI_Title = "Edit Intel AMT username and password";
        string MUI_Username = "Username";
        string MUI_Password = "Password";
        string MUI_Save = "Save";
        string MUI_Cancel = "Cancel";

        /// <summary>
        /// Together with Window1._DBPath, passed to the factory to pick which device's AMT data the
        /// manager works on.
        /// </summary>
        string _UUID = string.Empty;

        public Window_ChangeAMTSettings(string uuid
                                    ,string version
                                    ,string username
                                    ,string password)
        {
            InitializeComponent();

            // Must run before the labels are assigned below, because it overwrites the default
            // strings with localized ones.
            GetMUIText();

            this.Title = ConUI.Window1._Caption;
            _UUID = uuid;
            _Version = version;

            TextBlock_AMT_Title.Text = MUI_Title;
            TextBlock_AMT_Username.Text = MUI_Username;
            TextBlock_AMT_Password.Text = MUI_Password;
            Button_Save.Content = MUI_Save;
            button_Cancel.Content = MUI_Cancel;

            // Disabled first so that the TextChanged handlers, which fire when the next two lines
            // set Text, decide the final state. For example, two non-empty values re-enable Save.
            Button_Save.IsEnabled = false;
            TextBox_Username.Text = username;
            TextBox_Password.Text = password;

        }

        public void GetMUIText()
        {
            MUI_Title = CommLib.MUISetting.GetMUIString("t_W_EditIntelAMT");
            MUI_Username = CommLib.MUISetting.GetMUIString("t_UserName");
            MUI_Password = CommLib.MUISetting.GetMUIString("t_Password");
            MUI_Save = CommLib.MUISetting.GetMUIString("t_Save");
            MUI_Cancel = CommLib.MUISetting.GetMUIString("t_Cancel");
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
            dBAccess.IHWIntelAMTMgr IntelAMTMgr = dBAccess.ADBHWInnerFactory.CreateIntelAMTMgr(Window1._DBPath,_UUID);
            IntelAMTMgr.Clear();

            List<dBAccess.INTELAMT> recordAMTListToInsert = new List<dBAccess.INTELAMT>();
            recordAMTListToInsert.Add(new dBAccess.INTELAMT()
            {
                UserName = TextBox_Username.Text,
                Password = TextBox_Password.Text,
                Version = _Version,
            });

            // Inserts the one-item list built above.
            IntelAMTMgr.Insert(ref recordAMTListToInsert);

            List<string> info = new List<string>();
            Window_Msg winInfo = new Window_Msg(MsgDef.MsgEnum.IntelAMTSaved, MsgDef.MsgType.Success, info);



            winInfo.ShowDialog();

            // Set only after the message box closes. Cancel leaves it unset, so ShowDialog returns
            // false.
            this.DialogResult = true;

            this.Close();
        }

        private void TextBox_Username_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace counts as text, so "  " is enough to enable Save.
            Button_Save.IsEnabled = TextBox_Username.Text.Length > 0 && TextBox_Password.Text.Length > 0;
        }

        private void TextBox_Password_TextChanged(object sender, TextChangedEventArgs e)
        {
            Button_Save.IsEnabled = TextBox_Username.Text.Length > 0 && TextBox_Password.Text.Length > 0;
        }
    }
}
