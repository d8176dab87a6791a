using System;
using System.Globalization;
using System.Windows.Data;

namespace SMLTerminal17.Converters
{
    /// <summary>
    /// Lets the interface radio buttons show and set UsedHwInterface: a button is checked when the
    /// value equals its ConverterParameter, and checking it sets that value. Unchecking sets
    /// nothing, because the other button of the group sets the new value.
    /// </summary>
    public class FwUpdateInterfaceTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool isChecked && isChecked) ? parameter : Binding.DoNothing;
        }
    }
}
