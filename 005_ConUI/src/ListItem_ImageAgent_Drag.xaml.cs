/*
 * Drag-preview item that shows a count badge only when more than one item is being dragged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ConUI
{
    /// <summary>
    /// ListItem_ImageAgent_Drag.xaml 的交互逻辑
    /// </summary>
    public partial class ListItem_ImageAgent_Drag : UserControl
    {
        public ListItem_ImageAgent_Drag(int count)
        {
            InitializeComponent();
            // Zero and one leave the badge empty; for example, count 3 shows " 3 " with padding
            // spaces.
            if (count == 0 || 1 == count)
            { tb_Count.Text = string.Empty; }
            else
            { tb_Count.Text = string.Format(" {0} ", count.ToString()); }
        }

    }
}
