/*
 * Runs a WPF dialog that creates a software license key, or edits one, and assigns it to users.
 * The two constructors pick the mode: the second fills the fields from an existing key and reads
 * its quota from the XML license store. Picked users come back through the static lists of
 * UserGroup and are kept here in two parallel lists. On confirm, the entries are written to the
 * store, a deploy message goes to the server through ObjServer, and the static AddSoftware flag
 * records the outcome for the caller. Every way out that closes the window also calls
 * UserGroup.ClearList first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ConUI
{
    /// <summary>
    /// Interaction logic for Window_AddProduct.xaml
    /// </summary>
    public partial class AddProduct : System.Windows.Window
    {
        /// <summary>
        /// Remote server proxy, used only to send the deploy message on confirm.
        /// </summary>
        ConRemotObj.RomoteObjSvr ObjServer;

        /// <summary>
        /// Display names of the assigned users. They are kept index-aligned with userList_UUID and
        /// mirrored item for item in listBox_Users.
        /// </summary>
        private List<String> userList = new List<String>();
        /// <summary>
        /// Identifiers of the assigned users. Confirm writes one store entry per identifier and
        /// appends them to the deploy message.
        /// </summary>
        private List<String> userList_UUID = new List<string>();

        /// <summary>
        /// The key as it was when edit mode opened. On confirm it is removed before the new entries
        /// are inserted, so a changed key replaces the old one.
        /// </summary>
        private String OriginalKey = String.Empty;
        /// <summary>
        /// Set only by the editing constructor. It switches the title text, the user-picker
        /// behaviour and the duplicate-key check.
        /// </summary>
        private bool editMode;
        /// <summary>
        /// Outcome flag for the code that opened the dialog: confirm sets it true and cancel sets
        /// it false.
        /// </summary>
        public static bool AddSoftware;

        // Default MUI
        private String MUI_AddProduct = "Add the product";
        /// <summary>
        /// Fallback captions, replaced by localized strings in GetMUIText.
        /// </summary>
        private String MUI_SoftwareName = "Software Name";
        private String MUI_TotalLicenseNum = "Total license number";
        private String MUI_KeyNo = "Key no";
        private String MUI_EnterNumber = "Enter the number";
        private String MUI_Import = "Import";
        private String MUI_Add = "Add";
        private String MUI_Delete = "Delete";
        private String MUI_AssignToUser = "Assign to users";
        private String MUI_ExpirationDate = "Expiration date";
        private String MUI_Cancel = "Cancel";
        private String MUI_SelectUser = "Select the groups or computers to deploy";
        private String MUI_Deploy = "Deploy";
        private String MUI_OK = "OK";


        /// <summary>
        /// Windows virtual-key codes. Only UP and DOWN are used, to turn mouse-wheel moves into
        /// arrow-key presses on the date picker.
        /// </summary>
        public enum VK : ushort
        {
            SHIFT = 0x10,
            CONTROL = 0x11,
            MENU = 0x12,
            ESCAPE = 0x1B,
            BACK = 0x08,
            TAB = 0x09,
            RETURN = 0x0D,
            PRIOR = 0x21,
            NEXT = 0x22,
            END = 0x23,
            HOME = 0x24,
            LEFT = 0x25,
            UP = 0x26,
            RIGHT = 0x27,
            DOWN = 0x28,
            SELECT = 0x29,
            PRINT = 0x2A,
            EXECUTE = 0x2B,
            SNAPSHOT = 0x2C,
            INSERT = 0x2D,
            DELETE = 0x2E,
            HELP = 0x2F,
            NUMPAD0 = 0x60,
            NUMPAD1 = 0x61,
            NUMPAD2 = 0x62,
            NUMPAD3 = 0x63,
            NUMPAD4 = 0x64,
            NUMPAD5 = 0x65,
            NUMPAD6 = 0x66,
            NUMPAD7 = 0x67,
            NUMPAD8 = 0x68,
            NUMPAD9 = 0x69,
            MULTIPLY = 0x6A,
            ADD = 0x6B,
            SEPARATOR = 0x6C,
            SUBTRACT = 0x6D,
            DECIMAL = 0x6E,
            DIVIDE = 0x6F,
            F1 = 0x70,
            F2 = 0x71,
            F3 = 0x72,
            F4 = 0x73,
            F5 = 0x74,
            F6 = 0x75,
            F7 = 0x76,
            F8 = 0x77,
            F9 = 0x78,
            F10 = 0x79,
            F11 = 0x7A,
            F12 = 0x7B,
            OEM_1 = 0xBA,   // ',:' for US
            OEM_PLUS = 0xBB,   // '+' any country
            OEM_COMMA = 0xBC,   // ',' any country
            OEM_MINUS = 0xBD,   // '-' any country
            OEM_PERIOD = 0xBE,   // '.' any country
            OEM_2 = 0xBF,   // '/?' for US
            OEM_3 = 0xC0,   // '`~' for US
            MEDIA_NEXT_TRACK = 0xB0,
            MEDIA_PREV_TRACK = 0xB1,
            MEDIA_STOP = 0xB2,
            MEDIA_PLAY_PAUSE = 0xB3,
            LWIN = 0x5B,
            RWIN = 0x5C
        }

        /// <summary>
        /// Windows message number for a key press, sent to the date picker by the mouse-wheel
        /// handler.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;

        /// <summary>
        /// Win32 SendMessage, used to post synthetic key presses to a Windows Forms control handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.DLL", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// Add mode: empty fields, with the expiration date set to today at midnight.
        /// </summary>
        public AddProduct(ConRemotObj.RomoteObjSvr objServer)
        {
            InitializeComponent();
            SetMUILayout();

            this.Title = Window1._Caption;

            DateTime clickDate = DateTime.Today;
            DateTime newDate = new DateTime(clickDate.Year, DateTime.Today.Month, DateTime.Today.Day);
            TimePicker_ExpirationDate.Value = newDate;

            ObjServer = objServer;

        }

        /// <summary>
        /// Edit mode for an existing key. UserName and UUID are kept by reference, not copied, so
        /// the user-picker and delete handlers also change the caller's lists.
        /// </summary>
        public AddProduct(ConRemotObj.RomoteObjSvr objServer, String SWName, String SWLicense, DateTime Expiration, List<String> UserName, List<String> UUID)
        {
            InitializeComponent();
            SetMUILayout();

            this.Title = Window1._Caption;
            editMode = true;

            // Runs after SetMUILayout, so the confirm button shows OK rather than the Add caption
            // that the layout gave it.
            btn_ComfirmAdd.Content = MUI_OK;
            btn_Add.Content = MUI_Add;

            ObjServer = objServer;
            // The product name is locked in edit mode because the store is opened per software
            // name.
            tbx_SW_Name.IsEnabled = false;
            tbx_SW_Name.Text = SWName;
            tbx_SW_Lic.Text = SWLicense;
            OriginalKey = SWLicense;

            SWLicMgr.XMLSWLicFactory newSWLicFactory = new SWLicMgr.XMLSWLicFactory();
            SWLicMgr.ISWLicense SWLicenseObj = newSWLicFactory.CreateSWLicMgr(CommLib.CommDef.DBPath(), tbx_SW_Name.Text);
            int licQuota = 0;
            // Reads the stored quota of this key so the license-count box starts from the saved
            // value.
            licQuota = SWLicenseObj.GetQuotaOfKey(SWLicense);
            tbx_SW_Num.Text = licQuota.ToString();

            DateTime clickDate = DateTime.Today;
            DateTime newDate = new DateTime(clickDate.Year, DateTime.Today.Month, DateTime.Today.Day);
            TimePicker_ExpirationDate.Value = Expiration;

            userList = UserName;
            userList_UUID = UUID;

            listBox_Users.Items.Clear();
            for (int j = 0; j < userList.Count; j++)
            {
                listBox_Users.Items.Add(userList[j]);
            }
        }

        /// <summary>
        /// Loads the localized captions. The title key depends on editMode at the time of the call.
        /// </summary>
        public void GetMUIText()
        {
            if (!editMode)
            {
                MUI_AddProduct = CommLib.MUISetting.GetMUIString("t_CreateLicenseEntry");
            }
            else
            {
                MUI_AddProduct = CommLib.MUISetting.GetMUIString("t_EditLicenseEntry");
            }
            MUI_SoftwareName = CommLib.MUISetting.GetMUIString("t_SWName");
            MUI_TotalLicenseNum = CommLib.MUISetting.GetMUIString("t_TotalLicenseNum");
            MUI_KeyNo = CommLib.MUISetting.GetMUIString("t_License");
            MUI_EnterNumber = CommLib.MUISetting.GetMUIString("t_EnterKey");
            MUI_Import = CommLib.MUISetting.GetMUIString("t_Import");
            MUI_Add = CommLib.MUISetting.GetMUIString("t_Add");
            MUI_Delete = CommLib.MUISetting.GetMUIString("t_Delete");
            MUI_AssignToUser = CommLib.MUISetting.GetMUIString("t_AssignedClient");
            MUI_ExpirationDate = CommLib.MUISetting.GetMUIString("t_ExpirationDate");
            MUI_Cancel = CommLib.MUISetting.GetMUIString("t_Cancel");
            MUI_SelectUser = CommLib.MUISetting.GetMUIString("t_SelectClient");
            MUI_Deploy = CommLib.MUISetting.GetMUIString("t_DeploySWLicense");
            MUI_OK = CommLib.MUISetting.GetMUIString("t_OK");
        }

        /// <summary>
        /// Calls GetMUIText first so the captions are loaded before they are copied onto the
        /// controls.
        /// </summary>
        public void SetMUILayout()
        {
            this.GetMUIText();
            this.tb_Title.Text = MUI_AddProduct;
            this.tb_SW_Name.Text = MUI_SoftwareName + ":";
            this.tb_License_Num.Text = MUI_TotalLicenseNum;
            this.tb_KeyNo.Text = MUI_KeyNo + ":";
            this.Radion_EnterNum.Content = MUI_EnterNumber;
            this.Radion_ImportNum.Content = MUI_EnterNumber;

            this.btn_Import.Content = MUI_Import;
            this.btn_Add.Content = MUI_Add;
            this.btn_ComfirmAdd.Content = MUI_Add;
            this.btn_Delete.Content = MUI_Delete;
            this.tb_User.Text = MUI_AssignToUser + ":";
            this.tb_Expiration.Text = MUI_ExpirationDate + ":";
            this.btn_Cancel.Content = MUI_Cancel;
        }

        /// <summary>
        /// Opens the UserGroup picker and copies its static result lists into userList and
        /// userList_UUID, then rebuilds the list box from userList.
        /// </summary>
        private void btn_Add_Click(object sender, RoutedEventArgs e)
        {
            if (editMode) //選group或client
            {
                List<String> inputUser = new List<string>();
                // if user press edit button
                for (int i = 0; i < listBox_Users.Items.Count; i++)
                {
                    inputUser.Add(listBox_Users.Items[i].ToString());
                }

                // Edit mode passes the names now shown so they start ticked. A cancelled dialog
                // returns early and leaves the current assignment unchanged.
                UserGroup UserGroupWindow = new UserGroup(MUI_Deploy, MUI_SelectUser, true, CommLib.UserGroupType.SWLicense, inputUser);
                UserGroupWindow.ShowDialog();
                if (UserGroupWindow.DialogResult == false)
                {
                    return;
                }
                userList_UUID.Clear();
                userList.Clear();
                for (int i = 0; i < UserGroup.userChecked_UUID.Count; i++)
                {
                    userList_UUID.Add(UserGroup.userChecked_UUID[i]);
                }

                for (int i = 0; i < UserGroup.userChecked.Count; i++)
                {
                    userList.Add(UserGroup.userChecked[i]);
                }

                //more than one user can be select in listbox
                listBox_Users.Items.Clear();
                for (int j = 0; j < userList.Count; j++)
                {
                    listBox_Users.Items.Add(userList[j]);
                }
            }
            else
            {
                // Add mode has no cancel check: after the dialog closes, the local lists are
                // always replaced from UserGroup's static lists.
                UserGroup UserGroupWindow;
                if (listBox_Users.Items.Count == 0) // if user havent select
                {

                    UserGroupWindow = new UserGroup(MUI_Deploy, MUI_SelectUser, false, CommLib.UserGroupType.SWLicense, null);
                }
                else // if user do select
                {
                    // Once users are picked, the earlier static selection is passed back in so
                    // those users start ticked.
                    UserGroupWindow = new UserGroup(MUI_Deploy, MUI_SelectUser, true, CommLib.UserGroupType.SWLicense, UserGroup.userChecked);

                }
                UserGroupWindow.ShowDialog();
                userList_UUID.Clear();
                userList.Clear();
                for (int i = 0; i < UserGroup.userChecked_UUID.Count; i++)
                {
                    userList_UUID.Add(UserGroup.userChecked_UUID[i]);
                }

                for (int i = 0; i < UserGroup.userChecked.Count; i++)
                {
                    userList.Add(UserGroup.userChecked[i]);
                }

                //more than one user can be select in listbox
                listBox_Users.Items.Clear();
                for (int j = 0; j < userList.Count; j++)
                {
                    listBox_Users.Items.Add(userList[j]);
                }

            }
        }

        /// <summary>
        /// Removes the selected user from both parallel lists and from the list box, then selects
        /// the last remaining item.
        /// </summary>
        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list box is changed last because removing its item changes SelectedIndex.
                // With nothing selected the index is -1, RemoveAt throws, and the empty catch
                // turns the click into a no-op.
                userList.RemoveAt(listBox_Users.SelectedIndex);
                userList_UUID.RemoveAt(listBox_Users.SelectedIndex);
                listBox_Users.Items.RemoveAt(listBox_Users.SelectedIndex);
                listBox_Users.SelectedIndex = listBox_Users.Items.Count - 1;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Validates the input, writes the key entries to the XML store, sets the quota, sends the
        /// deploy message and closes the window.
        /// </summary>
        private void btn_ComfirmAdd_Click(object sender, RoutedEventArgs e)//按下寫入sw license
        {
            SWLicMgr.XMLSWLicFactory newSWLicFactory = new SWLicMgr.XMLSWLicFactory();
            SWLicMgr.ISWLicense SWLicenseObj = newSWLicFactory.CreateSWLicMgr(CommLib.CommDef.DBPath(), tbx_SW_Name.Text);
            if (!editMode)
            {
                // Add mode only: a key already stored under this product name stops the save
                // without any message. The match ignores case, so "abc" equals "ABC".
                List<SWLicMgr.LicenseKey> tempKeyList = new List<SWLicMgr.LicenseKey>();
                SWLicenseObj.Gets(ref tempKeyList);

                foreach (SWLicMgr.LicenseKey tempKey in tempKeyList)
                {
                    if (tempKey.LicKey.ToLower().Equals(tbx_SW_Lic.Text.ToLower()))
                    {
                        return;
                    }
                }
            }
            int ProductIDNum = 0;
            try
            {
                // The quota must parse as a whole number; text that does not parse stops the save.
                ProductIDNum = int.Parse(tbx_SW_Num.Text);
            }
            catch
            {
                return;
            }
            // The quota cannot be smaller than the number of assigned users. For example, quota 2
            // with 3 users stops the save.
            if (ProductIDNum < userList_UUID.Count)
            {
                return;
            }

            if (tbx_SW_Name.Text == "" || tbx_SW_Lic.Text == "" || userList_UUID.Count == 0)
            {
                UserGroup.ClearList();
                Close();
            }

            if (editMode)
            {
                // Removes every entry of the original key before the new entries are inserted.
                SWLicenseObj.RemoveSpecifiedKey(OriginalKey);
            }

            // With no users, one entry is stored with an empty user identifier. Otherwise there is
            // one entry per user identifier, each with the same key and expiration date.
            if (userList_UUID.Count == 0)
            {
                SWLicMgr.LicenseKey tempKey = new SWLicMgr.LicenseKey(tbx_SW_Lic.Text, "", TimePicker_ExpirationDate.Value);
                List<SWLicMgr.LicenseKey> tempKeyList = new List<SWLicMgr.LicenseKey>();
                tempKeyList.Add(tempKey);
                SWLicenseObj.Insert(ref tempKeyList);
            }
            else
            {
                for (int i = 0; i < userList_UUID.Count; i++)//<---------- for copy all user in idendity list
                {
                    SWLicMgr.LicenseKey tempKey = new SWLicMgr.LicenseKey(tbx_SW_Lic.Text, userList_UUID[i], TimePicker_ExpirationDate.Value);
                    List<SWLicMgr.LicenseKey> tempKeyList = new List<SWLicMgr.LicenseKey>();
                    tempKeyList.Add(tempKey);
                    SWLicenseObj.Insert(ref tempKeyList);
                }
            }
            // Stores the quota once, against the key text.
            SWLicenseObj.SetQuotaOfKey(tbx_SW_Lic.Text, ProductIDNum);

            // Message layout: the command name, the product name, the key, the expiration as 14
            // digits in yyyyMMddHHmmss form with invariant culture, then each user identifier.
            List<String> message = new List<String>();

            // set message protocol
            message.Add("DeploySoftwareLicenseKey");
            message.Add(tbx_SW_Name.Text);
            message.Add(tbx_SW_Lic.Text);
            message.Add(TimePicker_ExpirationDate.Value.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
            message.AddRange(userList_UUID);

            // send message to server
            try
            {
                // A failure to send is only logged. The store entries stay written and AddSoftware
                // is still set to true.
                ObjServer.SendMessageToServer(message);
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[Window_AddProduct] btn_ConfirmAdd_Click(): " + ex.Message);
            }
            AddSoftware = true;

            UserGroup.ClearList();
            Close();
        }

        /// <summary>
        /// Leaves the store untouched and clears UserGroup's static selection so the next picker
        /// starts empty.
        /// </summary>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            AddSoftware = false;
            UserGroup.ClearList();
            Close();
        }

        /// <summary>
        /// Enables confirm only when the key and name are not empty and the count parses as a
        /// number from 1 to 1000000 inclusive. For example, "0" or "2000000" disables it.
        /// </summary>
        private void tbx_SW_Lic_TextChanged(object sender, TextChangedEventArgs e)
        {
            double n = 0;
            if (tbx_SW_Lic.Text == "" || tbx_SW_Name.Text == "" || tbx_SW_Num.Text == "" || !double.TryParse(tbx_SW_Num.Text, out n) || n > 1000000 || n < 1)
            {
                this.btn_ComfirmAdd.IsEnabled = false;
            }
            else
            {
                this.btn_ComfirmAdd.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same enable rule as the key box, re-checked when the name changes.
        /// </summary>
        private void tbx_SW_Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            double n = 0;
            if (tbx_SW_Lic.Text == "" || tbx_SW_Name.Text == "" || tbx_SW_Num.Text == "" || !double.TryParse(tbx_SW_Num.Text, out n) || n > 1000000 || n < 1)
            {
                this.btn_ComfirmAdd.IsEnabled = false;
            }
            else
            {
                this.btn_ComfirmAdd.IsEnabled = true;
            }
        }

        /// <summary>
        /// Undoes an insertion that leaves the count out of range or not numeric, then applies the
        /// same enable rule to the confirm button.
        /// </summary>
        private void tbx_SW_Num_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);

            double n = 0;
            int offset = changes[0].Offset;
            // Only insertions are checked, so deleting down to an empty box is allowed; the
            // confirm button is then disabled. For example, typing "x" after "12" gives "12x", the
            // parse fails, and the "x" is removed.
            if (changes[0].AddedLength > 0)
            {
                if (!double.TryParse(tb.Text, out n) || n > 1000000 || n < 1)
                {
                    // Removes just the inserted characters and puts the caret back where the
                    // insertion started.
                    tb.Text = tb.Text.Remove(offset, changes[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }

            n = 0;
            if (tbx_SW_Lic.Text == "" || tbx_SW_Name.Text == "" || tbx_SW_Num.Text == "" || !double.TryParse(tb.Text, out n) || n > 1000000 || n < 1)
            {
                this.btn_ComfirmAdd.IsEnabled = false;
            }
            else
            {
                this.btn_ComfirmAdd.IsEnabled = true;
            }
        }

        /// <summary>
        /// Delete is enabled only while a user is selected.
        /// </summary>
        private void listBox_Users_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBox_Users.SelectedItems.Count > 0)
            {
                btn_Delete.IsEnabled = true;
            }
            else
            {
                btn_Delete.IsEnabled = false;
            }
        }

        /// <summary>
        /// Turns the wheel into arrow-key presses on the hosted Windows Forms date picker: a
        /// negative Delta (scrolling down) sends DOWN and a positive Delta sends UP. Any exception,
        /// such as a sender that is not a DateTimePicker, is swallowed.
        /// </summary>
        private void TimePicker_ExpirationDate_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.DateTimePicker myPicker = sender as System.Windows.Forms.DateTimePicker;
                SendMessage(myPicker.Handle, WM_KEYDOWN, (e.Delta < 0) ? (int)VK.DOWN : (int)VK.UP, 0);
            }
            catch
            {
            }
        }

    }

}
