/*
 * Drives a WPF view switcher with two modes: a button opens a drop-down menu whose two entries
 * choose the grid view (index 0) or the detail view (index 1). The mouse handlers swap among
 * overlaid visuals by toggling Visibility: BG_N, BG_H and BG_P are the button's normal, hover and
 * pressed backgrounds, and the `_h`/`_p` grids are the same for each menu entry. The selection
 * lives in _SelectedIndex, which the SelectedIndex property, both entry clicks and the
 * enable-state handler all write. Subscribers added through the public event are called with no
 * arguments only when a menu click actually changes the selection.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;

namespace ConUI
{
   public partial class UserControl_Viewbox: UserControl
    {
       /// <summary>
       /// Current mode: 1 shows Style_Detail, and any other value shows Style_Grid.
       /// </summary>
       private int _SelectedIndex;
       /// <summary>
       /// Backing delegate for the public event; it stays null until a handler is added.
       /// </summary>
       private Event_UserControl_Viewbox_Selectionchanged cs;

       public UserControl_Viewbox()
        {
            InitializeComponent();
        }

       /// <summary>
       /// Add and remove forward to cs, which the two menu-entry click handlers invoke directly.
       /// </summary>
       public event Event_UserControl_Viewbox_Selectionchanged mEV_UserControl_Viewbox_Selectionchanged
       {
           add
           {
               this.cs += value;
           }
           remove
           {
               this.cs -= value;
           }
       }
       /// <summary>
       /// Setting the value never notifies subscribers, so only the menu clicks raise the event.
       /// </summary>
       public int SelectedIndex
       {
           get
           {
               return _SelectedIndex;
           }
           set
           {
               if (value != _SelectedIndex)
               {
                   _SelectedIndex = value;
               }
               // Visibility is reapplied even when the value did not change, and any value other
               // than 1 (for example 5 or -1) falls to the grid branch.
               if (1 == _SelectedIndex)
               {
                   Style_Grid.Visibility = System.Windows.Visibility.Hidden;
                   Style_Detail.Visibility = System.Windows.Visibility.Visible;
               }
               else
               {
                   Style_Grid.Visibility = System.Windows.Visibility.Visible;
                   Style_Detail.Visibility = System.Windows.Visibility.Hidden;
               }
           }
       }

       /// <summary>
       /// Closes the drop-down by hiding the menu and both entries without touching the selection.
       /// </summary>
       public void LostFocus()
       {
           gd_Menu.Visibility = System.Windows.Visibility.Hidden;
           gd_Grid.Visibility = System.Windows.Visibility.Hidden;
           gd_Detail.Visibility = System.Windows.Visibility.Hidden;
       }

       /// <summary>
       /// Sets the label of each menu entry: the first argument goes to the grid entry and the
       /// second to the detail entry.
       /// </summary>
       public void SetText(string grid ,string detail)
       {
             tb_GridView.Text  = grid;
             tb_DetailView.Text  = detail;
       }

      

        //button------------------
        private void Button_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Top grid
            this.BG_N.Visibility = System.Windows.Visibility.Visible;
            // Releasing the button returns it to its normal background.
            this.BG_H.Visibility = System.Windows.Visibility.Hidden;
            this.BG_P.Visibility = System.Windows.Visibility.Hidden;
            //list
            this.gd_grid_view_h.Visibility = System.Windows.Visibility.Hidden;
            // Clears any hover or pressed highlight left on the menu entries, so a reopened menu
            // starts without highlights.
            this.gd_grid_view_p.Visibility = System.Windows.Visibility.Hidden;
            this.gd_detail_view_h.Visibility = System.Windows.Visibility.Hidden;
            this.gd_detail_view_p.Visibility = System.Windows.Visibility.Hidden;
            //other
            this.gd_Grid.Visibility = System.Windows.Visibility.Hidden;
            // The entries are hidden first so the toggle below depends only on gd_Menu, whatever
            // state the entries were left in.
            this.gd_Detail.Visibility = System.Windows.Visibility.Hidden;

            // Toggles the menu: a visible menu closes, a hidden one opens together with both
            // entries.
            if (this.gd_Menu.Visibility == System.Windows.Visibility.Visible)
            {
                this.gd_Menu.Visibility = System.Windows.Visibility.Hidden;
                this.gd_Grid.Visibility = System.Windows.Visibility.Hidden;
                this.gd_Detail.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.gd_Menu.Visibility = System.Windows.Visibility.Visible;
                this.gd_Grid.Visibility = System.Windows.Visibility.Visible;
                this.gd_Detail.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows the pressed background while the left button is held.
        /// </summary>
        private void Button_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.BG_N.Visibility = System.Windows.Visibility.Hidden;
            this.BG_H.Visibility = System.Windows.Visibility.Hidden;
            this.BG_P.Visibility = System.Windows.Visibility.Visible;

            // Requests focus on MainGD so that a later loss of focus can run the LostFocus
            // handlers below, which close the menu.
            MainGD.Focus();
        }

        /// <summary>
        /// Hover background while the pointer is over the button.
        /// </summary>
        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.BG_N.Visibility = System.Windows.Visibility.Hidden;
            this.BG_H.Visibility = System.Windows.Visibility.Visible;
            this.BG_P.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Leaving the button restores the normal background, including from the pressed state.
        /// </summary>
        private void Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.BG_N.Visibility = System.Windows.Visibility.Visible;
            this.BG_H.Visibility = System.Windows.Visibility.Hidden;
            this.BG_P.Visibility = System.Windows.Visibility.Hidden;

         
        }
        //------------------gd_Grid-----------
        private void gd_Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover highlight for the grid entry.
            this.gd_grid_view_h.Visibility = System.Windows.Visibility.Visible;
            this.gd_grid_view_p.Visibility = System.Windows.Visibility.Hidden;
        }

        private void gd_Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.gd_grid_view_h.Visibility = System.Windows.Visibility.Hidden;
            this.gd_grid_view_p.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Pressed highlight for the grid entry until the button is released.
        /// </summary>
        private void gd_Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.gd_grid_view_h.Visibility = System.Windows.Visibility.Hidden;
            this.gd_grid_view_p.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Choosing the grid entry closes the whole menu and switches to grid mode.
        /// </summary>
        private void gd_Grid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.gd_grid_view_h.Visibility = System.Windows.Visibility.Hidden;
            this.gd_grid_view_p.Visibility = System.Windows.Visibility.Hidden;
            //other
            this.gd_Grid.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Detail.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Menu.Visibility = System.Windows.Visibility.Hidden;
            // The old index is saved before the field is written directly, bypassing the property,
            // so the change can be detected below.
            int i=  _SelectedIndex;
            _SelectedIndex = 0;
            Style_Grid.Visibility = System.Windows.Visibility.Visible;
            Style_Detail.Visibility = System.Windows.Visibility.Hidden;

            if (cs != null)
            {
                // The callback runs only on an actual change: going from 1 to 0 fires it, while
                // clicking grid when the index is already 0 does not.
                if (_SelectedIndex != i)
                {
                    cs();
                }
            }
        }
        //-----------------------Detail view-------
        private void gd_Detail_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover highlight for the detail entry.
            this.gd_detail_view_h.Visibility = System.Windows.Visibility.Visible;
            this.gd_detail_view_p.Visibility = System.Windows.Visibility.Hidden;
        }

        private void gd_Detail_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.gd_detail_view_h.Visibility = System.Windows.Visibility.Hidden;
            this.gd_detail_view_p.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Pressed highlight for the detail entry.
        /// </summary>
        private void gd_Detail_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.gd_detail_view_h.Visibility = System.Windows.Visibility.Hidden;
            this.gd_detail_view_p.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Mirror of the grid entry's release handler, but it selects index 1 and shows
        /// Style_Detail.
        /// </summary>
        private void gd_Detail_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.gd_detail_view_h.Visibility = System.Windows.Visibility.Hidden;
            this.gd_detail_view_p.Visibility = System.Windows.Visibility.Hidden;
            //other
            this.gd_Grid.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Detail.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Menu.Visibility = System.Windows.Visibility.Hidden;

            int i = _SelectedIndex;
            _SelectedIndex = 1;
            Style_Grid.Visibility = System.Windows.Visibility.Hidden;
            Style_Detail.Visibility = System.Windows.Visibility.Visible;

            if (cs != null)
            {
                // Going from 0 to 1 fires the callback, and a repeated detail click does nothing
                // more than close the menu.
                if (_SelectedIndex != i)
                {
                    cs();
                }
            }
            
        }
        /// <summary>
        /// Hides the menu and both entries when the grid loses focus; this is the same work as
        /// UserControl_LostFocus below.
        /// </summary>
        private void Grid_LostFocus(object sender, RoutedEventArgs e)
        {
            this.gd_Grid.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Detail.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Menu.Visibility = System.Windows.Visibility.Hidden;
        }
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            gd_Grid.Visibility = System.Windows.Visibility.Hidden;
            gd_Detail.Visibility = System.Windows.Visibility.Hidden;
            gd_Menu.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Any change in enabled state resets the control to idle: menu closed, normal background
        /// and grid mode.
        /// </summary>
        private void MainGD_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.gd_Grid.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Detail.Visibility = System.Windows.Visibility.Hidden;
            this.gd_Menu.Visibility = System.Windows.Visibility.Hidden;

            this.BG_N.Visibility = System.Windows.Visibility.Visible;
            this.BG_H.Visibility = System.Windows.Visibility.Hidden;
            this.BG_P.Visibility = System.Windows.Visibility.Hidden;

            // The reset writes the field directly, so a switch from detail back to grid here
            // raises no event.
            _SelectedIndex = 0;
            Style_Grid.Visibility = System.Windows.Visibility.Visible;
            Style_Detail.Visibility = System.Windows.Visibility.Hidden;
            // The control is shown dimmed at 0.4 opacity while disabled and fully opaque while
            // enabled.
            if (MainGD.IsEnabled)
            {
                MainGD.Opacity = 1;
            }
            else
            {
                MainGD.Opacity = 0.4;
            }
        }
    }
}
