/*
 * Builds a collapsible group row for a WPF list: a group check box on top and, below it, one check
 * box per client taken from an AgentInfo list, with a thin gray line between boxes. Only clients
 * whose deploy environment is win or win_doesnot_meet_environment get a box, and the second kind
 * is shown disabled with a localized suffix. The group box and the client boxes drive each other
 * through their Checked and Unchecked handlers, and AutoUnCheck tells an uncheck started by a
 * client box apart from one made on the group box. Button_Click toggles the row height between
 * collapsed and expanded, and checkBoxClicked makes it skip the next click after any group box
 * change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

using ConRemotObj;
using LogMgr;
using CommLib;
using dBAccess;


namespace ConUI
{
    /// <summary>
    /// UserGroupItem.xaml 的互動邏輯
    /// </summary>
    public partial class UserGroupItem
    {
        /// <summary>
        /// Parallel lists: index i of userCheckBox, userSpliter and userUUID belongs to the same
        /// shown client, so entries are always added to all three together.
        /// </summary>
        public List<System.Windows.Controls.CheckBox> userCheckBox = new List<System.Windows.Controls.CheckBox>();
        public List<System.Windows.Shapes.Rectangle> userSpliter = new List<System.Windows.Shapes.Rectangle>();
        public List<string> userUUID = new List<string>();
        /// <summary>
        /// Counts every entry of the given list, including clients that got no box; the expanded
        /// height is derived from it.
        /// </summary>
        private int userCount;
        /// <summary>
        /// Set just before a client box unchecks the group, so the resulting group Unchecked event
        /// leaves the other client boxes alone; cleared by the next group Checked or Unchecked
        /// event.
        /// </summary>
        private bool AutoUnCheck = false;
        private bool isExpand = false;
        /// <summary>
        /// Set by every group box change, including ones caused by client boxes; Button_Click
        /// consumes it once.
        /// </summary>
        private bool checkBoxClicked = false;
        public UserGroupItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Group row without client boxes, where only the group's own check state is shown.
        /// </summary>
        public UserGroupItem(string groupName, bool isChecked)
        {
            InitializeComponent();
            this.CheckBox_Group.Visibility = Visibility.Visible;
            this.CheckBox_Group.Content = groupName;
            this.CheckBox_Group.IsChecked = isChecked;
        }

        /// <summary>
        /// Clients of any other deploy environment are left out of all three lists, and a null list
        /// gives a group with no client boxes.
        /// </summary>
        public UserGroupItem(string groupName, List<AgentInfo> users)
        {
            InitializeComponent();
            #region get MUI string
            string MUI_SWD_SWConditionNotMeet = MUISetting.GetMUIString("MUI_SWD_SWConditionNotMeet");
            #endregion
            userCount = users != null ? users.Count : 0;
            this.CheckBox_Group.Visibility = Visibility.Visible;
            this.CheckBox_Group.Content = groupName;
            if (users != null)
            {
                for (int i = 0; i < users.Count; i++)
                {
                    if (users[i]._AgentDeployEnvironment == CommLib.AgentDeployEnvironment.win) // win client
                    {
                        System.Windows.Controls.CheckBox checkBox = new System.Windows.Controls.CheckBox();
                        checkBox.Tag = users[i]._AgentDeployEnvironment;
                        checkBox.Content = users[i].ComputerName;
                        checkBox.RequestBringIntoView += CB_RequestBringIntoView;
                        userCheckBox.Add(checkBox);
                        System.Windows.Shapes.Rectangle spliter = new System.Windows.Shapes.Rectangle();
                        spliter.Height = 0.3;
                        spliter.Width = 500;
                        spliter.Fill = Brushes.Gray;
                        spliter.VerticalAlignment = VerticalAlignment.Top;
                        userSpliter.Add(spliter);
                        checkBox.Checked += UserGroupItem_Checked;
                        checkBox.Unchecked += UserGroupItem_Unchecked;
                        userUUID.Add(users[i].UUID);
                    }
                    else if (users[i]._AgentDeployEnvironment == CommLib.AgentDeployEnvironment.win_doesnot_meet_environment) // win client
                    {
                        System.Windows.Controls.CheckBox checkBox = new System.Windows.Controls.CheckBox();
                        checkBox.Tag = users[i]._AgentDeployEnvironment;
                        checkBox.IsEnabled = false;
                        // Disabled boxes can't be clicked, and CheckBox_Group_Checked skips them
                        // by their Tag, so they stay unchecked.
                        checkBox.Content = users[i].ComputerName + " (" + MUI_SWD_SWConditionNotMeet + ")";
                        checkBox.RequestBringIntoView += CB_RequestBringIntoView;
                        userCheckBox.Add(checkBox);
                        System.Windows.Shapes.Rectangle spliter = new System.Windows.Shapes.Rectangle();
                        spliter.Height = 0.3;
                        spliter.Width = 500;
                        spliter.Fill = Brushes.Gray;
                        spliter.VerticalAlignment = VerticalAlignment.Top;
                        userSpliter.Add(spliter);
                        checkBox.Checked += UserGroupItem_Checked;
                        checkBox.Unchecked += UserGroupItem_Unchecked;
                        userUUID.Add(users[i].UUID);
                    }
                }
                // Boxes are stacked in 26-unit rows under the group box: for i = 0 the top margin
                // is 31, for i = 1 it is 57.
                for (int i = 0; i < userCheckBox.Count; i++)
                {
                    userCheckBox[i].Margin = new Thickness(2, 26 * (i + 1) + 5, 0, 0);
                    userCheckBox[i].FontSize = 12;
                    ContentGrid.Children.Add(userCheckBox[i]);
                    // The line under the last box is left out here and added by DrawLastItemLine;
                    // with two boxes only the first line goes in, at top margin 52.
                    if (i != userCheckBox.Count - 1)
                    {
                        userSpliter[i].Margin = new Thickness(0, 26 * (i + 1) + 26, 0, 0);
                        ContentGrid.Children.Add(userSpliter[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Adds only the separator under the last box, at 26 * count + 26 (78 for two boxes); with
        /// no clients it adds nothing.
        /// </summary>
        public void DrawLastItemLine()
        {
            for (int i = 0; i < userSpliter.Count; i++)
            {
                if (i == userSpliter.Count - 1)
                {
                    userSpliter[i].Margin = new Thickness(0, 26 * (i + 1) + 26, 0, 0);
                    ContentGrid.Children.Add(userSpliter[i]);
                }
            }
        }

        /// <summary>
        /// Keeps the row expanded: both arrows hidden, the toggle handler detached, and the height
        /// fixed at userCount * 26 + 31, so three users give 109.
        /// </summary>
        public void HideExpandBtn()
        {
            this.arror_n_down.Visibility = Visibility.Hidden;
            this.arror_n_up.Visibility = Visibility.Hidden;
            this.TopBtn.Click -= Button_Click;
            this.Height = (userCount * 26 + 31);
        }

        /// <summary>
        /// One unchecked client means the group is no longer fully checked, so the group box is
        /// cleared, with AutoUnCheck set first so the other clients keep their state.
        /// </summary>
        private void UserGroupItem_Unchecked(object sender, RoutedEventArgs e)
        {
            AutoUnCheck = true;
            this.CheckBox_Group.IsChecked = false;
        }

        /// <summary>
        /// Checks the group box only when every client box, disabled ones included, is checked.
        /// </summary>
        private void UserGroupItem_Checked(object sender, RoutedEventArgs e)
        {
            bool flag = true;
            for (int i = 0; i < userCheckBox.Count; i++)
            {
                if (!userCheckBox[i].IsChecked.Value) flag = false;
            }
            if (flag) this.CheckBox_Group.IsChecked = true;
        }

        /// <summary>
        /// Checks only the enabled win clients; clearing AutoUnCheck keeps a leftover flag from
        /// swallowing the next real uncheck of the group.
        /// </summary>
        private void CheckBox_Group_Checked(object sender, RoutedEventArgs e)
        {
            checkBoxClicked = true;
            AutoUnCheck = false;
            for (int i = 0; i < userCheckBox.Count; i++)
            {
                if ((CommLib.AgentDeployEnvironment)userCheckBox[i].Tag == CommLib.AgentDeployEnvironment.win)
                {
                    userCheckBox[i].IsChecked = true;
                }
            }
        }

        private void CheckBox_Group_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns early when the uncheck came from a client box; otherwise every client box is
        /// cleared.
        /// </summary>
        private void CheckBox_Group_Unchecked(object sender, RoutedEventArgs e)
        {
            checkBoxClicked = true;
            if (AutoUnCheck)
            {
                AutoUnCheck = false;
                return;
            }
            for (int i = 0; i < userCheckBox.Count; i++)
            {
                userCheckBox[i].IsChecked = false;
            }
        }

        /// <summary>
        /// Toggles between collapsed (height 22) and expanded (userCount * 26 + 31) unless a group
        /// box change just set checkBoxClicked, in which case only that one click is ignored.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (checkBoxClicked)
            {
                checkBoxClicked = false;
                return;
            }
            isExpand = !isExpand;
            if (isExpand)
            {
                this.Height = (userCount * 26 + 31);
                this.arror_n_down.Visibility = Visibility.Hidden;
                this.arror_n_up.Visibility = Visibility.Visible;
            }
            else
            {
                this.Height = (22);
                this.arror_n_down.Visibility = Visibility.Visible;
                this.arror_n_up.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Marking the request handled stops it bubbling to an enclosing scroll viewer, so focusing
        /// or checking a client box does not scroll the list.
        /// </summary>
        private void CB_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }

}
