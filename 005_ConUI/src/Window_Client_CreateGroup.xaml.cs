/*
 * Shows a modal dialog that reads a group name, rejects it if it matches a built-in group label or
 * an existing group, ignoring case, and creates the group in the agent database. The name check
 * and the creation both go through one IAgentMgr opened on CommDef.DBPath(). When the dialog was
 * built with bReturnName, the new name is left in the static _NewGroupName for the caller to read
 * after ShowDialog returns true.
 */
using CommLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ConUI
{
    /// <summary>
    /// Asks for the name of a new client group and creates it; with bReturnName the name is handed back
    /// in _NewGroupName for the caller to put clients into it.
    /// </summary>
    public partial class Window_Client_CreateGroup : Window
    {
        /// <summary>
        /// Static, so it outlives the dialog. It is written only when _ReturnName is set, so
        /// otherwise it keeps whatever an earlier dialog stored.
        /// </summary>
        public static string _NewGroupName = string.Empty;
        private bool _ReturnName;

        #region MUI_Text
        string MUI_NewGroupName = "Please input a new name for this group";
        string MUI_Name = "Name";
        string MUI_OK = "OK";
        string MUI_Cancel = "Cancel";
        /// <summary>
        /// These two localized labels are treated as reserved names, so a user group cannot share a
        /// name with the "All clients" or "Ungrouped clients" tree entries.
        /// </summary>
        string MUI_AllComputer = "All clients";
        string MUI_UnGroupedComputer = "Ungrouped clients";

        public void GetMUIText()
        {
            MUI_NewGroupName = MUISetting.GetMUIString("t_NewGroupName");
            MUI_Name = MUISetting.GetMUIString("t_Name");
            MUI_OK = MUISetting.GetMUIString("t_OK");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
            MUI_AllComputer = MUISetting.GetMUIString("t_AllClient");
            MUI_UnGroupedComputer = MUISetting.GetMUIString("t_UngroupedClient");
        }
        #endregion

        public Window_Client_CreateGroup(bool bReturnName)
        {
            InitializeComponent();
            GetMUIText();
            this.Title = Window1._Caption;
            _ReturnName = bReturnName;

            TextBlock_Desc.Text = MUI_NewGroupName;
            textBlock_Name.Text = MUI_Name;
            button_OK.Content = MUI_OK;
            button_Cancel.Content = MUI_Cancel;
            textBox_GroupName.Focus();
        }

        private void textBox_GroupName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Trimming here matches the trim on OK, so a name of only spaces keeps the button
            // disabled.
            button_OK.IsEnabled = textBox_GroupName.Text.Trim().Length > 0;
        }

        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string name = textBox_GroupName.Text.Trim();
                dBAccess.IAgentMgr objAgentMgr = dBAccess.BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());

                // Comparison is by ToLower on both sides, so "all clients" collides with "All
                // clients". The loop below extends the same test to every stored group.
                bool IsGroupNameExisted = name.ToLower().Equals(MUI_AllComputer.ToLower()) || name.ToLower().Equals(MUI_UnGroupedComputer.ToLower());
                List<string> ExistedGroup = new List<string>();
                objAgentMgr.GetGroups(ref ExistedGroup);
                foreach (string group in ExistedGroup)
                {
                    if (group.ToLower().Equals(name.ToLower()))
                    {
                        IsGroupNameExisted = true;
                        break;
                    }
                }

                if (IsGroupNameExisted)
                {
                    Window_Msg wMsg = new Window_Msg(MsgDef.MsgEnum.Client_GroupNameExist, MsgDef.MsgType.Warning, new List<string>());
                    // If the warning returns true the user can edit the name. Otherwise the whole
                    // dialog closes without a DialogResult, which ShowDialog reports as false.
                    if (wMsg.ShowDialog() == true)
                    {
                        textBox_GroupName.SelectAll();
                        textBox_GroupName.Focus();
                    }
                    else
                    {
                        Close();
                    }
                    return;
                }

                // Reached only when no collision was found. The group exists in the database
                // before the caller is told true.
                objAgentMgr.CreateGroup(name);
                if (_ReturnName)
                {
                    _NewGroupName = name;
                }
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                // Any exception from the database is only logged. DialogResult stays unset and the
                // dialog stays open.
                Window1._Log.WriteLog(LogMgr.LogLevel.ERR, "[Window_Client_CreateGroup] button_OK_Click(): " + ex.Message);
            }
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, and
            // _NewGroupName is not touched.
            Close();
        }
    }
}
