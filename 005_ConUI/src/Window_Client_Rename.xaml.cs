/*
 * A modal WPF dialog that asks for a new name for either a client group or a single client, chosen
 * by the mode given to the constructor. The constructor loads localized strings, fills the labels
 * for that mode and starts with OK disabled, and typing enables OK while the box is non-empty. In
 * group mode OK rejects names that match the two built-in group captions or a stored group,
 * ignoring case, and otherwise renames the group in the database and closes with DialogResult
 * true. In agent mode OK checks the text as a computer name and asks for confirmation, then leaves
 * the accepted name in the static _NewName for the caller to read.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ConUI
{
    /// <summary>
    /// Window_Client_Rename.xaml 的互動邏輯
    /// </summary>
    public partial class Window_Client_Rename : Window
    {
        /// <summary>
        /// Static, so it is shared by every instance; it is set only after a confirmed client
        /// rename and is not cleared here, so an earlier value stays until overwritten.
        /// </summary>
        public static string _NewName = string.Empty;
        MsgDef.MsgEnum    _mode;
        /// <summary>
        /// Group mode passes item 0 to ReNameGroup, and client mode passes item 1 to the
        /// confirmation message, so the caller must supply at least one or two items.
        /// </summary>
        List<String>      _InMsg;
        public Window_Client_Rename(MsgDef.MsgEnum mode, List<string> InMsg)
        {
            InitializeComponent();
            // Must run before the mode branch below, because the MUI fields hold only English
            // defaults until this replaces them.
            GetMUIText();
            this.Title = Window1._Caption;
            _mode      = mode;
            _InMsg     = InMsg;

            if (MsgDef.MsgEnum.Client_RenameGroup == this._mode)
            {
                TextBlock_Desc.Text  = MUI_RenameGroup_Desc; 
                textBlock_Name.Text  = MUI_NewName;
                button_OK.Content    = MUI_OK;
                button_Cancel.Content= MUI_Cancel;
                button_OK.Visibility = Visibility.Visible;
                button_Cancel.Visibility = Visibility.Visible;
            }
            else if (MsgDef.MsgEnum.Client_RenameAgent == this._mode)
            {
                TextBlock_Desc.Text       = MUI_RenameClinet_Desc;
                textBlock_Name.Text       = MUI_NewName;
                button_OK.Content         = MUI_OK;
                button_Cancel.Content     = MUI_Cancel;
                textBlock_ComputerNameLimit.Text = MUISetting.GetMUIString("t_W_ComputerNameChar");
                button_OK.Visibility      = Visibility.Visible;
                button_Cancel.Visibility  = Visibility.Visible;
                // Stops typing at 15 characters, the same upper bound the validation regex
                // enforces.
                textBox_NewName.MaxLength = 15; // Computer name max length
            }
            // OK stays disabled until textBox_NewName_TextChanged sees at least one character.
            button_OK.IsEnabled      = false;

        }

        #region MUI_Text
        string MUI_RenameGroup_Desc = "Please input a new name for this group";
        string MUI_RenameClinet_Desc = "Please input a new name for this clinet";
        string MUI_NewName = "Name";
        string MUI_OK = "OK";
        string MUI_Cancel = "Cancel";
        /// <summary>
        /// These two captions are never shown here; the OK handler treats them as reserved group
        /// names.
        /// </summary>
        string MUI_AllComputer = "All clients";
        string MUI_UnGroupedComputer = "Ungrouped clients";

        public void GetMUIText()
        {
            MUI_RenameGroup_Desc = MUISetting.GetMUIString("t_NewGroupName");
            MUI_RenameClinet_Desc = MUISetting.GetMUIString("t_EnterClientNewName");
            MUI_NewName = MUISetting.GetMUIString("t_Name");
            MUI_OK = MUISetting.GetMUIString("t_OK");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
            MUI_AllComputer = MUISetting.GetMUIString("t_AllClient");
            MUI_UnGroupedComputer = MUISetting.GetMUIString("t_UngroupedClient");
        }
        #endregion

        /// <summary>
        /// Both branches apply the same non-empty rule, and in any other mode the OK state is left
        /// as the constructor set it.
        /// </summary>
        private void textBox_NewName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (MsgDef.MsgEnum.Client_RenameGroup == this._mode)
            {
                if (this.textBox_NewName.Text.Length > 0)
                    button_OK.IsEnabled = true;
                else
                    button_OK.IsEnabled = false;
            }

            if (MsgDef.MsgEnum.Client_RenameAgent == this._mode)
            {
                if (this.textBox_NewName.Text.Length > 0)
                    button_OK.IsEnabled = true;
                else
                    button_OK.IsEnabled = false;
            }
        }

        private bool IsVaildComputerName(string str)
        {
            // Only uppercase A-Z, digits and hyphen are accepted, with 1 to 15 characters and no
            // ignore-case option, so "PC-01" passes while "pc-01" and "" fail.
            return System.Text.RegularExpressions.Regex.Match(str, "^[A-Z0-9-]{1,15}$").Success;
        }

        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Any exception thrown below, such as from database access or indexing _InMsg, is
            // swallowed and the dialog stays open.
            try
            {
                if (MsgDef.MsgEnum.Client_RenameGroup == this._mode)
                {
                    bool IsGroupNameExisted = false;
                    // Lowercased only for comparison; the rename itself uses the text as typed.
                    string NewGroupName = textBox_NewName.Text.ToLower();
                    dBAccess.IAgentMgr objAgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
                    if (NewGroupName.Equals(MUI_AllComputer.ToLower()) || NewGroupName.Equals(MUI_UnGroupedComputer.ToLower()))
                        IsGroupNameExisted = true;
                    else
                    {
                        List<string> ExistedGroup = new List<string>();
                        objAgentMgr.GetGroups(ref ExistedGroup);                    
                        foreach (string group in ExistedGroup)
                        {
                            // Both sides are lowercased, so typing "Sales" counts as a duplicate
                            // of a stored "sales".
                            if (group.ToLower().Equals(textBox_NewName.Text.ToLower()))
                            {
                                IsGroupNameExisted = true;
                                break;
                            }
                        }
                    }

                    if (false == IsGroupNameExisted)
                    {
                        objAgentMgr.ReNameGroup(_InMsg[0], textBox_NewName.Text);
                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        List<string> InMsg = new List<string>();
                        Window_Msg wMsg = new Window_Msg(MsgDef.MsgEnum.Client_GroupNameExisted, MsgDef.MsgType.Warning, InMsg);
                        bool? bResult = wMsg.ShowDialog();
                        // A true result clears the box so the user can retype, which disables OK
                        // again through TextChanged; any other result closes this dialog without
                        // setting DialogResult.
                        if (bResult == true)
                            textBox_NewName.Text = String.Empty;
                        else
                            Close();
                    }
                }
                else if (MsgDef.MsgEnum.Client_RenameAgent == this._mode)
                {
                    // If the check or its message box throws, the catch below swallows the
                    // exception and the handler goes on to the confirmation as if the name were
                    // valid.
                    try
                    {
                        if (!IsVaildComputerName(this.textBox_NewName.Text))
                        {
                            Window_Msg wMsg = new Window_Msg(MsgDef.MsgEnum.InvalidComputerName, MsgDef.MsgType.Warning, new List<string>());
                            wMsg.ShowDialog();
                            // Selecting the text and focusing the box lets the user overwrite the
                            // rejected name at once.
                            this.textBox_NewName.SelectAll();
                            this.textBox_NewName.Focus();
                            return;
                        }
                    }
                    catch { }
                    Window1._Log.WriteLog(LogMgr.LogLevel.INFO, "[Window_Client_Rename] MsgDef.MsgEnum.Client_RenameAgent");
                    List<string> tmpInMsg = new List<string>();
                    // The confirmation message receives item 1 of the input list first, followed
                    // by the new name.
                    tmpInMsg.Add(_InMsg[1]);
                    tmpInMsg.Add(textBox_NewName.Text);

                    Window_Msg window_Msg = new Window_Msg(MsgDef.MsgEnum.Client_RenameConfirm, MsgDef.MsgType.Warning, tmpInMsg);
                    bool? bResult = window_Msg.ShowDialog();

                    // If the confirmation is not accepted, the dialog stays open with the typed
                    // name.
                    if (bResult == true)
                    {
                        _NewName = textBox_NewName.Text;
                        DialogResult = true;
                        Close();
                    }
                }
            }
            catch (Exception)
            { }
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is not set, so the caller's ShowDialog returns false.
            Close();
        }
    }
}
