/*
 * Holds the text, tool tip and brush of one list row and raises PropertyChanged when a setter gets
 * a different value, so a bound list redraws only the cell that changed. Each setter stores the
 * new value before notifying, so handlers read the new value. Setting the value a property already
 * has raises nothing.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace ConUI
{
    /// <summary>
    /// Base of the rows of the client detail lists (system info, hardware, software): the info text,
    /// its tool tip and colour, with change notification for the list's bindings.
    /// </summary>
    public class ListViewItem_Info : INotifyPropertyChanged
    {
        /// <summary>
        /// Until a setter changes them, rows have empty text, no tool tip and black text.
        /// </summary>
        private string info = string.Empty;
        private string toolTip = null;
        private SolidColorBrush foreColor = new SolidColorBrush(Colors.Black);

        public event PropertyChangedEventHandler PropertyChanged;

        public string Info
        {
            get { return info; }
            set
            {
                if (info != value)
                {
                    info = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Info"));
                }
            }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                if (toolTip != value)
                {
                    toolTip = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ToolTip"));
                }
            }
        }

        public SolidColorBrush ForeColor
        {
            get { return foreColor; }
            set
            {
                // Brushes are compared by reference, so a new brush of the same colour still
                // counts as a change and notifies.
                if (foreColor != value)
                {
                    foreColor = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
                }
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // When no binding has subscribed, the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
