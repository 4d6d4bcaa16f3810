/*
 * A list row pairs a name label with a radio button, and checking the button raises an event
 * carrying the label text, so a listener can tell which row was picked. Handlers live in one
 * delegate field that is updated without locks, and Ischecked reads or writes the button state
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ConUI
{
    /// <summary>
    /// ListItem_Radio.xaml 的交互逻辑
    /// </summary>

    public partial class ListItem_Radio : UserControl
    {
        /// <summary>
        /// Backing delegate for the checked event; it stays null until a handler is attached.
        /// </summary>
        Event_ListItem_Radio_Checked ck;
        public event Event_ListItem_Radio_Checked m_Event_ListItem_Radio_Checked
        {
            add
            {
                Event_ListItem_Radio_Checked seen = ck;
                Event_ListItem_Radio_Checked cr;
                // Compare-and-swap loop: it builds the combined delegate from the last value seen
                // and retries if another thread replaced the field in between, so concurrent
                // subscriptions are not lost.
                do
                {
                    cr = seen;
                    Event_ListItem_Radio_Checked d =
                           (Event_ListItem_Radio_Checked)Delegate.Combine(cr, value);
                    seen = Interlocked.CompareExchange(ref ck, d, cr);
                }
                while (seen != cr);
            }
            remove
            {
                Event_ListItem_Radio_Checked seen = ck;
                Event_ListItem_Radio_Checked cr;
                // Same retry loop for removal; removing a handler that is not attached leaves the
                // list as it was.
                do
                {
                    cr = seen;
                    Event_ListItem_Radio_Checked d =
                           (Event_ListItem_Radio_Checked)Delegate.Remove(cr, value);
                    seen = Interlocked.CompareExchange(ref ck, d, cr);
                }
                while (seen != cr);
            }
        }
        public ListItem_Radio(string name, bool isChecked)
        {
            this.InitializeComponent();
            TextBlock_Name.Text = name;
            RadioButton_Select.IsChecked = isChecked;
        }
        public bool Ischecked
        {
            get
            {
                bool? dd = RadioButton_Select.IsChecked;
                // An indeterminate (null) button state counts as unchecked.
                if (dd.HasValue)
                {
                    if (dd.Value)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            set
            {
                RadioButton_Select.IsChecked = value;
            }

        }
        /// <summary>
        /// Returns the displayed name, which is the same text passed to checked-event handlers.
        /// </summary>
        public string GroupName()
        {
            return TextBlock_Name.Text;
        }

        private void RadioButton_Select_Checked(object sender, RoutedEventArgs e)
        {
            if (ck != null)
            { ck(TextBlock_Name.Text); }
        }
        
    }
}
