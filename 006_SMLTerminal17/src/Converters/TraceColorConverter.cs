/*
 * Colours trace entries by their direction marker: "->" is red, "<-" green, and "--" or any other
 * text dark blue.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace SMLTerminal17.Converters
{
    public class TraceColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Surrounding whitespace is trimmed first, so " -> " still matches the red case. A
            // null value throws here.
            string str = value.ToString().Trim();

            if(str == "--")
            {
                return new SolidColorBrush(Colors.DarkBlue);
            }
            else if(str == "->")
            {
                return new SolidColorBrush(Colors.Red);
            }
            else if(str == "<-")
            {
                return new SolidColorBrush(Colors.Green);
            }
            else
            {
                return new SolidColorBrush(Colors.DarkBlue);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
