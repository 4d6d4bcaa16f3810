/*
 * Callback signature reporting the name of a checked radio list item.
 */
using System.Windows;
using System.Windows.Controls;
using LogMgr;

namespace ConUI
{
    public delegate void Event_ListItem_Radio_Checked(string name);
}
