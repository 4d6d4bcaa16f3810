/*
 * Shows a modal WPF picker that lists every agent group from the database as a UserGroupItem row,
 * followed by an "ungrouped clients" row, and lets the user tick clients or whole groups. Each
 * constructor queries the groups and their agents, builds the rows in database order, and can
 * pre-tick clients whose displayed name is in a supplied list. One constructor first marks clients
 * whose OS version, platform or model do not suit a software, patch or BIOS profile. Pressing OK
 * copies the ticked entries into three static lists, so callers read them after the dialog closes
 * and before another instance clears them; three of the four constructors call ClearList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommLib;

using XMLParser;

namespace ConUI
{
    /// <summary>
    /// UserGroup.xaml 的互動邏輯
    /// </summary>
    public partial class UserGroup : Window
    {
        /// <summary>
        /// Display names (checkbox text) of the ticked clients, shared by all instances. They are
        /// appended in btn_OK_Click in step with userChecked_UUID, so index n in both lists
        /// describes the same client.
        /// </summary>
        public static List<String> userChecked = new List<String>();
        public static List<String> userChecked_UUID = new List<String>();
        /// <summary>
        /// Group names whose group checkbox was ticked; it is filled only when the dialog runs as
        /// SELECT_ALERT.
        /// </summary>
        public static List<String> GroupChecked = new List<String>();

        private bool _isEditMode;
        /// <summary>
        /// Decides in btn_OK_Click which static lists are filled. The parameterless constructor
        /// never sets it, so it keeps the enum's zero value there.
        /// </summary>
        private UserGroupType _type;
       
        string MUI_NotMeet = "Not meet the installation condition";
        string MUI_ClientVersionNotSupport = "Client version does not support software deployment";
        /// <summary>
        /// The English text is replaced by the localized string in every constructor. The
        /// six-argument constructor compares SelectedGroup entries against this localized label, so
        /// callers must pass the same text.
        /// </summary>
        string MUI_UngroupedComputers = "Ungrouped clients";
        /// <summary>
        /// Builds the plain list with no titles, no pre-ticked clients and no filtering. Unlike the
        /// other constructors it does not call ClearList, so results from an earlier dialog stay in
        /// the static lists.
        /// </summary>
        public UserGroup()
        {
            InitializeComponent();
            MUI_UngroupedComputers = CommLib.MUISetting.GetMUIString("t_UngroupedClient");

            this.Title = Window1._Caption;


            string DBPath = CommDef.DBPath();
            List<string> AgentGroups = new List<string>();
            //Query All Groups
            dBAccess.IAgentMgr incAgentManager = dBAccess.BRAVATRAFactory.CreateAgentMgr(DBPath);
            // Fills AgentGroups through the ref argument. Their order here becomes the row order
            // in the list box.
            incAgentManager.GetGroups(ref AgentGroups);

            //Query Ungrouped GUID
            List<dBAccess.AgentInfo> _inUngroupedAgent = new List<dBAccess.AgentInfo>();
            incAgentManager.GetAgentsNotGrouped(ref _inUngroupedAgent);

            // Adds one row per group, even when the group has no agents. When there are no
            // ungrouped agents, the last group row also gets a bottom line. For example, with
            // three groups and zero ungrouped agents, the row at index 2 is drawn with the line.
            for (int i = 0; i < AgentGroups.Count; i++)
            {
                //Query Grouped Client GUID
                List<dBAccess.AgentInfo> _inAgentInfoGUIDs = new List<dBAccess.AgentInfo>();
                incAgentManager.GetAgentsInGroup(ref _inAgentInfoGUIDs, AgentGroups[i]);

                UserGroupItem litem = new UserGroupItem(AgentGroups[i], _inAgentInfoGUIDs);
                //加入群組 Item
                if (i == AgentGroups.Count - 1 && _inUngroupedAgent.Count == 0)
                {
                    //這是最後一列了，要注意加下邊框:底國橫線
                    litem.DrawLastItemLine();
                }

                //加入群組 Item
                listBox_GroupItem.Items.Add(litem);
            }

            //加入無群組 Item
            UserGroupItem item = new UserGroupItem(MUI_UngroupedComputers, _inUngroupedAgent);
            // The ungrouped row is always added last, even when it holds zero agents, and it
            // always gets the bottom line.
            item.DrawLastItemLine();

            //加入群組 Item
            listBox_GroupItem.Items.Add(item);

            btn_OK.Content = CommLib.MUISetting.GetMUIString("t_OK");
            btn_Cancel.Content = CommLib.MUISetting.GetMUIString("t_Cancel");
        }

        /// <summary>
        /// Same list building as the parameterless constructor, plus title texts, stored mode and
        /// type, optional pre-ticking by name, and a reset of the static result lists.
        /// </summary>
        public UserGroup(string title1, string title2, bool isEditMode, UserGroupType type, List<String> userName)
        {
            InitializeComponent();
            MUI_UngroupedComputers = CommLib.MUISetting.GetMUIString("t_UngroupedClient");
            this.Title = Window1._Caption;

            tb_Title.Text = title1;
            tb_GroupInfo.Text = title2;
            _isEditMode = isEditMode;
            _type = type;


            string DBPath = CommDef.DBPath();
            List<string> AgentGroups = new List<string>();
            //Query All Groups
            dBAccess.IAgentMgr incAgentManager = dBAccess.BRAVATRAFactory.CreateAgentMgr(DBPath);
            incAgentManager.GetGroups(ref AgentGroups);

            //Query Ungrouped GUID
            List<dBAccess.AgentInfo> _inUngroupedAgent = new List<dBAccess.AgentInfo>();
            incAgentManager.GetAgentsNotGrouped(ref _inUngroupedAgent);

            for (int i = 0; i < AgentGroups.Count; i++)
            {
                //Query Grouped Client GUID
                List<dBAccess.AgentInfo> _inAgentInfoGUIDs = new List<dBAccess.AgentInfo>();
                incAgentManager.GetAgentsInGroup(ref _inAgentInfoGUIDs, AgentGroups[i]);

                UserGroupItem litem = new UserGroupItem(AgentGroups[i], _inAgentInfoGUIDs);
                //加入群組 Item
                if (i == AgentGroups.Count - 1 && _inUngroupedAgent.Count == 0)
                {
                    //這是最後一列了，要注意加下邊框:底國橫線
                    litem.DrawLastItemLine();
                }

                //加入群組 Item
                listBox_GroupItem.Items.Add(litem);
            }

            //加入無群組 Item
            UserGroupItem item = new UserGroupItem(MUI_UngroupedComputers, _inUngroupedAgent);
            item.DrawLastItemLine();

            //加入群組 Item
            listBox_GroupItem.Items.Add(item);

            //若isEdit模式，則標註已選擇的項目
            if (isEditMode && (userName != null))
            {
                // Pre-ticks every client checkbox whose text equals any entry in userName, using a
                // case-sensitive string comparison. Matching is by displayed name rather than
                // UUID, so two clients that show the same name are both ticked. The cost grows as
                // rows × clients × names.
                for (int i = 0; i < listBox_GroupItem.Items.Count; i++)
                {
                    //最後的Group無人
                    for (int j = 0; j < ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox.Count; j++)
                    {
                        for (int k = 0; k < userName.Count; k++)
                        {
                            if (userName[k] == ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].Content.ToString())
                            {
                                ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].IsChecked = true;
                            }
                        }
                    }
                }
            }

            // Clears the results of any earlier dialog only after the rows are built. The lists
            // are filled again only when OK is pressed.
            UserGroup.ClearList();

            btn_OK.Content = CommLib.MUISetting.GetMUIString("t_OK");
            btn_Cancel.Content = CommLib.MUISetting.GetMUIString("t_Cancel");
        }
        
        //Add for Patch Deployment to filter the non-qualified clients on the Client List
        private void FilterAgentOSVersionAndPlatform(List<AssMgr.AssSystemInfo> List, ref List<dBAccess.AgentInfo> listAgent, bool _SupportWin7,
                                                   bool _SupportWin8, bool _SupportWin8_1andLatter, bool _SupportX86, bool _SupportX64)
        {
            // Changes agents only from OSFilterPass to OSFilterNotPass, never back. A null
            // system-info list leaves every agent unchanged, and so does an agent with no matching
            // UUID. Only agents still at OSFilterPass are examined, so an agent already failed by
            // another check is skipped.
            if (List != null)
            {
                for (int i = 0; i < listAgent.Count; i++)
                {
                    //Filter Agent OS Version
                    if (listAgent[i]._AgentDeployEnvironment == AgentDeployEnvironment.OSFilterPass)
                    {
                        for (int j = 0; j < List.Count; j++)
                        {
                            if (listAgent[i].UUID == List[j].UUID)
                            {
                                bool os71 = false;
                                bool os72 = false;
                                bool os73 = false;
                                // The version must split into exactly three dot-separated parts.
                                // Otherwise the agent fails. For example, "6.1.7601.1" gives four
                                // parts and is marked OSFilterNotPass.
                                List<string> osver = List[j].OSVersion.Split('.').ToList();
                                if (osver.Count != 3)
                                {
                                    listAgent[i]._AgentDeployEnvironment = AgentDeployEnvironment.OSFilterNotPass;
                                }
                                else
                                {
                                    // Only the middle part picks the case. "6.1.7601" gives "1",
                                    // so it is checked against _SupportWin7. A middle part of "2"
                                    // is checked against _SupportWin8, and any other middle part
                                    // falls to _SupportWin8_1andLatter.
                                    if (osver[1] == "1")
                                        os71 = true;
                                    else if (osver[1] == "2")
                                        os72 = true;
                                    else
                                        os73 = true;

                                    if (os71)
                                        if (!_SupportWin7)
                                            listAgent[i]._AgentDeployEnvironment = AgentDeployEnvironment.OSFilterNotPass;

                                    if (os72)
                                        if (!_SupportWin8)
                                            listAgent[i]._AgentDeployEnvironment = AgentDeployEnvironment.OSFilterNotPass;

                                    if (os73)
                                        if (!_SupportWin8_1andLatter)
                                            listAgent[i]._AgentDeployEnvironment = AgentDeployEnvironment.OSFilterNotPass;
                                }

                                //Filter Agent Platform
                                bool bSupportX86 = false;
                                bool bSupportX64 = false;
                                // Matching is a case-insensitive substring test. A platform text
                                // containing both "x86" and "x64" must pass both flags, and one
                                // containing neither passes the platform check untouched.
                                if (List[j].Platform.ToLowerInvariant().Contains("x86"))
                                    bSupportX86 = true;
                                if (List[j].Platform.ToLowerInvariant().Contains("x64"))
                                    bSupportX64 = true;

                                if (bSupportX86)
                                    if (!_SupportX86)
                                        listAgent[i]._AgentDeployEnvironment = AgentDeployEnvironment.OSFilterNotPass;

                                if (bSupportX64)
                                    if (!_SupportX64)
                                        listAgent[i]._AgentDeployEnvironment = AgentDeployEnvironment.OSFilterNotPass;

                                // Stops at the first system-info entry with this UUID, so any
                                // later entries with the same UUID are ignored.
                                break;
                            }
                        }
                    }
                }
            }
        }

        //Add for BIOS(Firmware) Deployment to filter the non-qualified clients on the Client List
        private void FilterAgentModel(List<AssMgr.AssSystemInfo> List, ref List<dBAccess.AgentInfo> listAgent, string modelName)
        {
            // Fails an agent whose system-info Model does not contain modelName, ignoring case.
            // For example, a Model of "ABC-1234 Pro" passes for modelName "abc-1234". A null list
            // or an agent with no matching UUID leaves the agent unchanged.
            if (List != null)
            {
                for (int i = 0; i < listAgent.Count; i++)
                {
                    //Filter Agent Model
                    if (listAgent[i]._AgentDeployEnvironment == AgentDeployEnvironment.OSFilterPass)
                    {
                        for (int j = 0; j < List.Count; j++)
                        {
                            if (listAgent[i].UUID == List[j].UUID)
                            {
                                if (List[j].Model.ToLowerInvariant().Contains(modelName.ToLowerInvariant()) == false)
                                    listAgent[i]._AgentDeployEnvironment = AgentDeployEnvironment.OSFilterNotPass;

                                // Only the first entry with a matching UUID is used.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like the five-argument constructor, but each agent list is marked by a profile-specific
        /// filter before its row is built. SOFTWARE uses the _software support flags, PATCH uses
        /// the _hotfix flags, and BIOS uses the model filter. Any other type leaves the agents
        /// unfiltered.
        /// </summary>
        public UserGroup(string title1, string title2, bool isEditMode, UserGroupType type, List<String> userName, SysSwMgr.SoftwareProfile software = null)
        {
            //software / patch
            InitializeComponent();

            //for System Info (OS Version)
            AssMgr.IAssMgrFactory _in = new AssMgr.AssMgrFactory();
            AssMgr.IAssMgr iAmgr = _in.CreateAssMgr();
            string DBPath = CommDef.DBPath();
            AssMgr.ISysInfoAssMgr sysinfoAss = iAmgr.GetSysInfoAssMgr(DBPath);
            // System info is queried once here and reused for every group and for the ungrouped
            // list.
            List<AssMgr.AssSystemInfo> ssystemInfo = sysinfoAss.Query();

            MUI_UngroupedComputers = CommLib.MUISetting.GetMUIString("t_UngroupedClient");
            this.Title = Window1._Caption;

            tb_Title.Text = title1;
            tb_GroupInfo.Text = title2;
            _isEditMode = isEditMode;
            _type = type;


            List<string> AgentGroups = new List<string>();
            //Query All Groups
            dBAccess.IAgentMgr incAgentManager = dBAccess.BRAVATRAFactory.CreateAgentMgr(DBPath);
            incAgentManager.GetGroups(ref AgentGroups);

            //Query Ungrouped GUID
            List<dBAccess.AgentInfo> _inUngroupedAgent = new List<dBAccess.AgentInfo>();
            incAgentManager.GetAgentsNotGrouped(ref _inUngroupedAgent);

            for (int i = 0; i < AgentGroups.Count; i++)
            {
                //Query Grouped Client GUID
                List<dBAccess.AgentInfo> _inAgentInfoGUIDs = new List<dBAccess.AgentInfo>();
                // The group's agents are loaded first so the filter can mark them before
                // UserGroupItem receives the list.
                incAgentManager.GetAgentsInGroup(ref _inAgentInfoGUIDs, AgentGroups[i]);

                //Filter Agent OS Version and Platform
                if (software.type == SysSwMgr.SoftwareProfile.softwareType.SOFTWARE)
                    FilterAgentOSVersionAndPlatform(ssystemInfo, ref _inAgentInfoGUIDs, software._software.s_w7, software._software.s_w8, software._software.s_w81later, software._software.s_x86, software._software.s_x64);
                else if(software.type == SysSwMgr.SoftwareProfile.softwareType.PATCH)
                    FilterAgentOSVersionAndPlatform(ssystemInfo, ref _inAgentInfoGUIDs, software._hotfix.h_w7, software._hotfix.h_w8, software._hotfix.h_w81later, software._hotfix.h_x86, software._hotfix.h_x64);
                else if(software.type == SysSwMgr.SoftwareProfile.softwareType.BIOS)
                    FilterAgentModel(ssystemInfo, ref _inAgentInfoGUIDs, software._bios.b_model);
                
                // The last-row check below uses the ungrouped count read before filtering. That
                // count is still valid because the filters only mark agents and never remove them.
                UserGroupItem litem = new UserGroupItem(AgentGroups[i], _inAgentInfoGUIDs);
                //加入群組 Item
                if (i == AgentGroups.Count - 1 && _inUngroupedAgent.Count == 0)
                {
                    //這是最後一列了，要注意加下邊框:底國橫線
                    litem.DrawLastItemLine();
                }

                //加入群組 Item
                listBox_GroupItem.Items.Add(litem);
            }

            //Filter Agent OS Version and Platform
            if (software.type == SysSwMgr.SoftwareProfile.softwareType.SOFTWARE)
                FilterAgentOSVersionAndPlatform(ssystemInfo, ref _inUngroupedAgent, software._software.s_w7, software._software.s_w8, software._software.s_w81later, software._software.s_x86, software._software.s_x64);
            else if(software.type == SysSwMgr.SoftwareProfile.softwareType.PATCH)
                FilterAgentOSVersionAndPlatform(ssystemInfo, ref _inUngroupedAgent, software._hotfix.h_w7, software._hotfix.h_w8, software._hotfix.h_w81later, software._hotfix.h_x86, software._hotfix.h_x64);
            else if(software.type == SysSwMgr.SoftwareProfile.softwareType.BIOS)
                FilterAgentModel(ssystemInfo, ref _inUngroupedAgent, software._bios.b_model);

            //加入無群組 Item
            UserGroupItem item = new UserGroupItem(MUI_UngroupedComputers, _inUngroupedAgent);
            item.DrawLastItemLine();

            //加入群組 Item
            listBox_GroupItem.Items.Add(item);

            //若isEdit模式，則標註已選擇的項目
            if (isEditMode && (userName != null))
            {
                // Pre-ticking runs after filtering and matches by displayed name only. A client
                // marked OSFilterNotPass can still be ticked here if its name is in userName.
                for (int i = 0; i < listBox_GroupItem.Items.Count; i++)
                {
                    //最後的Group無人
                    for (int j = 0; j < ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox.Count; j++)
                    {
                        for (int k = 0; k < userName.Count; k++)
                        {
                            if (userName[k] == ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].Content.ToString())
                            {
                                ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].IsChecked = true;
                            }
                        }
                    }
                }
            }

            // Results from any earlier dialog are dropped only after the rows exist.
            UserGroup.ClearList();

            btn_OK.Content = CommLib.MUISetting.GetMUIString("t_OK");
            btn_Cancel.Content = CommLib.MUISetting.GetMUIString("t_Cancel");
        }

        /// <summary>
        /// Builds the list for group-level selection. Groups with agents get a normal row. An empty
        /// group gets a row built with a flag that is true only in edit mode when SelectedGroup
        /// contains its name. SelectedGroup is read only in that edit-mode, empty-group case. No
        /// row gets DrawLastItemLine here, and the OK and Cancel captions are not set.
        /// </summary>
        public UserGroup(string title1, string title2, bool isEditMode, UserGroupType type, List<string> SelectedGroup, List<string> userName)
        {
            InitializeComponent();
            MUI_UngroupedComputers = CommLib.MUISetting.GetMUIString("t_UngroupedClient");
            this.Title = Window1._Caption;

            tb_Title.Text = title1;
            tb_GroupInfo.Text = title2;
            _isEditMode = isEditMode;
            _type = type;


            string DBPath = CommDef.DBPath();
            List<string> AgentGroups = new List<string>();

            //Query All Groups
            dBAccess.IAgentMgr incAgentManager = dBAccess.BRAVATRAFactory.CreateAgentMgr(DBPath);
            incAgentManager.GetGroups(ref AgentGroups);

            for (int i = 0; i < AgentGroups.Count; i++)
            {
                List<dBAccess.AgentInfo> _inAgentInfoGUIDs = new List<dBAccess.AgentInfo>();
                incAgentManager.GetAgentsInGroup(ref _inAgentInfoGUIDs, AgentGroups[i]);

                // For example, in edit mode with SelectedGroup = ["Lab"], an empty "Lab" group is
                // built with true, while an empty "Office" group is built with false.
                if (_inAgentInfoGUIDs.Count > 0)
                {
                    //加入群組 Item
                    listBox_GroupItem.Items.Add(new UserGroupItem(AgentGroups[i], _inAgentInfoGUIDs));
                }
                else if ((isEditMode) && (SelectedGroup.IndexOf(AgentGroups[i]) > -1))
                {
                    //加入群組 Item
                    listBox_GroupItem.Items.Add(new UserGroupItem(AgentGroups[i], true));
                }
                else
                {
                    //加入群組 Item
                    listBox_GroupItem.Items.Add(new UserGroupItem(AgentGroups[i], false));
                }
            }

            //Query Ungrouped GUID
            List<dBAccess.AgentInfo> _inAgentInfoGUIDU = new List<dBAccess.AgentInfo>();
            // Ungrouped agents are queried after the groups, so their row is always the last one
            // in the list.
            incAgentManager.GetAgentsNotGrouped(ref _inAgentInfoGUIDU);
            // The empty-ungrouped case checks SelectedGroup against the localized label held in
            // MUI_UngroupedComputers.
            if (_inAgentInfoGUIDU.Count > 0)
            {
                //加入無群組 Item
                listBox_GroupItem.Items.Add(new UserGroupItem(MUI_UngroupedComputers, _inAgentInfoGUIDU));
            }
            else if ((isEditMode) && (SelectedGroup.IndexOf(MUI_UngroupedComputers) > -1))
            {
                //加入無群組 Item
                listBox_GroupItem.Items.Add(new UserGroupItem(MUI_UngroupedComputers, true));
            }
            else
            {
                //加入無群組 Item
                listBox_GroupItem.Items.Add(new UserGroupItem(MUI_UngroupedComputers, false));
            }


            //若isEdit模式，則標註已選擇的項目
            if (isEditMode && (userName != null))
            {
                // Pre-ticking runs only over rows that have client checkboxes. Rows built from a
                // flag contribute only as many checkboxes as their userCheckBox list holds.
                for (int i = 0; i < listBox_GroupItem.Items.Count; i++)
                {
                    //最後的Group無人
                    for (int j = 0; j < ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox.Count; j++)
                    {
                        for (int k = 0; k < userName.Count; k++)
                        {
                            if (userName[k] == ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].Content.ToString())
                            {
                                ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].IsChecked = true;
                            }
                        }
                    }
                }
            }

            // Clears the shared results from any earlier dialog.
            UserGroup.ClearList();
        }

        /// <summary>
        /// Empties all three shared result lists. Any caller still holding results from a previous
        /// dialog loses them when this runs.
        /// </summary>
        public static void ClearList()
        {
            userChecked.Clear();
            userChecked_UUID.Clear();
            GroupChecked.Clear();
        }

        /// <summary>
        /// Leaves the static lists untouched, so after a cancel they hold whatever the constructor
        /// left, usually empty.
        /// </summary>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Appends the selection to the static lists and closes the dialog with DialogResult true.
        /// A _type that matches none of the branches adds nothing but still reports true.
        /// </summary>
        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            //修改中的名單
            if (UserGroupType.SELECT_DOWNLOAD == _type || UserGroupType.SELECT_EDIT == _type || UserGroupType.SELECT_REBOOT_RECOVERY == _type)
            {
                // In these modes the group checkbox is ignored, and each ticked client checkbox is
                // collected on its own.
                for (int i = 0; i < listBox_GroupItem.Items.Count; i++)
                {
                    //最後的Group無人
                    for (int j = 0; j < ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox.Count; j++)
                    {
                        if (((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].IsChecked == true)
                        {
                            // The UUID is taken from the same index as the checkbox. This relies
                            // on UserGroupItem keeping userUUID and userCheckBox in the same
                            // order.
                            userChecked_UUID.Add(((UserGroupItem)listBox_GroupItem.Items[i]).userUUID[j]);
                            userChecked.Add(((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].Content.ToString());
                        }

                    }
                }
            }
            else if (UserGroupType.SELECT_ALERT == _type)
            {
                // In alert mode a ticked group is recorded by name only, and its clients are not
                // added one by one. For example, a ticked "Lab" group adds "Lab" to GroupChecked,
                // while an unticked "Office" group adds only its ticked clients.
                for (int i = 0; i < listBox_GroupItem.Items.Count; i++)
                {
                    if (((UserGroupItem)listBox_GroupItem.Items[i]).CheckBox_Group.IsChecked == true)
                    {
                        //使用群組內所有的人
                        GroupChecked.Add(((UserGroupItem)listBox_GroupItem.Items[i]).CheckBox_Group.Content.ToString());
                    }
                    else
                    {
                        //最後的Group無人
                        for (int j = 0; j < ((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox.Count; j++)
                        {
                            if (((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].IsChecked == true)
                            {
                                userChecked_UUID.Add(((UserGroupItem)listBox_GroupItem.Items[i]).userUUID[j]);
                                userChecked.Add(((UserGroupItem)listBox_GroupItem.Items[i]).userCheckBox[j].Content.ToString());
                            }

                        }

                    }
                }
            }

            // Callers that opened the window with ShowDialog get true back and then read the
            // static lists.
            this.DialogResult = true;
            this.Close();
        }
    }
}
