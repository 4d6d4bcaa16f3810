using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ConUI
{
    /// <summary>
    /// Number box of the policy editor (password age/length, lockout count and duration):
    /// takes digits only, and a value below Minimum (or none) becomes Minimum when it loses focus.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Defaults to 0, so a box with no Minimum set turns empty text into "0" when it loses
        /// focus.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(NumericTextBox), new PropertyMetadata(0));

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// The whole chunk is rejected if any character is not a digit, so a minus sign or mixed
        /// input adds nothing and negatives cannot be typed.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c))
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            int value;
            // Empty text, text too large for int, and values below Minimum all snap to Minimum.
            // With Minimum 1, "0" becomes "1".
            if (!int.TryParse(Text, out value) || value < Minimum)
            {
                Text = Minimum.ToString();
            }
            base.OnLostFocus(e);
        }
    }
}
