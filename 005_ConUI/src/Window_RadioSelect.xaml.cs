/*
 * Shows a modal single-choice list and applies the choice to one or more clients. In the group
 * modes it lists the stored groups sorted, followed by an ungrouped entry and a new-group entry,
 * and on OK it writes group membership through the agent manager. In the policy mode it lists the
 * saved profile names plus a new-policy entry, and on OK it sends one deploy message per client to
 * the server. What _arg holds depends on the mode, as read in the constructor. ListItem_Radio
 * items report checks through GroupSelected, which keeps one item checked and enables OK, and
 * button_OK_Click reads the checked item back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using dBAccess;
using LogMgr;
using ConRemotObj;
using static ConUI.MsgDef;
using CommLib;


namespace ConUI
{
    /// <summary>
    /// Window_RadioSelect.xaml 的互動邏輯
    /// </summary>
    public partial class Window_RadioSelect : Window
    {
        ConRemotObj.RomoteObjClt rmtObj;
        ConRemotObj.RomoteObjSvr rmobj_Svc;
        /// <summary>
        /// Static, so the chosen group and target UUID are shared by every instance and keep their
        /// last values after the window closes.
        /// </summary>
        static string _Group = string.Empty;
        static string _UUID = string.Empty;
        /// <summary>
        /// English defaults, replaced by GetMUIText in the constructor before any of them is read.
        /// </summary>
        string MUI_AssignToGroup = "Assign to group";
        string MUI_SelectGroup_Assgin = "Select a specific group";
        string MUI_ApplyPolicy = "Apply policy";
        string MUI_SelectPolicy = "Select a policy";
        string MUI_OK = "OK";
        string MUI_Cancel = "Cancel";
        string MUI_NewGroup = "New group";
        string MUI_AllComputer = "All clients";
        string MUI_UnGroupedComputer = "Ungrouped clients";
        string MUI_NewPolicy = "New policy";
        MsgDef.wRadioSelect _mode;
        /// <summary>
        /// Static entries recreated by each constructor; button_OK_Click identifies them by
        /// reference, so a stored group with the same label is still a different item.
        /// </summary>
        static ListItem_Radio NoGroupItem;
        static ListItem_Radio NewGroupItem;
        static ListItem_Radio NewPolicyItem;
        LogMgr.Log _Log;
        List<string> _InMsg;
        /// <summary>
        /// Mode-dependent: one UUID, a list of UUIDs, a UUID and its current group, or a current
        /// group followed by UUIDs.
        /// </summary>
        List<string> _arg = new List<string>();
        RemoteAgentInfo _ag = new RemoteAgentInfo();

        /// <summary>
        /// arg is copied with GetRange so removing the leading group name in the multi-move mode
        /// leaves the caller's list unchanged.
        /// </summary>
        public Window_RadioSelect(MsgDef.wRadioSelect mode, List<string> arg)
        {
            InitializeComponent();
            GetMUIText();
            this.Title = Window1._Caption;
            SetStyle();
            button_OK.Content = MUI_OK;
            button_Cancel.Content = MUI_Cancel;
            _Log = new LogMgr.Log("ConUI.txt", true);
            _mode = mode;
            _arg = arg.GetRange(0, arg.Count);
            rmobj_Svc = Window1.rmobj_Server;
            rmtObj = Window1.rmtObj;
            // All three special items are created in every mode, but only the ones a mode adds to
            // the list can be chosen.
            NoGroupItem = new ListItem_Radio(MUI_UnGroupedComputer, true);
            NoGroupItem.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);
            NewGroupItem = new ListItem_Radio(MUI_NewGroup, true);
            NewGroupItem.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);
            NewPolicyItem = new ListItem_Radio(MUI_NewPolicy, true);
            NewPolicyItem.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);

            if (MsgDef.wRadioSelect.RadioSelect_AssignToGroup == _mode)
            {
                this.TextBlock_Title.Text = MUI_AssignToGroup;
                this.TextBlock_Desc.Text = MUI_SelectGroup_Assgin;
                IAgentMgr mgr = null;
                // A new agent manager on the shared database path is made here and again on OK.
                mgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
                List<string> Groups = new List<string>();
                mgr.GetGroups(ref Groups);
                Groups.Sort();
                foreach (string g in Groups)
                {
                    ListItem_Radio item = new ListItem_Radio(g, false);
                    item.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);
                    this.ListBox_groups.Items.Add(item);
                }
                ListBox_groups.Items.Add(NoGroupItem);
                ListBox_groups.Items.Add(NewGroupItem);
                // Single assign: arg[0] is the one client UUID.
                _UUID = _arg[0];
            }
            else if (MsgDef.wRadioSelect.RadioSelect_AssignToGroup_Multi == _mode)
            {
                this.TextBlock_Title.Text = MUI_AssignToGroup;
                this.TextBlock_Desc.Text = MUI_SelectGroup_Assgin;
                IAgentMgr mgr = null;
                mgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
                List<string> Groups = new List<string>();
                mgr.GetGroups(ref Groups);
                Groups.Sort();
                foreach (string g in Groups)
                {
                    ListItem_Radio item = new ListItem_Radio(g, false);
                    item.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);
                    this.ListBox_groups.Items.Add(item);
                }
                // No UUID is read here: in the multi-assign mode every _arg entry is a client
                // UUID, used as is in button_OK_Click.
                ListBox_groups.Items.Add(NoGroupItem);
                ListBox_groups.Items.Add(NewGroupItem);
            }
            else if (MsgDef.wRadioSelect.RadioSelect_MoveToGroup == _mode)
            {
                this.TextBlock_Title.Text = MUI_AssignToGroup;
                this.TextBlock_Desc.Text = MUI_SelectGroup_Assgin;
                // Single move: arg[0] is the client UUID and arg[1] its current group, which is
                // left out of the list; an empty arg[1] means the client is ungrouped, so the
                // ungrouped entry is not offered.
                _UUID = _arg[0];
                IAgentMgr mgr = null;
                mgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
                List<string> Groups = new List<string>();
                mgr.GetGroups(ref Groups);
                Groups.Sort();
                foreach (string g in Groups)
                {
                    if (!_arg[1].Equals(g))
                    {
                        ListItem_Radio item = new ListItem_Radio(g, false);
                        item.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);
                        this.ListBox_groups.Items.Add(item);
                    }
                }
                if (!String.IsNullOrEmpty(_arg[1]))
                {
                    ListBox_groups.Items.Add(NoGroupItem);
                }
                ListBox_groups.Items.Add(NewGroupItem);
            }
            else if (MsgDef.wRadioSelect.RadioSelect_MoveToGroup_Multi == _mode)
            {
                this.TextBlock_Title.Text = MUI_AssignToGroup;
                this.TextBlock_Desc.Text = MUI_SelectGroup_Assgin;
                // Multi move: arg[0] is the shared current group, removed so the rest of _arg is
                // the UUID list; a group name equal to the localized ungrouped label hides the
                // ungrouped entry.
                String groupName = _arg[0];
                _arg.RemoveAt(0);
                IAgentMgr mgr = null;
                mgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
                List<string> Groups = new List<string>();
                mgr.GetGroups(ref Groups);
                Groups.Sort();
                foreach (string g in Groups)
                {
                    if (!groupName.Equals(g))
                    {
                        ListItem_Radio item = new ListItem_Radio(g, false);
                        item.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);
                        this.ListBox_groups.Items.Add(item);
                    }
                }
                if (!groupName.Equals(MUI_UnGroupedComputer))
                {
                    ListBox_groups.Items.Add(NoGroupItem);
                }
                ListBox_groups.Items.Add(NewGroupItem);
            }
            else if (MsgDef.wRadioSelect.RadioSelect_Policy == _mode)
            {
                this.TextBlock_Title.Text = MUI_ApplyPolicy;
                this.TextBlock_Desc.Text = MUI_SelectPolicy;
                // Profile names are listed in the order the profile manager returns them,
                // unsorted, with the new-policy entry last.
                SysPfMgr.IPolicyProfileMgr mgr = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(Window1._DBPath);
                List<string> profiles = mgr.GetAllProfileName();
                foreach (String p in profiles)
                {
                    ListItem_Radio item = new ListItem_Radio(p, false);
                    item.m_Event_ListItem_Radio_Checked += new Event_ListItem_Radio_Checked(GroupSelected);
                    this.ListBox_groups.Items.Add(item);
                }
                ListBox_groups.Items.Add(NewPolicyItem);
            }
            // Leaves only the first item checked and selected, so OK starts with a choice: the
            // first sorted group or profile, or a special entry when none is listed.
            if (ListBox_groups.Items.Count > 0)
            {
                foreach (ListItem_Radio item in ListBox_groups.Items)
                {
                    item.Ischecked = false;
                }
                ListItem_Radio first_item = ListBox_groups.Items[0] as ListItem_Radio;
                first_item.Ischecked = true;
                ListBox_groups.SelectedItem = first_item;
                ListBox_groups.Items.Refresh();
                ListBox_groups.Focus();
            }
        }

        /// <summary>
        /// Loads localized texts by key through MUISetting; it runs before the special items are
        /// built because they take these labels.
        /// </summary>
        public void GetMUIText()
        {
            MUI_AssignToGroup = MUISetting.GetMUIString("t_AssignToGroup");
            MUI_SelectGroup_Assgin = MUISetting.GetMUIString("t_SelectGroup");
            MUI_ApplyPolicy = MUISetting.GetMUIString("t_ApplyPolicy");
            MUI_SelectPolicy = MUISetting.GetMUIString("t_SelectPolicy");
            MUI_OK = MUISetting.GetMUIString("t_OK");
            MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
            MUI_NewGroup = MUISetting.GetMUIString("t_NewGroup");
            MUI_AllComputer = MUISetting.GetMUIString("t_NewGroup");
            MUI_UnGroupedComputer = MUISetting.GetMUIString("t_UngroupedClient");
            MUI_NewPolicy = MUISetting.GetMUIString("t_NewPolicy");
        }

        /// <summary>
        /// The transparent highlight brush and black highlight text keep the selected row from
        /// being painted in the system selection colors.
        /// </summary>
        private void SetStyle()
        {
            ListBox_groups.Resources.Add(Border.BorderThicknessProperty, 1.0);
            ListBox_groups.Resources.Add(SystemColors.HighlightBrushKey, Brushes.Transparent);
            ListBox_groups.Resources.Add(SystemColors.HighlightTextBrushKey, Brushes.Black);
            ListBox_groups.Resources.Add(this.Foreground, Brushes.Black);
        }

        /// <summary>
        /// Refreshes the list for any change except Reset.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ((e.Action == NotifyCollectionChangedAction.Add) || (e.Action == NotifyCollectionChangedAction.Remove) ||
                  (e.Action == NotifyCollectionChangedAction.Move) || (e.Action == NotifyCollectionChangedAction.Replace))
            {
                ListBox_groups.Items.Refresh();
            }
        }

        /// <summary>
        /// Strips dashes and colons, so AA-BB-CC and AA:BB:CC both become AABBCC.
        /// </summary>
        public string ConvertMACToDBFormat(string _MAC)
        {
            string msg = string.Empty;
            msg = _MAC.Replace("-", string.Empty);
            msg = msg.Replace(":", string.Empty);
            return msg;
        }

        /// <summary>
        /// Case-insensitive: true for the localized all-clients or ungrouped labels, or for any
        /// stored group whose lowercased name matches, so Sales and sales count as the same group.
        /// </summary>
        private bool IsGroupExisted(string name)
        {
            bool ret = false;
            name = name.ToLower();
            IAgentMgr mgr = BRAVATRAFactory.CreateAgentMgr(CommDef.DBPath());
            if (name.Equals(MUI_AllComputer.ToLower()) || name.Equals(MUI_UnGroupedComputer.ToLower()))
            {
                ret = true;
            }
            else
            {
                List<string> Groups = new List<string>();
                mgr.GetGroups(ref Groups);
                foreach (string g in Groups)
                {
                    if (g.ToLower().Equals(name))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Resolves the checked item into a group or policy name and applies it. Any exception is
        /// swallowed and the window closes, but returns inside the try (nothing checked, child
        /// dialog cancelled) skip Close and leave this dialog open for another choice.
        /// </summary>
        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((MsgDef.wRadioSelect.RadioSelect_AssignToGroup == _mode) ||
                    (MsgDef.wRadioSelect.RadioSelect_AssignToGroup_Multi == _mode) ||
                    (MsgDef.wRadioSelect.RadioSelect_MoveToGroup == _mode) ||
                    (MsgDef.wRadioSelect.RadioSelect_MoveToGroup_Multi == _mode))
                {
                    IAgentMgr mgr = null;
                    mgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);
                    // The first checked item wins; GroupSelected normally leaves only one checked.
                    ListItem_Radio selected_item = null;
                    foreach (ListItem_Radio item in ListBox_groups.Items)
                    {
                        if (item.Ischecked)
                        {
                            selected_item = item;
                            break;
                        }
                    }
                    // The ungrouped entry maps to an empty _Group, which means remove from the
                    // current group without adding.
                    if (selected_item != null)
                    {
                        if (selected_item.Equals(NoGroupItem))
                        {
                            _Log.WriteLog(LogLevel.INFO, "[Window_RadioSelect] button_OK_Click() - select no group");
                            _Group = string.Empty;
                        }
                        else if (selected_item.Equals(NewGroupItem))
                        {
                            // The static name is cleared before and after the create-group dialog
                            // so a name left by an earlier dialog is never taken as the result.
                            Window_Client_CreateGroup._NewGroupName = string.Empty;
                            Window_Client_CreateGroup CG = new Window_Client_CreateGroup(true);
                            Nullable<bool> result = CG.ShowDialog();
                            if ((result.HasValue) && (result.Value == true))
                            {
                                _Group = Window_Client_CreateGroup._NewGroupName;
                                Window_Client_CreateGroup._NewGroupName = string.Empty;
                            }
                            else
                                return;
                            _Log.WriteLog(LogMgr.LogLevel.INFO, "[Window_RadioSelect] button_OK_Click() - select new group");
                        }
                        else
                        {
                            _Group = selected_item.GroupName();
                            _Log.WriteLog(LogMgr.LogLevel.INFO, "[Window_RadioSelect] button_OK_Click() - select: " + _Group);
                        }
                    }
                    else
                        return;
                    // Single assign only adds, so choosing ungrouped changes nothing there; the
                    // other group modes remove first, then add when a group was chosen.
                    if ((MsgDef.wRadioSelect.RadioSelect_AssignToGroup == _mode) && !String.IsNullOrEmpty(_Group))
                    {
                        mgr.AddToGroup(_UUID, _Group);
                    }

                    if (MsgDef.wRadioSelect.RadioSelect_AssignToGroup_Multi == _mode)
                    {
                        foreach (string uuid in _arg)
                        {
                            mgr.RemoveFromGroup(uuid);
                            if (!String.IsNullOrEmpty(_Group))
                            {
                                mgr.AddToGroup(uuid, _Group);
                            }
                        }
                    }
                    else if (MsgDef.wRadioSelect.RadioSelect_MoveToGroup == _mode)
                    {
                        mgr.RemoveFromGroup(_UUID);
                        if (!String.IsNullOrEmpty(_Group))
                        {
                            mgr.AddToGroup(_UUID, _Group);
                        }
                    }
                    else if (MsgDef.wRadioSelect.RadioSelect_MoveToGroup_Multi == _mode)
                    {
                        foreach (string uuid in _arg)
                        {
                            mgr.RemoveFromGroup(uuid);
                            if (!String.IsNullOrEmpty(_Group))
                            {
                                mgr.AddToGroup(uuid, _Group);
                            }
                        }
                    }
                }
                else if (MsgDef.wRadioSelect.RadioSelect_Policy == _mode)    //apply selected policy to selected computer/group
                {
                    ListItem_Radio selected_item = null;
                    foreach (ListItem_Radio item in ListBox_groups.Items)
                    {
                        if (item.Ischecked)
                        {
                            selected_item = item;
                            break;
                        }
                    }
                    if (selected_item != null)
                    {
                        string policyName = string.Empty;

                        if (selected_item.Equals(NewPolicyItem))
                        {
                            // The add dialog does not return the new profile's name, so names are
                            // read before and after it and the first name missing from the old
                            // list is taken; if none is found policyName stays empty.
                            List<string> OldProfiles = new List<string>();
                            SysPfMgr.IPolicyProfileMgr bravatra = SysPfMgr.PolicyFactory.GetPolicyProfileMgr(CommDef.DBPath());
                            OldProfiles = bravatra.GetAllProfileName();
                            Window_AddProfile AP = new Window_AddProfile(null);
                            Nullable<bool> result = AP.ShowDialog();
                            if ((result.HasValue) && (result.Value == true))
                            {
                                List<string> NewProfiles = new List<string>();
                                NewProfiles = bravatra.GetAllProfileName();
                                foreach (string p in NewProfiles)
                                {
                                    bool isFound = false;
                                    foreach (string op in OldProfiles)
                                    {
                                        if (op.Equals(p))
                                        {
                                            isFound = true;
                                            break;
                                        }
                                    }
                                    if (!isFound)
                                    {
                                        policyName = p;
                                        break;
                                    }
                                }
                            }
                            else
                                return;
                        }
                        else
                            policyName = selected_item.GroupName();

                        try
                        {
                            //send selected policy to selected computer/group
                            ConRemotObj.RomoteObjSvr rmo = null;
                            rmo = Window1.rmobj_Server;
                            if (rmo != null)
                            {
                                // One message per client: the command DepolySystemProfile, the
                                // policy name, then the UUID. Nothing is sent when the server
                                // object is null.
                                foreach (string uuid in _arg)
                                {
                                    List<string> msgs = new List<string>();
                                    msgs.Add("DepolySystemProfile");
                                    msgs.Add(policyName);
                                    msgs.Add(uuid);
                                    rmo.SendMessageToServer(msgs);
                                }
                            }
                        }
                        catch (Exception exx)
                        {
                            Window1._Log.WriteLog(LogLevel.ERROR, "[Window_radioSelect] Button_OK Click(RadioSelect_Policy): " + exx.Message);
                        }
                    }
                }
                // Reached even when sending a policy failed, since that error is logged by the
                // inner catch.
                this.DialogResult = true;
            }
            catch (Exception) { }
            this.Close();
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false to the caller.
        /// </summary>
        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps the window height at the main panel's actual height plus 35.
        /// </summary>
        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Height = StackPanel_Main.ActualHeight + 35.0;
        }

        /// <summary>
        /// Called by an item when it becomes checked, with its label: every item with a different
        /// label is unchecked, the matching one is selected, and OK is enabled only while some item
        /// stays checked.
        /// </summary>
        private void GroupSelected(string GroupName)
        {
            bool check = false;
            foreach (ListItem_Radio item in ListBox_groups.Items)
            {
                if (!item.GroupName().Equals(GroupName))
                    item.Ischecked = false;
                else
                    ListBox_groups.SelectedItem = item;
                if (item.Ischecked)
                    check = true;
            }
            if (check)
                button_OK.IsEnabled = true;
            else
                button_OK.IsEnabled = false;
        }
    }
}
