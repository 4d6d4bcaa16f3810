/*
 * Lets the user choose which asset data to export in a report: boxes for software, system
 * information/hardware and hotfixes, plus a master box that checks or clears all three. The
 * per-box handlers all call UpdateCheckBox, which keeps the master box in step with the three and
 * uses the autoUncheck flag so that clearing the master box on their behalf does not clear them as
 * well. OK is enabled only while at least one of the three is checked. On OK the chosen categories
 * are appended as tokens to the static ReportChecked list for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ConUI
{
    /// <summary>
    /// Window_Generate_Report.xaml 的互動邏輯
    /// </summary>
    public partial class Window_Generate_Report : Window
    {
        /// <summary>
        /// Shared by all instances; this class only appends to it and never removes entries.
        /// </summary>
        public static List<String> ReportChecked = new List<String>();
        /// <summary>
        /// Set by UpdateCheckBox just before it unchecks CheckBox_All, so that
        /// CheckBox_All_Unchecked can tell this change from a user click and skip clearing the
        /// other boxes.
        /// </summary>
        private bool autoUncheck = false;
        private string MUI_GenerateReport = "Generate Report";
        private string MUI_SelectDateExport = "Select the data to export:";
        private string MUI_AssetCategory = "Asset category";
        private string MUI_SW = "Software";
        private string MUI_SysInfoHW = "System information/Hardware";
        private string MUI_SWLicense = "Software license";
        private string MUI_Hotfix = "Hotfix";
        private string MUI_OK = "OK";
        private string MUI_Cancel = "Cancel";
        public Window_Generate_Report()
        {
            this.InitializeComponent();
            // SetMUILayout calls GetMUIText first, so the captions are localized before they are
            // shown.
            SetMUILayout();

            Title = Window1._Caption;
        }

        public void GetMUIText()
        {
            MUI_GenerateReport = CommLib.MUISetting.GetMUIString("t_GenerateReport");
            MUI_SelectDateExport = CommLib.MUISetting.GetMUIString("t_SelectAssetToExport:");
            MUI_AssetCategory = CommLib.MUISetting.GetMUIString("t_AssetCategory");
            MUI_SW = CommLib.MUISetting.GetMUIString("t_SW");
            MUI_SysInfoHW = CommLib.MUISetting.GetMUIString("t_SysInfo") + "/" + CommLib.MUISetting.GetMUIString("t_HW");
            MUI_SWLicense = CommLib.MUISetting.GetMUIString("t_SWLicense");
            MUI_Hotfix = CommLib.MUISetting.GetMUIString("t_Hotfix");
            MUI_Cancel = CommLib.MUISetting.GetMUIString("t_Cancel");
            MUI_OK = CommLib.MUISetting.GetMUIString("t_OK");
        }
        public void SetMUILayout()
        {
            GetMUIText();
            this.tb_Title.Text = MUI_GenerateReport;
            this.tb_GroupInfo.Text = MUI_SelectDateExport;
            this.CheckBox_All.Content = MUI_AssetCategory;
            this.CheckBox_Hot.Content = MUI_Hotfix;
            this.CheckBox_Sys_HW.Content = MUI_SysInfoHW;
            this.CheckBox_SW.Content = MUI_SW;
            this.btn_Cancel.Content = MUI_Cancel;
            this.btn_OK.Content = MUI_OK;
        }
        /// <summary>
        /// When the child handlers are attached, each assignment below runs UpdateCheckBox. While
        /// not all three are true yet, that sets CheckBox_All back to false, which autoUncheck
        /// absorbs, and the third assignment sets it true again.
        /// </summary>
        private void CheckBox_All_Checked(object sender, RoutedEventArgs e)
        {
            this.CheckBox_SW.IsChecked = true;
            this.CheckBox_Sys_HW.IsChecked = true;
            this.CheckBox_Hot.IsChecked = true;

            UpdateOKButton();
        }

        private void CheckBox_HW_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_SW_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_Sys_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_Lic_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_Hot_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_Hot_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_Lic_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_Sys_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_SW_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_HW_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateCheckBox();
        }

        private void CheckBox_All_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.autoUncheck == true)
            {
                // The flag is reset so that the next Unchecked event, if it comes from the user,
                // does clear the three boxes.
                this.autoUncheck = false;
                return;
            }
            this.CheckBox_Sys_HW.IsChecked = false;
            this.CheckBox_SW.IsChecked = false;
            this.CheckBox_Hot.IsChecked = false;

            UpdateOKButton();
        }

        /// <summary>
        /// Resets the flag first and sets it only on the path that unchecks CheckBox_All. If
        /// CheckBox_All was already unchecked, no Unchecked event fires and the flag stays set
        /// until the next call.
        /// </summary>
        private void UpdateCheckBox()
        {
            this.autoUncheck = false;
            if ((bool)this.CheckBox_Sys_HW.IsChecked && (bool)this.CheckBox_SW.IsChecked && (bool)this.CheckBox_Hot.IsChecked)
            {
                this.CheckBox_All.IsChecked = true;
            }
            else
            {
                this.autoUncheck = true;
                this.CheckBox_All.IsChecked = false;
            }
            UpdateOKButton();
        }

        /// <summary>
        /// OK is enabled only while at least one of the three categories is checked.
        /// </summary>
        private void UpdateOKButton()
        {
            if ((bool)this.CheckBox_Sys_HW.IsChecked || (bool)this.CheckBox_SW.IsChecked || (bool)this.CheckBox_Hot.IsChecked)
                this.btn_OK.IsEnabled = true;
            else
                this.btn_OK.IsEnabled = false;
        }
        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, but the rest of this handler still runs
            // first, so the tokens System_HW, SW and HotFix are added, in that order, before
            // ShowDialog returns.
            this.DialogResult = true;

            if ((bool)this.CheckBox_Sys_HW.IsChecked)
                ReportChecked.Add("System_HW");
            if ((bool)this.CheckBox_SW.IsChecked)
                ReportChecked.Add("SW");
            if ((bool)this.CheckBox_Hot.IsChecked)
                ReportChecked.Add("HotFix");
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is added to ReportChecked on cancel.
            this.DialogResult = false;
            this.Close();
        }
    }
}
