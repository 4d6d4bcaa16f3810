/*
 * Converts a bound double to display text and parses edited text back to a number, returning zero
 * whenever either direction throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace ConUI
{
    [ValueConversion(typeof(double), typeof(string))]
    public class DoubleValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,CultureInfo culture)
        {
            try
            {
                // A null value throws here and is caught, so the target shows "0".
                return value.ToString();
            }
            catch (Exception)
            {
                return "0";
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return Double.Parse((string)value);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
