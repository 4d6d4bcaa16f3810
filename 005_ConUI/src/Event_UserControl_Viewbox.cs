/*
 * Parameterless callback signature signalling that a viewbox selection changed.
 */
using System.Windows;
using System.Windows.Controls;



using LogMgr;

namespace ConUI
{
    public delegate void Event_UserControl_Viewbox_Selectionchanged();
}
