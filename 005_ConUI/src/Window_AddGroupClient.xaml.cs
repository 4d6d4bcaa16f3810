/*
 * Runs a dialog where the user ticks groups or clients in a single list box; the radio buttons
 * decide which kind the list shows. The constructor loads every group and agent through the agent
 * manager and copies the caller's selections. Checking a radio button rebuilds the list from those
 * copies. Save writes the result into the static ClientChecked and GroupChecked lists for the
 * caller, and ClearSelected resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using dBAccess;

namespace ConUI
{
    /// <summary>
    /// Interaction logic for Window_AddGroupClient.xaml
    /// </summary>
    public partial class Window_AddGroupClient : Window
    {
        /// <summary>
        /// Result lists read by the caller after Save. Save appends to the list for the mode in
        /// use, so ClearSelected is needed before reuse or earlier entries stay in it.
        /// </summary>
        public static List<AgentInfo> ClientChecked = new List<AgentInfo>();
        public static List<string> GroupChecked = new List<string>();

        IAgentMgr myAgentMgr;

        //MUI 
        String MUI_Title = "Select client for applying this task";
        String MUI_Desc = "Select group(s) or client(s)";
        String MUI_SelectGroup = "Select group(s)";
        String MUI_SelectClient = "Select client(s)";
        String MUI_UnGroupedComputer = "Ungrouped clients";
        String MUI_OK = "OK";
        String MUI_Cancel = "Cancel";

        /// <summary>
        /// Copies of the caller's selections, used to pre-tick entries and to fill the result for
        /// the mode not shown.
        /// </summary>
        List<AgentInfo> _SelectedClinets = new List<AgentInfo>();
        List<string> _SelectedGroups = new List<string>();

        /// <summary>
        /// Every agent and group from the database, loaded once in the constructor.
        /// </summary>
        List<AgentInfo> _AllClinets = new List<AgentInfo>();
        List<string> _AllGroups = new List<string>();


        public Window_AddGroupClient(List<AgentInfo> SelectedClinets, List<string> SelectedGroups)
        {
            InitializeComponent();
            this.GetMUIText();

            this.Title = Window1._Caption;
            this.TextBlock_Title.Text = MUI_Title;
            this.TextBlock_Desc.Text = MUI_Desc;
            this.RadioButton_Group.Content = MUI_SelectGroup;
            this.RadioButton_Client.Content = MUI_SelectClient;
            this.Button_Save.Content = MUI_OK;
            this.Button_Cancel.Content = MUI_Cancel;
            _AllClinets.Clear();
            _AllGroups.Clear();
            myAgentMgr = BRAVATRAFactory.CreateAgentMgr(Window1._DBPath);

            myAgentMgr.GetGroups(ref _AllGroups);
            myAgentMgr.GetAgent(ref _AllClinets);
            // GetRange copies the lists, so changes here never reach the caller's lists.
            _SelectedClinets = SelectedClinets.GetRange(0, SelectedClinets.Count);
            _SelectedGroups = SelectedGroups.GetRange(0, SelectedGroups.Count);
            // Checking the radio button fires RadioButton_Group_Checked, which builds the group
            // list. That is why this line comes after _AllGroups is loaded.
            this.RadioButton_Group.IsChecked = true;
            
        }

        public void GetMUIText()
        {
            MUI_Title = CommLib.MUISetting.GetMUIString("t_SelectClientForTsk");
            MUI_Desc = CommLib.MUISetting.GetMUIString("t_SelectGroupClient");
            MUI_UnGroupedComputer = CommLib.MUISetting.GetMUIString("t_UngroupedClient");
            MUI_SelectGroup = CommLib.MUISetting.GetMUIString("t_SelectGroup");
            MUI_SelectClient = CommLib.MUISetting.GetMUIString("t_SelectClient");
            MUI_Cancel = CommLib.MUISetting.GetMUIString("t_Cancel");
            MUI_OK = CommLib.MUISetting.GetMUIString("t_OK");
        }

        /// <summary>
        /// Only the mode in view reads the ticks. The other kind is copied unchanged from the
        /// selection given at construction.
        /// </summary>
        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
            if (this.RadioButton_Group.IsChecked == true)
            {
                foreach (CheckBox cb in this.ListBox_Clients.Items)
                {
                    if(cb.IsChecked == true)
                    {
                        // The ungrouped entry is saved under its localized caption, the same text
                        // LoadGroup compares against.
                        GroupChecked.Add(cb.Content.ToString());
                    }
                }
                ClientChecked = _SelectedClinets.GetRange(0, _SelectedClinets.Count);
            }
            else
            {
                foreach (CheckBox cb in this.ListBox_Clients.Items)
                {
                    if (cb.IsChecked == true)
                    {
                        // Maps a ticked computer name back to its AgentInfo. Only the first agent
                        // with that name is added.
                        foreach (AgentInfo aInfo in _AllClinets)
                        {
                            if (aInfo.ComputerName.Equals(cb.Content.ToString()))
                            {
                                ClientChecked.Add(aInfo);
                                break;
                            }
                        }
                    }
                }
                GroupChecked = _SelectedGroups.GetRange(0, _SelectedGroups.Count);
            }
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false and the static lists
        /// are not changed.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioButton_Group_Checked(object sender, RoutedEventArgs e)
        {
            LoadGroup();
        }

        private void RadioButton_Client_Checked(object sender, RoutedEventArgs e)
        {
            LoadClient();
        }

        /// <summary>
        /// Rebuilds the list with one checkbox per group, ticked when the group is in
        /// _SelectedGroups. Ticks made before switching mode are not kept.
        /// </summary>
        private void LoadGroup()
        {
            this.ListBox_Clients.Items.Clear();

            foreach (String group in _AllGroups)
            {
                CheckBox sp = new CheckBox();

                sp.FontFamily = new FontFamily("Segoe UI Symbol");

                sp.Height = 22;
                sp.Content = group;

                if (_SelectedGroups.IndexOf(group) > -1)
                {
                    sp.IsChecked = true;
                }
                else
                {
                    sp.IsChecked = false;
                }
                

                this.ListBox_Clients.Items.Add(sp);
            }
            {
                // Adds a pseudo-group for clients that have no group, after the real groups. It is
                // identified by its localized caption.
                CheckBox sp = new CheckBox();
                sp.Height = 22;
                sp.Content = MUI_UnGroupedComputer;
                if (_SelectedGroups.IndexOf(MUI_UnGroupedComputer) > -1)
                {
                    sp.IsChecked = true;
                }
                else
                {
                    sp.IsChecked = false;
                }

                this.ListBox_Clients.Items.Add(sp);
            }
            
        }

        /// <summary>
        /// One checkbox per agent, labelled with its computer name. Ticked state comes from
        /// List.IndexOf, which compares using AgentInfo's Equals.
        /// </summary>
        private void LoadClient()
        {
            this.ListBox_Clients.Items.Clear();

            foreach (AgentInfo client in _AllClinets)
            {
                CheckBox sp = new CheckBox();

                sp.Height = 22;
                sp.Content = client.ComputerName;

                if (_SelectedClinets.IndexOf(client) > -1)
                {
                    sp.IsChecked = true;
                }
                else
                {
                    sp.IsChecked = false;
                }


                this.ListBox_Clients.Items.Add(sp);
            }
        }

        /// <summary>
        /// Empties both static result lists so the next dialog starts with no leftover entries.
        /// </summary>
        public static void ClearSelected()
        {
            ClientChecked.Clear();
            GroupChecked.Clear();   
        }
    }
}
