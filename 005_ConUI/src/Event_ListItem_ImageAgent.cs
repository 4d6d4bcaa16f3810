/*
 * Callback signature reporting a selected image agent's name and UUID.
 */
using System.Windows;
using System.Windows.Controls;
using LogMgr;
using Microsoft.VisualBasic;

namespace ConUI
{
    public delegate void Event_ListItem_ImageAgent_Selected(string name, string UUID);
}
